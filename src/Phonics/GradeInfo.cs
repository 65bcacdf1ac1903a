/*
 * Maps a score to a letter grade using a descending threshold list that is paired index by index
 * with the GradeType values.
 */
using System.Collections.Generic;

namespace Phonics
{
    public class GradeInfo
    {
        //평가식 연습횟수
        public static int practice_rpt_cnt = 2;

        //항목별 스코어 구분
        private static List<float> arrScoreGrade = new List<float>()
        {100f, 90f, 80f, 60f, 00f}; //S:100이상, A:90~99, B:80~89, C:60~79, D:0~59
        
        private static List<GradeType> arrGradeType = new List<GradeType>()
        {GradeType.S, GradeType.A, GradeType.B, GradeType.C, GradeType.D};

        public static GradeType GetGradeType(float s_score)
        {
            int tmpIdx = GetGradeIdx(s_score);

            return arrGradeType[tmpIdx];
        }

        /// <summary>
        /// Returns the first threshold the score reaches. Example: 85 fails 100 and 90, meets 80,
        /// and gives index 2 (B). Scores below zero, or NaN, fall through to the last index, D.
        /// </summary>
        public static int GetGradeIdx(float s_score)
        {
            for (int i = 0; i < arrScoreGrade.Count; i++)
            {
                if (s_score >= arrScoreGrade[i])
                {
                    return i;
                }
            }
            //bad 이하에 해당
            return arrScoreGrade.Count - 1;
        }
    }
}
