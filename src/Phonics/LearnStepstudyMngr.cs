/*
 * Runs a drag-and-drop sentence step: each quiz's main sentence is laid out as word blocks, and
 * its blank blocks are filled by dragging choice blocks onto them. OnStart collects the
 * choice-block slots and a word pool from every quiz's main sentence. SetCrntSelectQuizPrivate
 * builds the sentence and the optional description for the selected quiz, then sizes the board.
 * SetQuizTurn picks which blanks are live in a turn and fills the choice blocks with the correct
 * word, wrong samples and pool words. IsFinishedTurn and IsCorrect read the blanks' isDone flags,
 * and UseHint fills ready, undone blanks automatically.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace Phonics
{
    /// <summary>
    /// Overrides hooks of BaseStepCnttMngr; quiz data, block lists and animation flow come from the
    /// base class, and this class supplies the sentence layout and the choice filling.
    /// </summary>
    public class LearnStepstudyMngr : BaseStepCnttMngr
    {
        /// <summary>
        /// Index in arrQstnItm/arrQstnObj where the current turn's blanks start; set in SetQuizTurn
        /// as the blanks-per-turn count times the turn index.
        /// </summary>
        protected int           crntCrctOffset;
        /// <summary>
        /// Computed in SetQuizTurn; it drops to 0 once the offset has passed every blank.
        /// </summary>
        protected int           crntCrctAnswrCnt;       // One set (Question word + Dragable word). e.g, 1 ~ 3
        /// <summary>
        /// Number of choice blocks shown this turn, always at least minDragableAnswrCnt.
        /// </summary>
        protected int           crntDragableAnswrCnt;       // maxDragableAnswrCnt ~ minDragableAnswrCnt
        /// <summary>
        /// Rebuilt in every SetQuizTurn as the correct words, then wrong samples, then pool words,
        /// and then shuffled; index i is shown on arrDragableAnswrItm[i].
        /// </summary>
        protected List<string>  arrTotalSmpl;       // All Same sentences of arrOption and arrMnSntnc

        /// <summary>
        /// Pool of every word from every quiz's main sentence, duplicates kept; SetQuizTurn draws
        /// filler choices from it.
        /// </summary>
        protected List<string>      arrAllWord;         // "word"

        protected override void Awake()
        {
            Debug.Log("LearnStepstudyMngr.Awake.0");

            base.Awake();
            // The header speaker and description start from the default flags; UseHint can later
            // switch the speaker on.
            this.header.transform.GetComponent<CsCnttHeader>().SetActiveSpeaker( isDefVwSpeaker );
            this.header.transform.GetComponent<CsCnttHeader>().SetActiveViewDiscription( isDefVwDscrptn );
            // Quizzes keep their given order.
            this.UseShuffleQuiz(false);
            this.header.transform.Find("TrashCan").gameObject.SetActive(false);
        }

        protected override void Start()
        {
            Debug.Log("LearnStepstudyMngr.Start.0000");

            base.Start();
        }

        protected override void OnStart()
        {
            base.OnStart();

            // With 3 blocks and at least 2 wrong ones, each turn leaves room for only 3 - 2 = 1
            // correct word.
            this.maxDragableAnswrCnt = 3;
            this.minDragableAnswrCnt = 3;
            this.minWrongAnswrCnt = 2;

            arrDragableAnswrItm = new List<GameObject>();
            GameObject t_block;
            // The scene must hold children BlockItm_0 up to BlockItm_(maxDragableAnswrCnt-1) under
            // Body/AnswrBtn, or Find returns null here.
            for(int j = 0; j < maxDragableAnswrCnt; j++)
            {
                t_block = mainCanvas.transform.Find("Body").Find("AnswrBtn").Find("BlockItm_" + j).gameObject;
                // Records the slot's current place as its home, which MoveToOriginPoint later
                // returns to.
                t_block.transform.GetComponent<CsBlockItm>().InitOriginPoint();
                arrDragableAnswrItm.Add(t_block);

                CtgrClrMngr.InitCatagoryColor(t_block, CTGROBJ_TYPE.OBJTP_BLCKTCHSTUDY_BLOCKITM_BG, App.Inst.dataMgr.crntCtgrNo);
            }

            arrAllWord = new List<string>();
            int i;
            List<QstnObj> arrSntncObj = new List<QstnObj>();
            Debug.Log("LearnStepstudyMngr.OnStart.1  cntt.arrQz.Count: " + cntt.arrQz.Count + "  arrQzOrder.Count: " + arrQzOrder.Count);
            // Reads arrQzOrder by the same index range as cntt.arrQz, so both lists must have the
            // same length.
            for(int t_i = 0; t_i < cntt.arrQz.Count; t_i++)
            {
                arrSntncObj = Quiz.MakeQuestionList(cntt.arrQz[arrQzOrder[t_i].qzIdx].p1_mainSntnc);
                for(i = 0; i < arrSntncObj.Count; i++)
                {
                    arrAllWord.Add(arrSntncObj[i].sntnc);
                }
            }
        }

        /// <summary>
        /// Selects the first quiz in order, then builds its board.
        /// </summary>
        protected override void CallbackReadyPopupDone(int s_idx)
        {
            Debug.Log("LearnStepstudyMngr.CallbackReadyPopupDone.0");

            this.SetSelectQuizCommon(0);
            this.SetCrntSelectQuizPrivate();
        }

        protected override float SetCrntSelectQuizPrivate()
        {
            // Each quiz starts at turn 0; SetQuizTurn(crntTurnIdx) below relies on this.
            crntTurnIdx = 0;
            content.transform.Find("QzText").GetComponent<Text>().text = string.Empty;
            qstnGrp.transform.Find("Text").GetComponent<Text>().text = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc;
            Debug.Log("LearnStepstudyMngr.SetCrntSelectQuizPrivate.0  crntSelIdx: " + crntSelIdx);
            Debug.Log("LearnStepstudyMngr.SetCrntSelectQuizPrivate.1  arrQzOrder[crntSelIdx].qzIdx: " + arrQzOrder[crntSelIdx].qzIdx);
            Debug.Log("LearnStepstudyMngr.SetCrntSelectQuizPrivate.2  p3_mainSntncDsc: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc + "  p1: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p1_mainSntnc);

            // -0- Reset All Block Item
            dragAnswrItm.transform.GetComponent<CsBlockItm>().MoveToOriginPoint();
            content.transform.Find("AnswrBoard").Find("AnswrItm").Find("Word").GetComponent<Text>().text = "";
            content.transform.Find("AnswrBoard").Find("AnswrItm").gameObject.SetActive(false);
            this.ClearMainSentenceItem();
            // Builds one block per entry of arrMnSntncObj, so arrMnSntncItm[i] matches
            // arrMnSntncObj[i] and the two blank lists filled below stay parallel.
            arrMnSntncItm = MakeMainSentenceItem( arrMnSntncObj, brdAnswrItm, null);

            int i = 0;
            for(i = 0; i < arrMnSntncItm.Count; i++)
            {
                arrMnSntncItm[i].transform.SetParent(content.transform.Find("AnswrBoard"));
                // Only BLANK blocks become drop targets; arrQstnItm[k] and arrQstnObj[k] describe
                // the same blank, which SetQuizTurn depends on.
                if( arrMnSntncItm[i].transform.GetComponent<CsBlockItm>().qstnObj.blkTp == QSTNBLOCK_TYPE.BLANK )
                {
                    arrQstnItm.Add(arrMnSntncItm[i]);
                    arrQstnObj.Add(arrMnSntncObj[i]);             
                }
            }
            // Blocks wrap within the board's width; 70 is the height passed for each line.
            Vector2     t_itmRange = new Vector2( content.transform.Find("AnswrBoard").GetComponent<RectTransform>().rect.width, 70f);       // 전체 대상크기 답안첫위치 구하기
            Vector2     t_initPos = new Vector2( 0f, -30f);
            // Returns the height the arranged sentence takes; the description and the returned
            // value are placed from it.
            float       t_resultH = this.OnSetSentenceArrange(arrMnSntncItm, t_itmRange, t_initPos, ALIGN_TYPE.LEFT, this.sntncAcntClr, this.sntncNrmClr);


            Debug.Log("LearnStepstudyMngr.SetCrntSelectQuizPrivate.5  t_itmRange.x: " + t_itmRange.x + "  text: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc);

            // -0.1- Set Sentence Decsription for Object Learning
            this.ClearMainSentenceDscItem();
            // The description is built as blocks only when p11_option is exactly "1"; otherwise it
            // appears only as the question text.
            if( cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p11_option.Equals("1") == true )
            {
                int j;
                List<QstnObj> arrSntncDscObj = new List<QstnObj>();
                arrSntncDscObj = Quiz.MakeQuestionList(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc);
                arrMnSntncDscItm = MakeMainSentenceItem( arrSntncDscObj, brdAnswrItm, null);
                Debug.Log("LearnStepstudyMngr.SetCrntSelectQuizPrivate.7  t_arrSntncDscObj.Count: " + arrSntncDscObj.Count + "  arrMnSntncDscItm.Count: " + arrMnSntncDscItm.Count);
                for(j = 0; j < arrMnSntncDscItm.Count; j++)
                {
                    arrMnSntncDscItm[j].transform.SetParent(content.transform.Find("AnswrBoard"));
                    if( arrMnSntncDscItm[j].transform.GetComponent<CsBlockItm>().qstnObj.blkTp == QSTNBLOCK_TYPE.BLANK )
                    {
                        // Description blanks get their word set right away, so they show filled
                        // and are never added to the drop-target lists.
                        arrMnSntncDscItm[j].transform.GetComponent<CsBlockItm>().SetWord( arrMnSntncDscItm[j].transform.GetComponent<CsBlockItm>().qstnObj, 1, false);
                    }
                }
                // Places the description 40 below the sentence, e.g. a start y of -30 and a
                // sentence height of 100 give a y of -170.
                t_initPos.y = t_initPos.y - t_resultH - 40;
                t_resultH = this.OnSetSentenceArrange(arrMnSntncDscItm, t_itmRange, t_initPos, ALIGN_TYPE.LEFT, this.sntncAcntClr, this.sntncNrmClr);
            }
                        

            // Turn 0 must be set up after the blank lists are filled, because SetQuizTurn indexes
            // arrQstnItm.
            this.SetQuizTurn(crntTurnIdx);

            this.OnInitQuizAni();

            this.UpdateContentHeight();


            // Fits the question box to its wrapped text plus a 50 margin before the board height
            // is derived from it.
            this.qstnGrp.GetComponent<RectTransform>().sizeDelta = new Vector2( this.qstnGrp.GetComponent<RectTransform>().rect.width
                                                                                    , (qstnGrp.transform.Find("Text").GetComponent<Text>().preferredHeight + 50) );

            Debug.Log("LearnStepstudyMngr.SetCrntSelectQuizPrivate.9  Question  localPosition.y: " + this.qstnGrp.transform.localPosition.y + 
                                                                            "  qstnSzH: " + this.qstnGrp.GetComponent<RectTransform>().sizeDelta.y + 
                                                                            "  qstnTxtSzH: " + this.qstnGrp.transform.Find("Text").GetComponent<RectTransform>().sizeDelta.y + "  preferredHeight: " + qstnGrp.transform.Find("Text").GetComponent<Text>().preferredHeight);

            Vector2 t_boardSz = mainCanvas.transform.Find("Body").Find("QzBoard").GetComponent<RectTransform>().sizeDelta;
            // The quiz board's height becomes the gap between its own local y and the bottom of
            // the question box, so a taller question gives a shorter board.
            t_boardSz.y = mainCanvas.transform.Find("Body").Find("QzBoard").localPosition.y - this.qstnGrp.transform.localPosition.y - this.qstnGrp.GetComponent<RectTransform>().sizeDelta.y;

            mainCanvas.transform.Find("Body").Find("QzBoard").GetComponent<RectTransform>().sizeDelta = t_boardSz;
            // The scroll viewport matches the board width and is 30 shorter than it.
            mainCanvas.transform.Find("Body").Find("ScrollView").Find("Viewport").GetComponent<RectTransform>().sizeDelta = new Vector2( t_boardSz.x , t_boardSz.y - 30f );

            // Bottom extent of the last laid-out block group, e.g. a description height of 80
            // placed at y -170 gives 250; with no description it is the sentence height plus 30.
            return t_resultH - t_initPos.y;
        }

        protected override void SetQuizTurn(int s_idx)
        {
            this.crntTurnIdx = s_idx;
            // Blanks go out in fixed-size windows, e.g. 1 per turn with 3 blanks: turn 0 uses
            // index 0, turn 1 index 1, and turn 3 starts at offset 3.
            crntCrctOffset = Math.Min((maxDragableAnswrCnt-minWrongAnswrCnt), arrQstnObj.Count) * s_idx;
            // Clamped so a window never runs past the last blank, e.g. 3 blanks at turn 3 give
            // min(1, 0) = 0 correct words.
            crntCrctAnswrCnt = Math.Min( Math.Min((maxDragableAnswrCnt-minWrongAnswrCnt), arrQstnObj.Count), arrQstnObj.Count - crntCrctOffset);
            // Correct words plus at least minWrongAnswrCnt wrong ones, but never fewer than
            // minDragableAnswrCnt; 1 + 2 and 0 + 2 both give 3.
            crntDragableAnswrCnt = Math.Max( crntCrctAnswrCnt + minWrongAnswrCnt, minDragableAnswrCnt );

            int i;
            GameObject t_obj = null;

            // Blanks in this turn's window accept drops; later blanks are switched off, and
            // earlier ones keep their flags.
            for(i = crntCrctOffset; i < (crntCrctOffset + crntCrctAnswrCnt); i++)
            {
                arrQstnItm[i].transform.GetComponent<CsBlockItm>().SetIsReady(true);
            }
            for(i = (crntCrctOffset + crntCrctAnswrCnt); i < arrQstnItm.Count; i++)
            {
                arrQstnItm[i].transform.GetComponent<CsBlockItm>().SetIsReady(false);
            }

            string[] arrSmpl;
            arrTotalSmpl = new List<string>();

            // -1- Rigth Answer
            // Blank => Option String
            for(i = 0; i < crntCrctAnswrCnt; i++)
            {
                // The correct words are taken in sentence order from the window, before the
                // shuffle below mixes them.
                arrTotalSmpl.Add(arrQstnObj[i + crntCrctOffset].sntnc);
            }

            string t_smpl = "";
            // Wrong samples in p9_wrngSmpls are separated by this token; empty pieces are dropped
            // and each piece is trimmed.
            string[]        t_arrSmpl = new string[] { "`/" };

            // -2- Trap Smpl
            arrSmpl = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p9_wrngSmpls.Split( t_arrSmpl, StringSplitOptions.RemoveEmptyEntries );
            // i carries on from the correct words and stops at the block count, e.g. 1 correct and
            // 5 samples with 3 blocks take samples 0 and 1.
            for( ; i < Math.Min( (crntCrctAnswrCnt+arrSmpl.Length), crntDragableAnswrCnt); i++)
            {
                t_smpl = arrSmpl[i - crntCrctAnswrCnt].Trim();
                arrTotalSmpl.Add(t_smpl);
            }

            // -3- Block Dummy (All Sentences)
            List<string> arrDm = Util.ArrayUtil.GetExceptWordList(arrTotalSmpl, arrAllWord, (crntDragableAnswrCnt-i), true);
            for( ; i < crntDragableAnswrCnt; i++)
            {
                // Takes the returned list from its end, e.g. needing 2 at i = 1 uses arrDm[1] and
                // then arrDm[0].
                arrTotalSmpl.Add(arrDm[(crntDragableAnswrCnt -i - 1)]);
            }

            //-x2- Random Position
            Util.ArrayUtil.Shuffle(arrTotalSmpl);




            float t_standW = content.transform.Find("AnswrBoard").GetComponent<RectTransform>().rect.width;
            float t_itemH = -640;
            float t_itemW = 550;
            float t_spcH = -162;
            float t_fx = 0;
            float t_fy = t_itemH;
            int t_oneRow = 0;
            Debug.Log("LearnStepstudyMngr.SetQuizTurn.3.1  t_standW: " + t_standW);

            // Each choice fills slot i, so arrTotalSmpl must not hold more entries than the slots
            // collected in OnStart.
            for(i = 0; i < arrTotalSmpl.Count; i++)
            {
                t_obj = arrDragableAnswrItm[i];
                t_obj.SetActive(true);
                t_obj.transform.GetComponent<CsBlockItm>().isDone = false;
                t_obj.transform.GetComponent<CsBlockItm>().SetWord(arrTotalSmpl[i], QSTNBLOCK_TYPE.NORMAL, 1, false);               


                // The block, its bg and its frame images are all sized to the word's block size so
                // long words get wider blocks.
                t_obj.transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2( t_obj.transform.GetComponent<CsBlockItm>().GetBlockSize().x, t_obj.transform.GetComponent<CsBlockItm>().GetBlockSize().y);
                t_obj.transform.Find("bg").transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(t_obj.transform.GetComponent<CsBlockItm>().GetBlockSize().x, t_obj.transform.GetComponent<CsBlockItm>().GetBlockSize().y);
                t_obj.transform.Find("frame").transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(t_obj.transform.GetComponent<CsBlockItm>().GetBlockSize().x, t_obj.transform.GetComponent<CsBlockItm>().GetBlockSize().y);
                                
                CtgrClrMngr.InitCatagoryColor(t_obj, CTGROBJ_TYPE.OBJTP_BLCKTCHSTUDY_BLOCKITM_BG, App.Inst.dataMgr.crntCtgrNo);

                // Sends the block back to its recorded home place, clearing any earlier drag
                // position.
                t_obj.transform.GetComponent<CsBlockItm>().MoveToOriginPoint();
            }

            // Up to 4 choices keep the home places set in the scene; more are flowed into rows
            // here and get new home places.
            if( arrTotalSmpl.Count > 4 )
            {
                for(i = 0; i < arrTotalSmpl.Count; i++)
                {
                    t_obj = arrDragableAnswrItm[i];
                    t_itemW = t_obj.transform.GetComponent<CsBlockItm>().GetBlockSize().x;

                    // Starts a new row when the block's right edge would pass the board width plus
                    // half a block.
                    if( (t_fx + t_itemW) >= (t_standW + t_itemW / 2) ) 
                    {
                        t_oneRow++;
                        // Rows after the first start indented alternately by a full block width
                        // (odd rows) and half a block width (even rows), giving a staggered
                        // layout; each new row is 162 lower.
                        t_fx = t_itemW * ((t_oneRow% 2)+1) / 2;
                        t_fy = t_fy + t_spcH;
                    }
                    // t_fx is the block's left edge, so the center is placed half a block width to
                    // its right; blocks are 30 apart.
                    Vector3 t_pos = new Vector3( t_fx + t_itemW / 2, t_fy, 0);
                    SetObjPosition(t_obj, t_pos);

                    t_obj.transform.GetComponent<CsBlockItm>().InitOriginPoint();

                    t_fx = t_fx + t_itemW + 30;
                }
            }
                       

            // Slots beyond this turn's choice count are hidden.
            for(i = arrTotalSmpl.Count; i < maxDragableAnswrCnt; i++)
            {                   
                t_obj = mainCanvas.transform.Find("Body").Find("AnswrBtn").Find("BlockItm_" + i).gameObject;
                t_obj.SetActive(false);
            }

            // The hint level is taken from the base class; a level above zero fills blanks through
            // UseHint straight after setup.
            int t_hintLvl = this.GetCurrentHintLevelForCount();
            if( t_hintLvl > 0 )
                this.UseHint( t_hintLvl );
        }

        /// <summary>
        /// Finished when every blank in the current window is done; an empty window counts as
        /// finished.
        /// </summary>
        protected override bool IsFinishedTurn()
        {
            // -1- Step Complet
            int i = 0;
            for(i = 0; i < crntCrctAnswrCnt; i++)
            {
                if( arrQstnItm[i + crntCrctOffset].transform.GetComponent<CsBlockItm>().isDone == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Correct only when every blank of the whole sentence is done, whichever turn is showing;
        /// with no blanks it is true.
        /// </summary>
        protected override bool IsCorrect()
        {
            // -1- Quiz Complet
            int i = 0;
            for(i = 0; i < arrQstnItm.Count; i++)
            {
                if( arrQstnItm[i].transform.GetComponent<CsBlockItm>().isDone == false)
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

            SoundManager.instance.OnEffectSoundPlay("eff_quiz_correct", 1f);

            float t_bfrH = 1.3f;
            // The main sentence sound starts 1.3 s after the effects; the method is called by
            // name, so it must exist under this exact name.
            base.Invoke( "OnPlayMainSentenceSoundListener", t_bfrH);

            bkSpeakTime = SoundManager.instance.GetBookSoundTime( App.Inst.dataMgr.crntBookSeq, cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p2_mainSntncSpk);
            Debug.Log("LearnStepstudyMngr.OnCorrectAni.0.0   bkSpeakTime: " + bkSpeakTime );
            // Waits for the sentence sound plus the lead-in, e.g. a 2.5 s sound ends the animation
            // at 2.5 + 1.3 + 0.2 = 4.0 s.
            base.Invoke("OnQuizAniDone", bkSpeakTime + t_bfrH + 0.2f);
        }

        protected override void OnWrongAni( bool s_IsOnPlay)
        {
            base.OnWrongAni( s_IsOnPlay );
            SoundManager.instance.OnEffectSoundPlay("eff_quiz_fail", 1f);
            // A wrong answer always takes 2 s before the quiz animation is treated as done.
            base.Invoke("OnQuizAniDone", 2f);
        }

        protected override void OnTimeoverAni()
        {
            Debug.Log("LearnStepstudyMngr.OnTimeoverAni.0");
            // A timeout goes straight to the next quiz with no animation.
            base.NextQuiz();
        }

        protected override void OnMouseDownUpdate(string s_word)
        {
            // Makes the dragged copy show the picked word and resizes its image, bg and frame to
            // fit it.
            dragAnswrItm.transform.GetComponent<CsBlockItm>().SetWord( s_word, QSTNBLOCK_TYPE.NORMAL, 1, false);  
            dragAnswrItm.transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2( dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().x, dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().y);
            dragAnswrItm.transform.Find("bg").transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().x, dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().y);
            dragAnswrItm.transform.Find("frame").transform.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().x, dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().y);

            // The dragged copy takes the answer color of the other category type, not the one used
            // for the choice blocks.
            CtgrClrMngr.InitCatagoryColor(dragAnswrItm, CTGROBJ_TYPE.OBJTP_OBJCTVSTUDY_OBJANSWR_BG, App.Inst.dataMgr.crntCtgrNo);                   
        }

        protected override void OnMouseUpUpdate(GameObject s_qstnItm)
        {
            // Redraws the dropped-on blank with its own word in the ACCENT style.
            s_qstnItm.transform.GetComponent<CsBlockItm>().SetWord( s_qstnItm.transform.GetComponent<CsBlockItm>().word, QSTNBLOCK_TYPE.ACCENT, 1, false);
        }

        protected override void UseHint( int s_hintCnt)
        {
            Debug.Log("LearnStepstudyMngr.UseHint.0  s_hintCnt: " + s_hintCnt);
                        
            // Level 2 and up turns on the speaker and plays the sentence, but only while the first
            // blank is still undone.
            if(s_hintCnt >= 2)
            {
                this.header.transform.GetComponent<CsCnttHeader>().SetActiveSpeaker(true);

                if( arrQstnItm[0].transform.GetComponent<CsBlockItm>().isDone == false )
                {
                    EventMngr.TriggerEvent(EventMngr.PLAY_QUIZMAINSENTENCE_SOUND);
                }
            }
                
                List<QstnObj> t_arrQstnObj = new List<QstnObj>();
                int i = 0;
                for(i = 0; i < arrQstnItm.Count; i++)
                {
                    // Only blanks that are both undone and ready in this turn can be filled by a
                    // hint.
                    if( arrQstnItm[i].transform.GetComponent<CsBlockItm>().isDone == false && arrQstnItm[i].transform.GetComponent<CsBlockItm>().GetIsReady() == true)
                    {
                        t_arrQstnObj.Add( arrQstnItm[i].transform.GetComponent<CsBlockItm>().qstnObj );
                    }
                }

                // One blank is always left for the learner, e.g. 3 open blanks with a level of 5
                // fill 2, and 1 open blank fills none.
                int t_hintCnt = Mathf.Min( s_hintCnt, (t_arrQstnObj.Count-1));
                for(i = 0; i < t_hintCnt; i++)
                {
                    if(t_arrQstnObj.Count>0)
                    {
                        int t_rand = 0;
                        Debug.Log("LearnStepstudyMngr.UseHint.0  t_rand: " + t_rand+ "  t_arrQstnObj.Count: " + t_arrQstnObj.Count );
                        // Fills the first open blank in sentence order by matching its word, then
                        // drops it from the list so the next pass takes the following blank.
                        this.DoMatchQuestion(t_arrQstnObj[t_rand].sntnc);

                        t_arrQstnObj.RemoveAt(t_rand);
                    }
                }
        }
                

        protected void BGresizing(GameObject s_block)
        {
        }
    }
}
