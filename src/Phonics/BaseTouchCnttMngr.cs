/*
 * Base class for touch-and-drag quizzes in which a shared proxy object, dragAnswrItm, stands in
 * for whichever answer block the player grabs. OnMouseDown hit-tests the cursor against the
 * draggable answer blocks, hides the block it finds and puts the proxy in its place. OnMouseUp
 * checks whether the cursor is still over the proxy, then compares the block's word with the first
 * ready, unsolved question block. A match marks both blocks done and runs the IsCorrect,
 * IsFinishedTurn, SetQuizTurn and EffCorrect_Ward hooks; a mismatch costs one trial.
 * DoMatchQuestion runs the same match from a word alone, and crntDragItmIdx, remainTrialCnt and
 * isOnPlay carry the state between these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// 컨텐츠 상속 클래스: 006_Touchy_Abc
    ///                    008_Touchy_Blocks
    ///                    012_Pop_ic_English
    /// </summary>
    public class BaseTouchCnttMngr : BaseCnttMngr
    {
        #region 멤버 변수
        public bool isDefVwSpeaker;
        public bool isDefVwDscrptn;
        /// <summary>
        /// Not read by any method in this class.
        /// </summary>
        protected int minWrongAnswrCnt;
        /// <summary>
        /// Read only to move to the next turn through SetQuizTurn(crntTurnIdx + 1); nothing in this
        /// class increments it.
        /// </summary>
        protected int crntTurnIdx;
        public GameObject effCorrect;
        public GameObject effWrong;
        public GameObject effBlockCorrect;
        public GameObject effBlockFail;
        public GameObject dragAnswrItm;
        /// <summary>
        /// Not read or written in this class.
        /// </summary>
        protected Vector3 screenPoint;
        protected Vector3 offset;
        /// <summary>
        /// Index into arrQstnItm of the question block matched most recently, set before the hooks
        /// run so that overrides can read it.
        /// </summary>
        protected int crctQstnItmIdx;
        #endregion

        #region 유니티 함수
        protected override void OnStart()
        {
            Debug.Log("BaseTouchCnttMngr.OnStart.0");

            // The header is told which widgets to use before base.OnStart runs.
            this.header.transform.GetComponent<CsCnttHeader>().InitUsable(CsCnttHeader.USE_QUIZCOUNT | CsCnttHeader.USE_TRIAL | CsCnttHeader.USE_SCOREPANE);

            base.OnStart();

            // InitOriginPoint runs before OutScreen, so the proxy's origin is recorded before it
            // is sent out of view; the proxy stays hidden until a block is picked.
            this.dragAnswrItm.transform.GetComponent<CsBlockItm>().InitOriginPoint();
            this.dragAnswrItm.transform.GetComponent<CsBlockItm>().OutScreen();

            // Only the correct-block effect is null-checked; effBlockFail is used without a check
            // in EffFail_Ward.
            if (this.effBlockCorrect != null)
            {
                this.effBlockCorrect.GetComponent<ParticleSystem>().Stop();
            }
            InitQuiz();
        }
        #endregion

        #region 함수
        protected virtual void OnInitQuizAni()
        {
            Debug.Log("BaseTouchCnttMngr.OnInitQuizAni.0");            
        }

        /// <summary>
        /// Default hook for whether the whole quiz is solved; returning true means a single matched
        /// block solves it.
        /// </summary>
        protected virtual bool IsCorrect()
        {
            return true;
        }

        /// <summary>
        /// Default hook consulted only when IsCorrect is false; true moves on to the next turn,
        /// false plays EffCorrect_Ward.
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
        /// Wrong-drop feedback: plays the fail particles where the proxy was, hides the proxy and
        /// sends the dragged block back to its origin. isOnPlay is cleared and restored with no
        /// yield in between.
        /// </summary>
        protected virtual IEnumerator EffFail_Ward(int s_itmIdx)
        {
            this.isOnPlay = false;

            // s_itmIdx is the drag index passed in when OnMouseUp started this coroutine, so the
            // later reset of crntDragItmIdx to -1 does not affect it.
            GameObject answrObj = this.arrDragableAnswrItm[s_itmIdx];

            this.effBlockFail.transform.position = this.dragAnswrItm.transform.position;
            this.effBlockFail.GetComponent<ParticleSystem>().Play();
            this.dragAnswrItm.transform.GetComponent<CsBlockItm>().OutScreen();
            answrObj.transform.GetComponent<CsBlockItm>().MoveToOriginPoint();

            this.isOnPlay = true;

            yield return null;
        }

        protected virtual void EffCorrect_Ward()
        {
        }

        protected virtual void OnTimeoverAni()
        {
            Debug.Log("BaseTouchCnttMngr.OnTimeoverAni.0");

            NextQuiz();
        }

        /// <summary>
        /// A timeout counts as a wrong answer with an empty value, then the overridable animation
        /// runs, which by default goes straight to NextQuiz.
        /// </summary>
        protected void OnTimeOver()
        {
            Debug.Log("BaseTouchCnttMngr.OnTimeOver.0");
                        
            OnQuizWrong(false, "");            
            OnTimeoverAni();
        }

        /// <summary>
        /// Picks the draggable block under the cursor and moves the proxy onto it. It runs as a
        /// coroutine so it can wait on the proxy's motion effect, which OnMouseUp may stop early.
        /// </summary>
        protected virtual IEnumerator OnMouseDown()
        {
            Debug.Log("BaseTouchCnttMngr.OnMouseDown.0" +
                      "  isOnPlay: " + this.isOnPlay.ToString() +
                      "  remainTrialCnt: " + this.remainTrialCnt.ToString() +
                      "  isOnPlay: " + this.isOnPlay.ToString() +
                      "  crntDragItmIdx: " + this.crntDragItmIdx.ToString());

            // Clears any drag left over from an earlier press by sending that block home and
            // hiding the proxy. The index is reset even when input is blocked below.
            if (this.crntDragItmIdx >= 0)
            {
                GameObject dragObj = this.arrDragableAnswrItm[this.crntDragItmIdx];
                dragObj.transform.GetComponent<CsBlockItm>().MoveToOriginPoint();
                this.dragAnswrItm.transform.GetComponent<CsBlockItm>().OutScreen();
            }
            this.crntDragItmIdx = -1;

            if (this.remainTrialCnt <= 0 ||
                this.isOnPlay == false)
            {
                yield break;
            }

            // The canvas plane distance is used only as the z value; the hit tests compare x and y
            // alone.
            float t_cursorZ = this.mainCanvas.GetComponent<Canvas>().planeDistance;
            Vector3 t_cursorPnt = new Vector3(Input.mousePosition.x, Input.mousePosition.y, t_cursorZ);
            Vector3 t_scrnPnt = new Vector3(0f, 0f, 0f);

            Vector2 t_resolution = this.mainCanvas.transform.GetComponent<CanvasScaler>().referenceResolution;
            // Scales reference-resolution block sizes to screen pixels. With a 1920-pixel-wide
            // screen and a reference width of 1280, the scale is 1.5, so a 200-wide block covers
            // 300 pixels.
            float t_scrnScaleW = Screen.width / t_resolution.x;
            float t_scrnScaleH = Screen.height / t_resolution.y;
            
            Debug.Log("BaseTouchCnttMngr.OnMouseDown.1" +
                      "  arrDragableAnswrItm.Count: " + this.arrDragableAnswrItm.Count.ToString() +
                      "  crntDragItmIdx: " + this.crntDragItmIdx.ToString() +
                      "  t_cursorPnt: " + t_cursorPnt.ToString() +
                      "  t_scrnScaleW: " + t_scrnScaleW.ToString() +
                      "  t_scrnScaleH: " + t_scrnScaleH.ToString() +
                      "  Screen.width: " + Screen.width.ToString() +
                      "  Screen.height: " + Screen.height.ToString() +
                      "  t_resolution: " + t_resolution.ToString() +
                      "  arrDragableAnswrItm.Count: " + this.arrDragableAnswrItm.Count.ToString());

            Vector2 t_underItemSize = new Vector2(0f, 0f);

            // Takes the first block in list order whose screen rectangle holds the cursor and that
            // is active and not yet done. With a 300×150 scaled size, the cursor must lie within
            // 150 pixels left or right and 75 pixels up or down of the block's screen centre.
            for (int m = 0; m < this.arrDragableAnswrItm.Count; m++)
            {
                GameObject t_gmObj = this.arrDragableAnswrItm[m];

                t_underItemSize = t_gmObj.transform.GetComponent<CsBlockItm>().GetBlockSize();
                
                t_underItemSize.x = t_underItemSize.x * t_scrnScaleW;
                t_underItemSize.y = t_underItemSize.y * t_scrnScaleH;

                t_scrnPnt = Camera.main.WorldToScreenPoint(t_gmObj.transform.position);
                
                if (t_cursorPnt.x >= t_scrnPnt.x - t_underItemSize.x / 2f &&
                    t_cursorPnt.x <= t_scrnPnt.x + t_underItemSize.x / 2f &&
                    t_cursorPnt.y >= t_scrnPnt.y - t_underItemSize.y / 2f &&
                    t_cursorPnt.y <= t_scrnPnt.y + t_underItemSize.y / 2f &&
                    t_gmObj.transform.GetComponent<CsBlockItm>().isDone == false && 
                    t_gmObj.activeSelf == true)
                {
                    // From here on, OnMouseUp reads this index to find which block the proxy
                    // stands for.
                    crntDragItmIdx = m;
                    
                    Debug.Log("BaseTouchCnttMngr.OnMouseDown.2" +
                              "  m: " + m.ToString() +
                              "  t_cursorPnt.x: " + t_cursorPnt.x.ToString() +
                              "  t_scrnPnt: " + t_scrnPnt.ToString() +
                              "  t_gmObj: " + t_gmObj.transform.position.ToString() +
                              "  t_itmSz.x: " + t_underItemSize.x.ToString() + 
                              "  word: " + t_gmObj.transform.GetComponent<CsBlockItm>().word);

                    OnMouseDownUpdate(t_gmObj.transform.GetComponent<CsBlockItm>().word);
                    
                    // Only t_globalPnt is used below; its z stays 0, so the proxy is placed at
                    // world z 0 whatever the block's depth.
                    Vector3 t_newPnt = new Vector3(0f, 0f, 0f);
                    t_newPnt.x = t_gmObj.transform.localPosition.x;
                    t_newPnt.y = t_gmObj.transform.localPosition.y;

                    Vector3 t_globalPnt = new Vector3(0f, 0f, 0f);
                    t_globalPnt.x = t_gmObj.transform.position.x;
                    t_globalPnt.y = t_gmObj.transform.position.y;

                    Debug.Log("BaseTouchCnttMngr.OnMouseDown.3.1" +
                              "  m: " + m.ToString() +
                              "  t_answrItm" +
                              "  t_newPnt" +
                              "  x: " + t_newPnt.x.ToString() +
                              "  y: " + t_newPnt.y.ToString() +
                              "  t_globalPnt" +
                              " x: " + t_globalPnt.x.ToString() +
                              "  y: " + t_globalPnt.y.ToString());

                    Debug.Log("BaseTouchCnttMngr.OnMouseDown.3.2" +
                              "  m: " + m.ToString() +
                              "  dragAnswrItm" +
                              "  localPosition" +
                              "  x: " + this.dragAnswrItm.transform.localPosition.x.ToString() +
                              "  y: " + this.dragAnswrItm.transform.localPosition.y.ToString() +
                              "  position" +
                              " x: " + this.dragAnswrItm.transform.position.x.ToString() +
                              "  y: " + this.dragAnswrItm.transform.position.y.ToString());

                    // The proxy gets unit scale before it is moved and animated, so each drag
                    // starts from the same size whatever scale it was left at.
                    this.dragAnswrItm.transform.localScale = new Vector3(1f, 1f, 1f);

                    Debug.Log("BaseTouchCnttMngr.OnMouseDown.3.3" +
                              "  m: " + m.ToString() +
                              "  dragAnswrItm" +
                              "  localPosition" +
                              "  x: " + this.dragAnswrItm.transform.localPosition.x.ToString() +
                              "  y: " + this.dragAnswrItm.transform.localPosition.y.ToString() +
                              "  position" +
                              " x: " + this.dragAnswrItm.transform.position.x.ToString() +
                              "  y: " + this.dragAnswrItm.transform.position.y.ToString());
                                        
                    this.dragAnswrItm.transform.position = t_globalPnt;
                    
                    Debug.Log("BaseTouchCnttMngr.OnMouseDown.3.4" +
                              "  m: " + m.ToString() +
                              "  dragAnswrItm" +
                              "  localPosition" +
                              "  x: " + this.dragAnswrItm.transform.localPosition.x.ToString() +
                              "  y: " + this.dragAnswrItm.transform.localPosition.y.ToString() +
                              "  position" +
                              " x: " + this.dragAnswrItm.transform.position.x.ToString() +
                              "  y: " + this.dragAnswrItm.transform.position.y.ToString());

                    // The real block is hidden while the proxy takes its place, so only one copy
                    // shows during the drag.
                    t_gmObj.transform.GetComponent<CsBlockItm>().OutScreen();

                    // The running effect is kept in dragObjCoroutine so OnMouseUp can stop it when
                    // the press is released early.
                    this.dragObjCoroutine = Util.MotionEffect.MotionEffect_1(this.dragAnswrItm, 0, 1f, 1f);
                    yield return StartCoroutine(this.dragObjCoroutine);

                    break;
                }
            }
        }

        protected void OnMouseDrag()
        {
            if (this.remainTrialCnt <= 0 ||
                this.isOnPlay == false)
            {
                return;
            }

            int t_itmIdx = this.crntDragItmIdx;

            if (t_itmIdx < 0)
            {
                return;
            }
        }

        /// <summary>
        /// Decides the result of a drag on release: the cursor must still be over the proxy for the
        /// drop to count at all, otherwise the block simply goes back to its origin.
        /// </summary>
        protected virtual void OnMouseUp()
        {
            // The motion effect is stopped before any checks, so it ends even when the release is
            // then ignored.
            if (this.dragObjCoroutine != null)
            {
                StopCoroutine(this.dragObjCoroutine);
            }

            Debug.Log("BaseTouchCnttMngr.OnMouseUp.0" +
                      "   isOnPlay: " + this.isOnPlay.ToString() +
                      "  crntDragItmIdx: " + this.crntDragItmIdx.ToString());

            if (this.remainTrialCnt <= 0 ||
                this.isOnPlay == false ||
                this.crntDragItmIdx < 0)
            {
                return;
            }

            Vector2 t_resolution = this.mainCanvas.transform.GetComponent<CanvasScaler>().referenceResolution;
            float t_scrnScaleW = Screen.width / t_resolution.x;
            float t_scrnScaleH = Screen.height / t_resolution.y;
            
            float t_cursorZ = this.mainCanvas.GetComponent<Canvas>().planeDistance;
            Vector3 t_cursorPnt = new Vector3(Input.mousePosition.x, Input.mousePosition.y, t_cursorZ);

            // The hit test on release is against the proxy's own rectangle, using the same screen
            // scaling as in OnMouseDown.
            Vector3 t_scrnPnt = Camera.main.WorldToScreenPoint(this.dragAnswrItm.transform.position);
            Vector2 t_underItemSize;
            
            t_underItemSize = new Vector2(0f, 0f);
            t_underItemSize = this.dragAnswrItm.transform.GetComponent<CsBlockItm>().GetBlockSize();
            
            t_underItemSize.x = t_underItemSize.x * t_scrnScaleW;
            t_underItemSize.y = t_underItemSize.y * t_scrnScaleH;

            t_scrnPnt = Camera.main.WorldToScreenPoint(this.dragAnswrItm.transform.position);
            
            if (t_cursorPnt.x >= t_scrnPnt.x - t_underItemSize.x / 2f &&
                t_cursorPnt.x <= t_scrnPnt.x + t_underItemSize.x / 2f &&
                t_cursorPnt.y >= t_scrnPnt.y - t_underItemSize.y / 2f &&
                t_cursorPnt.y <= t_scrnPnt.y + t_underItemSize.y / 2f)
            {
                GameObject t_ddObj = this.arrDragableAnswrItm[this.crntDragItmIdx];
                string t_value = t_ddObj.transform.GetComponent<CsBlockItm>().word;

                // Only the first question block that is ready and not done is compared. If its
                // word differs, the loop breaks and the drop is treated as wrong, so question
                // blocks must be filled in list order. If no block is ready and not done, the drop
                // is also wrong.
                for (int m = 0; m < this.arrQstnItm.Count; m++)
                {
                    GameObject t_qstObj = this.arrQstnItm[m];

                    if (t_qstObj.transform.GetComponent<CsBlockItm>().GetIsReady() &&
                        t_qstObj.transform.GetComponent<CsBlockItm>().isDone == false)
                    {
                        if (t_value.Equals(t_qstObj.transform.GetComponent<CsBlockItm>().word) == false)
                        {
                            break;
                        }

                        this.crctQstnItmIdx = m;

                        // Both the dragged block and the question block are marked done, which
                        // keeps either of them from being picked or matched again.
                        t_ddObj.transform.GetComponent<CsBlockItm>().isDone = true;
                        t_qstObj.transform.GetComponent<CsBlockItm>().isDone = true;
                        this.dragAnswrItm.transform.GetComponent<CsBlockItm>().OutScreen();

                        OnMouseUpUpdate(t_qstObj);

                        Debug.Log("BaseTouchCnttMngr.OnMouseUp.for.2  correct!!!" + "   word: " + t_qstObj.transform.GetComponent<CsBlockItm>().word);
                        SoundManager.instance.OnEffectSoundPlay("eff_part_correct", 1f);

                        if (IsCorrect() == true)
                        {
                            Debug.Log("BaseTouchCnttMngr.OnMouseUp.3  quiz solved!!!");
                            SoundManager.instance.StopBookSound();

                            OnQuizCorrect(t_value);
                            OnCorrectAni();
                        }
                        else
                        {
                            if (IsFinishedTurn() == true)
                            {
                                SetQuizTurn(this.crntTurnIdx + 1);
                            }
                            else
                            {
                                EffCorrect_Ward();

                                Debug.Log("BaseTouchCnttMngr.OnMouseUp.4  correct!");
                            }
                        }

                        // Reset here because the return skips the reset at the end of the method.
                        this.crntDragItmIdx = -1;

                        return;
                    }
                }
            
                // Each wrong drop costs one trial. With 3 trials, wrong drops leave 2 and then 1
                // with the fail effect, and a third leaves 0, which triggers OnWrongAni; from then
                // on every press and release is rejected by the remainTrialCnt check.
                remainTrialCnt--;

                OnQuizWrong(false, t_value);

                this.header.transform.GetComponent<CsCnttHeader>().SetTrialCount(remainTrialCnt);
                
                SoundManager.instance.OnEffectSoundPlay("eff_trial_minus", 1f);
                
                if (remainTrialCnt <= 0)
                {
                    OnWrongAni(false);
                }
                else
                {
                    // Started by name with the current index, which is passed by value before
                    // crntDragItmIdx is cleared below.
                    this.StartCoroutine("EffFail_Ward", this.crntDragItmIdx);
                }
            }
            else
            {
                // Released away from the proxy: no trial is spent and the block goes back to its
                // origin.
                this.arrDragableAnswrItm[this.crntDragItmIdx].transform.GetComponent<CsBlockItm>().MoveToOriginPoint();
                this.dragAnswrItm.transform.GetComponent<CsBlockItm>().OutScreen();
            }

            this.crntDragItmIdx = -1;
        }
        #endregion
        
        /// <summary>
        /// Neither limit is read in this class.
        /// </summary>
        protected int maxDragableAnswrCnt = 15;
        protected int minDragableAnswrCnt = 4;

        // 드래그 가능한 문제 아이템
        protected List<GameObject> arrDragableAnswrItm = new List<GameObject>();

        // 현재 드래그중인 아이템
        protected int crntDragItmIdx = -1;
        /// <summary>
        /// Not read or written in this class.
        /// </summary>
        protected int preDragItmIdx = -1;

        IEnumerator dragObjCoroutine;

        /// <summary>
        /// Matches a word against the first ready, unsolved question block without any drag. It
        /// does not check isOnPlay or remainTrialCnt, and a mismatch or no ready block just returns
        /// without costing a trial.
        /// </summary>
        protected void DoMatchQuestion(string s_value)
        {
			for (int m = 0; m < this.arrQstnItm.Count; m++)
			{
				GameObject t_qstObj = this.arrQstnItm[m];
				if (t_qstObj.transform.GetComponent<CsBlockItm>().GetIsReady() &&
					t_qstObj.transform.GetComponent<CsBlockItm>().isDone == false)
				{
					if (s_value.Equals(t_qstObj.transform.GetComponent<CsBlockItm>().word) == false)
					{
						break;
					}

					this.crctQstnItmIdx = m;

					// Here the hook runs before the question block is marked done, while OnMouseUp
					// marks it done first, so an override sees isDone as false on this path.
					OnMouseUpUpdate(t_qstObj);

					t_qstObj.transform.GetComponent<CsBlockItm>().isDone = true;          
					
					Debug.Log("BaseTouchCnttMngr.OnMouseUp.for.2  correct!!!" + "   word: " + t_qstObj.transform.GetComponent<CsBlockItm>().word);

					// Retires the first draggable block that is not done and carries the same
					// word, so that the same answer cannot then be dragged again.
					for (int j = 0; j < this.arrDragableAnswrItm.Count; j++)
					{
						GameObject t_dragObj = this.arrDragableAnswrItm[j];

						if (t_dragObj.transform.GetComponent<CsBlockItm>().isDone == false &&
							t_dragObj.transform.GetComponent<CsBlockItm>().word.Equals(s_value))
						{
							t_dragObj.transform.GetComponent<CsBlockItm>().OutScreen();
							t_dragObj.transform.GetComponent<CsBlockItm>().isDone = true;
							break;
						}
					}

					SoundManager.instance.OnEffectSoundPlay("eff_part_correct", 1f);

					if (IsCorrect() == true)
					{
						Debug.Log("BaseTouchCnttMngr.OnMouseUp.3  quiz solved!!!");
						SoundManager.instance.StopBookSound();

						OnQuizCorrect(s_value);
						OnCorrectAni();
					}
					else
					{
						if (IsFinishedTurn() == true)
						{
							SetQuizTurn(this.crntTurnIdx + 1);
						}
						else
						{
							EffCorrect_Ward();

							Debug.Log("BaseTouchCnttMngr.OnMouseUp.4  correct!");
						}
					}

					return;
				}
			}
		}

        /// <summary>
        /// Hook called with the word of the block just picked in OnMouseDown.
        /// </summary>
        protected virtual void OnMouseDownUpdate(string s_word) { }
        /// <summary>
        /// Hook called with the question block just matched, from both OnMouseUp and
        /// DoMatchQuestion.
        /// </summary>
        protected virtual void OnMouseUpUpdate(GameObject s_qstnItm) { }
    }
}
