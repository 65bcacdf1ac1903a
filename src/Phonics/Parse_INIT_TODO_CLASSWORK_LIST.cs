/*
 * Deserializes class work grouped by due date, and writes it into study info objects inside the
 * work info that App.Inst.dataMgr.studyWorkMngr returns for each due date. For each day, Parse
 * resolves one StudyWorkInfo, then looks up a StudyInfo for each record by six keys and stores the
 * keys, the work count and a log list. MakeStudyLogList converts the raw logs but drops entries
 * that show neither a score nor any time spent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Phonics
{
    public class Parse_INIT_TODO_CLASSWORK_LIST
    {
// 파싱용 구조체
        [System.Serializable]
        private class MsgPackStudyDailyMngr_t
        {
            public StudyDailyMngr_t body = new StudyDailyMngr_t();
        }

        [System.Serializable]
        class StudyDailyMngr_t
        {
            public string class_id = "";

            public List<StudyDailyInfo_t> arr_stddailyinfo = new List<StudyDailyInfo_t>();
        }

        [System.Serializable]
        class StudyDailyInfo_t
        {
            public string due_date = "";

            public List<StudyInfo_t>  arr_stdinfo = new List<StudyInfo_t>();
        }

        [System.Serializable]
        class StudyInfo_t
        {
            public int    book_seq    = 0 ;
            public int    book_no     = 0 ;
            public int    unit        = 0 ;
            public int    lesson      = 0 ;
            public string ctgr_code   = "" ;
            public int    step_no     = 0 ;
            public int    stepsub_no  = 0 ;

            public int  work_cnt = 0 ;

            /// <summary>
            /// These logs carry no datetime, so the CnttStudyLog entries built from them never have
            /// logDatetime assigned here.
            /// </summary>
            public List<StudyLog_t> arr_work_log = new List<StudyLog_t>();
        }

        [System.Serializable]
        class StudyLog_t
        {
            public float ttl_spend_tm  = 0 ;
            public int   ttl_wrong_cnt = 0 ;
            public float score         = 0 ;
        }
        

//--------------------------------------------------------------------------------------------------
        public Parse_INIT_TODO_CLASSWORK_LIST() {}

        private static List<CnttStudyLog> MakeStudyLogList( List<StudyLog_t> s_list )
        {
            List<CnttStudyLog>  t_logLst = new List<CnttStudyLog>();

            CnttStudyLog t_log ;

            for( int i = 0; i < s_list.Count; ++i )
            {
                // An entry is dropped only when both score and time are zero. An entry with score
                // 0, time 0 and 3 wrong answers is skipped, while one with score 0 and time 5 is
                // kept.
                if( s_list[i].score == 0 && s_list[i].ttl_spend_tm == 0 )continue ;

                t_log = new CnttStudyLog();

                t_log.ttlSpendTm   = s_list[i].ttl_spend_tm;
                t_log.ttlWrongCnt  = s_list[i].ttl_wrong_cnt;
                t_log.logScore     = s_list[i].score;

                t_logLst.Add( t_log );
            }

            return t_logLst;
        } //-- End MakeStudyLog --//

        public static void Parse( string s_msg )
        {
            UnityEngine.Debug.Log("Parse_INIT_TODO_CLASSWORK_LIST.Parse.0.0   str: "+s_msg );

            MsgPackStudyDailyMngr_t t_misword = new MsgPackStudyDailyMngr_t();
            t_misword = JsonConvert.DeserializeObject<MsgPackStudyDailyMngr_t>(s_msg) ;
            StudyDailyMngr_t        t_worklst = t_misword.body ;


            for( int i = 0; i < t_worklst.arr_stddailyinfo.Count; ++i )
            {
                // The due_date string is passed on as given, and the same StudyWorkInfo is used
                // for every record of that day.
                StudyWorkInfo t_workInfo  = App.Inst.dataMgr.studyWorkMngr.GetDueDateStudyWorkInfo( t_worklst.arr_stddailyinfo[i].due_date );

                List<StudyInfo_t> t_stdInfoLst = t_worklst.arr_stddailyinfo[i].arr_stdinfo;

                for( int k = 0; k < t_stdInfoLst.Count; ++k )
                {
                    // int.Parse throws on a ctgr_code that is not numeric, and days and records
                    // handled before it stay written.
                    StudyInfo t_studyInfo =
                        t_workInfo.GetStudyInfo( t_stdInfoLst[k].book_seq, t_stdInfoLst[k].unit, t_stdInfoLst[k].lesson, int.Parse( t_stdInfoLst[k].ctgr_code ), t_stdInfoLst[k].step_no, t_stdInfoLst[k].stepsub_no ) ;
                
                    t_studyInfo.unitNo    = t_stdInfoLst[k].unit       ;
                    t_studyInfo.lessonNo  = t_stdInfoLst[k].lesson     ;
                    t_studyInfo.ctgrNo    = int.Parse(t_stdInfoLst[k].ctgr_code) ;
                    t_studyInfo.stepNo    = t_stdInfoLst[k].step_no   ;
                    t_studyInfo.stepSubNo = t_stdInfoLst[k].stepsub_no ;

                    t_studyInfo.clssWrkCnt    = t_stdInfoLst[k].work_cnt ;
                    // clssWrkCnt is work_cnt as sent, so it can be larger than the filtered log
                    // list when zero entries were skipped.
                    t_studyInfo.arrClssWrkLog = MakeStudyLogList( t_stdInfoLst[k].arr_work_log ) ;

                    t_studyInfo.bookSeq = t_stdInfoLst[k].book_seq ;
                }

                UnityEngine.Debug.Log("Parse_INIT_TODO_CLASSWORK_LIST.Parse.3.for  k: "+i.ToString()
                                                     + "  dueDate: "+t_workInfo.dueDate
                    );

            }
        } //-- End Parse--//


        public void LoadLocalData()
        {
        }




    }
}
