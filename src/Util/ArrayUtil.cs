/*
 * Static list helpers for shuffling a list in place, removing matching strings, removing by index,
 * and picking a requested number of words from a pool. GetExceptWordList drops punctuation-only
 * entries and target words from the pool, shuffles what is left with the string Shuffle overload,
 * and then cycles through it to fill the requested count. Every method that takes a list changes
 * it in place, except GetExceptWordList, which copies its pool first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Util
{
    public class ArrayUtil
    {
        /// <summary>
        /// This swaps each position ii with a random index r from ii to Count-1, since the int
        /// overload of Random.Range excludes the max. For a 3-element list, position 0 picks from
        /// 0..2, position 1 from 1..2, and position 2 only from itself.
        /// </summary>
        public static void Shuffle<T>(List<T> d_lst)
        {
            int r = 0;

            T tmp;

            for (int ii = 0; ii < d_lst.Count; ii++)
            {
                r = Mathf.FloorToInt(UnityEngine.Random.Range(ii, d_lst.Count));
                tmp = d_lst[ii]; d_lst[ii] = d_lst[r]; d_lst[r] = tmp;
            }
        }
        /// <summary>
        /// This is the same swap loop as the generic version. The call in GetExceptWordList binds
        /// here because C# prefers the non-generic overload for a List&lt;string&gt;.
        /// </summary>
        public static void Shuffle(List<string> d_lst)
        {
            int r = 0;
            string tmp;

            for (int ii = 0; ii < d_lst.Count; ii++)
            {
                r = Mathf.FloorToInt(UnityEngine.Random.Range(ii, d_lst.Count));
                tmp = d_lst[ii]; d_lst[ii] = d_lst[r]; d_lst[r] = tmp;
            }
        }

        public static void Shuffle(List<int> d_lst)
        {
            int r = 0;
            int tmp;

            for (int ii = 0; ii < d_lst.Count; ii++)
            {
                r = Mathf.FloorToInt(UnityEngine.Random.Range(ii, d_lst.Count));
                tmp = d_lst[ii]; d_lst[ii] = d_lst[r]; d_lst[r] = tmp;
            }
        }
        public static void Shuffle(List<char> d_lst)
        {
            int r = 0;
            char tmp;

            for (int ii = 0; ii < d_lst.Count; ii++)
            {
                r = Mathf.FloorToInt(UnityEngine.Random.Range(ii, d_lst.Count));
                tmp = d_lst[ii]; d_lst[ii] = d_lst[r]; d_lst[r] = tmp;
            }
        }
        public static List<string> GetExceptWordList(List<string> s_tarLst, List<string> s_allLst, int s_reqCnt, bool s_isChkUpperCase = true)
        {
            List<string> dummyLst = new List<string>();
            List<string> retDummyLst = new List<string>();
            // The method works on a copy so that the caller's pool list is left unchanged.
            List<string> _allLst = new List<string>(s_allLst);

            for (int ii = 0; ii < _allLst.Count; ii++)
            {
                bool isCheck = false;

                // Entries that are empty, "." or "," after trimming are dropped, but the target
                // comparison below uses the untrimmed text, so " cat" does not match "cat".
                if (_allLst[ii].Trim().Equals("") || _allLst[ii].Trim().Equals(".") || _allLst[ii].Trim().Equals(","))
                {
                    isCheck = true;
                }
                else
                {
                    for (int jj = 0; jj < s_tarLst.Count; jj++)
                    {
                        // With s_isChkUpperCase true the match is exact; with false the lowercased
                        // forms are compared, so "Cat" matches "cat".
                        if (s_isChkUpperCase)
                        {
                            if (_allLst[ii].Equals(s_tarLst[jj]))
                            {
                                isCheck = true;
                                break;
                            }
                        }
                        else
                        {
                            if (_allLst[ii].ToLower().Equals(s_tarLst[jj].ToLower()))
                            {
                                isCheck = true;
                                break;
                            }
                        }
                    }
                }
                if (!isCheck)
                {
                    dummyLst.Add(_allLst[ii]);
                }
            }

            Shuffle(dummyLst);
            // Candidates are reused in order when there are fewer than s_reqCnt: with shuffled
            // words a, b, c and s_reqCnt 5, the result is a, b, c, a, b. No candidates, or an
            // s_reqCnt of zero or less, gives an empty list.
            if (dummyLst.Count > 0 && s_reqCnt > 0)
            {
                for (int ii = 0; ii < s_reqCnt; ii++)
                {
                    retDummyLst.Add(dummyLst[ii % dummyLst.Count]);
                }
            }

            return retDummyLst;
        }
        public static void RemoveMatchedAll(string s_str, List<string> s_arrLib, bool s_isChkUpperCase = true)
        {
            bool isMatch = false;

            // The index advances only when nothing is removed, because RemoveAt shifts the next
            // element into position ii. For [x, x, y] with s_str x, ii stays 0 for two removals
            // and then moves past y.
            for (int ii = 0; ii < s_arrLib.Count;)
            {
                if (s_isChkUpperCase)
                {
                    isMatch = s_str.Equals(s_arrLib[ii]);
                }
                else
                {
                    isMatch = s_str.ToLower().Equals(s_arrLib[ii].ToLower());
                }

                if (isMatch)
                {
                    s_arrLib.RemoveAt(ii);
                }
                else
                {
                    ii++;
                }
            }
        }

        static void Swap<T>(ref T lhs, ref T rhs)
        {
            T temp;
            temp = lhs;
            lhs = rhs;
            rhs = temp;
        }

        /// <summary>
        /// Index를 삭제하고 값을 가져온다.
        /// </summary>
        public static T RemoveAt<T>(int s_idx, List<T> s_arrLib)
        {
            // An index outside 0..Count-1 throws here, before anything is removed.
            T str = s_arrLib[s_idx];
            s_arrLib.RemoveAt(s_idx);
            return str;
        }
    }
}
