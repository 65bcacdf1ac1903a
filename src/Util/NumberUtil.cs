using UnityEngine;
using System;

//--------------
//nStr = 1.ToString("00")  : 01, 02, ... , 99 까지 같은 자릿수로 표시해줌.
//--------------

namespace Util
{
	/**
	 * 숫자를 다루는 유틸리티 클래스.
	*/
	public class NumberUtil
	{ 
		/**
		 * 주어진 정수값의 값에 따라 0을 붙여 자릿수를 맞춰줍니다.
		 * @param value Int 맞추어질 숫자값.
		 * @param digitSz 자릿수.
		 * @return String 주어진 정수값 앞에 0을 붙여 digitSz 자리 문자열로 생성됨.
		*/
		public static string ZeroField(int s_nmbr, int digitSz)
		{
			// Adds one leading zero per missing digit: (7, 3) gives "007". Longer numbers are
			// never cut: (123, 2) gives "123".
			string t_str = "";

			for (int i = 0; i < digitSz; i++)
			{
				if (Mathf.Max(1, s_nmbr) >= Mathf.Pow(10, digitSz - (i + 1)))
				{ 
					break;
				}
				else
				{
					t_str += "0";
				}
			}

			t_str += s_nmbr.ToString();

			return t_str;
		}


		/**
		 * 주어진 정수값의 소숫점을 반올림해 줍니다.
		 * @param number Float 주어진 소숫점 실수값
		 * @param digitSz 반올림할 자릿수.
		 * @return Float 반올림된 수치값.
		*/
		public static float RoundPosition(float s_nmbr, int digitSz)
		{ 
			// Mathf.RoundToInt sends halves to the even integer, so (8.25, 1) gives 82.5, then 82,
			// then 8.2. The result is a float, so it is approximate.
			float t_pow10 = Mathf.Pow(10, digitSz);   //자릿수에 맞게 10, 100, 1000, 10000 등을 생성
			
			     //8.335를 상황에 따라 8.3 또는 8.4로 반올림함.
			float t_rtnNmbr = Mathf.RoundToInt(s_nmbr * t_pow10) / Mathf.Pow(10, digitSz);

			return t_rtnNmbr;
		}

		/**
		 * 주어진 정수값의 소숫점을 버림 해 줍니다.
		 * @param number Float 주어진 소숫점 실수값
		 * @param digitSz 버림할 자릿수.
		 * @return Float 버림된 수치값.
		*/
		public static float FloorPosition(float s_nmbr, int digitSz)
		{
			// Rounds toward negative infinity, so (-8.335, 2) gives -8.34.
			float t_pow10 = Mathf.Pow(10, digitSz);   //자릿수에 맞게 10, 100, 1000, 10000 등을 생성

			     //8.335를 8.33으로 버림함.
			float t_rtnNmbr = Mathf.FloorToInt(s_nmbr * t_pow10) / Mathf.Pow(10, digitSz);

			return t_rtnNmbr;
		}
	}
}
