/*
 * Stores content types keyed by their string id. SetData or Add fill it; Find, GetData and Count
 * read it. Load ignores its argument and returns true, so entries come only through the setters,
 * and Unload is what empties the dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Phonics
{
    public class CnttTpDataTable : TableBase
    {
        protected Dictionary<string, CnttTpData> _data = new Dictionary<string, CnttTpData>();

        public override bool Load(string data)
        {
            return true;
        }

        public override void Unload()
        {
            _data.Clear();
        }

        public Dictionary<string, CnttTpData> GetData()
        {
            return _data;
        }

        public void SetData(List<CnttTpData> bookLst)
        {
            // ReleaseData is empty in this class, so earlier entries stay, and an id already
            // present makes Dictionary.Add throw.
            ReleaseData();

            UnityEngine.Debug.Log("BookInfoDataTable.SetData.0  bookLst.Count: " + bookLst.Count);
            for (int k = 0; k < bookLst.Count; k++)
            {
                _data.Add(bookLst[k].GetID(), bookLst[k]);
            }
        }

        public void Add(CnttTpData s_bkInfo)
        {
            // An id already stored is overwritten rather than added, so Add never throws on a
            // duplicate id.
            if (Find(s_bkInfo.GetID()) == null)
                _data.Add(s_bkInfo.GetID(), s_bkInfo);
            else
                _data[s_bkInfo.GetID()] = s_bkInfo;
        }

        public void ReleaseData()
        {
        }

        /// <summary>
        /// _data key search
        /// </summary>
        public CnttTpData Find(string id)
        {
            CnttTpData tmp_retu;
            // A missing id gives null; a null id makes TryGetValue throw ArgumentNullException.
            if (_data.TryGetValue(id, out tmp_retu) == false)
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
