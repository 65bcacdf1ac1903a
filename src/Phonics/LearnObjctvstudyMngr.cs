/*
 * Runs a timed fill-in-the-blank study round on the shared objective-content manager. Awake sets
 * up the countdown timer and keeps quizzes in their given order, and Start sets up the header and
 * colours the answer buttons by category. Each quiz setup rebuilds the sentence blocks in the
 * answer board, collects the blank blocks as question items, lays out the sentence, sets the
 * description from the quiz option, and resizes the question group, quiz board and scroll view to
 * fit. Timer ticks add a tick-tock loop near the end, and a time-over counts as wrong. A correct
 * answer shows a score level that cycles with the quiz index and can reveal the blanks and replay
 * the sentence before OnQuizAniDone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;

namespace Phonics
{
    public class LearnObjctvstudyMngr : BaseObjctvCnttMngr
    {
        public GameObject effCorrect;

        #region Init Setting

        override protected void Awake()
        {
            Debug.Log("LearnObjctvstudyMngr.Awake.0");

            base.Awake();
            mainCanvas.transform.Find("Body").transform.Find("TimerUI").transform.GetComponent<CsTimer>().initUI(limitSec);
            // Quizzes keep their given order, so crntSelIdx follows authored position, which
            // OnCorrectAni uses to pick the score level.
            UseShuffleQuiz(false);

            header.transform.Find("TrashCan").gameObject.SetActive(false);
        }
        /// <summary>
        /// Stops the tick-tock loop that OnUpdateTimer may have started.
        /// </summary>
        public override void OnDisable()
        {
            base.OnDisable();
            SoundManager.instance.StopLoopEffectSound();
        }
        override protected void Start()
        {
            Debug.Log("LearnObjctvstudyMngr.Start.0");

            header.transform.GetComponent<CsCnttHeader>().InitUsable(CsCnttHeader.USE_QUIZCOUNT | CsCnttHeader.USE_SCOREPANE);
            header.transform.GetComponent<CsCnttHeader>().SetActiveSpeaker(isDefVwSpeaker);
            header.transform.GetComponent<CsCnttHeader>().SetActiveViewDiscription(isDefVwDscrptn);
            base.Start();
            // Colours each answer button by the current category; every child index up to
            // childCount - 1 must have a matching objAnswr_ object.
            for (int i = 0; i < answrBtnManyGrp.transform.childCount; i++)
            {
                CtgrClrMngr.InitCatagoryColor(answrBtnManyGrp.transform.Find("objAnswr_" + i.ToString()).gameObject, CTGROBJ_TYPE.OBJTP_OBJCTVSTUDY_OBJANSWR_BG, App.Inst.dataMgr.crntCtgrNo);
            }
        }

        override protected void OnStart()
        {
            base.OnStart();
        }

        #endregion

        #region Exchanging Interface Function
        
        protected override void CallbackReadyPopupDone(int s_idx)
        {
            Debug.Log("LearnObjctvstudyMngr.CallbackReadyPopupDone.0");
            // The answer buttons appear only once the ready popup is done.
            mainCanvas.transform.Find("AnswrBtn").gameObject.SetActive(true);

            SetSelectQuizCommon(0);
            SetCrntSelectQuizPrivate();
        }

        override protected float SetCrntSelectQuizPrivate()
        {
            base.SetCrntSelectQuizPrivate();

            // Old sentence items are cleared first, so arrMnSntncItm holds only the current quiz's
            // blocks.
            ClearMainSentenceItem();
            arrMnSntncItm = MakeMainSentenceItem(arrMnSntncObj, brdAnswrItm, null);

            // questions
            for (int i = 0; i < arrMnSntncItm.Count; i++)
            {
                arrMnSntncItm[i].transform.SetParent(content.transform.Find("AnswrBoard"));
                // Only BLANK blocks become question items, shown face-up and marked ready;
                // arrQstnItm and arrQstnObj are added together so their indices match.
                if (arrMnSntncItm[i].transform.GetComponent<CsBlockItm>().qstnObj.blkTp == QSTNBLOCK_TYPE.BLANK)
                {
                    arrMnSntncItm[i].transform.GetComponent<CsBlockItm>().SetWord(arrMnSntncItm[i].transform.GetComponent<CsBlockItm>().qstnObj, WORD_VIEW_TYPE.FRONT, false);
                    arrMnSntncItm[i].transform.GetComponent<CsBlockItm>().SetIsReady(true);

                    arrQstnItm.Add(arrMnSntncItm[i]);
                    arrQstnObj.Add(arrMnSntncObj[i]);
                }
            }

            // Sentence Arrange
            Vector2 itmRange = new Vector2(content.transform.Find("AnswrBoard").GetComponent<RectTransform>().rect.width, 70f);
            // The sentence is laid out left-aligned across the answer board's width, starting 30
            // units below its top.
            Vector2 startPos = new Vector2(0f, -30f);
            float mtTxHeight = OnSetSentenceArrange(arrMnSntncItm, itmRange, startPos, ALIGN_TYPE.LEFT, sntncAcntClr, sntncNrmClr);
            Debug.Log("BaseObjctvCnttMngr.SetCrntSelectQuizPrivate.3  t_cnttHeight: " + mtTxHeight.ToString() + "  t_itmRange.x: " + itmRange.x.ToString() + "  text: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc);

            // Show description
            isViewDscrptn = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p11_option.Equals("1");
            EventMngr.TriggerEvent(EventMngr.ONCHANGED_DESCRIPTIONDRAW_STATE);

            // Question
            qstnGrp.transform.Find("Text").GetComponent<Text>().text = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p7_qstSntnc;

            // Answer
            OnInitQuizAni();

            Debug.Log("LearnObjctvstudyMngr.SetCrntSelectQuizPrivate.0  t_cnttHeight: " + mtTxHeight.ToString());
            int hintLv = GetCurrentHintLevelForCount();
            if (hintLv > 0)
            {
                UseHint(hintLv);
            }

            // Content height is updated after the hint, since a hint can change the blocks.
            UpdateContentHeight();

            // The question group's height follows its text, preferred height plus 50 units of
            // padding.
            qstnGrp.GetComponent<RectTransform>().sizeDelta = new Vector2(qstnGrp.GetComponent<RectTransform>().rect.width, qstnGrp.transform.Find("Text").GetComponent<Text>().preferredHeight + 50);
            
            Debug.Log("LearnObjctvstudyMngr.SetCrntSelectQuizPrivate.1  Question  localPosition.y: " + qstnGrp.transform.localPosition.y + "  qstnSzH: " + qstnGrp.GetComponent<RectTransform>().sizeDelta.y + "  qstnTxtSzH: " + qstnGrp.transform.Find("Text").GetComponent<RectTransform>().sizeDelta.y + "  preferredHeight: " + qstnGrp.transform.Find("Text").GetComponent<Text>().preferredHeight);
            
            Vector2 t_sizeDt = mainCanvas.transform.Find("Body").Find("QzBoard").GetComponent<RectTransform>().sizeDelta;
            // The quiz board fills the space between its own y and the bottom of the question
            // group, e.g. board y 500, question y 200 and height 150 give 150; the scroll view
            // takes the same size.
            t_sizeDt.y = mainCanvas.transform.Find("Body").Find("QzBoard").localPosition.y - qstnGrp.transform.localPosition.y - qstnGrp.GetComponent<RectTransform>().sizeDelta.y;
            mainCanvas.transform.Find("Body").Find("QzBoard").GetComponent<RectTransform>().sizeDelta = t_sizeDt;
            mainCanvas.transform.Find("Body").Find("ScrollView").GetComponent<RectTransform>().sizeDelta = new Vector2(t_sizeDt.x, t_sizeDt.y);
            
            return 0.0f;
        }

        /// <summary>
        /// Redraws the description and then recomputes content height, since the description
        /// changes how tall the content is.
        /// </summary>
        override protected void OnChangedDescriptionListener()
        {
            Debug.Log("LearnObjctvstudyMngr.OnChangedDescriptionListener.0");
            DrawDescription();
            UpdateContentHeight();
        }

        override protected void OnUpdateTimer(float s_crntTm, float s_deltaTm)
        {
            mainCanvas.transform.Find("Body").transform.Find("TimerUI").transform.GetComponent<CsTimer>().OnUpdateTimer(s_crntTm, s_deltaTm);

            // The tick-tock loop is requested on every tick once under 10 seconds remain, e.g.
            // limitSec 30 at 21 seconds leaves 9.
            if (limitSec - s_crntTm < 10f)
            {
                SoundManager.instance.OnLoopEffectSoundPlay("effloop_tiktok");
            }
        }
        override protected void OnTimeOver()
        {
            Debug.Log("override LearnObjctvstudyMngr.OnTimeOver.0");
            OnQuizWrong(false, "");
            OnTimeoverAni();
        }
        #endregion
        #region Quiz Ani

        /// <summary>
        /// No loop stop is needed here because OnWrongAni stops the loop itself.
        /// </summary>
        override protected void OnTimeoverAni()
        {
            OnWrongAni(false);
        }

        /// <summary>
        /// Refills the countdown to limitSec and clears the score effect's result pose for the new
        /// quiz.
        /// </summary>
        override protected void OnInitQuizAni()
        {
            Debug.Log("override LearnObjctvstudyMngr.OnInitQuizAni.0");
            mainCanvas.transform.Find("Body").transform.Find("TimerUI").transform.GetComponent<CsTimer>().initUI(limitSec);
            mainCanvas.transform.Find("ScoreEff").GetComponent<Animator>().SetBool("isResult", false);
        }

        override protected void OnCorrectAni()
        {
            Debug.Log("override LearnObjctvstudyMngr.OnCorrectAni.0  crntSelIdx: " + crntSelIdx);
            effCorrect.transform.GetComponent<ParticleSystem>().Play();
            Animator anim = mainCanvas.transform.Find("ScoreEff").GetComponent<Animator>();
            anim.SetBool("isResult", true);
            // The score level cycles by quiz position: index 0 gives 2, 1 gives 3, 2 gives 4, and
            // 3 starts again at 2.
            if (crntSelIdx % 3 == 0)
            {
                anim.SetInteger("crctLv", 2);
            }
            else if (crntSelIdx % 3 == 1)
            {
                anim.SetInteger("crctLv", 3);
            }
            else
            {
                anim.SetInteger("crctLv", 4);
            }

            FlashEffect.Play(0.8f);

            SoundManager.instance.StopLoopEffectSound();
            SoundManager.instance.OnEffectSoundPlay("eff_quiz_correct", 1.0f);

            CtgrStepData t_currCtgrStepData = App.Inst.tableMgr.Find<CtgrStepDataTable>().Find(App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo, App.Inst.dataMgr.crntStepSubNo);
            // A step whose option1 is "F" or "f" skips revealing the blanks and the sentence
            // replay and finishes after 1.3 seconds.
            if (t_currCtgrStepData.option1.Equals("F") || t_currCtgrStepData.option1.Equals("f"))
            {
                float t_delay = 1.0f + 0.3f;
                Invoke("OnQuizAniDone", t_delay);
                return;
            }

            // Reveals each blank by redrawing its word as an ACCENT block.
            for (int i = 0; i < arrMnSntncItm.Count; i++)
            {
                if (arrMnSntncItm[i].transform.GetComponent<CsBlockItm>().qstnObj.blkTp == QSTNBLOCK_TYPE.BLANK)
                {
                    arrMnSntncItm[i].transform.GetComponent<CsBlockItm>().SetWord(arrMnSntncItm[i].transform.GetComponent<CsBlockItm>().word, QSTNBLOCK_TYPE.ACCENT, WORD_VIEW_TYPE.FRONT, false);
                }
            }
            
            float delay = 0.0f;
            // With the sound option on, the sentence starts after 1.3 seconds and OnQuizAniDone
            // waits its length plus 0.2 more, e.g. a 2.0 second clip gives 3.5 seconds; otherwise
            // 0.6 seconds.
            if (App.Inst.dataMgr.IsStepSoundOptionTrue(App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo))
            {
                delay = 1.0f + 0.3f;
                Invoke("OnPlayMainSentenceSoundListener", delay);
                delay += SoundManager.instance.GetBookSoundTime(App.Inst.dataMgr.crntBookSeq, cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p2_mainSntncSpk) + 0.2f;
            }
            else
            {
                delay = 0.5f + 0.1f;
            }
            Invoke("OnQuizAniDone", delay);
        }
        
        override protected void OnWrongAni(bool s_IsOnPlay)
        {
            Debug.Log("override LearnObjctvstudyMngr.OnWrongAni.0");
            base.OnWrongAni(s_IsOnPlay);

            // Score level 1 marks a wrong answer, shown with a black flash, and the round moves on
            // after 1.6 seconds.
            Animator anim = mainCanvas.transform.Find("ScoreEff").GetComponent<Animator>();
            anim.SetBool("isResult", true);
            anim.SetInteger("crctLv", 1);

            FlashEffect.PlayColor(Color.black, 1.0f);
            
            SoundManager.instance.StopLoopEffectSound();
            SoundManager.instance.OnEffectSoundPlay("eff_quiz_fail_no", 1.0f);

            float t_delay = 1.6f;
            Invoke("OnQuizAniDone", t_delay);
        }
        #endregion
    }
}
