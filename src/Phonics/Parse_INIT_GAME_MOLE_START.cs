/*
 * Deserializes the mole game start reply, whose body holds the top score and total coin count,
 * with Newtonsoft.Json, and logs the raw message.
 */
using Phonics;
using System;
using UnityEngine;
namespace Phonics
{
	public class Parse_INIT_GAME_MOLE_START
	{
		public class BodyGameMoleStart
		{
			public int top_score;

			public int total_cling_coin;
		}

		public class MsgPackGameMoleStart
		{
			public BodyGameMoleStart body = new BodyGameMoleStart();
		}

		public static MsgPackGameMoleStart Parse(string s_msg)
		{
			try
			{
				MsgPackGameMoleStart msgPackGameMoleStart = new MsgPackGameMoleStart();
				msgPackGameMoleStart = global::Newtonsoft.Json.JsonConvert.DeserializeObject<MsgPackGameMoleStart>(s_msg);
				Debug.Log("Parse_INIT_GAME_MOLE_START.Parse.1  msg: " + s_msg);
				return msgPackGameMoleStart;
			}
			catch (Exception ex)
			{
				// A parse failure is logged and returned to the caller as null instead of being
				// thrown.
				Debug.LogException(ex);
				return null;
			}
		}
	}
}
