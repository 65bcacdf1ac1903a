/*
 * Holds one book's sequence number and the list of dates on which it was completed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    public class BookCmpltInfo
    {
        public int bookSeq;
        public List<string> cmpltDateLst = new List<string>();  //  3. 학습완료일

    }
}
