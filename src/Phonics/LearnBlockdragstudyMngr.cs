/*
 * Runs a sentence-building activity in which the learner drags word blocks into the blank slots of
 * a quiz sentence. Startup gathers a fixed pool of fifteen block objects and a word list taken
 * from every quiz's main sentence. When the ready popup closes, the selected quiz's sentence and
 * its description are laid out on the answer board, and the sentence's blanks are split into
 * turns. Each turn fills the blocks with that turn's correct words, authored wrong samples and
 * filler words, then shuffles them and lays them out in staggered rows. The turn and correctness
 * checks read the isDone flag of each blank item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using Util;

namespace Phonics
{
    /// <summary>
    /// Overrides the hooks of BaseDragCnttMngr for this drag-a-word activity.
    /// </summary>
    public class LearnBlockdragstudyMngr : BaseDragCnttMngr
    {
        /// <summary>
        /// Index into arrQstnItm and arrQstnObj of the first blank that belongs to the current
        /// turn.
        /// </summary>
        protected int crntCrctOffset;
        /// <summary>
        /// Number of blanks answered in the current turn, which is at most 13 (15 blocks minus the
        /// 2 required wrong ones).
        /// </summary>
        protected int crntCrctAnswrCnt;
        /// <summary>
        /// Number of answer blocks shown this turn, which is never more than maxDragableAnswrCnt.
        /// </summary>
        protected int crntDragableAnswrCnt;

        /// <summary>
        /// Words shown on the answer blocks after shuffling; entry i is written to block
        /// BlockItm_i.
        /// </summary>
        protected List<string> arrTotalSmpl;

        /// <summary>
        /// Every token from every quiz's main sentence except single spaces and periods;
        /// SetQuizTurn draws filler words from it.
        /// </summary>
        protected List<string> arrAllWord;

        protected override void Awake()
        {
            base.Awake();

            // The activity has no trash can, sound controls or description view, and the speaker
            // stays hidden until UseHint reveals it.
            header.transform.Find("TrashCan").gameObject.SetActive(false);
            header.transform.Find("Speaker").gameObject.SetActive(false);
            header.transform.Find("Repeat").gameObject.SetActive(false);
            header.transform.Find("VwDscrptn").gameObject.SetActive(false);
            header.transform.Find("SndCtrl").gameObject.SetActive(false);

            UseShuffleQuiz(false);
        }

        #region //////////////////////////////   Start   ///////////////////////////////////////
        protected override void Start()
        {
            Debug.Log("LearnBlockdragstudyMngr.Start.0");
            base.Start();
        }

        protected override void OnStart()
        {
            base.OnStart();

            // These limits drive SetQuizTurn, and maxDragableAnswrCnt must match the number of
            // BlockItm_ children under Body/AnswrBtn, because Find returns null for a missing
            // child and the .gameObject access would then throw.
            maxDragableAnswrCnt = 15;
            minDragableAnswrCnt = 4;
            minWrongAnswrCnt = 2;

            //// ===================     1. Create Problem      ============================
            arrDragableAnswrItm = new List<GameObject>();

            for (int i = 0; i < maxDragableAnswrCnt; i++)
            {
                arrDragableAnswrItm.Add(mainCanvas.transform.Find("Body").Find("AnswrBtn").Find("BlockItm_" + i).gameObject);
            }


            arrAllWord = new List<string>();
            List<QstnObj> t_arrSntncObj = new List<QstnObj>();
            // arrQzOrder is indexed with every quiz position, so it must have at least as many
            // entries as cntt.arrQz.
            for (int i = 0; i < cntt.arrQz.Count; i++)
            {
                t_arrSntncObj = Quiz.MakeQuestionList(cntt.arrQz[arrQzOrder[i].qzIdx].p1_mainSntnc);

                for (int m = 0; m < t_arrSntncObj.Count; m++)
                {
                    if (!t_arrSntncObj[m].sntnc.Equals(" ") && !t_arrSntncObj[m].sntnc.Equals("."))
                    {
                        arrAllWord.Add(t_arrSntncObj[m].sntnc);
                    }
                }
            }
            for (int i = 0; i < Math.Min(t_arrSntncObj.Count, arrAllWord.Count); i++)
            {
                Debug.Log("LearnBlockdragstudyMngr.Start.0  m: " + i.ToString() + "  sntnc: " + arrAllWord[i]);
            }

        }
        #endregion


        #region <<<<<<<<<<<<<<<<<<<<<<<<<<<  READY POPUP   >>>>>>>>>>>>>>>>>>>>>>>>>>.
        protected override void CallbackReadyPopupDone(int s_idx)
        {
            Debug.Log("LearnBlockdragstudyMngr.CallbackReadyPopupDone.0");

            // The first quiz is selected before the private setup runs, because
            // SetCrntSelectQuizPrivate reads crntSelIdx and arrMnSntncObj.
            SetSelectQuizCommon(0);
            SetCrntSelectQuizPrivate();
        }
        #endregion

        #region //////////////////////////////   QUIZ SELECT   ///////////////////////////////////////
        protected override float SetCrntSelectQuizPrivate()
        {
            crntTurnIdx = 0;

            qstnGrp.transform.Find("Text").GetComponent<Text>().text = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p7_qstSntnc;
            Debug.Log("LearnBlockdragstudyMngr.SetSelectQuiz.0  crntSelIdx: " + crntSelIdx.ToString());
            Debug.Log("LearnBlockdragstudyMngr.SetSelectQuiz.1  arrQzOrder[crntSelIdx].qzIdx: " + arrQzOrder[crntSelIdx].qzIdx.ToString());
            Debug.Log("LearnBlockdragstudyMngr.SetSelectQuiz.2  p3_mainSntncDsc: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc + "  p1: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p1_mainSntnc);
            (content.transform.Find("AnswrBoard").transform.Find("AnswrItm").transform.Find("Word")).GetComponent<Text>().text = "";
            content.transform.Find("AnswrBoard").transform.Find("AnswrItm").gameObject.SetActive(false);

            ClearMainSentenceItem();
            // Only BLANK blocks are recorded in arrQstnItm and arrQstnObj, so both lists stay
            // index-aligned, and SetQuizTurn splits them into turns.
            arrMnSntncItm = base.MakeMainSentenceItem(arrMnSntncObj, brdAnswrItm);
            int m = 0;
            for (m = 0; m < arrMnSntncItm.Count; m++)
            {
                arrMnSntncItm[m].transform.SetParent(content.transform.Find("AnswrBoard"));
                
                if (arrMnSntncItm[m].transform.GetComponent<CsBlockItm>().qstnObj.blkTp == QSTNBLOCK_TYPE.BLANK)
                {
                    arrMnSntncItm[m].transform.GetComponent<CsBlockItm>().SetWord(arrMnSntncItm[m].transform.GetComponent<CsBlockItm>().qstnObj, 1);
                    arrQstnItm.Add(arrMnSntncItm[m]);
                    arrQstnObj.Add(arrMnSntncObj[m]);
                }
            }
            // Both sentences share the board width and a 70 unit line height; the description
            // starts 40 units below where the main sentence ends.
            Vector2 t_range = new Vector2(content.transform.Find("AnswrBoard").GetComponent<RectTransform>().rect.width, 70f);
            Vector2 t_pos = new Vector2(0, -30);
            float t_height = OnSetSentenceArrange(arrMnSntncItm, t_range, t_pos, ALIGN_TYPE.LEFT, sntncAcntClr, sntncNrmClr);

            Debug.Log("LearnBlockdragstudyMngr.SetCrntSelectQuizPrivate.3  t_itmRange.x: " + t_range.x.ToString() + "  text: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc);
            ClearMainSentenceDscItem();
            List<QstnObj> t_arrSntncDscObj = new List<QstnObj>();
            t_arrSntncDscObj = Quiz.MakeQuestionList(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc);
            arrMnSntncDscItm = base.MakeMainSentenceItem(t_arrSntncDscObj, brdAnswrItm);
            Debug.Log("LearnBlockdragstudyMngr.SetCrntSelectQuizPrivate.3  t_arrSntncDscObj.Count: " + t_arrSntncDscObj.Count.ToString() + "  arrMnSntncDscItm.Count: " + arrMnSntncDscItm.Count.ToString());
            for (m = 0; m < arrMnSntncDscItm.Count; m++)
            {
                Debug.Log("LearnBlockdragstudyMngr.SetCrntSelectQuizPrivate.4  t_arrSntncDscObj[m].sntnc : " + t_arrSntncDscObj[m].sntnc);
                arrMnSntncDscItm[m].transform.SetParent(content.transform.Find("AnswrBoard"));

                if (arrMnSntncDscItm[m].transform.GetComponent<CsBlockItm>().qstnObj.blkTp == QSTNBLOCK_TYPE.BLANK)
                {
                    arrMnSntncDscItm[m].transform.GetComponent<CsBlockItm>().SetWord(arrMnSntncDscItm[m].transform.GetComponent<CsBlockItm>().qstnObj, 1);
                }
            }


            t_pos.y -= t_height + 40f;
            t_height = OnSetSentenceArrange(arrMnSntncDscItm, t_range, t_pos, ALIGN_TYPE.LEFT, sntncAcntClr, sntncNrmClr);

            SetQuizTurn(crntTurnIdx);

            OnInitQuizAni();

            int hintLvl = GetCurrentHintLevelForCount();
            if (hintLvl > 0)
                UseHint(hintLvl);

            UpdateContentHeight();

            // The question box is resized to the text's preferred height plus 50. The quiz board
            // then takes the space left between its own top and the bottom of the question box,
            // and the scroll viewport is 30 units shorter than that.
            qstnGrp.GetComponent<RectTransform>().sizeDelta = new Vector2(qstnGrp.GetComponent<RectTransform>().rect.width, qstnGrp.transform.Find("Text").GetComponent<Text>().preferredHeight + 50f);
            Debug.Log("LearnBlockdragstudyMngr.SetCrntSelectQuizPrivate.1  Question" + "  localPosition.y: " + qstnGrp.transform.localPosition.y.ToString()
                                                          + "  qstnSzH: " + qstnGrp.GetComponent<RectTransform>().sizeDelta.y.ToString()
                                                          + "  qstnTxtSzH: " + qstnGrp.transform.Find("Text").GetComponent<RectTransform>().sizeDelta.y.ToString()
                                                          + "  preferredHeight: " + qstnGrp.transform.Find("Text").GetComponent<Text>().preferredHeight.ToString());

            Vector2 t_qzBoardSize = mainCanvas.transform.Find("Body").Find("QzBoard").GetComponent<RectTransform>().sizeDelta;
            t_qzBoardSize.y = mainCanvas.transform.Find("Body").Find("QzBoard").localPosition.y - qstnGrp.transform.localPosition.y - qstnGrp.GetComponent<RectTransform>().sizeDelta.y;
            mainCanvas.transform.Find("Body").Find("QzBoard").GetComponent<RectTransform>().sizeDelta = t_qzBoardSize;
            mainCanvas.transform.Find("Body").Find("ScrollView").Find("Viewport").GetComponent<RectTransform>().sizeDelta = new Vector2(t_qzBoardSize.x, t_qzBoardSize.y - 30f);

            return 0f;
        }

        protected override void SetQuizTurn(int s_idx)
        {
            crntTurnIdx = s_idx;
            int i;
            GameObject t_itm = null;

            // Blanks are split into turns of up to 13. For example, with 20 blanks, turn 0 covers
            // offset 0 with 13 blanks, and turn 1 covers offset 13 with 7 blanks.
            int t_itmMaxCnt4Turn = Math.Min(maxDragableAnswrCnt-minWrongAnswrCnt, arrQstnObj.Count);
            crntCrctOffset = t_itmMaxCnt4Turn * s_idx;
            crntCrctAnswrCnt = Math.Min(t_itmMaxCnt4Turn, arrQstnObj.Count - crntCrctOffset);
            for (i = crntCrctOffset; i < crntCrctOffset + crntCrctAnswrCnt; i++)
            {
                arrQstnItm[i].transform.GetComponent<CsBlockItm>().SetIsReady(true);
            }
            // Blanks after the current window are marked not ready; blanks from earlier turns keep
            // their state.
            for (i = (crntCrctOffset + crntCrctAnswrCnt); i < arrQstnItm.Count; i++)
            {
                arrQstnItm[i].transform.GetComponent<CsBlockItm>().SetIsReady(false);
            }

            #region //// ================  Answr Create ================
            arrTotalSmpl = new List<string>();
            for (i = 0; i < crntCrctAnswrCnt; i++)
            {
                arrTotalSmpl.Add(arrQstnObj[i + crntCrctOffset].sntnc);
            }

            string t_str = "";
            // Wrong samples are separated by the two-character marker and empty entries are
            // dropped, so an empty field gives zero samples.
            string[] smpls = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p9_wrngSmpls.Split(new string[] { "`/" }, StringSplitOptions.RemoveEmptyEntries);

            // There are always at least 2 wrong choices, and authored wrong samples are used up to
            // maxDragableAnswrCnt blocks in total.
            // With 3 blanks and no samples this gives 5 blocks: 3 correct and 2 filler.
            crntDragableAnswrCnt = Math.Min(maxDragableAnswrCnt, Math.Max(crntCrctAnswrCnt + minWrongAnswrCnt, crntCrctAnswrCnt + smpls.Length));
            // After this loop, i equals min(correct + samples, total). For example, with 3 blanks
            // and 1 sample the total is 5, i ends at 4, and one filler is requested.
            for (i = crntCrctAnswrCnt; i < Math.Min(crntCrctAnswrCnt + smpls.Length, crntDragableAnswrCnt); i++)
            {
                t_str = smpls[i - crntCrctAnswrCnt].Trim();
                arrTotalSmpl.Add(t_str);
            }

            // The filler count is total minus i, and the fillers are read from the end of the
            // returned list, so the list must hold at least that many words.
            List<string> t_list = ArrayUtil.GetExceptWordList(arrTotalSmpl, arrAllWord, crntDragableAnswrCnt - i);
            for (; i < crntDragableAnswrCnt; i++)
            {
                arrTotalSmpl.Add(t_list[crntDragableAnswrCnt - i-1]);
            }
            Util.ArrayUtil.Shuffle(arrTotalSmpl);
            Util.ArrayUtil.Shuffle(arrTotalSmpl);

            Debug.Log("LearnSpellQuizMngr.SetQuizTurn.1  crntTurnIdx: " + s_idx.ToString() + "  arrAnswrChr: " + arrTotalSmpl);
            #endregion

            // Rows start at y = -640 and each new row is 162 units lower; each block's actual
            // width replaces the 550 default.
            float t_standW = content.transform.Find("AnswrBoard").GetComponent<RectTransform>().rect.width;
            float t_unitW = 550f;
            float t_standH = -640f;
            float t_unitH = 162f;
            float t_crntY = t_standH;
            float t_crntX = 0;
            int t_cnt = 0;
            Debug.Log("LearnBlockdragstudyMngr.SetQuizTurn.3.1  t_standW: " + t_standW.ToString());
            for (i = 0; i < arrTotalSmpl.Count; i++)
            {
                t_itm = mainCanvas.transform.Find("Body").Find("AnswrBtn").Find("BlockItm_" + i).gameObject;
                t_itm.SetActive(true);

                t_itm.GetComponent<CsBlockItm>().SetWord(arrTotalSmpl[i], QSTNBLOCK_TYPE.NORMAL, 1);
                t_itm.transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(t_itm.GetComponent<CsBlockItm>().GetBlockSize().x, t_itm.GetComponent<CsBlockItm>().GetBlockSize().y);
                t_itm.transform.GetComponent<CsBlockItm>().isDone = false;

                t_unitW = t_itm.GetComponent<CsBlockItm>().GetBlockSize().x;

                // A row wraps once the left edge reaches the board width minus half a block. Odd
                // rows are indented by one block width and even rows by half a block width. For
                // example, with 200-wide blocks on a 1000 board, an edge at 950 wraps, and the
                // first new row's block is centred at 300.
                if (t_crntX + t_unitW >= t_standW + t_unitW/2)
                {
                    t_cnt += 1;
                    t_crntX = t_unitW * (t_cnt % 2 + 1) /2;
                    t_crntY = t_crntY - t_unitH;
                }
                SetObjPosition(t_itm, new Vector3(t_crntX + t_unitW/2, t_crntY, 0));
                Debug.Log("LearnBlockdragstudyMngr.SetQuizTurn.for3.2  text: " + t_itm.transform.Find("Word").GetComponent<Text>().text + "  t_standW: " + t_standW.ToString() + "  (t_crntX + t_unitW): " + (t_crntX + t_unitW).ToString() + "  (t_standW + t_unitW / 2): " + (t_standW + t_unitW / 2).ToString() +  "  t_crntX: " + t_crntX.ToString() + "  t_crntY: " + t_crntY.ToString() + "  %: " + ((t_cnt % 2 + 1) / 2).ToString());
                // The next block's left edge follows a 30 unit gap.
                t_crntX = t_crntX + t_unitW + 30;
            }
            // Blocks beyond this turn's count are hidden, so slots left from a longer earlier turn
            // do not stay on screen.
            for (i = arrTotalSmpl.Count; i < maxDragableAnswrCnt; i++)
            {
                t_itm = mainCanvas.transform.Find("Body").Find("AnswrBtn").Find("BlockItm_" + i).gameObject;
                t_itm.SetActive(false);
            }
        }

        /// <summary>
        /// A turn is finished when every blank in the current window is filled, even if later turns
        /// still have blanks.
        /// </summary>
        protected override bool IsFinishedTurn()
        {
            int i;

            for (i = 0; i < crntCrctAnswrCnt; i++)
            {
                if (arrQstnItm[i + crntCrctOffset].transform.GetComponent<CsBlockItm>().isDone == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks every blank of the quiz, not only the current turn.
        /// </summary>
        protected override bool IsCorrect()
        {
            int i;

            for (i = 0; i < arrQstnItm.Count; i++)
            {
                if (arrQstnItm[i].transform.GetComponent<CsBlockItm>().isDone == false)
                {
                    return false;
                }
            }
            return true;
        }

        protected override void OnCorrectAni()
        {
            Debug.Log("LearnSpellQuizMngr.OnCorrectAni.0");

            effCorrect.transform.GetComponent<ParticleSystem>().Play();
            Util.FlashEffect.Play();
            SoundManager.instance.OnEffectSoundPlay("eff_quiz_correct");

            float t_playTime = 0f;
            // With sentence sound on, the sentence plays 1.3 s after the effect, and the quiz
            // finishes 0.2 s after that sound's length; otherwise it finishes after 0.6 s.
            if (App.Inst.dataMgr.IsStepSoundOptionTrue(App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo) == true)
            {
                t_playTime = 1.3f;
                // Invoke looks the method up by its name, so renaming
                // OnPlayMainSentenceSoundListener or OnQuizAniDone stops these calls without a
                // compile error.
                Invoke("OnPlayMainSentenceSoundListener", t_playTime);

                t_playTime = t_playTime + SoundManager.instance.GetBookSoundTime(App.Inst.dataMgr.crntBookSeq, cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p2_mainSntncSpk) + 0.2f;
            }
            else
            {
                t_playTime = 0.6f;
            }

            Invoke("OnQuizAniDone", t_playTime);
        }

        protected override void OnWrongAni(bool s_IsOnPlay)
        {
            base.OnWrongAni(s_IsOnPlay);

            SoundManager.instance.OnEffectSoundPlay("eff_quiz_fail");
            // The 1.3 s delay lets the fail sound play before the quiz result is handled.
            Invoke("OnQuizAniDone", 1.3f);
        }

        protected override void OnTimeoverAni()
        {
            Debug.Log("LearnBlockdragstudyMngr.OnTimeoverAni.0");
            // A timeout skips the result animations and goes straight to the next quiz.
            NextQuiz();
        }

        protected override void OnMouseDownUpdate(string s_word)
        {
            // The block being dragged takes the picked word and is resized to fit it.
            dragAnswrItm.transform.GetComponent<CsBlockItm>().SetWord(s_word, QSTNBLOCK_TYPE.NORMAL, 1);
            dragAnswrItm.transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().x, dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().y);
        }
        protected override void OnMouseUpUpdate(GameObject s_qstnItm)
        {
            // A filled blank keeps its word but switches to the ACCENT style.
            s_qstnItm.transform.GetComponent<CsBlockItm>().SetWord(s_qstnItm.transform.GetComponent<CsBlockItm>().word, QSTNBLOCK_TYPE.ACCENT, 1);
        }

        protected override void UseHint(int s_hintCnt)
        {
            Debug.Log("LearnBlockdragstudyMngr.UseHint.0  s_hintCnt: " + s_hintCnt.ToString());

            // Any hint level shows the speaker hidden in Awake and plays the main sentence sound.
            if (s_hintCnt >= 1)
            {
                header.transform.GetComponent<CsCnttHeader>().SetActiveSpeaker(true);
                EventMngr.TriggerEvent(EventMngr.PLAY_QUIZMAINSENTENCE_SOUND);
            }
        }
        #endregion
       
        protected void BGresizing( GameObject s_block )
        {
        }

        #region /////////////////////// FAIL /////////////////////
        protected IEnumerator EffFail_Ward(GameObject t_answrItm)
        {
            // isOnPlay stays false while the effect plays and is set true again only at the end of
            // the coroutine.
            isOnPlay = false;
            effBlockFail.transform.position = dragAnswrItm.transform.position;
            effBlockFail.transform.GetComponent<ParticleSystem>().Play();
            dragAnswrItm.transform.GetComponent<Util.CameraShaker>().targets = new Transform[] { dragAnswrItm.transform };
            dragAnswrItm.transform.GetComponent<Util.CameraShaker>().shakeDuration = 1.2f;
            dragAnswrItm.transform.GetComponent<Util.CameraShaker>().ShakeHorizontal();
            // This wait is slightly longer than the 1.2 s shake, so the shake finishes before the
            // original block is shown again and the dragged block is hidden.
            yield return new WaitForSeconds(1.3f);
            t_answrItm.SetActive(true);
            dragAnswrItm.SetActive(false);

            // Running out of trials ends the quiz through OnWrongAni, which schedules
            // OnQuizAniDone.
            if (remainTrialCnt <= 0)
            {
                OnWrongAni(false);
            }
            
            isOnPlay = true;
        }
        #endregion
    }
}
