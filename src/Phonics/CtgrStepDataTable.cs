/*
 * Keeps category steps keyed by step_seq written as decimal text. Find(string) therefore takes
 * that text, for example step_seq 42 is looked up as "42". The other lookups ignore the key and
 * scan every entry by category, step and sub-step number. Load ignores its argument; entries come
 * only from SetData or Add.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Phonics
{
    public class CtgrStepDataTable : TableBase
    {
        protected Dictionary<string, CtgrStepData> _data = new Dictionary<string, CtgrStepData>();

        public override bool Load(string data)
        {
            return true;
        }

        public override void Unload()
        {
            _data.Clear();
        }

        public Dictionary<string, CtgrStepData> GetData()
        {
            return _data;
        }

        public void SetData(List<CtgrStepData> s_dataLst)
        {
            // ReleaseData is empty, so SetData adds to what is already stored, and a sequence
            // already present makes Dictionary.Add throw.
            ReleaseData();

            UnityEngine.Debug.Log("BookInfoDataTable.SetData.0  s_dataLst.Count: " + s_dataLst.Count);
            for (int k = 0; k < s_dataLst.Count; k++)
            {
                // The key is the sequence as text, e.g. step_seq 7 becomes "7", which is what
                // Find(string) expects.
                _data.Add(s_dataLst[k].GetSeq().ToString(), s_dataLst[k]);
            }
        }

        public void Add(CtgrStepData s_dataInfo)
        {
            // A sequence already stored is overwritten, so Add never throws on a duplicate.
            if (Find(s_dataInfo.GetSeq().ToString()) == null)
                _data.Add(s_dataInfo.GetSeq().ToString(), s_dataInfo);
            else
                _data[s_dataInfo.GetSeq().ToString()] = s_dataInfo;
        }

        public void ReleaseData()
        {
        }

        /// <summary>
        /// _data key search
        /// </summary>
        public CtgrStepData Find(string id)
        {
            CtgrStepData tmp_retu;
            if (_data.TryGetValue(id, out tmp_retu) == false)
            {
                return null;
            }
            return tmp_retu;
        }

        /// <summary>
        /// 카테고리, step번호로 search
        /// </summary>
        public CtgrStepData Find(int s_ctgrNo, int s_stepNo, int s_stepSubNo)
        {
            // This is a linear scan. If several entries share all three numbers, which one is
            // returned depends on the dictionary's enumeration order.
            foreach (KeyValuePair<string, CtgrStepData> kv in _data)
            {
                if (kv.Value.ctgrNo == s_ctgrNo && kv.Value.step_no == s_stepNo && kv.Value.stepsub_no == s_stepSubNo)
                {
                    return kv.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// 카테고리, step번호로 search
        /// </summary>
        public List<CtgrStepData> FindList(int s_ctgrNo, int s_stepNo)
        {
            // Gathers every sub-step of the given step. When nothing matches it returns an empty
            // list, never null.
            List<CtgrStepData> tmp_lst = new List<CtgrStepData>();
            foreach (KeyValuePair<string, CtgrStepData> kv in _data)
            {
                if (kv.Value.ctgrNo == s_ctgrNo && kv.Value.step_no == s_stepNo)
                {
                    tmp_lst.Add(kv.Value);
                }
            }
            return tmp_lst;
        }

        public bool IsEnabledStepNo(int s_ctgrNo, int s_stepNo)
        {
            // Uses the same test as FindList but stops at the first match, so it answers whether a
            // step has any sub-step without building a list.
            foreach (KeyValuePair<string, CtgrStepData> kv in _data)
            {
                if (kv.Value.ctgrNo == s_ctgrNo && kv.Value.step_no == s_stepNo)
                {
                    return true;
                }
            }
            return false;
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
