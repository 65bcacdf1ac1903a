/*
 * Pairs one sentence string with its question block type; the constructor sets both.
 */
using UnityEngine;

namespace Phonics
{
    public class QstnObj
    {
        public string sntnc;
        public QSTNBLOCK_TYPE blkTp; 

        public QstnObj(string s_str, QSTNBLOCK_TYPE s_tp)
        {
            sntnc = s_str;
            blkTp = s_tp;
        }
    }   
}
