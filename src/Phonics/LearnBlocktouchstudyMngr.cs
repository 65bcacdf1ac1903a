/*
 * Runs a fill-in-the-blank sentence quiz in which the learner places word blocks onto the blank
 * slots of a sentence. OnStart binds six reusable answer blocks and pools every word of every
 * quiz's main sentence. When the ready popup closes, SetCrntSelectQuizPrivate builds the sentence
 * blocks, collects the blanks into arrQstnItm and arrQstnObj, and lays out the board. SetQuizTurn
 * then splits those blanks into turns of at most six and fills the answer blocks with the turn's
 * correct words, listed wrong samples and pooled distractors, then shuffles and positions them.
 * IsFinishedTurn and IsCorrect read each blank's isDone flag, and the animation overrides schedule
 * OnQuizAniDone on a timer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using System;
using DG.Tweening;
using Util;
using NLog.Fluent;


namespace Phonics
{
    /// <summary>
    /// Answer blocks are reused rather than created: BlockItm_0 to BlockItm_5 under Body/AnswrBtn
    /// are refilled each turn, and the ones a turn doesn't need are hidden.
    /// </summary>
    public class LearnBlocktouchstudyMngr : BaseTouchCnttMngr
    {
        /// <summary>
        /// Index in arrQstnItm of the first blank in the current turn, set by SetQuizTurn as the
        /// turn index times the per-turn blank count.
        /// </summary>
        protected int crntCrctOffset = 0;
        /// <summary>
        /// Number of blanks the learner must fill in the current turn; IsFinishedTurn checks
        /// exactly this range, starting at crntCrctOffset.
        /// </summary>
        protected int crntCrctAnswrCnt = 0;
        /// <summary>
        /// Number of answer blocks shown this turn: the turn's correct words, padded with
        /// distractors up to at least minDragableAnswrCnt.
        /// </summary>
        protected int crntDragableAnswrCnt = 0;

        /// <summary>
        /// Words written on the answer blocks for the current turn, rebuilt and shuffled by
        /// SetQuizTurn; entry l goes on arrDragableAnswrItm[l].
        /// </summary>
        protected List<string> arrTotalSmpl;
        /// <summary>
        /// Every block word of every quiz's main sentence, gathered once in OnStart and used as the
        /// pool for extra distractors; duplicates are kept.
        /// </summary>
        protected List<string> arrAllWord;

        /// <summary>
        /// Fixed slots for the simple layout, used only when a turn shows at most four blocks and
        /// none is wider than 650, so four entries are enough.
        /// </summary>
        private readonly List<Vector2> arrDragableItmPnt = new List<Vector2>() { new Vector2(397, -681), new Vector2(995, -708), new Vector2(652, -891), new Vector2(1482, -845) }; 

        protected override void Awake()
        {
            Debug.Log("LearnBlocktouchstudyMngr.Awake.0");
			base.Awake();

            // After base setup, applies the default speaker and description visibility to the
            // header and hides the header's trash can, which this quiz doesn't show.
            header.transform.GetComponent<CsCnttHeader>().SetActiveSpeaker(isDefVwSpeaker);
            header.transform.GetComponent<CsCnttHeader>().SetActiveViewDiscription(isDefVwDscrptn);
			UseShuffleQuiz(false);
            header.transform.Find("TrashCan").gameObject.SetActive(false);
		}

        protected override void Start()
        {
            Debug.Log("LearnBlocktouchstudyMngr.Start.0000");
            base.Start();
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Six blocks exist in the scene, at least four are always shown, and no slot is
            // reserved for wrong samples, so one turn can carry up to six blanks.
            maxDragableAnswrCnt = 6;
            minDragableAnswrCnt = 4;
            minWrongAnswrCnt = 0;

            arrDragableAnswrItm = new List<GameObject>();
            GameObject t_dragItm;
            for (int m = 0; m < maxDragableAnswrCnt; m++)
            {
                // Blocks must be named BlockItm_0 to BlockItm_5 under Body/AnswrBtn; if one is
                // missing, Find returns null and reading gameObject throws here.
                t_dragItm = mainCanvas.transform.Find("Body").Find("AnswrBtn").Find("BlockItm_" + m).gameObject;
                // Records the block's starting point so MoveToOriginPoint can send it back;
                // SetQuizTurn records it again after each repositioning.
                t_dragItm.transform.GetComponent<CsBlockItm>().InitOriginPoint();
                arrDragableAnswrItm.Add(t_dragItm);
                CtgrClrMngr.InitCatagoryColor(t_dragItm, CTGROBJ_TYPE.OBJTP_BLCKTCHSTUDY_BLOCKITM_BG, App.Inst.dataMgr.crntCtgrNo);
            }

            arrAllWord = new List<string>();
            List<QstnObj> t_arrSntncObj = new List<QstnObj>();
            Debug.Log("LearnBlocktouchstudyMngr.OnStart.1  cntt.arrQz.Count: " + cntt.arrQz.Count + "  arrQzOrder.Count: " + arrQzOrder.Count);
            // Walks the quizzes through arrQzOrder, so arrQzOrder must hold at least as many
            // entries as cntt.arrQz.
            for (int m = 0; m < cntt.arrQz.Count; m++)
            {
                t_arrSntncObj = Quiz.MakeQuestionList(cntt.arrQz[arrQzOrder[m].qzIdx].p1_mainSntnc);
                for (int n = 0; n < t_arrSntncObj.Count; n++)
                {
                    arrAllWord.Add(t_arrSntncObj[n].sntnc);
                }
            }
        }

        /// <summary>
        /// Selects the first quiz through the shared routine before this class builds its own board
        /// for it.
        /// </summary>
        protected override void CallbackReadyPopupDone(int s_idx)
        {
            Debug.Log("LearnBlocktouchstudyMngr.CallbackReadyPopupDone.0");
            SetSelectQuizCommon(0);
            SetCrntSelectQuizPrivate();
        }

        /// <summary>
        /// Builds the board for the quiz at crntSelIdx and returns the laid-out height. Blanks are
        /// collected here before SetQuizTurn runs, because SetQuizTurn indexes arrQstnItm and
        /// arrQstnObj.
        /// </summary>
        protected override float SetCrntSelectQuizPrivate()
        {
            float t_nextY;

            crntTurnIdx = 0;

            content.transform.Find("QzText").GetComponent<Text>().text = "";
            qstnGrp.transform.Find("Text").GetComponent<Text>().text = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p7_qstSntnc;

            Debug.Log("LearnBlocktouchstudyMngr.SetCrntSelectQuizPrivate.0  crntSelIdx: " + crntSelIdx);

            Debug.Log("LearnBlocktouchstudyMngr.SetCrntSelectQuizPrivate.1  arrQzOrder[crntSelIdx].qzIdx: " + arrQzOrder[crntSelIdx].qzIdx);
            Debug.Log("LearnBlocktouchstudyMngr.SetCrntSelectQuizPrivate.2  p3_mainSntncDsc: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc + "  p1: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p1_mainSntnc);

            {
                // Returns the dragged copy to its origin and empties and hides the board's answer
                // item, so nothing from the previous quiz stays visible.
                dragAnswrItm.transform.GetComponent<CsBlockItm>().MoveToOriginPoint();
                content.transform.Find("AnswrBoard").transform.Find("AnswrItm").transform.Find("Word").GetComponent<Text>().text = "";
                content.transform.Find("AnswrBoard").transform.Find("AnswrItm").gameObject.SetActive(false);
            }

            ClearMainSentenceItem();

            // Only BLANK blocks become question items; arrQstnItm and arrQstnObj are filled in
            // step, so index n in one matches index n in the other.
            arrMnSntncItm = this.MakeMainSentenceItem(arrMnSntncObj, brdAnswrItm);

            int l=0;
            for (l = 0; l < arrMnSntncItm.Count; l++)
            {
                arrMnSntncItm[l].transform.SetParent(content.transform.Find("AnswrBoard"));
                if (arrMnSntncItm[l].transform.GetComponent<CsBlockItm>().qstnObj.blkTp == QSTNBLOCK_TYPE.BLANK)
                {
                    arrQstnItm.Add(arrMnSntncItm[l]);
                    arrQstnObj.Add(arrMnSntncObj[l]);
                }
            }

            // Sentence lines are as wide as the answer board and 70 high, start 30 below the
            // board's top, and are left aligned.
            Vector2 t_itmRange = new Vector2(content.transform.Find("AnswrBoard").GetComponent<RectTransform>().rect.width, 70);
            Vector2 t_staPnt = new Vector2(0, -30);

            t_nextY = OnSetSentenceArrange(arrMnSntncItm, t_itmRange, t_staPnt, ALIGN_TYPE.LEFT, sntncAcntClr, sntncNrmClr);
            Debug.Log("LearnBlocktouchstudyMngr.SetCrntSelectQuizPrivate.5  t_itmRange.x: " + t_itmRange.x + "  text: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc);

            ClearMainSentenceDscItem();

            // Option "1" adds the description sentence below the main one. Its blanks are drawn
            // already filled through SetWord(..., 1) and never join arrQstnItm, so they need no
            // answer.
            if(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p11_option.Equals("1"))
            {
                List<QstnObj> t_arrSntncDscObj = new List<QstnObj>();
                t_arrSntncDscObj = Quiz.MakeQuestionList(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc);

                arrMnSntncDscItm = this.MakeMainSentenceItem(t_arrSntncDscObj, brdAnswrItm);
                Debug.Log("LearnBlocktouchstudyMngr.SetCrntSelectQuizPrivate.7  t_arrSntncDscObj.Count: " + t_arrSntncDscObj.Count + "  arrMnSntncDscItm.Count: " + arrMnSntncDscItm.Count);
                for (l = 0; l < arrMnSntncDscItm.Count; l++)
                {
                    arrMnSntncDscItm[l].transform.SetParent(content.transform.Find("AnswrBoard"));
                    if (arrMnSntncDscItm[l].transform.GetComponent<CsBlockItm>().qstnObj.blkTp == QSTNBLOCK_TYPE.BLANK)
                    {
                        arrMnSntncDscItm[l].transform.GetComponent<CsBlockItm>().SetWord(arrMnSntncDscItm[l].transform.GetComponent<CsBlockItm>().qstnObj, 1);
                    }
                }

                // Moves the start point down by the value OnSetSentenceArrange returned for the
                // main sentence, plus a 40 gap.
                t_staPnt.y -= (t_nextY + 40);
                t_nextY = OnSetSentenceArrange(arrMnSntncDscItm, t_itmRange, t_staPnt, ALIGN_TYPE.LEFT, sntncAcntClr, sntncNrmClr);
            }

            // SetQuizTurn runs UseHint, which sets isDefVwSpeaker; the header speaker set further
            // down reads that flag, so this call must stay before it.
            SetQuizTurn(crntTurnIdx);
            OnInitQuizAni();
            UpdateContentHeight();

            // The question group's height is its text's preferred height plus 50, and it must be
            // set before the quiz board height is derived from it.
            qstnGrp.GetComponent<RectTransform>().sizeDelta = new Vector2(qstnGrp.GetComponent<RectTransform>().rect.width, qstnGrp.transform.Find("Text").GetComponent<Text>().preferredHeight + 50);

            Debug.Log("LearnBlocktouchstudyMngr.SetCrntSelectQuizPrivate.9  Question  localPosition.y: " + qstnGrp.transform.localPosition.y + "  qstnSzH: " + qstnGrp.GetComponent<RectTransform>().sizeDelta.y + "  qstnTxtSzH: " + qstnGrp.transform.Find("Text").GetComponent<RectTransform>().sizeDelta.y + "  preferredHeight: " + qstnGrp.transform.Find("Text").GetComponent<Text>().preferredHeight);
            Vector2 t_vec = mainCanvas.transform.Find("Body").Find("QzBoard").GetComponent<RectTransform>().sizeDelta;
            // The quiz board spans from its own y down to the bottom of the question group, and
            // the viewport is 30 shorter. Example: board at y 600 and group at y 200 with height
            // 150 give a board height of 250 and a viewport height of 220.
            t_vec.y = mainCanvas.transform.Find("Body").Find("QzBoard").localPosition.y - qstnGrp.transform.localPosition.y - qstnGrp.GetComponent<RectTransform>().sizeDelta.y;
            mainCanvas.transform.Find("Body").Find("QzBoard").GetComponent<RectTransform>().sizeDelta = t_vec;
            mainCanvas.transform.Find("Body").Find("ScrollView").Find("Viewport").GetComponent<RectTransform>().sizeDelta = new Vector2(t_vec.x, t_vec.y - 30);

            header.transform.GetComponent<CsCnttHeader>().SetActiveSpeaker(isDefVwSpeaker);

            // When the description is shown, the start point has already moved down, so the
            // returned height includes that offset.
            return t_nextY - t_staPnt.y;
        }


        /// <summary>
        /// Blanks are split into chunks of a fixed size. With 7 blanks the size is min(6 - 0, 7) =
        /// 6. Turn 0 covers blanks 0 to 5 with 6 blocks. Turn 1 has offset 6 and min(6, 7 - 6) = 1
        /// blank, and shows max(1 + 0, 4) = 4 blocks.
        /// </summary>
        protected override void SetQuizTurn(int s_idx)
        {
            crntTurnIdx = s_idx;

            GameObject t_dragItm = null;
            int t_offset = Mathf.Min(maxDragableAnswrCnt - minWrongAnswrCnt, arrQstnObj.Count);
            crntCrctOffset = t_offset * s_idx;
            crntCrctAnswrCnt = Mathf.Min(t_offset, arrQstnObj.Count - crntCrctOffset);

            crntDragableAnswrCnt = Mathf.Max(crntCrctAnswrCnt + minWrongAnswrCnt, minDragableAnswrCnt);

            int l = 0;

            int n = crntCrctOffset;
            // Only this turn's blanks are marked ready and the rest are marked not ready; UseHint
            // relies on this flag to keep hints inside the turn.
            for (; n < (crntCrctOffset + crntCrctAnswrCnt); n++)
            {
                arrQstnItm[n].transform.GetComponent<CsBlockItm>().SetIsReady(true);
            }
            for (n = crntCrctOffset + crntCrctAnswrCnt; n < arrQstnItm.Count; n++)
            {
                arrQstnItm[n].transform.GetComponent<CsBlockItm>().SetIsReady(false);
            }

            arrTotalSmpl = new List<string>();

            for (l = 0; l < crntCrctAnswrCnt; l++)
            {
                arrTotalSmpl.Add(arrQstnObj[l + crntCrctOffset].sntnc);
            }

            string t_buff = "";
            // Wrong samples are separated by "`/". Empty pieces are dropped, each piece is
            // trimmed, and only as many are used as fit into the block count.
            string[] wrongs = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p9_wrngSmpls.Split(new string[] { "`/" }, System.StringSplitOptions.RemoveEmptyEntries);
            for (; l < Mathf.Min(crntCrctAnswrCnt + wrongs.Length, crntDragableAnswrCnt); l++)
            {
                t_buff = wrongs[l - crntCrctAnswrCnt].Trim();
                arrTotalSmpl.Add(t_buff);
            }

            // Any blocks the wrong samples can't fill take words from the sentence-word pool,
            // excluding those already chosen, read from the list's end back to its start. Example:
            // 1 correct word, 1 wrong sample and 4 blocks leave l at 2, so two pool words are
            // requested and added as entries 1 and then 0.
            List<string> t_excWord = Util.ArrayUtil.GetExceptWordList(arrTotalSmpl, arrAllWord, crntDragableAnswrCnt - l, true);
            for (; l < crntDragableAnswrCnt; l++)
            {
                arrTotalSmpl.Add(t_excWord[crntDragableAnswrCnt - l - 1]);
            }

            // After shuffling, block l shows arrTotalSmpl[l], so the correct words don't sit on
            // fixed blocks.
            Util.ArrayUtil.Shuffle(arrTotalSmpl);

            float t_standW = content.transform.Find("AnswrBoard").GetComponent<RectTransform>().rect.width;
            // The flowing layout starts at y -640 and steps down 162 for each row.
            float t_startY = 640 - 1280;
            float t_vh = -162.0f;
            float t_crntX = 0.0f;
            float t_crntY = t_startY;
            int t_vlCnt = 0;

            Debug.Log("LearnBlocktouchstudyMngr.SetQuizTurn.3.1  t_standW: " + t_standW);
            bool isBtnResize = false;

            for (l = 0; l < arrTotalSmpl.Count; l++)
            {
                t_dragItm = arrDragableAnswrItm[l];
                t_dragItm.SetActive(true);
                t_dragItm.transform.GetComponent<CsBlockItm>().isDone = false;
                t_dragItm.transform.GetComponent<CsBlockItm>().SetWord(arrTotalSmpl[l], QSTNBLOCK_TYPE.NORMAL);

                // The root, bg and frame images are all resized to the block size the word
                // produced.
                t_dragItm.transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(t_dragItm.transform.GetComponent<CsBlockItm>().GetBlockSize().x, t_dragItm.transform.GetComponent<CsBlockItm>().GetBlockSize().y);
                t_dragItm.transform.Find("bg").transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(t_dragItm.transform.GetComponent<CsBlockItm>().GetBlockSize().x, t_dragItm.transform.GetComponent<CsBlockItm>().GetBlockSize().y);
                t_dragItm.transform.Find("frame").transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(t_dragItm.transform.GetComponent<CsBlockItm>().GetBlockSize().x, t_dragItm.transform.GetComponent<CsBlockItm>().GetBlockSize().y);
                CtgrClrMngr.InitCatagoryColor(t_dragItm, CTGROBJ_TYPE.OBJTP_BLCKTCHSTUDY_BLOCKITM_BG, App.Inst.dataMgr.crntCtgrNo);

                Debug.Log("LearnBlocktouchstudyMngr.SetQuizTurn.3.2  GetBlockSize().x: " + t_dragItm.transform.GetComponent<CsBlockItm>().GetBlockSize().x);
                // A single block wider than 650 switches every block of the turn to the flowing
                // layout.
                if (t_dragItm.transform.GetComponent<CsBlockItm>().GetBlockSize().x > 650)
                {
                    isBtnResize = true;
                }
                t_dragItm.transform.GetComponent<CsBlockItm>().MoveToOriginPoint();
            }

            if (arrTotalSmpl.Count > 4 | isBtnResize)
            {
                for (l = 0; l < arrTotalSmpl.Count; l++)
                {
                    t_dragItm = arrDragableAnswrItm[l];
                    float itemWidth = t_dragItm.transform.GetComponent<CsBlockItm>().GetBlockSize().x;
                    Debug.Log("LearnBlocktouchstudyMngr.SetQuizTurn.4.0  m: " + l + "  t_crntX: " + t_crntX + "  GetBlockSize.x: " + itemWidth + "  GetWordWidth: " + t_dragItm.transform.GetComponent<CsBlockItm>().GetWordWidth());
                    // The wrap check runs before a block is placed, so a block that would reach
                    // the board width moves to a new row. Odd rows start 100 in and even rows at
                    // 0.
                    if (t_crntX + itemWidth >= t_standW)
                    {
                        t_vlCnt = t_vlCnt + 1;
                        t_crntX = 100 * (t_vlCnt % 2);
                        t_crntY += t_vh;
                    }
                    // Blocks are positioned by their centre, and the next one starts 30 further
                    // on. Example: board 1000 wide, widths 400, 400 and 300 give centres 200 and
                    // 630 on the first row; 860 + 300 reaches 1000, so the third block wraps to x
                    // 100, centre 250, y -802.
                    Vector3 t_pnt = new Vector3(t_crntX + (itemWidth / 2), t_crntY, 0);
                    SetObjPosition(t_dragItm, t_pnt);
                    // The new position becomes the origin, so later MoveToOriginPoint calls bring
                    // the block back here.
                    t_dragItm.transform.GetComponent<CsBlockItm>().InitOriginPoint();
                    t_crntX += itemWidth + 30;
                }

            }
            else
            {
                for (l = 0; l < arrTotalSmpl.Count; l++)
                {
                    t_dragItm = arrDragableAnswrItm[l];
                    SetObjPosition(t_dragItm, arrDragableItmPnt[l]);
                    t_dragItm.transform.GetComponent<CsBlockItm>().InitOriginPoint();
                }
            }

            // Blocks beyond this turn's count are hidden, so leftovers from a larger earlier turn
            // don't stay on screen.
            for (l = arrTotalSmpl.Count; l < maxDragableAnswrCnt; l++)
            {
                t_dragItm = mainCanvas.transform.Find("Body").Find("AnswrBtn").Find("BlockItm_" + l).gameObject;
                t_dragItm.SetActive(false);
            }

            // Hints run after the ready flags above are set, because UseHint only fills blanks
            // that are ready and not done.
            int t_hintCnt = GetCurrentHintLevelForCount();
            if (t_hintCnt > 0)
            {
                UseHint(t_hintCnt);
            }
        }

        /// <summary>
        /// Only the current turn's range of blanks counts; blanks that belong to later turns are
        /// ignored.
        /// </summary>
        protected override bool IsFinishedTurn()
        {
            int m = 0;
            for (m = 0; m < crntCrctAnswrCnt; m++)
            {
                if (!arrQstnItm[m + crntCrctOffset].transform.GetComponent<CsBlockItm>().isDone)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike IsFinishedTurn, this requires every blank of the sentence, across all turns, to
        /// be done.
        /// </summary>
        protected override bool IsCorrect()
        {
            int m = 0;
            for (m = 0; m < arrQstnItm.Count; m++)
            {
                if (!arrQstnItm[m].transform.GetComponent<CsBlockItm>().isDone)
                {
                    return false;
                }
            }
            return true;
        }

        protected override void OnCorrectAni()
        {
            effCorrect.transform.GetComponent<ParticleSystem>().Play();
            Util.FlashEffect.Play();

            SoundManager.instance.OnEffectSoundPlay("eff_quiz_correct");
            // With sentence sound on, the sentence plays after 1.3 s and the quiz finishes after
            // 1.3 s plus the sound's length plus 0.2 s; otherwise it finishes after 0.6 s.
            // Example: a 2.5 s sound gives 4.0 s. Invoke finds methods by name, so renaming either
            // target makes the call do nothing.
            float t_delay = 0.0f;
            //시간설정
            if (App.Inst.dataMgr.IsStepSoundOptionTrue(App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo) == true)
            {
                t_delay = 1.3f;
                Invoke("OnPlayMainSentenceSoundListener",t_delay);
                t_delay += SoundManager.instance.GetBookSoundTime(App.Inst.dataMgr.crntBookSeq, cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p2_mainSntncSpk) + 0.2f;

                Debug.Log("LearnBlocktouchstudyMngr.OnCorrectAni.0.0   bkSpeakTime: " + bkSpeakTime);
            }
            else
                t_delay = 0.6f;
            Invoke("OnQuizAniDone", t_delay);
        }
        /// <summary>
        /// A wrong answer waits a fixed 2 s before the quiz animation finishes.
        /// </summary>
        protected override void OnWrongAni(bool s_IsOnPlay)
        {
            base.OnWrongAni(s_IsOnPlay);
            SoundManager.instance.OnEffectSoundPlay("eff_quiz_fail");
            Invoke("OnQuizAniDone", 2.0f);
        }

        /// <summary>
        /// A timeout moves straight to the next quiz, with no effect or sound.
        /// </summary>
        protected override void OnTimeoverAni()
        {
            Debug.Log("LearnBlocktouchstudyMngr.OnTimeoverAni.0");
            NextQuiz();
        }

        /// <summary>
        /// Gives the dragged copy the touched word, resizes its root, bg and frame images to the
        /// new block size, and recolors it for the current category.
        /// </summary>
        protected override void OnMouseDownUpdate(string s_word)
        {
            dragAnswrItm.transform.GetComponent<CsBlockItm>().SetWord(s_word, QSTNBLOCK_TYPE.NORMAL);

            dragAnswrItm.transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().x, dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().y);
            dragAnswrItm.transform.Find("bg").transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().x, dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().y);
            dragAnswrItm.transform.Find("frame").transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().x, dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().y);
            CtgrClrMngr.InitCatagoryColor(dragAnswrItm, CTGROBJ_TYPE.OBJTP_OBJCTVSTUDY_OBJANSWR_BG, App.Inst.dataMgr.crntCtgrNo);
        }
        /// <summary>
        /// Redraws the given question item with the word it already holds, now in the ACCENT style.
        /// </summary>
        protected override void OnMouseUpUpdate(GameObject s_qstnItm)
        {
            s_qstnItm.transform.GetComponent<CsBlockItm>().SetWord(s_qstnItm.transform.GetComponent<CsBlockItm>().word, QSTNBLOCK_TYPE.ACCENT);
        }

        /// <summary>
        /// A hint level of 2 or more also shows the speaker and, if the first blank isn't done,
        /// plays the sentence sound; lower levels set isDefVwSpeaker to false.
        /// </summary>
        protected override void UseHint(int s_hintCnt)
        {
            Debug.Log("LearnBlocktouchstudyMngr.UseHint.0  s_hintCnt: " + s_hintCnt);

            if(s_hintCnt >= 2){
                isDefVwSpeaker = true;
                header.transform.GetComponent<CsCnttHeader>().SetActiveSpeaker(true);

                if (arrQstnItm[0].transform.GetComponent<CsBlockItm>().isDone == false)
                    EventMngr.TriggerEvent(EventMngr.PLAY_QUIZMAINSENTENCE_SOUND);
            }
			else
				isDefVwSpeaker = false;

            
            // Collects the blanks that are ready, meaning in the current turn, and not yet done.
            List<QstnObj> t_arrQstnObj = new List<QstnObj>();
            int l = 0;
            for (l = 0; l < arrQstnItm.Count; l++)
            {
                if ((arrQstnItm[l].transform.GetComponent<CsBlockItm>().isDone == false) && (arrQstnItm[l].transform.GetComponent<CsBlockItm>().GetIsReady() == true))
                {
                    t_arrQstnObj.Add(arrQstnItm[l].transform.GetComponent<CsBlockItm>().qstnObj);
                }
            }

            // At least one pending blank is always left to the learner. With 3 pending, level 2
            // fills 2 and level 5 still fills 2; a single pending blank gets none, and none
            // pending gives -1, so the loop doesn't run.
            int _use = Mathf.Min(s_hintCnt, t_arrQstnObj.Count - 1);
            l = 0;
            for (l = 0; l < _use; l++)
            {
                if (t_arrQstnObj.Count > 0)
                {
                    // The first remaining blank is always taken, so hints fill the turn's blanks
                    // in sentence order.
                    int rand = 0;
                    Debug.Log("LearnBlocktouchstudyMngr.UseHint.0  t_rand: " + rand + "  t_arrQstnObj.Count: " + t_arrQstnObj.Count);
                    DoMatchQuestion(t_arrQstnObj[rand].sntnc);
                    t_arrQstnObj.RemoveAt(rand);
                }
            }
        }

        protected void BGresizing(GameObject s_block)
        {
        }

    }
}
