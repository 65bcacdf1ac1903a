/*
 * Builds the JSON request body that reports one finished study step. MakeJsonString copies the
 * study position, looks up the lesson's content sequence through book, unit and lesson, and takes
 * the step sequence and score type from the category step table. It then turns each quiz log into
 * a flat record. Each record includes the first attempted answer, a T/F solved flag and voice
 * scores when a voice log exists. The object is serialized with Newtonsoft.Json, so each public
 * field name becomes a JSON key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Util;
using Phonics;

namespace Phonics
{
public class Parse_REGIST_STUDY_LOG
{

    [Serializable]
    private class MsgPackStudyDailyMngr_t
    {
        public StudyLog_t body = new StudyLog_t();
    }

    [Serializable]
    private class StudyLog_t
    {
        /// <summary>
        /// Newtonsoft serializes these public fields under their exact names, so renaming one
        /// changes the request JSON.
        /// </summary>
        public int          book_seq = 0;
        public int          content_seq = 0;
        public int          unit = 0;
        public int          lesson = 0;
        public int          step_seq = 0;
        public int          step_no = 0;
        public int          stepsub_no = 0;
        public float        ttl_spend_tm = 0f;
        public int          ttl_wrong_cnt = 0;
        public float        score = 0;
        public List<QzLog_t> arr_quiz_log = null;
        public string       class_id = "";
        public string       due_date = "";
        public string       ctgr_code = "";
        public int worktype = 1;

    }

    private class QzLog_t
    {
        public int      qz_seq = 0;
        public string   qz_admin_lbl = "";
        /// <summary>
        /// Sent as the string "T" or "F" rather than a boolean.
        /// </summary>
        public string   is_solved = "";
        public float    spend_tm = 0f;
        public int      wrong_cnt = 0;
        public string   try_value = "";
        public float    score = 0f;
        public float    vc_accuracy = 0f;
        public float    vc_reserved1 = 0f;
        public float    vc_reserved2 = 0f;
        public float    vc_reserved3 = 0f;
        /// <summary>
        /// Stays empty, with the voice scores at 0, when the quiz had no voice log.
        /// </summary>
        public string   vc_fname = "";
    }
    
    public static void Parse( string s_msg )
    {
    }
    

    public static string MakeJsonString( CnttStudyLog s_stdLog, StudyInfo s_stdInfo, string s_classId, string s_dueDate, int s_workType )
    {
        StudyLog_t req = new StudyLog_t();

        req.class_id = s_classId;
        req.due_date = s_dueDate;

        req.book_seq = s_stdInfo.bookSeq;
        // Assumes the book, unit and lesson all exist for the given numbers, because the chain
        // dereferences each result.
        req.content_seq = App.Inst.dataMgr.GetBookInfoBySeq( s_stdInfo.bookSeq ).GetUnitByNo( s_stdInfo.unitNo ).GetLessonByNo(s_stdInfo.lessonNo).contentSeq;
        req.unit = s_stdInfo.unitNo;
        req.lesson = s_stdInfo.lessonNo;
        
        CtgrStepData tmpCsData = App.Inst.tableMgr.Find<CtgrStepDataTable>().Find( s_stdInfo.ctgrNo, s_stdInfo.stepNo, s_stdInfo.stepSubNo );

        req.step_seq = tmpCsData.GetSeq();
        req.ctgr_code = s_stdInfo.ctgrNo.ToString();
        req.step_no = s_stdInfo.stepNo;
        req.stepsub_no = s_stdInfo.stepSubNo;
        req.worktype = s_workType;


        req.ttl_spend_tm = s_stdLog.ttlSpendTm;
        req.ttl_wrong_cnt = s_stdLog.ttlWrongCnt;

        // The overall score is the log's average over the score type set on this step, not a sum
        // of the quiz scores below.
        req.score = s_stdLog.GetAverageScoreOfType( tmpCsData.score_tp );

        req.arr_quiz_log = new List<QzLog_t>();
        for( int i = 0; i < s_stdLog.arrQzLog.Count; i ++ )
        {
            QzLog tmpQstnLog = s_stdLog.arrQzLog[i];

            QzLog_t tmpQzLog = new QzLog_t();
            tmpQzLog.qz_seq = tmpQstnLog.qz_seq;
            tmpQzLog.qz_admin_lbl = StringUtil.ReplaceToCode(tmpQstnLog.qz_admin_lbl);
            tmpQzLog.spend_tm = tmpQstnLog.spendTm;
            tmpQzLog.wrong_cnt = tmpQstnLog.wrongCnt;
            tmpQzLog.score = tmpQstnLog.score;
            
            string tmpStr = "";
            if( tmpQstnLog.arrTryValue.Count >= 1  )
            {
                string tmpVal = tmpQstnLog.arrTryValue[0];
                
                //only one value - the first one
                tmpQstnLog.arrTryValue = new List<string>();
                tmpQstnLog.arrTryValue.Add( tmpVal );

                StringBuilder sb = new StringBuilder();
                sb.Append( tmpQstnLog.arrTryValue[0] );

                // Only the first try is reported, shortened to a limit of 100, and with no tries
                // the field is sent as the coded form of an empty string.
                tmpStr = StringUtil.Shorten(sb.ToString(), 100);
            }

            tmpQzLog.try_value = StringUtil.ReplaceToCode(tmpStr);

            if( tmpQstnLog.isSolved )
            {
                tmpQzLog.is_solved = "T";
            }
            else
            {
                tmpQzLog.is_solved = "F";
            }

            if( tmpQstnLog.voiceLog != null )
            {
                tmpQzLog.vc_accuracy = tmpQstnLog.voiceLog.accuracy;
                // The accent score goes into the first reserved slot, and the other two are always
                // sent as 0.
                tmpQzLog.vc_reserved1 = tmpQstnLog.voiceLog.accent;
                tmpQzLog.vc_reserved2 = 0f;
                tmpQzLog.vc_reserved3 = 0f;
                tmpQzLog.vc_fname = tmpQstnLog.voiceLog.recordFname;
            }

            req.arr_quiz_log.Add( tmpQzLog );
        }


        // The StudyLog_t is serialized directly, with no head or body wrapper.
        string strJSON = JsonConvert.SerializeObject( req );
        return strJSON;
    }
    
}
}
