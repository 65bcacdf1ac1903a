using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 문제가 있는 문자열이나 조작이 필요한 문자열을 다루는 문자 유틸리티
/// </summary>
namespace Util
{
	/**
	 * 문자열을 수정, 변경 및 문자를 변환하는 유틸리티
	*/
	public class StringUtil
	{
		//-------------------
		//================== 배열 처리.
		//주어진 배열에 특정 문자열이 있으면 true, 없으면 false
		public static bool IsFoundMatched(string s_str, List<string> s_arrLib, bool s_isChkUpperCase=true)
		{
			// Passing true compares case-sensitively. Passing false compares lowercase forms. A
			// null list entry throws when the flag is false.
			bool t_isFound = false;

			for (int i = 0; i < s_arrLib.Count; i++)
			{
				if (s_isChkUpperCase)
				{
					t_isFound = (s_str.Equals(s_arrLib[i]));
				}
				else
				{
					t_isFound = (s_str.ToLower().Equals(s_arrLib[i].ToLower()));
				}
				if (t_isFound)
				{
					return true;
				}
			}

			return false;
		}
		//주어진 배열에 특정 문자열이 있으면 해당 인덱스 번호, 없으면 -1
		public static int IndexMatched(string s_str, List<string> s_arrLib, bool s_isChkUpperCase=true)
		{
			// Returns the first matching index when duplicates exist.
			bool t_isFound = false;

			for (int i = 0; i < s_arrLib.Count; i++)
			{
				if (s_isChkUpperCase)
				{
					t_isFound = (s_str.Equals(s_arrLib[i]));
				}
				else
				{
					t_isFound = (s_str.ToLower().Equals(s_arrLib[i].ToLower()));
				}

				if (t_isFound)
				{
					return i;
				}
				
			}

			return -1;
		}
		//================== 일반 문자처리
		/**
		 * '를 \'로 $를 \$로 변환. 슬래시삽입.
		 * @param data String 원본 문자열.
		 * @return 변환된 문자열.
		 */
		public static string AddSlashes(string s_data)
		{
			// Existing escapes are undone first, so text that is already escaped is not escaped
			// twice. In C#, "\\\\'" is two backslashes then a quote.
			return s_data.Replace("\\\\'", "'").Replace("\\\\$", "$").Replace("'", "\\\\'").Replace("$", "\\\\$");
		}

		/**
		 * \'를 '로 \$를 $로 변환. 슬래시제거.
		 * @param data String 원본 문자열.
		 * @return 변환된 문자열.
		 */
		public static string DelSlashes(string s_data)
		{
			// Only undoes the two forms AddSlashes produces.
			return s_data.Replace("\\\\'", "'").Replace("\\\\$", "$");
		}

		/**
		 * 일부 특수문자를 코드로 변환
		 * @param data String 원본 문자열.
		 * @return String
		 */
		public static string ReplaceToCode(string s_data)
		{
			// "#" is replaced first so the # inside the codes added later is not encoded again.
			return s_data.Replace("#", "&#35;").Replace("\\", "&#92;").Replace("\"", "&#34;").Replace("'", "&#39;").Replace("!", "&#33;").Replace("$", "&#36;").Replace("%", "&#37;").Replace("/", "&#47;").Replace("@", "&#64;");
		}

		/**
		 * 일부 특수문자를 코드로 변환해 제 위치를 찾아줌.
		 * @param data String 원본 문자열.
		 * @return String
		 */
		public static string ReplaceFromCode(string s_data)
		{
			// Turns the nine codes from ReplaceToCode back into characters, and also turns &#38;
			// into &.
			return s_data.Replace("&#35;", "#").Replace("&#38;","&").Replace("&#92;", "\\").Replace("&#33;", "!").Replace("&#34;", "\"").Replace("&#39;", "'").Replace("&#36;", "$").Replace("&#37;", "%").Replace("&#47;", "/").Replace("&#64;", "@");
		}

		/**
		 * 주어진 길이보다 크면 줄입니다.
		 * @param _str 원본 문자열.
		 * @param _len 길이.
		 */
		public static string Shorten(string s_str, int s_len)
		{
			string t_rtnStr = "";
			// When cut, the result is exactly s_len long: ("abcdefgh", 6) gives "abc...". With
			// s_len of 3 or less, the string comes back unchanged.
			if (s_str.Length > s_len && s_len > 3) {
				if (s_len > 3) { t_rtnStr = s_str.Substring(0, s_len - 3) + "..."; } 
				else { t_rtnStr = "."; }
			}
			else { t_rtnStr = s_str; }
			return t_rtnStr;
		}
	}
}
