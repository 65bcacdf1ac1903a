/*
 * Common request envelope: a string-only header that every request carries, with subclasses adding
 * their own body field.
 */
using UnityEngine;
using Newtonsoft.Json;
using Phonics;

namespace Phonics
{
public class Req_Base
{
    public class MsgHead
    {
        /// <summary>
        /// All header values start empty and are serialized as JSON strings.
        /// </summary>
        public string ver       = "";
        public string user_id   = "";
        public string user_sn   = "";
        public string apicode = "";
        public string datetime  = "";
    }

 
    public MsgHead head = new MsgHead();
}
}
