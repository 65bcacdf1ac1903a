/*
 * Holds one content type row, an id and a name; the id, returned by GetID, is the key
 * CnttTpDataTable stores it under.
 */
using UnityEngine;

namespace Phonics
{
    public class CnttTpData : TableDataBase
    {
        public string tp_id = "";  //컨텐츠 id
        public string tp_name = "";  //컨텐츠 이름

        public string GetID()
        {
            return this.tp_id;
        }
        public string GetContentTypeName()
        {
            return this.tp_name;
        }

    }
}
