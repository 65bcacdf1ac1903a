/*
 * Holds books keyed by their sequence number in one dictionary. SetData fills it in bulk and Add
 * fills it one book at a time; Find, GetData and Count read it back. Load ignores its string and
 * reports success, so books arrive only through these setters. GetCategory and GetCategoryList
 * walk from a book through one of its units and lessons down to its categories.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Phonics
{
    public class BookDataTable : TableBase
    {
        protected Dictionary<int, BookData> _data = new Dictionary<int, BookData>();

        public override bool Load(string data)
        {
            return true;
        }

        public override void Unload()
        {
            _data.Clear();
        }

        public Dictionary<int, BookData> GetData()
        {
            return _data;
        }

        /// <summary>
        /// Dictionary.Add throws on a bookSeq that appears twice in this list.
        /// </summary>
        public void SetData(List<BookData> bookLst)
        {
            ReleaseData();

            UnityEngine.Debug.Log("BookInfoDataTable.SetData.0  bookLst.Count: " + bookLst.Count);
            for (int k = 0; k < bookLst.Count; k++)
            {
                _data.Add(bookLst[k].GetSeq(), bookLst[k]);
            }
        }

        public void Add(BookData s_bkInfo)
        {
            // A sequence already stored is overwritten instead of added, so repeated adds keep the
            // latest book and never throw.
            if(Find(s_bkInfo.GetSeq()) == null)
                _data.Add(s_bkInfo.GetSeq(), s_bkInfo);
            else
                _data[s_bkInfo.GetSeq()] = s_bkInfo;
        }

        public void ReleaseData()
        {
            _data.Clear();
        }

        public BookData Find(int s_seq)
        {
            BookData tmp_retu;
            if (_data.TryGetValue(s_seq, out tmp_retu) == false)
            {
                return null;
            }
            return tmp_retu;
        }

        public int Count
        {
            get
            {
                return _data.Count;
            }
        }

        /// <summary>
        /// Every link must exist. Find, GetUnitByNo and GetLessonByNo each return null on a miss,
        /// and the next call in the chain then throws a NullReferenceException.
        /// </summary>
        public Category GetCategory(int s_bookSeq, int s_unitNo, int s_lssnNo, int s_ctgrNo)
        {
            return Find(s_bookSeq).GetUnitByNo(s_unitNo).GetLessonByNo(s_lssnNo).GetCategoryByNo(s_ctgrNo);
        }

        public List<Category> GetCategoryList(int s_bookSeq, int s_unitNo, int s_lssnNo)
        {
            // Hands back the lesson's own list rather than a copy, so changes the caller makes
            // show up in the stored book.
            return Find(s_bookSeq).GetUnitByNo(s_unitNo).GetLessonByNo(s_lssnNo).arrCtgr;
        }
    }
}
