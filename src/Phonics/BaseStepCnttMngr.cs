/*
 * Runs a phonics quiz step in which the learner either taps one of three answer buttons or drags a
 * word block onto question blocks. OnStart wires the buttons and starts the quiz. OnMouseDown
 * picks up a block, OnMouseUp checks the drop, and DoMatchQuestion applies a match by value
 * without a drag. All three share crntDragItmIdx, remainTrialCnt and isOnPlay with the base
 * manager. Virtual hooks (IsCorrect, IsFinishedTurn, SetQuizTurn, the Update and Ani methods) let
 * derived steps decide when a quiz is solved and how it animates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Util;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using RestSharp;
using UnityEngine.Networking;
using Vuplex.WebView;

namespace Phonics
{
    public class BaseStepCnttMngr : BaseCnttMngr
    {
        public bool isDefVwSpeaker;
        public bool isDefVwDscrptn;

        protected int maxDragableAnswrCnt = 15;
        protected int minDragableAnswrCnt = 4;
        protected int minWrongAnswrCnt;
        protected List<GameObject> arrDragableAnswrItm = new List<GameObject>();
        /// <summary>
        /// Index into arrDragableAnswrItm of the block being dragged; -1 means nothing is held, and
        /// every path that ends a drag resets it to -1.
        /// </summary>
        protected int crntDragItmIdx = -1;
        protected int preDragItmIdx = -1;
        protected int crntTurnIdx;
        /// <summary>
        /// Number of answer buttons looked up in answrBtnManyGrp; buttons must be named objAnswr_0
        /// up to objAnswr_2.
        /// </summary>
        private static int MANY_OBJECTIVE_BTNGRP_MANY = 3;
        protected List<GameObject> arrAnswr_ManyBtns;
        public GameObject answrBtnManyGrp;
        public GameObject effCorrect;
        public GameObject effWrong;
        public GameObject effBlockCorrect;
        public GameObject effBlockFail;
        public GameObject dragAnswrItm;

        protected Vector3 screenPoint;
        protected Vector3 offset;
        /// <summary>
        /// Index in arrQstnItm of the question block most recently matched, set before
        /// OnMouseUpUpdate so overrides can read it.
        /// </summary>
        protected int crctQstnItmIdx;

        /// <summary>
        /// Configures the header for quiz count, trials and score before base.OnStart, then builds
        /// the button list, and calls InitQuiz last so arrAnswr_ManyBtns is already filled when it
        /// runs.
        /// </summary>
        protected override void OnStart()
        {
            Debug.Log("BaseStepCnttMngr.OnStart.0");
            header.transform.GetComponent<CsCnttHeader>().InitUsable(CsCnttHeader.USE_QUIZCOUNT | CsCnttHeader.USE_TRIAL | CsCnttHeader.USE_SCOREPANE);
            base.OnStart();

            arrAnswr_ManyBtns = new List<GameObject>();
            for (int j = 0; j < MANY_OBJECTIVE_BTNGRP_MANY; j++) 
            {
                string t_obj_name = "objAnswr_" + j;
                // transform.Find returns null for a missing child, so reading .gameObject here
                // throws if a button named objAnswr_j is absent from the group.
                GameObject t_btn = answrBtnManyGrp.transform.Find(t_obj_name).gameObject;
                arrAnswr_ManyBtns.Add(t_btn);

                Debug.Log("BaseStepCnttMngr.Start  t_btn.name: " + t_btn.name);
                // The listener needs its own copy of the index; capturing j itself would make
                // every button report the final loop value, 3.
                int temp_m = j;
                if(t_btn.transform.Find("bg") != null)
                {
                    // Buttons that have a bg child get a fixed background color; buttons without
                    // one are left as they are.
                    t_btn.transform.Find("bg").GetComponent<Image>().color = new Color32(0x71, 0x47, 0x21, 255);
                }
                arrAnswr_ManyBtns[j].GetComponent<Button>().onClick.AddListener(delegate
                {
                    
                    StartCoroutine(OnAnswerButtonClick(temp_m, t_btn));
                });
            }

            if (effBlockCorrect != null)
            {
                // Stopped at start so the correct-answer particles only play when a later effect
                // starts them.
                effBlockCorrect.GetComponent<ParticleSystem>().Stop();
            }

            InitQuiz();
        }

        protected virtual void OnInitQuizAni()
        {
            Debug.Log("BaseStepCnttMngr.OnInitQuizAni.0");
        }

        /// <summary>
        /// Default says one matched block solves the whole quiz; steps with several blanks override
        /// this to wait for all of them.
        /// </summary>
        protected virtual bool IsCorrect()
        {
            return true;
        }

        /// <summary>
        /// Default true makes every partial match advance the turn through SetQuizTurn, which
        /// itself does nothing unless overridden.
        /// </summary>
        protected virtual bool IsFinishedTurn()
        {
            return true;
        }

        protected virtual void SetQuizTurn(int s_idx)
        {

        }

        protected virtual void OnCorrectAni()
        {
            
        }

        /// <summary>
        /// Handles a wrong drop that still leaves trials: bursts the fail particles where the
        /// dragged copy is, hides the copy and sends the original block back to its start point.
        /// </summary>
        protected virtual IEnumerator EffFail_Ward(int s_itmIdx)
        {
            isOnPlay = false;

            GameObject m_modelItm = arrDragableAnswrItm[s_itmIdx];

            effBlockFail.transform.position = dragAnswrItm.transform.position;
            effBlockFail.GetComponent<ParticleSystem>().Play();
            dragAnswrItm.transform.GetComponent<CsBlockItm>().OutScreen();
            m_modelItm.transform.GetComponent<CsBlockItm>().MoveToOriginPoint();

            isOnPlay = true;

            yield return null;
        }

        protected virtual void EffCorrect_Ward()
        {

        }

        protected virtual void OnTimeoverAni()
        {
            Debug.Log("BaseStepCnttMngr.OnTimeoverAni.0");
            NextQuiz();
        }

        /// <summary>
        /// A timeout is scored as a wrong answer with an empty value, and the default OnTimeoverAni
        /// then moves straight to the next quiz.
        /// </summary>
        protected void OnTimeOver()
        {
            Debug.Log("BaseStepCnttMngr.OnTimeOver.0");
            OnQuizWrong(false, "");
            OnTimeoverAni();
        }

        /// <summary>
        /// The press motion plays first and is awaited, so the button animates even when isOnPlay
        /// is false; only the scoring after it is gated.
        /// </summary>
        public virtual IEnumerator OnAnswerButtonClick(int s_btnIdx, GameObject gameObject)
        {
            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(gameObject, 1, 0.1f, 1f));

            Debug.Log("BaseStepCnttMngr.OnAnswerButtonClick.0  s_btnIdx: " + s_btnIdx + "  isOnPlay: " + isOnPlay);
            if (isOnPlay)
            {
                // Uses the int overload, which returns false unless a derived step overrides it,
                // so by default every button answer is counted wrong.
                if (IsCorrect(s_btnIdx))
                {
                    Debug.Log("BaseStepCnttMngr.OnAnswerButtonClick.1.0  correct!");
                    SoundManager.instance.StopBookSound();

                    OnQuizCorrect(s_btnIdx.ToString());
                    OnCorrectAni();
                }
                else
                {
                    Debug.Log("BaseStepCnttMngr.OnAnswerButtonClick.1.1  wrong...");
                    OnQuizWrong(false, s_btnIdx.ToString());
                    OnWrongAni(false);
                }
            }
           
        }

        protected virtual bool IsCorrect(int s_idx)
        {
            return false;
        }


        /// <summary>
        /// Starts a drag. Any block still held from a previous press is first sent back and the
        /// dragged copy hidden. Nothing is picked up once trials are used up or play is paused.
        /// </summary>
        protected IEnumerator OnMouseDown()
        {
            Debug.Log("BaseStepCnttMngr.OnMouseDown.0  isOnPlay: " + isOnPlay + "  remainTrialCnt: " + remainTrialCnt + "  isOnPlay: " + isOnPlay);

            GameObject gameObject;

            if (crntDragItmIdx >= 0)
            {
                gameObject = arrDragableAnswrItm[crntDragItmIdx];
                gameObject.transform.GetComponent<CsBlockItm>().MoveToOriginPoint();
                dragAnswrItm.transform.GetComponent<CsBlockItm>().OutScreen();
            }
            gameObject = null;
            crntDragItmIdx = -1;

            if (remainTrialCnt <= 0 || !isOnPlay) yield break;

            float t_planeDepth = mainCanvas.GetComponent<Canvas>().planeDistance;
            Vector3 t_cursorPnt = new Vector3(Input.mousePosition.x, Input.mousePosition.y, t_planeDepth);
            Vector3 t_scrnPnt = new Vector3(0, 0, 0);
            // The hit test scales block sizes from the canvas reference resolution to real pixels;
            // with a 1280-wide reference on a 1920-wide screen the scale is 1.5, so a 200-unit
            // block becomes 300 pixels.
            Vector2 t_resolution = mainCanvas.transform.GetComponent<CanvasScaler>().referenceResolution;
            float t_scrnScaleW = Screen.width / t_resolution.x;
            float t_scrnScaleH = Screen.height / t_resolution.y;
            Debug.Log("BaseStepCnttMngr.OnMouseDown.1  arrDragableAnswrItm.Count: " + arrDragableAnswrItm.Count + "  crntDragItmIdx: " + crntDragItmIdx + "  t_cursorPnt: " + t_cursorPnt + "  t_scrnScaleW: " + t_scrnScaleW + "  t_scrnScaleH: " + t_scrnScaleH + "  Screen.width: " + Screen.width + "  Screen.height: " + Screen.height + "  t_resolution: " + t_resolution + "  arrDragableAnswrItm.Count: " + arrDragableAnswrItm.Count);

            Vector2 t_itmSz = new Vector2();

            // The first block in list order whose screen rectangle contains the cursor, that is
            // active and not yet done, is picked; later overlapping blocks are never checked.
            for (int i = 0; i < arrDragableAnswrItm.Count; i++)
            {
                gameObject = arrDragableAnswrItm[i];
 
                t_itmSz = gameObject.transform.GetComponent<CsBlockItm>().GetBlockSize() ;
                t_itmSz.x = t_itmSz.x * t_scrnScaleW;
                t_itmSz.y = t_itmSz.y * t_scrnScaleH;

                t_scrnPnt = Camera.main.WorldToScreenPoint(gameObject.transform.position);

                // Rectangle test centered on the block's screen point: with a 300-pixel width
                // centered at x = 500, a cursor x from 350 to 650 counts as inside.
                if (t_cursorPnt.x >= (t_scrnPnt.x - t_itmSz.x / 2) && t_cursorPnt.x <= (t_scrnPnt.x + t_itmSz.x / 2) &&
                    t_cursorPnt.y >= (t_scrnPnt.y - t_itmSz.y / 2) && t_cursorPnt.y <= (t_scrnPnt.y + t_itmSz.y / 2) &&
                    gameObject.transform.GetComponent<CsBlockItm>().isDone == false && gameObject.activeSelf)
                {
                    crntDragItmIdx = i;
                    Debug.Log("BaseStepCnttMngr.OnMouseDown.2  m: " + i + "  t_cursorPnt.x: " + t_cursorPnt.x + "  t_scrnPnt: " + t_scrnPnt + "  t_gmObj: " + gameObject.transform.position + "  t_itmSz.x: " + t_itmSz.x + "  word: " + gameObject.transform.GetComponent<CsBlockItm>().word);

                    OnMouseDownUpdate(gameObject.transform.GetComponent<CsBlockItm>().word);
                    Vector3 pos = new Vector3(0, 0, 0);
                    pos.x = gameObject.transform.localPosition.x;
                    pos.y = gameObject.transform.localPosition.y;

                    // The shared dragAnswrItm copy takes the picked block's local position at 0.8
                    // scale and the original is hidden, so only the copy is seen while dragging.
                    dragAnswrItm.transform.localPosition = pos;
                    dragAnswrItm.transform.localScale = new Vector3(0.8f, 0.8f, 1);

                    gameObject.transform.GetComponent<CsBlockItm>().OutScreen();
                    // Kept in a field so OnMouseUp can stop this pickup motion if the button is
                    // released before it finishes.
                    dragObjCoroutine= Util.MotionEffect.MotionEffect_1(dragAnswrItm, 0, 1f, 1f);
                    yield return StartCoroutine(dragObjCoroutine);

                    break;
                }
            }

        }

        protected void OnMouseDrag()
        {
            if (remainTrialCnt <= 0 || !isOnPlay) return;

            if (crntDragItmIdx >= 0)
            {

            }
        }

        IEnumerator dragObjCoroutine;

        /// <summary>
        /// Ends a drag. A release only counts as a drop when the cursor is still inside the dragged
        /// copy's screen rectangle; otherwise the block just goes back with no penalty.
        /// </summary>
        protected void OnMouseUp()
        {
            if (dragObjCoroutine != null)
                StopCoroutine(dragObjCoroutine);
            Debug.Log("BaseStepCnttMngr.OnMouseUp.0   isOnPlay: " + isOnPlay + "  crntDragItmIdx: " + crntDragItmIdx);

            if (remainTrialCnt <= 0 || !isOnPlay)
            {

                return;
            }
            if (crntDragItmIdx < 0)
            {

                return;
            }

            Vector2 t_resolution = mainCanvas.transform.GetComponent<CanvasScaler>().referenceResolution;
            float t_scrnScaleW = Screen.width / t_resolution.x;
            float t_scrnScaleH = Screen.height / t_resolution.y;
            float t_planeDepth = mainCanvas.GetComponent<Canvas>().planeDistance;
            Vector3 t_cursorPnt = new Vector3(Input.mousePosition.x, Input.mousePosition.y, t_planeDepth);
            Vector3 t_scrnPnt = Camera.main.WorldToScreenPoint(dragAnswrItm.transform.position);

            Vector2 t_itmSz = new Vector2();
            t_itmSz = dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize();
            t_itmSz.x = t_itmSz.x * t_scrnScaleW;
            t_itmSz.y = t_itmSz.y * t_scrnScaleH;

            t_scrnPnt = Camera.main.WorldToScreenPoint(dragAnswrItm.transform.position);

            if (t_cursorPnt.x >= (t_scrnPnt.x - t_itmSz.x / 2) && t_cursorPnt.x <= (t_scrnPnt.x + t_itmSz.x / 2) &&
                t_cursorPnt.y >= (t_scrnPnt.y - t_itmSz.y / 2) && t_cursorPnt.y <= (t_scrnPnt.y + t_itmSz.y / 2))
            {
                GameObject gameObject;

                GameObject t_dragItm = arrDragableAnswrItm[crntDragItmIdx];
                string t_value = t_dragItm.transform.GetComponent<CsBlockItm>().word;

                // Only the first question block that is ready and not done is compared: a matching
                // word is accepted, while a different word breaks out and falls through to the
                // penalty, so blanks must be filled in order.
                for (int j = 0; j < arrQstnItm.Count; j++)
                {
                    gameObject = arrQstnItm[j];

                    if (gameObject.transform.GetComponent<CsBlockItm>().GetIsReady() && gameObject.transform.GetComponent<CsBlockItm>().isDone == false)
                    {
                        if (t_value.Equals(gameObject.transform.GetComponent<CsBlockItm>().word))
                        {
                            crctQstnItmIdx = j;
                            // Both the dragged block and the question block are marked done so
                            // neither can be picked or matched again.
                            t_dragItm.transform.GetComponent<CsBlockItm>().isDone = true;
                            gameObject.transform.GetComponent<CsBlockItm>().isDone = true;
                            dragAnswrItm.transform.GetComponent<CsBlockItm>().OutScreen();
                            OnMouseUpUpdate(gameObject);

                            Debug.Log("BaseStepCnttMngr.OnMouseUp.for.2  correct!!!   word: " + gameObject.transform.GetComponent<CsBlockItm>().word);
                            SoundManager.instance.OnEffectSoundPlay("eff_part_correct", 1);

                            // After each matched block the step either finishes the quiz, advances
                            // the turn, or plays the partial-correct effect, in that order of
                            // checks.
                            if (IsCorrect())
                            {
                                Debug.Log("BaseStepCnttMngr.OnMouseUp.3  quiz solved!!!");
                                SoundManager.instance.StopBookSound();
                                OnQuizCorrect(t_value);

                                OnCorrectAni();

                            }
                            else
                            {
                                if (IsFinishedTurn())
                                {
                                    SetQuizTurn(crntTurnIdx + 1);
                                }
                                else
                                {
                                    EffCorrect_Ward();
                                    Debug.Log("BaseStepCnttMngr.OnMouseUp.4  correct!");
                                }
                            }
                            // Reset here because this path returns early and skips the reset at
                            // the end of the method.
                            crntDragItmIdx = -1;
                            return;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // Reached when no ready question block accepted the word, including when none is
                // ready. One trial is spent and the header updated; at zero trials the wrong
                // animation plays instead of returning the block.
                remainTrialCnt--;
                OnQuizWrong(false, t_value);
                header.transform.GetComponent<CsCnttHeader>().SetTrialCount(remainTrialCnt);
                SoundManager.instance.OnEffectSoundPlay("eff_trial_minus", 1);
                if (remainTrialCnt <= 0)
                {
                    OnWrongAni(false);
                }
                else
                {
                    // The index is passed by value when the coroutine starts, so the reset of
                    // crntDragItmIdx below does not change which block EffFail_Ward returns.
                    StartCoroutine("EffFail_Ward", crntDragItmIdx);
                }
            }
            else
            {
                GameObject t_dragItm = arrDragableAnswrItm[crntDragItmIdx];
                t_dragItm.transform.GetComponent<CsBlockItm>().MoveToOriginPoint();
                dragAnswrItm.transform.GetComponent<CsBlockItm>().OutScreen();
            }

            crntDragItmIdx = -1;
        }

        protected virtual void OnMouseDownUpdate(string s_word)
        {

        }

        protected virtual void OnMouseUpUpdate(GameObject s_qstnItm)
        {

        }

        /// <summary>
        /// Applies a match by word value without a drag. Like OnMouseUp, it only checks the first
        /// ready, not-done question block. On a match it hides the first unused draggable block
        /// with the same word, then runs the same finish, turn or partial-correct logic.
        /// </summary>
        protected void DoMatchQuestion(string s_value)
        {
            GameObject gameObject;

            for (int j = 0; j < arrQstnItm.Count; j++)
            {
                gameObject = arrQstnItm[j];

                if (gameObject.transform.GetComponent<CsBlockItm>().GetIsReady() && gameObject.transform.GetComponent<CsBlockItm>().isDone == false)
                {
                    if (s_value.Equals(gameObject.transform.GetComponent<CsBlockItm>().word))
                    {
                        crctQstnItmIdx = j;
                        // Unlike OnMouseUp, the update hook runs here before the question block is
                        // marked done, so overrides see isDone still false.
                        OnMouseUpUpdate(gameObject);
                        gameObject.transform.GetComponent<CsBlockItm>().isDone = true;
                        Debug.Log("BaseStepCnttMngr.OnMouseUp.for.2  correct!!!   word: " + gameObject.transform.GetComponent<CsBlockItm>().word);

                        for (int k = 0; k < arrDragableAnswrItm.Count; k++)
                        {
                            GameObject t_dragItm = arrDragableAnswrItm[k];
                            // Only one draggable block is consumed per match, even when several
                            // carry the same word.
                            if (t_dragItm.transform.GetComponent<CsBlockItm>().isDone == false && t_dragItm.transform.GetComponent<CsBlockItm>().word.Equals(s_value))
                            {
                                t_dragItm.transform.GetComponent<CsBlockItm>().OutScreen();
                                t_dragItm.transform.GetComponent<CsBlockItm>().isDone = true;

                                break;
                            }
                        }

                        SoundManager.instance.OnEffectSoundPlay("eff_part_correct", 1);

                        if (IsCorrect())
                        {
                            Debug.Log("BaseStepCnttMngr.OnMouseUp.3  quiz solved!!!");
                            SoundManager.instance.StopBookSound();
                            OnQuizCorrect(s_value);

                            OnCorrectAni();

                        }
                        else
                        {
                            if (IsFinishedTurn())
                            {
                                SetQuizTurn(crntTurnIdx + 1);
                            }
                            else
                            {
                                EffCorrect_Ward();
                                Debug.Log("BaseStepCnttMngr.OnMouseUp.4  correct!");
                            }
                        }

                        return;
                    }
                    else
                    {
                        // A ready question block with a different word stops the search, so
                        // nothing is marked and no trial is spent on this path.
                        break;
                    }
                }
            }

        }
    }
}
