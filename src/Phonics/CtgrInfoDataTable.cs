/*
 * Stores category rows keyed by category number. SetData or Add fill it; Find, GetData and Count
 * read it. Load ignores its argument and returns true, so rows arrive only through the setters,
 * and Unload clears them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Phonics
{
    public class CtgrInfoDataTable : TableBase
    {
        protected Dictionary<int, CtgrInfoData> _data = new Dictionary<int, CtgrInfoData>();

        public override bool Load(string data)
        {
            return true;
        }

        public override void Unload()
        {
            _data.Clear();
        }

        public Dictionary<int, CtgrInfoData> GetData()
        {
            return _data;
        }

        public void SetData(List<CtgrInfoData> bookLst)
        {
            // ReleaseData does nothing here, so a second SetData adds on top of the first, and a
            // number already present makes Dictionary.Add throw.
            ReleaseData();

            UnityEngine.Debug.Log("BookInfoDataTable.SetData.0  bookLst.Count: " + bookLst.Count);
            for (int k = 0; k < bookLst.Count; k++)
            {
                _data.Add(bookLst[k].GetSeq(), bookLst[k]);
            }
        }

        public void Add(CtgrInfoData s_bkInfo)
        {
            // A number already stored is replaced in place, so Add is the way to update a category
            // without an exception.
            if (Find(s_bkInfo.GetSeq()) == null)
                _data.Add(s_bkInfo.GetSeq(), s_bkInfo);
            else
                _data[s_bkInfo.GetSeq()] = s_bkInfo;
        }

        public void ReleaseData()
        {
        }

        /// <summary>
        /// _data key search
        /// </summary>
        public CtgrInfoData Find(int s_seq)
        {
            CtgrInfoData tmp_retu;
            // Returns null when the number is not stored.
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

    }
}
