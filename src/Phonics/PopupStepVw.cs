/*
 * Shows a popup for choosing a step within one unit, lesson and category. InitUI sets the back
 * listener, colors the panel from the category's color set, loads the book cover from local
 * storage and sets the title. It then destroys the previous items and creates one prefab item for
 * each step the table enables. Steps with quiz content become clickable and show the grade and
 * remaining work taken from the study log; other steps are disabled and dimmed. A chosen step
 * number is reported through outterEvent, and the back button or dim area reports 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// 스텝 선택 팝업.
    /// </summary>

    public class PopupStepVw : ModePopBase
    {

        /// <summary>
        /// Holds the items built by the last InitUI and owns them: ClearStepItemList destroys them.
        /// The list is null until InitUI first runs, and DrawPopup iterates it, so InitUI must come
        /// first.
        /// </summary>
        private List<GameObject> arrStepItm = null;

        public GameObject stepPopup = null;
        public GameObject backButton = null;
        /// <summary>
        /// A full-screen Dim button that acts as a second back control.
        /// </summary>
        private GameObject dimArea = null;

        void Awake()
        {
            Debug.Log("PopupStepVw.Awake.0.0.0   popupVw: " + popupVw);
        }




        public override void OnCreate()
        {
            // The dim listener is added once here. CreateStepPopUp does not remove it, because it
            // only clears the back button's listeners.
            dimArea = popupVw.transform.Find("Dim").gameObject;

            dimArea.GetComponent<Button>().onClick.AddListener(() => {
                StartCoroutine(StepPopupBackButton());
            });

            Debug.Log("PopupStepVw.OnCreate.end  isReady true");
        }



        /// <summary>
        /// 팝업 뷰 UI 설정.
        /// </summary>
        /// <param name="s_unitNo"></param>
        /// <param name="s_lssnNo"></param>
        /// <param name="s_ctgr"></param>
        public void InitUI(int s_unitNo, int s_lssnNo, Category s_ctgr)
        {
            Debug.Log("PopupStepVw.ShowStepPopup.0   crntCtgr.arrCntt.Count: " + s_ctgr.arrCntt.Count + "  s_lssnNo: " + s_lssnNo);
            // The category's main color and first sub color are used for the panel, the header
            // buttons and every step item.
            CtgrClr t_ctgrInfo = CtgrClrMngr.GetCatagoryColor(s_ctgr.ctgrNo);


            // 스텝 팝업 초기화.
            CreateStepPopUp();


            //팝업 창 색상 지정.

            panelTransform.Find("bg").GetComponent<Image>().color = t_ctgrInfo.mainColor;

            panelTransform.Find("head").Find("Back").Find("bg").GetComponent<Image>().color = t_ctgrInfo.subColor1;
            panelTransform.Find("head").Find("Question").Find("bg").GetComponent<Image>().color = t_ctgrInfo.subColor1;

            Debug.Log("PopupStepVw.InitUI.1   s_lssnNo: " + s_lssnNo + "  ctgrNo: " + s_ctgr.ctgrNo);
            // Looks up the category name for the title. For example, unit 2, lesson 3 gives "U2 -
            // L3.  " followed by that name.
            CtgrInfoData t_ctgrInfoData = App.Inst.tableMgr.Find<CtgrInfoDataTable>().Find(s_ctgr.ctgrNo);

            //책 
            panelTransform.Find("head").Find("BookInfo_bg").Find("BookOutline_mask").Find("BookImage").GetComponent<Image>().sprite = LoadTitleFromExternal();    
             

            panelTransform.Find("head").Find("title").Find("Text").transform.GetComponent<Text>().text = "U" + s_unitNo + " - L" + s_lssnNo + ".  " + t_ctgrInfoData.ctgrName;


            // Items from the previous call are destroyed before new ones are built, so calling
            // InitUI again does not stack old rows.
            ClearStepItemList();

            GameObject stepContainer = panelTransform.Find("pop").Find("Steps").gameObject;
            int t_curStepNo = 0;


            for (int i = 0; i < s_ctgr.arrCntt.Count; ++i)
            {

                // A step the table does not enable gets no item at all, so the popup can show
                // fewer rows than there are contents.
                if (App.Inst.tableMgr.Find<CtgrStepDataTable>().IsEnabledStepNo(s_ctgr.ctgrNo, s_ctgr.arrCntt[i].stepNo))
                {
                    t_curStepNo = s_ctgr.arrCntt[i].stepNo;


                    // The prefab is loaded for each enabled step. The new item is parented under
                    // Steps and reset to scale 1 at the local origin.
                    GameObject stepItem = (GameObject)Resources.Load("prefeb/Popup/PopupStepVwItm");

                    GameObject stepBtn = Instantiate(stepItem);
                    stepBtn.transform.SetParent(stepContainer.transform);
                    SetObjPosition(stepBtn);


                    stepBtn.GetComponent<PopupStepVwItm>().bg.color = t_ctgrInfo.subColor1;
                    stepBtn.GetComponent<PopupStepVwItm>().label.text = "Step " + t_curStepNo;


                    // Only content with at least one quiz gets a click handler and grade
                    // information. The rest are made non-interactive below.
                    if (s_ctgr.arrCntt[i].qz_cnt > 0)
                    {
                        // The step number is copied into a local inside the loop so each click
                        // handler captures its own value. Capturing i instead would make every
                        // handler read the index the loop ended on.
                        int tempStep = s_ctgr.arrCntt[i].stepNo;
                        stepBtn.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            StartCoroutine(OnClickStepItem(tempStep, stepBtn));
                                                       
                        });


                        // 학습 내역 탐색.
                        StudyInfo crntStdCnttData = App.Inst.dataMgr.studyWorkMngr.GetStudyWorkInfo(App.Inst.dataMgr.crntStdWorkTp, App.Inst.dataMgr.crntDueDate, App.Inst.dataMgr.crntBookSeq, s_unitNo, s_lssnNo, s_ctgr.ctgrNo, s_ctgr.arrCntt[i].stepNo, 1);
                        // Takes the log for the current work type from this step's study record.
                        // Its score and time feed the grade display.
                        CnttStudyLog crntStdLogData = crntStdCnttData.GetStudyLogOfWorkType(App.Inst.dataMgr.crntStdWorkTp);
                        CtgrStepData t_ctgrStepData = App.Inst.tableMgr.Find<CtgrStepDataTable>().Find(s_ctgr.ctgrNo, s_ctgr.arrCntt[i].stepNo, 1);

                        int t_remainClssWorkCnt = 0;
                        int t_remainMssnWorkCnt = 0;
                        float t_avrScore        = 0.0f;
                        // These defaults are used when there is no log: score 0, timestamp "0" and
                        // both existence flags false.
                        string t_lateLogDatetime = "0";
                        bool t_isExistLog       = false;
                        bool t_isExistStdInfo   = false;

                        // Remaining class and mission counts are computed only when the work type
                        // is 1. Other work types keep 0 for both.
                        if (1 == App.Inst.dataMgr.crntStdWorkTp)
                        {
                            // 잔여 학습 수량 연산.
                            t_remainClssWorkCnt = App.Inst.dataMgr.studyWorkMngr.GetRemainClassWorkCount(App.Inst.dataMgr.crntDueDate, App.Inst.dataMgr.crntBookSeq, s_unitNo, s_lssnNo, s_ctgr.ctgrNo, s_ctgr.arrCntt[i].stepNo, 1);
                            t_remainMssnWorkCnt = App.Inst.dataMgr.studyWorkMngr.GetRemainMissionWorkCount(App.Inst.dataMgr.crntDueDate, App.Inst.dataMgr.crntBookSeq, s_unitNo, s_lssnNo, s_ctgr.ctgrNo, s_ctgr.arrCntt[i].stepNo, 1);
                        }

                        // A log sets both existence flags together, so this code never sets them
                        // to different values.
                        if (crntStdLogData != null)
                        {
                            t_isExistStdInfo = true;
                            t_isExistLog = true;


                            t_avrScore = crntStdLogData.logScore;
                            t_lateLogDatetime = crntStdLogData.logDatetime;

                        }



                        int t_gradeIdx = GradeInfo.GetGradeIdx(t_avrScore);
                        Debug.Log("PopupStepVw.InitUI.3  t_avrScore: " + t_avrScore + "  t_gradeIdx: " + t_gradeIdx + "  t_remainClssWorkCnt: " + t_remainClssWorkCnt + "  t_remainMssnWorkCnt: " + t_remainMssnWorkCnt
                            + "  t_lateLogDatetime: " + t_lateLogDatetime);
                        // Passes the item's grade group, the step's score type, the grade index,
                        // the flags, the remaining counts and the last log time to
                        // CsResultGradeUI, which draws the item's grade area.
                        stepBtn.transform.GetComponent<CsResultGradeUI>().InitUI(stepBtn.GetComponent<PopupStepVwItm>().gradeGrp, t_ctgrStepData.score_tp, t_gradeIdx, t_isExistStdInfo, t_isExistLog, t_remainClssWorkCnt, t_remainMssnWorkCnt, t_lateLogDatetime);
                    }
                    else
                    {
                        // Every CanvasRenderer under the item gets alpha 0.7. This replaces the
                        // existing alpha rather than scaling it.
                        stepBtn.GetComponent<Button>().interactable = false;

                        Component[] t_arrCmpnt = stepBtn.GetComponentsInChildren<CanvasRenderer>();
                        Debug.Log("PopupStepVw.ShowSTepPopup.1.for  t_arrCmpnt.Length: " + t_arrCmpnt.Length);
                        foreach (CanvasRenderer bg in t_arrCmpnt)
                        {
                            Color c = bg.GetColor();
                            c.a = 0.7f;
                            bg.SetColor(c);
                        }
                    }


                    // Items are added whether clickable or not, so ClearStepItemList destroys all
                    // of them.
                    arrStepItm.Add(stepBtn);


                    // The item is highlighted only when unit, lesson, category and step all match
                    // the current position in dataMgr.
                    if (s_unitNo == App.Inst.dataMgr.crntUnitNo && s_lssnNo == App.Inst.dataMgr.crntLssnNo && s_ctgr.ctgrNo == App.Inst.dataMgr.crntCtgrNo && s_ctgr.arrCntt[i].stepNo == App.Inst.dataMgr.crntStepNo)
                    {
                        stepBtn.GetComponent<PopupStepVwItm>().SetFocus(true);
                    }
                    else
                    {
                        stepBtn.GetComponent<PopupStepVwItm>().SetFocus(false);
                    }


                    stepBtn.GetComponent<PopupStepVwItm>().Show();
                }
            }
        }
        /// <summary>
        /// Builds the cover from "books/title/bk_&lt;textbook_no&gt;" under the local file path,
        /// using .jpg if that file exists and otherwise .png. A read of 250 bytes or fewer, or
        /// none, falls back to the "franchise/Logo_image" resource. LoadImage resizes the texture
        /// to the image, and the sprite covers the whole texture with its pivot at the bottom left.
        /// </summary>
        Sprite LoadTitleFromExternal()
        {
            BookData bookInfo = App.Inst.dataMgr.GetBookInfoBySeq(App.Inst.dataMgr.crntBookSeq);
            string folder_path = "books/title/";
            string image_name = "bk_" + bookInfo.textbook_no;
            byte[] fileData;
            Texture2D tex = new Texture2D(250, 300);
            string image_ext = ResourceSave.IsExist(CmdMngr.instance.GetLocalFilePath() + folder_path + image_name + ".jpg") ? ".jpg" : ".png";
            fileData = ResourceSave.ReadFileFromExternal(CmdMngr.instance.GetLocalFilePath() + folder_path + image_name + image_ext);

            if (fileData != null && fileData.Length > 250)
            {
                tex.LoadImage(fileData);
            }
            else
            {
                folder_path = "franchise/Logo_image";
                tex = Resources.Load(folder_path, typeof(Texture2D)) as Texture2D;
                
            }
            return Sprite.Create(tex, new Rect(Vector2.zero, new Vector2(tex.width, tex.height)), Vector2.zero);
        }

        /// <summary>
        /// Goes through the list in reverse, removing click listeners before destroying each item.
        /// Destroy is deferred to the end of the frame, so the old items still exist until then. A
        /// fresh list always replaces the old one.
        /// </summary>
        private void ClearStepItemList()
        {
            if (this.arrStepItm != null)
            {
                for (int i = arrStepItm.Count - 1; i >= 0; --i)
                {

                    // 이벤트 리스너 초기화.
                    arrStepItm[i].GetComponent<Button>().onClick.RemoveAllListeners();

                    // 게임 오브젝트 초기화.
                    Destroy(arrStepItm[i]);
                }
            }
            this.arrStepItm = new List<GameObject>();
        }


        // 상속받은 클래스에서 오버라이드하기.
        public override void DrawPopup()
        {
            // Base drawing runs first, then every current item's Show is called again.
            base.DrawPopup();

            for (int i = 0; i < arrStepItm.Count; ++i)
            {
                arrStepItm[i].GetComponent<PopupStepVwItm>().Show();
            }
        }


        private void CreateStepPopUp()
        {
            // This renders the canvas through Camera.main, as in the result popup.
            popupVw.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            popupVw.GetComponent<Canvas>().worldCamera = Camera.main;



            backButton = panelTransform.Find("head").Find("Back").gameObject;
            backButton.transform.localScale = Vector3.one;

            // Listeners are cleared before one is added, so repeated InitUI calls leave the back
            // button with a single handler.
            backButton.GetComponent<Button>().onClick.RemoveAllListeners();
            backButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(StepPopupBackButton());
            });


        }

        /// <summary>
        /// Plays the touch sound, animates the back button (even when the dim area was tapped) and
        /// reports 0. It then removes the back button's listeners, so further taps do nothing until
        /// the next InitUI; the dim listener stays.
        /// </summary>
        IEnumerator StepPopupBackButton()
        {
            Debug.Log("PopupStepVw.StepPopupBackButton.0  outterEvent: " + outterEvent);
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1.0f);

            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(backButton, 1, 0.1f, 1f));

            if (outterEvent != null)
            {
                Debug.Log("PopupStepVw.StepPopupBackButton.1");
                outterEvent.Invoke(0);
            }
            backButton.GetComponent<Button>().onClick.RemoveAllListeners();
        }

        private void SetPopBackgroundSprite(string backgroundImg, string roundImg)
        {
            panelTransform.transform.Find("bg").GetComponent<Image>().sprite = Resources.Load<Sprite>(backgroundImg);
            panelTransform.Find("head").transform.Find("Back").GetComponent<Image>().sprite = Resources.Load<Sprite>(roundImg);
            panelTransform.Find("head").transform.Find("Question").GetComponent<Image>().sprite = Resources.Load<Sprite>(roundImg);
        }

        /// <summary>
        /// Resets the item to unit scale at its parent's origin.
        /// </summary>
        private void SetObjPosition(GameObject _obj)
        {
            _obj.transform.localScale = new Vector3(1f, 1f, 1f);
            _obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        }

        /// <summary>
        /// Same reset as above, but it places the item at the given local position.
        /// </summary>
        private void SetObjPosition(GameObject _obj, Vector3 s_vctr)
        {
            _obj.transform.localScale = new Vector3(1f, 1f, 1f);
            _obj.transform.localPosition = s_vctr;
        }



        /// <summary>
        /// 스텝 선택.
        /// </summary>
        /// <param name="s_stepNo"></param>
        /// <returns></returns>
        IEnumerator OnClickStepItem(int s_stepNo, GameObject s_itm)
        {
            // Plays the touch sound and waits for the tapped item's press motion before reporting
            // the step number captured when the item was built.
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1.0f);

            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(s_itm.gameObject, 1, 0.1f, 1f));

            Debug.Log("PopupStepVw.OnClickStepItem.1   s_stepNo: " + s_stepNo);
            if (outterEvent != null)
                outterEvent.Invoke(s_stepNo);
        }
    }
}
