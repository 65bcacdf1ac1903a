/*
 * Holds one category row with its number, name and nickname; the number, returned by GetSeq, is
 * the key CtgrInfoDataTable stores it under.
 */
using UnityEngine;

namespace Phonics
{
    public class CtgrInfoData : TableDataBase
    {
        public int ctgrNo;  //카테고리 번호
        public string ctgrName = "";  //카테고리 이름
        public string ctgrNick = "";  //카테고리 별칭

        public int GetSeq()
        {
            return this.ctgrNo;
        }
        public string GetCategoryName()
        {
            return this.ctgrName;
        }
        public string GetCategoryNick()
        {
            return this.ctgrNick;
        }

    }
}
