/*
 * Request for a book's unit list, which adds the book sequence, class id and work type to the
 * shared header.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Phonics
{
public class Req_MYBOOK_UNITLIST : Req_Base
{

    public class MsgBody
    {
	    public int          book_seq;
	    public string       class_id = "";
	    public int          worktype;
    }

    public MsgBody      body = new MsgBody();
}
}
