/*
 * Deserializes a list of per-step study records with their attempt logs, and writes them into the
 * study info objects held by the free work info that App.Inst.dataMgr.studyWorkMngr returns. Parse
 * walks each record, looks up the target StudyInfo by six keys, and copies the keys and work count
 * into it. It then replaces that StudyInfo's free work log with a list that MakeStudyLogList
 * builds from the record's work_log entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Phonics
{   
    public class Parse_INIT_STUDY_LOG_LIST
    {
// 파싱용 구조체
        [System.Serializable]
        private class MsgPackStudyDailyMngr_t
        {
            public StudyDailyInfo_t body = new StudyDailyInfo_t();
        }

        [System.Serializable]
        class StudyDailyInfo_t
        {
            public string class_id     = "" ;
            
            public List<StudyInfo_t>  arr_stdinfo = new List<StudyInfo_t>();
        }

        [System.Serializable]
        class StudyInfo_t
        {
            public int     book_seq  = 0  ;
            public int     unit      = 0  ;
            public int     lesson    = 0  ;
            public string  ctgr_code = "" ;
            public int     step_no   = 0  ;
            public int     stepsub_no = 0 ;

            public int  work_cnt     = 0  ;

            public List<StudyLog_t>  work_log = new List<StudyLog_t>();
        }

        [System.Serializable]
        class StudyLog_t
        {
            public float   ttl_spend_tm   = 0   ;
            public int     ttl_wrong_cnt  = 0   ;
            public float   score          = 0   ;
            public string  datetime       = ""  ;            
        }
        
        
//--------------------------------------------------------------------------------------------------
        public Parse_INIT_STUDY_LOG_LIST() {}

        /// <summary>
        /// Copies every entry one to one, keeping the order and including datetime; an empty input
        /// gives an empty list.
        /// </summary>
        private static List<CnttStudyLog> MakeStudyLogList( List<StudyLog_t> s_workLogLst )
        {
            List<CnttStudyLog> t_logLst = new List<CnttStudyLog>();

            CnttStudyLog t_log;

            int i = 0;
            for( ; i < s_workLogLst.Count; ++i )
            {
                t_log = new CnttStudyLog();

                t_log.ttlSpendTm   = s_workLogLst[i].ttl_spend_tm ;
                t_log.ttlWrongCnt  = s_workLogLst[i].ttl_wrong_cnt ;
                t_log.logScore     = s_workLogLst[i].score ;
                t_log.logDatetime  = s_workLogLst[i].datetime ;

                t_logLst.Add( t_log );
            }

            return t_logLst;
        } //-- End MakeStudyLog --//



        public static void Parse( string s_msg )
        {
            UnityEngine.Debug.Log("Parse_INIT_STUDY_LOG_LIST.Parse.0.0   str: "+s_msg );

            MsgPackStudyDailyMngr_t t_log = new MsgPackStudyDailyMngr_t();
            t_log = JsonConvert.DeserializeObject<MsgPackStudyDailyMngr_t>(s_msg) ;
            StudyDailyInfo_t t_logLst = t_log.body ;


            // One work info is fetched before the loop and used for all records in the message.
            StudyWorkInfo t_workInfo = App.Inst.dataMgr.studyWorkMngr.GetFreeWorkInfo();

            for( int i = 0; i < t_logLst.arr_stdinfo.Count; ++i )
            {
                StudyInfo_t t_stdInfo = t_logLst.arr_stdinfo[i]  ;

                // int.Parse throws a FormatException when ctgr_code is not an integer string, or
                // an ArgumentNullException when it is null. Either one stops the loop, and records
                // handled before it stay written.
                StudyInfo  t_studyInfo =
                    t_workInfo.GetStudyInfo( t_stdInfo.book_seq, t_stdInfo.unit, t_stdInfo.lesson, int.Parse(t_stdInfo.ctgr_code), t_stdInfo.step_no, t_stdInfo.stepsub_no ) ;
                
                t_studyInfo.bookSeq    = t_stdInfo.book_seq   ;
                t_studyInfo.unitNo     = t_stdInfo.unit       ;
                t_studyInfo.lessonNo   = t_stdInfo.lesson     ;
                t_studyInfo.ctgrNo     = int.Parse(t_stdInfo.ctgr_code) ;
                t_studyInfo.stepNo     = t_stdInfo.step_no   ;
                t_studyInfo.stepSubNo  = t_stdInfo.stepsub_no ;

                t_studyInfo.freeWrkDoneCnt    = t_stdInfo.work_cnt ;
                // The log list is replaced, not appended to, so the free work log ends up holding
                // exactly this record's entries.
                t_studyInfo.arrFreeWrkLog     = MakeStudyLogList( t_stdInfo.work_log ) ;
            }
        } //-- End Parse --//
    }
}
