/*
 * Holds one quiz step's data and converts between its numbers and a dotted step ID. GetCtgrStepID
 * joins ctgrNo, stepNo and stepSubNo as "ctgr.step.sub", so ctgrNo 2, stepNo 5, stepSubNo 1 give
 * "2.5.1". The static getters split such an ID back into each number, and a part that fails to
 * parse gives 0.
 */
namespace Phonics
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class Content
	{
		public int stepGroupNo;
		public int ctgrNo;		//Preschoool, Chant..
		public int stepNo;
		public int stepSubNo;
		public int qz_cnt;

		public string p1Cmn = "";
		public string p2Cmn = "";
		public string p3Cmn = "";
		public string p4Cmn = "";
		public string p5Cmn = "";

		public List<Talker> 		arrTalker 		= new List<Talker>();
		public List<Quiz> 			arrQz 			= new List<Quiz>();
		public List<QzTag> 			arrTag 			= new List<QzTag>();
		public string 				bgImg 			= "";


		string	str		= "gg";
		public string Str
		{
			get
			{
				return str;
			}
			set
			{
				str = value;
			}
		}


		/// <summary>
		/// Only str is copied; the numbers, lists and texts keep their own values.
		/// </summary>
		public void CopyValue( Content contents )
		{
			this.str =  contents.str;
		}


		public void init1()
		{
			Quiz quiz = new Quiz();
			quiz.init1();
			arrQz.Add( quiz );
		}


		public string GetCtgrStepID()
		{
			string sContents = this.ctgrNo.ToString() + "." + this.stepNo.ToString() + "." + this.stepSubNo.ToString();
			return sContents;
		}

		public static int GetctgrNo( string s_stepID )
		{
			int t_ctgrNo = 0;

			string[] t_str1 = new string[]{"."};
			// Split drops empty parts, so "2..1" yields {"2","1"}: ctgrNo is 2, and the 1 sits at
			// index 1, where GetStepNo reads it.
			string[] t_sArr = s_stepID.Split( t_str1, StringSplitOptions.RemoveEmptyEntries );
			if( 1 <= t_sArr.Length )
				int.TryParse( t_sArr[0], out t_ctgrNo );

			return t_ctgrNo;
		}

		public static int GetStepNo( string s_stepID )
		{
			string[] t_str1 = new string[]{"."};
			int t_idx = 0;
			// The ID needs at least two non-empty parts here, since index 1 is read directly;
			// "2.5.1" gives 5.
			int.TryParse( s_stepID.Split( t_str1, StringSplitOptions.RemoveEmptyEntries )[1], out t_idx );

			return t_idx;
		}

		public static int GetStepSubIdx( string s_stepID )
		{
			string[] t_str1 = new string[]{"."};
			int t_idx = 0;

			string[] t_sArr = s_stepID.Split( t_str1, StringSplitOptions.RemoveEmptyEntries );

			// An ID with two parts, such as "2.5", gives 0.
			if( 3 <= t_sArr.Length )
				int.TryParse( t_sArr[2], out t_idx );

			return t_idx;
		}
	}


	public class QzOrder
	{
		public int qzIdx;
		public int tryCnt = 1;
		public float playTime;
	}
}
