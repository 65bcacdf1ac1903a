/*
 * Holds the header sent with each outgoing message, and a check for whether two headers describe
 * the same kind of request.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Phonics
{
    /// <summary>
    /// 메세지 발송 시 헤더 클래스
    /// </summary>
    public class CmdSndHeader
    {
        public string ver = "";
        public string user_id = "";
        public int user_sn = 0;
        public string apicode = "";
        public string datetime = "";

        public CmdSndHeader()
        {
        }

        ///<summary>
        ///동일 타입의 메세지 인지?
        ///</summary>
        public bool IsEqualType(CmdSndHeader s_tar)
        {
            // Compares version, user id, user serial and API code but skips datetime, so two
            // requests that differ only in their timestamp count as the same type.
            if (ver.Equals(s_tar.ver) && user_id.Equals(s_tar.user_id)
                 && user_sn == s_tar.user_sn && apicode.Equals(s_tar.apicode))
            {
                return true;
            }
            return false;

        }
    }

    public class MsgSndPack
    {
        public CmdSndHeader head = new CmdSndHeader();

        public MsgSndPack()
        {
        }

    }
}
