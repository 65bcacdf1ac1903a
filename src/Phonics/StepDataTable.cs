/*
 * Stores step rows keyed by step_seq. SetData or Add fill it; Find, GetData and Count read it.
 * Load ignores its argument and reports success, so rows come only from the setters, and Unload
 * empties the dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Phonics
{
    public class StepDataTable : TableBase
    {
        protected Dictionary<int, StepData> _data = new Dictionary<int, StepData>();

        public override bool Load(string data)
        {
            return true;
        }

        public override void Unload()
        {
            _data.Clear();
        }

        public Dictionary<int, StepData> GetData()
        {
            return _data;
        }

        public void SetData(List<StepData> bookLst)
        {
            // ReleaseData is empty here, so a second SetData adds to the first, and a repeated
            // step_seq makes Dictionary.Add throw.
            ReleaseData();

            UnityEngine.Debug.Log("BookInfoDataTable.SetData.0  bookLst.Count: " + bookLst.Count);
            for (int k = 0; k < bookLst.Count; k++)
            {
                _data.Add(bookLst[k].GetSeq(), bookLst[k]);
            }
        }

        public void Add(StepData s_bkInfo)
        {
            // A step_seq already stored is replaced rather than added, so Add never throws on
            // duplicates.
            if (Find(s_bkInfo.GetSeq()) == null)
                _data.Add(s_bkInfo.GetSeq(), s_bkInfo);
            else
                _data[s_bkInfo.GetSeq()] = s_bkInfo;
        }

        public void ReleaseData()
        {
        }

        public StepData Find(int seq)
        {
            StepData tmp_retu;
            // A missing sequence gives null.
            if (_data.TryGetValue(seq, out tmp_retu) == false)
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
