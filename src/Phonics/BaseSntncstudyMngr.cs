/*
 * Shows every sentence of the lesson in one vertical scroll view, keeps quiz order unshuffled, and
 * scrolls to the sentence being spoken. Awake wires the Up and Down buttons, and OnStart sets one
 * listen and one record trial, finds MicRecord and EventSystem, and calls InitQuiz. PlayBookSpeak
 * scrolls to an item, plays its sound when it is found, and sets the play flags. All scrolling is
 * expressed as a ScrollRect vertical normalizedPosition, where 1 is the top. MoveToScroll eases
 * toward a target and MoveToPosition clamps it to 0..1.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using Util;



namespace Phonics
{
    public class BaseSntncstudyMngr : BaseCnttMngr
    {
        protected List<List<QstnObj>> arrAllMnSntncObj ;
        protected List<List<QstnObj>> arrAllMnSntncDscObj ;
        /// <summary>
        /// Sentence items at the same index as arrQzOrder; MainBoardScrollTo and MoveToScroll read
        /// them by that index.
        /// </summary>
        protected List<GameObject> arrAllMnSntncItm ;

        public GameObject blckMaskRect;
        public GameObject brdAnswrBlckItm;
        public GameObject effBlockCorrect;
        public GameObject effBlockFail;

        protected int listenTrialCount = 1;   // how many listen trial for each sentence.  0 mean infinite
        protected int recordTrialCount = 1;   // how many record trial for each sentence.  0 mean infinite

        protected GameObject MicRecord = null;
        protected GameObject eventSystemObject;

        /// <summary>
        /// Holds the most recently started scroll coroutine; each new scroll replaces the
        /// reference.
        /// </summary>
        protected IEnumerator coroutScroll;

        protected override void Awake()
        {
            base.Awake();
            UseShuffleQuiz(false);
            header.transform.GetComponent<CsCnttHeader>().InitUsable(CsCnttHeader.USE_QUIZCOUNT);

            // The button is looked up again at click time and passed in, so its press motion plays
            // before the scroll.
            mainCanvas.transform.Find("Body").Find("UpBtn").GetComponent<Button>().onClick.AddListener(() => {
                StartCoroutine(MainBoardScrollUp(mainCanvas.transform.Find("Body").Find("UpBtn").gameObject));
            });
            mainCanvas.transform.Find("Body").Find("DownBtn").GetComponent<Button>().onClick.AddListener(() => {
                StartCoroutine(MainBoardScrollDown(mainCanvas.transform.Find("Body").Find("DownBtn").gameObject));
            });
        }

        protected override void Start()
        {
            Debug.Log("BaseSntncstudyMngr.Start.0.0.0");
            base.Start();
        }

        protected void InitRecordCount(int s_lstnCnt, int s_recCnt)
        {
            listenTrialCount = s_lstnCnt;
            recordTrialCount = s_recCnt;
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (effBlockCorrect != null)
            {
                effBlockCorrect.GetComponent<ParticleSystem>().Stop();
            }

            InitRecordCount(1, 1);

            // ---------- for playing speech recognition...
            MicRecord = GameObject.Find("MicRecord").gameObject;
            eventSystemObject = GameObject.Find("EventSystem");
            Debug.Log("BaseSntncstudyMngr.OnStart.0.0.0  MicRecord: " + MicRecord +
                                                        "  eventSystemObject: " + eventSystemObject);
            InitQuiz();
        }

        protected virtual void PlayBookSpeak(int s_itmIdx)
        {
            // Scrolls with a 120 margin so the spoken sentence sits clear of the viewport edge.
            MainBoardScrollTo(s_itmIdx, 120f);

            if (SoundManager.instance.FindBookSound(
                    App.Inst.dataMgr.crntBookSeq,
                    cntt.arrQz[arrQzOrder[s_itmIdx].qzIdx].p2_mainSntncSpk) != null) // checking opening sound is exist
            {
                SoundManager.instance.OnCrntBookSoundPlay(
                    cntt.arrQz[arrQzOrder[s_itmIdx].qzIdx].p2_mainSntncSpk,
                    BaseCnttMngr.arrVoiceSpeed[crntVoiceSpeedIdx]
                );
            }
            else
            {
                // With no matching sound, any book sound still playing is stopped; the play flags
                // and events below are set either way.
                SoundManager.instance.StopBookSound();
            }
            isOnPlay = true;
            isOnRecording = false;
            EventMngr.TriggerEvent(EventMngr.SOUNDCONTROL_ENABLED);
            EventMngr.TriggerEvent(EventMngr.ONSOUNDCONTROL_RESUMED);
        }

        protected void MainBoardScrollTo(int s_idx, float s_margin = 0.0f, bool s_isMotion = true)
        {
            Vector2 vwrSize = mainCanvas.transform.Find("Body").Find("Scroll View").Find("Viewport").GetComponent<RectTransform>().sizeDelta;
            float cnttHgt = content.transform.GetComponent<RectTransform>().sizeDelta.y;
            float vwrHgt = vwrSize.y;

            // Scrolling is skipped when the content fits in the viewport or the index is negative.
            float moveRange = Mathf.Max(0, cnttHgt - vwrHgt);

            if ((moveRange > 0) && (s_idx >= 0))
            {
                Vector2 t_cnttPos = content.transform.localPosition;
                Vector2 t_tarSntncPos = arrAllMnSntncItm[s_idx].transform.localPosition;
                float t_tarSntncHgt = arrAllMnSntncItm[s_idx].transform.GetComponent<ICsSntncItm>().GetItemHeight();

                float t_destRate = 0;

                // Item top relative to the viewport top; the rates below assume content y = (1 -
                // rate) * moveRange, as MainBoardScrollUp does.
                float t_desPosY = t_tarSntncPos.y + t_cnttPos.y;

                if (t_desPosY > -100f)  // -100 is default margin
                {
                    // Item near or above the top: the rate puts its top s_margin below the
                    // viewport top, since content y becomes -(item y + s_margin).
                    t_destRate = Mathf.Min(1, (moveRange + t_tarSntncPos.y + s_margin) / moveRange);
                }
                else if (t_desPosY - t_tarSntncHgt < -vwrHgt + 120f)
                {
                    // Item bottom too low: its bottom ends s_margin above the viewport bottom.
                    // Example: moveRange 1000, viewport 600, item y -400, height 100, margin 120
                    // gives rate 0.98, content y 20 and bottom -480.
                    t_destRate = Mathf.Max(0, (moveRange + vwrHgt + (t_tarSntncPos.y - t_tarSntncHgt) - s_margin) / moveRange);
                }
                else
                {
                    // Item already visible: the rate reproduces the current content y, so nothing
                    // moves.
                    t_destRate = (moveRange - t_cnttPos.y) / moveRange;
                }

                if (s_isMotion == true)
                {
                    coroutScroll = MoveToScroll(t_destRate);
                    StartCoroutine(coroutScroll);
                }
                else
                {
                    MoveToPosition(t_destRate);
                }
            }
        }

        private IEnumerator MainBoardScrollUp(GameObject gameObject)
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2", 1f);
            yield return StartCoroutine(MotionEffect.MotionEffect_1(gameObject, 1, 0.1f, 1f));
            Vector2 vwrSize = mainCanvas.transform.Find("Body").Find("Scroll View").Find("Viewport").GetComponent<RectTransform>().sizeDelta;
            Vector2 cnttSize = content.transform.GetComponent<RectTransform>().sizeDelta;

            Debug.Log("BaseSntncstudyMngr.MainBoardScrollUp.0  viewer height: " + vwrSize.y + "  cntt height: " + cnttSize.y);

            float moveRange = cnttSize.y - vwrSize.y;
            if (moveRange > 0)
            {
                // Moves the content by 60% of the viewport height, allowing up to 5% overshoot
                // past the top. Example: moveRange 1000, viewport 600, content y 200 gives
                // max(-50, -160) = -50 and rate 1.05, which MoveToPosition later clamps to 1.
                float moveH = vwrSize.y * 0.6f;
                Vector2 cnttPos = content.transform.localPosition;
                float destCnttY = Mathf.Max(moveRange * -0.05f, cnttPos.y - moveH);
                float posRate = 1 - destCnttY / moveRange;

                Debug.Log("BaseSntncstudyMngr.MainBoardScrollUp.1   t_moveRange: " + moveRange + "  +  t_moveH: " + moveH +
                        "  t_cnttPos.y: " + cnttPos.y + "  t_destCnttY: " + destCnttY + "  t_posRate: " + posRate);

                coroutScroll = MoveToScroll(posRate);
                StartCoroutine(coroutScroll);
            }
        }

        private IEnumerator MainBoardScrollDown(GameObject gameObject)
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2", 1f);
            yield return StartCoroutine(MotionEffect.MotionEffect_1(gameObject, 1, 0.1f, 1f));
            Vector2 vwrSize = mainCanvas.transform.Find("Body").Find("Scroll View").Find("Viewport").GetComponent<RectTransform>().sizeDelta;
            Vector2 cnttSize = content.transform.GetComponent<RectTransform>().sizeDelta;

            Debug.Log("BaseSntncstudyMngr.MainBoardScrollDown.0  viewer height: " + vwrSize.y + "  cntt height: " + cnttSize.y);

            float moveRange = cnttSize.y - vwrSize.y;
            if (moveRange > 0)
            {
                float moveH = vwrSize.y * 0.6f;
                Vector2 cnttPos = content.transform.localPosition;
                // Mirror of scrolling up: at most 1.05 times moveRange, so the rate can reach
                // -0.05 before clamping.
                float destCnttY = Mathf.Min(moveRange * 1.05f, cnttPos.y + moveH);
                float posRate = 1 - destCnttY / moveRange;

                coroutScroll = MoveToScroll(posRate);
                StartCoroutine(coroutScroll);
            }
        }

        private IEnumerator MoveToScroll(float s_destRate)
        {
            Debug.Log("BaseSntncstudyMngr.MoveToScroll.0  s_destRate: " + s_destRate);
            Vector2 t_currPos = mainCanvas.transform.Find("Body").Find("Scroll View").GetComponent<ScrollRect>().normalizedPosition;

            Vector2 t_crntPos = new Vector2(t_currPos.x, t_currPos.y);

            // Each 0.01 s step covers 30% of the remaining distance; going from 0 to 1 takes 13
            // steps, since 0.7^13 is about 0.0097. The position is tracked locally, so a drag
            // during the motion is overwritten.
            while(Mathf.Abs(s_destRate - t_crntPos.y) > 0.01f)
            {
                t_crntPos.y += (s_destRate - t_crntPos.y) * 0.3f;
                
                mainCanvas.transform.Find("Body").Find("Scroll View").GetComponent<ScrollRect>().normalizedPosition = t_crntPos;
                yield return new WaitForSeconds(0.01f);
            }

            t_crntPos.y = s_destRate;

            // Finishes exactly on the target, clamped to 0..1.
            MoveToPosition(t_crntPos.y);

            Debug.Log("BaseSntncstudyMngr.MoveToScroll.2  s_destRate: " + s_destRate + 
                      "  crntSelIdx: " + crntSelIdx +
                      "  item y: " + arrAllMnSntncItm[crntSelIdx].transform.localPosition.y +
                      "  scrollVw y: " + mainCanvas.transform.Find("Body").Find("Scroll View").localPosition.y);
        }

        private void MoveToPosition(float s_destRate)
        {
            Vector2 _crntPos = mainCanvas.transform.Find("Body").Find("Scroll View").GetComponent<ScrollRect>().normalizedPosition;
            // Keeps the horizontal position and clamps the vertical rate to 0..1.
            Vector2 _movePos = new Vector2(_crntPos.x, Mathf.Max(0, Mathf.Min(1, s_destRate)));
            mainCanvas.transform.Find("Body").Find("Scroll View").GetComponent<ScrollRect>().normalizedPosition = _movePos;
        }
  
    }
}
