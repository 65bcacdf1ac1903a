/*
 * Writes bug reports and study reports as text files under the record path, optionally sends bug
 * reports to the server, and filters Unity console output by a static log grade. Each report goes
 * into a per-day folder that is created when missing. Each file name is built from the user id and
 * a date-time stamp. All callers share the grade until SetLogGrade changes it.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Util;

namespace Phonics
{
    public class CstmDebug
    {
        /// <summary>
        /// Higher grades are stricter: a message prints only when the current grade is at or below
        /// its level. NORM shows everything, while ERROR and NONE both silence every method here,
        /// since the highest level checked is EXCEPTION.
        /// </summary>
        public const int LOGGRADE_NORM = 1;
        public const int LOGGRADE_WARNING = 2;
        public const int LOGGRADE_EXCEPTION = 3;
        public const int LOGGRADE_ERROR = 4;
        public const int LOGGRADE_NONE = 5;

        private static int logGrade = LOGGRADE_NORM;

        /// <summary>
        /// Character limit applied to the message sent to the server; the local file keeps the full
        /// text.
        /// </summary>
        private static int logMaxLength = 10000;

        public static string BugLogPath = "DebugLog/";
        public static string StudyLogPath = "StudyLog/";
        public static void SetBugLogPath(string s_path)
        {
        }

        public static void GetRegistedBugLog(string s_date)
        {
        }

        public static void RegistBugLog(string s_errCode, string s_msg, bool s_isToSerever = true)
        {
            //저장할 기록의 디렉토리를 만든다.
            string t_dayPath = CmdMngr.instance.GetFileRecordPath() + BugLogPath + DateUtil.GetNowDateYYYYMMDD();
            // The day folder is created only when it does not exist yet, before any file is
            // written into it.
            if (!ResourceSave.IsExistDirectory(t_dayPath))
            {
                ResourceSave.CreateLocalDirectory(t_dayPath);
            }

            string t_timeStamp = DateUtil.GetNowDateYYYYMMDD() + DateUtil.GetNowTimeHHMMSSMS();

            // The name joins the error code, the user id and the stamp, e.g. code E1 gives
            // log_E1_<user>_<date><time>.
            string t_filename = "log_" + s_errCode + "_" + App.Inst.dataMgr.userInfo.userId + "_" + t_timeStamp;
            string t_errText = "";
            // An unknown code leaves t_errText null, which concatenates as empty text, giving for
            // example "E1 () : msg".
            CmdMngr.dicErrorCode.TryGetValue(s_errCode, out t_errText);
            string t_msg = s_errCode + " (" + t_errText + ") : " + s_msg;
            Debug.Log("CstmDebug.RegistLog.1.0  s_isToSerever: " + s_isToSerever + "  t_dayPath: " + t_dayPath +
                "  t_filename: " + t_filename + "  is_registerrlog: " + App.Inst.dataMgr.masterConfig.is_registerrlog + "msg: " + t_msg);

            //로컬 text파일에 기록한다.    
            ResourceSave.WriteFileFromString(t_dayPath + "/", t_filename, "txt", t_msg);

            //서버에 전송해서 기록한다.
            if (DataMgr.Config.IsRealService && s_isToSerever
                && !App.Inst.dataMgr.masterConfig.is_registerrlog.Equals("false"))
            {
                // The report is sent only in the real service, when the caller allows it and the
                // master config flag is not the string "false". The message is shortened to
                // logMaxLength, and the stamp used for the local file name goes with it.
                string t_body = Parse_REGIST_ERRORREPORT.MakeJsonString(StringUtil.Shorten(s_msg, logMaxLength), t_timeStamp);

                Debug.Log("CstmDebug.RegistLog.2.1  isOnline: " + DataMgr.Config.IsOnline + "  t_body: " + t_body);

                CmdMngr.instance.SendCommand(CmdMngr.REGIST_ERRORREPORT, t_body);
            }
        }

        public static void RegistStudyLog(int s_bookSeq, int s_unitNo, int s_lssnNo, int s_ctgrNo, int s_stepNo, int s_stepSubNo, int s_workTp, string s_msg)
        {
            //저장할 기록의 디렉토리를 만든다.
            string t_dayPath = CmdMngr.instance.GetFileRecordPath() + StudyLogPath + DateUtil.GetNowDateYYYYMMDD();
            // Uses the same per-day folder scheme as bug logs, but under StudyLogPath.
            if (!ResourceSave.IsExistDirectory(t_dayPath))
            {
                ResourceSave.CreateLocalDirectory(t_dayPath);
            }

            string t_timeStamp = DateUtil.GetNowDateYYYYMMDD() + DateUtil.GetNowTimeHHMMSSMS();

            // The name records every key of the studied position plus the work type. For example,
            // book 3, unit 1, lesson 2, category 1, step 4, sub-step 0 and work type 2 give
            // studylog_<user>_3_1_2_1_4_0_wt2_<stamp>.
            string t_filename = "studylog_" + App.Inst.dataMgr.userInfo.userId + "_" +
                                s_bookSeq.ToString() + "_" + s_unitNo.ToString() + "_" + 
                                s_lssnNo.ToString() + "_" +
                                s_ctgrNo.ToString() + "_" + s_stepNo.ToString() + "_" + s_stepSubNo.ToString() +
                                "_wt" + s_workTp.ToString() + "_" + t_timeStamp;

            // Study logs are written to the local file only; nothing here sends them to the
            // server.
            Debug.Log("CstmDebug.RegistLog.1.1.1.1  t_dayPath: " + t_dayPath + "  t_filename: " + t_filename );
            //로컬 text파일에 기록한다.    
            ResourceSave.WriteFileFromString(t_dayPath + "/", t_filename, "txt", s_msg);
        }

        #region Unity Log
        // 로그출력.
        public static void Log(string s_str)
        {
            if (logGrade <= LOGGRADE_NORM)
            {
                Debug.Log(s_str);
            }
        }

        // 로그 워닝 출력.        
        public static void LogWarning(System.Exception e)
        {
            if (logGrade <= LOGGRADE_WARNING)
            {
                // This overload checks the warning level but prints through Debug.LogException, so
                // the console shows it as an exception.
                Debug.LogException(e);
            }
        }

        // 로그 워닝 출력.
        public static void LogWarning(string s_str)
        {
            if (logGrade <= LOGGRADE_WARNING)
            {
                Debug.LogWarning(s_str);
            }
        }

        // 로그 에러.
        public static void LogException(System.Exception e)
        {
            if (logGrade <= LOGGRADE_EXCEPTION)
            {
                Debug.LogException(e);
            }
        }

        // 로그 에러.
        public static void LogException(System.Exception e, UnityEngine.Object context)
        {
            if (logGrade <= LOGGRADE_EXCEPTION)
            {
                Debug.LogException(e, context);
            }
        }

        //------------------------------------------------------------
        public static void SetLogGrade(int _grade)
        {
            // Any int is stored as given; at values above 3, none of these methods prints
            // anything.
            logGrade = _grade;
        }

        //------------------------------------------------------------
        public static int GetLogGrade()
        {
            return logGrade;
        }
        //------------------------------------------------------------
        #endregion
    }
}
