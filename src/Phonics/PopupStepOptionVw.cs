/*
 * Popup for choosing which steps play their sound, grouped by category. InitUI rebuilds the rows
 * from the category-step table: it clones the saved options from App.Inst.dataMgr into
 * dicStepSndOptn, creates one PopupStepOptionItm row per category and one toggle per step, and
 * routes every toggle change to OnClickStepItem through stepOptnEvent. Edits touch only the clone;
 * Save writes it back with PasteStepSoundOption, while Back and the dim area close without
 * writing. Both close paths send 0 through outterEvent and then destroy the rows, so InitUI has to
 * run again before the popup is next shown.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.EventSystems;
using Util;
using System;

namespace Phonics
{
    /// <summary>
    /// @brief  음성 스텝 단계별 설정 제어
    /// </summary>
    public class PopupStepOptionVw : ModePopBase
    {
        // 데이타 record 정보
        const string STEP_SOUND_OPTION_RECORD = "StepSoundOption";

        public GameObject stepPopup;
        public GameObject backButton;
        public GameObject saveButton;
        GameObject dimArea;

        /// <summary>
        /// Category rows created by InitUI; the list stays null until the first
        /// ClearCagegoryItemList call.
        /// </summary>
        List<GameObject> stepItmLst;

        //------------------------------------------------
        private UnityEvent<int, int, bool> stepOptnEvent;
        /// <summary>
        /// Working copy of the step options, keyed by GenerateKey(category, step); changes stay
        /// here until Save.
        /// </summary>
        Dictionary<string, bool> dicStepSndOptn;

        public override void OnCreate()
        {
            // dim
            dimArea = popupVw.transform.Find("Dim").gameObject;
            dimArea.GetComponent<Button>().onClick.AddListener(delegate
            {
                StartCoroutine(OnClickBackButton());
            });

            popupVw.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera; ;
            popupVw.GetComponent<Canvas>().worldCamera = Camera.main;

            // back 버튼 
            backButton = panelTransform.Find("head").transform.Find("BackBtn").gameObject;
            backButton.transform.localScale = Vector3.one;
            backButton.GetComponent<Button>().onClick.RemoveAllListeners();
            backButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(OnClickBackButton());
            });

            // 저장 버튼
            saveButton = panelTransform.Find("head").transform.Find("SaveBtn").gameObject;
            saveButton.GetComponent<Button>().onClick.RemoveAllListeners();
            saveButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(OnClickSaveButton());
            });

            // 제목 설정
            panelTransform.Find("head").transform.Find("Title").transform.Find("Label").transform.GetComponent<Text>().text = "음성 듣기 설정";

            // Shared by all rows created in InitUI, so every toggle reaches OnClickStepItem with
            // its category and step.
            stepOptnEvent = new UnityEvent<int, int, bool>();
            stepOptnEvent.AddListener(OnClickStepItem);

            Debug.Log("PopupStepOptionVw.OnCreate.end  isReady true");
            OnUpdateCategoryItems();

        }

        private void OnUpdateCategoryItems()
        {
        }

        //------------------------------------------------
        // UI초기화
        public void InitUI()
        {
            ClearCagegoryItemList();

            // Because this is a clone, toggling steps and then leaving by Back leaves the stored
            // options untouched.
            dicStepSndOptn = App.Inst.dataMgr.CloneStepSoundOption();


            GameObject t_ctgrGrpObj = panelTransform.Find("pop").Find("ctgrs").gameObject;

            Dictionary<string, CtgrStepData> t_dicTbl = App.Inst.tableMgr.Find<CtgrStepDataTable>().GetData();
            // Rows are built in the enumeration order of this key list.
            List<string> t_lst = t_dicTbl.Select(KeyValuePair => KeyValuePair.Key).ToList();

            GameObject t_itmPrefeb = (GameObject)Resources.Load("prefeb/Popup/PopupStepOptionItm");
            GameObject t_obj = null;

            int t_crntCtgrNo = -1;

            for (int k = 0; k < t_lst.Count; k++)
            {
                CtgrStepData t_ctgrStepData = new CtgrStepData();
                t_dicTbl.TryGetValue(t_lst[k], out t_ctgrStepData);

                // Entries of category 5 get no row and no toggle.
                if (t_ctgrStepData.GetCategoryNo() == 5)
                {
                    continue;
                }

                // A new row starts whenever the category differs from the previous entry, so rows
                // group correctly only when entries of one category are adjacent. Categories in
                // the order 1,1,2,1 give three rows, and the last one holds a single step of
                // category 1.
                if (t_obj == null || t_crntCtgrNo != t_ctgrStepData.GetCategoryNo())
                {
                    t_crntCtgrNo = t_ctgrStepData.GetCategoryNo();
                    t_obj = UnityEngine.Object.Instantiate<GameObject>(t_itmPrefeb);
                    t_obj.transform.SetParent(t_ctgrGrpObj.transform, false);
                    t_obj.GetComponent<PopupStepOptionItm>().Create();
                    t_obj.GetComponent<PopupStepOptionItm>().SetListener(stepOptnEvent);
                    t_obj.GetComponent<PopupStepOptionItm>().SetCategoryNo(t_ctgrStepData.GetCategoryNo());
                    stepItmLst.Add(t_obj);
                }


                string t_key = "";
                bool t_isTrue = true;
                bool t_isStatic = false;

                t_key = App.Inst.dataMgr.GenerateKey(t_crntCtgrNo, t_ctgrStepData.GetStepNo());
                // Static steps take precedence: they show the marker and keep t_isTrue at its
                // default of true, ignoring any stored value.
                if (DataMgr.IsExistInStaticStepOption(t_key))
                {
                    t_isStatic = true;
                }
                else if (dicStepSndOptn.ContainsKey(t_key))
                {
                    // A step with no stored entry also defaults to on.
                    dicStepSndOptn.TryGetValue(t_key, out t_isTrue);
                }

                Debug.Log("PopupStepOptionVw.InitUI.1.for.1  t_key: " + t_key + "  isTrue: " + t_isTrue.ToString() + "  t_isStatic: " + t_isStatic.ToString());

                t_obj.GetComponent<PopupStepOptionItm>().AddStep(t_ctgrStepData.GetStepNo(), t_isTrue, t_isStatic);
            }
        }


        // GO 던지기
        private void ClearCagegoryItemList()
        {
            if (stepItmLst != null)
            {
                // Each row first clears its own step items and listeners through Delete, and is
                // then destroyed.
                for (int k = stepItmLst.Count - 1; k >= 0; k--)
                {
                    Debug.Log("PopupStepOptionVw.ClearCagegoryItemList.for" + "  m: " + k.ToString());
                    stepItmLst[k].transform.GetComponent<PopupStepOptionItm>().Delete();
                    GameObject.Destroy(stepItmLst[k]);
                }
            }
            // Always leaves an empty list, which also sets up the list on first use.
            stepItmLst = new List<GameObject>();
        }


        //------------------------------------------------ 
        // 2. 화면 갱신
        public override void DrawPopup()
        {
            base.DrawPopup();
        }

        //---------------------------------------------------------------------
        IEnumerator OnClickBackButton()
        {
            Debug.Log("PopupStepOptionVw.StepPopupBackButton.0  outterEvent: " + outterEvent?.ToString());
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            yield return StartCoroutine(MotionEffect.MotionEffect_1(backButton, 1, 0.1f, 1.0f));

            // 팝업 비활성화 처리...
            if (outterEvent != null)
            {
                Debug.Log("PopupStepOptionVw.StepPopupBackButton.1");
                outterEvent.Invoke(0);
            }

            // Rows are destroyed after the close event; dicStepSndOptn is left as it is and is
            // replaced by the next InitUI.
            ClearCagegoryItemList();
        }

        IEnumerator OnClickSaveButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            yield return StartCoroutine(MotionEffect.MotionEffect_1(saveButton, 1, 0.1f, 1.0f));

            // Commits the whole working copy, including keys that OnClickStepItem added for steps
            // that had no stored value.
            App.Inst.dataMgr.PasteStepSoundOption(dicStepSndOptn);

            // 팝업 비활성화 처리...
            if (outterEvent != null)
            {
                Debug.Log("PopupStepOptionVw.StepPopupSaveButton.1");
                outterEvent.Invoke(0);
            }

            ClearCagegoryItemList();
        }

        private void OnClickStepItem(int s_ctgrNo, int s_stepNo, bool s_flag)
        {
            Debug.Log("PopupStepOptionVw.OnClickStepItem.1   s_ctgrNo: " + s_ctgrNo.ToString() + "  s_stepNo: " + s_stepNo.ToString() + "  s_flag: " + s_flag.ToString());

            string t_key = App.Inst.dataMgr.GenerateKey(s_ctgrNo, s_stepNo);
            // Inserts or overwrites, so the first toggle of a step with no stored value adds its
            // key.
            if (dicStepSndOptn.ContainsKey(t_key))
            {
                dicStepSndOptn[t_key] = s_flag;
            }
            else
            {
                dicStepSndOptn.Add(t_key, s_flag);
            }
        }
    }
}
