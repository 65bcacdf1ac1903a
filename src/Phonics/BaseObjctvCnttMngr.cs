/*
 * Runs a multiple-choice quiz screen with two layouts: two buttons plus a text showing the first
 * choice, or up to four buttons. OnStart finds the buttons in each group and wires each click to
 * OnAnswerButtonClick with that button's index, then calls InitQuiz. InitAnswerList builds one
 * shuffled list of choice strings per quiz. SetCrntSelectQuizPrivate picks a layout from p6_objCnt
 * and writes those strings onto the buttons in order, so button n shows entry n, which IsCorrect
 * compares with p8_crctSmpls. Update hands timing to OnUpdateTimer while isOnPlay and fires
 * OnTimeOver once crntSndProcessTm reaches limitSec.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using Util;

namespace Phonics
{
    public class BaseObjctvCnttMngr : BaseCnttMngr
    {

        /// <summary>
        /// Number of buttons looked up in the two-choice group, named objAnswr_0 and objAnswr_1.
        /// </summary>
        private static int MANY_OBJECTIVE_BTNGRP_OX = 2;
        /// <summary>
        /// Number of buttons looked up in the many-choice group; it also caps how many buttons
        /// SetCrntSelectQuizPrivate fills for any quiz.
        /// </summary>
        private static int MANY_OBJECTIVE_BTNGRP_MANY = 4;
        public bool isDefVwSpeaker = false;
        public bool isDefVwDscrptn = false;
        /// <summary>
        /// Parents of the objAnswr_N buttons; SetCrntSelectQuizPrivate switches which of the two is
        /// active for each quiz.
        /// </summary>
        public GameObject answrBtnManyGrp = null;
        public GameObject answrBtnOXGrp = null;

        /// <summary>
        /// Buttons in index order; a button's list index is the index passed to OnAnswerButtonClick
        /// and used into that quiz's choice list.
        /// </summary>
        protected List<GameObject> arrAnswr_OXBtns = null;
        protected List<GameObject> arrAnswr_ManyBtns = null;
        /// <summary>
        /// One choice list per quiz, at the same index as cntt.arrQz; filled by InitAnswerList and
        /// read by SetCrntSelectQuizPrivate and IsCorrect.
        /// </summary>
        protected List<List<string>> arrQzAnswr = null;
        /// <summary>
        /// Child OXAnswrTxt of qstnGrp; shown only for two-choice quizzes, where it displays choice
        /// entry 0.
        /// </summary>
        protected GameObject oxAnswrTxt = null;
        
        // Use this for initialization
        protected override void OnStart()
        {
            base.OnStart();
            Debug.Log("BaseObjctvCnttMngr.OnStart.0");

            // --- OX version initialize part
            arrAnswr_OXBtns = new List<GameObject>();
            oxAnswrTxt = qstnGrp.transform.Find("OXAnswrTxt").gameObject;
            {
                int n_idx = 0;
                for(n_idx=0 ; n_idx<MANY_OBJECTIVE_BTNGRP_OX ; n_idx++)
                {
                    string str_idx = "objAnswr_"+n_idx.ToString();
                    GameObject t_btn = answrBtnOXGrp.transform.Find(str_idx).gameObject;
                    arrAnswr_OXBtns.Add(t_btn);
                    Debug.Log("BaseObjctvCnttMngr.Start  t_btn.name: " + t_btn.name);

                    // n_idx is declared outside the loop, so a lambda capturing it would see its
                    // final value (2) for every button; the per-iteration copy keeps each button's
                    // own index.
                    int temp_m = n_idx;
                    // Colours each two-choice button for the current category before its click
                    // handler is attached.
                    CtgrClrMngr.InitCatagoryColor(t_btn, CTGROBJ_TYPE.OBJTP_OBJCTVSTUDY_ANSWRBTN_BG, App.Inst.dataMgr.crntCtgrNo);
                    arrAnswr_OXBtns[n_idx].GetComponent<Button>().onClick.AddListener(() => {
                        StartCoroutine(OnAnswerButtonClick(temp_m, t_btn));
                    });
                }
            }

            // --- Many version initialize part
            arrAnswr_ManyBtns = new List<GameObject>();
            {
                int n_idx = 0;
                for(n_idx=0 ; n_idx<MANY_OBJECTIVE_BTNGRP_MANY ; n_idx++)
                {
                    string str_idx = "objAnswr_"+n_idx.ToString();
                    GameObject t_btn = answrBtnManyGrp.transform.Find(str_idx).gameObject;
                    arrAnswr_ManyBtns.Add(t_btn);
                    Debug.Log("BaseObjctvCnttMngr.Start  t_btn.name: " + t_btn.name);

                    int temp_m = n_idx;
					// The bg child is optional; when present it gets a fixed colour instead of the
					// category colour used for the two-choice buttons.
					if(t_btn.transform.Find("bg") != null)
						t_btn.transform.Find("bg").GetComponent<Image>().color = new Color32(113, 71, 33, 255);
                    arrAnswr_ManyBtns[n_idx].GetComponent<Button>().onClick.AddListener(() => {
                        StartCoroutine(OnAnswerButtonClick(temp_m, t_btn));
                    });
                }
            }

            // Called only after both button lists and oxAnswrTxt have been set.
            InitQuiz();
        }

        protected override void CallbackReadyPopupDone(int s_idx)
        {
            // Makes the AnswrBtn object under mainCanvas visible once the ready popup is done;
            // s_idx is not used.
            Debug.Log("LearnWordstudyMngr.CallbackReadyPopupDone.0");
            mainCanvas.transform.Find("AnswrBtn").gameObject.SetActive(true);
        }

        protected override void InitAnswerList()
        {
            {
                // --- init for multiple sentences template,  like 'i saw ___   __ apples.'
                int n_idx = 0;
                // For each quiz, the choice list starts with its correct answer, adds wrong
                // samples, fills up from other quizzes' correct answers, pads if still short, then
                // shuffles. Example: p6_objCnt 4 and p9_wrngSmpls "a`/b" give [correct, a, b], and
                // one more distinct correct answer from another quiz completes it.
                int n_cnt = 0;
                int n_offset = 0;

                // Filler pool: every quiz's p8_crctSmpls in quiz order, including this quiz's own
                // answer and any repeats; the duplicate check below keeps fillers distinct from
                // entries already chosen.
                List<string> t_arrTmpl = new List<string>();
                for(n_idx=0 ; n_idx<cntt.arrQz.Count ; n_idx++)
                {
                    t_arrTmpl.Add(cntt.arrQz[n_idx].p8_crctSmpls);
                }

                arrQzAnswr = new List<List<string>>();
                string[] str_seperator = {"`/"};
                for(n_idx=0 ; n_idx<cntt.arrQz.Count ; n_idx++)
                {
                    List<string> t_arrAnswrStr = new List<string>();
                    Quiz t_tarQz = cntt.arrQz[n_idx];
                    t_arrAnswrStr.Add(t_tarQz.p8_crctSmpls);

                    // A count of 0 means choose 2 or 4 at random (integer Random.Range excludes
                    // 2); the choice is written back into the quiz so SetCrntSelectQuizPrivate
                    // later uses the same count.
                    if(t_tarQz.p6_objCnt == 0)
                    {
                        if(Random.Range(0, 2) == 0)
                            t_tarQz.p6_objCnt = 2 ;
                        else
                            t_tarQz.p6_objCnt = 4 ;
                    }
                    
                    if(t_tarQz.p9_wrngSmpls != "")
                    {
                        // Samples are split on "`/" with empty pieces dropped, so "a`/`/b" yields
                        // a and b; only the first p6_objCnt-1 are taken, in order, without a
                        // duplicate check.
                        string[] t_arrWrongSml = t_tarQz.p9_wrngSmpls.Split(str_seperator, System.StringSplitOptions.RemoveEmptyEntries);
                        for(n_cnt=0 ; n_cnt < Mathf.Min(t_tarQz.p6_objCnt-1, t_arrWrongSml.Length) ; n_cnt++)
                        {
                            t_arrAnswrStr.Add(t_arrWrongSml[n_cnt]);
                        }
                    }

                    n_offset = 0;
                    // Stops when the list is full or after 1000 draws, so a pool with too few
                    // distinct strings cannot loop forever; with no quizzes the outer loop never
                    // runs, so the modulo never divides by zero.
                    for(n_cnt=0 ; t_arrAnswrStr.Count < t_tarQz.p6_objCnt && n_cnt<1000 ; n_cnt++) // maximum 1,000 looping process...
                    {
                        bool isSame = false;

                        float randf = UnityEngine.Random.Range(0f, 1f);
                        // Random walk over the pool: with 5 entries, offset 0 and randf 0.62, the
                        // step is floor(3.1)=3, giving offset 3; randf of 1 wraps back to the same
                        // offset.
                        n_offset = (n_offset + Mathf.FloorToInt(randf * t_arrTmpl.Count)) % t_arrTmpl.Count;

                        int idx = 0;
                        for(idx=0 ; idx < t_arrAnswrStr.Count ; idx++)
                        {
                            if(t_arrAnswrStr[idx] == t_arrTmpl[n_offset])
                            {
                                isSame = true;
                                break;
                            }
                        }
                        
                        if(isSame == false)
                        {
                            t_arrAnswrStr.Add(t_arrTmpl[n_offset]);
                        }
                    }

                    // Any slots the draws could not fill are padded with the first pool entry,
                    // even if that string is already in the list.
                    for(n_cnt=t_arrAnswrStr.Count ; n_cnt < t_tarQz.p6_objCnt ; n_cnt++)    // if t_arrAnswrStr is not full, set the temple parameter value
                    {
                        Debug.Log("BaseObjctvCnttMngr.Start.2.1  Warning!!!  quiz total count is too small to making" + 
                                  "   t_arrAnswrStr.Count: " + t_arrAnswrStr.Count.ToString() + "  t_tarQz.p6_objCnt: " +t_tarQz.p6_objCnt);

                        t_arrAnswrStr.Add(t_arrTmpl[0]);
                    }

                    // Shuffle the list of answer string
                    Util.ArrayUtil.Shuffle(t_arrAnswrStr);
                    arrQzAnswr.Add(t_arrAnswrStr);
                }
            }
        }

        protected override float SetCrntSelectQuizPrivate()
        {
            // Current quiz is found through arrQzOrder[crntSelIdx].qzIdx, which also indexes
            // arrQzAnswr; the method always returns 0.
            Quiz t_tarQz = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx];
            Debug.Log("BaseObjctvCnttMngr.SetCrntSelectQuizPrivate.0   arrMnSntncObj.Count: " + arrMnSntncObj.Count.ToString());
            Debug.Log("BaseObjctvCnttMngr.SetCrntSelectQuizPrivate.1   isOnPlay: " + isOnPlay.ToString() + "  t_tarQz: " + t_tarQz + 
                        "  q cnt: " + t_tarQz.p6_objCnt.ToString() + "  transform: " + arrAnswr_ManyBtns[0].transform.Find("Text"));
            List<GameObject> t_tarAnswrBtns;

            // Only a count of exactly 2 uses the two-choice group; every other count, 3 included,
            // uses the many-choice group.
            if(t_tarQz.p6_objCnt == 2)  // t_tarQz.p6_objCnt == 2, only show two buttons! like OX quiz
            {
                Debug.Log("BaseObjctvCnttMngr.SetCrntSelectQuizPrivate.1.1   qzIdx][0]: " + arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx][0] + "     qzIdx][1]: " + arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx][1]);
                // --- OX version quiz UI setting
                t_tarAnswrBtns = arrAnswr_OXBtns;
                answrBtnManyGrp.SetActive(false);
                answrBtnOXGrp.SetActive(true);
                oxAnswrTxt.SetActive(true);

                string t_imgName = "";
                // If shuffled entry 0 is the correct answer, the quiz's own p4_refImg is picked;
                // otherwise up to 10 random draws look for another quiz with a non-empty
                // p4_refImg.
                if(arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx][0] == cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p8_crctSmpls)
                {
                    t_imgName = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p4_refImg ;
                }
                else    // t_arrAnswrStr.[0] != p8_crctSmpls!! It means no-media object is first, let's change quiz object.
                {
                    int offset = 0;
                    // Each draw advances offset the same way as in InitAnswerList and skips the
                    // current quiz; with a single quiz every draw hits it, so t_imgName stays
                    // empty.
                    for(int n_idx=0 ; n_idx < 10 ; n_idx++)
                    {

                        float randf = UnityEngine.Random.Range(0f, 1f);
                        offset = (offset + Mathf.FloorToInt(randf * cntt.arrQz.Count)) % cntt.arrQz.Count;

                        Debug.Log("BaseObjctvCnttMngr.SetCrntSelectQuizPrivate.2(while)  t_offset: " + offset);

                        if(arrQzOrder[crntSelIdx].qzIdx != offset)
                        {
                            if(cntt.arrQz[offset].p4_refImg != "")
                            {
                                t_imgName = cntt.arrQz[offset].p4_refImg ;
                                break;
                            }
                        }
                    }
                }
                Debug.Log("BaseObjctvCnttMngr.SetCrntSelectQuizPrivate.3  qz.no: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no +
                              "  t_imgName: " + t_imgName + "  crct: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p8_crctSmpls);
                // The text repeats choice 0, which is also shown on the first of the two buttons
                // below.
                oxAnswrTxt.GetComponent<Text>().text = arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx][0];
            }
            else
            {
                // --- Many version quiz UI setting
                t_tarAnswrBtns = arrAnswr_ManyBtns;
                answrBtnManyGrp.SetActive(true);
                answrBtnOXGrp.SetActive(false);
                oxAnswrTxt.SetActive(false);
            }

            // --- both of Many & OX, the process is same
            int n_cnt = 0;
            Debug.Log("BaseObjctvCnttMngr.SetSelectQuiz.1   t_tarQz.p6_objCnt: " + t_tarQz.p6_objCnt);
            // Fills min(4, p6_objCnt) buttons with choices in list order; for p6_objCnt 3, buttons
            // 0 to 2 get text and button 3 is hidden by the next loop.
            for (n_cnt = 0; n_cnt < System.Math.Min(MANY_OBJECTIVE_BTNGRP_MANY, t_tarQz.p6_objCnt); n_cnt++)
            {
                t_tarAnswrBtns[n_cnt].SetActive(true);
                t_tarAnswrBtns[n_cnt].transform.Find("Text").GetComponent<Text>().text = arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx][n_cnt];
            }
            // Hides the rest of the active group so no button from an earlier quiz stays visible.
            for (; n_cnt < t_tarAnswrBtns.Count; n_cnt++)
            {
                t_tarAnswrBtns[n_cnt].SetActive(false);
            }

            return 0f;
        }

        protected void DrawDescription()
        {
            // --- print actual images
            ClearMainSentenceDscItem();
            // When isViewDscrptn is set, builds blocks from the current quiz's p3_mainSntncDsc
            // under AnswrBoard and lays them out left-aligned, starting dscrptnMarginH below the
            // main sentence, in rows as wide as AnswrBoard and 70 high; the old description blocks
            // are always cleared first.
            if(isViewDscrptn == true)
            {
                Vector2 anc = new Vector2(0, 0);
                anc.y = GetMainSentenceBottom() - dscrptnMarginH ;
                Vector2 itmSize = new Vector2( (content.transform.Find("AnswrBoard").GetComponent<RectTransform>().rect.width), 70 );

                List<QstnObj> t_arrMnSntncDscObj = new List<QstnObj>(); // --- Duplicate of arrMnSntncObj except add blank block at front of each cell sentence
                t_arrMnSntncDscObj = Quiz.MakeQuestionList(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc);            

                arrMnSntncDscItm = MakeMainSentenceItem(t_arrMnSntncDscObj, brdAnswrItm);
                for(int m_idx=0 ; m_idx<arrMnSntncDscItm.Count ; m_idx++)
                {
                    arrMnSntncDscItm[m_idx].transform.SetParent(content.transform.Find("AnswrBoard"));

                    // Blank blocks show no word and get the blankCell sprite, resized to the
                    // block's width while keeping the sprite's current height.
                    if(arrMnSntncDscItm[m_idx].transform.GetComponent<CsBlockItm>().qstnObj.blkTp == QSTNBLOCK_TYPE.BLANK)
                    {
                        arrMnSntncDscItm[m_idx].transform.Find("Word").GetComponent<Text>().text = "";
                        arrMnSntncDscItm[m_idx].transform.Find("Blank").GetComponent<Image>().sprite = Resources.Load<Sprite>("Alphabet/blankCell");
                        arrMnSntncDscItm[m_idx].transform.Find("Blank").GetComponent<Image>().rectTransform.sizeDelta = new Vector2(
                            arrMnSntncDscItm[m_idx].transform.GetComponent<CsBlockItm>().GetBlockSize().x,
                            arrMnSntncDscItm[m_idx].transform.Find("Blank").GetComponent<Image>().rectTransform.sizeDelta.y
                         );
                    }
                }
                
                OnSetSentenceArrange(arrMnSntncDscItm, itmSize, anc, ALIGN_TYPE.LEFT, sntncAcntClr, sntncNrmClr);
            }
        }

        protected virtual bool OnLoadQuizImage(string s_imgName)
        {
            // Default hook does nothing and reports false; subclasses override it.
            return false;
        }

        // Update is called once per frame
        protected override void Update()
        {
            // Timing and base.Update run only while a quiz is playing.
            if(isOnPlay == true)
            {
                base.Update();

                OnUpdateTimer(crntSndProcessTm, Time.deltaTime);
                if(crntSndProcessTm >= limitSec)
                {
                    // isOnPlay is cleared before OnTimeOver, so the time-out fires once and later
                    // clicks fail the isOnPlay check in OnAnswerButtonClick.
                    isOnPlay = false;
                    crntSndProcessTm = limitSec ;
                    OnTimeOver();
                }
            }
        }

        protected virtual void OnTimeOver()
        {
            Debug.Log("virtual BaseObjctvCnttMngr.OnTimeOver.0");
            // A time-out counts as a wrong answer with an empty answer string, then the time-over
            // animation hook runs.
            OnQuizWrong(false, "");
            OnTimeoverAni();
        }

        // ---------- Button event processing method
        public virtual IEnumerator OnAnswerButtonClick(int s_btnIdx, GameObject gameObject)
        {
            // The press motion finishes before the answer is judged, and isOnPlay is tested
            // afterwards, so a click whose motion ends after time-out is ignored.
            yield return StartCoroutine(MotionEffect.MotionEffect_1(gameObject));

            Debug.Log("BaseObjctvCnttMngr.OnAnswerButtonClick.0  s_btnIdx: " + s_btnIdx + "  isOnPlay: " + isOnPlay);
            if(isOnPlay == true)
            {
                if(IsCorrect(s_btnIdx) == true)
                {
                    Debug.Log("BaseObjctvCnttMngr.OnAnswerButtonClick.1.0  correct!");
                    // Only a correct answer stops the current book sound before the correct-answer
                    // handlers run.
                    SoundManager.instance.StopBookSound();
                    OnQuizCorrect(s_btnIdx.ToString());
                    OnCorrectAni();
                }
                else
                {
                    Debug.Log("BaseObjctvCnttMngr.OnAnswerButtonClick.1.1  wrong...");
                    OnQuizWrong(false, s_btnIdx.ToString());
                    OnWrongAni(false);
                }
            }
        }
        
        protected virtual bool IsCorrect(int s_idx)
        {
            // Any button whose text equals p8_crctSmpls counts as correct, including a wrong
            // sample or padding entry that matches it.
            Quiz t_tarQz = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx];
            Debug.Log("BaseObjctvCnttMngr.IsCorrect.0  crntSelIdx: " + crntSelIdx 
                      + "  arrQzOrder[crntSelIdx].qzIdx: " + arrQzOrder[crntSelIdx].qzIdx
                      + "  s_idx: " + s_idx);
            Debug.Log("BaseObjctvCnttMngr.IsCorrect.0.1  p8_crctSmpls: " + t_tarQz.p8_crctSmpls 
                      + "  answr str: " + arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx][s_idx]);
            Debug.Log("BaseObjctvCnttMngr.IsCorrect.0.2  is same: " + 
                       (t_tarQz.p8_crctSmpls == arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx][s_idx]) +
                       "  t_tarQz.p8_crctSmpls: " + t_tarQz.p8_crctSmpls);
            Debug.Log("BaseObjctvCnttMngr.IsCorrect.0.3  qzAnswr[0]: " + arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx][0] +
                       "  qzAnswr[1]: " + arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx][1]   );            

            for (int n_cnt = 0; n_cnt < arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx].Count; n_cnt++)
            {
                Debug.Log("BaseObjctvCnttMngr.IsCorrect.0.3.for  m: " + n_cnt.ToString() + "  []str: " + arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx][n_cnt]);
            }

            // s_idx is the button index, which equals the choice list index because buttons were
            // filled in list order.
            if(t_tarQz.p8_crctSmpls 
                        == arrQzAnswr[arrQzOrder[crntSelIdx].qzIdx][s_idx] )  // --- select quiz idx and answer string index 
            {
                return true;
            }
            return false;
        }

        protected virtual void OnUpdateTimer(float s_prvTm, float s_deltaTm)
        {
            // Default only logs; subclasses override it to react to time updates.
            Debug.Log("virtual BaseObjctvCnttMngr.OnUpdateTimer.0  s_prvTm: " + s_prvTm);
        }

        protected virtual void OnInitQuizAni()  // play initialize animation for each quiz start
        {
            // Default only logs.
            Debug.Log("virtual BaseObjctvCnttMngr.OnInitQuizAni.0");
        }

        protected virtual void OnCorrectAni()  // play animation when user answer correct
        {
            // The default moves straight to the next quiz; an override that skips the base call
            // must advance on its own.
            Debug.Log("virtual BaseObjctvCnttMngr.OnCorrectAni.0");
            NextQuiz();
        }


        protected virtual void OnTimeoverAni()  // play animation when time is over
        {
            // Same as OnCorrectAni: an override that skips the base call must call NextQuiz
            // itself.
            Debug.Log("virtual BaseObjctvCnttMngr.OnTimeoverAni.0");
            NextQuiz();
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Reached through BaseStateMachineBehaviour; here it only logs.
            Debug.Log("BaseObjctvCnttMngr.OnStateEnter.0");
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Reached through BaseStateMachineBehaviour; here it only logs.
            Debug.Log("BaseObjctvCnttMngr.OnStateExit.0");
        }

        protected override void UseHint(int s_hintCnt)
        {
            Debug.Log("BaseObjctvCnttMngr.UseHint.0  s_hintCnt: " + s_hintCnt);

            // Any hint count of 1 or more turns on the header speaker and raises the event to play
            // the main sentence sound; 0 or less does nothing.
            if(s_hintCnt >= 1)
            {
                header.transform.GetComponent<CsCnttHeader>().SetActiveSpeaker(true);

                EventMngr.TriggerEvent(EventMngr.PLAY_QUIZMAINSENTENCE_SOUND);
            }
        }

    }
}
