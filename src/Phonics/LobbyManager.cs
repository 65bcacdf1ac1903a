/*
 * Runs the lobby screen. It shows the user's photo, name, class and due date, builds one button
 * per book in BookDataTable, and marks the currently selected book. Book covers already on local
 * storage load at once. Missing covers are queued in two lists kept in step by index and fetched
 * one after another by the DownloadFile coroutine, which waits for each file to appear on disk
 * before it moves on. After that, every queued cover loads from disk. The work-type sheet sets
 * crntStdWorkTp, which decides whether the class and mission badges show on each book. Selecting a
 * book stores its sequence and hands off to SceneManagers.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Phonics;
using Util;

namespace Phonics
{
    public class LobbyManager : MonoBehaviour, ICstmEventDispatcher
    {
        public GameObject mainCanvas;
        public GameObject user_Photo;
        public GameObject user_Name;
        public GameObject user_Class;
        public GameObject dueDateTxt;

        public Button settingBtn;
        public Button optionBtn;
        public Button exitBtn;

        public GameObject bookPrf;
        public GameObject bookMedalPrf;

        public GameObject booksParent;
        List<GameObject> listBook;

        /// <summary>
        /// Holds books whose cover was not found locally. Entry i matches entry i of arrTitleVwQ,
        /// the book object whose image must be set once that file is saved.
        /// </summary>
        List<BookData> arrReadyForDownloadQ;  // 다운로드 필요한 파일 큐.
        List<GameObject> arrTitleVwQ;  // 다운로드 필요한 파일 큐.
        /// <summary>
        /// Set after a download has been handed to ResourceSave.FileDownload, and cleared once the
        /// saved file is seen on disk; while it is set, DownloadFile only polls.
        /// </summary>
        bool isOnLoading;

        /// <summary>
        /// Each button runs its handler as a coroutine, so the press animation finishes before the
        /// sound and popup follow.
        /// </summary>
        private void Awake()
        {
            ChangeCanvasOption.ChangeScreenMatch();

            settingBtn.onClick.AddListener(() => StartCoroutine(OnClickSettingButton()));
            optionBtn.onClick.AddListener(() => StartCoroutine(OnClickOptionButton()));
            exitBtn.onClick.AddListener(() => StartCoroutine(OnClickBackButton()));

            // Sets up the work-type sheet with 2 buttons that report to OnClickWorktypeButton.
            mainCanvas.transform.Find("Panel").Find("WorkTpSheetUI").GetComponent<CsSheetUI>().InitUI(mainCanvas.transform.Find("Panel").Find("WorkTpSheetUI").Find("BtnGrp").gameObject, 2, OnClickWorktypeButton);
            // Maps the stored work type to a sheet index: 1 selects index 0, and 3 or any other
            // value selects index 1.
            switch(App.Inst.dataMgr.crntStdWorkTp)
            {
                case 1:     // 기본
                    mainCanvas.transform.Find("Panel").Find("WorkTpSheetUI").GetComponent<CsSheetUI>().OnSelectSheet(0);
                    break;
                case 3:     // 만점받자
                default:
                    mainCanvas.transform.Find("Panel").Find("WorkTpSheetUI").GetComponent<CsSheetUI>().OnSelectSheet(1);
                    break;
            }
            // The sheet is configured and then hidden.
            mainCanvas.transform.Find("Panel").Find("WorkTpSheetUI").gameObject.SetActive(false);
        }

        [SerializeField]
        void Start()
        {
            Debug.Log("LobbyManager.Start 0  book count: " + App.Inst.tableMgr.Find<BookDataTable>().Count);
            // Both queues must exist before InitUI runs, because SetObjectInfo adds to them while
            // the book buttons are built.
            arrReadyForDownloadQ = new List<BookData>();
            arrTitleVwQ = new List<GameObject>();

            SoundManager.instance.StopEffectSound();
            InitUI();
        }

        IEnumerator OnClickBackButton()
        {
            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(exitBtn.gameObject, 1, 0.1f, 1f));
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");

            Debug.Log("LobbyManager.OnClickBackButton");

            PopupMngr.DrawNoticePopup("종료", "종료 하시겠습니까?", POPUPSTYLE.YES_NO, new UnityEngine.Events.UnityAction<int>(CallbackExitPopup));
        }
        /// <summary>
        /// Index 1 is the confirming choice of the YES_NO popup and quits the application; any
        /// other index leaves the lobby open.
        /// </summary>
        private void CallbackExitPopup(int s_selNo)
        {
            Debug.Log("LobbyManager.CallbackExitPopup.0  s_selNo: " + s_selNo);
            if (s_selNo == 1)
            {
                Debug.Log("LoginManager.CallbackExitPopup.1  Quit others.");
                Application.Quit();
            }
        }

        IEnumerator OnClickSettingButton()
        {
            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(settingBtn.gameObject, 1, 0.1f, 1f));
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            Debug.Log("LobbyManager.OnClickSettingButton");
            PopupMngr.DrawStepSettingPopup(new UnityEngine.Events.UnityAction<int>(CallbackSettingPopup));

        }
        void CallbackSettingPopup(int s_selNo)
        {

        }

        IEnumerator OnClickOptionButton()
        {
            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(optionBtn.gameObject, 1, 0.1f, 1f));
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");

            Debug.Log("LobbyManager.OnClickOptionButton");
            PopupMngr.DrawStepOptionPopup(new UnityEngine.Events.UnityAction<int>(CallbackOptionPopup));
        }
        void CallbackOptionPopup(int s_selNo)
        {

        }

        private void InitUI()
        {
            string t_str = "";
            string t_imgPath = "";
            // Blank 200x200 placeholder. When a photo URL is set, this texture is shown until
            // LoadUserPhoto replaces the sprite, and it stays if that download fails.
            Texture2D t_photo = new Texture2D(200, 200);

            // User 사진 로딩.
            t_imgPath = App.Inst.dataMgr.userInfo.imgURL;
            // An empty URL means there is no user photo, so the bundled logo from Resources is
            // used in its place.
            if(t_imgPath.Equals(""))
            {
                t_imgPath = "franchise/icon_logo";      // 프랜차이즈 로고 통합 파일
                t_photo = Resources.Load(t_imgPath, typeof(Texture2D)) as Texture2D;
                Debug.Log("LobbyManager.InitUI.2   icon_logo loading.   t_imgPath: " + t_imgPath);
            }
            else
            {
                StartCoroutine(LoadUserPhoto(t_imgPath));
            }
            // The sprite covers the whole texture, with its pivot at the bottom-left corner
            // (Vector2.zero).
            Sprite t_spt = Sprite.Create(t_photo, new Rect(Vector2.zero, new Vector2(t_photo.width, t_photo.height)), Vector2.zero);
            user_Photo.GetComponent<Image>().sprite = t_spt;

            user_Name.GetComponent<Text>().text = App.Inst.dataMgr.userInfo.userName;

            // The class text uses only the first class in the list; with no classes, the label is
            // set to an empty string.
            if (App.Inst.dataMgr.userInfo.arrStdClss.Count > 0)
            {
                t_str = App.Inst.dataMgr.userInfo.academyNm + " " + App.Inst.dataMgr.userInfo.arrStdClss[0].studyClssNm;
            }
            Debug.Log("LobbyManager.InitUI.2  academyNm: " + App.Inst.dataMgr.userInfo.academyNm);
            user_Class.GetComponent<Text>().text = t_str;

            dueDateTxt.GetComponent<Text>().text = DateUtil.GetDisplayYYYYMMDD(App.Inst.dataMgr.crntDueDate, 1);

            listBook = new List<GameObject>();
            // Builds one button per table entry. SetObjectInfo names each object after its
            // bookSeq, and UpdateWorkInfo and the highlight loop below both parse that name back
            // to an int.
            foreach (KeyValuePair<int, BookData> kvp in App.Inst.tableMgr.Find<BookDataTable>().GetData())
            {
                GameObject t_takeBook = SetObjectInfo(kvp.Value);
                t_takeBook.transform.SetParent(booksParent.transform);
                SetObjPosition(t_takeBook);
                listBook.Add(t_takeBook);
                t_takeBook.GetComponent<Button>().targetGraphic = t_takeBook.transform.Find("BookOutline_mask").transform.Find("BookImage").GetComponent<Image>();
            }
            UpdateWorkInfo();

            // The enumerator is kept in a field so OnDisable can stop it. When nothing was queued,
            // the coroutine only turns the loading image on and off.
            coroutineDownloadFile = DownloadFile();
            StartCoroutine(coroutineDownloadFile);

            int t_bookSeq = App.Inst.dataMgr.crntBookSeq;
            for (int i = 0; i < listBook.Count; i++)
            {
                int t_seq;
                // If the name does not parse, TryParse sets t_seq to 0, so that book is outlined
                // only if crntBookSeq is also 0.
                Int32.TryParse(listBook[i].name, out t_seq);
                if (t_bookSeq == t_seq)
                {
                    listBook[i].transform.Find("Outline_Book").GetComponent<Image>().enabled = true;
                }
            }

            Debug.Log("LobbyManager.InitUI.3");
        }
        private void RefreshUI()
        {
            UpdateWorkInfo();
        }

        /// <summary>
        /// Replaces the photo sprite only if the request ends with no error; otherwise the sprite
        /// set in InitUI stays.
        /// </summary>
        private IEnumerator LoadUserPhoto(string s_url)
        {
            WWW www = new WWW(s_url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D t_tex = www.texture;
                user_Photo.GetComponent<Image>().sprite = Sprite.Create(t_tex, new Rect(Vector2.zero, new Vector2(t_tex.width, t_tex.height)), Vector2.zero);
            }
        }

        GameObject SetObjectInfo(BookData s_book)
        {
            int t_bookSeq = s_book.bookSeq;
            string t_str = "";
            GameObject t_bkObj = (GameObject)Instantiate(bookPrf);
            t_str = s_book.book_name;
            // The title is passed through StringUtil.Shorten with a limit of 38 before it is
            // displayed.
            t_bkObj.transform.Find("BookName").GetComponent<Text>().text = Util.StringUtil.Shorten(t_str, 38);
            t_bkObj.name = t_bookSeq + "";
            // The lambda captures the local t_bookSeq and t_bkObj, so each button reports its own
            // book.
            t_bkObj.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(OnClickBook(t_bookSeq, t_bkObj)));

            string t_imgPath = "books/title/";
            string t_imgName = "bk_" + s_book.textbook_no;     // bk_{교재번호}.{확장자}
            List<string> t_extNmVar_List = new List<string>();
            t_extNmVar_List.Add("jpg");
            t_extNmVar_List.Add("png");
            bool t_isExistAlready = false;
            // A cover counts as present if a jpg or png exists. jpg is checked first, and the
            // first match loads it from local storage.
            for (int i = 0; i < t_extNmVar_List.Count; i++)
            {
                if (ResourceSave.IsExist(CmdMngr.instance.GetLocalFilePath() + t_imgPath + t_imgName + "." + t_extNmVar_List[i]))
                {
                    LoadTitleFromExternal(t_bkObj, s_book.textbook_no);
                    t_isExistAlready = true;
                    break;
                }
            }
            if (!t_isExistAlready)
            {
                Debug.Log("LobbyManager.SetObjectInfo.1   file not found   t_imgName: " + t_imgName);
                // Both queues are appended together so their indexes stay aligned for the load
                // step at the end of DownloadFile.
                arrReadyForDownloadQ.Add(s_book);
                arrTitleVwQ.Add(t_bkObj);
            }

            BookCmpltInfo t_info = App.Inst.dataMgr.bkCmpltLog.GetBookCompleteInfo(t_bookSeq);
            if (t_info != null)
            {
                // One medal is added under MedalGrp for each date in cmpltDateLst; with no
                // completion record there are no medals.
                int t_medalCnt = t_info.cmpltDateLst.Count;

                for (int i = 0; i < t_medalCnt; i++)
                {
                    GameObject t_medalItem = (GameObject)Instantiate(bookMedalPrf);
                    t_medalItem.transform.SetParent(t_bkObj.transform.Find("MedalGrp"));
                    t_medalItem.transform.localScale = Vector3.one;
                }
            }

            return t_bkObj;
        }

        /// <summary>
        /// 각 책 데이터 할당!
        /// </summary>
        void UpdateWorkInfo()
        {
            // The Class and Mission badges show only in work type 1, each according to whether the
            // book still has that kind of work left for crntDueDate; in any other work type both
            // badges are hidden.
            for (int i = 0; i < listBook.Count; i++)
            {
                if(App.Inst.dataMgr.crntStdWorkTp == 1)
                {
                    bool t_isClass = App.Inst.dataMgr.studyWorkMngr.IsRemainClassWorkOfBook(App.Inst.dataMgr.crntDueDate, Int32.Parse(listBook[i].name));
                    bool t_isMission = App.Inst.dataMgr.studyWorkMngr.IsRemainMissionWorkOfBook(App.Inst.dataMgr.crntDueDate, Int32.Parse(listBook[i].name));

                    listBook[i].transform.Find("Class").gameObject.SetActive(t_isClass);
                    listBook[i].transform.Find("Mission").gameObject.SetActive(t_isMission);
                }
                else
                {
                    listBook[i].transform.Find("Class").gameObject.SetActive(false);
                    listBook[i].transform.Find("Mission").gameObject.SetActive(false);
                }
            }
        }

        # region 교재 라로고 관련 부분.
        /// <summary>
        /// If the jpg exists it is read, otherwise the png path is read, so a book with neither
        /// falls through to the size check with whatever the read returns.
        /// </summary>
        void LoadTitleFromExternal(GameObject s_obj, int s_textBkNo)
        {
            string t_imgPath = "books/title/";
            string t_imgName = "bk_" + s_textBkNo;     // bk_{교재번호}.{확장자}
            byte[] t_imgByte;

            string t_ext = ResourceSave.IsExist(CmdMngr.instance.GetLocalFilePath() + t_imgPath + t_imgName + ".jpg") ? ".jpg" : ".png";
            t_imgByte = ResourceSave.ReadFileFromExternal(CmdMngr.instance.GetLocalFilePath() + t_imgPath + t_imgName + t_ext);
            // The 250x300 size is only a starting value; LoadImage resizes the texture to the
            // decoded image.
            Texture2D t_img = new Texture2D(250, 300);

            // Data that is null or 250 bytes or shorter is not decoded; the bundled logo is shown
            // instead.
            if(t_imgByte != null && t_imgByte.Length > 250)
            {
                t_img.LoadImage(t_imgByte);
            }
            else
            {
                t_imgPath = "franchise/Logo_image";      // 프랜차이즈 로고 통합 파일
                t_img = Resources.Load(t_imgPath, typeof(Texture2D)) as Texture2D;
                Debug.Log("LobbyManager.LoadTitleFromExternal.2   icon_logo loading.   t_imgName: " + t_imgName);
            }
            Sprite t_sp = Sprite.Create(t_img, new Rect(Vector2.zero, new Vector2(t_img.width, t_img.height)), Vector2.zero);
            s_obj.transform.Find("BookOutline_mask").transform.Find("BookImage").GetComponent<Image>().sprite = t_sp;
        }

        /// <summary>
        /// 파일 다운로드 수행.
        /// </summary>
        /// <returns></returns>
        IEnumerator coroutineDownloadFile;
        /// <summary>
        /// The loop re-reads the queue count on every pass. A download larger than
        /// ResourceSave.MINIMUM_FILE_SIZE is saved and sets isOnLoading, and the next passes poll
        /// every 0.01 s until the jpg is on disk before moving on. A smaller or failed response
        /// skips that book at once. For example, with two queued books, the first saved and the
        /// second failed, the loop needs at least three passes.
        /// </summary>
        IEnumerator DownloadFile()
        {
            Debug.Log("LobbyManager.DownloadFile.0.0.0.0   isOnLoading: " + isOnLoading + "  arrReadyForDownloadQ.Count: " + arrReadyForDownloadQ.Count);
            LoadingImage.Instance.OnLoadingImage();
            int t_loadedCnt = 0;
            while (t_loadedCnt < arrReadyForDownloadQ.Count)        // isOnLoading 이 다운로드 상태더라도 이미 다운로드가 된 부분에 대해서는 Pass 함.
            {
                Debug.Log("LobbyManager.DownloadFile.0.0.0.1.while   isOnLoading: " + isOnLoading + "  arrReadyForDownloadQ.Count: " + arrReadyForDownloadQ.Count);

                if (!isOnLoading)       // 정상 다운로드 처리 부분.
                {
                    BookData t_book = arrReadyForDownloadQ[t_loadedCnt];

                    string t_imgPath = "books/title/";
                    string t_imgName = "bk_" + t_book.textbook_no;     // bk_{교재번호}.{확장자}
                    string t_extend = "jpg";
                    string t_fullPathName = t_imgPath + t_imgName + "." + t_extend;

                    Debug.Log("LobbyManager.DownloadFile.2   t_fullPathName : " + t_fullPathName + "  arrReadyForDownloadQ.Count: " + arrReadyForDownloadQ.Count);
                    // Only the jpg name is requested from the network, even though local lookups
                    // also accept png.
                    WWW www = new WWW(CmdMngr.instance.GetNetworkFilePath() + t_fullPathName);
                    yield return www;

                    Debug.Log("LobbyManager.DownloadFile.4.0.0   t_fullPathName: " + t_fullPathName + "  www.url: " + www.url + "  www.bytes.Length: " + www.bytes.Length);
                    if (www != null && www.bytes.Length > ResourceSave.MINIMUM_FILE_SIZE)
                    {
                        Debug.Log("LobbyManager.DownloadFile.4.0.1   t_fullPathName: " + t_fullPathName + "  www.url: " + www.url + "  www.bytes.Length: " + www.bytes.Length);
                        // After the save, the next pass goes to the polling branch instead of
                        // starting another request.
                        ResourceSave.FileDownload(CmdMngr.instance.GetLocalFilePath() + t_imgPath, t_imgName, t_extend, www);
                        Debug.Log("LobbyManager.DownloadFile.4.0.2   www: " + www + "  imgFile: " + t_imgPath + t_imgName + "  t_fullPathName: " + t_fullPathName + "  www.url: " + www.url + "  www.bytes: " + www.bytes);
                        isOnLoading = true;
                    }
                    else
                    {
                        Debug.Log("LobbyManager.DownloadFile.5.3   www is null.   t_loadedCnt: " + t_loadedCnt);
                        t_loadedCnt++;
                    }
                }
                else           // 첫 번째 파일에 대한 다운로드 처리 부분.
                {
                    BookData t_book = arrReadyForDownloadQ[t_loadedCnt];

                    string t_imgPath = "books/title/";
                    string t_imgName = "bk_" + t_book.textbook_no;     // bk_{교재번호}.{확장자}
                    string t_extend = "jpg";

                    // The index moves on only when the saved file is found; until then this branch
                    // keeps yielding 0.01 s waits.
                    if (ResourceSave.IsExist(CmdMngr.instance.GetLocalFilePath() + t_imgPath + t_imgName + "." + t_extend))
                    {
                        isOnLoading = false;
                        t_loadedCnt++;
                    }
                    yield return new WaitForSeconds(0.01f);
                }
            }
            // 모든 다운로드 완료.
            yield return new WaitForSeconds(0.01f);
            // Every queued book object gets its image here, downloaded or not; a book whose file
            // is still missing or too small shows the logo through LoadTitleFromExternal.
            for (int i = 0; i < arrReadyForDownloadQ.Count; i++)
            {
                BookData t_book = arrReadyForDownloadQ[i];

                string t_imgPath = "books/title/";
                string t_imgName = "bk_" + t_book.textbook_no;     // bk_{교재번호}.{확장자}
                string t_extend = "jpg";
                string t_fullPathName = t_imgPath + t_imgName + "." + t_extend;
                Debug.Log("LobbyManager.DownloadFile.3   m:" + i + "  t_fullPathName: " + t_fullPathName);
                LoadTitleFromExternal(arrTitleVwQ[i], arrReadyForDownloadQ[i].textbook_no);
            }
            // Both queues are cleared together once their images are set, and then the loading
            // overlay is turned off.
            arrReadyForDownloadQ.Clear();
            arrTitleVwQ.Clear();
            LoadingImage.Instance.OffLoadingImage();
        }
        # endregion

        private void SetObjPosition(GameObject _obj)
        {
            _obj.transform.localScale = new Vector3(1, 1, 1);
            _obj.transform.localPosition = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// The button is disabled first so repeated taps cannot start a second disappear animation
        /// or selection. The sequence is stored before the scene handoff.
        /// </summary>
        IEnumerator OnClickBook(int s_bookSeq, GameObject gameObject)
        {
            gameObject.GetComponent<Button>().enabled = false;
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            yield return StartCoroutine(Util.MotionEffect.MotionEffect_Disappear(gameObject, 0.6f));
            App.Inst.dataMgr.SetCurrentBookSeq(s_bookSeq);
            Debug.Log("LobbyManager.OnClickBook  s_bookSeq: " + s_bookSeq);
            SceneManagers.instance.BookSelected();
        }

        // 학습형태 버튼.
        private void OnClickWorktypeButton(int s_idx)
        {
            Debug.Log("LobbyManager.OnClickWorktypeButton  s_idx: " + s_idx);

            switch (s_idx)
            {
                case 0:     // 기본 모드.
                    App.Inst.dataMgr.crntStdWorkTp = (int)WORKTP.DEFAULT;        // 1
                    break;
                case 1:     // 만점받자 모드
                    App.Inst.dataMgr.crntStdWorkTp = (int)WORKTP.PERFECT;        // 3
                    break;
            }
            RefreshUI();
        }

        public void OnEnable()
        {
            Debug.Log("LobbyManager.OnEnable.0");
        }
        /// <summary>
        /// Stops a download that is still running when the lobby is disabled.
        /// </summary>
        public void OnDisable()
        {
            if (coroutineDownloadFile != null)
                StopCoroutine(coroutineDownloadFile);
            Debug.Log("LobbyManager.OnDisable.0");
        }

        private void OnCheckConfigReadyListener()
        {
            Debug.Log("LobbyManager.OnCheckConfigReadyListener.0");
        }

        private void OnFileDownloadDoneListener()
        {
            Debug.Log("LobbyManager.OnFileDownloadDoneListener.0");
        }
        private void OnCheckTODOListReadyListener()
        {
            Debug.Log("LobbyManager.OnCheckTODOListReadyListener.0");
        }
    }
}
