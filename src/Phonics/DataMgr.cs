using System.Collections.Generic;
using UnityEngine;
using Util;

namespace Phonics
{
    /// <summary>
    /// The game's data in one place: run mode, master config, user, current selection (book,
    /// unit, lesson, category, step, sub-step, work type, due date), study work and logs, mole
    /// options and the per-step sound options. Reached as App.Inst.dataMgr; App.Create calls
    /// Create once the tables exist.
    /// </summary>
    public class DataMgr : MonoBehaviour
    {
        /// <summary>
        /// Run mode. Online uses the network API (real or dummy server); offline reads local files,
        /// from StreamingAssets when IsOnlyLocalDummy is set. This build starts offline on the
        /// game's bundled local dummy API.
        /// </summary>
        public class Config
        {
            private static bool _isOnline = false;
            private static bool _isRealService = false;
            private static bool _isOnlyLocalDummy = true;

            // Each setter raises its event only on a change. TriggerEvent goes through
            // EventMngr.instance, which creates the manager when none exists yet.
            public static bool IsOnline
            {
                get { return _isOnline; }
                set
                {
                    if (_isOnline == value) return;
                    _isOnline = value;
                    Debug.Log("DataMgr.Config.IsOnline.set  value: " + value);
                    EventMngr.TriggerEvent(EventMngr.CHANGED_ONLINE_STATE);
                }
            }

            public static bool IsRealService
            {
                get { return _isRealService; }
                set
                {
                    if (_isRealService == value) return;
                    _isRealService = value;
                    Debug.Log("DataMgr.Config.IsRealService.set  value: " + value);
                    EventMngr.TriggerEvent(EventMngr.CHANGED_REALSERVICE_STATE);
                }
            }

            public static bool IsOnlyLocalDummy
            {
                get { return _isOnlyLocalDummy; }
            }

            /// <summary>
            /// The local version, "a.b.c", that the master config's last_version is compared with.
            /// </summary>
            public string GetContentVersion()
            {
                return Application.version;
            }
        }

        /// <summary>
        /// Body of the MASTER_CONFIG reply; the fields are named as its JSON keys. Strings start
        /// empty, because CmdMngr builds paths from them before the first reply arrives.
        /// last_version, last_version_dsc and fetch are filled by Parse_MASTER_CONFIG.
        /// </summary>
        public class MasterConfig
        {
            public string last_version_pc = "";
            public string last_version_pc_dsc = "";
            public string last_version_android_dsc = "";
            public string last_version_ios_dsc = "";
            public string last_version = "";
            public string last_version_dsc = "";

            public string masterconfig_retry_url = "";
            public string api_speech_save_path = "";
            public string realserver_ip = "";
            public string dummyserver_ip = "";
            public string api_service_path = "";
            public string realfile_path = "";
            public string dummyfile_path = "";
            /// <summary>
            /// Callers append "books/..." to it, so it ends with "/".
            /// </summary>
            public string localfile_path = "";
            public string reallog_path = "";
            public string dummylog_path = "";

            public string fetch_pc_real_32 = "";
            public string fetch_pc_real_64 = "";
            public string fetch_pc_test = "";
            public string fetch_android = "";
            public string fetch_ios = "";
            public string fetch = "";

            /// <summary>
            /// "false" stops error reports to the server; any other value lets them through.
            /// </summary>
            public string is_registerrlog = "";
            public bool is_speech_save = false;
            public string config_seed = "";
        }

        public Config config;
        public MasterConfig masterConfig;

        public UserInfo userInfo;
        public StudyWorkMngr studyWorkMngr;
        public BookCmpltLog bkCmpltLog;
        public DataMoleOption dataMoleOption;

        public int crntBookSeq;
        public int crntUnitNo;
        public int crntLssnNo;
        public int crntCtgrNo;
        public int crntStepNo;
        public int crntStepSubNo;
        /// <summary>
        /// StudyInfo.WORKTYPE_CLASSWORK (1) or WORKTYPE_FREEWORK (3); StudyWorkMngr handles no
        /// other value.
        /// </summary>
        public int crntStdWorkTp;
        /// <summary>
        /// yyyyMMdd, the day whose class and mission work is shown and sent.
        /// </summary>
        public string crntDueDate;

        /// <summary>
        /// Steps whose lesson always plays its sentence, so their sound option is fixed on: the
        /// sentence study (category 2, 3 and 4, step 1: scenes Cntt_211/311/411_sntncstudy in
        /// SceneManagers), which never asks IsStepSoundOptionTrue. Keys as GenerateKey makes them.
        /// </summary>
        private static readonly List<string> arrStaticStepOption = new List<string>() { "2_1", "3_1", "4_1" };

        /// <summary>
        /// Saved sound option per step, keyed by GenerateKey. A step with no entry counts as on.
        /// </summary>
        private Dictionary<string, bool> dicStepSndOptn;

        public void Create()
        {
            Debug.Log("DataMgr.Create.0");
            config = new Config();
            masterConfig = new MasterConfig();
            userInfo = new UserInfo();
            studyWorkMngr = new StudyWorkMngr();
            bkCmpltLog = new BookCmpltLog();
            dataMoleOption = new DataMoleOption();
            dicStepSndOptn = new Dictionary<string, bool>();

            // Both work-type sheets are hidden and show sheet 1 for any type but 1; type 3 (free work)
            // keeps every lesson open on any day, where type 1 greys the categories with no work due.
            crntStdWorkTp = (int)WORKTP.PERFECT;
            crntDueDate = DateUtil.GetNowDateYYYYMMDD();
            Debug.Log("DataMgr.Create.1  IsOnline: " + Config.IsOnline + "  IsRealService: " + Config.IsRealService
                + "  IsOnlyLocalDummy: " + Config.IsOnlyLocalDummy + "  crntStdWorkTp: " + crntStdWorkTp + "  crntDueDate: " + crntDueDate);
        }

        public void Delete()
        {
            Debug.Log("DataMgr.Delete.0");
        }

        #region version
        /// <summary>
        /// Server version (masterConfig.last_version) minus local version, per field of "a.b.c":
        /// positive when the server is newer. A missing or non-numeric field counts as 0.
        /// </summary>
        public int VersionGabOfFirst()
        {
            return GetVersionGab(0);
        }

        public int VersionGabOfSecond()
        {
            return GetVersionGab(1);
        }

        public int VersionGabOfThird()
        {
            return GetVersionGab(2);
        }

        private int GetVersionGab(int s_idx)
        {
            return GetVersionField(masterConfig.last_version, s_idx) - GetVersionField(config.GetContentVersion(), s_idx);
        }

        private static int GetVersionField(string s_version, int s_idx)
        {
            int t_no = 0;
            if (string.IsNullOrEmpty(s_version)) return 0;
            string[] arrField = s_version.Split('.');
            if (s_idx < arrField.Length)
            {
                int.TryParse(arrField[s_idx], out t_no);
            }
            return t_no;
        }
        #endregion version

        #region user and selection
        public void ClearUserInfo()
        {
            userInfo = new UserInfo();
        }

        /// <summary>
        /// Clears book, unit, lesson, category, step and sub-step. The work type and due date stay.
        /// </summary>
        public void ClearSelectedInfo()
        {
            crntBookSeq = 0;
            crntUnitNo = 0;
            crntLssnNo = 0;
            crntCtgrNo = 0;
            crntStepNo = 0;
            crntStepSubNo = 0;
        }

        /// <summary>
        /// Another book starts with no unit, lesson or category selected; the same book keeps them,
        /// so the unit list marks where the learner was.
        /// </summary>
        public void SetCurrentBookSeq(int s_bookSeq)
        {
            Debug.Log("DataMgr.SetCurrentBookSeq.0  s_bookSeq: " + s_bookSeq + "  crntBookSeq: " + crntBookSeq);
            if (s_bookSeq != crntBookSeq)
            {
                ClearSelectedInfo();
                crntBookSeq = s_bookSeq;
            }
        }
        #endregion user and selection

        #region book and content
        /// <summary>
        /// Requests the book list, as CmdMngr does after INIT_MYINFO.
        /// </summary>
        public void LoadBookList()
        {
            if (Config.IsRealService)
            {
                string t_body = "{\"class_id\":\"" + userInfo.GetCrntStudyClass().studyClssId + "\"}";
                CmdMngr.instance.SendCommand(CmdMngr.INIT_MYBOOK_LIST, t_body);
            }
            else
            {
                CmdMngr.instance.SendCommand(CmdMngr.INIT_MYBOOK_LIST_DUMMY);
            }
        }

        /// <summary>
        /// null when the book table has no book crntBookSeq.
        /// </summary>
        public BookData GetCurrentBook()
        {
            return App.Inst.tableMgr.Find<BookDataTable>().Find(crntBookSeq);
        }

        public BookData GetBookInfoBySeq(int s_bookSeq)
        {
            return App.Inst.tableMgr.Find<BookDataTable>().Find(s_bookSeq);
        }

        /// <summary>
        /// The book, unit and lesson must exist (BookDataTable.GetCategory); a missing category
        /// gives null.
        /// </summary>
        public Category GetCurrentCategory()
        {
            return App.Inst.tableMgr.Find<BookDataTable>().GetCategory(crntBookSeq, crntUnitNo, crntLssnNo, crntCtgrNo);
        }

        public Content GetCurrentContent()
        {
            return GetCurrentCategory().GetContentByStepInfo(crntStepNo, crntStepSubNo);
        }

        public CtgrStepData GetCurrentCategoryStepSubInfo()
        {
            return App.Inst.tableMgr.Find<CtgrStepDataTable>().Find(crntCtgrNo, crntStepNo, crntStepSubNo);
        }

        /// <summary>
        /// crntStepSubNo + 1 when that sub-step has a step row and a content in the current
        /// category, otherwise 0.
        /// </summary>
        public int GetNextSubStep()
        {
            int t_nextSubNo = crntStepSubNo + 1;
            if (App.Inst.tableMgr.Find<CtgrStepDataTable>().Find(crntCtgrNo, crntStepNo, t_nextSubNo) == null)
            {
                return 0;
            }

            Category t_ctgr = GetCurrentCategory();
            if (t_ctgr == null || t_ctgr.GetContentByStepInfo(crntStepNo, t_nextSubNo) == null)
            {
                return 0;
            }
            return t_nextSubNo;
        }

        /// <summary>
        /// The content with the lowest step above crntStepNo in the current category that has a
        /// step row (SceneManagers.MoveTargetStep needs one), or null when there is none.
        /// </summary>
        public Content GetNextExistContent()
        {
            Category t_ctgr = GetCurrentCategory();
            Content t_next = null;
            if (t_ctgr == null)
            {
                return null;
            }

            for (int i = 0; i < t_ctgr.arrCntt.Count; i++)
            {
                Content t_cntt = t_ctgr.arrCntt[i];
                if (t_cntt.stepNo > crntStepNo
                    && (t_next == null || t_cntt.stepNo < t_next.stepNo)
                    && App.Inst.tableMgr.Find<CtgrStepDataTable>().FindList(crntCtgrNo, t_cntt.stepNo).Count > 0)
                {
                    t_next = t_cntt;
                }
            }
            Debug.Log("DataMgr.GetNextExistContent.1  crntCtgrNo: " + crntCtgrNo + "  crntStepNo: " + crntStepNo + "  next stepNo: " + (t_next == null ? "none" : t_next.stepNo.ToString()));
            return t_next;
        }

        /// <summary>
        /// Up to s_maxCnt quizzes of the current book, in book order or shuffled.
        /// </summary>
        public List<Quiz> GetCurrentBookWordList(int s_maxCnt, bool s_isShuffle)
        {
            List<Quiz> arrQz = new List<Quiz>();
            BookData t_book = GetCurrentBook();
            if (t_book == null)
            {
                return arrQz;
            }

            foreach (Unit t_unit in t_book.arrUnit)
            {
                foreach (Lesson t_lssn in t_unit.arrLssn)
                {
                    foreach (Category t_ctgr in t_lssn.arrCtgr)
                    {
                        foreach (Content t_cntt in t_ctgr.arrCntt)
                        {
                            arrQz.AddRange(t_cntt.arrQz);
                        }
                    }
                }
            }

            if (s_isShuffle)
            {
                ArrayUtil.Shuffle<Quiz>(arrQz);
            }
            if (arrQz.Count > s_maxCnt)
            {
                arrQz.RemoveRange(s_maxCnt, arrQz.Count - s_maxCnt);
            }
            return arrQz;
        }
        #endregion book and content

        #region study work
        /// <summary>
        /// Forgets all class, mission and free work and sets the due date to today.
        /// </summary>
        public void InitStudyDailyList()
        {
            studyWorkMngr.Init();
            crntDueDate = DateUtil.GetNowDateYYYYMMDD();
            Debug.Log("DataMgr.InitStudyDailyList.0  crntDueDate: " + crntDueDate);
        }

        /// <summary>
        /// Finds or creates the StudyInfo of the current selection for crntStdWorkTp and
        /// crntDueDate.
        /// </summary>
        public StudyInfo GetCurrentStudyWorkInfo()
        {
            return studyWorkMngr.GetStudyWorkInfo(crntStdWorkTp, crntDueDate, crntBookSeq, crntUnitNo, crntLssnNo, crntCtgrNo, crntStepNo, crntStepSubNo);
        }

        public void DelFreeWorkStudyInfoOfBook(int s_bookSeq)
        {
            studyWorkMngr.DelFreeWorkStudyInfoOfBook(s_bookSeq);
        }

        public void SetBookCompleteLog(BookCmpltLog s_bkCmpltLog)
        {
            bkCmpltLog = s_bkCmpltLog;
        }

        /// <summary>
        /// File name, without folder or extension, of a recording of quiz s_qzNo at the current
        /// selection, e.g. "rec_10001_1_1_2_1_1_3_0" for book 10001, unit 1, lesson 1, category 2,
        /// step 1, sub-step 1, quiz 3, trial 0.
        /// </summary>
        public string MakeCurrentRecordFileNameOfQuiz(int s_qzNo, int s_trial = 0)
        {
            return "rec_" + crntBookSeq + "_" + crntUnitNo + "_" + crntLssnNo + "_" + crntCtgrNo + "_" + crntStepNo + "_" + crntStepSubNo
                + "_" + s_qzNo + "_" + s_trial;
        }
        #endregion study work

        #region step sound option
        public string GenerateKey(int s_ctgrNo, int s_stepNo)
        {
            return s_ctgrNo + "_" + s_stepNo;
        }

        public static bool IsExistInStaticStepOption(string s_key)
        {
            return arrStaticStepOption.Contains(s_key);
        }

        /// <summary>
        /// True for a static step, otherwise the saved value, and true when none is saved.
        /// </summary>
        public bool IsStepSoundOptionTrue(int s_ctgrNo, int s_stepNo)
        {
            string t_key = GenerateKey(s_ctgrNo, s_stepNo);
            bool t_isTrue;
            if (IsExistInStaticStepOption(t_key))
            {
                return true;
            }
            if (dicStepSndOptn.TryGetValue(t_key, out t_isTrue))
            {
                return t_isTrue;
            }
            return true;
        }

        /// <summary>
        /// A copy for the option popup to edit; PasteStepSoundOption keeps it.
        /// </summary>
        public Dictionary<string, bool> CloneStepSoundOption()
        {
            return new Dictionary<string, bool>(dicStepSndOptn);
        }

        public void PasteStepSoundOption(Dictionary<string, bool> s_dicStepSndOptn)
        {
            dicStepSndOptn = new Dictionary<string, bool>(s_dicStepSndOptn);
        }
        #endregion step sound option
    }
}
