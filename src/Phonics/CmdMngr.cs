/*
 * Routes server commands through one queue. A caller builds a JSON body, and SendCommand wraps it
 * with a header, queues it and hands it to NetworkManager. OnReceiveMessage then matches each
 * reply to the command at the head of that queue, saves it to a local file, parses it and often
 * sends the next command, so startup runs as chains: master config then basic info, and login,
 * user info, book list, completion list and to-do lists. Static dictionaries map each command code
 * to a real-server, dummy-server or local-file path, chosen by DataMgr.Config flags. A coroutine
 * downloads and unpacks a book's zips and media files, while a 30-second Invoke timer, popups and
 * a small auto-retry counter handle late or failed replies; speech scores bypass the queue through
 * RestSharp.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using RestSharp;

namespace Phonics
{
    /// <summary>
    /// The command queue, path tables, latest reply header and auto-retry state are static, so they
    /// belong to the type and are shared by every component. The download fields further down
    /// belong to the instance reached through the instance accessor.
    /// </summary>
    public class CmdMngr : MonoBehaviour
    {
        /// <summary>
        /// Backing field for the instance accessor; Awake may also assign it when the accessor
        /// finds nothing.
        /// </summary>
        private static CmdMngr _instance = null;

        // 서버에 보낼 때, 보내지지 않은 상태에서는 queue에 저장된다. (최종적으로 queue에 있는 것을 일단 서버로 보낸다.)
        public static List<CmdSndObj> cmdSndQueue = null;

        // dictionary for error command code
        public static Dictionary<string, string> dicErrorCode = null;

        // dictionary for network api url
        public static Dictionary<string, string> dicCmdNetRealAPI = null;
        
        // dictionary for network api url
        public static Dictionary<string, string> dicCmdNetDummyAPI = null;
        
        // dictionary for local api url
        public static Dictionary<string, string> dicCmdLocalAPI = null;


        // 명령어 코드 Table
        public const string E000 = "E000";

        public const string E101 = "E101";
        public const string E102 = "E102";
        public const string E103 = "E103";
        public const string E104 = "E104";
        public const string E105 = "E105";
        public const string E106 = "E106";
        public const string E107 = "E107";
        public const string E108 = "E108";

        public const string E201 = "E201";
        public const string E202 = "E202";

        public const string E301 = "E301";

        public const string E701 = "E701";
        public const string E702 = "E702";
        public const string E703 = "E703";
        public const string E704 = "E704";
        public const string E801 = "E801";
        public const string E802 = "E802";
        public const string E803 = "E803";
        public const string E804 = "E804";

        // 명령어 코드 value define
        public const string MASTER_CONFIG        = "010102";
        public const string MASTER_CONFIG_RETRY  = "010102_retry";
        public const string MASTER_BASICINFO     = "010103";

        public const string INIT_LOGIN          = "020101";
        public const string INIT_LOGOUT         = "020102";
        public const string INIT_MYINFO         = "020201";
        public const string INIT_MYBOOK_LIST    = "020202";
        public const string INIT_MYBOOK_LIST_DUMMY    = "020202_dummy";
        public const string INIT_MYBOOK_DSC     = "020203";
        public const string INIT_MYBOOK_UNITLIST = "020204";
        public const string INIT_BOOKSTUDY_COMPLETE_LIST    = "020206";
        public const string INIT_TODO_CLASSWORK_LIST        = "020301";
        public const string INIT_TODO_MISSIONWORK_LIST      = "020302";
        public const string INIT_STUDY_LOG_LIST             = "020303";
        public const string INIT_GAME_MOLE_START = "020501";
        public const string INIT_GAME_MOLE_END = "020502";

        public const string REGIST_STUDY_LOG       = "030101";
        public const string REGIST_BOOKSTUDY_COMPLETE       = "030102";

        public const string REGIST_ERRORREPORT   = "120101";

        public const string DOWNLOAD_BOOK        = "130101";
        public const string UPLOAD_RECORD_LIST   = "140101";


        /// <summary>
        /// Refilled by OnReceiveMessage for each reply that matches a queued command: ver, datetime
        /// and apicode come from the sent command, and only err_code comes from the reply itself.
        /// </summary>
        public static CmdRcvHeader latesCmdRcvHeader = new CmdRcvHeader();

        /// <summary>
        /// Sent as data_key by SaveRecognitionToServer; it stays an empty string until something
        /// outside this class sets it.
        /// </summary>
        public string valueDataKey = "";

        /// <summary>
        /// Seconds that Invoke waits before AutoRetryCommand resends a failed study-log or
        /// book-complete registration.
        /// </summary>
        private const float autoRetryTarCmdElapse     = 3;
        private const int   MAX_MANUALRETRY_TARCOMMAND_CNT = 2;
        /// <summary>
        /// Compared by IsRetryAutoCommandOverflow; with a value of 3 a failing registration is
        /// resent three times before its failure event fires.
        /// </summary>
        private const int   MAX_AUTORETRY_TARCOMMAND_CNT = 3;

        /// <summary>
        /// Seconds before TimeoutOfCommandResponse runs for a sent command; SaveRecognitionToServer
        /// reuses it as a RestSharp timeout of 30 × 1000 = 30000 milliseconds.
        /// </summary>
        private const float TIMEOUT_COMMAND_RESPONSE     = 30;
        /// <summary>
        /// The command AutoRetryCommand resends. Only the latest failed registration is kept, and
        /// it stays set after the resend.
        /// </summary>
        private static CmdSndObj autoRetryTarCmdObj        = null;
        /// <summary>
        /// Counts auto-retries in a row; OnReceiveMessage sets it back to 0 whenever any reply
        /// carries E000.
        /// </summary>
        private static int       autoRetryTarCmdCnt        = 0;


        /// <summary>
        /// Lazy singleton accessor: it first looks for a live component in the loaded scenes, and
        /// only when none exists creates a GameObject named CmdMngr, adds the component and
        /// initializes it.
        /// </summary>
        public static CmdMngr instance
        {
            get
            {
                // UnityEngine.Object overloads the bool test, so a destroyed component counts as
                // missing here as well as a null reference.
                if (!_instance)
                {
                    _instance = (CmdMngr)FindObjectOfType(typeof(CmdMngr));
                    Debug.Log("CmdMngr.get 0.0  instance: " + _instance);
                    if (!_instance)
                    {
                        var container = new GameObject();
                        container.name = "CmdMngr";
                        _instance = container.AddComponent(typeof(CmdMngr)) as CmdMngr;
                        // Create builds the static queue and path tables and sets isReady. Start
                        // is called by hand right afterwards, so it runs once here and again when
                        // Unity calls it.
                        _instance.Create();
                        _instance.Start();
                        Debug.Log("CmdMngr.get.0.1 _instance is null");
                    }
                }
                return _instance;
            }
        }


        /// <summary>
        /// Relative paths under books/bk_&lt;seq&gt;/ that DownloadFile finds missing locally and
        /// then fetches in its last step; each DownloadFile run replaces the list with a new one.
        /// </summary>
        private List<string> arrReadyForDownloadQ;
        /// <summary>
        /// A flag with two uses. DownloadZipFile holds it true while a zip request is in flight,
        /// and DownloadFile polls it. In the media-fetch step it means instead that a fetched file
        /// has been handed to ResourceSave and has not yet appeared on disk.
        /// </summary>
        private bool isOnLoading = false;
        
        /// <summary>
        /// The current HEAD or GET request of DownloadFile. It is replaced for each probe, and
        /// after each zip download it is aborted, disposed and set to null.
        /// </summary>
        private UnityWebRequest zipFileReq = null;
        /// <summary>
        /// Sum of the Content-Length headers of the zips that will be downloaded; a missing or
        /// unparsable header adds 0 through int.TryParse.
        /// </summary>
        private int zipFileTotalLen         = 0;
        /// <summary>
        /// Bytes of the zips already finished in this run. They are added to the running request's
        /// bytes so the progress percentage spans all zips.
        /// </summary>
        private int zipFileDownloaded       = 0;


        /// <summary>
        /// Set true only at the end of Create, once every table has been filled.
        /// </summary>
        public bool isReady = false;

        void Awake()
        {
            Debug.Log("CmdMngr.Awake.0");
            if (CmdMngr.instance == null)
            {
                Debug.Log("CmdMngr.Awake.a.2  instance is null    try instance: " + instance);
                _instance = this;
            }
            // Keeps this object across scene loads, so pending Invoke timers and running download
            // coroutines are not stopped by a scene change.
            DontDestroyOnLoad(this);
        }

        // Start is called before the first frame update
        public void Start()
        {
            Debug.Log("CmdMngr.Start.0");
        }

        /// <summary>
        /// Fills the static tables. Because each collection is created new before the Add calls, a
        /// second call replaces the tables instead of throwing on duplicate keys, and it also
        /// empties the command queue.
        /// </summary>
        private void Create()
        {
            // A new list drops any commands still waiting from an earlier call.
            cmdSndQueue = new List<CmdSndObj>();

            // Display or log text for each error-code constant. E000 is the code OnReceiveMessage
            // treats as success.
            dicErrorCode  = new Dictionary<string, string>();
            dicErrorCode.Add(E000, "OK");
            dicErrorCode.Add(E101, "최신 버전이 아닙니다.\n" + "최신 버전을 설치 해 주세요.");
            dicErrorCode.Add(E102, "죄송합니다. IP 접근이 거부 되었습니다.");
            dicErrorCode.Add(E103, "존재하지 않는 ID 입니다.");
            dicErrorCode.Add(E104, "ID와 Password가 일치하지 않습니다.");
            dicErrorCode.Add(E105, "회원정보가 잘못 됐습니다.");
            dicErrorCode.Add(E106, "수업반이 배정되지 않았네요.\n" + "선생님께 문의하세요.");
            dicErrorCode.Add(E107, "현재 소속학원이 이용가능 상태가 아닙니다.\n" + "선생님께 문의하세요.");
            dicErrorCode.Add(E108, "이용자 목록에 소속되 있지 않습니다.\n" + "선생님께 문의하세요.");
            dicErrorCode.Add(E201, "DENY_FUNCCODE");
            dicErrorCode.Add(E202, "입력값 형식이 잘못 됐습니다.");
            dicErrorCode.Add(E301, "OUT_OF_RANGE");
            dicErrorCode.Add(E701, "Excel parsing error");
            dicErrorCode.Add(E702, "File for quiz is not exist");
            dicErrorCode.Add(E703, "Sound file was not fetched");
            dicErrorCode.Add(E704, "try...catch");
            dicErrorCode.Add(E801, "Step_seq is zero");
            dicErrorCode.Add(E802, "StudyLog regist was failed");
            dicErrorCode.Add(E803, "Save local file was failed");
            dicErrorCode.Add(E804, "Network response error");


            // Each command code gets an entry in up to three tables, and GetAPIPath picks one
            // table by config. Real entries are paths under the real server's service path, while
            // dummy and local entries name text files.
            dicCmdNetRealAPI = new Dictionary<string, string>();
            dicCmdNetDummyAPI = new Dictionary<string, string>();
            dicCmdLocalAPI = new Dictionary<string, string>();
            dicCmdNetRealAPI.Add(MASTER_CONFIG, ServerConfigure.GetMasterConfigURI());
            dicCmdNetDummyAPI.Add(MASTER_CONFIG, ServerConfigure.GetMasterConfigURI());
            dicCmdLocalAPI.Add(MASTER_CONFIG, ServerConfigure.GetLocalMasterConfigURI());
            
            // The retry entry reads PlayerPrefs, which OnReceiveMessage updates from each master
            // config reply; until a value has been saved, GetString returns its default.
            dicCmdNetRealAPI.Add(MASTER_CONFIG_RETRY, PlayerPrefs.GetString("masterconfig_retry_url"));
            dicCmdNetDummyAPI.Add(MASTER_CONFIG_RETRY, PlayerPrefs.GetString("masterconfig_retry_url"));
            // Locally the retry resolves to the same file as MASTER_CONFIG until
            // InitMasterconfigRetryCommandDictionary replaces it with the stored URL.
            dicCmdLocalAPI.Add(MASTER_CONFIG_RETRY, ServerConfigure.GetLocalMasterConfigURI());
            dicCmdNetRealAPI.Add(MASTER_BASICINFO, "master/masterBasicInfo.do");
            dicCmdNetDummyAPI.Add(MASTER_BASICINFO, "dummy_api/master_basicinfo4.txt");
            dicCmdLocalAPI.Add(MASTER_BASICINFO, "dummy_api/master_basicinfo4.txt");

            dicCmdNetRealAPI.Add(INIT_LOGIN, "userinfo/login.do");
            dicCmdNetDummyAPI.Add(INIT_LOGIN, "dummy_api/init_login.txt");
            dicCmdLocalAPI.Add(INIT_LOGIN, "dummy_api/init_login.txt");

            dicCmdNetRealAPI.Add(INIT_MYINFO, "userinfo/myinfo.do");
            dicCmdNetDummyAPI.Add(INIT_MYINFO, "dummy_api/init_myinfo_a.txt");
            dicCmdLocalAPI.Add(INIT_MYINFO, "dummy_api/init_myinfo_a.txt");

            dicCmdNetRealAPI.Add(INIT_MYBOOK_LIST, "study/myBookInfo.do");
            dicCmdNetDummyAPI.Add(INIT_MYBOOK_LIST, "dummy_api/init_mybook_list_real.txt");
            dicCmdLocalAPI.Add(INIT_MYBOOK_LIST, "dummy_api/init_mybook_list_real.txt");
            
            // The dummy book list has no real-table entry. It is sent only when IsRealService is
            // false, which leads GetAPIPath to the dummy or local table.
            dicCmdNetDummyAPI.Add(INIT_MYBOOK_LIST_DUMMY, "dummy_api/init_mybook_list_dummy.txt");
            dicCmdLocalAPI.Add(INIT_MYBOOK_LIST_DUMMY, "dummy_api/init_mybook_list_dummy.txt");

            dicCmdNetRealAPI.Add(INIT_MYBOOK_DSC, "study/myBookInfoDsc.do");
            dicCmdNetDummyAPI.Add(INIT_MYBOOK_DSC, "dummy_api/init_mybook_dsc.txt");
            dicCmdLocalAPI.Add(INIT_MYBOOK_DSC, "dummy_api/init_mybook_dsc.txt");

            dicCmdNetRealAPI.Add(INIT_MYBOOK_UNITLIST, "study/myBookUnitInfo.do");
            dicCmdNetDummyAPI.Add(INIT_MYBOOK_UNITLIST, "dummy_api/init_mybook_unitlist.txt");
            dicCmdLocalAPI.Add(INIT_MYBOOK_UNITLIST, "dummy_api/init_mybook_unitlist.txt");

            dicCmdNetRealAPI.Add(INIT_BOOKSTUDY_COMPLETE_LIST, "study/bookStudyCompleteInfo.do");
            dicCmdNetDummyAPI.Add(INIT_BOOKSTUDY_COMPLETE_LIST, "dummy_api/init_bookstudy_complete_list.txt");
            dicCmdLocalAPI.Add(INIT_BOOKSTUDY_COMPLETE_LIST, "dummy_api/init_bookstudy_complete_list.txt");
            
            dicCmdNetRealAPI.Add(INIT_TODO_CLASSWORK_LIST, "study/todoClassworkList.do");
            dicCmdNetDummyAPI.Add(INIT_TODO_CLASSWORK_LIST, "dummy_api/init_todo_classwork_list2.txt");
            dicCmdLocalAPI.Add(INIT_TODO_CLASSWORK_LIST, "dummy_api/init_todo_classwork_list2.txt");
            
            dicCmdNetRealAPI.Add(INIT_TODO_MISSIONWORK_LIST, "study/todoMissionworkList.do");
            dicCmdNetDummyAPI.Add(INIT_TODO_MISSIONWORK_LIST, "dummy_api/init_todo_missionwork_list2.txt");
            dicCmdLocalAPI.Add(INIT_TODO_MISSIONWORK_LIST, "dummy_api/init_todo_missionwork_list2.txt");
            
            dicCmdNetRealAPI.Add(INIT_STUDY_LOG_LIST, "studyresult/myStudyLog.do");
            dicCmdNetDummyAPI.Add(INIT_STUDY_LOG_LIST, "dummy_api/init_study_log_list3.txt");
            dicCmdLocalAPI.Add(INIT_STUDY_LOG_LIST, "dummy_api/init_study_log_list3.txt");

            dicCmdNetRealAPI.Add(INIT_GAME_MOLE_START, "study/gameMoleStart.do");
            dicCmdNetDummyAPI.Add(INIT_GAME_MOLE_START, "dummy_api/init_game_mole_start.txt");
            dicCmdLocalAPI.Add(INIT_GAME_MOLE_START, "dummy_api/init_game_mole_start.txt");
            
            dicCmdNetRealAPI.Add(INIT_GAME_MOLE_END, "study/gameMoleEnd.do");
            dicCmdNetDummyAPI.Add(INIT_GAME_MOLE_END, "dummy_api/init_game_mole_end.txt");
            dicCmdLocalAPI.Add(INIT_GAME_MOLE_END, "dummy_api/init_game_mole_end.txt");

            dicCmdNetRealAPI.Add(REGIST_STUDY_LOG, "studyresult/myStudyResultAdd.do");
            dicCmdNetDummyAPI.Add(REGIST_STUDY_LOG, "dummy_api/regist_study_log.txt");
            dicCmdLocalAPI.Add(REGIST_STUDY_LOG, "dummy_api/regist_study_log.txt");
            
            dicCmdNetRealAPI.Add(REGIST_BOOKSTUDY_COMPLETE, "studyresult/bookStudyComplete.do");
            dicCmdNetDummyAPI.Add(REGIST_BOOKSTUDY_COMPLETE, "dummy_api/regist_bookstudy_complete.txt");
            dicCmdLocalAPI.Add(REGIST_BOOKSTUDY_COMPLETE, "dummy_api/regist_bookstudy_complete.txt");
            
            dicCmdNetRealAPI.Add(REGIST_ERRORREPORT, "errorReport/errorReportAdd.do");
            dicCmdNetDummyAPI.Add(REGIST_ERRORREPORT, "dummy_api/regist_errorreport.txt");
            dicCmdLocalAPI.Add(REGIST_ERRORREPORT, "dummy_api/regist_errorreport.txt");

            dicCmdNetRealAPI.Add(DOWNLOAD_BOOK, "");
            dicCmdNetDummyAPI.Add(DOWNLOAD_BOOK, "dummy_api/download_book.txt");
            dicCmdLocalAPI.Add(DOWNLOAD_BOOK, "dummy_api/download_book.txt");

            dicCmdNetRealAPI.Add(UPLOAD_RECORD_LIST, "");
            dicCmdNetDummyAPI.Add(UPLOAD_RECORD_LIST, "dummy_api/upload_record_list.txt");
            dicCmdLocalAPI.Add(UPLOAD_RECORD_LIST, "dummy_api/upload_record_list.txt");

            isReady = true;
        }

        /// <summary>
        /// Two flags choose among four paths. Online and real service gives the real server; online
        /// otherwise gives the dummy server; offline with IsOnlyLocalDummy gives the
        /// StreamingAssets copy; offline otherwise gives the persistent-data file that
        /// OnReceiveMessage writes replies to.
        /// </summary>
        public string GetAPIPath(string s_cmdCode)
        {
            string t_url = "";

            if(DataMgr.Config.IsOnline)
            {
                if(DataMgr.Config.IsRealService)
                {
                    t_url = this.GetNetworkRealAPIPath(s_cmdCode);
                }
                else
                {
                    t_url = this.GetNetworkDummyAPIPath(s_cmdCode);
                }
            }
            else
            {
                if(DataMgr.Config.IsOnlyLocalDummy)
                {
                    t_url = GetLocalStreamingAssetsAPIPath(s_cmdCode);
                }
                else
                {
                    t_url = GetLocalPersistentAPIPath(s_cmdCode);
                }
            }

            return t_url;
        }

        /// <summary>
        /// The server address, service path and table entry are joined by plain concatenation, so
        /// any separators must already be in the master config values. An unknown code leaves
        /// t_path null, which concatenation treats as empty, so the result is the base address
        /// alone.
        /// </summary>
        public string GetNetworkRealAPIPath(string s_cmdCode)
        {
            string t_path = "";
            dicCmdNetRealAPI.TryGetValue(s_cmdCode, out t_path);
            return App.Inst.dataMgr.masterConfig.realserver_ip + App.Inst.dataMgr.masterConfig.api_service_path + t_path;
        }

        /// <summary>
        /// Built like the real path, but on dummyserver_ip with the dummy table.
        /// </summary>
        public string GetNetworkDummyAPIPath(string s_cmdCode)
        {
            string t_path = "";
            dicCmdNetDummyAPI.TryGetValue(s_cmdCode, out t_path);
            return App.Inst.dataMgr.masterConfig.dummyserver_ip + App.Inst.dataMgr.masterConfig.api_service_path + t_path;
        }

        /// <summary>
        /// Path.Combine adds one separator between the StreamingAssets root and the service path
        /// plus file name taken from the local table.
        /// </summary>
        public string GetLocalStreamingAssetsAPIPath(string s_cmdCode)
        {
            string t_path = "";
            dicCmdLocalAPI.TryGetValue(s_cmdCode, out t_path);
            return System.IO.Path.Combine(Application.streamingAssetsPath, App.Inst.dataMgr.masterConfig.api_service_path + t_path);
        }

        /// <summary>
        /// Also used by OnReceiveMessage to choose where each reply is cached, so this path decides
        /// the cached file name.
        /// </summary>
        public string GetLocalPersistentAPIPath(string s_cmdCode)
        {
            string t_path = "";
            dicCmdLocalAPI.TryGetValue(s_cmdCode, out t_path);
            Debug.Log("CmdMngr.GetLocalPersistentAPIPath  s_cmdCode: " + s_cmdCode + "  t_path: " + t_path);
            return System.IO.Path.Combine(Application.persistentDataPath, App.Inst.dataMgr.masterConfig.api_service_path + t_path);
        }

        /// <summary>
        /// Root URL for book zips and media files. DownloadFile appends relative names such as
        /// books/bk_&lt;seq&gt;_&lt;ver&gt;.zip directly to it.
        /// </summary>
        public string GetNetworkFilePath()
        {
            string t_path = "";

            if(DataMgr.Config.IsRealService)
            {
                t_path = App.Inst.dataMgr.masterConfig.realfile_path;
            }
            else
            {
                t_path = App.Inst.dataMgr.masterConfig.dummyfile_path;
            }
            return t_path;
        }

        /// <summary>
        /// Local root for book files, joined to localfile_path with "/". DownloadFile appends
        /// books/... straight after the result, so any trailing separator has to come from
        /// localfile_path.
        /// </summary>
        public string GetLocalFilePath()
        {
            string t_path = "";
            if (DataMgr.Config.IsOnlyLocalDummy)
            {
                t_path = Application.streamingAssetsPath + "/" + App.Inst.dataMgr.masterConfig.localfile_path;
            }
            else
            {
                t_path = Application.persistentDataPath + "/" + App.Inst.dataMgr.masterConfig.localfile_path;
            }
            return t_path;
        }
        /// <summary>
        /// Unlike GetLocalFilePath, this always points under persistent data, whatever
        /// IsOnlyLocalDummy says.
        /// </summary>
        public string GetFileRecordPath()
        {
            string t_path = Application.persistentDataPath + "/" + App.Inst.dataMgr.masterConfig.localfile_path;
            return t_path;
        }

        /// <summary>
        /// Picks reallog_path or dummylog_path by IsRealService, the same switch GetNetworkFilePath
        /// uses.
        /// </summary>
        public string GetLogPath()
        {
            string t_path = "";

            if(DataMgr.Config.IsRealService)
            {
                t_path = App.Inst.dataMgr.masterConfig.reallog_path;
            }
            else
            {
                t_path = App.Inst.dataMgr.masterConfig.dummylog_path;
            }
            return t_path;
        }

        /// <summary>
        /// userId is stored before the send because MakeSendHeader copies it into the header. The
        /// password travels only in the body, under the key user_pw.
        /// </summary>
        public void RequestLogin(string user_id, string user_pwd)
        {
            App.Inst.dataMgr.userInfo.userId = user_id;
            string t_body = Newtonsoft.Json.JsonConvert.SerializeObject(new { user_pw = user_pwd });
            Debug.Log("CmdMngr.RequestLogin.1.1.1  user_id: " + user_id);
            SendCommand(INIT_LOGIN, t_body);
        }

        /// <summary>
        /// In real service the argument becomes book_seq. Otherwise the argument is not read: the
        /// body takes crntBookSeq and adds worktype 3, the same shape the unit-list reply handler
        /// sends for the study log list.
        /// </summary>
        public void RequestUnitListOfBook(int s_book_seq)
        {
            Debug.Log("CmdMngr.RequestUnitListOfBook.0");
            string t_body = "";
            if(DataMgr.Config.IsRealService)
            {
                t_body = "{\"class_id\":\"" + App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId + "\", \"book_seq\":" + s_book_seq.ToString() + "}";
                SendCommand(INIT_MYBOOK_UNITLIST, t_body);
            }
            else
            {
                t_body = "{\"class_id\":\"" + App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId + "\", \"book_seq\":" + App.Inst.dataMgr.crntBookSeq.ToString() + ", \"worktype\":3}";
                SendCommand(INIT_MYBOOK_UNITLIST, t_body);
            }
        }

        /// <summary>
        /// Json.NET turns the anonymous type's member names into JSON keys, so the parameter names
        /// never reach the server. A null playCategories throws at ToArray, and the catch only logs
        /// it, so no command is sent.
        /// </summary>
        public void RequestGameMoleStart(string classId, int bookSeq, string startUnitName, string startLessonName, string endUnitName, string endLessonName, int playLevel, int playTime, float playSpeed, int playMode, List<string> playCategories)
        {
            try
            {
                var data = new
                {
                    class_id = classId,
                    book_seq = bookSeq,
                    start_unit_nm = startUnitName,
                    start_lesson_nm = startLessonName,
                    end_unit_nm = endUnitName,
                    end_lesson_nm = endLessonName,
                    pt_level = playLevel,
                    pt_playtime = playTime,
                    pt_speed = playSpeed,
                    pt_extra = playMode,
                    pt_category = playCategories.ToArray()
                };

                string jsonBbody = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                Debug.Log("CmdMngr.RequestGameMoleStart.1.1.1  jsonBbody: " + jsonBbody);

                SendCommand(INIT_GAME_MOLE_START, jsonBbody);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Same pattern with three keys. When this reply arrives, OnReceiveMessage raises TopScore
        /// if the game's current score beats it.
        /// </summary>
        public void RequestGameMoleEnd(string classId, int bookSeq, int playScore)
        {
            try
            {
                var data = new
                {
                    class_id = classId,
                    book_seq = bookSeq,
                    score = playScore
                };

                string jsonBbody = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                Debug.Log("CmdMngr.RequestGameMoleEnd.1.1.1  jsonBbody: " + jsonBbody);

                SendCommand(INIT_GAME_MOLE_END, jsonBbody);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }


        /// <summary>
        /// Sends "{}" as the body, so the empty-string branch in the main overload is not taken
        /// from here.
        /// </summary>
        public void SendCommand(string s_cmdNm)
        {
            SendCommand(s_cmdNm, "{}");
        }
        /// <summary>
        /// Builds the wire text, removes duplicates against the queue, queues the command and hands
        /// the text to NetworkManager. Commands are queued even though NetworkManager may answer
        /// later, which is why replies are matched by queue position.
        /// </summary>
        public void SendCommand(string s_cmdNm, string s_body)
        {
            Debug.Log("CmdMngr.SendCommand.0  s_cmdNm: " + s_cmdNm);
            // The header is serialized as a whole pack. Its closing brace is then cut and the body
            // appended with a new brace: text ending in "}}" loses its last "}" and gains ,
            // "body":{...} plus "}". The body is inserted as-is, so it must already be valid JSON,
            // and an empty body becomes {}.
            CmdSndHeader t_header = instance.MakeSendHeader(s_cmdNm);
            string t_headerStr    = instance.MakeSendHeaderStr(t_header);
            // convert head combined with body str
            t_headerStr = t_headerStr.Substring(0, t_headerStr.Length - 1);
            if (s_body.Equals(""))
            {
                t_headerStr += ", \"body\":{}}";
            }
            else
            {
                t_headerStr = t_headerStr + ", \"body\":" + s_body + "}";
            }

            // A command that CmdSndObj.IsEqualCmdType matches against a queued one, given this
            // header and body, is not sent again. Repeated sends therefore do not stack up while a
            // reply is pending.
            if (false == this.IsExistSendCmdQue(t_header, s_body))
            {//queue에서 기다리고 있지 않은 command일 때 command queue에 넣는다.
                // Queued before the send, so the command is already in the queue when its reply
                // reaches OnReceiveMessage.
                AddCommandSendQueue(t_header, s_body);
                if (!s_cmdNm.Equals(REGIST_ERRORREPORT))
                {
                    // Each send schedules its own 30-second timer, and OnReceiveMessage cancels
                    // every pending timer of this name at once. Error reports get no timer and
                    // pass 0 instead of 2 to SendToMessage.
                    this.Invoke("TimeoutOfCommandResponse", TIMEOUT_COMMAND_RESPONSE);
                    NetworkManager.instance.SendToMessage(s_cmdNm, t_headerStr, 2);
                }
                else
                {
                    NetworkManager.instance.SendToMessage(s_cmdNm, t_headerStr, 0);
                }
            }
            else //queue에서 기다리고 있은 command일 때, 
            {
                Debug.Log("CmdMngr.SendCommand.1.else  exist command type s_cmdNm: " + s_cmdNm + "  s_body: " + s_body);
            }
        }

        /// <summary>
        /// Linear scan that returns on the first match; an empty queue gives false.
        /// </summary>
        private bool IsExistSendCmdQue(CmdSndHeader s_header, string s_body)
        {
            for (int i = 0; i < cmdSndQueue.Count; i++)
            {
                if (cmdSndQueue[i].IsEqualCmdType(s_header, s_body))
                {
                    return true;
                }
            }
            return false;
        }

        //
        // Command Queue
        //
        private void AddCommandSendQueue(CmdSndHeader s_header, string s_body)
        {
            // Keeping header and body together lets AutoRetryCommand and the failure popup resend
            // the same apicode and body later.
            CmdSndObj t_cmd = new CmdSndObj();
            t_cmd.InitSendData(s_header, s_body);
            cmdSndQueue.Add(t_cmd);
        }

        /// <summary>
        /// Returns null instead of throwing when the index is at or past the end; it is called with
        /// 0 to peek at the head for timeouts and popups.
        /// </summary>
        private CmdSndObj GetCommandSendQueue(int s_idx)
        {
            if (cmdSndQueue.Count > s_idx)
            {
                return cmdSndQueue[s_idx];
            }
            return null;
        }

        /// <summary>
        /// Removes from the front and returns null on an empty queue. OnReceiveMessage calls it
        /// once per handled reply, which keeps later replies lined up with later commands.
        /// </summary>
        public CmdSndObj ShiftCommandSendQueue()
        {
            CmdSndObj t_obj = null;
            if (cmdSndQueue.Count > 0)
            {
                t_obj = cmdSndQueue[0];
                cmdSndQueue.RemoveAt(0);
            }
            return t_obj;
        }

        /// <summary>
        /// Peeks at the front without removing it; OnReceiveMessage uses this to learn which
        /// command a reply belongs to.
        /// </summary>
        public CmdSndObj GetCommandSendQueueAtFirst()
        {
            if (cmdSndQueue.Count > 0)
            {
                return cmdSndQueue[0];
            }
            return null;
        }

        /// <summary>
        /// Returns the first queued command whose apicode equals the given code exactly, using
        /// ordinal, case-sensitive string Equals, or null.
        /// </summary>
        public CmdSndObj GetCommandSendQueueAtFirst(string s_cmdNm)
        {
            for (int i = 0; i < cmdSndQueue.Count; i++)
            {
                if (s_cmdNm.Equals(cmdSndQueue[i].cmdSndHeader.apicode))
                {
                    return cmdSndQueue[i];
                }
            }
            return null;
        }

        #region Response Function
        /// <summary>
        /// Worked count: failures seen at counts 0, 1 and 2 each schedule a resend and raise the
        /// count to 1, 2 and 3. The fourth failure finds 3, which is not below
        /// MAX_AUTORETRY_TARCOMMAND_CNT, so it returns true and the failure event fires.
        /// </summary>
        public bool IsRetryAutoCommandOverflow()
        {
            if (autoRetryTarCmdCnt < MAX_AUTORETRY_TARCOMMAND_CNT)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs 30 seconds after a send unless a reply cancelled it. The head command stays queued,
        /// its apicode goes out with TIMEOUT_COMMANDRESPONSE, and the E802 bug log reads e.g.
        /// "30sec Timeout." with "(none)" when the queue is empty.
        /// </summary>
        private void TimeoutOfCommandResponse()
        {
            Debug.Log("CmdMngr.TimeoutOfCommandResponse.0");
            CmdSndObj t_cmd = GetCommandSendQueue(0);

            string t_apicode = "(none)";
            string t_apiurl  = "(none)";

            if (t_cmd != null)
            {
                t_apicode = t_cmd.cmdSndHeader.apicode;
                ExtEventMngr.TriggerEvent(ExtEventMngr.TIMEOUT_COMMANDRESPONSE, t_apicode);
            }

            CstmDebug.RegistBugLog(CmdMngr.E802, TIMEOUT_COMMAND_RESPONSE.ToString() + "sec Timeout.  api code: " + t_apicode + "  apiurl: " + t_apiurl, true);

        }

        /// <summary>
        /// The reply text carries no link to its command here. It is always matched to the queue
        /// head, so replies must come back in the order the commands were sent.
        /// </summary>
        public void OnReceiveMessage(string s_msg)
        {
            // The timers are cancelled before parsing, so a reply that fails to parse still stops
            // them.
            this.CancelInvoke("TimeoutOfCommandResponse");
            Debug.Log("CmdMngr.OnReceiveMessage.0  cmdSndQueue.Count: " + cmdSndQueue.Count + "  s_msg: " + s_msg);
            MsgRcvPack t_rcvPack = new MsgRcvPack();
            try
            {
                t_rcvPack = Newtonsoft.Json.JsonConvert.DeserializeObject<MsgRcvPack>(s_msg);
            }
            catch (System.Exception e)
            {
                // On a parse failure the head command is removed, as its reply has come, so the
                // next reply is matched to the next command.
                ShiftCommandSendQueue();
                string t_logMsg = "API Data parsing에 문제가 있습니다.   e: " + e.ToString();

                Debug.LogException(e);
                PopupMngr.DebugPopup("API Error", t_logMsg, POPUPSTYLE.OK);
                CstmDebug.RegistBugLog(CmdMngr.E202, t_logMsg + "         " + t_rcvPack.head.err_code + "\n" + s_msg, true);
                ExtEventMngr.TriggerEvent(ExtEventMngr.ERROR_COMMAND, t_rcvPack.head.err_code);

                return;
            }

            // A reply that arrives with nothing queued is ignored without being saved.
            CmdSndObj t_cmd = GetCommandSendQueueAtFirst();
            if (t_cmd == null)
            {
                Debug.Log("CmdMngr.OnReceiveMessage.0.1  but received cmd is null.");
                return;
            }
            latesCmdRcvHeader.ver = t_cmd.cmdSndHeader.ver;
            latesCmdRcvHeader.datetime = t_cmd.cmdSndHeader.datetime;
            latesCmdRcvHeader.apicode = t_cmd.cmdSndHeader.apicode;
            latesCmdRcvHeader.err_code = t_rcvPack.head.err_code;

            Debug.Log("CmdMngr.OnReceiveMessage.0.2  t_cmd.cmdCode: " + latesCmdRcvHeader.apicode);

            // Error-report replies are removed from the queue without being saved or parsed.
            if (latesCmdRcvHeader.apicode.Equals(CmdMngr.REGIST_ERRORREPORT))
            {
                ShiftCommandSendQueue();
                return;
            }

            // For master config, the head is dropped and the command is sent again through
            // MASTER_CONFIG_RETRY; an E804 on that retry takes the popup branch. Other commands
            // stay at the head while the popup asks, so OnNoticePopupAPIResponseFail can find them
            // with GetCommandSendQueue(0).
            if (latesCmdRcvHeader.err_code.Equals(CmdMngr.E804))
            {
                if(latesCmdRcvHeader.apicode == CmdMngr.MASTER_CONFIG)
                {
                    ShiftCommandSendQueue();

                    instance.SendCommand(CmdMngr.MASTER_CONFIG_RETRY);
                }
                else
                {
                    PopupMngr.DrawNoticePopup("Network Error", "네트웍 연결에 실패했습니다.\n다시 시도 할까요?", POPUPSTYLE.YES_NO, OnNoticePopupAPIResponseFail);
                }
            }
            else
            {
                // The auto-retry counter is reset on every E000 reply, so a failing registration
                // is retried up to MAX_AUTORETRY_TARCOMMAND_CNT times before its error event.
                if (latesCmdRcvHeader.err_code.Equals(CmdMngr.E000))
                {
                    autoRetryTarCmdCnt = 0;
                }

                // The command is removed before dispatch, so commands sent by the handlers below,
                // whether the next chain step or an auto-retry, queue behind nothing from this
                // reply and pass the duplicate check.
                ShiftCommandSendQueue();

                // save file in persistent
                string t_saveLocalPath = instance.GetLocalPersistentAPIPath(latesCmdRcvHeader.apicode);
                // Worked example: a local path ending in dummy_api/init_login.txt gives t_path as
                // everything up to and including the last "/" and t_file as init_login, which is
                // then written back as a .txt file. A code whose local entry has no "." after the
                // last "/" would make Substring throw.
                int t_lastIdxSlash = t_saveLocalPath.LastIndexOf("/");
                int t_lastIdxDot = t_saveLocalPath.LastIndexOf(".");
                string t_path = t_saveLocalPath.Substring(0, t_lastIdxSlash+1);
                string t_file = "";

                Debug.Log("CmdMngr.OnReceiveMessage.0.2.1  apicode: " + latesCmdRcvHeader.apicode + "  local saved path: " + t_saveLocalPath + "  t_lastIdxSlash: " + t_lastIdxSlash + "  t_lastIdxDot: " + t_lastIdxDot);

                // The book description is cached per book: with crntBookSeq 12 the file becomes
                // init_mybook_dsc_12. Every other code overwrites a single file.
                if (latesCmdRcvHeader.apicode.Equals(CmdMngr.INIT_MYBOOK_DSC))
                {
                    t_file = t_saveLocalPath.Substring(t_lastIdxSlash + 1, t_lastIdxDot - (t_lastIdxSlash + 1)) + "_" + App.Inst.dataMgr.crntBookSeq.ToString();
                }
                else
                {
                    t_file = t_saveLocalPath.Substring(t_lastIdxSlash + 1, t_lastIdxDot - (t_lastIdxSlash + 1));
                }
                Debug.Log("CmdMngr.OnReceiveMessage.0.2.2  local saved path: " + t_saveLocalPath + "  t_lastIdxSlash: " + t_lastIdxSlash + "  t_path: " + t_path + "  t_file: " + t_file);

                // Every reply that reaches this branch is written, including ones whose err_code
                // reports a failure.
                ResourceSave.WriteFileFromString(t_path, t_file, "txt", s_msg);


                if (latesCmdRcvHeader.apicode.Equals(CmdMngr.MASTER_CONFIG) || latesCmdRcvHeader.apicode.Equals(CmdMngr.MASTER_CONFIG_RETRY))
                {
                    // Replaces the whole masterConfig object, which the URL and path builders read
                    // again on every later call.
                    App.Inst.dataMgr.masterConfig = Parse_MASTER_CONFIG.Parse(s_msg);

                    // The stored retry URL is rewritten, with FRANCHISE replaced and then passed
                    // through ReplaceFromCode, and saved to PlayerPrefs. The path tables keep
                    // their old entry until InitMasterconfigRetryCommandDictionary reloads them.
                    if (!App.Inst.dataMgr.masterConfig.masterconfig_retry_url.Equals(""))
                    {
                        string t_url = Util.StringUtil.ReplaceFromCode(App.Inst.dataMgr.masterConfig.masterconfig_retry_url.Replace("FRANCHISE", "hb"));
                        PlayerPrefs.SetString("masterconfig_retry_url", t_url);
                        PlayerPrefs.Save();
                    }

                    // Version gaps are checked in order. A positive first gap, or a zero first
                    // with a positive second, shows an OK-only popup; zero first and second with a
                    // positive third shows Yes/No. CallbackNoticeVersionPopup quits only on value
                    // 1.
                    if(App.Inst.isDebug == false)
                    {
                        // Version Check
                        if (App.Inst.dataMgr.VersionGabOfFirst() > 0)
                        {
                            PopupMngr.DrawNoticePopup("새 버전 알림", "새로운 버전이 출시 되었습니다.\n" +
                                "최신 버전으로만 실행하실 수 있습니다.\n\n" +
                                "--------------------------------------\n" + 
                                App.Inst.dataMgr.masterConfig.last_version_dsc + 
                                "\n--------------------------------------" +
                                "\n\n('확인'을 누르시면 새 버전을 자동으로 다운로드 폴더에 내려 받습니다)", POPUPSTYLE.OK, CallbackNoticeVersionPopup);
                        }
                        else if (App.Inst.dataMgr.VersionGabOfFirst() == 0 && App.Inst.dataMgr.VersionGabOfSecond() > 0)
                        {
                            PopupMngr.DrawNoticePopup("새 버전 알림", "새로운 버전이 출시 되었습니다.\n" +
                                "최신 버전으로만 실행하실 수 있습니다.\n\n" +
                                "--------------------------------------\n" + 
                                App.Inst.dataMgr.masterConfig.last_version_dsc + 
                                "\n--------------------------------------" +
                                "\n\n('확인'을 누르시면 새 버전을 자동으로 다운로드 폴더에 내려 받습니다)", POPUPSTYLE.OK, CallbackNoticeVersionPopup);
                        }
                        else if (App.Inst.dataMgr.VersionGabOfFirst() == 0 && App.Inst.dataMgr.VersionGabOfSecond() == 0 && App.Inst.dataMgr.VersionGabOfThird() > 0)
                        {
                            PopupMngr.DrawNoticePopup("새 버전 알림", "새로운 버전이 출시 되었습니다.\n\n" +
                                "--------------------------------------\n" + 
                                App.Inst.dataMgr.masterConfig.last_version_dsc + 
                                "\n--------------------------------------" +
                                "\n\n최신 버전을 받으시겠어요?" +
                                "\n('Yes'를 누르시면 새 버전을 자동으로 다운로드 폴더에 내려 받습니다)", POPUPSTYLE.YES_NO, CallbackNoticeVersionPopup);
                        }
                    }

                    // Sent whatever the version check shows, so the config chain moves on to basic
                    // info while a popup is open.
                    SendCommand(CmdMngr.MASTER_BASICINFO);
                }
                else if (latesCmdRcvHeader.apicode.Equals(CmdMngr.MASTER_BASICINFO))
                {
                    // Basic info ends the config chain: after parsing, CHECK_CONFIG_READY is
                    // raised and no further command is sent.
                    Parse_MASTER_BASICINFO.Parse(s_msg);
                    UnityEngine.Debug.Log("CmdMngr.OnReceiveMessage.MASTER_BASICINFO.1   s_msg: " + s_msg);
                    
                    App.Inst.tableMgr.Find<CtgrStepDataTable>().FindList(1, 1);
                    
                    EventMngr.TriggerEvent(EventMngr.CHECK_CONFIG_READY);
                }
                else if (latesCmdRcvHeader.apicode.Equals(CmdMngr.INIT_LOGIN))
                {
                    // Parsing happens before the err_code check. Only on E000 are the user fields
                    // copied and the chain continued with INIT_MYINFO.
                    UserInfo t_userInfo = Parse_INIT_LOGIN.Parse(s_msg);
                    if (latesCmdRcvHeader.err_code.Equals(CmdMngr.E000))
                    {
                        App.Inst.dataMgr.userInfo.userName = t_userInfo.userName;
                        App.Inst.dataMgr.userInfo.userType = t_userInfo.userType;
                        App.Inst.dataMgr.userInfo.age = t_userInfo.age;
                        EventMngr.TriggerEvent(EventMngr.INIT_LOGIN_DONE);

                        CstmDebug.RegistBugLog(CmdMngr.E000, "Login is done.  userId: " + App.Inst.dataMgr.userInfo.userId, true);

                        instance.SendCommand(CmdMngr.INIT_MYINFO);
                    }
                    else
                    {
                        GameManager.Instance.IsLogined = false;
                        string t_errMsg = latesCmdRcvHeader.apicode + "," + latesCmdRcvHeader.err_code;
                        Debug.Log("CmdMngr.OnReceiveMessage.INIT_LOGIN.Error.0  t_errMsg: " + t_errMsg);

                        // The error text joins apicode and err_code, e.g. "020101,E104".
                        // BroadcastMessage delivers it to OnErrorMessage on this GameObject and
                        // its children, and DontRequireReceiver keeps Unity from reporting an
                        // error when no receiver exists.
                        this.BroadcastMessage("OnErrorMessage", t_errMsg, SendMessageOptions.DontRequireReceiver);
                        ExtEventMngr.TriggerEvent(ExtEventMngr.ERROR_COMMAND, latesCmdRcvHeader.err_code);
                    }
                }
                else if (latesCmdRcvHeader.apicode.Equals(CmdMngr.INIT_MYINFO))
                {
                    Parse_INIT_MYINFO.Parse(s_msg);

                    Debug.Log("CmdMngr.OnReceiveMessage.INIT_MYINFO.0  IsRealService: " + DataMgr.Config.IsRealService + "  academyName: " + App.Inst.dataMgr.userInfo.academyNm);

                    // request real api or dummy api
                    if (DataMgr.Config.IsRealService)
                    {
                        string t_body = "{\"class_id\":\"" + App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId + "\"}";
                        SendCommand(CmdMngr.INIT_MYBOOK_LIST, t_body);
                    }
                    else
                    {
                        SendCommand(CmdMngr.INIT_MYBOOK_LIST_DUMMY);
                    }
                }
                else if (latesCmdRcvHeader.apicode.Equals(CmdMngr.INIT_MYBOOK_LIST) || latesCmdRcvHeader.apicode.Equals(CmdMngr.INIT_MYBOOK_LIST_DUMMY))
                {
                    Debug.Log("CmdMngr.OnReceiveMessage.INIT_MYBOOK_LIST.1   crntDueDate: " + App.Inst.dataMgr.crntDueDate);
                    List<BookData> t_listBook = Parse_INIT_MYBOOK_LIST.Parse(s_msg);
                    
                    // Book data is stored before the completion list is requested, so later steps
                    // see this class's books.
                    App.Inst.tableMgr.Find<BookDataTable>().SetData(t_listBook);

                    App.Inst.tableMgr.Find<CtgrStepDataTable>().FindList(1, 1);

                    string t_body = "{\"class_id\":\"" + App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId + "\"}";
                    SendCommand(CmdMngr.INIT_BOOKSTUDY_COMPLETE_LIST, t_body);
                }
                else if (latesCmdRcvHeader.apicode.Equals(CmdMngr.INIT_BOOKSTUDY_COMPLETE_LIST))
                {
                    BookCmpltLog t_bkCmpltLog = Parse_INIT_BOOKSTUDY_COMPLETE_LIST.Parse(s_msg);
                    App.Inst.dataMgr.SetBookCompleteLog(t_bkCmpltLog);

                    // The to-do lists take due_date as a one-element array holding crntDueDate,
                    // e.g. {"class_id":"A", "due_date":["<date>"]}.
                    string t_body = "{\"class_id\":\"" + App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId + "\", " +
                        "\"due_date\":[\"" + App.Inst.dataMgr.crntDueDate + "\"]}";
                    SendCommand(CmdMngr.INIT_TODO_CLASSWORK_LIST, t_body);
                }
                else if (latesCmdRcvHeader.apicode.Equals(CmdMngr.INIT_TODO_CLASSWORK_LIST))
                {
                    Debug.Log("CmdMngr.OnReceiveMessage.INIT_TODO_CLASSWORK_LIST.0");
                    Parse_INIT_TODO_CLASSWORK_LIST.Parse(s_msg);
                    string t_body = "{\"class_id\":\"" + App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId + "\", " +
                        "\"due_date\":[\"" + App.Inst.dataMgr.crntDueDate + "\"]}";
                    SendCommand(CmdMngr.INIT_TODO_MISSIONWORK_LIST, t_body);
                }
                else if (latesCmdRcvHeader.apicode.Equals(CmdMngr.INIT_TODO_MISSIONWORK_LIST))
                {
                    Debug.Log("CmdMngr.OnReceiveMessage.INIT_TODO_MISSIONWORK_LIST.0");
                    Parse_INIT_TODO_MISSIONWORK_LIST.Parse(s_msg);
                    // Mission work ends the to-do chain; CHECK_TODOLIST_READY is raised and
                    // nothing more is sent.
                    EventMngr.TriggerEvent(EventMngr.CHECK_TODOLIST_READY);
                }
                else if (latesCmdRcvHeader.apicode.Equals(CmdMngr.INIT_MYBOOK_UNITLIST))
                {
                    Debug.Log("CmdMngr.OnReceiveMessage.INIT_MYBOOK_UNITLIST.0");
                    // The current book's units are replaced and the book is marked not loaded.
                    // IsLoaded turns true again only at the end of DownloadFile, which a book
                    // description reply starts.
                    BookData t_book = App.Inst.dataMgr.GetCurrentBook();
                    t_book.arrUnit = Parse_INIT_MYBOOK_UNITLIST.Parse(s_msg);
                    t_book.IsLoaded = false;

                    string t_body = "{\"class_id\":\"" + App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId + "\", " +
                                    "\"book_seq\":" + App.Inst.dataMgr.crntBookSeq.ToString() + ", " +
                                    "\"worktype\":3}";

                    SendCommand(CmdMngr.INIT_STUDY_LOG_LIST, t_body);
                }
                else if (latesCmdRcvHeader.apicode.Equals(CmdMngr.INIT_STUDY_LOG_LIST))
                {
                    Debug.Log("CmdMngr.OnReceiveMessage.INIT_STUDY_LOG_LIST.0");
                    
                    Parse_INIT_STUDY_LOG_LIST.Parse(s_msg);
                    EventMngr.TriggerEvent(EventMngr.INIT_MYBOOK_UNITLIST_DONE);

                    App.Inst.tableMgr.Find<CtgrStepDataTable>().FindList(1, 1);
                }
                else if (latesCmdRcvHeader.apicode.Equals(CmdMngr.INIT_GAME_MOLE_START))
                {
                    Debug.Log("CmdMngr.OnReceiveMessage.INIT_GAME_MOLE_START.0");
                    Parse_INIT_GAME_MOLE_START.MsgPackGameMoleStart t_data = Parse_INIT_GAME_MOLE_START.Parse(s_msg);
                    DataMoleOption dataMoleOption = App.Inst.dataMgr.dataMoleOption;
                    // OldTopScore and TopScore both start from the server's top score, so the end
                    // handler can raise TopScore while OldTopScore keeps the earlier best.
                    dataMoleOption.OldTopScore = t_data.body.top_score;
                    dataMoleOption.TopScore = t_data.body.top_score;
                    dataMoleOption.TotalClingCoin = t_data.body.total_cling_coin;

                    EventMngr.TriggerEvent(EventMngr.INIT_GAME_MOLE_START_DONE);
                }
                else if (latesCmdRcvHeader.apicode.Equals(CmdMngr.INIT_GAME_MOLE_END))
                {
                    Debug.Log("CmdMngr.OnReceiveMessage.INIT_GAME_MOLE_END.0");
                    Parse_INIT_GAME_MOLE_END.MsgPackGameMoleEnd t_data = Parse_INIT_GAME_MOLE_END.Parse(s_msg);
                    DataMoleOption dataMoleOption = App.Inst.dataMgr.dataMoleOption;

                    MoleManager.Instance.ResultAddedCoin = t_data.body.added_cling_coin;
                    dataMoleOption.TotalClingCoin = t_data.body.total_cling_coin;
                    // Example: TopScore 120 and CurrentScore 150 give 150, while a score of 100
                    // leaves 120; the coin total always takes the server's value.
                    if (dataMoleOption.TopScore < MoleManager.Instance.CurrentScore)
                    {
                        dataMoleOption.TopScore = MoleManager.Instance.CurrentScore;
                    }

                    EventMngr.TriggerEvent(EventMngr.INIT_GAME_MOLE_END_DONE);
                }
                else if (latesCmdRcvHeader.apicode.Equals(CmdMngr.INIT_MYBOOK_DSC))
                {
                    Debug.Log("CmdMngr.OnReceiveMessage.INIT_MYBOOK_DSC.0.0.0");
                    BookData t_data = Parse_INIT_MYBOOK_DSC.Parse(s_msg);
                    
                    // The book is added to the table before the download coroutine starts, so
                    // DownloadFile finds it through GetCurrentBook. That chain ends with
                    // INIT_MYBOOK_DSC_DONE when the coroutine finishes.
                    App.Inst.tableMgr.Find<BookDataTable>().Add(t_data);

                    StartCoroutine(this.DownloadFile());
                }
                else if (latesCmdRcvHeader.apicode.Equals(CmdMngr.REGIST_STUDY_LOG))
                {
                    if (latesCmdRcvHeader.err_code.Equals(CmdMngr.E000))
                    {
                        EventMngr.TriggerEvent(EventMngr.REGIST_STUDY_LOG_DONE);
                    }
                    else
                    {
                        // The whole queued command, header and body, is serialized for the E802
                        // log. The same object is kept in autoRetryTarCmdObj so AutoRetryCommand
                        // can resend its apicode and body.
                        string t_errMsg = Newtonsoft.Json.JsonConvert.SerializeObject(t_cmd);
                        Debug.Log("CmdMngr.OnReceiveMessage.REGIST_STUDY_LOG.Error.0  t_errMsg: " + t_errMsg);
                        CstmDebug.RegistBugLog(CmdMngr.E802, t_errMsg, true);

                        if(IsRetryAutoCommandOverflow() == false)
                        {
                            autoRetryTarCmdCnt++;
                            autoRetryTarCmdObj = t_cmd;
                            Invoke("AutoRetryCommand", autoRetryTarCmdElapse);
                        }
                        else
                        {
                            Debug.Log("CmdMngr.OnReceiveMessage.REGIST_STUDY_LOG.Error.1  t_errMsg: " + t_errMsg);
                            ExtEventMngr.TriggerEvent(ExtEventMngr.ERROR_COMMAND, EventMngr.REGIST_STUDY_LOG_FAIL);
                        }
                    }
                }
                else if (latesCmdRcvHeader.apicode.Equals(CmdMngr.REGIST_BOOKSTUDY_COMPLETE))
                {
                    if (latesCmdRcvHeader.err_code.Equals(CmdMngr.E000))
                    {
                        BookCmpltInfo t_bkCmpltInfo = Parse_REGIST_BOOKSTUDY_COMPLETE.Parse(s_msg);
                        // On success the completion info is added and the free-work study info for
                        // that book seq is removed before the done event.
                        App.Inst.dataMgr.bkCmpltLog.AddBookCompleteInfo(t_bkCmpltInfo);
                        App.Inst.dataMgr.DelFreeWorkStudyInfoOfBook(t_bkCmpltInfo.bookSeq);
                        EventMngr.TriggerEvent(EventMngr.REGIST_BOOKSTUDY_COMPLETE_DONE);
                    }
                    else
                    {
                        string t_errMsg = Newtonsoft.Json.JsonConvert.SerializeObject(t_cmd);
                        Debug.Log("CmdMngr.OnReceiveMessage.REGIST_BOOKSTUDY_COMPLETE.Error.0  t_errMsg: " + t_errMsg);
                        CstmDebug.RegistBugLog(CmdMngr.E802, t_errMsg, true);

                        if(IsRetryAutoCommandOverflow() == false)
                        {
                            autoRetryTarCmdCnt++;
                            autoRetryTarCmdObj = t_cmd;
                            Invoke("AutoRetryCommand", autoRetryTarCmdElapse);
                        }
                        else
                        {
                            Debug.Log("CmdMngr.OnReceiveMessage.REGIST_BOOKSTUDY_COMPLETE.Error.1  t_errMsg: " + t_errMsg);
                            ExtEventMngr.TriggerEvent(ExtEventMngr.ERROR_COMMAND, EventMngr.REGIST_BOOKSTUDY_COMPLETE_FAIL);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Value 1 sends the head command again through SendCommand, with a fresh header and its
        /// timeout. Value 2 drops it and leaves the current flow.
        /// </summary>
        private void OnNoticePopupAPIResponseFail(int s_value)
        {
            Debug.Log("OnNoticePopupAPIResponseFail");

            CmdSndObj t_cmd = GetCommandSendQueue(0);

            switch (s_value)
            {
                case 1:
                {
                    ShiftCommandSendQueue();
                    SendCommand(t_cmd.cmdSndHeader.apicode, t_cmd.cmdBody);
                }
                break;
                case 2:
                {
                    ShiftCommandSendQueue();

                    string t_apicode = t_cmd.cmdSndHeader.apicode;
                    // Failures of the retry or basic-info commands end the app: that popup's
                    // callback calls OnProgramQuit whatever is pressed. Other commands leave the
                    // current flow as described above.
                    if (t_apicode == CmdMngr.MASTER_CONFIG_RETRY || t_apicode == CmdMngr.MASTER_BASICINFO)
                    {
                        PopupMngr.DrawNoticePopup("Network Error", "네트웍이 연결되 있지 않습니다.\n서비스를 종료합니다.", POPUPSTYLE.OK, OnNoticePopupMasterAPIResponseFail);
                    }
                    else
                    {
                        EventMngr.TriggerEvent(EventMngr.ERROR_NETWORK_FAILED);
                        PopupMngr.ClosePopup(POPUPNAME.DIM);

                        // Logged-in users go back to the menu; otherwise the title scene is
                        // loaded.
                        if(GameManager.Instance.IsLogined)
                        {
                            SceneManagers.instance.BackToMenu();
                        }
                        else
                        {
                            SceneManagers.instance.GotoTitle();
                        }
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Any button value leads to OnProgramQuit.
        /// </summary>
        private void OnNoticePopupMasterAPIResponseFail(int s_value)
        {
            OnProgramQuit();
        }

        /// <summary>
        /// Rebuilds the three retry entries from PlayerPrefs. Remove comes first because
        /// Dictionary.Add throws on an existing key. Afterwards the local table points at the
        /// stored URL instead of the local master config file.
        /// </summary>
        public void InitMasterconfigRetryCommandDictionary()
        {
            string t_value = "";
            dicCmdNetRealAPI.TryGetValue(MASTER_CONFIG_RETRY, out t_value);
            UnityEngine.Debug.Log("CmdMngr.InitMasterconfigRetryCommandDictionary.0.1  t_value: " + t_value);

            UnityEngine.Debug.Log("CmdMngr.InitMasterconfigRetryCommandDictionary.1  remove  masterconfig_retry_url key.");
            dicCmdNetRealAPI.Remove(CmdMngr.MASTER_CONFIG_RETRY);
            dicCmdNetDummyAPI.Remove(CmdMngr.MASTER_CONFIG_RETRY);
            dicCmdLocalAPI.Remove(CmdMngr.MASTER_CONFIG_RETRY);

            #region 명령어 코드 value define
            dicCmdNetRealAPI.Add(CmdMngr.MASTER_CONFIG_RETRY, PlayerPrefs.GetString("masterconfig_retry_url"));
            dicCmdNetDummyAPI.Add(CmdMngr.MASTER_CONFIG_RETRY, PlayerPrefs.GetString("masterconfig_retry_url"));
            dicCmdLocalAPI.Add(CmdMngr.MASTER_CONFIG_RETRY, PlayerPrefs.GetString("masterconfig_retry_url"));
            
            #endregion

        }

        /// <summary>
        /// Goes through SendCommand, so the resend gets a fresh header and a new timeout; it does
        /// nothing while no registration has failed.
        /// </summary>
        private void AutoRetryCommand()
        {
            if (autoRetryTarCmdObj != null)
            {
                SendCommand(autoRetryTarCmdObj.cmdSndHeader.apicode, autoRetryTarCmdObj.cmdBody);
            }
        }


        /// <summary>
        /// Value 1 opens the installer link and quits; any other value just closes the popup and
        /// startup continues.
        /// </summary>
        void CallbackNoticeVersionPopup(int s_selNo)
        {
            Debug.Log("CmdMngr.CallbackNoticeVersionPopup.0  s_selNo: " + s_selNo);
            if (s_selNo == 1)
            {
                this.OnProgramQuit();
            }
        }

        /// <summary>
        /// Opens the installer link chosen by service and process bitness, then quits. IntPtr.Size
        /// is 4 in a 32-bit process and 8 in a 64-bit one.
        /// </summary>
        void OnProgramQuit()
        {
            Debug.Log("CmdMngr.OnProgramQuit.1  UNITY_STANDALONE(PC & Mac etc).");
            if (DataMgr.Config.IsRealService)
            {
                if (IntPtr.Size == 4) // 32bit
                {
                    Application.OpenURL(App.Inst.dataMgr.masterConfig.fetch_pc_real_32);
                }
                else // 64bit
                {
                    Application.OpenURL(App.Inst.dataMgr.masterConfig.fetch_pc_real_64);
                }
            }
            else
            {
                Application.OpenURL(App.Inst.dataMgr.masterConfig.fetch_pc_test);
            }

            Application.Quit();
        }

        /// <summary>
        /// Wraps one request so DownloadFile can poll isOnLoading and redraw progress while the
        /// request runs in this separate coroutine.
        /// </summary>
        private IEnumerator DownloadZipFile(UnityWebRequest zipFileReq)
        {
            isOnLoading = true;
            yield return zipFileReq.SendWebRequest();
            Debug.Log("CmdMngr.DownloadZipFile.0.0.0.0.2  isDone: " + zipFileReq.isDone + "  result: " + zipFileReq.result);
            isOnLoading = false;
            yield return null;
        }

        /// <summary>
        /// Downloads one book in three steps: probe and fetch its zip files, list the media files
        /// its quizzes name that are missing locally, then fetch those one by one. Offline, all of
        /// this is skipped and the book is only marked loaded.
        /// </summary>
        private IEnumerator DownloadFile()
        {
            Debug.Log("CmdMngr.DownloadFile.0.0.0.0  isOnLoading: " + isOnLoading);

            // clear array for collecting resource
            arrReadyForDownloadQ = new List<string>();
            BookData t_crntBook = App.Inst.dataMgr.GetCurrentBook();

            if (DataMgr.Config.IsOnline)
            {
                //
                // Step1.  resource file name 결정
                //
                string t_bookPath = "books/";
                // Example for book seq 7 with content version 3: the first probe is
                // books/bk_7_3.zip, and files unpack under books/bk_7/.
                string t_bookName = "bk_" + t_crntBook.bookSeq.ToString();
                string t_folderVoice = "voice";
                string t_folderImage = "image";
                string t_folderRecord = "record";

                string t_bookPathName = t_bookPath + t_bookName + "/";
                string t_filePathName = "";

                t_filePathName = GetLocalFilePath() + t_bookPath + t_bookName;

                string t_key = "bookseq_" + t_crntBook.bookSeq.ToString();

                int t_bookCnttVer = t_crntBook.cnttVer;
                int t_lastCnttVer = PlayerPrefs.GetInt(t_key);

                Debug.Log("CmdMngr.DownloadFile.0.0.1.0.0  exist zip file   t_key: " + t_key + "  t_lastCnttVer: " + t_lastCnttVer + "  t_bookCnttVer: " + t_bookCnttVer);
                this.zipFileTotalLen = 0;
                this.zipFileDownloaded = 0;
                List<string> t_zipFileLst = new List<string>();
                string t_zipFileNm = "";
                string t_webURL = "";
                t_zipFileNm = t_bookPath + t_bookName + "_" + t_crntBook.cnttVer;
                t_webURL = GetNetworkFilePath() + t_zipFileNm + ".zip";
                // HEAD requests only check that a zip exists and read its size from
                // Content-Length, without downloading the body.
                zipFileReq = UnityWebRequest.Head(t_webURL);
                yield return zipFileReq.SendWebRequest();
                Debug.Log("CmdMngr.DownloadFile.0.0.2.1  t_zipFileNm: " + t_zipFileNm + "  isDone: " + zipFileReq.isDone + "  result: " + zipFileReq.result);

                bool t_isFound = false;
                if (zipFileReq.result == UnityWebRequest.Result.Success)
                {
                    t_isFound = true;
                    // A zip already present locally is not queued, but it still counts as found,
                    // so the stored content version is updated.
                    if (ResourceSave.IsExist( GetLocalFilePath() + t_zipFileNm + ".zip" ) == false)
                    {
                        t_zipFileLst.Add(t_zipFileNm);
                        int t_zipFileLen = 0;
                        int.TryParse(zipFileReq.GetResponseHeader("Content-Length"), out t_zipFileLen);
                        this.zipFileTotalLen += t_zipFileLen;
                        Debug.Log("CmdMngr.DownloadFile.0.0.2.2  isDone: " + zipFileReq.isDone + "  result: " + zipFileReq.result + "  t_zipFileLen: " + t_zipFileLen + "  zipFileTotalLen: " + this.zipFileTotalLen);
                    }
                }

                if (false == t_isFound)
                {
                    // Split parts: all ten names books/bk_7_3_1.zip to books/bk_7_3_10.zip are
                    // probed even after a miss, and every part found is queued.
                    for (int i = 0; i < 10; i++)
                    {
                        t_zipFileNm = t_bookPath + t_bookName + "_" + t_crntBook.cnttVer + "_" + (i + 1);
                        t_webURL = GetNetworkFilePath() + t_zipFileNm + ".zip";
                        zipFileReq = UnityWebRequest.Head(t_webURL);
                        yield return zipFileReq.SendWebRequest();
                        Debug.Log("CmdMngr.DownloadFile.0.0.2.4  t_webURL: " + t_webURL + "  isDone: " + zipFileReq.isDone + "  result: " + zipFileReq.result);
                        if (zipFileReq.result == UnityWebRequest.Result.Success)
                        {
                            t_isFound = true;
                            if (ResourceSave.IsExist(GetLocalFilePath() + t_zipFileNm + ".zip") == false)
                            {
                                t_zipFileLst.Add(t_zipFileNm);
                                int t_zipFileLen = 0;
                                int.TryParse(zipFileReq.GetResponseHeader("Content-Length"), out t_zipFileLen);
                                this.zipFileTotalLen += t_zipFileLen;
                                Debug.Log("CmdMngr.DownloadFile.0.0.2.5  isDone: " + zipFileReq.isDone + "  result: " + zipFileReq.result + "  t_zipFileLen: " + t_zipFileLen + "  zipFileTotalLen: " + this.zipFileTotalLen);
                            }
                        }
                    }
                }

                if (false == t_isFound)
                {
                    // Last fallback is the unversioned books/bk_7.zip; if found, version 1 is
                    // stored for the book.
                    t_zipFileNm = t_bookPath + t_bookName;
                    t_webURL = GetNetworkFilePath() + t_zipFileNm + ".zip";
                    zipFileReq = UnityWebRequest.Head(t_webURL);
                    yield return zipFileReq.SendWebRequest();
                    Debug.Log("CmdMngr.DownloadFile.0.0.2.6  t_webURL: " + t_webURL + "  isDone: " + zipFileReq.isDone + "  result: " + zipFileReq.result);
                    if (zipFileReq.result == UnityWebRequest.Result.Success)
                    {
                        t_isFound = true;
                        t_bookCnttVer = 1;
                        if (ResourceSave.IsExist(GetLocalFilePath() + t_zipFileNm + ".zip") == false)
                        {
                            t_zipFileLst.Add(t_zipFileNm);
                            int t_zipFileLen = 0;
                            int.TryParse(zipFileReq.GetResponseHeader("Content-Length"), out t_zipFileLen);
                            this.zipFileTotalLen += t_zipFileLen;
                            Debug.Log("CmdMngr.DownloadFile.0.0.2.7  isDone: " + zipFileReq.isDone + "  result: " + zipFileReq.result + "  t_zipFileLen: " + t_zipFileLen + "  zipFileTotalLen: " + this.zipFileTotalLen);
                        }
                    }
                }
                Debug.Log("CmdMngr.DownloadFile.0.0.3.1");
                PopupMngr.DrawDownloadPopup(0, 0);
                PopupMngr.DownloadPopupSetWordList(App.Inst.dataMgr.GetCurrentBookWordList(40, true));

                for (int i = 0; i < t_zipFileLst.Count; i++)
                {
                    t_webURL = GetNetworkFilePath() + t_zipFileLst[i] + ".zip";
                    Debug.Log("CmdMngr.DownloadFile.0.0.4.0.for  t_webURL: " + t_webURL);
                    zipFileReq = UnityWebRequest.Get(t_webURL);
                    // Progress example: total 2,000,000 bytes, first zip done at 1,000,000, second
                    // at 500,000 gives ceil(1,500,000 × 100 / 2,000,000) = 75 percent, redrawn
                    // every 0.1 seconds.
                    StartCoroutine(this.DownloadZipFile(zipFileReq));
                    while (isOnLoading)
                    {
                        if(zipFileReq.downloadHandler != null && zipFileReq.downloadHandler.data != null && this.zipFileTotalLen > 0)
                        {
                            PopupMngr.DrawDownloadPopup(Convert.ToInt32(Mathf.Ceil((zipFileReq.downloadHandler.data.Length + this.zipFileDownloaded) * 100f / this.zipFileTotalLen)), 100);
                        }
                        else
                        {
                            Debug.Log("CmdMngr.DownloadFile.0.0.4.2  zipFileReq.downloadHandler.data is null.");
                        }
                        yield return new WaitForSeconds(0.1f);
                    }

                    if (zipFileReq.result == UnityWebRequest.Result.Success)
                    {
                        Debug.Log("CmdMngr.DownloadFile.0.0.5  zipFileReq.downloadHandler.data: " + zipFileReq.downloadHandler.data);
                        this.zipFileDownloaded += zipFileReq.downloadHandler.data.Length;
                        // The zip is saved only on success, and every request is aborted and
                        // disposed before the next one starts.
                        ResourceSave.FileDownload(GetLocalFilePath() + t_zipFileLst[i] + ".zip", zipFileReq, null);
                    }
                    zipFileReq.Abort();
                    Debug.Log("CmdMngr.DownloadFile.0.0.6  isDone: " + zipFileReq.isDone);
                    zipFileReq.Dispose();
                    zipFileReq = null;
                    Debug.Log("CmdMngr.DownloadFile.0.0.7");
                }

                for (int i = 0; i < t_zipFileLst.Count; i++)
                {
                    t_filePathName = GetLocalFilePath() + t_zipFileLst[i] + ".zip";
                    if (ResourceSave.IsExist(t_filePathName))
                    {
                        Debug.Log("CmdMngr.DownloadFile.0.0.8  exist zip file   t_bookPath + t_bookName: : " + t_bookPath + t_bookName + "  t_filePathName: " + t_filePathName);
                        // Only zips downloaded in this run are unpacked into books/bk_<seq>/, and
                        // the download popup is closed after each one.
                        Util.ZipManager.UnZipFiles(t_filePathName, GetLocalFilePath() + t_bookPath + t_bookName + "/", "", false);
                        PopupMngr.ClosePopup(POPUPNAME.DOWNLOAD);
                    }
                }

                if (t_isFound == true)
                {
                    // The content version is stored under bookseq_<seq>, or 1 when only the
                    // unversioned zip was found.
                    PlayerPrefs.SetInt(t_key, t_bookCnttVer);
                }

                Debug.Log("CmdMngr.DownloadFile.0.0.3.1");
                if (ResourceSave.IsExistDirectory(t_bookPath + t_bookName) == false)
                {
                    // Creates the book folder with voice, image and record subfolders under the
                    // local file root.
                    ResourceSave.CreateLocalDirectory(GetLocalFilePath() + t_bookPath + t_bookName);
                    ResourceSave.CreateLocalDirectory(GetLocalFilePath() + t_bookPath + t_bookName + "/" + t_folderVoice);
                    ResourceSave.CreateLocalDirectory(GetLocalFilePath() + t_bookPath + t_bookName + "/" + t_folderImage);
                    ResourceSave.CreateLocalDirectory(GetLocalFilePath() + t_bookPath + t_bookName + "/" + t_folderRecord);
                }

                //
                // Step2.  resource file name list up
                //
                for (int a = 0; a < t_crntBook.arrUnit.Count; a++)
                {
                    // Walks unit, lesson, category, content and quiz. A path is queued only when
                    // it is missing locally and not already queued, so each file is fetched at
                    // most once per run.
                    int t_unitNo = t_crntBook.arrUnit[a].no;
                    for (int b = 0; b < t_crntBook.arrUnit[a].arrLssn.Count; b++)
                    {
                        int t_lssnNo = t_crntBook.arrUnit[a].arrLssn[b].no;
                        for (int c = 0; c < t_crntBook.arrUnit[a].arrLssn[b].arrCtgr.Count; c++)
                        {
                            int t_ctgrNo = t_crntBook.arrUnit[a].arrLssn[b].arrCtgr[c].ctgrNo;
                            for (int d = 0; d < t_crntBook.arrUnit[a].arrLssn[b].arrCtgr[c].arrCntt.Count; d++)
                            {
                                int t_stepNo = t_crntBook.arrUnit[a].arrLssn[b].arrCtgr[c].arrCntt[d].stepNo;
                                Content t_cntt = t_crntBook.arrUnit[a].arrLssn[b].arrCtgr[c].arrCntt[d];
                                if (t_cntt.bgImg.Equals("") == false)
                                {
                                    t_filePathName = t_bookPathName + t_folderImage + "/" + t_cntt.bgImg + ".jpg";
                                    if (ResourceSave.IsExist(GetLocalFilePath() + t_filePathName) == false && Util.StringUtil.IsFoundMatched(t_filePathName, arrReadyForDownloadQ, true) == false)
                                    {
                                        arrReadyForDownloadQ.Add(t_filePathName);
                                    }
                                }
                                for (int e = 0; e < t_crntBook.arrUnit[a].arrLssn[b].arrCtgr[c].arrCntt[d].arrQz.Count; e++)
                                {
                                    Quiz t_qz = t_crntBook.arrUnit[a].arrLssn[b].arrCtgr[c].arrCntt[d].arrQz[e];

                                    if (t_qz.p2_mainSntncSpk.Equals("") == false)
                                    {
                                        t_filePathName = t_bookPathName + t_folderVoice + "/" + t_qz.p2_mainSntncSpk;
                                        string t_filePath = t_bookPathName + t_folderVoice + "/" + t_qz.p2_mainSntncSpk + ".mp3";
                                        string t_filePathName2 = t_bookPathName + t_folderVoice + "/" + t_qz.p2_mainSntncSpk + ".ogg";
                                        // Voice files are named without an extension. When neither
                                        // the .mp3 nor the .ogg copy exists, both are queued, so
                                        // one of the two missing on the server shows up in the
                                        // missing-file report.
                                        if (ResourceSave.IsExist(GetLocalFilePath() + t_filePath) == false && ResourceSave.IsExist(GetLocalFilePath() + t_filePathName2) == false)
                                        {
                                            if (ResourceSave.IsExist(GetLocalFilePath() + t_filePath) == false && Util.StringUtil.IsFoundMatched(t_filePath, arrReadyForDownloadQ, true) == false)
                                            {
                                                arrReadyForDownloadQ.Add(t_filePath);
                                            }
                                            if (ResourceSave.IsExist(GetLocalFilePath() + t_filePathName2) == false && Util.StringUtil.IsFoundMatched(t_filePathName2, arrReadyForDownloadQ, true) == false)
                                            {
                                                arrReadyForDownloadQ.Add(t_filePathName2);
                                            }
                                        }
                                    }

                                    if (t_qz.p10_crntSpk.Equals("") == false)
                                    {
                                        t_filePathName = t_bookPathName + t_folderVoice + "/" + t_qz.p10_crntSpk;
                                        string t_filePath = t_bookPathName + t_folderVoice + "/" + t_qz.p10_crntSpk + ".mp3";
                                        string t_filePathName2 = t_bookPathName + t_folderVoice + "/" + t_qz.p10_crntSpk + ".ogg";
                                        if (ResourceSave.IsExist(GetLocalFilePath() + t_filePath) == false && ResourceSave.IsExist(GetLocalFilePath() + t_filePathName2) == false)
                                        {
                                            if (ResourceSave.IsExist(GetLocalFilePath() + t_filePath) == false && Util.StringUtil.IsFoundMatched(t_filePath, arrReadyForDownloadQ, true) == false)
                                            {
                                                arrReadyForDownloadQ.Add(t_filePath);
                                            }
                                            if (ResourceSave.IsExist(GetLocalFilePath() + t_filePathName2) == false && Util.StringUtil.IsFoundMatched(t_filePathName2, arrReadyForDownloadQ, true) == false)
                                            {
                                                arrReadyForDownloadQ.Add(t_filePathName2);
                                            }
                                        }
                                    }
                                    
                                    t_filePathName = t_bookPathName + t_folderImage + "/" + t_qz.p4_refImg + ".jpg";
                                    // The path is built even for an empty name, but it is queued
                                    // only when p4_refImg is not empty.
                                    if (t_qz.p4_refImg.Equals("") == false && ResourceSave.IsExist(GetLocalFilePath() + t_filePathName) == false && Util.StringUtil.IsFoundMatched(t_filePathName, arrReadyForDownloadQ, true) == false)
                                    {
                                        arrReadyForDownloadQ.Add(t_filePathName);
                                    }
                                }
                            }
                        }
                    }
                }
                Debug.Log("CmdMngr.DownloadFile.2  file check is done     arrReadyForDownloadQ.Count: " + arrReadyForDownloadQ.Count);

                //
                // Step3.  resource file fetch
                //
                t_webURL = "";
                // The index advances only when a saved file is seen on disk or a fetch fails, so
                // one file is handled at a time and progress is drawn as i of the total count.
                for (int i = 0; i < arrReadyForDownloadQ.Count; )
                {
                    if (isOnLoading == false)
                    {
                        UnityWebRequest t_nrmFileReq = UnityWebRequest.Get(GetNetworkFilePath() + arrReadyForDownloadQ[i]);
                        yield return t_nrmFileReq.SendWebRequest();
                        if (t_nrmFileReq != null)
                        {
                            Debug.Log("CmdMngr.DownloadFile.5.2   t_loadedCnt: " + i + "  arrReadyForDownloadQ[t_loadedCnt]: " + arrReadyForDownloadQ[i]
                                    + "  t_nrmFileReq.url: " + t_nrmFileReq.url + "  t_nrmFileReq.downloadedBytes: " + t_nrmFileReq.downloadedBytes);
                            if (t_nrmFileReq.isHttpError == false && t_nrmFileReq.isNetworkError == false)
                            {
                                ResourceSave.FileDownload(GetLocalFilePath() + arrReadyForDownloadQ[i], t_nrmFileReq);
                                // The index does not advance here; the next pass waits in steps of
                                // 0.01 seconds until ResourceSave has written the file.
                                isOnLoading = true;
                            }
                            else
                            {
                                // t_webURL is reused as a growing list of missing files, and the
                                // popup shows the whole list each time another one fails.
                                t_webURL = t_webURL + arrReadyForDownloadQ[i] + "\n";
                                Debug.Log("CmdMngr.DownloadFile.5.3   file is not exist.  t_loadedCnt: " + i + "  t_nrmFileReq.url: " + t_nrmFileReq.url + "  t_nrmFileReq.downloadedBytes: " + t_nrmFileReq.downloadedBytes);
                                PopupMngr.DebugPopup("File Download", "server에 다음의 파일들이 없습니다.\n\n" + t_webURL, POPUPSTYLE.OK);
                                ++i;
                            }
                        }
                        else
                        {
                            t_webURL = t_webURL + arrReadyForDownloadQ[i] + "\n";
                            ++i;
                            PopupMngr.DebugPopup("File Download", "server에 다음의 파일들이 없습니다.\n\n" + t_webURL, POPUPSTYLE.OK);
                            Debug.Log("CmdMngr.DownloadFile.5.4   www is null.   t_loadedCnt: " + i);
                        }
                    }
                    else
                    {
                        if (ResourceSave.IsExist(GetLocalFilePath() + arrReadyForDownloadQ[i]))
                        {
                            isOnLoading = false;
                            ++i;
                        }
                        yield return new WaitForSeconds(0.01f);
                    }

                    PopupMngr.DrawDownloadPopup(i, arrReadyForDownloadQ.Count);
                    yield return new WaitForSeconds(0.01f);
                }

                Debug.Log("CmdMngr.DownloadFile.7  file load is done.");
                // Missing files are logged once, as E702 with the book name, after the loop ends.
                if (t_webURL.Equals("") == false)
                {
                    string t_msg = "server에 다음의 파일들이 없습니다.\n" + t_webURL;
                    CstmDebug.RegistBugLog(CmdMngr.E702, t_msg + "           bookName: " + t_bookName, true);
                }
                arrReadyForDownloadQ.Clear();
                PopupMngr.ClosePopup(POPUPNAME.DOWNLOAD);
            }

            // Also reached offline, where no download runs, so the book is marked loaded either
            // way.
            t_crntBook.IsLoaded = true;
            EventMngr.TriggerEvent(EventMngr.INIT_MYBOOK_DSC_DONE);
        }

        /// <summary>
        /// The header carries a fixed version tag v001, the user's id and serial number, the
        /// command code, and the date followed directly by the time with no separator.
        /// </summary>
        public CmdSndHeader MakeSendHeader(string s_cmdNm)
        {
            CmdSndHeader t_header = new CmdSndHeader();
            t_header.ver = "v001";
            t_header.user_id = App.Inst.dataMgr.userInfo.userId;
            t_header.user_sn = App.Inst.dataMgr.userInfo.userSn;
            t_header.apicode = s_cmdNm;
            t_header.datetime = Util.DateUtil.GetNowDateYYYYMMDD() + Util.DateUtil.GetNowTimeHHMMSS();
            return t_header;
        }

        /// <summary>
        /// SendCommand relies on this text ending in the pack's closing brace, which it cuts to
        /// append the body.
        /// </summary>
        public string MakeSendHeaderStr(CmdSndHeader s_header)
        {
            MsgSndPack t_msgPack = new MsgSndPack();
            t_msgPack.head = s_header;
            return Newtonsoft.Json.JsonConvert.SerializeObject(t_msgPack);
        }
        /// <summary>
        /// Fills the same header fields as MakeSendHeader, but directly on the pack's own head.
        /// </summary>
        public string MakeSendHeaderStr(string s_cmdNm)
        {
            MsgSndPack t_msgPack = new MsgSndPack();
            t_msgPack.head.ver = "v001";
            t_msgPack.head.user_id = App.Inst.dataMgr.userInfo.userId;
            t_msgPack.head.user_sn = App.Inst.dataMgr.userInfo.userSn;
            t_msgPack.head.apicode = s_cmdNm;
            t_msgPack.head.datetime = Util.DateUtil.GetNowDateYYYYMMDD() + Util.DateUtil.GetNowTimeHHMMSS();
            return Newtonsoft.Json.JsonConvert.SerializeObject(t_msgPack);
        }

        /// <summary>
        /// Posts the speech score only when is_speech_save is on. RestSharp Execute is synchronous,
        /// so it blocks the calling thread until the server answers or the command response
        /// timeout ends.
        /// </summary>
        public void SaveRecognitionToServer(string s_srcStr, float s_soundexScore)
        {
            Debug.Log("NetworkManager.SaveRecognitionToServer.0  is_speech_save: " + App.Inst.dataMgr.masterConfig.is_speech_save);
            if(App.Inst.dataMgr.masterConfig.is_speech_save == false)
            {
                Debug.Log("NetworkManager.SaveRecognitionToServer.0.1  current is not speech save mode.");
                return;
            }

            // GenerateString converts the recognized text before sending; the raw and converted
            // strings are both logged.
            string t_srcLowerStr = AI.SpeechRecognitionAnalysis.GenerateString(s_srcStr);
            Debug.Log("NetworkManager.SaveRecognitionToServer.0.2  words: " + s_srcStr + "  t_srcLowerStr: " + t_srcLowerStr + "  score: " + String.Format("{0:0.##}", s_soundexScore));

            try
            {
                var client = new RestClient(App.Inst.dataMgr.masterConfig.api_speech_save_path);
                Debug.Log("NetworkManager.SaveRecognitionToServer.1  api_speech_save_path: " + App.Inst.dataMgr.masterConfig.api_speech_save_path);

                var request = new RestRequest(Method.POST);
                // Rounds to two decimals: 0.8567 gives round(85.67) = 86, so 0.86. Math.Round
                // rounds halves to even, so 0.125 gives 12 and 0.12.
                float t_soundexScore = (float)System.Math.Round(s_soundexScore * 100) / 100.0f;
                // An age of 1000 or more is sent as 0, and gender is 1 for male and 0 otherwise.
                var sendData = new { data_key = valueDataKey, 
                    user_id = App.Inst.dataMgr.userInfo.userId,
                    age = App.Inst.dataMgr.userInfo.age < 1000 ? App.Inst.dataMgr.userInfo.age : 0, 
                    gender = App.Inst.dataMgr.userInfo.isMale == true ? 1 : 0,
                    utt_asr_text = t_srcLowerStr, 
                    score = t_soundexScore
                };
                request.AddJsonBody(sendData);

                // The command response timeout, in milliseconds.
                client.Timeout = (int)(TIMEOUT_COMMAND_RESPONSE * 1000);

                // REST API 서버에 요청 보내기
                Debug.Log("NetworkManager.SaveRecognitionToServer.2  client: " + client + "  body: " + sendData);
                // The response is only logged. Exceptions from building or sending the request are
                // caught and logged, so the caller never sees a failure.
                IRestResponse response = client.Execute(request);
                Debug.Log("NetworkManager.SaveRecognitionToServer.3  response: " + response);

                // 응답 출력하기
                if (response != null)
                {
                    Console.WriteLine(response.Content);
                    Debug.Log("NetworkManager.SaveRecognitionToServer.4  response.Content: " + response.Content);
                }
                Debug.Log("NetworkManager.SaveRecognitionToServer.5  s_srcStr: " + s_srcStr + "  s_soundexScore: " + s_soundexScore + "  t_soundexScore: " + t_soundexScore + "  body: " + sendData);
            }
            catch (Exception e)
            {
                Debug.Log("NetworkManager.SaveRecognitionToServer.Error  try...catch  e: " + e);
            }
        }
        #endregion
    }
}
