/*
 * Draws one sentence item with three sets of blocks: words under ActiveBase, a mask copy of them
 * under ActiveMask, and descriptions under the item root. ArrangeMask groups the mask copies into
 * one rectangle per visual row and stores the running width at each row end. OnUpdateTimer then
 * widens those rectangles in proportion to elapsed time over fLimitTime, filling the sentence row
 * by row. The status methods switch the ActiveBtn icons, the GradeBtn tint and the isSpoken and
 * isRecord flags, and SetGrade picks the grade mark. ArrangeMask needs both word lists set first,
 * and OnUpdateTimer needs ArrangeMask to have run.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

using Phonics;

namespace Phonics {
    public class CsSntncItm : MonoBehaviour, ICsSntncItm {

        private string word = "";

        /// <summary>
        /// Mask rectangles created by ArrangeMask, one per visual row. OnUpdateTimer indexes this
        /// list in step with arrWordMaskW, so both must hold the same count.
        /// </summary>
        List<GameObject> arrMaskRect = new List<GameObject>();

        /// <summary>
        /// Word blocks shown under ActiveBase. SetWordItemList keeps the caller's list itself, so
        /// clearing this field also empties that list. ArrangeMask reads their local x to find row
        /// breaks.
        /// </summary>
        public List<GameObject> arrWordItm = new List<GameObject>();
        /// <summary>
        /// Mask copies of the words. ArrangeMask moves each one under the mask rectangle of its
        /// row, so it moves and shows with that rectangle.
        /// </summary>
        public List<GameObject> arrWordMaskItm = new List<GameObject>();
        /// <summary>
        /// Description blocks parented to the item root. GetItemDescriptionHeight counts them only
        /// while the first one is active.
        /// </summary>
        public List<GameObject> arrWordDscItm = new List<GameObject>();
        /// <summary>
        /// Total width of all mask words, which OnUpdateTimer treats as the width reached when
        /// elapsed time equals fLimitTime.
        /// </summary>
        private float aimMaskW = 100;
        /// <summary>
        /// Running width at the end of each row; for example, rows 300 and 200 wide give [300,
        /// 500]. SetWordMaskItemList leaves a single entry as if for one row, and ArrangeMask
        /// rebuilds it per row.
        /// </summary>
        private List<float> arrWordMaskW = new List<float>();
        /// <summary>
        /// Time the fill takes to cover aimMaskW, in the same unit as OnUpdateTimer's arguments.
        /// OnUpdateTimer divides by it, so it must not be zero.
        /// </summary>
        private float fLimitTime = 1.0f;
        private float fMarginW = 50;

        private GameObject activeMask;
        private GameObject activeBase;
        private GameObject activeDeco;
        private GameObject activeBlank;

        /// <summary>
        /// Flags read by GetIsSpoken and GetIsRecording. Each status method sets the pair, and
        /// SetRecordAnalysisStatus keeps isRecord true while the recording is processed.
        /// </summary>
        private bool isSpoken = false;
        private bool isRecord = false;

        // Use this for initialization
        void Awake() {
            // Children must be found before the status calls below, since SetWaitStatus switches
            // activeMask and activeDeco. Transform.Find returns null for a missing child, so a
            // missing child throws here.
            this.activeMask = this.transform.Find("ActiveMask").gameObject;
            this.activeBase = this.transform.Find("ActiveBase").gameObject;
            this.activeDeco = this.transform.Find("ActiveDeco").gameObject;
            this.activeBlank = this.transform.Find("ActiveBlank").gameObject;

            // arrWordDscItm is still empty at this point, so this call does nothing yet. The item
            // then starts with the not-graded mark, no mask and the speaker icon, and InitUI drops
            // any mask rectangles.
            this.SetIsViewDescription(false);
            this.SetDemoGrade();
            this.SetWaitStatus();
            this.InitUI();
        }

        // Use this for initialization
        void Start() {
        }

        public void InitUI() {
            this.ClearMaskRect();
        }

        private void ClearItemAll() {
            this.ClearMaskRect();
            this.ClearWordItem();
            ClearWordMaskItem();
            ClearWordDescriptionItem();
        }

        /// <summary>
        /// Destroys the current blocks, empties the list and puts a new list in the field, so the
        /// field is never null afterwards. Unity removes destroyed objects at the end of the
        /// current frame.
        /// </summary>
        private void ClearWordItem() {
            int i;
            if (this.arrWordItm != null) {
                for (i = 0; i < this.arrWordItm.Count; i++) {
                    Destroy(this.arrWordItm[i]);
                }
                this.arrWordItm.Clear();
            }
            this.arrWordItm = new List<GameObject>();
        }

        private void ClearWordMaskItem() {
            int i;
            if (this.arrWordMaskItm != null) {
                for (i = 0; i < this.arrWordMaskItm.Count; i++) {
                    Destroy(this.arrWordMaskItm[i]);
                }
                this.arrWordMaskItm.Clear();
            }
            this.arrWordMaskItm = new List<GameObject>();
        }

        private void ClearWordDescriptionItem() {
            int i;
            if (this.arrWordDscItm != null) {
                for (i = 0; i < this.arrWordDscItm.Count; i++) {
                    Destroy(this.arrWordDscItm[i]);
                }
                this.arrWordDscItm.Clear();
            }
            this.arrWordDscItm = new List<GameObject>();
        }
        /// <summary>
        /// Destroying a rectangle also destroys the mask words ArrangeMask placed under it, because
        /// Unity destroys children with their parent.
        /// </summary>
        private void ClearMaskRect() {
            int i;
            if (this.arrMaskRect != null) {
                for (i = 0; i < this.arrMaskRect.Count; i++) {
                    Destroy(this.arrMaskRect[i]);
                }
                this.arrMaskRect.Clear();
            }
            this.arrMaskRect = new List<GameObject>();
        }

        public void SetLimitTime(float s_limitTm) {
            this.fLimitTime = s_limitTm;
        }
        /// <summary>
        /// Shows the playing state: the pause icon when s_isPaused is true, otherwise the speaker
        /// icon tinted yellow. The grade is hidden, and the decoration follows s_decoStt, which
        /// defaults to none.
        /// </summary>
        public void SetPlayStatus(bool s_isPaused, DECO_STATE s_decoStt = DECO_STATE.DECO_STATE_NONE) {
            Debug.Log("CsSntncItm.SetPlayStatus.0  s_isPaused: " + s_isPaused + "");
            this.isSpoken = true;
            this.isRecord = false;
            this.activeMask.SetActive(true);
            this.transform.Find("ActiveBtn").Find("recordIcon").gameObject.SetActive(false);
            this.transform.Find("ActiveBtn").Find("activeBG").gameObject.SetActive(true);
            this.transform.Find("ActiveBtn").Find("pauseIcon").gameObject.SetActive(s_isPaused);
            this.transform.Find("ActiveBtn").Find("speakerIcon").gameObject.SetActive(!s_isPaused);
            this.transform.Find("ActiveBtn").Find("speakerIcon").GetComponent<Image>().color = new Color32(255, 255, 0, 255);
            this.transform.Find("ActiveBtn").Find("thinkIcon").gameObject.SetActive(false);
            this.SetDrawGrade(false);
            this.SetDecoState(s_decoStt);
        }
        /// <summary>
        /// Recording state: only the record icon shows and the Norm decoration is switched on.
        /// GradeBtn visibility is left as it was.
        /// </summary>
        public void SetRecordStatus() {
            Debug.Log("CsSntncItm.SetRecordStatus.0");
            this.isSpoken = false;
            this.isRecord = true;
            this.activeMask.SetActive(true);
            this.transform.Find("ActiveBtn").Find("recordIcon").gameObject.SetActive(true);
            this.transform.Find("ActiveBtn").Find("activeBG").gameObject.SetActive(true);
            this.transform.Find("ActiveBtn").Find("pauseIcon").gameObject.SetActive(false);
            this.transform.Find("ActiveBtn").Find("speakerIcon").gameObject.SetActive(false);
            this.transform.Find("ActiveBtn").Find("thinkIcon").gameObject.SetActive(false);
            this.SetDecoState(DECO_STATE.DECO_STATE_NORMAL);
        }
        /// <summary>
        /// Processing state: the think icon replaces the others, isRecord stays true and the
        /// decoration is left unchanged.
        /// </summary>
        public void SetRecordAnalysisStatus() {
            Debug.Log("CsSntncItm.SetRecordAnalysisStatus.0");
            this.isSpoken = false;
            this.isRecord = true;
            this.activeMask.SetActive(true);
            this.transform.Find("ActiveBtn").Find("recordIcon").gameObject.SetActive(false);
            this.transform.Find("ActiveBtn").Find("activeBG").gameObject.SetActive(true);
            this.transform.Find("ActiveBtn").Find("pauseIcon").gameObject.SetActive(false);
            this.transform.Find("ActiveBtn").Find("speakerIcon").gameObject.SetActive(false);
            this.transform.Find("ActiveBtn").Find("thinkIcon").gameObject.SetActive(true);
        }
        /// <summary>
        /// Only sets the flags and tints GradeBtn yellow; the ActiveBtn icons and the mask keep
        /// their current state.
        /// </summary>
        public void SetPlayRecordedStatus() {
            Debug.Log("CsSntncItm.SetPlayRecordedStatus.0");
            this.isSpoken = true;
            this.isRecord = false;
            this.transform.Find("GradeBtn").GetComponent<Image>().color = new Color32(255, 255, 0, 255);
        }

        /// <summary>
        /// All grade children and dimBG are hidden first, so exactly one mark shows afterwards.
        /// GradeBtn itself is not made active here; SetDrawGrade controls that, and SetPlayStatus
        /// hides it.
        /// </summary>
        public void SetGrade(float s_score) {
            this.transform.Find("GradeBtn").Find("Grade_Pass").gameObject.SetActive(false);
            this.transform.Find("GradeBtn").Find("Grade_S").gameObject.SetActive(false);
            this.transform.Find("GradeBtn").Find("Grade_A").gameObject.SetActive(false);
            this.transform.Find("GradeBtn").Find("Grade_B").gameObject.SetActive(false);
            this.transform.Find("GradeBtn").Find("Grade_C").gameObject.SetActive(false);
            this.transform.Find("GradeBtn").Find("Grade_D").gameObject.SetActive(false);
            this.transform.Find("GradeBtn").Find("Grade_NOT").gameObject.SetActive(false);
            this.transform.Find("GradeBtn").Find("dimBG").gameObject.SetActive(false);

            Debug.Log("CsSntncItm.SetGrade.0  s_score: " + s_score + "");
            // A score of exactly 0 shows the pass mark instead of a grade.
            if (s_score == 0f) {
                this.transform.Find("GradeBtn").Find("Grade_Pass").gameObject.SetActive(true);
            }
            else {
                // GradeInfo.GetGradeIdx maps the score to an index. Indexes 0 to 4 pick S, A, B, C
                // and D, and any other index also shows D.
                int t_gradeIdx = GradeInfo.GetGradeIdx(s_score);

                Debug.Log("CsSntncItm.SetGrade.1  s_score: " + s_score + "  t_gradeIdx: " + t_gradeIdx + "");

                switch (t_gradeIdx) {
                    case 0:
                        this.transform.Find("GradeBtn").Find("Grade_S").gameObject.SetActive(true);
                        break;
                    case 1:
                        this.transform.Find("GradeBtn").Find("Grade_A").gameObject.SetActive(true);
                        break;
                    case 2:
                        this.transform.Find("GradeBtn").Find("Grade_B").gameObject.SetActive(true);
                        break;
                    case 3:
                        this.transform.Find("GradeBtn").Find("Grade_C").gameObject.SetActive(true);
                        break;
                    case 4:
                        this.transform.Find("GradeBtn").Find("Grade_D").gameObject.SetActive(true);
                        break;
                    default:
                        this.transform.Find("GradeBtn").Find("Grade_D").gameObject.SetActive(true);
                        break;
                }
            }

            this.SetDecoState(DECO_STATE.DECO_STATE_NONE);
        }
        /// <summary>
        /// Shows the not-graded mark on the dim background; Awake calls this so the item starts
        /// ungraded.
        /// </summary>
        public void SetDemoGrade() {
            this.transform.Find("GradeBtn").Find("Grade_Pass").gameObject.SetActive(false);
            this.transform.Find("GradeBtn").Find("Grade_S").gameObject.SetActive(false);
            this.transform.Find("GradeBtn").Find("Grade_A").gameObject.SetActive(false);
            this.transform.Find("GradeBtn").Find("Grade_B").gameObject.SetActive(false);
            this.transform.Find("GradeBtn").Find("Grade_C").gameObject.SetActive(false);
            this.transform.Find("GradeBtn").Find("Grade_D").gameObject.SetActive(false);
            this.transform.Find("GradeBtn").Find("Grade_NOT").gameObject.SetActive(true);
            this.transform.Find("GradeBtn").Find("dimBG").gameObject.SetActive(true);
            this.SetDecoState(DECO_STATE.DECO_STATE_NONE);
        }

        public void SetDrawGrade(bool s_isScoreVw) {
            this.transform.Find("GradeBtn").gameObject.SetActive(s_isScoreVw);
        }

        /// <summary>
        /// Only toggles the active background; icons and flags are left untouched.
        /// </summary>
        public void SetEnabledStatus(bool s_isActive) {
            this.transform.Find("ActiveBtn").Find("activeBG").gameObject.SetActive(s_isActive);
        }

        /// <summary>
        /// Idle state: clears both flags, hides the mask and decoration, greys GradeBtn and shows
        /// the speaker icon with a pale tint.
        /// </summary>
        public void SetWaitStatus() {
            this.isSpoken = false;
            this.isRecord = false;
            this.activeMask.SetActive(false);
            this.activeDeco.SetActive(false);
            this.transform.Find("GradeBtn").GetComponent<Image>().color = new Color32(127, 127, 127, 255);
            this.transform.Find("ActiveBtn").Find("recordIcon").gameObject.SetActive(false);
            this.transform.Find("ActiveBtn").Find("pauseIcon").gameObject.SetActive(false);
            this.transform.Find("ActiveBtn").Find("speakerIcon").gameObject.SetActive(true);
            this.transform.Find("ActiveBtn").Find("speakerIcon").GetComponent<Image>().color = new Color32(255, 255, 225, 255);
            this.transform.Find("ActiveBtn").Find("thinkIcon").gameObject.SetActive(false);
            this.SetDecoState(DECO_STATE.DECO_STATE_NONE);
        }
        /// <summary>
        /// NONE hides ActiveDeco with both children, while NORMAL and DRILL show it with only Norm
        /// or only Drill. Any other value shows ActiveDeco but leaves Norm and Drill as they were.
        /// </summary>
        public void SetDecoState(DECO_STATE s_decoStt) {
            if (s_decoStt == DECO_STATE.DECO_STATE_NONE) {
                this.transform.Find("ActiveDeco").gameObject.SetActive(false);
                this.transform.Find("ActiveDeco").Find("Norm").gameObject.SetActive(false);
                this.transform.Find("ActiveDeco").Find("Drill").gameObject.SetActive(false);
            }
            else {
                this.transform.Find("ActiveDeco").gameObject.SetActive(true);
                if (s_decoStt == DECO_STATE.DECO_STATE_NORMAL) {
                    this.transform.Find("ActiveDeco").Find("Norm").gameObject.SetActive(true);
                    this.transform.Find("ActiveDeco").Find("Drill").gameObject.SetActive(false);
                }
                else if (s_decoStt == DECO_STATE.DECO_STATE_DRILL) {
                    this.transform.Find("ActiveDeco").Find("Norm").gameObject.SetActive(false);
                    this.transform.Find("ActiveDeco").Find("Drill").gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Replaces the shown words with s_arrItm and keeps that list as the field. s_arrQstn must
        /// have at least as many entries as s_arrItm, matched by index.
        /// </summary>
        public void SetWordItemList(List<GameObject> s_arrItm, List<QstnObj> s_arrQstn) {
            this.ClearWordItem();	// 기존 데이터 삭제

            this.arrWordItm = s_arrItm;
            for (int i = 0; i < this.arrWordItm.Count; i++) {
                this.arrWordItm[i].transform.SetParent(this.activeBase.transform);
                this.arrWordItm[i].transform.GetComponent<CsBlockItm>().SetWord(s_arrQstn[i], 1, false);
            }
        }
        /// <summary>
        /// Same as SetWordItemList for the mask copies under activeMask. It also sums their widths
        /// into aimMaskW, treating the sentence as one row until ArrangeMask splits it.
        /// </summary>
        public void SetWordMaskItemList(List<GameObject> s_arrItm, List<QstnObj> s_arrQstn) {
            this.ClearWordMaskItem();	// 기존 데이터 삭제

            this.arrWordMaskItm = s_arrItm;
            this.aimMaskW = 0f;
            this.arrWordMaskW = new List<float>();
            for (int i = 0; i < this.arrWordMaskItm.Count; i++) {
                this.arrWordMaskItm[i].transform.SetParent(this.activeMask.transform);
                this.arrWordMaskItm[i].transform.GetComponent<CsBlockItm>().SetWord(s_arrQstn[i], 1, false);
                this.aimMaskW += this.arrWordMaskItm[i].transform.GetComponent<CsBlockItm>().GetWordWidth();
            }
            this.arrWordMaskW.Add(this.aimMaskW);
        }

        /// <summary>
        /// Splits the mask words into rows, with one instantiated s_maskPrefab rectangle per row. A
        /// row break is found when the shown word at index m has a smaller local x than the
        /// previous mask word. For that reason, arrWordItm and arrWordMaskItm must be the same
        /// length and laid out alike.
        /// </summary>
        public void ArrangeMask(GameObject s_maskPrefab, Color s_acntClr, Color s_nrmClr) {
            Debug.Log("CsSntncItm.ArrangeMask.0");

            this.ClearMaskRect();	// 기존 데이터 삭제

            // Totals are rebuilt from zero, so calling this again does not add widths twice.
            this.arrWordMaskW = new List<float>();
            this.aimMaskW = 0f;

            // The first row's rectangle is created before the loop, so even an empty word list
            // gives one rectangle and the width entries [0].
            GameObject t_mask = Instantiate(s_maskPrefab) as GameObject;
            t_mask.transform.SetParent(this.activeMask.transform);
            t_mask.transform.localScale = new Vector3(1f, 1f, 1f);
            t_mask.transform.localPosition = new Vector2(0f, 0f);	// 첫번째 마스크의 좌표는 (0,0)
            // Width starts at 1 and height at 100; OnUpdateTimer resets the width to 0 and grows
            // it from there.
            t_mask.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(1, 100);
            this.arrMaskRect.Add(t_mask);
            float t_prvX = 0f;
            float t_prvW = 0f;
            int m = 0;
            GameObject t_wordMask = null;
            for (m = 0; m < this.arrWordMaskItm.Count; m++) {
                t_wordMask = this.arrWordMaskItm[m];
                // For example, words at x 0, 120, 260 and then 0 on the next row: the drop from
                // 260 to 0 closes the first row, storing its running width before the new
                // rectangle starts.
                if (t_prvX > this.arrWordItm[m].transform.localPosition.x) {
                    // 행이 넘어가면 마스크 생성
                    this.arrWordMaskW.Add(this.aimMaskW);
                    t_mask = Instantiate(s_maskPrefab) as GameObject;
                    t_mask.transform.SetParent(this.activeMask.transform);
                    t_mask.transform.localScale = new Vector3(1f, 1f, 1f);
                    // The new row's rectangle starts at x 0 and takes the row's y from its first
                    // mask word.
                    t_mask.transform.localPosition = new Vector2(0f, t_wordMask.transform.localPosition.y);
                    t_mask.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(1, 100);
                    this.arrMaskRect.Add(t_mask);
                }
                t_prvX = t_wordMask.transform.localPosition.x;
                this.aimMaskW += this.arrWordMaskItm[m].transform.GetComponent<CsBlockItm>().GetWordWidth();
                // The word goes under the rectangle of its own row, which is the new one if a
                // break was just found.
                t_wordMask.transform.SetParent(t_mask.transform);
            }
            // The last row's end is stored after the loop, so arrWordMaskW ends with one entry per
            // rectangle and its final value equals aimMaskW.
            this.arrWordMaskW.Add(this.aimMaskW);

            Debug.Log("CsSntncItm.SetWordMaskItemList.2   m: " + m + "  arrWordMaskItm.Count: " + this.arrWordMaskItm.Count);
        }

        /// <summary>
        /// Description blocks go under the item root, not ActiveBase, and their visibility is left
        /// to SetIsViewDescription. s_arrQstn must match s_arrItm by index, as in SetWordItemList.
        /// </summary>
        public void SetWordDscItemList(List<GameObject> s_arrItm, List<QstnObj> s_arrQstn) {
            this.ClearWordDescriptionItem();	// 기존 데이터 삭제

            this.arrWordDscItm = s_arrItm;
            for (int i = 0; i < this.arrWordDscItm.Count; i++) {
                this.arrWordDscItm[i].transform.SetParent(this.transform);
                this.arrWordDscItm[i].transform.GetComponent<CsBlockItm>().SetWord(s_arrQstn[i], 1, false);
            }
        }

        /// <summary>
        /// The List indexer throws ArgumentOutOfRangeException when s_idx is outside arrWordItm.
        /// </summary>
        public GameObject GetWordItem(int s_idx) {
            return this.arrWordItm[s_idx];
        }
        public void SetWordKorean(string s_korWord) {
        }

        /// <summary>
        /// Shows or hides every description block; with none set, it does nothing.
        /// </summary>
        public void SetIsViewDescription(bool s_flag) {
            for (int i = 0; i < this.arrWordDscItm.Count; i++) {
                this.arrWordDscItm[i].SetActive(s_flag);
            }
        }
        /// <summary>
        /// Acts only when description blocks exist, and the loop repeats the same steps once per
        /// block. Hiding the sentence shows ActiveBlank over it.
        /// </summary>
        public void SetIsViewSentence(bool s_flag) {
            for (int i = 0; i < this.arrWordDscItm.Count; i++) {
                this.activeBlank.SetActive(!s_flag);
                if (!s_flag) {
                    // Moving the blank to the last sibling makes Unity's UI draw it above the
                    // other children.
                    this.activeBlank.transform.SetAsLastSibling();
                    Vector2 t_s = this.activeBlank.transform.GetComponent<RectTransform>().GetComponent<Image>().rectTransform.sizeDelta;
                    // The blank keeps its width and takes the sentence height minus 10; for
                    // example, a sentence 180 tall gives a blank 170 tall.
                    this.activeBlank.transform.GetComponent<RectTransform>().GetComponent<Image>().rectTransform.sizeDelta = new Vector2(t_s.x, this.GetItemSentenceHeight() - 10);
                }
            }
        }

        public bool GetIsSpoken() {
            return this.isSpoken;
        }
        public bool GetIsRecording() {
            return this.isRecord;
        }
        /// <summary>
        /// Uses the description height while descriptions are visible and give a non-zero height,
        /// otherwise the sentence height.
        /// </summary>
        public float GetItemHeight() {
            float t_h = 0f;
            t_h = this.GetItemDescriptionHeight();
            if (t_h == 0f) {
                t_h = this.GetItemSentenceHeight();
            }
            return t_h;
        }
        public float GetItemSentenceHeight() {
            float t_h = 0f;
            if (this.arrWordItm.Count > 0) {
                // Taken from the last word as its rect height minus its local y; for example,
                // height 60 at y -120 gives 180. With no words, the result is 0.
                t_h = this.arrWordItm[this.arrWordItm.Count - 1].GetComponent<RectTransform>().rect.height - this.arrWordItm[this.arrWordItm.Count - 1].transform.localPosition.y;
                Debug.Log("CsSntncItm.GetItemSentenceHeight.0.arrWordItm  y: " + this.arrWordItm[this.arrWordItm.Count - 1].transform.localPosition.y + "  t_h: " + t_h + "");
            }
            return t_h;
        }
        public float GetItemDescriptionHeight() {
            float t_h = 0f;
            if (this.arrWordDscItm.Count > 0) {
                // Only the first block's active state is checked, since SetIsViewDescription
                // toggles all of them together. Hidden or absent descriptions give 0.
                if (this.arrWordDscItm[0].activeSelf == true) {
                    t_h = this.arrWordDscItm[this.arrWordDscItm.Count - 1].GetComponent<RectTransform>().rect.height - this.arrWordDscItm[this.arrWordDscItm.Count - 1].transform.localPosition.y;
                }
            }
            return t_h;
        }

        /// <summary>
        /// Sets the mask rectangles to the width reached after s_prvTm plus s_deltaTm. It needs
        /// ArrangeMask first, since it indexes arrMaskRect for every arrWordMaskW entry.
        /// </summary>
        public void OnUpdateTimer(float s_prvTm, float s_deltaTm) {
            // Elapsed share of fLimitTime scaled to the total width. With fLimitTime 2, elapsed
            // 1.6 and aimMaskW 500, t_curW is 400.
            float t_curW = ((s_prvTm + s_deltaTm) / this.fLimitTime) * this.aimMaskW;
            Vector2 t_sizeV2 = new Vector2(0, 100);
            float t_isOverW = 0f;
            // 컨테이너 초기화 처리
            for (int m = 0; m < this.arrWordMaskW.Count; m++) {
                // Every rectangle is zeroed first, so rows beyond t_curW show nothing.
                this.arrMaskRect[m].transform.GetComponent<RectTransform>().sizeDelta = t_sizeV2;
            }
            // 마스크의 크기 계산
            for (int m = 0; m < this.arrWordMaskW.Count; m++) {
                // Rows ending before t_curW get their stored running width, which is remembered.
                // The first row reaching t_curW gets only the remainder, and the method returns.
                // With row ends [300, 500] and t_curW 400, row 0 gets 300 and row 1 gets 100. If
                // t_curW passes the last end, every rectangle keeps its stored width.
                if (this.arrWordMaskW[m] < t_curW) {
                    t_sizeV2.x = this.arrWordMaskW[m];
                    t_isOverW = this.arrWordMaskW[m];
                    this.arrMaskRect[m].transform.GetComponent<RectTransform>().sizeDelta = t_sizeV2;
                }
                else {
                    t_sizeV2.x = (t_curW - t_isOverW);
                    this.arrMaskRect[m].transform.GetComponent<RectTransform>().sizeDelta = t_sizeV2;
                    // 마스크의 크기를 설정했으면 종료!
                    return;
                }
            }
        }
    }
}
