/*
 * Drives one sentence row: word blocks sit under the ActiveBase child, a matching set of mask word
 * blocks sits under ActiveMask, optional description blocks sit under this object, and an
 * ActiveBtn child shows one status icon at a time. ArrangeMask groups the mask words into one mask
 * rectangle per text line, and OnUpdateTimer widens those rectangles line by line as time passes.
 * SetWordItemList and SetWordMaskItemList must run before ArrangeMask, and ArrangeMask and
 * SetLimitTime before OnUpdateTimer. Clicking ActiveBtn plays a sound and an animation, then
 * raises ONCLICK_ACTIVEICON through EventMngr.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace Phonics
{
    public class CsSntncBttmItm : MonoBehaviour
    {
        /// <summary>
        /// Event name raised by OnClickActiveIcon after the button animation ends; listeners
        /// subscribe with this string.
        /// </summary>
        public static string ONCLICK_ACTIVEICON = "ONCLICK_ACTIVEICON";

        string word = "";
        /// <summary>
        /// The three item lists own their GameObjects: the matching Clear method destroys every
        /// item in them.
        /// </summary>
        public List<GameObject> arrWordItm = new List<GameObject>();
        public List<GameObject> arrWordMaskItm = new List<GameObject>();
        public List<GameObject> arrWordDscItm = new List<GameObject>();
        /// <summary>
        /// One rectangle per text line, built by ArrangeMask; its index matches arrWordMaskW.
        /// </summary>
        List<GameObject> arrMaskRect = new List<GameObject>();
        /// <summary>
        /// Total mask width, the width reached when elapsed time equals fLimitTime.
        /// </summary>
        float aimMaskW = 100f;
        /// <summary>
        /// Width of each text line of mask words, in line order.
        /// </summary>
        List<float> arrWordMaskW = new List<float>();
        float fLimitTime = 1f;
        float fMarginW = 50;

        GameObject activeMask;
        GameObject activeBase;

        bool isSpoken = false;
        bool isRecord = false;

        void Awake()
        {
            // transform.Find returns null for a missing child, so Awake throws if ActiveMask,
            // ActiveBase or ActiveBtn is absent.
            activeMask = transform.Find("ActiveMask").gameObject;
            activeBase = transform.Find("ActiveBase").gameObject;
            // The listener starts a coroutine, so the click sound, the animation and the event run
            // over several frames rather than inside the click.
            transform.Find("ActiveBtn").GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(OnClickActiveIcon()); });
            SetIsViewDescription(false);
            SetVisibleActiveBtn(false);
            InitUI();
        }
        void Start()
        {
            
        }

        public void InitUI()
        {
            ClearMaskRect();
        }
        public void ClearItemAll()
        {
            ClearMaskRect();
            ClearWordItem();
            ClearWordMaskItem();
            ClearWordDescriptionItem();
        }
        /// <summary>
        /// Clear also empties the list object that was handed to SetWordItemList, because the field
        /// holds that same reference; callers must not rely on their list afterwards.
        /// </summary>
        void ClearWordItem()
        {
            int i;
            if (arrWordItm != null)
            {
                for (i = 0; i < arrWordItm.Count; i++)
                {
                    Destroy(arrWordItm[i]);
                }
                arrWordItm.Clear();
            }
            arrWordItm = new List<GameObject>();
        }
        /// <summary>
        /// Same pattern as ClearWordItem, for the mask word blocks.
        /// </summary>
        void ClearWordMaskItem()
        {
            int i;
            if (arrWordMaskItm != null)
            {
                for (i = 0; i < arrWordMaskItm.Count; i++)
                {
                    Destroy(arrWordMaskItm[i]);
                }
                arrWordMaskItm.Clear();
            }
            arrWordMaskItm = new List<GameObject>();
        }
        /// <summary>
        /// Same pattern as ClearWordItem, for the description blocks.
        /// </summary>
        void ClearWordDescriptionItem()
        {
            int i;
            if (arrWordDscItm != null)
            {
                for (i = 0; i < arrWordDscItm.Count; i++)
                {
                    Destroy(arrWordDscItm[i]);
                }
                arrWordDscItm.Clear();
            }
            arrWordDscItm = new List<GameObject>();
        }
        /// <summary>
        /// Destroys the line rectangles and, with them, any mask words that ArrangeMask parented
        /// into them.
        /// </summary>
        void ClearMaskRect()
        {
            int i;
            if (arrMaskRect != null)
            {
                for (i = 0; i < arrMaskRect.Count; i++)
                {
                    Destroy(arrMaskRect[i]);
                }
                arrMaskRect.Clear();
            }
            arrMaskRect = new List<GameObject>();
        }
        /// <summary>
        /// Divisor of elapsed time in OnUpdateTimer, so it must be positive.
        /// </summary>
        public void SetLimitTime(float s_limitTm)
        {
            fLimitTime = s_limitTm;
        }
        public void SetVisibleActiveBtn(bool s_flag)
        {
            transform.Find("ActiveBtn").gameObject.SetActive(s_flag);
        }
        /// <summary>
        /// Every status method sets all ActiveBtn children explicitly, so the result does not
        /// depend on the previous status; this one shows only the speaker icon.
        /// </summary>
        public void SetStatus_BookSpeakReady()
        {
            transform.Find("ActiveBtn").gameObject.SetActive(true);
            transform.Find("ActiveBtn").Find("speakerIcon").gameObject.SetActive(true);
            transform.Find("ActiveBtn").Find("recordIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("pauseIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("thinkIcon").GetComponent<Text>().text = "...";
            transform.Find("ActiveBtn").Find("thinkIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("Grade").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("active").gameObject.SetActive(false);
        }
        /// <summary>
        /// Shows only the Grade image.
        /// </summary>
        public void SetStatus_RecordedSpeakReady()
        {
            transform.Find("ActiveBtn").gameObject.SetActive(true);
            transform.Find("ActiveBtn").Find("speakerIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("recordIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("pauseIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("thinkIcon").GetComponent<Text>().text = "...";
            transform.Find("ActiveBtn").Find("thinkIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("Grade").gameObject.SetActive(true);
            transform.Find("ActiveBtn").Find("active").gameObject.SetActive(false);
        }
        /// <summary>
        /// Shows only the record icon.
        /// </summary>
        public void SetStatus_RecordReady()
        {
            transform.Find("ActiveBtn").gameObject.SetActive(true);
            transform.Find("ActiveBtn").Find("speakerIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("recordIcon").gameObject.SetActive(true);
            transform.Find("ActiveBtn").Find("pauseIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("thinkIcon").GetComponent<Text>().text = "...";
            transform.Find("ActiveBtn").Find("thinkIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("Grade").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("active").gameObject.SetActive(false);
        }
        public void SetStatus_BookSpeakingActive()
        {
            // The ready layout turns "active" off, so the overlay must be switched on after it.
            SetStatus_BookSpeakReady();
            transform.Find("ActiveBtn").Find("active").gameObject.SetActive(true);
        }
        public void SetStatus_RecordedSpeakingActive()
        {
            SetStatus_RecordedSpeakReady();
            transform.Find("ActiveBtn").Find("active").gameObject.SetActive(true);
        }
        public void SetStatus_RecordingActive()
        {
            SetStatus_RecordReady();
            transform.Find("ActiveBtn").Find("active").gameObject.SetActive(true);
        }
        /// <summary>
        /// Shows only the pause icon.
        /// </summary>
        public void SetStatus_PauseSpeaking()
        {
            transform.Find("ActiveBtn").gameObject.SetActive(true);
            transform.Find("ActiveBtn").Find("speakerIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("recordIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("pauseIcon").gameObject.SetActive(true);
            transform.Find("ActiveBtn").Find("thinkIcon").GetComponent<Text>().text = "...";
            transform.Find("ActiveBtn").Find("thinkIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("Grade").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("active").gameObject.SetActive(false);
        }
        /// <summary>
        /// Shows only thinkIcon with its "..." text.
        /// </summary>
        public void SetStatus_WaitRecording()
        {
            transform.Find("ActiveBtn").gameObject.SetActive(true);
            transform.Find("ActiveBtn").Find("speakerIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("recordIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("pauseIcon").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("thinkIcon").GetComponent<Text>().text = "...";
            transform.Find("ActiveBtn").Find("thinkIcon").gameObject.SetActive(true);
            transform.Find("ActiveBtn").Find("Grade").gameObject.SetActive(false);
            transform.Find("ActiveBtn").Find("active").gameObject.SetActive(false);
        }
        public void SetGrade(float s_score)
        {
            Debug.Log("CsSntncBttmItm.SetGrade.0  s_score: " + s_score.ToString());
            GameObject gradeIcon = transform.Find("ActiveBtn").Find("Grade").gameObject;
            Sprite t_sprt = Sprite.Create(null, default(Rect), default(Vector2));

            // GradeInfo.GetGradeIdx maps the score to an index from 0 to 4, loading the S, A, B, C
            // or D sprite; any other index also loads D.
            switch (GradeInfo.GetGradeIdx(s_score))
            {
                case 0: t_sprt = Resources.Load<Sprite>("Grade/Grade_purpleS_M");break;
                case 1: t_sprt = Resources.Load<Sprite>("Grade/Grade_purpleA_M"); break;
                case 2: t_sprt = Resources.Load<Sprite>("Grade/Grade_purpleB_M"); break;
                case 3: t_sprt = Resources.Load<Sprite>("Grade/Grade_purpleC_M"); break;
                case 4: t_sprt = Resources.Load<Sprite>("Grade/Grade_purpleD_M"); break;
                default: t_sprt = Resources.Load<Sprite>("Grade/Grade_purpleD_M"); break;
            }
            gradeIcon.GetComponent<Image>().sprite = t_sprt;
        }
        /// <summary>
        /// Adopts the caller's list and destroys the previous items; SetParent keeps world
        /// positions, so local positions are recalculated under ActiveBase.
        /// </summary>
        public void SetWordItemList(List<GameObject> s_arrItm, List<QstnObj> s_arrQstn)
        {
            ClearWordItem();
            arrWordItm = s_arrItm;
            for(int i = 0;i < arrWordItm.Count; i++)
            {
                arrWordItm[i].transform.SetParent(activeBase.transform);
            }
        }
        /// <summary>
        /// Until ArrangeMask runs, the whole sentence counts as one line whose width is the sum of
        /// the word widths.
        /// </summary>
        public void SetWordMaskItemList(List<GameObject> s_arrItm, List<QstnObj> s_arrQstn)
        {
            ClearWordMaskItem();
            arrWordMaskItm = s_arrItm;
            aimMaskW = 0f;
            arrWordMaskW = new List<float>();
            for (int i = 0; i < arrWordMaskItm.Count; i++)
            {
                arrWordMaskItm[i].transform.SetParent(activeMask.transform);
                arrWordMaskItm[i].transform.GetComponent<CsBlockItm>().SetBlankLine(false);
                aimMaskW += arrWordMaskItm[i].transform.GetComponent<CsBlockItm>().GetWordWidth();
            }
            arrWordMaskW.Add(aimMaskW);
        }

        /// <summary>
        /// After this, arrMaskRect and arrWordMaskW have equal counts: the first rectangle and the
        /// final Add make one line, and each wrap adds one of each. With no mask words, one
        /// zero-width line remains.
        /// </summary>
        public void ArrangeMask(GameObject s_maskPrefab, Color s_acntClr, Color s_nrmClr)
        {
            ClearMaskRect();
            float t_itmWd = 0f;
            arrWordMaskW = new List<float>();
            aimMaskW = 0f;
            GameObject t_refMaskRect = Instantiate(s_maskPrefab);
            t_refMaskRect.transform.SetParent(activeMask.transform);
            t_refMaskRect.transform.localScale = new Vector3(1f, 1f, 1f);
            t_refMaskRect.transform.localPosition = new Vector2(0f, 0f);
            t_refMaskRect.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(1f, 100f);
            arrMaskRect.Add(t_refMaskRect);
            GameObject t_refMask;
            GameObject t_refWord;
            float t_curX = 0;
            int i;
            int t_max = arrWordMaskItm.Count;
            // arrWordItm must have at least as many items as arrWordMaskItm, since both are read
            // at index i.
            for (i = 0; i < t_max; i++)//비교대상 단어수만큼 반복
            {
                t_refMask = arrWordMaskItm[i];
                t_refWord = arrWordItm[i];
                //새로운줄 체크               
                if (t_curX > t_refWord.transform.localPosition.x)
                {
                    arrWordMaskW.Add(t_itmWd);
                    t_itmWd = 0f;
                    //누적된 폭 길이 초기화
                    //새로운 마스크 열 생성
                    t_refMaskRect = Instantiate(s_maskPrefab);
                    t_refMaskRect.transform.SetParent(activeMask.transform);
                    t_refMaskRect.transform.localScale = new Vector3(1f, 1f, 1f);
                    t_refMaskRect.transform.localPosition = new Vector2(0f, t_refMask.transform.localPosition.y);
                    t_refMaskRect.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(1f, 100f);
                    arrMaskRect.Add(t_refMaskRect);
                   
                }

                
                t_curX = t_refMask.transform.localPosition.x;
                t_itmWd += arrWordMaskItm[i].transform.GetComponent<CsBlockItm>().GetWordWidth();
                // The mask word moves into its line's rectangle, so OnUpdateTimer controls its
                // reveal through that rectangle's width.
                t_refMask.transform.SetParent(t_refMaskRect.transform);
            }
            // Closes the last line and totals all lines, e.g. lines of 300 and 200 give aimMaskW
            // 500.
            arrWordMaskW.Add(t_itmWd);
            aimMaskW = 0f;
            t_max = arrWordMaskW.Count;
            for (i = 0; i < t_max; i++)
            {
                aimMaskW += arrWordMaskW[i];
            }

        }

        public void SetWordDscItemList(List<GameObject> s_arrItm, List<QstnObj> s_arrQstn)
        {
            ClearWordDescriptionItem();
            arrWordDscItm = s_arrItm;
            // s_arrQstn needs at least as many entries as s_arrItm, since each description takes
            // the question at its index.
            for (int i = 0; i < arrWordDscItm.Count; i++)
            {
                arrWordDscItm[i].transform.SetParent(this.transform);
                arrWordDscItm[i].transform.GetComponent<CsBlockItm>().SetWord(s_arrQstn[i], 1, false);
            }
        }

        public GameObject GetWordItem(int s_idx)
        {
            // An index outside the list throws ArgumentOutOfRangeException.
            return arrWordItm[s_idx];
        }

        public void SetWordKorean(string s_korWord)
        {
        }
        public void SetWordBlankDraw(bool[] s_arrIsBlnkDraw)
        {
            // s_arrIsBlnkDraw needs an entry for every word item; true colours the word green,
            // false grey.
            int t_curMaxBlank = arrWordItm.Count;
            for(int i = 0; i < t_curMaxBlank; i++)
            {
                QstnObj t_qstnObj = arrWordItm[i].transform.GetComponent<CsBlockItm>().qstnObj;
                Color32 t_clrActive = new Color32(68, 229, 80, 255);
                Color32 t_clrNomal = new Color32(155, 174, 156, 255);
              
                if (s_arrIsBlnkDraw[i])
                {
                    arrWordItm[i].transform.GetComponent<CsBlockItm>().SetWordColor(t_clrActive, t_clrActive);
                }
                else
                {
                    arrWordItm[i].transform.GetComponent<CsBlockItm>().SetWordColor(t_clrNomal, t_clrNomal);
                }
                // SetWord runs again with the block's own qstnObj after the colour is set.
                arrWordItm[i].transform.GetComponent<CsBlockItm>().SetWord(t_qstnObj, 1, true);
            }
        }
        public void SetWordColor(int s_idx, Color s_clr)
        {
            arrWordItm[s_idx].transform.GetComponent<CsBlockItm>().SetWordColor(s_clr, s_clr);
        }
        public void SetIsViewDescription(bool s_flag)
        {
            // Only existing description items are affected; items set later keep their own state.
            for (int i = 0; i < arrWordDscItm.Count; i++)
            {
                arrWordDscItm[i].SetActive(s_flag);
            }
        }

        public bool GetIsSpoken()
        {
            return isSpoken;
        }
        public bool GetIsRecording()
        {
            return isRecord;
        }
        public float GetItemHeight()
        {
            // Height is the last item's rect height minus its local y, e.g. 80 high at y -120
            // gives 200; with no items the result is 0.
            float t_height = 0f;
            if (arrWordItm.Count > 0)
            {
                t_height = arrWordItm[arrWordItm.Count - 1].GetComponent<RectTransform>().rect.height - arrWordItm[arrWordItm.Count - 1].transform.localPosition.y;
            }
            // When the first description is active, the last description replaces the word result
            // instead of adding to it.
            if (arrWordDscItm.Count > 0 && arrWordDscItm[0].activeSelf)
            {
                t_height = arrWordDscItm[arrWordDscItm.Count - 1].GetComponent<RectTransform>().rect.height - arrWordDscItm[arrWordDscItm.Count - 1].transform.localPosition.y;
            }
            return t_height;
        }

        public void OnUpdateTimer(float s_prvTm, float s_deltaTm)
        {
            // Elapsed time is turned into revealed width: 6 s of a 10 s limit over 500 width
            // reveals 300.
            float t_tm = (s_prvTm + s_deltaTm) / fLimitTime * aimMaskW;
            // Width 0 at height 100, the height ArrangeMask gives each rectangle, so lines after
            // the current one stay empty.
            Vector2 v2 = new Vector2(0f, 100f);
            int i;
            float t_tmBase = 0f;
            for (i = 0; i < arrWordMaskW.Count; i++)//레이블 개수만큼 초기화
            {
                arrMaskRect[i].transform.GetComponent<RectTransform>().sizeDelta = v2;
            }

            for (i = 0; i < arrWordMaskW.Count; i++)
            {
                if(t_tmBase + arrWordMaskW[i] < t_tm)
                {
                    v2.x = arrWordMaskW[i];
                    t_tmBase += arrWordMaskW[i];
                    arrMaskRect[i].transform.GetComponent<RectTransform>().sizeDelta = v2;
                }
                else
                {
                    // The partly covered line gets the remainder and the loop stops; arrMaskRect
                    // must be built by ArrangeMask, or this indexing throws.
                    v2.x = t_tm - t_tmBase;
                    arrMaskRect[i].transform.GetComponent<RectTransform>().sizeDelta = v2;
                    break;
                    
                }
            }
        }

        public void SetBGColor(Color32 _color32)
        {
            transform.Find("ActiveBtn").Find("dimBG").GetComponent<Image>().color = _color32;
        }
        public void SetFrameColor(Color32 _color32)
        {
            transform.Find("ActiveBtn").Find("frame").GetComponent<Image>().color = _color32;
        }
        public void SetActiveColor(Color32 _color32)
        {
            transform.Find("ActiveBtn").Find("active").GetComponent<Image>().color = _color32;
        }
        IEnumerator OnClickActiveIcon()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2", 1f);
            // Waits for the button animation to finish before logging and raising the event, so
            // listeners run after it.
            yield return StartCoroutine(MotionEffect.MotionEffect_1(transform.Find("ActiveBtn").gameObject, 1, 0.1f, 1f));
            Debug.Log("CsSntncBttmItm.OnClickActiveIcon.0");
            EventMngr.TriggerEvent(ONCLICK_ACTIVEICON);
        }

        public void SetActiveBasePosition(Vector2 s_vctr)
        {
            // Word items are children of ActiveBase, so they move with it.
            activeBase.transform.localPosition = s_vctr;
        }
        public void SetActiveMaskPosition(Vector2 s_vctr)
        {
            // Mask rectangles and their words move with ActiveMask, independently of ActiveBase.
            activeMask.transform.localPosition = s_vctr;
        }
        public void SetActiveButtonPosition(Vector2 s_vctr)
        {
            transform.Find("ActiveBtn").localPosition = s_vctr;
        }
    }
}
