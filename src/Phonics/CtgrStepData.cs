/*
 * Describes one step of a category. It records its place by category, step and sub-step number,
 * its time and trial limits, and the content type id it uses. It also records how it is scored and
 * when a hint is offered. CtgrStepDataTable keys it by step_seq and searches it by the three
 * numbers.
 */
using UnityEngine;

namespace Phonics
{
    public class CtgrStepData
    {
        public int step_seq;

        public int ctgrNo;  //카테고리 번호
        public int step_no;
        public int stepsub_no;
        public int limit_time;
        public int trial_cnt;

        public string cntttp_id = "";
        public int score_tp = SCORETYPE_QUIZ;  //스코어연산방법, 1:퀴즈 2:녹음 3:리드온리.

        //힌트제공조건
        public static string HINTCONDITION_TIME = "T";
        /// <summary>
        /// hintfor_cndtn is compared against these strings and starts as HINTCONDITION_TIME.
        /// </summary>
        public static string HINTCONDITION_COUNT = "C";
        public static string HINTCONDITION_NONE = "N";

        public string hintfor_cndtn = HINTCONDITION_TIME;  //힌트제공조건 T:Time, C:횟수, N:사용안함
        /// <summary>
        /// Defaults of 10 for the hint time and 2 for the wrong-answer count apply whenever the
        /// loaded data leaves them unset.
        /// </summary>
        public float hintfor_time = 10;
        public int hintfor_wrongcnt = 2;

        public string option1 = "";
        public string option2 = "";

        /// <summary>
        /// score_tp holds one of these three values and starts as SCORETYPE_QUIZ.
        /// </summary>
        public const int SCORETYPE_QUIZ = 1;
        public const int SCORETYPE_VOICERECORD = 2;
        public const int SCORETYPE_READONLY = 3;

        public int GetSeq()
        {
            return step_seq;
        }

        public int GetCategoryNo()
        {
            return this.ctgrNo;
        }

        public int GetStepNo()
        {
            return this.step_no;
        }

        public int GetStepSubNo()
        {
            return this.stepsub_no;
        }

    }
}
