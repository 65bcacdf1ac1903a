/*
 * Converts between a book completion record and JSON. MakeJsonString builds the request from a
 * class id and a book sequence, and Parse reads the reply body, which also carries a completion
 * date, into a BookCmpltInfo.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Phonics
{
    public class Parse_REGIST_BOOKSTUDY_COMPLETE
    {
        [Serializable]
        class BookComplete_t2
        {
            public int    book_seq  = 0  ;
            public string class_id = "" ;
        }
    
        [Serializable]
        class BookComplete_t3
        {
            public int    book_seq  = 0  ;
            public string class_id = "" ;
            public string cmplt_date = "" ;
        }

        [Serializable]
        private class MsgPackBookComplete_t3
        {
            public BookComplete_t3 body = new BookComplete_t3();
        }
        
        public Parse_REGIST_BOOKSTUDY_COMPLETE() {}

        public static BookCmpltInfo Parse( string s_msg )
        {
            MsgPackBookComplete_t3 t_msg = JsonConvert.DeserializeObject<MsgPackBookComplete_t3>(s_msg) ;
            BookComplete_t3 t_bookCmplt = t_msg.body ;

            BookCmpltInfo t_cmpltInfo = new BookCmpltInfo();
            t_cmpltInfo.bookSeq = t_bookCmplt.book_seq ;

            t_cmpltInfo.cmpltDateLst = new List<String>();
            // The list always starts with exactly the one date from this reply; if cmplt_date is
            // absent, that entry is an empty string.
            t_cmpltInfo.cmpltDateLst.Add( t_bookCmplt.cmplt_date ) ;

            UnityEngine.Debug.Log("Parse_REGIST_BOOKSTUDY_COMPLETE.Parse.0  book_seq: "+t_msg.body.book_seq.ToString()
                                  +"  cmplt_date: "+t_bookCmplt.cmplt_date);

            return t_cmpltInfo;
        }

        public static string MakeJsonString( string s_classId, int s_bookSeq )
        {
            BookComplete_t2 t_bookCmplt = new BookComplete_t2() ;

            t_bookCmplt.class_id = s_classId ;
            t_bookCmplt.book_seq  = s_bookSeq ;

            // Keys come from the field names in declaration order: class id A1 and book sequence 5
            // serialize to {"book_seq":5,"class_id":"A1"}.
            string t_msg = JsonConvert.SerializeObject(t_bookCmplt) ;

            UnityEngine.Debug.Log("Parse_REGIST_BOOKSTUDY_COMPLETE.MakeJsonString.1  t_msg: "+t_msg );

            return  t_msg;
        }


    }
}
