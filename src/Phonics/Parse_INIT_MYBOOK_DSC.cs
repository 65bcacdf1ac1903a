/*
 * Builds one BookData, with its full tree of units, lessons, categories and quizzes, from a book
 * description JSON message that Newtonsoft.Json loads into the private wrapper types. book_info
 * supplies four numeric settings. Lessons are sorted and grouped into Units, and each lesson's
 * steplist entries place Contents, carrying the entry's quizzes, background and talkers, into up
 * to 50 numbered categories. A talker list that fails to parse makes the whole call return null.
 */
using Phonics;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Phonics
{
	public class Parse_INIT_MYBOOK_DSC
	{
		[Serializable]
		private class MsgPackMyBookDsc_t
		{
			public Book_t body = new Book_t();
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
			public int content_seq;

			public int unit;

			public int lesson;

			public string unitLbl = "";

			public List<Content_t> arrCntt = new List<Content_t>();
		}

		[Serializable]
		private class Content_t
		{
			public int step_group_no;

			public string p1_cmn = "";

			public string p2_cmn = "";

			public string p3_cmn = "";

			public string p4_cmn = "";

			public string p5_cmn = "";

			public string steplist = "";

			public List<Talker> arrTalker;

			public List<QzTag> arrTag = new List<QzTag>();

			public List<Quiz> arrQz = new List<Quiz>();
		}

		public Parse_INIT_MYBOOK_DSC()
		{
		}

		public static BookData Parse(string s_msg)
		{
			MsgPackMyBookDsc_t msgPackMyBookDsc_t = new MsgPackMyBookDsc_t();
			msgPackMyBookDsc_t = global::Newtonsoft.Json.JsonConvert.DeserializeObject<MsgPackMyBookDsc_t>(s_msg);
			Debug.Log("Parse_INIT_MYBOOK_DSC.Parse.0  bookInfo: " + msgPackMyBookDsc_t.body.book_info);
			Book_t body = msgPackMyBookDsc_t.body;
			BookData bookData = new BookData();
			// Counter for lessons whose content_seq is 0. Those lessons get 1, 2, 3 in sorted
			// order, and lessons that have their own content_seq use no number.
			int num = 1;
			// book_info is read by position: "3,2,5,80" gives cnttVer 3, level 2, trialCnt 5 and
			// timeRate 80. Empty items are dropped.
			string[] array = body.book_info.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
			bookData.textbook_no = body.textbook_no;
			Debug.Log("Parse_INIT_MYBOOK_DSC.Parse.1  textbook_no: " + body.textbook_no);
			// A zero textbook_no falls back to book_no, and then a zero book_seq falls back to
			// that result, so these two steps must stay in this order.
			if (bookData.textbook_no == 0)
			{
				bookData.textbook_no = body.book_no;
			}
			bookData.bookSeq = body.book_seq;
			if (bookData.bookSeq == 0)
			{
				bookData.bookSeq = bookData.textbook_no;
			}
			bookData.book_name = Util.StringUtil.ReplaceFromCode(body.book_name);
			bookData.cnttVer = Convert.ToInt32(array[0]);
			bookData.level = Convert.ToInt32(array[1]);
			bookData.trialCnt = Convert.ToInt32(array[2]);
			bookData.timeRate = Convert.ToInt32(array[3]);
			// Sorts by unit, then lesson, ascending: (2,1), (1,3), (1,1) become (1,1), (1,3),
			// (2,1). This keeps one unit's lessons together, so a new Unit opens only when the
			// unit number changes.
			body.arrLssn.Sort((UnitLssn_t A, UnitLssn_t B) => (A.unit <= B.unit) ? ((A.unit >= B.unit) ? ((A.lesson <= B.lesson) ? ((A.lesson >= B.lesson) ? 0 : (-1)) : 1) : (-1)) : 1);
			bookData.arrUnit = new List<Unit>();
			Unit unit = null;
			int num2 = -1;
			for (int i = 0; i < body.arrLssn.Count; i++)
			{
				if (unit == null || num2 != body.arrLssn[i].unit)
				{
					unit = new Unit();
					unit.no = body.arrLssn[i].unit;
					unit.unitLabel = Util.StringUtil.ReplaceFromCode(body.arrLssn[i].unitLbl);
					unit.arrLssn = new List<Lesson>();
					bookData.arrUnit.Add(unit);
					num2 = body.arrLssn[i].unit;
				}
				Lesson lesson = new Lesson();
				lesson.no = body.arrLssn[i].lesson;
				lesson.contentSeq = body.arrLssn[i].content_seq;
				if (lesson.contentSeq == 0)
				{
					lesson.contentSeq = num++;
				}
				unit.arrLssn.Add(lesson);
				// Slots for categories 1 to 50, created fresh for each lesson. Only the slots that
				// receive Contents are kept below.
				Category[] array2 = new Category[50];
				for (int j = 0; j < array2.Length; j++)
				{
					array2[j] = new Category();
					array2[j].ctgrNo = j + 1;
				}
				string[] array3;
				for (int k = 0; k < body.arrLssn[i].arrCntt.Count; k++)
				{
					// steplist holds comma-separated entries of the form category.step or
					// category.step.sub. For example, "2.1, 2.3.2" yields two Contents in category
					// 2, with step/sub 1/1 and 3/2.
					array3 = body.arrLssn[i].arrCntt[k].steplist.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
					int result2 = 0;
					for (int l = 0; l < array3.Length; l++)
					{
						string text = array3[l].Trim();
						string[] array4 = text.Split(new string[1] { "." }, StringSplitOptions.RemoveEmptyEntries);
						int.TryParse(array4[0], out result2);
						Content content = new Content();
						int.TryParse(array4[1], out content.stepNo);
						if (array4.Length >= 3)
						{
							int.TryParse(array4[2], out content.stepSubNo);
						}
						else
						{
							content.stepSubNo = 1;
						}
						// Category n is stored at index n-1, so category numbers must be 1 to 50.
						array2[result2 - 1].arrCntt.Add(content);
						// Every Content made from one content entry shares this quiz list, so the
						// changes below act on the same Quiz objects once for each steplist entry.
						content.arrQz = body.arrLssn[i].arrCntt[k].arrQz;
						content.qz_cnt = body.arrLssn[i].arrCntt[k].arrQz.Count;
						for (int m = 0; m < content.qz_cnt; m++)
						{
							// Quizzes are numbered 1..n in list order. A non-blank p1_cmn, p2_cmn
							// or p3_cmn on the entry overwrites the matching p1, p2 or p3 of every
							// quiz.
							content.arrQz[m].no = m + 1;
							if (!body.arrLssn[i].arrCntt[k].p1_cmn.Trim().Equals(""))
							{
								content.arrQz[m].p1 = body.arrLssn[i].arrCntt[k].p1_cmn;
							}
							if (!body.arrLssn[i].arrCntt[k].p2_cmn.Trim().Equals(""))
							{
								content.arrQz[m].p2 = body.arrLssn[i].arrCntt[k].p2_cmn;
							}
							if (!body.arrLssn[i].arrCntt[k].p3_cmn.Trim().Equals(""))
							{
								content.arrQz[m].p3 = body.arrLssn[i].arrCntt[k].p3_cmn;
							}
							content.arrQz[m].p1 = Util.StringUtil.ReplaceFromCode(content.arrQz[m].p1);
							content.arrQz[m].p2 = Util.StringUtil.ReplaceFromCode(content.arrQz[m].p2);
							content.arrQz[m].p3 = Util.StringUtil.ReplaceFromCode(content.arrQz[m].p3);
							content.arrQz[m].p4 = Util.StringUtil.ReplaceFromCode(content.arrQz[m].p4);
							content.arrQz[m].p7 = Util.StringUtil.ReplaceFromCode(content.arrQz[m].p7);
							content.arrQz[m].p8 = Util.StringUtil.ReplaceFromCode(content.arrQz[m].p8);
							content.arrQz[m].p9 = Util.StringUtil.ReplaceFromCode(content.arrQz[m].p9);
							content.arrQz[m].p10 = Util.StringUtil.ReplaceFromCode(content.arrQz[m].p10);
							content.arrQz[m].p11 = Util.StringUtil.ReplaceFromCode(content.arrQz[m].p11);
						}
						// A non-blank p4_cmn becomes the bgImg of each Content made from this
						// entry.
						if (!body.arrLssn[i].arrCntt[k].p4_cmn.Trim().Equals(""))
						{
							content.bgImg = Util.StringUtil.ReplaceFromCode(body.arrLssn[i].arrCntt[k].p4_cmn);
						}
						if (!body.arrLssn[i].arrCntt[k].p5_cmn.Trim().Equals(""))
						{
							try
							{
								content.arrTalker = new List<Talker>();
								// The text is split on "`/" and read in triples of name, gender
								// flag and age. "A`/f`/9`/B`/M`/7" yields A (not male, 9) and B
								// (male, 7), because the flag is compared with "m"
								// case-insensitively.
								string[] array5 = Util.StringUtil.ReplaceFromCode(body.arrLssn[i].arrCntt[k].p5_cmn).Split(new string[1] { "`/" }, StringSplitOptions.RemoveEmptyEntries);
								for (int n = 0; n < array5.Length; n += 3)
								{
									Talker talker = new Talker();
									talker.name = array5[n];
									if (array5[n + 1].ToLower().Equals("m"))
									{
										talker.isMale = true;
									}
									else
									{
										talker.isMale = false;
									}
									int.TryParse(array5[n + 2], out talker.age);
									content.arrTalker.Add(talker);
								}
							}
							catch (Exception ex)
							{
								// An exception while reading talkers, such as an item count that
								// is not a multiple of three, is logged, shown in a debug popup
								// and registered together with the whole message. The book parse
								// then returns null.
								string text2 = "command: INIT_MYBOOK_DSC  p5_cmn talker is not legal.   value: " + body.arrLssn[i].arrCntt[k].p5_cmn;
								CstmDebug.LogException(ex);
								PopupMngr.DebugPopup("Parsing Error", text2, POPUPSTYLE.OK);
								CstmDebug.RegistBugLog("E701", text2 + "           " + s_msg, true);
								return null;
							}
						}
					}
				}
				// Non-empty categories are added in ctgrNo order, with their Contents sorted by
				// stepNo, then stepSubNo: (2,1), (1,2), (1,1) become (1,1), (1,2), (2,1).
				for (int num3 = 0; num3 < array2.Length; num3++)
				{
					if (array2[num3].arrCntt.Count > 0)
					{
						array2[num3].arrCntt.Sort((Content A, Content B) => (A.stepNo <= B.stepNo) ? ((A.stepNo >= B.stepNo) ? ((A.stepSubNo <= B.stepSubNo) ? ((A.stepSubNo >= B.stepSubNo) ? 0 : (-1)) : 1) : (-1)) : 1);
						lesson.arrCtgr.Add(array2[num3]);
					}
				}
			}
			// Applies only to book sequence 68 or 25. If the first lesson of the first unit has no
			// category 5, one is appended holding a single Content at step 1.1 with qz_cnt 1 and
			// one Quiz whose p1 is a fixed string chosen per book.
			if (bookData.bookSeq == 68 || bookData.bookSeq == 25)
			{
				bool flag = false;
				for (int num4 = 0; num4 < bookData.arrUnit[0].arrLssn[0].arrCtgr.Count; num4++)
				{
					if (bookData.arrUnit[0].arrLssn[0].arrCtgr[num4].ctgrNo == 5)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					Category category = new Category();
					category.ctgrNo = 5;
					Content content2 = new Content();
					content2.qz_cnt = 1;
					content2.stepNo = 1;
					content2.stepSubNo = 1;
					Quiz quiz = new Quiz();
					if (bookData.bookSeq == 68)
					{
						quiz.p1 = Util.StringUtil.ReplaceFromCode("https://youtu.be/bMIyp0APJFw");
					}
					else if (bookData.bookSeq == 25)
					{
						quiz.p1 = Util.StringUtil.ReplaceFromCode("https://youtu.be/NT_3yBl3bJk");
					}
					content2.arrQz.Add(quiz);
					category.arrCntt.Add(content2);
					bookData.arrUnit[0].arrLssn[0].arrCtgr.Add(category);
				}
			}
			return bookData;
		}
	}
}
