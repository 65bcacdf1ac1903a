/*
 * Converts a book list JSON message into a list with one BookData per book, each holding units,
 * lessons and categories of step Contents but no quizzes, talkers or backgrounds. For each book,
 * book_info gives four numeric settings and zero ids fall back. Lessons are then sorted by unit
 * and lesson and grouped into Units, and steplist entries fill 50 category slots per lesson.
 */
using Phonics;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Phonics
{
	public class Parse_INIT_MYBOOK_LIST
	{
		[Serializable]
		private class MsgPackMyBookList_t
		{
			public BookLst_t body = new BookLst_t();

			public MsgPackMyBookList_t()
			{
			}
		}

		[Serializable]
		private class BookLst_t
		{
			public List<Book_t> arrBook = new List<Book_t>();

			public BookLst_t()
			{
			}
		}

		[Serializable]
		private class Book_t
		{
			public int book_seq;

			public int book_no;

			public int textbook_no;

			public string book_info = "";

			public string book_name = "";

			public List<UnitLssn_t> arrLssn = new List<UnitLssn_t>();
		}

		[Serializable]
		private class UnitLssn_t
		{
			public int unit;

			public int lesson;

			public string unitLbl = "";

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

		public Parse_INIT_MYBOOK_LIST()
		{
		}

		public static List<BookData> Parse(string s_msg)
		{
			MsgPackMyBookList_t msgPackMyBookList_t = new MsgPackMyBookList_t();
			msgPackMyBookList_t = global::Newtonsoft.Json.JsonConvert.DeserializeObject<MsgPackMyBookList_t>(s_msg);
			Debug.Log("Parse_INIT_MYBOOK_LIST.Parse.0  arrBook.Count: " + msgPackMyBookList_t.body.arrBook.Count);
			List<BookData> list = new List<BookData>();
			BookLst_t body = msgPackMyBookList_t.body;
			for (int i = 0; i < body.arrBook.Count; i++)
			{
				// Positional comma-separated settings: "3,2,5,80" gives cnttVer 3, level 2,
				// trialCnt 5 and timeRate 80. Empty items are dropped.
				string[] array = body.arrBook[i].book_info.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
				BookData bookData = new BookData();
				bookData.textbook_no = body.arrBook[i].textbook_no;
				// A zero textbook_no falls back to book_no, and a zero book_seq then falls back to
				// that textbook_no.
				if (bookData.textbook_no == 0)
				{
					bookData.textbook_no = body.arrBook[i].book_no;
				}
				bookData.book_name = Util.StringUtil.ReplaceFromCode(body.arrBook[i].book_name);
				bookData.bookSeq = body.arrBook[i].book_seq;
				if (bookData.bookSeq == 0)
				{
					bookData.bookSeq = bookData.textbook_no;
				}
				bookData.cnttVer = Convert.ToInt32(array[0]);
				bookData.level = Convert.ToInt32(array[1]);
				bookData.trialCnt = Convert.ToInt32(array[2]);
				bookData.timeRate = Convert.ToInt32(array[3]);
				// The BookData is added before its units are built. The list holds the same
				// object, so filling arrUnit afterwards still shows up in the result.
				list.Add(bookData);
				// Sorting by unit, then lesson, puts equal unit numbers next to each other. A new
				// Unit therefore opens only when the unit number differs from num, which holds the
				// previous unit's number.
				body.arrBook[i].arrLssn.Sort((UnitLssn_t A, UnitLssn_t B) => (A.unit <= B.unit) ? ((A.unit >= B.unit) ? ((A.lesson <= B.lesson) ? ((A.lesson >= B.lesson) ? 0 : (-1)) : 1) : (-1)) : 1);
				bookData.arrUnit = new List<Unit>();
				Unit unit = null;
				int num = -1;
				for (int j = 0; j < body.arrBook[i].arrLssn.Count; j++)
				{
					if (unit == null || num != body.arrBook[i].arrLssn[j].unit)
					{
						unit = new Unit();
						unit.no = body.arrBook[i].arrLssn[j].unit;
						unit.unitLabel = Util.StringUtil.ReplaceFromCode(body.arrBook[i].arrLssn[j].unitLbl);
						unit.arrLssn = new List<Lesson>();
						bookData.arrUnit.Add(unit);
						num = body.arrBook[i].arrLssn[j].unit;
					}
					Lesson lesson = new Lesson();
					lesson.no = body.arrBook[i].arrLssn[j].lesson;
					unit.arrLssn.Add(lesson);
					Debug.Log("BookInfoData.Fetch.2.for m: " + j + " unitNo: " + unit.no + "  lesson: " + lesson.no);
					// Per-lesson slots for categories 1 to 50. The entry "4.2.3" adds a Content
					// with stepNo 2 and stepSubNo 3 to category 4, and "4.2" defaults stepSubNo to
					// 1.
					Category[] array2 = new Category[50];
					for (int k = 0; k < array2.Length; k++)
					{
						array2[k] = new Category();
						array2[k].ctgrNo = k + 1;
					}
					for (int l = 0; l < body.arrBook[i].arrLssn[j].arrCntt.Count; l++)
					{
						// Content entries with a qz_cnt of zero or less add no steps. All other
						// entries copy their qz_cnt onto each Content they create.
						if (body.arrBook[i].arrLssn[j].arrCntt[l].qz_cnt <= 0)
						{
							continue;
						}
						string[] array3 = body.arrBook[i].arrLssn[j].arrCntt[l].steplist.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
						int result2 = 0;
						for (int m = 0; m < array3.Length; m++)
						{
							string text = array3[m].Trim();
							string[] array4 = text.Split(new string[1] { "." }, StringSplitOptions.RemoveEmptyEntries);
							int.TryParse(array4[0], out result2);
							Content content = new Content();
							content.qz_cnt = body.arrBook[i].arrLssn[j].arrCntt[l].qz_cnt;
							int.TryParse(array4[1], out content.stepNo);
							if (array4.Length >= 3)
							{
								int.TryParse(array4[2], out content.stepSubNo);
							}
							else
							{
								content.stepSubNo = 1;
							}
							// Category n is stored at index n-1, so category numbers must be 1 to
							// 50.
							array2[result2 - 1].arrCntt.Add(content);
						}
					}
					// Empty categories are dropped. The rest are added in ctgrNo order, with their
					// Contents sorted by stepNo, then stepSubNo.
					for (int num2 = 0; num2 < array2.Length; num2++)
					{
						if (array2[num2].arrCntt.Count > 0)
						{
							array2[num2].arrCntt.Sort((Content A, Content B) => (A.stepNo <= B.stepNo) ? ((A.stepNo >= B.stepNo) ? ((A.stepSubNo <= B.stepSubNo) ? ((A.stepSubNo >= B.stepSubNo) ? 0 : (-1)) : 1) : (-1)) : 1);
							lesson.arrCtgr.Add(array2[num2]);
						}
					}
				}
			}
			return list;
		}
	}
}
