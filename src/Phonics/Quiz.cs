/*
 * Turns a marked-up sentence into an ordered list of QstnObj blocks for display, and classifies
 * single letters by spell type. MakeQuestionList runs four passes. It cuts out `[...`] as accent
 * blocks, then `(...`) inside normal text as blank blocks, then splits normal text into words and
 * NEWLINE blocks, and finally puts a space between neighbours of the same type.
 * GenerateBlockWidthSentence is the shared helper that peels leading and trailing spaces off each
 * piece into SPACE blocks. Category, also here, finds content by step and sub-step numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Phonics
{
    /// <summary>
    /// Instance fields carry one quiz row; the static members are parsing helpers that need no
    /// instance.
    /// </summary>
    public class Quiz
    {
        #region json 파일로 부터 세팅되는 변수
        public int qz_seq;  //T_QUIZ_INFO.일련번호
        public int no;      //pp_step1_0.step값.
        public int p5;      //p5_tlkrNo
        public int p6;      //p6_objCnt

        //---------------
        public string p1 = "";  //p1_mainSntnc
        public string p2 = "";  //p2_mainSntncSpk
        public string p3 = "";  //p3_mainSntncDsc
        public string p4 = "";  //p4_refImg
        public string p7 = "";  //p7_qstSntnc
        public string p8 = "";  //p8_crctSmpls
        public string p9 = "";  //p9_wrongSmpls
        public string p10 = ""; //p10_crntSpk
        public string p11 = ""; //p11_option
        #endregion


        /// <summary>
        /// Each named property reads and writes the same field as its short name, so both spellings
        /// always see the same value.
        /// </summary>
        public string p1_mainSntnc { get { return p1; } set { p1 = value; } }
        public string p2_mainSntncSpk { get { return p2; } set { p2 = value; } }
        public string p3_mainSntncDsc { get { return p3; } set { p3 = value; } }
        public string p4_refImg { get { return p4; } set { p4 = value; } }
        public int p5_tlkrNo { get { return p5; } set { p5 = value; } }
        public int p6_objCnt { get { return p6; } set { p6 = value; } }
        public string p7_qstSntnc { get { return p7; } set { p7 = value; } }
        public string p8_crctSmpls { get { return p8; } set { p8 = value; } }
        public string p9_wrngSmpls { get { return p9; } set { p9 = value; } }
        public string p10_crntSpk { get { return p10; } set { p10 = value; } }
        public string p11_option { get { return p11; } set { p11 = value; } }

        /// <summary>
        /// Fills the text fields with fixed sample values; qz_seq, no, p5 and p6 are left
        /// untouched.
        /// </summary>
        public void init1()
        {
            p1 = "singer";
            p2 = "unit1_v1.mp3";
            p3 = "가수";
            p4 = "unit1_v1.jpg";
            p7 = "";
            p8 = "singer";
            p9 = "가수";
            p10 = "unit1_v1.mp3";
            p11 = "1";
        }

        public static List<QstnObj> MakeQuestionList(string s_sntnc)  //문장 문자열을 받아 퀴즈 구조체 생성.
        {
            List<QstnObj> tmp_arrMnSntncObj = new List<QstnObj>();

            string tmp_tnSntnc = s_sntnc;

            int tmp_ltnSntnc = tmp_tnSntnc.Length;
            int startIndex = 0;
            int tmp_accntSttInx = 0;
            int tmp_accntEndInx = 0;

            // Each pass handles one `[...`] pair and moves both k and startIndex past its closing
            // marker. Once IndexOf returns -1, the remaining passes do nothing.
            for (int k = 0; k < tmp_ltnSntnc; k++)
            {
                tmp_accntSttInx = tmp_tnSntnc.IndexOf("`[", startIndex);
                if(tmp_accntSttInx >= startIndex)
                {
                    // Each `[ must have a later `]; the accent block is the text between them,
                    // with the markers left out.
                    tmp_accntEndInx = tmp_tnSntnc.IndexOf("`]", tmp_accntSttInx);

                    if (tmp_accntSttInx > startIndex)
                        GenerateBlockWidthSentence(tmp_tnSntnc.Substring(startIndex, tmp_accntSttInx - startIndex), tmp_arrMnSntncObj, QSTNBLOCK_TYPE.NORMAL);
                    GenerateBlockWidthSentence(tmp_tnSntnc.Substring(tmp_accntSttInx + 2, tmp_accntEndInx - (tmp_accntSttInx + 2)), tmp_arrMnSntncObj, QSTNBLOCK_TYPE.ACCENT);

                    tmp_accntEndInx += 2;
                    tmp_accntSttInx = tmp_accntEndInx;
                    startIndex = tmp_accntEndInx;
                    k = tmp_accntEndInx;
                }
            }
            // Text after the last `] becomes the trailing normal piece. When no accent was found,
            // tmp_accntEndInx is still 0, so the whole sentence is taken.
            if (tmp_accntEndInx < tmp_tnSntnc.Length)
                GenerateBlockWidthSentence(tmp_tnSntnc.Substring(tmp_accntEndInx, tmp_tnSntnc.Length - tmp_accntEndInx), tmp_arrMnSntncObj, QSTNBLOCK_TYPE.NORMAL);


            ////1. 퀴즈블록을 만든다.
            List<QstnObj> tmp_arrTmpSntncObj = new List<QstnObj>();
            int k2;
            string tmp_s = "";
            // The try wraps the whole blank pass. On an exception, the blocks built so far are
            // kept, the remaining input blocks are dropped, and a log line is written.
            try
            {
                for (k2 = 0; k2 < tmp_arrMnSntncObj.Count; k2++)
                {
                    // Accent and space blocks pass through untouched, so blank markers are looked
                    // for only in normal text.
                    if (tmp_arrMnSntncObj[k2].blkTp != QSTNBLOCK_TYPE.NORMAL)
                        tmp_arrTmpSntncObj.Add(tmp_arrMnSntncObj[k2]);
                    else
                    {
                        startIndex = 0;
                        tmp_accntSttInx = 0;
                        tmp_accntEndInx = 0;
                        tmp_s = tmp_arrMnSntncObj[k2].sntnc;
                        tmp_tnSntnc = tmp_s;

                        // The bound is the whole sentence's length, which allows more passes than
                        // a piece can have pairs. After the last pair, IndexOf returns -1 and the
                        // remaining passes are idle.
                        for (int k = 0; k < tmp_ltnSntnc; k++)
                        {
                            tmp_accntSttInx = tmp_tnSntnc.IndexOf("`(", startIndex);
                            if (tmp_accntSttInx >= startIndex)
                            {
                                tmp_accntEndInx = tmp_tnSntnc.IndexOf("`)", tmp_accntSttInx);

                                // Math.Max keeps the length at zero when a blank starts the piece,
                                // and an empty string adds no block.
                                GenerateBlockWidthSentence(tmp_tnSntnc.Substring(startIndex, Math.Max(0, tmp_accntSttInx - startIndex)), tmp_arrTmpSntncObj, QSTNBLOCK_TYPE.NORMAL);
                                GenerateBlockWidthSentence(tmp_tnSntnc.Substring(tmp_accntSttInx + 2, tmp_accntEndInx - (tmp_accntSttInx + 2)), tmp_arrTmpSntncObj, QSTNBLOCK_TYPE.BLANK);

                                tmp_accntSttInx += 2;
                                tmp_accntEndInx += 2;

                                startIndex = tmp_accntEndInx;
                            }
                        }
                        // tmp_accntEndInx is reset to 0 for each piece, so a piece with no blank
                        // is passed on whole as normal text.
                        if (tmp_accntEndInx < tmp_tnSntnc.Length)
                            GenerateBlockWidthSentence(tmp_tnSntnc.Substring(tmp_accntEndInx, tmp_tnSntnc.Length - tmp_accntEndInx), tmp_arrTmpSntncObj, QSTNBLOCK_TYPE.NORMAL);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("Error  Quiz.MakeQuestionList.3.1 parsing error of `(`).  t_mnSntnc: " + tmp_s + "  e: " + e);
            }
            tmp_arrMnSntncObj = tmp_arrTmpSntncObj;

            //2. Quiz타입블록의 문장을 적당히 쪼갠다. (각 문장의 결에 맞게 카드를 생성하기 위해. )
            char[] tmp_spltr = new char[] { '\n' };
            char[] tmp_spltr2 = new char[] { ' ' };

            string[] tmp_splSntnc;
            string[] tmp_splSntnc2;

            List<QstnObj> tmp_unitQstnObjLst = new List<QstnObj>();
            QstnObj tmp_unitQstnObj;

            for (k2 = 0; k2 < tmp_arrMnSntncObj.Count; k2++)
            {
                if (tmp_arrMnSntncObj[k2].blkTp == QSTNBLOCK_TYPE.NORMAL)
                {
                    // Normal text is cut into lines with a NEWLINE block between each pair, and
                    // each trimmed line into single words. From here on, spaces between words come
                    // only from SPACE blocks or from MakeSpaceBetweenSametypeBlock.
                    tmp_splSntnc = tmp_arrMnSntncObj[k2].sntnc.Split(tmp_spltr, StringSplitOptions.None);
                    int k3 = 0;
                    for (k3 = 0; k3 < tmp_splSntnc.Length; k3++)
                    {
                        if (k3 >= 1)
                        {
                            tmp_unitQstnObj = new QstnObj("\n", QSTNBLOCK_TYPE.NEWLINE);
                            tmp_unitQstnObjLst.Add(tmp_unitQstnObj);
                        }
                        // Consecutive spaces give empty words, which GenerateBlockWidthSentence
                        // adds nothing for.
                        tmp_splSntnc2 = tmp_splSntnc[k3].Trim().Split(tmp_spltr2, StringSplitOptions.None);
                        // Escapes are undone only in this pass, after the bracket markers are
                        // gone: `' becomes an apostrophe and `` becomes a double quote.
                        foreach (string s in tmp_splSntnc2)
                            GenerateBlockWidthSentence(s.Replace("`'", "'").Replace("``", "\""), tmp_unitQstnObjLst, QSTNBLOCK_TYPE.NORMAL);
                    }
                }
                else
                {
                    // Non-normal blocks are edited in place, so the same QstnObj instances move on
                    // to the output list.
                    tmp_arrMnSntncObj[k2].sntnc = tmp_arrMnSntncObj[k2].sntnc.Replace("`'", "'");
                    tmp_arrMnSntncObj[k2].sntnc = tmp_arrMnSntncObj[k2].sntnc.Replace("``", "\"");
                    tmp_unitQstnObjLst.Add(tmp_arrMnSntncObj[k2]);
                }
            }
            tmp_arrMnSntncObj = tmp_unitQstnObjLst;

            tmp_arrMnSntncObj = MakeSpaceBetweenSametypeBlock(tmp_arrMnSntncObj);

            return tmp_arrMnSntncObj;
        }

        /// <summary>
        /// Joins block texts in order with nothing between them, so spaces and line breaks come
        /// only from SPACE and NEWLINE blocks. An empty list gives an empty string.
        /// </summary>
        public static string GetParsedSentence(List<QstnObj> s_arrQstnObj)
        {
            int k;
            string rtStr = "";
            for (k = 0; k < s_arrQstnObj.Count; k++)
            {
                rtStr += s_arrQstnObj[k].sntnc;
            }
            return rtStr;
        }

        /// <summary>
        /// 입력 받은 한문장을 앞뒤 Space 만큼씩 여러개의 문장으로 나누어서 arrMnSntncObj에 추가해 준다.
        /// </summary>
        /// <param name="t_tempStr">한 문장</param>
        /// <param name="t_arrMnSntncObj">문장</param>
        /// <param name="s_qstnTp">블록 타입</param>
        private static void GenerateBlockWidthSentence(string t_tempStr, List<QstnObj> t_arrMnSntncObj, QSTNBLOCK_TYPE s_qstnTp)
        {
            string tmp_cutStr = "";
            QstnObj tmp_unitQstnObj;
            int spaceStartIndex = 0;
            int spaceEndIndex = -1;
            // Empty input adds no block at all.
            if (t_tempStr.Length > 0)
            {
                int startIndex = t_tempStr.Length;
                spaceStartIndex = 0;
                int k = 0;
                for (k = 0; k < startIndex; k++)
                {
                    if (t_tempStr[k] != ' ')
                    {
                        spaceStartIndex = k;
                        break;
                    }
                }
                spaceEndIndex = startIndex - 1;
                for (k = startIndex - 1; k >= 0; k--)
                {
                    if (t_tempStr[k] != ' ')
                    {
                        spaceEndIndex = k;
                        break;
                    }
                }
                // Only the ' ' character is trimmed; tabs and line breaks stay inside the block.
                // Example: "  ab " gives spaceStartIndex 2 and spaceEndIndex 3, so it adds SPACE "
                // ", then "ab" with the requested type, then SPACE " ".
                tmp_cutStr = t_tempStr.Substring(spaceStartIndex, spaceEndIndex - spaceStartIndex + 1);
                if (tmp_cutStr.Length == 0)  //Empty
                {
                    tmp_unitQstnObj = new QstnObj(t_tempStr, QSTNBLOCK_TYPE.SPACE);
                    t_arrMnSntncObj.Add(tmp_unitQstnObj);
                    return;
                }
                // With no surrounding spaces, the whole string becomes one block of the requested
                // type.
                if (t_tempStr.Length == tmp_cutStr.Length)
                {
                    tmp_unitQstnObj = new QstnObj(t_tempStr, s_qstnTp);
                    t_arrMnSntncObj.Add(tmp_unitQstnObj);
                    return;
                }
                else
                {
                    if (spaceStartIndex > 0)
                    {
                        tmp_unitQstnObj = new QstnObj(t_tempStr.Substring(0, spaceStartIndex), QSTNBLOCK_TYPE.SPACE);
                        t_arrMnSntncObj.Add(tmp_unitQstnObj);
                    }

                    tmp_unitQstnObj = new QstnObj(t_tempStr.Substring(spaceStartIndex, spaceEndIndex + 1 - spaceStartIndex), s_qstnTp);
                    t_arrMnSntncObj.Add(tmp_unitQstnObj);

                    if (spaceEndIndex + 1 < t_tempStr.Length)
                    {
                        tmp_unitQstnObj = new QstnObj(t_tempStr.Substring(spaceEndIndex + 1, t_tempStr.Length - (spaceEndIndex + 1)), QSTNBLOCK_TYPE.SPACE);
                        t_arrMnSntncObj.Add(tmp_unitQstnObj);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new list that puts a one-space SPACE block between two neighbours of the same
        /// non-space type, such as two words or two accents, but never before a "\n" block. Because
        /// the previous type starts as SPACE, the first block never gets one.
        /// </summary>
        private static List<QstnObj> MakeSpaceBetweenSametypeBlock(List<QstnObj> t_arrTmpSntncObj)
        {
            QSTNBLOCK_TYPE tmp_bfBlckTp = QSTNBLOCK_TYPE.SPACE;
            QstnObj tmp_unitQstnObj;
            List<QstnObj> tmp_arrTmpSntncObj = new List<QstnObj>();

            for (int k2 = 0; k2 < t_arrTmpSntncObj.Count; k2++)
            {
                if (tmp_bfBlckTp != QSTNBLOCK_TYPE.SPACE && tmp_bfBlckTp == t_arrTmpSntncObj[k2].blkTp && t_arrTmpSntncObj[k2].sntnc.Equals("\n") == false)
                {
                    tmp_unitQstnObj = new QstnObj(" ", QSTNBLOCK_TYPE.SPACE);
                    tmp_arrTmpSntncObj.Add(tmp_unitQstnObj);
                }
                tmp_arrTmpSntncObj.Add(t_arrTmpSntncObj[k2]);
                tmp_bfBlckTp = t_arrTmpSntncObj[k2].blkTp;
            }
            return tmp_arrTmpSntncObj;
        }

        /// <summary>
        /// Entries are lowered at compare time but the input is not, so "b" counts as a consonant
        /// while "B" falls through to SPELLTP_ETC.
        /// </summary>
        public static List<string> arrConsonant = new List<string> { "b","c","d","f","g","h","j","k","l","m","n","p","q","r","s","t","v","w","x","z" };  //자음
        public static List<string> arrConsonant2 = new List<string> { "y" };   //자음같은 것
        public static List<string> arrVowel = new List<string> { "a","e","i","o","u" };           //모음
        public static List<string> arrNmbr = new List<string> { "1","2","3","4","5","6","7","8","9","0" };           //숫자

        /// <summary>
        /// Checks consonants, then "y", then vowels, then digits, and returns the type of the first
        /// list holding the exact string. Anything else, such as "ab" or "", is SPELLTP_ETC, and a
        /// null argument throws.
        /// </summary>
        public static SPELL_TYPE CheckSpellType(string s_spell)
        {
            int k = 0;
            int ltn = 0;

            ltn = arrConsonant.Count;
            for (k = 0; k < ltn; k++)
            {
                if (s_spell.Equals(arrConsonant[k].ToLower()))
                    return SPELL_TYPE.SPELLTP_CONSONANT;
            }
            ltn = arrConsonant2.Count;
            for (k = 0; k < ltn; k++)
            {
                if (s_spell.Equals(arrConsonant2[k].ToLower()))
                    return SPELL_TYPE.SPELLTP_CONSONANT_SPCL;
            }
            ltn = arrVowel.Count;
            for (k = 0; k < ltn; k++)
            {
                if (s_spell.Equals(arrVowel[k].ToLower()))
                    return SPELL_TYPE.SPELLTP_VOWEL;
            }
            ltn = arrNmbr.Count;
            for (k = 0; k < ltn; k++)
            {
                if (s_spell.Equals(arrNmbr[k].ToLower()))
                    return SPELL_TYPE.SPELLTP_NUMBER;
            }
            return SPELL_TYPE.SPELLTP_ETC;
        }
    }

    public class Category    //Lesson.GetAction 결과물, json
    {
        public int ctgrNo;  //T_CATEGORY_INFO.ctgr_no, Category.ctgrNo
        /// <summary>
        /// Returns the first content whose step and sub-step both match, or null when none does.
        /// </summary>
        public Content GetContentByStepInfo(int s_stepNo, int s_stepSubNo)
        {
            Content tmp_retu = null;
            int k = 0;
            for (k = 0; k < arrCntt.Count; k++)
            {
                if (arrCntt[k].stepNo == s_stepNo && arrCntt[k].stepSubNo == s_stepSubNo)
                {
                    tmp_retu = arrCntt[k];
                    break;
                }
            }
            return tmp_retu;
        }
        public List<Content> arrCntt = new List<Content>();
    }
}
