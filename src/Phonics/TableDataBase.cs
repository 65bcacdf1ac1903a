/*
 * Gives every table row helpers that cut a string into trimmed pieces. SplitList splits on '^' and
 * keeps any number of parts; Split_P1_Mainword splits on ':' and demands exactly two parts.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Phonics
{
    public abstract class TableDataBase
    {
        public List<string> GetAudioNameListOfMent(string s_mentName)
        {
            return SplitList(s_mentName);
        }

        /// <summary>
        /// Null or empty input gives null. Example: "a ^ b^^c" splits into "a ", " b" and "c",
        /// which are trimmed to a, b and c. A piece of only spaces, as in "a^ ^b", survives the
        /// split and is kept as an empty string after trimming.
        /// </summary>
        public List<string> SplitList(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return null;
            }

            string[] split = source.Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries);
            if (split == null || split.Length == 0)
            {
                return null;
            }

            List<string> list = new List<string>(split);
            for (int i = 0; i < list.Count; ++i)
            {
                list[i] = list[i].Trim();
            }

            return list;
        }

        public string GetAudioTrimName(string s_audioName)
        {
            // A null name throws here.
            return s_audioName.Trim();
        }

        /// <summary>
        /// Example: "cat : 고양이" gives cat and 고양이. "a:b:c" gives null because it has three parts,
        /// while "a::b" passes because the empty middle part is removed before the count.
        /// </summary>
        public List<string> Split_P1_Mainword(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return null;
            }

            string[] split = source.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            if (split == null || split.Length != 2)
            {
                return null;
            }

            List<string> list = new List<string>(split);
            for (int i = 0; i < list.Count; ++i)
            {
                list[i] = list[i].Trim();
            }

            return list;
        }

    }
}
