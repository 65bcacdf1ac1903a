/*
 * Holds a unit's number, labels and lessons. GetLessonByNo returns the first lesson with the given
 * number, or null, logging every lesson it checks.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Phonics
{
    public class Unit
    {
        public int no;  //unit번호, UnitData.no
        public string unitLabel = "";
        public string unitReplay = "";

        public List<Lesson> arrLssn = new List<Lesson>();

        public Lesson GetLessonByNo(int s_no)
        {
            int k = 0;
            for (k = 0; k < arrLssn.Count; k++)
            {
                Debug.Log("Unit.GetLessonByNo.1.for  s_no: " + s_no + "  no: " + arrLssn[k].no);
                if (arrLssn[k].no == s_no)
                    return arrLssn[k];
            }
            return null;
        }
    }
}
