/*
 * Holds the header of a received message. The two-argument constructor builds a reply header by
 * copying every field of a sent header and attaching an error code.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Phonics
{
    public class MsgRcvPack
    {
        public CmdRcvHeader head = new CmdRcvHeader();

    }

    /// <summary>
    /// 메세지 수신 후 헤더 클래스
    /// </summary>
    public class CmdRcvHeader
    {
        public string ver = "";
        public string user_id = "";
        public int user_sn = 0;
        public string apicode = "";
        public string datetime = "";
        public string err_code = "";

        public CmdRcvHeader()
        {
        }

        /// <summary>
        /// s_head must not be null; the error code is the only field not taken from it.
        /// </summary>
        public CmdRcvHeader(CmdSndHeader s_head, string s_errCode)
        {
            this.ver = s_head.ver;
            this.user_id = s_head.user_id;
            this.user_sn = s_head.user_sn;
            this.apicode = s_head.apicode;
            this.datetime = s_head.datetime;

            this.err_code = s_errCode;
        }
    }
}
