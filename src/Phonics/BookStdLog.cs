/*
 * Stores the study records of one book and looks one up by its unit, lesson, category, step and
 * sub-step numbers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    public class BookStdLog
    {
        public int bookSeq;
        public List<StudyInfo> arrStdInfo = new List<StudyInfo>();

        /// <summary>
        /// Sets the book number and drops all records; called with no argument, bookSeq becomes
        /// zero.
        /// </summary>
        public void Init(int s_seq = 0)
        {
            bookSeq = s_seq;
            arrStdInfo = new List<StudyInfo>();
        }

        public StudyInfo GetStudyInfo(int s_unitNo, int s_lssnNo, int s_ctgrNo, int s_stepNo, int s_stepSubNo)
        {
            StudyInfo t_studyInfo = null;
            int t_loop = 0;

            // All five numbers must match. The first match in list order is returned, so a later
            // duplicate is never found, and null means no record matched.
            for (t_loop = 0; t_loop < arrStdInfo.Count; t_loop++)
            {
                if (arrStdInfo[t_loop].unitNo == s_unitNo && arrStdInfo[t_loop].lessonNo == s_lssnNo
                    && arrStdInfo[t_loop].ctgrNo == s_ctgrNo && arrStdInfo[t_loop].stepNo == s_stepNo &&
                    arrStdInfo[t_loop].stepSubNo == s_stepSubNo)
                {
                    t_studyInfo = arrStdInfo[t_loop];
                    break;
                }
            }

            return t_studyInfo;
        }
        #region # log save
        #endregion

    }
}
