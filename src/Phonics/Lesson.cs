/*
 * Holds a lesson's number, labels and list of categories. GetCategoryByNo searches that list in
 * order and returns the first category with a matching ctgrNo, or null.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Phonics
{
    public class Lesson
    {
        public int no;  //lesson번호, LessonData.no
        public int contentSeq;

        public void Clear()
        {
            // Swaps in a new empty list rather than clearing the old one, so a list handed out
            // earlier keeps its categories.
            arrCtgr = new List<Category>();
        }

        public Category GetCategoryByNo(int s_ctgrNo)
        {
            int k = 0;
            for (k = 0; k < arrCtgr.Count; k++)
            {
                if (arrCtgr[k].ctgrNo == s_ctgrNo)
                    return arrCtgr[k];
            }
            return null;
        }

        public string lessonLabel = "";
        public string lessonReplay = "";

        public List<Category> arrCtgr = new List<Category>();
    }
}
