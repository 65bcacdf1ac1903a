/*
 * Holds a command's header and body for sending, and reports whether another header and body pair
 * is the same command, judged by header type and exact body text.
 */
using Phonics;
using System;
using UnityEngine;
namespace Phonics
{
	public class CmdSndObj
	{
		public CmdSndHeader cmdSndHeader;

		public string cmdBody = "";

		public CmdSndObj()
		{
		}

		public void InitSendData(CmdSndHeader s_sndHeader, string s_body)
		{
			cmdSndHeader = s_sndHeader;
			cmdBody = s_body;
		}

		public bool IsEqualCmdType(CmdSndHeader s_sndHeader, string s_body)
		{
			if (cmdSndHeader.IsEqualType(s_sndHeader) && cmdBody.Equals(s_body))
			{
				return true;
			}
			return false;
		}
	}
}
