/*
 * Parses one book's unit list JSON message into its list of Units, each holding lessons with
 * labels, replay values and categories of step Contents. Lessons are sorted by unit and lesson and
 * grouped into a new Unit whenever the unit number changes. Each lesson's steplist entries fill up
 * to 50 numbered categories. The BookData built along the way only holds the units, and only its
 * arrUnit is returned.
 */
using Phonics;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Phonics
{
	public class Parse_INIT_MYBOOK_UNITLIST
	{
		[Serializable]
		private class MsgPackMyBookUnitList_t
		{
			public BookUnitLst_t body = new BookUnitLst_t();

			public MsgPackMyBookUnitList_t()
			{
			}
		}

		[Serializable]
		private class BookUnitLst_t
		{
			public int book_seq;

			public int textbook_no;

			public List<UnitLssn_t> arrLssn = new List<UnitLssn_t>();
		}

		[Serializable]
		private class UnitLssn_t
		{
			public int content_seq;

			public int unit;

			public int lesson;

			public string unitLbl = "";

			public string unitReplay = "";

			public string lessonLbl = "";

			public string lessonReplay = "";

			public List<Content_t> arrCntt = new List<Content_t>();
		}

		[Serializable]
		private class Content_t
		{
			public int qz_cnt;

			public string p1_cmn = "";

			public string p2_cmn = "";

			public string p3_cmn = "";

			public string p4_cmn = "";

			public string p5_cmn = "";

			public string steplist = "";
		}

		public Parse_INIT_MYBOOK_UNITLIST()
		{
		}

		public static List<Unit> Parse(string s_msg)
		{
			MsgPackMyBookUnitList_t msgPackMyBookUnitList_t = new MsgPackMyBookUnitList_t();
			msgPackMyBookUnitList_t = global::Newtonsoft.Json.JsonConvert.DeserializeObject<MsgPackMyBookUnitList_t>(s_msg);
			Debug.Log("Parse_INIT_MYBOOK_UNITLIST.Parse.0  arrUnitLssn.Count: " + msgPackMyBookUnitList_t.body.arrLssn.Count);
			BookUnitLst_t body = msgPackMyBookUnitList_t.body;
			BookData bookData = null;
			bookData = new BookData();
			bookData.textbook_no = body.textbook_no;
			bookData.bookSeq = body.book_seq;
			// Sorts by unit, then lesson, ascending: (2,1), (1,2), (1,1) become (1,1), (1,2),
			// (2,1). This keeps one unit's lessons together for the grouping below.
			body.arrLssn.Sort((UnitLssn_t A, UnitLssn_t B) => (A.unit <= B.unit) ? ((A.unit >= B.unit) ? ((A.lesson <= B.lesson) ? ((A.lesson >= B.lesson) ? 0 : (-1)) : 1) : (-1)) : 1);
			bookData.arrUnit = new List<Unit>();
			Unit unit = null;
			int num = -1;
			for (int i = 0; i < body.arrLssn.Count; i++)
			{
				if (unit == null || num != body.arrLssn[i].unit)
				{
					unit = new Unit();
					unit.no = body.arrLssn[i].unit;
					unit.unitLabel = Util.StringUtil.ReplaceFromCode(body.arrLssn[i].unitLbl);
					// unitReplay is stored as received, without ReplaceFromCode, and it comes from
					// the first lesson row of each unit after sorting.
					unit.unitReplay = body.arrLssn[i].unitReplay;
					unit.arrLssn = new List<Lesson>();
					bookData.arrUnit.Add(unit);
					num = body.arrLssn[i].unit;
				}
				Lesson lesson = new Lesson();
				lesson.no = body.arrLssn[i].lesson;
				lesson.lessonLabel = Util.StringUtil.ReplaceFromCode(body.arrLssn[i].lessonLbl);
				// A lesson inherits its unit's replay value unless its own lessonReplay is
				// non-empty. With unitReplay "u", a lessonReplay of "" gives "u" and "x" gives
				// "x".
				lesson.lessonReplay = unit.unitReplay;
				if (body.arrLssn[i].lessonReplay != "")
				{
					lesson.lessonReplay = body.arrLssn[i].lessonReplay;
				}
				unit.arrLssn.Add(lesson);
				// Slots for categories 1 to 50, rebuilt for each lesson, where index n-1 holds
				// category n. The entry "2.3" adds a Content with stepNo 3 and stepSubNo 1 to
				// category 2.
				Category[] array = new Category[50];
				for (int j = 0; j < array.Length; j++)
				{
					array[j] = new Category();
					array[j].ctgrNo = j + 1;
				}
				for (int k = 0; k < body.arrLssn[i].arrCntt.Count; k++)
				{
					// Entries with a qz_cnt of zero or less are skipped. All other entries copy
					// their qz_cnt onto each Content they create.
					if (body.arrLssn[i].arrCntt[k].qz_cnt <= 0)
					{
						continue;
					}
					string[] array2 = body.arrLssn[i].arrCntt[k].steplist.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
					int result2 = 0;
					for (int l = 0; l < array2.Length; l++)
					{
						string text = array2[l].Trim();
						string[] array3 = text.Split(new string[1] { "." }, StringSplitOptions.RemoveEmptyEntries);
						int.TryParse(array3[0], out result2);
						Content content = new Content();
						content.qz_cnt = body.arrLssn[i].arrCntt[k].qz_cnt;
						int.TryParse(array3[1], out content.stepNo);
						if (array3.Length >= 3)
						{
							int.TryParse(array3[2], out content.stepSubNo);
						}
						else
						{
							content.stepSubNo = 1;
						}
						array[result2 - 1].arrCntt.Add(content);
					}
				}
				// Only non-empty categories are kept, in ctgrNo order, with their Contents sorted
				// by stepNo, then stepSubNo.
				for (int m = 0; m < array.Length; m++)
				{
					if (array[m].arrCntt.Count > 0)
					{
						array[m].arrCntt.Sort((Content A, Content B) => (A.stepNo <= B.stepNo) ? ((A.stepNo >= B.stepNo) ? ((A.stepSubNo <= B.stepSubNo) ? ((A.stepSubNo >= B.stepSubNo) ? 0 : (-1)) : 1) : (-1)) : 1);
						lesson.arrCtgr.Add(array[m]);
					}
				}
			}
			return bookData.arrUnit;
		}
	}
}
