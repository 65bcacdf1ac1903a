/*
 * Shows a sentence as a single Text line in ActiveSntnc, built from question blocks with each
 * BLANK block written as two underscores, then shortened by Util.StringUtil.Shorten. Focus and
 * release switch the text between yellow and white. The grade mark under GradeBtn is a sprite
 * loaded from Resources, starting as the pass sprite set in Awake. GetItemHeight reports the
 * height of the ActiveSntnc rect.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;


namespace Phonics {
    public class CsSntncLftItm : MonoBehaviour, ICsSntncItm {

        /// <summary>
        /// Replaced by ClearItemAll at the start of each SetWordItemList, so text from an earlier
        /// call is not kept.
        /// </summary>
        private StringBuilder sntnc;

        /// <summary>
        /// Cached in Awake for GetItemHeight.
        /// </summary>
        private GameObject activeSntnc;

        private float fMarginW = 50f;

        // Use this for initialization
        void Awake() {
            this.activeSntnc = this.transform.Find("ActiveSntnc").gameObject;
            // The pass sprite and white text are applied here, so the item shows them until a
            // grade or focus call arrives.
            this.SetDemoGrade();
            this.SetStatus_Released();
            this.InitUI();
        }

        // Use this for initialization
        void Start() {
        }

        public void InitUI() {
            this.ClearItemAll();
        }

        private void ClearItemAll() {
            this.sntnc = new StringBuilder();
        }

        public void SetStatus_Focused() {
            Debug.Log("CsSntncLftItm.SetStatus_Focused.0");
            this.transform.Find("ActiveSntnc").GetComponent<Text>().color = Color.yellow;
        }
        public void SetStatus_Released() {
            Debug.Log("CsSntncLftItm.SetStatus_Released.0");
            this.transform.Find("ActiveSntnc").GetComponent<Text>().color = Color.white;
        }

        /// <summary>
        /// Unsolved items get the pass sprite whatever the score. Solved ones map
        /// GradeInfo.GetGradeIdx 0 to 3 onto S, A, B and C, and any other index onto D. The Grade
        /// child is made active in every case.
        /// </summary>
        public void SetGrade(bool s_isSolved, float s_score) {
            Debug.Log("CsSntncLftItm.SetGrade.0  s_score: " + s_score + "");

            GameObject t_gradeBtn = this.transform.Find("GradeBtn").Find("Grade").gameObject;
            // This empty sprite is replaced in both branches below.
            Sprite t_gradeSpr = Sprite.Create(null, new Rect(), new Vector2());
            if (s_isSolved == true) {

                int t_gradeIdx = GradeInfo.GetGradeIdx(s_score);

                Debug.Log("CsSntncLftItm.SetGrade.1  s_score: " + s_score + "  t_gradeIdx: " + t_gradeIdx + "");

                switch (t_gradeIdx) {
                    case 0:
                        t_gradeSpr = Resources.Load<Sprite>("Grade/Grade_whiteS_S");
                        break;
                    case 1:
                        t_gradeSpr = Resources.Load<Sprite>("Grade/Grade_whiteA_S");
                        break;
                    case 2:
                        t_gradeSpr = Resources.Load<Sprite>("Grade/Grade_whiteB_S");
                        break;
                    case 3:
                        t_gradeSpr = Resources.Load<Sprite>("Grade/Grade_whiteC_S");
                        break;
                    default:
                        t_gradeSpr = Resources.Load<Sprite>("Grade/Grade_whiteD_S");
                        break;
                }
            }
            else {
                t_gradeSpr = Resources.Load<Sprite>("Grade/Grade_pass_S");
            }

            t_gradeBtn.GetComponent<Image>().sprite = t_gradeSpr;
            t_gradeBtn.SetActive(true);
        }
        /// <summary>
        /// Shows the pass sprite before any score exists; the two log lines only print the
        /// looked-up objects.
        /// </summary>
        public void SetDemoGrade() {
            Debug.Log("CsSntncLftItm.SetDemoGrade.0   GradeBtn: " + this.transform.Find("GradeBtn") + "  Grade: " + this.transform.Find("GradeBtn").Find("Grade") + "");
            Debug.Log("CsSntncLftItm.SetDemoGrade.1   Grade.gameObject: " + this.transform.Find("GradeBtn").Find("Grade").gameObject + "");

            Sprite t_gradeSpr = Resources.Load<Sprite>("Grade/Grade_pass_S");

            this.transform.Find("GradeBtn").Find("Grade").gameObject.GetComponent<Image>().sprite = t_gradeSpr;
            this.transform.Find("GradeBtn").Find("Grade").gameObject.SetActive(true);
        }

        public void SetDrawGrade(bool s_isScoreVw) {
            this.transform.Find("GradeBtn").gameObject.SetActive(s_isScoreVw);
        }

        public void SetEnabledStatus(bool s_isActive) {
        }

        /// <summary>
        /// Each non-BLANK block adds its sntnc text as is, with no separator. For example, blocks
        /// "I ", BLANK and " cats" give "I __ cats" before shortening.
        /// </summary>
        public void SetWordItemList(List<QstnObj> s_arrQstn, int s_shorten) {
            this.ClearItemAll();	// 기존 데이터 삭제

            for (int i = 0; i < s_arrQstn.Count; i++) {
                if (s_arrQstn[i].blkTp != QSTNBLOCK_TYPE.BLANK) {
                    this.sntnc.Append(s_arrQstn[i].sntnc);
                }
                else {
                    this.sntnc.Append("__");
                }
            }
            // s_shorten is passed to Util.StringUtil.Shorten unchanged.
            this.transform.Find("ActiveSntnc").GetComponent<Text>().text = Util.StringUtil.Shorten(this.sntnc.ToString(),  s_shorten);
        }

        public float GetItemHeight() {
            float t_h = 0f;
            // Reads the Text rect as laid out at the time of the call.
            t_h = this.activeSntnc.GetComponent<RectTransform>().rect.height;
            Debug.Log("CsSntncLftItm.GetItemHeight.0  t_h: " + t_h + "");
            return t_h;
        }

        /// <summary>
        /// Tints the dimBG child of ActiveBtn, while SetFrameColor tints its frame child.
        /// </summary>
        public void SetBGColor(UnityEngine.Color32 _color32) {
            this.transform.Find("ActiveBtn").Find("dimBG").GetComponent<Image>().color = _color32;
        }

        public void SetFrameColor(UnityEngine.Color32 _color32) {
            this.transform.Find("ActiveBtn").Find("frame").GetComponent<Image>().color = _color32;
        }
    }
}
