/*
 * Keeps one completion record per book sequence number. When the same book is completed again, its
 * dates are merged into the existing record instead of adding a second entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    public class BookCmpltLog
    {
        public List<BookCmpltInfo> bkCmpltInfoLst = new List<BookCmpltInfo>();

        public void Init()
        {
            bkCmpltInfoLst = new List<BookCmpltInfo>();
        }

        public void AddBookCompleteInfo(BookCmpltInfo s_bkCmpltInfo)
        {
            BookCmpltInfo t_bkCmpltInfo = GetBookCompleteInfo(s_bkCmpltInfo.bookSeq);

            if (t_bkCmpltInfo != null)
            {
                // For a book that is already logged, only the first date of the incoming record is
                // appended, so that record must hold at least one date. For example, a logged book
                // 7 with one date plus an incoming book 7 record ends up with two dates.
                t_bkCmpltInfo.cmpltDateLst.Add(s_bkCmpltInfo.cmpltDateLst[0]);
            }
            else
            {
                bkCmpltInfoLst.Add(s_bkCmpltInfo);
            }
        }

        /// <summary>
        /// Searches the list in order and returns the first record whose bookSeq matches, or null
        /// when none matches.
        /// </summary>
        public BookCmpltInfo GetBookCompleteInfo(int s_bookSeq)
        {
            int t_loop = 0;
            int t_max = bkCmpltInfoLst.Count;

            for (t_loop = 0; t_loop < t_max; t_loop++)
            {
                if (bkCmpltInfoLst[t_loop].bookSeq == s_bookSeq)
                {
                    return bkCmpltInfoLst[t_loop];
                }
            }

            return null;
        }

        #region # log save
        #endregion

    }
}
