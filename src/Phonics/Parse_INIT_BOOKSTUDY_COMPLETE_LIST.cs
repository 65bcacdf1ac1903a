/*
 * Turns a JSON list of book completion records into a BookCmpltLog that groups completion dates
 * under one BookCmpltInfo per book_seq. Newtonsoft.Json fills the private serializable wrapper
 * types, and then each record is merged into the log in arrival order.
 */
using Phonics;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Phonics
{
	public class Parse_INIT_BOOKSTUDY_COMPLETE_LIST
	{
		[Serializable]
		private class MsgPackBookCmpltLst_t
		{
			public BookCmpltLst_t body = new BookCmpltLst_t();

			public MsgPackBookCmpltLst_t()
			{
			}
		}

		[Serializable]
		private class BookCmpltLst_t
		{
			public string class_id = "";

			public List<BookCmplt_t> arrBook = new List<BookCmplt_t>();

			public BookCmpltLst_t()
			{
			}
		}

		[Serializable]
		private class BookCmplt_t
		{
			public int book_seq;

			public string cmplt_date = "";

			public BookCmplt_t()
			{
			}
		}

		public Parse_INIT_BOOKSTUDY_COMPLETE_LIST()
		{
		}

		public static BookCmpltLog Parse(string s_msg)
		{
			MsgPackBookCmpltLst_t msgPackBookCmpltLst_t = new MsgPackBookCmpltLst_t();
			msgPackBookCmpltLst_t = global::Newtonsoft.Json.JsonConvert.DeserializeObject<MsgPackBookCmpltLst_t>(s_msg);
			Debug.Log("Parse_INIT_BOOKSTUDY_COMPLETE_LIST.Parse.0  arrBook.Count: " + msgPackBookCmpltLst_t.body.arrBook.Count);
			BookCmpltLst_t body = msgPackBookCmpltLst_t.body;
			BookCmpltLog bookCmpltLog = new BookCmpltLog();
			BookCmpltInfo bookCmpltInfo = null;
			for (int i = 0; i < body.arrBook.Count; i++)
			{
				// A null result starts a new info for this book_seq. Otherwise the date is
				// appended to the existing one, so repeated records for a book collect their dates
				// in the order they arrive.
				bookCmpltInfo = bookCmpltLog.GetBookCompleteInfo(body.arrBook[i].book_seq);
				if (bookCmpltInfo == null)
				{
					bookCmpltInfo = new BookCmpltInfo();
					bookCmpltInfo.bookSeq = body.arrBook[i].book_seq;
					bookCmpltInfo.cmpltDateLst.Add(body.arrBook[i].cmplt_date);
					bookCmpltLog.bkCmpltInfoLst.Add(bookCmpltInfo);
				}
				else
				{
					bookCmpltInfo.cmpltDateLst.Add(body.arrBook[i].cmplt_date);
				}
			}
			return bookCmpltLog;
		}
	}
}
