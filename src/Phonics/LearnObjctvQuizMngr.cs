/*
 * Runs a timed multiple-choice quiz round on top of the shared objective-content manager. Awake
 * hides the header's tool buttons and zeroes the rope timer, and the ready-popup callback starts
 * the round at the first quiz. Each quiz setup fills the question text and the coloured answer
 * sentence, resets the character and answer-button animators, and can play the sentence sound and
 * apply a hint. Timer ticks burn the rope and keep a fuse loop going while no book audio plays,
 * and a time-over counts as a wrong answer. Correct and wrong reactions play particles and sounds
 * and schedule OnQuizAniDone with Invoke; the wrong path also points out the right answer button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;

namespace Phonics
{
    public class LearnObjctvQuizMngr : BaseObjctvCnttMngr
    {
        /// <summary>
        /// Played through its ParticleSystem component in OnCorrectAni; effWrong is used the same
        /// way in OnWrongAni.
        /// </summary>
        public GameObject effCorrect;
        public GameObject effWrong;
        public GameObject qstnImg;

        /// <summary>
        /// Image objects created by OnLoadQuizImage; every earlier entry is destroyed before a new
        /// one is added, so after each load the list holds only the newest image.
        /// </summary>
        private List<GameObject> arrQstnImg = new List<GameObject>();        
        /// <summary>
        /// Read from the main camera in Awake and shaken on every wrong answer, so the main camera
        /// must carry a CameraShaker.
        /// </summary>
        private CameraShaker shaker;


        /// <summary>
        /// Stops the fuse loop started by OnUpdateTimer so it does not keep sounding once this
        /// manager is disabled.
        /// </summary>
        public override void OnDisable()
        {
            base.OnDisable();
            SoundManager.instance.StopLoopEffectSound();
        }

        #region Init Setting

        override protected void Awake()
        {
            base.Awake();
            mainSntncFontSize = 86;
            shaker = Camera.main.GetComponent<CameraShaker>();

            header.transform.GetComponent<CsCnttHeader>().InitUsable(CsCnttHeader.USE_QUIZCOUNT | CsCnttHeader.USE_SCOREPANE);
            // The rope starts empty here; OnInitQuizAni sets it up again with limitSec for each
            // quiz.
            content.transform.Find("TimerUI").transform.GetComponent<CsRope>().initUI(0);
            // The question image mask stays hidden until OnLoadQuizImage shows it.
            qstnGrp.transform.Find("maskee").gameObject.SetActive(false);

            // quiz 책에서는 쓰레기통 버튼 및 각 기능 button ui 숨김
            header.transform.Find("TrashCan").gameObject.SetActive(false);
            header.transform.Find("Speaker").gameObject.SetActive(false);
            header.transform.Find("Repeat").gameObject.SetActive(false);
            header.transform.Find("Trial").gameObject.SetActive(false);
            header.transform.Find("VwDscrptn").gameObject.SetActive(false);
            header.transform.Find("SndCtrl").gameObject.SetActive(false);
        }

        override protected void Start()
        {
            Debug.Log("LearnObjctvQuizMngr.Start.0");            
           
            base.Start();            
        }

        override protected void OnStart()
        {
            base.OnStart();
            Debug.Log("LearnObjctvQuizMngr.OnStart.0");
        }

        #endregion

        #region Exchanging Interface Function
        
        /// <summary>
        /// Starts at index 0 and then builds that quiz's screen; later quizzes go through the base
        /// class flow.
        /// </summary>
        protected override void CallbackReadyPopupDone(int s_idx)
        {
            Debug.Log("LearnObjctvQuizMngr.CallbackReadyPopupDone.0");

            SetSelectQuizCommon(0);
            SetCrntSelectQuizPrivate();
        }

        override protected float SetCrntSelectQuizPrivate()
        {
            base.SetCrntSelectQuizPrivate();
            qstnGrp.transform.Find("maskee").gameObject.SetActive(false);
            // arrQzOrder maps the position crntSelIdx to a quiz index, so crntSelIdx 0 with qzIdx
            // 3 shows cntt.arrQz[3].
            qstnGrp.transform.Find("Text").GetComponent<Text>().text = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p7_qstSntnc;
            Color acntColor = ColorUtil.HexToColor("0xAE3555FF");
            Color nrmlColor = ColorUtil.HexToColor("003C80FF");
            // The answer sentence becomes one coloured string written into the answer board's
            // Text, not separate block items.
            string answrStr = MakeActiveSentence(arrMnSntncObj, acntColor, nrmlColor);
            content.transform.Find("AnswrBoard").Find("Text").GetComponent<Text>().text = answrStr;
            Debug.Log("LearnWordstudyMngr.DrawQuizPopup.1  t_acntClr: " + acntColor.ToString() + "  t_nrmClr: " + nrmlColor.ToString() + "  t_resStr : " + answrStr);

            // Resets the timer and animators before any sound or hint of the new quiz starts.
            OnInitQuizAni();

            // The sentence is read aloud only when the sound option is on for the current category
            // and step.
            if (App.Inst.dataMgr.IsStepSoundOptionTrue(App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo))
            {
                OnPlayMainSentenceSoundListener();
            }

            // A level of 0 means no hint, so UseHint runs only for positive levels.
            int hintLv = GetCurrentHintLevelForCount();
            if (hintLv > 0)
            {
                UseHint(hintLv);
            }

            return 0.0f;
        }

        /// <summary>
        /// Builds the path from the current book, e.g. book seq 12 and name "cat" load
        /// "books/bk_12/image/cat" from Resources. The image object is still created, placed and
        /// shown when the texture is missing; only the false return reports that.
        /// </summary>
        override protected bool OnLoadQuizImage(string s_imgName)
        {
            GameObject newItmObj = null;            
            Texture2D txBookIm = null;
            if (arrQstnImg != null)
            {
                for (int i = arrQstnImg.Count - 1; i >= 0; i--)
                {
                    GameObject.Destroy(arrQstnImg[i]);
                }
                arrQstnImg = new List<GameObject>();
            }

            string filenameOnImg = "books/bk_" + App.Inst.dataMgr.crntBookSeq.ToString() + "/image/" + s_imgName;
            Debug.Log("LearnObjctvQuizMngr.OnLoadQuizImage.0.0   refImg : " + s_imgName);
            qstnGrp.transform.Find("maskee").gameObject.SetActive(true);
            txBookIm = Resources.Load(filenameOnImg, typeof(Texture2D)) as Texture2D;

            newItmObj = Instantiate(qstnImg) as GameObject;
            newItmObj.GetComponent<Image>().material.mainTexture = txBookIm;
            newItmObj.transform.SetParent(qstnGrp.transform.Find("maskee").transform);

            // Centres the new image at the origin of the mask it was parented to.
            SetObjPosition(newItmObj, new Vector3(0.0f, 0.0f, 0.0f));
            arrQstnImg.Add(newItmObj);

            return (txBookIm == null) ? false : true;
        }

        /// <summary>
        /// Every tick advances the rope, and the fuse loop is requested again whenever no book
        /// sound is playing, so it resumes after sentence audio ends.
        /// </summary>
        override protected void OnUpdateTimer(float s_prvTm, float s_deltaTm)
        {
            content.transform.Find("TimerUI").transform.GetComponent<CsRope>().OnUpdateTimer(s_prvTm, s_deltaTm);
            if (!SoundManager.instance.ISBookPlaying())
                SoundManager.instance.OnLoopEffectSoundPlay("effloop_fuseburn");
        }
        /// <summary>
        /// A time-over is recorded as a wrong answer with an empty choice, then the time-over
        /// animation runs.
        /// </summary>
        override protected void OnTimeOver()
        {
            Debug.Log("override LearnObjctvQuizMngr.OnTimeOver.0");
            OnQuizWrong(false, "");
            OnTimeoverAni();
        }
        #endregion
        #region Quiz Ani

        /// <summary>
        /// Per-quiz reset: rope refilled to limitSec, all three characters taken out of their
        /// result pose, and each answer button's isActivate cleared.
        /// </summary>
        override protected void OnInitQuizAni()
        {
            Debug.Log("override LearnObjctvQuizMngr.OnInitQuizAni.0");
            content.transform.Find("TimerUI").transform.GetComponent<CsRope>().initUI(limitSec);

            Animator anim;

            anim = mainCanvas.transform.Find("Chr").transform.Find("Character1_Stand").GetComponent<Animator>();
            anim.SetBool("isResult", false);

            anim = mainCanvas.transform.Find("Chr").transform.Find("Character2_Sit").GetComponent<Animator>();
            anim.SetBool("isResult", false);

            anim = mainCanvas.transform.Find("Chr").transform.Find("Character3_Sit").GetComponent<Animator>();
            anim.SetBool("isResult", false);

            // answer
            Quiz q_object = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx];
            for (int i = 0; i < arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx].Count; i++)
            {
                // A two-choice quiz uses the OX button group and any other count uses the
                // many-answer group; buttons are found by name objAnswr_0, objAnswr_1 and so on.
                if (q_object.p6_objCnt == 2)
                {
                    anim = answrBtnOXGrp.transform.Find("objAnswr_" + i.ToString()).GetComponent<Animator>();
                }
                else
                {
                    anim = answrBtnManyGrp.transform.Find("objAnswr_" + i.ToString()).GetComponent<Animator>();
                }

                anim.SetBool("isActivate", false);
            }
        }

        /// <summary>
        /// Stops the fuse loop, plays the correct effects, and finishes after 1.0 + 0.3 + 0.2 = 1.5
        /// seconds.
        /// </summary>
        override protected void OnCorrectAni()
        {            
            SoundManager.instance.StopLoopEffectSound();
            effCorrect.transform.GetComponent<ParticleSystem>().Play();
            FlashEffect.Play();

            SoundManager.instance.OnEffectSoundPlay("eff_quiz_correct", 1.0f);
            float t_delay = 1.0f + 0.3f;
            Invoke("OnQuizAniDone", t_delay + 0.2f);
        }

        /// <summary>
        /// Puts all three characters into the wrong result pose, shakes the camera, plays the bomb
        /// sound, then calls OnWrongAniAfter 1.2 seconds later.
        /// </summary>
        override protected void OnWrongAni(bool s_IsOnPlay)
        {
            SoundManager.instance.StopLoopEffectSound();
            Debug.Log("override LearnObjctvQuizMngr.OnWrongAni.0");

            base.OnWrongAni(s_IsOnPlay);

            Animator anim;
            anim = mainCanvas.transform.Find("Chr").transform.Find("Character1_Stand").GetComponent<Animator>();
            anim.SetBool("isResult", true);
            anim.SetBool("isCorrect", false);

            anim = mainCanvas.transform.Find("Chr").transform.Find("Character2_Sit").GetComponent<Animator>();
            anim.SetBool("isResult", true);
            anim.SetBool("isCorrect", false);

            anim = mainCanvas.transform.Find("Chr").transform.Find("Character3_Sit").GetComponent<Animator>();
            anim.SetBool("isResult", true);
            anim.SetBool("isCorrect", false);

            effWrong.transform.GetComponent<ParticleSystem>().Play();
            shaker.Shake();

            SoundManager.instance.StopLoopEffectSound();
            SoundManager.instance.OnEffectSoundPlay("eff_quiz_fail_bomb_big", 1.0f);
            float t_delay = 1.1f + 0.1f;
            Invoke("OnWrongAniAfter", t_delay);
        }

        /// <summary>
        /// With the sound option on, the sentence plays and OnQuizAniDone waits its length plus 0.2
        /// seconds, e.g. a 2.3 second clip gives 2.5 seconds; otherwise it waits 0.6 seconds.
        /// </summary>
        private void OnWrongAniAfter()
        {
            float t_sntDelay = 0.0f;
            if (App.Inst.dataMgr.IsStepSoundOptionTrue(App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo))
            {
                OnPlayMainSentenceSoundListener();
                t_sntDelay += SoundManager.instance.GetBookSoundTime(App.Inst.dataMgr.crntBookSeq, cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p2_mainSntncSpk) + 0.2f;
            }
            else
            {
                t_sntDelay = 0.5f + 0.1f;
            }
            Invoke("OnQuizAniDone", t_sntDelay);

            Animator anim;

            // answer
            Quiz q_object = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx];
            for (int i = 0; i < arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx].Count; i++)
            {
                // Only the first button whose answer equals p8_crctSmpls is highlighted; if none
                // matches, no button changes.
                if (q_object.p8_crctSmpls == arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx][i])
                {
                    if (q_object.p6_objCnt == 2)
                    {
                        anim = answrBtnOXGrp.transform.Find("objAnswr_" + i.ToString()).GetComponent<Animator>();
                    }
                    else
                    {
                        anim = answrBtnManyGrp.transform.Find("objAnswr_" + i.ToString()).GetComponent<Animator>();
                    }
                    // The animator is switched on before isActivate is set, so the highlight plays
                    // even if the animator had been disabled.
                    anim.enabled = true;
                    anim.SetBool("isActivate", true);
                    break;
                }
            }
        }

        /// <summary>
        /// Time-over reuses the wrong animation with s_IsOnPlay false after silencing the fuse
        /// loop.
        /// </summary>
        override protected void OnTimeoverAni()
        {
            SoundManager.instance.StopLoopEffectSound();
            OnWrongAni(false);
        }
        #endregion
    }
}
