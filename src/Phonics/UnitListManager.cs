/*
 * Builds and runs a scrollable study map for the current book. Start requests the book's unit
 * list. When INIT_MYBOOK_UNITLIST_DONE arrives, OnStart draws a unit header for each unit and a
 * lesson row for each lesson, with category buttons and a mole-game button inside each row, and
 * records them in arrCtgrItmInfo, arrReplaygameInfo and arrAllLssnItm. UpdateWorkInfo reads those
 * lists and the stored study logs to colour, grade and wire each category button, and it runs
 * again when the work type changes or a book-completion event arrives. A category click stores the
 * target in the next* fields, picks a step through a popup or directly, and MoveTargetStep writes
 * the target into the shared data manager before changing scene; if the book is not loaded yet, a
 * download command is sent first and the move waits for INIT_MYBOOK_DSC_DONE. The scroll buttons
 * and the automatic focus each turn content offsets into a ScrollRect normalized position, and
 * MoveToScroll eases toward that position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.IO;
using Util;
using RestSharp;
using NLog;
using Newtonsoft.Json;

namespace Phonics
{
    /// <summary>
    /// UnitListTyp매니저클래스.
    /// 
    /// 수업학습- 지정학습/자율학습형에 사용됩니다.
    /// </summary>
    public class UnitListManager : MonoBehaviour, ICstmEventDispatcher
    {
        /// <summary>
        /// 스크롤시 이동위치 계산에 필요한 전체리스트 init
        /// <s_idx, 각 레슨아이템클래스 인스턴스 > 
        /// </summary>
        protected List<GameObject> arrAllLssnItm;

        /// <summary>
        ///  UnitListTyp 프리팹
        /// </summary>
        public GameObject unitPrf;

        /// <summary>
        /// 레슨UnitListTyp 프리팹
        /// </summary>
        public GameObject lessonPrf;
        /// <summary>
        /// 동영상UnitListTyp 프리팹
        /// </summary>
        public GameObject vodPrf;
        /// <summary>
        /// 단어UnitListTyp 프리팹
        /// </summary>
        public GameObject wPrf;
        /// <summary>
        /// 발음UnitListTyp 프리팹
        /// </summary>
        public GameObject pPrf;
        /// <summary>
        /// 읽기(단어,문장)UnitListTyp 프리팹
        /// </summary>
        public GameObject rPrf;
        /// <summary>
        /// 문제UnitListTyp 프리팹
        /// </summary>
        public GameObject cPrf;
        /// <summary>
        /// 학습미판단 미친 두더지 게임 prefab
        /// </summary>
        public GameObject molePrf;

        //수업학습정렬최상위UI
        /// <summary>
        /// 메인캔버스 오브젝트
        /// </summary>
        public GameObject mainCanvas;
        /// <summary>
        /// 리스트컨텐츠 오브젝트
        /// </summary>
        public GameObject content;
        /// <summary>
        /// 완료예정일
        /// </summary>
        public Text dueDateTxt;
        /// <summary>
        /// 유저명
        /// </summary>
        public Text userNmTxt;
        /// <summary>
        /// 책메달Prf
        /// </summary>
        public GameObject bookMedalPrf;

        /// <summary>
        /// 스크롤 이동 코루틴
        /// </summary>
        private IEnumerator coroutScroll;
        /// <summary>
        /// 임시 스텝 팝업
        /// </summary>
        private GameObject tempPop;
        /// <summary>
        /// 스크롤 UI 준비 코루틴
        /// </summary>
        private IEnumerator coroutineScrollUIReady;
        /// <summary>
        /// 이동할 유닛no
        /// </summary>
        private int nextUnitNo;
        /// <summary>
        /// 이동할 레슨no
        /// </summary>
        private int nextLssnNo;
        /// <summary>
        /// 이동할 카테고리no
        /// </summary>
        private int nextCtgrNo;
        /// <summary>
        /// 이동할 스텝no
        /// </summary>
        private int nextStepNo;
        /// <summary>
        /// 카테고리 아이템 정보 리스트
        /// </summary>
        private List<CtgrItmInfo> arrCtgrItmInfo;
        /// <summary>
        /// 미친 두더지 게임 아이템 정보 리스트
        /// </summary>
        private List<ReplaygameItmInfo> arrReplaygameInfo;
        /// <summary>
        /// 다운로드 진행중 여부
        /// </summary>
        private bool isOnDownload;
        /// <summary>
        /// 책 표지 이미지
        /// </summary>
        private Image bookImage;
        /// <summary>
        /// 책 이름
        /// </summary>
        private Text bookNameField;
        /// <summary>
        /// 책 번호
        /// </summary>
        private Text bookNoField;
        /// <summary>
        /// 책메달 그룹
        /// </summary>
        private GameObject bookMedalGrp;




        // Use this for initialization
        void Awake()
        {
            //Screen 16 : 9 Swap lobby sprites
            Util.ChangeCanvasOption.ChangeScreenMatch();
            // GameObject.Find only returns an active object with this exact name, so tempPop is
            // null when the popup is inactive or absent.
            tempPop = GameObject.Find("Temp_Pop_StepVw");

            // At present this only writes a log line, so calling it during Awake has no visible
            // effect.
            tempCloseVodPopup();

            // InitUI receives the sheet's BtnGrp, a count of 2 and OnClickWorktypeButton as the
            // selection handler, so sheet indices 0 and 1 later map back to work types 1 and 3.
            GameObject _workTypeSheetUI = mainCanvas.transform.Find("Body").Find("WorkTpSheetUI").gameObject;
            _workTypeSheetUI.GetComponent<CsSheetUI>().InitUI(_workTypeSheetUI.transform.Find("BtnGrp").gameObject, 2, OnClickWorktypeButton);
            // Preselects the tab that matches the stored work type: type 1 selects index 0, and
            // type 3 or any other value selects index 1.
            switch (App.Inst.dataMgr.crntStdWorkTp)
            {
                case 1: //지정학습
                    _workTypeSheetUI.GetComponent<CsSheetUI>().OnSelectSheet(0);
                    break;
                case 3: //자율학습
                default:
                    _workTypeSheetUI.GetComponent<CsSheetUI>().OnSelectSheet(1);
                    break;
            }
            // The sheet is hidden straight after the preselection, so the work type stays as
            // stored unless other code shows the sheet again.
            _workTypeSheetUI.SetActive(false);

            // Every header button starts its action as a coroutine, so the press animation inside
            // the action plays before the scene change or the scroll happens.
            mainCanvas.transform.Find("Body").Find("MenuBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(OnClickMenuButton());
            });
            mainCanvas.transform.Find("Body").Find("UpBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(MainBoardScrollUp());
            });
            mainCanvas.transform.Find("Body").Find("DownBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(MainBoardScrollDown());
            });
            // These references are cached once for OnStart and UpdateWorkInfo. Each lookup needs
            // the exact Body/BookInfo_bg hierarchy, because a missing child makes Find return null
            // and the next member access throws.
            bookImage = mainCanvas.transform.Find("Body").transform.Find("BookInfo_bg").transform.Find("BookOutline_mask").transform.Find("BookImage").GetComponent<Image>();
            bookNameField = mainCanvas.transform.Find("Body").transform.Find("BookInfo_bg").transform.Find("Book_Name").GetComponent<Text>();
            bookNoField = mainCanvas.transform.Find("Body").transform.Find("BookInfo_bg").transform.Find("Book_No").GetComponent<Text>();
            bookMedalGrp = mainCanvas.transform.Find("Body").transform.Find("BookInfo_bg").transform.Find("MedalGrp").gameObject;

            //테스트용 - 최종단계 문제 100% 달성시 강제 책달성 해제 버튼
            mainCanvas.transform.Find("Body").transform.Find("TestButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                // This button sends the book-completion command through
                // ForTest_OnClickBookStudyCompleteButton. When REGIST_BOOKSTUDY_COMPLETE_DONE is
                // dispatched later, the medal row is redrawn.
                StartCoroutine(ForTest_OnClickBookStudyCompleteButton());
            });
        }
        /// <summary>
        /// UiTest 
        /// </summary>
        /// <returns>The go back lobby.</returns>
        public IEnumerator OnClickMenuButton()
        {
            // Waits for MenuBtn's press animation to finish, then plays the touch sound and
            // returns to the lobby scene.
            yield return StartCoroutine(MotionEffect.MotionEffect_1(mainCanvas.transform.Find("Body").Find("MenuBtn").gameObject, 1, 0.1f, 1));
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1);
            SceneManagers.instance.BackToLobby();
        }
        // Use this for initialization
        void Start()
        {
            // Only sends the request; nothing is drawn here. The list is built in OnStart when
            // INIT_MYBOOK_UNITLIST_DONE is dispatched. Unity calls OnEnable before Start, so that
            // listener is already registered when this request goes out.
            CmdMngr.instance.RequestUnitListOfBook(App.Inst.dataMgr.crntBookSeq);
        }
        /// <summary>
        /// 리스팅되어있던 모든 유닛리스트 삭제
        /// </summary>
        void ClearUnitListItemAll()
        {
            // Destroys the buttons made by the previous build. Entries whose ctgrItm is null never
            // got a button and are skipped. Unity's Destroy takes effect at the end of the frame.
            if (arrCtgrItmInfo != null)
            {
                for (int i = 0; i < arrCtgrItmInfo.Count; i++)
                {
                    if (arrCtgrItmInfo[i].ctgrItm != null)
                    {
                        Destroy(arrCtgrItmInfo[i].ctgrItm);
                    }
                }
            }
            // Both lists are replaced only after their objects are destroyed, so a repeated
            // OnStart starts with empty bookkeeping and never touches stale entries.
            arrCtgrItmInfo = new List<CtgrItmInfo>();
            if (arrReplaygameInfo != null)
            {
                for (int i = 0; i < arrReplaygameInfo.Count; i++)
                {
                    if (arrReplaygameInfo[i].itm != null)
                    {
                        Destroy(arrReplaygameInfo[i].itm);
                    }
                }
            }
            arrReplaygameInfo = new List<ReplaygameItmInfo>();
        }
        /// <summary>
        /// 버튼 리스트 자동생성
        /// </summary>
        void OnStart()
        {
            UnityEngine.Debug.Log("UnitListManager.OnStart.0  crntBookSeq: " + App.Inst.dataMgr.crntBookSeq);
            // All header text and every row below come from this one BookData record for
            // crntBookSeq.
            var tBookData = App.Inst.tableMgr.Find<BookDataTable>().Find(App.Inst.dataMgr.crntBookSeq);
            bookImage.sprite = LoadTitleFromExternal();
            bookNameField.text = tBookData.book_name;
            // The number label shows "No." followed by bookSeq. The due date is formatted by
            // DateUtil in its mode 1.
            bookNoField.text = "No." + tBookData.bookSeq;
            dueDateTxt.text = DateUtil.GetDisplayYYYYMMDD(App.Inst.dataMgr.crntDueDate, 1);
            userNmTxt.text = App.Inst.dataMgr.userInfo.userName;

            // Layout coordinates are local to content, and y decreases down the list. The first
            // unit header sits at (80, -80). Each header moves posY down 120, each lesson row
            // moves it down 180, and lesson rows are indented 50 to the right of the headers.
            int unitNo = 0, lssnNo = 0, ctgrNo = 0;
            GameObject unitObj, lssnObj;
            float posY = 0f;
            // lssnCount counts the lessons drawn before the stored current unit and lesson. It
            // chooses the row that is scrolled into view at the end.
            int lssnCount = 0;
            float draw_Unit_height = 120f;
            float draw_Lss_height = 180f;
            Vector2 draw_start_unitPos = new Vector2(80, -80);

            ClearUnitListItemAll();
            // Rebuilt in drawing order, so index n is the n-th lesson row of the whole book,
            // counted across units. MainBoardScrollTo relies on exactly this order.
            arrAllLssnItm = new List<GameObject>();

            UnityEngine.Debug.Log("UnitListManager.OnStart.0   DataMgrinstance.crntUnitNo: " + App.Inst.dataMgr.crntUnitNo + "  DataMgrinstance.crntLssnNo: " + App.Inst.dataMgr.crntLssnNo);
            posY = draw_start_unitPos.y;

            for (int i = 0; i < tBookData.arrUnit.Count; i++)
            {
                unitNo = tBookData.arrUnit[i].no;
                unitObj = (GameObject)Instantiate(unitPrf);
                unitObj.transform.SetParent(content.transform);
                // The header label shows "Unit " followed by the unit's no value, not its position
                // in arrUnit.
                unitObj.transform.Find("UnitImage").transform.Find("UnitText").transform.GetComponent<Text>().text = "Unit " + tBookData.arrUnit[i].no;

                string[] unitTitlearr = null;
                // unitLabel holds several titles joined by "__". Part 0 is the unit title and part
                // j+1 is the title of the j-th lesson. For example "A__B__C" gives unit "A" and
                // lessons "B" and "C", and a third lesson gets no title. A null or empty label
                // leaves the array null.
                if (!string.IsNullOrEmpty(tBookData.arrUnit[i].unitLabel))
                {
                    unitTitlearr = tBookData.arrUnit[i].unitLabel.Split(new string[] { "__" }, StringSplitOptions.None);
                }

                unitObj.transform.Find("Title").transform.GetComponent<Text>().text = unitTitlearr == null ? "" : unitTitlearr[0];
                Vector2 tempVc = new Vector2(draw_start_unitPos.x, posY);
                SetObjPosition(unitObj, tempVc);
                // posY moves down after the header is placed, so the first lesson row begins one
                // header height lower.
                posY += draw_Unit_height * -1;

                for (int j = 0; j < tBookData.arrUnit[i].arrLssn.Count; j++)
                {
                    lssnNo = tBookData.arrUnit[i].arrLssn[j].no;
                    lssnObj = (GameObject)Instantiate(lessonPrf);
                    lssnObj.transform.SetParent(content.transform);
                    lssnObj.transform.Find("LessonUnit").transform.Find("LessonText").transform.GetComponent<Text>().text = "Lesson " + tBookData.arrUnit[i].arrLssn[j].no;

                    UnityEngine.Debug.Log("UnitListManager.Start.0.1.1   m: " + i + "  n: " + j + "  unitReplay: " + tBookData.arrUnit[i].unitReplay + "  lessonReplay: " + tBookData.arrUnit[i].arrLssn[j].lessonReplay);
                    tempVc = new Vector2(draw_start_unitPos.x + 50, posY);
                    SetObjPosition(lssnObj, tempVc);
                    // The row is added before its category buttons are built, so arrAllLssnItm
                    // follows the order of the lesson rows.
                    arrAllLssnItm.Add(lssnObj);

                    posY += draw_Lss_height * -1;
                    // A lesson counts as earlier if its unit is lower, or if the unit is the same
                    // and the lesson number is lower. Example: current unit 2, lesson 1, in a book
                    // with units 1 and 2 of two lessons each. Only unit 1's two lessons count, so
                    // lssnCount ends at 2.
                    if (unitNo < App.Inst.dataMgr.crntUnitNo || (unitNo == App.Inst.dataMgr.crntUnitNo && lssnNo < App.Inst.dataMgr.crntLssnNo))
                    {
                        lssnCount++;
                    }

                    for (int k = 0; k < tBookData.arrUnit[i].arrLssn[j].arrCtgr.Count; k++)
                    {
                        ctgrNo = tBookData.arrUnit[i].arrLssn[j].arrCtgr[k].ctgrNo;

                        int tctgrQzCount = 0;

                        //컨텐츠 카테고리이미지, 클릭시 컨텐츠시작 정보 세팅
                        CtgrItmInfo tCtgrItmInfo = new CtgrItmInfo();
                        // Every category gets an info entry, even one without a button. Its
                        // ctgrItm then stays null, and UpdateWorkInfo skips it when drawing but
                        // still gathers its data.
                        tCtgrItmInfo.unitNo = unitNo;
                        tCtgrItmInfo.lssnNo = lssnNo;
                        tCtgrItmInfo.ctgrNo = ctgrNo;
                        tCtgrItmInfo.arrCntt = tBookData.arrUnit[i].arrLssn[j].arrCtgr[k].arrCntt;
                        arrCtgrItmInfo.Add(tCtgrItmInfo);

                        // Counts the contents that have at least one row in CtgrStepDataTable for
                        // this category and step and a qz_cnt above zero. A button is drawn only
                        // if one or more such contents exist. UpdateWorkInfo repeats the same test
                        // for tStudyTartCcont.
                        tctgrQzCount = 0;
                        for (int u = 0; u < tBookData.arrUnit[i].arrLssn[j].arrCtgr[k].arrCntt.Count; u++)
                        {
                            var tCtgrStepDataList = App.Inst.tableMgr.Find<CtgrStepDataTable>().FindList(tBookData.arrUnit[i].arrLssn[j].arrCtgr[k].ctgrNo, tBookData.arrUnit[i].arrLssn[j].arrCtgr[k].arrCntt[u].stepNo);

                            if (tCtgrStepDataList.Count > 0 && tBookData.arrUnit[i].arrLssn[j].arrCtgr[k].arrCntt[u].qz_cnt > 0)
                            {
                                tctgrQzCount++;
                            }
                        }
                        if (tctgrQzCount > 0)
                        {
                            GameObject category = null;
                            // Each category number from 1 to 5 has its own prefab, and the new
                            // button is parented directly under the current lesson row.
                            switch (tBookData.arrUnit[i].arrLssn[j].arrCtgr[k].ctgrNo)
                            {
                                case 3: //문제
                                    category = (GameObject)Instantiate(cPrf);
                                    category.transform.SetParent(lssnObj.transform);
                                    break;
                                case 2: //발음
                                    category = (GameObject)Instantiate(pPrf);
                                    category.transform.SetParent(lssnObj.transform);
                                    break;
                                case 4: //읽기
                                    category = (GameObject)Instantiate(rPrf);
                                    category.transform.SetParent(lssnObj.transform);
                                    break;
                                case 1: //단어
                                    category = (GameObject)Instantiate(wPrf);
                                    category.transform.SetParent(lssnObj.transform);
                                    break;
                                case 5: // 영상
                                    category = (GameObject)Instantiate(vodPrf);
                                    category.transform.SetParent(lssnObj.transform);
                                    break;
                            }
                            // Transform.SetParent keeps world position and scale by default, so
                            // the button is reset to unit scale at the row's local origin after
                            // reparenting.
                            SetObjPosition(category);
                            tCtgrItmInfo.ctgrItm = category;
                            // 현재 카테고리 표시
                            int currUnitNo = tBookData.arrUnit[i].no;
                            int currLssnNo = tBookData.arrUnit[i].arrLssn[j].no;
                            int currCtgrNo = tBookData.arrUnit[i].arrLssn[j].arrCtgr[k].ctgrNo;
                            // Only the category that matches the stored current unit, lesson and
                            // category gets its outline image switched on.
                            if (currUnitNo == App.Inst.dataMgr.crntUnitNo && currLssnNo == App.Inst.dataMgr.crntLssnNo && currCtgrNo == App.Inst.dataMgr.crntCtgrNo)
                            {
                                category.transform.Find("Outline_Category").GetComponent<Image>().enabled = true;
                            }
                        }
                    }

                    // unitNo and lssnNo are declared outside the loops and reassigned on every
                    // pass. A lambda captures the variable, not its value, so it would read the
                    // last lesson drawn. These per-iteration copies tie each button to its own
                    // lesson.
                    int tempunitNo = unitNo;
                    int tempLssnNo = lssnNo;
                    //미친 두더지 게임 적용
                    GameObject replaygame = (GameObject)Instantiate(molePrf);
                    replaygame.transform.SetParent(lssnObj.transform);
                    SetObjPosition(replaygame);
                    // Listeners are cleared first, so the new button ends up with exactly one
                    // click handler.
                    replaygame.GetComponent<Button>().onClick.RemoveAllListeners();
                    replaygame.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        StartCoroutine(ShowMoleGamePopup(true, tempunitNo, tempLssnNo, replaygame));
                    });

                    // The entry is recorded so that ClearUnitListItemAll can destroy this button
                    // on the next rebuild.
                    ReplaygameItmInfo tReplaygameItmInfo = new ReplaygameItmInfo();
                    tReplaygameItmInfo.unitNo = tempunitNo;
                    tReplaygameItmInfo.lssnNo = tempLssnNo;
                    tReplaygameItmInfo.itm = replaygame;
                    arrReplaygameInfo.Add(tReplaygameItmInfo);

                    //lesson title 표시
                    Transform _lssnTitle = lssnObj.transform.Find("Title").transform;
                    // In Unity UI, later siblings draw on top, so moving the title last keeps it
                    // above the category and mole buttons added earlier.
                    _lssnTitle.SetAsLastSibling();
                    // When unitLabel was empty, unitTitlearr is null and indexing it throws. The
                    // catch turns that case, like any lesson beyond the available parts, into an
                    // empty title.
                    try
                    {
                        _lssnTitle.GetComponent<Text>().text = (j + 1) < unitTitlearr.Length ? unitTitlearr[j + 1] : string.Empty;
                    }
                    catch
                    {
                        _lssnTitle.GetComponent<Text>().text = string.Empty;
                    }
                }
            }

            // The focus target is the lesson just before the current one, never below index 0.
            // Example: lssnCount 2 gives index 1. Content height is the drawn depth plus 100. One
            // unit with two lessons ends at posY -80-120-360 = -560, so the height is 660.
            int adjustLssnCount = Mathf.Max(0, lssnCount - 1);
            coroutineScrollUIReady = ScrollUIReady(posY * -1 + 100, adjustLssnCount);
            StartCoroutine(coroutineScrollUIReady);

            // Runs at once, while ScrollUIReady goes on over later frames to set the content
            // height and scroll.
            UpdateWorkInfo();
        }
        /// <summary>
        /// API후 받은 Sprite는 Sprite.Free 해줄 필요가 없다...
        /// </summary>
        /// <returns>The title from external.</returns>
        private Sprite LoadTitleFromExternal()
        {
            // The cover is read from local storage under books/title/, with a file name built from
            // "bk_" and the book's textbook_no.
            BookData tBookData = App.Inst.tableMgr.Find<BookDataTable>().Find(App.Inst.dataMgr.crntBookSeq);

            string strPath = "books/title/";
            string strfileNm = "bk_" + tBookData.textbook_no;

            // .jpg is chosen if that file exists. Otherwise the .png path is used whether or not
            // it exists, and the read result decides the fallback below.
            string strExt = ResourceSave.IsExist(CmdMngr.instance.GetLocalFilePath() + strPath + strfileNm + ".jpg") ? ".jpg" : ".png";
            byte[] cover_file = ResourceSave.ReadFileFromExternal(CmdMngr.instance.GetLocalFilePath() + strPath + strfileNm + strExt);
            // 250x300 is only the starting size. Texture2D.LoadImage resizes the texture to the
            // decoded image.
            Texture2D texture = new Texture2D(250, 300);
            // A null read, or a file of 250 bytes or less, is not decoded. The bundled Resources
            // texture franchise/Logo_image is used instead.
            if (cover_file != null && cover_file.Length > 250)
            {
                texture.LoadImage(cover_file);
            }
            else
            {
                strPath = "franchise/Logo_image";
                texture = Resources.Load(strPath, typeof(Texture2D)) as Texture2D;
            }
            // The sprite spans the whole texture, whichever source it came from, and its pivot is
            // the bottom-left corner.
            return Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(texture.width, texture.height)), Vector2.zero);
        }
        /// <summary>
        /// 메인콘텐츠 높이조정, 및 스크롤위치조정
        /// </summary>
        private IEnumerator ScrollUIReady(float s_height, int s_idx, float s_revision = 0)
        {
            //UI의  준비정도 체크
            while (this.content.transform.GetComponent<RectTransform>().sizeDelta.x < 1)
            {
                // Polls every frame until the layout pass has given content a width of at least 1.
                // Setting the height earlier would work on an unsized rect.
                yield return null;
            }
            yield return new WaitForSeconds(0.5f);
            // Keeps the current width and sets the height computed in OnStart, so the ScrollRect's
            // range covers every drawn row.
            this.content.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(this.content.transform.GetComponent<RectTransform>().sizeDelta.x, s_height);

            // A margin of 400 leaves space between the target lesson row and the viewport edge it
            // is brought to.
            MainBoardScrollTo(s_idx, 400); //가장 최근 lesson으로 포커싱
        }
        /// <summary>
        /// UI 새로고침
        /// </summary>
        void RefreshUI()
        {
            // Only the button states and medals are redrawn; the rows from OnStart are kept.
            UpdateWorkInfo();
        }
        /// <summary>
        /// 책메달 및 카테고리별 학습정보 표시
        /// </summary>
        void UpdateWorkInfo()
        {
            UnityEngine.Debug.Log("UnitListManager.UpdateWorkInfo.0");
            //책달성된 경우 메달갯수정보 표시용
            foreach (Transform child in bookMedalGrp.transform)
            {
                // Old medals are cleared first, because this runs again on every refresh and on
                // each completion event.
                Destroy(child.gameObject);
            }
            //책점수
            BookCmpltInfo t_cmpltInfo = App.Inst.dataMgr.bkCmpltLog.GetBookCompleteInfo(App.Inst.dataMgr.crntBookSeq);
            if (t_cmpltInfo != null)
            {
                // One medal is drawn per recorded completion date. With no completion info for the
                // book, the group stays empty.
                int cnt = t_cmpltInfo.cmpltDateLst.Count;
                for (int i = 0; i < cnt; i++)
                {
                    GameObject _obj = (GameObject)Instantiate(bookMedalPrf);
                    _obj.transform.SetParent(bookMedalGrp.transform);
                    _obj.transform.localScale = Vector3.one;
                }
            }

            //카테고리별 학습, 테스트 완료 카운트
            for (int i = 0; i < arrCtgrItmInfo.Count; i++)
            {
                int stepNo, stepSubNo;
                //카테고리별 학습완료 수, 해당카테고리 컨텐츠 수(보유한 컨텐츠만)
                int tStudyCount = 0, tTestCount = 0, tStudyTartCcont = 0;
                int tWorkTestCount = 0;
                int tWorkStudyCount = 0;
                float tTestScoreSum = 0;
                // lastTime starts at "0" and timestamps are compared as long values, so it ends as
                // the newest log time, or "0" if none.
                string lastTime = "0";

                //카운트 시작
                tStudyTartCcont = 0;
                for (int k = 0; k < arrCtgrItmInfo[i].arrCntt.Count; k++)
                {
                    stepNo = arrCtgrItmInfo[i].arrCntt[k].stepNo;
                    stepSubNo = arrCtgrItmInfo[i].arrCntt[k].stepSubNo;
                    // The same countable test as in OnStart. Contents without step rows or without
                    // quizzes are left out of every count below.
                    if (App.Inst.tableMgr.Find<CtgrStepDataTable>().FindList(arrCtgrItmInfo[i].ctgrNo, arrCtgrItmInfo[i].arrCntt[k].stepNo).Count > 0 && arrCtgrItmInfo[i].arrCntt[k].qz_cnt > 0)
                    {
                        tStudyTartCcont++;

                        // For work type 1, the remaining class and mission counts are taken as the
                        // maximum over the category's contents, not the sum. For work type 3, the
                        // study info is replaced by the free-work record. Any other type keeps the
                        // first lookup.
                        StudyInfo tempCheckStdInfo = App.Inst.dataMgr.studyWorkMngr.GetStudyWorkInfo(App.Inst.dataMgr.crntStdWorkTp, App.Inst.dataMgr.crntDueDate, App.Inst.dataMgr.crntBookSeq, arrCtgrItmInfo[i].unitNo, arrCtgrItmInfo[i].lssnNo, arrCtgrItmInfo[i].ctgrNo, stepNo, stepSubNo);
                        switch (App.Inst.dataMgr.crntStdWorkTp)
                        {
                            case 1: //지정학습
                                tWorkStudyCount = Mathf.Max(tWorkStudyCount, App.Inst.dataMgr.studyWorkMngr.GetRemainClassWorkCount(App.Inst.dataMgr.crntDueDate, App.Inst.dataMgr.crntBookSeq, arrCtgrItmInfo[i].unitNo, arrCtgrItmInfo[i].lssnNo, arrCtgrItmInfo[i].ctgrNo, stepNo, stepSubNo));
                                tWorkTestCount = Mathf.Max(tWorkTestCount, App.Inst.dataMgr.studyWorkMngr.GetRemainMissionWorkCount(App.Inst.dataMgr.crntDueDate, App.Inst.dataMgr.crntBookSeq, arrCtgrItmInfo[i].unitNo, arrCtgrItmInfo[i].lssnNo, arrCtgrItmInfo[i].ctgrNo, stepNo, stepSubNo));
                                break;
                            case 3: //자율학습
                                tempCheckStdInfo = App.Inst.dataMgr.studyWorkMngr.GetFreeWorkStudyInfo(App.Inst.dataMgr.crntBookSeq, arrCtgrItmInfo[i].unitNo, arrCtgrItmInfo[i].lssnNo, arrCtgrItmInfo[i].ctgrNo, stepNo, stepSubNo);
                                break;
                        }
                        // A null log means this content has not been studied in the current work
                        // type. Only non-null logs add to the studied, tested and score totals.
                        CnttStudyLog tempCheckStdLog = tempCheckStdInfo.GetStudyLogOfWorkType(App.Inst.dataMgr.crntStdWorkTp);

                        if (tempCheckStdLog != null)
                        {
                            tStudyCount++;
                            // Empty timestamps are skipped. The comparison uses >=, so an equal
                            // time still replaces lastTime. long.Parse throws on any non-numeric
                            // text.
                            if (tempCheckStdLog.logDatetime != "" && long.Parse(tempCheckStdLog.logDatetime) >= long.Parse(lastTime))
                            {
                                lastTime = tempCheckStdLog.logDatetime;
                            }
                            CtgrStepData tCheckStep = App.Inst.tableMgr.Find<CtgrStepDataTable>().Find(arrCtgrItmInfo[i].ctgrNo, stepNo, stepSubNo);

                            //평가측정
                            if (tCheckStep.score_tp == CtgrStepData.SCORETYPE_QUIZ || (tCheckStep.score_tp == CtgrStepData.SCORETYPE_VOICERECORD && tempCheckStdLog.logScore > 0))
                            {
                                tTestCount++;
                                tTestScoreSum += tempCheckStdLog.logScore;
                            }
                        }
                    }
                }

                //해당 버튼(이미지) 정보표시      
                GameObject _category = arrCtgrItmInfo[i].ctgrItm;
                bool _getGrade = true;
                if (_category != null)
                {
                    switch (arrCtgrItmInfo[i].ctgrNo)
                    {
                        // Under work type 1, a category with no remaining class or mission work
                        // turns grey and loses its click handler. Under work type 3 it takes its
                        // category colour from CtgrClrMngr. Other types leave the colour
                        // untouched.
                        case 3: //문제
                            switch (App.Inst.dataMgr.crntStdWorkTp)
                            {
                                case 1:
                                    if (tWorkStudyCount + tWorkTestCount <= 0)
                                    {
                                        _category.transform.Find("bg").GetComponent<Image>().color = new Color32(100, 100, 100, 255);
                                        _getGrade = false;
                                    }
                                    break;
                                case 3:
                                    _category.transform.Find("bg").GetComponent<Image>().color = CtgrClrMngr.categoryColorPurple;
                                    break;
                            }
                            break;
                        case 2: //발음
                            switch (App.Inst.dataMgr.crntStdWorkTp)
                            {
                                case 1:
                                    if (tWorkStudyCount + tWorkTestCount <= 0)
                                    {
                                        _category.transform.Find("bg").GetComponent<Image>().color = new Color32(100, 100, 100, 255);
                                        _getGrade = false;
                                    }
                                    break;
                                case 3:
                                    _category.transform.Find("bg").GetComponent<Image>().color = CtgrClrMngr.categoryColorPink;
                                    break;
                            }
                            break;
                        case 4: //읽기
                            switch (App.Inst.dataMgr.crntStdWorkTp)
                            {
                                case 1:
                                    if (tWorkStudyCount + tWorkTestCount <= 0)
                                    {
                                        _category.transform.Find("bg").GetComponent<Image>().color = new Color32(100, 100, 100, 255);
                                        _getGrade = false;
                                    }
                                    break;
                                case 3:
                                    _category.transform.Find("bg").GetComponent<Image>().color = CtgrClrMngr.categoryColorOrange;
                                    break;
                            }
                            break;
                        case 1: //단어
                            switch (App.Inst.dataMgr.crntStdWorkTp)
                            {
                                case 1:
                                    if (tWorkStudyCount + tWorkTestCount <= 0)
                                    {
                                        _category.transform.Find("bg").GetComponent<Image>().color = new Color32(100, 100, 100, 255);
                                        _getGrade = false;
                                    }
                                    break;
                                case 3:
                                    _category.transform.Find("bg").GetComponent<Image>().color = CtgrClrMngr.categoryColorBlue;
                                    break;
                            }
                            break;
                        // The video category ignores work type. It is greyed and left unclickable
                        // only when none of its contents passes the countable test.
                        case 5: //영상
                            if (tStudyTartCcont <= 0)
                            {
                                _category.transform.Find("bg").GetComponent<Image>().color = new Color32(100, 100, 100, 255);
                                _getGrade = false;
                            }
                            break;
                    }

                    // Listeners are removed on every run. Otherwise each refresh would stack
                    // another handler, and a greyed button would keep an old one.
                    _category.GetComponent<Button>().onClick.RemoveAllListeners();
                    if (_getGrade)
                    {
                        //클릭 이벤트등록
                        int tmp_unit = arrCtgrItmInfo[i].unitNo;
                        int tmp_lssn = arrCtgrItmInfo[i].lssnNo;
                        int tmp_ctgr = arrCtgrItmInfo[i].ctgrNo;

                        _category.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            StartCoroutine(ShowStepPopup(tmp_unit, tmp_lssn, tmp_ctgr, _category));
                        });
                    }

                    // ingModuleCompleted is true once any content was studied. moduleCompleted is
                    // true when studied contents reach the countable total. Grade uses the average
                    // test score: 80 and 90 give 85, and no tests give 0/1 = 0.
                    bool ingModuleCompleted = tStudyCount > 0;
                    bool moduleCompleted = tStudyTartCcont <= tStudyCount;
                    int gradeIdx = GradeInfo.GetGradeIdx(tTestScoreSum / Mathf.Max(1, tTestCount));

                    // Passes the category's Image child, a fixed 1, the grade index, both
                    // completion flags, the remaining work counts and the newest log time to the
                    // button's result UI.
                    _category.transform.GetComponent<CsResultGradeUI>().InitUI(_category.transform.Find("Image").gameObject, 1, gradeIdx, ingModuleCompleted, moduleCompleted, tWorkStudyCount, tWorkTestCount, lastTime);
                }
            }
        }
        /// <summary>
        /// Sets the object position.
        /// </summary>
        /// <param name="_obj">Object.</param>
        void SetObjPosition(GameObject _obj)
        {
            // Resets scale and places the object at its parent's origin; used for buttons whose
            // placement comes from the row itself.
            _obj.transform.localScale = new Vector3(1, 1, 1);
            _obj.transform.localPosition = new Vector3(0, 0, 0);
        }
        /// <summary>
        /// Sets the object position.
        /// </summary>
        /// <param name="_obj">Object.</param>
        /// <param name="s_vctr">S vctr.</param>
        void SetObjPosition(GameObject _obj, Vector3 s_vctr)
        {
            // Same reset with an explicit local position; used for unit headers and lesson rows
            // placed by posY.
            _obj.transform.localScale = new Vector3(1, 1, 1);
            _obj.transform.localPosition = s_vctr;
        }
        /// <summary>
        /// VOD UI  임시 close 처리
        /// </summary>
        public void tempCloseVodPopup()
        {
            // Awake calls this, but it only writes a log line.
            UnityEngine.Debug.Log("tempCloseVodPopup()");
        }
        /// <summary>
        /// Show VOD UI 임시 
        /// </summary>
        public void tempShowVodPopup()
        {
            // Only logs and plays the touch sound; no popup is opened here.
            UnityEngine.Debug.Log("ShowVodPopup()");
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1);
        }
        public void tempVodFileName1()
        {
            // Each of these three methods stores a fixed video file name in tempVodFileName and
            // loads the video scene; they differ only in the name.
            tempVodFileName.tempVodName = "Grammar Space Beginner Unit 1.mp4";
            SceneManagers.instance.LoadVod();
        }
        public void tempVodFileName2()
        {
            tempVodFileName.tempVodName = "Grammar Space Beginner Unit 2.mp4";
            SceneManagers.instance.LoadVod();
        }
        public void tempVodFileName3()
        {
            tempVodFileName.tempVodName = "Grammar Space Beginner Unit 3_1.mp4";
            SceneManagers.instance.LoadVod();
        }

        /// <summary>
        /// 카테고리 정보 팝업 호출
        /// </summary>
        /// <param name="s_ctgrNo">S ctgr no.</param>
        public IEnumerator ShowStepPopup(int s_unitNo, int s_lssnNo, int s_ctgrNo, GameObject gameObject)
        {
            // The target is stored before the step is chosen, because CallbackStepPopup and
            // MoveTargetStep read these fields later.
            yield return StartCoroutine(MotionEffect.MotionEffect_1(gameObject, 1, 0.1f, 1));
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1);
            nextUnitNo = s_unitNo;
            nextLssnNo = s_lssnNo;
            nextCtgrNo = s_ctgrNo;
            // The category is looked up again from BookDataTable instead of reusing
            // arrCtgrItmInfo, so the popup gets that table's current content list.
            var tCtgrInfo = App.Inst.tableMgr.Find<BookDataTable>().GetCategory(App.Inst.dataMgr.crntBookSeq, s_unitNo, s_lssnNo, s_ctgrNo);
            UnityEngine.Debug.Log("UnitListManager.ShowStepPopup   t_ctgr.arrCntt.Count: " + tCtgrInfo.arrCntt.Count);
            // With exactly one content there is nothing to choose, so its stepNo goes straight to
            // the callback. Zero or several contents open the step popup.
            if (tCtgrInfo.arrCntt.Count != 1)
            {
                PopupMngr.DrawStepPopup(s_unitNo, s_lssnNo, tCtgrInfo, CallbackStepPopup);
            }
            else
            {
                CallbackStepPopup(tCtgrInfo.arrCntt[0].stepNo);
            }
        }
        /// <summary>
        /// 미친 두더지 게임 설정 팝업 호출
        /// </summary>
        public IEnumerator ShowMoleGamePopup(bool isLobby, int s_unitNo, int s_lssnNo, GameObject gameObject)
        {
            UnityEngine.Debug.Log("UnitListManager.ShowMoleGamePopup");
            yield return StartCoroutine(MotionEffect.MotionEffect_1(gameObject, 1, 0.1f, 1));
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1);
            // Opens the mole-game setup popup for this unit and lesson. Its callback only logs the
            // returned number.
            PopupMngr.DrawStepMoleSettingPopup(isLobby, s_unitNo, s_lssnNo, CallbackMoleGamePopup);
        }
        void AddCountList()
        {
        }
        /// <summary>
        /// 스텝 선택 팝업 콜백
        /// </summary>
        /// <param name="s_stepNo">선택한 스텝no</param>
        void CallbackStepPopup(int s_stepNo)
        {
            UnityEngine.Debug.Log("UnitListManager.CallbackStepPopup.0  s_stepNo: " + s_stepNo);
            // Values below 1 do nothing, so no move or download starts.
            if (s_stepNo >= 1)
            {
                nextStepNo = s_stepNo;
                UnityEngine.Debug.Log("UnitListManager.CallbackStepPopup.1  s_stepNo: " + s_stepNo);
                // A loaded book moves at once. Otherwise one download request is sent, and the
                // move happens in OnInitMyBookDscDoneListener.
                if (App.Inst.dataMgr.GetCurrentBook().IsLoaded)
                {
                    MoveTargetStep();
                }
                else
                {
                    UnityEngine.Debug.Log("UnitListManager.CallbackStepPopup.2   call INIT_MYBOOK_DSC");
                    // isOnDownload stops repeated requests while one is pending. It is cleared
                    // only in MoveTargetStep, after the move starts.
                    if (!isOnDownload)
                    {
                        isOnDownload = true;
                        BookData tbookData = App.Inst.dataMgr.GetCurrentBook();
                        // The JSON is built by string concatenation: class_id is quoted as a
                        // string and book_seq is written as a bare number.
                        var paramObj = "{\"class_id\":\"" + App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId + "\", \"book_seq\":" + tbookData.bookSeq + "}";
                        CmdMngr.instance.SendCommand("020203", paramObj);
                    }
                }
            }
        }
        /// <summary>
        /// 미친 두더지 게임 팝업 콜백
        /// </summary>
        /// <param name="s_callbackNo">콜백no</param>
        void CallbackMoleGamePopup(int s_callbackNo)
        {
            // The popup's return value is only logged; no game or scene is started from here.
            UnityEngine.Debug.Log("UnitListManager.CallbackMoleGamePopup   s_callbackNo: " + s_callbackNo);
        }
        void MoveTargetStep()
        {
            // Clears the download guard and writes the pending target into the shared data
            // manager. The scene manager then moves to that category and step.
            isOnDownload = false;
            App.Inst.dataMgr.crntUnitNo = nextUnitNo;
            App.Inst.dataMgr.crntLssnNo = nextLssnNo;
            App.Inst.dataMgr.crntCtgrNo = nextCtgrNo;
            SceneManagers.instance.MoveTargetStep(App.Inst.dataMgr.crntCtgrNo, nextStepNo);
        }
        /// <summary>
        /// 수업타입 선택시 선택값 저장 및 스케줄표시 UI재구축
        /// </summary>
        /// <param name="s_idx">S index.</param>
        void OnClickWorktypeButton(int s_idx)
        {
            UnityEngine.Debug.Log("UnitListManager.OnClickWorktypeButton  s_idx: " + s_idx);
            // Index 0 maps to work type 1 and index 1 to type 3, matching the preselection in
            // Awake. Any other index keeps the type but still refreshes.
            switch (s_idx)
            {
                case 0:
                    App.Inst.dataMgr.crntStdWorkTp = 1;
                    break;
                case 1:
                    App.Inst.dataMgr.crntStdWorkTp = 3;
                    break;
            }
            RefreshUI();
        }
        /// <summary>
        /// Ms the B_ scroll up.
        /// </summary>
        IEnumerator MainBoardScrollUp()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2", 1);
            yield return StartCoroutine(MotionEffect.MotionEffect_1(mainCanvas.transform.Find("Body").Find("UpBtn").gameObject, 1, 0.1f, 1));
            // Both sizes come from sizeDelta, so they are only true heights while the viewport and
            // content use fixed, non-stretched anchors.
            Vector2 vwerSzVctr = mainCanvas.transform.Find("Body").Find("Scroll View").Find("Viewport").GetComponent<RectTransform>().sizeDelta;
            Vector2 cnttSzVctr = content.transform.GetComponent<RectTransform>().sizeDelta;

            Debug.Log("UnitListManager.MainBoardScrollUp.0  viewer height: " + vwerSzVctr.y + "  cntt height: " + cnttSzVctr.y);

            //스크롤 영역 체크
            float t_moveRange = cnttSzVctr.y - vwerSzVctr.y;
            // When the content fits inside the viewport, there is no range and the button does
            // nothing.
            if (t_moveRange > 0)
            {
                //한번에 뷰어높이의 60%
                float t_moveH = vwerSzVctr.y * 0.6F;

                //cntt의 y위치
                Vector2 t_cnttPos = content.transform.localPosition;
                //cntt의 이동영역의 y 최대값
                float t_destCnttY = Mathf.Max((t_moveRange * -0.05f), (t_cnttPos.y - t_moveH));

                // Normalized y is 1 at the top, so the rate is 1 minus the fraction of range
                // scrolled: 1 - 120/1200 = 0.9.
                float t_posRate = 1f - (t_destCnttY / t_moveRange);

                Debug.Log("UnitListManager.MainBoardScrollUp.1   t_moveRange: " + t_moveRange + "  +  t_moveH: " + t_moveH + "  t_cnttPos.y: " + t_cnttPos.y + "  t_destCnttY: " + t_destCnttY + "  t_posRate: " + t_posRate);
                coroutScroll = MoveToScroll(t_posRate);
                StartCoroutine(coroutScroll);
            }
        }
        /// <summary>
        /// Ms the B_ scroll down.
        /// </summary>
        IEnumerator MainBoardScrollDown()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2", 1);
            yield return StartCoroutine(MotionEffect.MotionEffect_1(mainCanvas.transform.Find("Body").Find("DownBtn").gameObject, 1, 0.1f, 1));
            Vector2 vwerSzVctr = mainCanvas.transform.Find("Body").Find("Scroll View").Find("Viewport").GetComponent<RectTransform>().sizeDelta;
            Vector2 cnttSzVctr = content.transform.GetComponent<RectTransform>().sizeDelta;

            Debug.Log("UnitListManager.MainBoardScrollDown.0  viewer height: " + vwerSzVctr.y + "  cntt height: " + cnttSzVctr.y);

            //스크롤 영역 체크
            float t_moveRange = cnttSzVctr.y - vwerSzVctr.y;
            if (t_moveRange > 0)
            {
                //한번에 뷰어높이의 60%
                float t_moveH = vwerSzVctr.y * 0.6F;

                //cntt의 y위치
                Vector2 t_cnttPos = content.transform.localPosition;
                //cntt의 이동영역의 y 최대값
                float t_destCnttY = Mathf.Min((t_moveRange * 1.05f), (t_cnttPos.y + t_moveH));

                float t_posRate = 1f - (t_destCnttY / t_moveRange);

                coroutScroll = MoveToScroll(t_posRate);
                StartCoroutine(coroutScroll);
            }
        }
        /// <summary>
        /// 메인보드의 스크롤 위치를 인자값 스탭 리스트의 auto 스크롤 시키기
        /// 만일 컨텐츠높이가 보드높이를 넘지않으면 이동하지 않음.
        /// </summary>
        /// <param name="s_idx">S index.</param>
        /// <param name="s_margin">S margin.</param>
        protected void MainBoardScrollTo(int s_idx, float s_margin = 0)
        {
            Vector2 vwerSzVctr = mainCanvas.transform.Find("Body").Find("Scroll View").Find("Viewport").GetComponent<RectTransform>().sizeDelta;
            Vector2 cnttSzVctr = content.transform.GetComponent<RectTransform>().sizeDelta;
            Debug.Log("UnitListManager.MainBoardScrollTo.0  s_idx: " + s_idx + "  s_margin: " + s_margin + "  viewer height: " + vwerSzVctr.y + "  cntt height: " + cnttSzVctr.y);

            //스크롤 영역 체크
            float t_contentH = cnttSzVctr.y;
            float t_viewPortH = vwerSzVctr.y;
            // The range is clamped to zero, so a short list or a negative s_idx skips scrolling.
            // Any other index must exist in arrAllLssnItm.
            float t_moveRange = Mathf.Max(0, t_contentH - t_viewPortH);
            Debug.Log("UnitListManager.MainBoardScrollTo.1  t_mvRngH: " + t_moveRange + "  t_vwRngH: " + t_viewPortH);
            if (t_moveRange > 0 && s_idx >= 0)
            {
                //cntt의 y위치
                Vector2 t_cnttPos = content.transform.localPosition;
                //목표마커 아이템(최초 0번째)의 상대적 y 위치
                Vector2 t_itmPos = arrAllLssnItm[s_idx].transform.localPosition;
                float t_itmH = arrAllLssnItm[s_idx].transform.GetComponent<RectTransform>().sizeDelta.y;

                float t_destRate = 0f;
                //계산 perfomance 편의상 컨텐츠 초기높이값을 0 이라고 가정하고 목표아이템의 상대위치를 절대위치로 변경
                //목표 Y 좌표=컨텐츠 위치 y 값 + 마커 UI 위치 y 값 (콘텐츠의 초기년 높이값이 0이므로 더한다.)
                float t_relateItmY = t_itmPos.y + t_cnttPos.y;
                Debug.Log("UnitListManager.MainBoardScrollTo.2  t_cnttPos.y: " + t_cnttPos.y + "  t_itmPos.y: " + t_itmPos.y + "  t_itmH: " + t_itmH + "  t_relateItmY: " + t_relateItmY);

                if (t_relateItmY > 0)//메인컨텐츠상단표시가 메인보드 상단이탈상태
                {
                    // Scrolls so the row sits s_margin below the top. The rate is not clamped.
                    // Example: range 1200, row y -200, margin 400 give 1400/1200 ≈ 1.17.
                    t_destRate = (t_moveRange + t_itmPos.y + s_margin) / t_moveRange;
                }
                else if ((t_relateItmY - t_itmH) < (t_viewPortH * -1 + s_margin))//메인컨텐츠하단표시가 메인보드 하단이탈상태
                {
                    // Row bottom is past the viewport's lower edge minus the margin, so the scroll
                    // brings it up until its bottom sits s_margin above the viewport bottom.
                    t_destRate = (t_moveRange + t_viewPortH + (t_itmPos.y - t_itmH) - s_margin) / t_moveRange;
                }
                else
                {
                    //메인컨텐츠가 메인보드내에 들어온 경우
                    t_destRate = (t_moveRange - t_cnttPos.y) / t_moveRange;
                }
                Debug.Log("UnitListManager.MainBoardScrollTo.3  t_destRate: " + t_destRate + "  t_relateItmY: " + t_relateItmY + "  dest posY: " + (t_destRate * t_moveRange));
                coroutScroll = MoveToScroll(t_destRate);
                StartCoroutine(coroutScroll);
            }
        }
        /// <summary>
        /// Ms the B_ scroll to下 es.
        /// </summary>
        private IEnumerator MoveToScroll(float s_destY)
        {
            Debug.Log("UnitListManager.MoveToScroll.0  s_destY: " + s_destY);
            // Only y is eased; x keeps its current normalized value for the whole move.
            Vector2 t_nowScrollPos = mainCanvas.transform.Find("Body").Find("Scroll View").GetComponent<ScrollRect>().normalizedPosition;
            Vector2 t_crntPos = new Vector2(t_nowScrollPos.x, t_nowScrollPos.y);
            while (Mathf.Abs(s_destY - t_crntPos.y) > 0.01F)
            {
                // Each step covers 30% of the remaining distance every 0.01 s. Going from 1 to 0
                // takes 13 steps, because 0.7^13 ≈ 0.0097 is the first value under 0.01.
                t_crntPos.y = t_crntPos.y + ((s_destY - t_crntPos.y) * 0.3f);
                mainCanvas.transform.Find("Body").Find("Scroll View").GetComponent<ScrollRect>().normalizedPosition = t_crntPos;
                yield return new WaitForSeconds(0.01f);
            }
            // Once within 0.01, the exact target is set, so the final position does not depend on
            // the easing steps.
            t_crntPos.y = s_destY;
            mainCanvas.transform.Find("Body").Find("Scroll View").GetComponent<ScrollRect>().normalizedPosition = t_crntPos;
        }
        /********** listener 관련 코드 ********************/

        /// <summary>
        /// On enable.
        /// </summary>
        public void OnEnable()
        {
            Debug.Log("UnitListManager.OnEnable.0");
            // These three subscriptions drive the list build, the move after download, and the
            // medal refresh. Each is removed in OnDisable.
            EventMngr.StartListening(EventMngr.INIT_MYBOOK_UNITLIST_DONE, OnInitMyBookUnitListDoneListener);
            EventMngr.StartListening(EventMngr.INIT_MYBOOK_DSC_DONE, OnInitMyBookDscDoneListener);
            EventMngr.StartListening(EventMngr.REGIST_BOOKSTUDY_COMPLETE_DONE, OnRegistBookStudyCompleteDoneListener);
        }

        /// <summary>
        /// 메인이 보여진후에 delay 처리 함수 취소
        /// </summary>
        public void OnDisable()
        {
            // Stops a pending height-and-focus pass, so it does not run against a disabled list.
            // Scroll coroutines started by the buttons are not stopped here.
            if (coroutineScrollUIReady != null)
            {
                StopCoroutine(coroutineScrollUIReady);
            }
            Debug.Log("UnitListManager.OnDisable.0");
            EventMngr.StopListening(EventMngr.INIT_MYBOOK_UNITLIST_DONE, OnInitMyBookUnitListDoneListener);
            EventMngr.StopListening(EventMngr.INIT_MYBOOK_DSC_DONE, OnInitMyBookDscDoneListener);
            EventMngr.StopListening(EventMngr.REGIST_BOOKSTUDY_COMPLETE_DONE, OnRegistBookStudyCompleteDoneListener);
        }

        void OnCheckConfigReadyListener()
        {
        }
        void OnFileDownloadDoneListener()
        {
        }
        void OnInitMyBookUnitListDoneListener()
        {
            // Each arrival rebuilds the list through OnStart, which clears the earlier bookkeeping
            // first.
            OnStart();
        }
        void OnInitMyBookDscDoneListener()
        {
            // Called after the book download requested by CallbackStepPopup; it uses the next*
            // fields stored when the category was clicked.
            MoveTargetStep();
        }
        void OnRegistBookStudyCompleteDoneListener()
        {
            UnityEngine.Debug.Log("UnitListManager.OnRegistBookStudyCompleteDoneListener.0");
            // Redraws medals and category states after a book completion has been registered.
            UpdateWorkInfo();
        }

        /// <summary>
        /// 로그 쌓기..
        /// </summary>
        void ForTest_RegistStudyLog()
        {
            // Uses the pending target as the current position. The step's study info and log
            // lookups below read these data-manager fields.
            App.Inst.dataMgr.crntUnitNo = nextUnitNo;
            App.Inst.dataMgr.crntLssnNo = nextLssnNo;
            App.Inst.dataMgr.crntCtgrNo = nextCtgrNo;
            App.Inst.dataMgr.crntStepNo = nextStepNo;

            // A fixed quiz log: one solved try with score 95.4, wrapped in a study log scored
            // 92.9.
            QzLog tQzLog = new QzLog();
            tQzLog.qz_seq = 0;
            tQzLog.qz_admin_lbl = "for test";
            tQzLog.no = 1;
            tQzLog.isSolved = true;
            tQzLog.isDone = true;
            tQzLog.spendTm = 2.7f;
            tQzLog.score = 95.4f;
            tQzLog.wrongCnt = 0;
            tQzLog.enableTrialCnt = 1;
            tQzLog.arrTryValue.Add("1");

            CnttStudyLog tTmpStudyLog = new CnttStudyLog();
            tTmpStudyLog.arrQzLog.Add(tQzLog);
            tTmpStudyLog.ttlSpendTm = 11.3f;
            tTmpStudyLog.ttlWrongCnt = 0;
            tTmpStudyLog.logScore = 92.9f;

            StudyInfo tmpStudyInfo = App.Inst.dataMgr.GetCurrentStudyWorkInfo();
            // The log is added to the local study info under the current work type before the
            // command is sent.
            tmpStudyInfo.AddStudyLog(tTmpStudyLog, App.Inst.dataMgr.crntStdWorkTp);

            string jsonString;
            // The content sequence is looked up through book, unit and lesson, and is only written
            // to the debug log.
            int cnttSeq = App.Inst.dataMgr.GetBookInfoBySeq(tmpStudyInfo.bookSeq).GetUnitByNo(tmpStudyInfo.unitNo).GetLessonByNo(tmpStudyInfo.lessonNo).contentSeq;
            UnityEngine.Debug.Log("UnitListManager.ForTest_RegistStudyLog.0  t_stdInfo: " + tmpStudyInfo + "  t_cnttSeq: " + cnttSeq);

            jsonString = Parse_REGIST_STUDY_LOG.MakeJsonString(
                tTmpStudyLog,
                tmpStudyInfo,
                App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId,
                App.Inst.dataMgr.crntDueDate,
                App.Inst.dataMgr.crntStdWorkTp);

            // Sends the JSON under command "030101", then records the same call and payload
            // through CstmDebug.
            CmdMngr.instance.SendCommand("030101", jsonString);

            CstmDebug.RegistStudyLog(App.Inst.dataMgr.crntBookSeq, App.Inst.dataMgr.crntUnitNo, App.Inst.dataMgr.crntLssnNo, App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo, App.Inst.dataMgr.crntStepSubNo, App.Inst.dataMgr.crntStdWorkTp, jsonString);
        }

        // 테스트용 - 최종단계 문제 100% 달성시 강제 책달성 버튼
        public IEnumerator ForTest_OnClickBookStudyCompleteButton()
        {
            // Plays the animation on MenuBtn, not on the button that was pressed, then sends
            // command "030102" with the class id and book sequence.
            yield return StartCoroutine(MotionEffect.MotionEffect_1(mainCanvas.transform.Find("Body").Find("MenuBtn").gameObject, 1, 0.1f, 1));
            Debug.Log("UnitListManager.ForTest_OnClickBookStudyCompleteButton.0");

            string jsonString = Parse_REGIST_BOOKSTUDY_COMPLETE.MakeJsonString(
                App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId,
                App.Inst.dataMgr.crntBookSeq);

            CmdMngr.instance.SendCommand("030102", jsonString);
        }

        /********** 클래스 정의 *********/
        /// <summary>
        /// 스텝정보
        /// </summary>
        private class CtgrItmInfo
        {
            /// <summary>
            /// 유닛no
            /// </summary>
            public int unitNo;
            /// <summary>
            /// 레슨no
            /// </summary>
            public int lssnNo;
            /// <summary>
            /// 카테고리no
            /// </summary>
            public int ctgrNo;
            /// <summary>
            /// 해당카테고리 스텝 콘텐츠 정보
            /// </summary>
            public List<Content> arrCntt;
            /// <summary>
            /// 해당카테고리 런처 컴포넌트
            /// </summary>
            public GameObject ctgrItm;
        }
        /// <summary>
        /// 클릭지점 업데이트
        /// </summary>
        private class CategoryBtn
        {
            /// <summary>
            /// 카테고리no
            /// </summary>
            public int ctgrNo;
            /// <summary>
            /// 해당버튼
            /// </summary>
            public Button button;
            /// <summary>
            /// 버튼의 이름
            /// </summary>
            public string name;
            /// <summary>
            /// 버튼 상태
            /// </summary>
            public bool state;
        }
        /// <summary>
        /// 미친 두더지 게임 정보
        /// </summary>
        private class ReplaygameItmInfo
        {
            /// <summary>
            /// 유닛no
            /// </summary>
            public int unitNo;
            /// <summary>
            /// 레슨no
            /// </summary>
            public int lssnNo;
            /// <summary>
            /// 게임 아이템
            /// </summary>
            public GameObject itm;
        }
    }
}
