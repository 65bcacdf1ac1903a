/*
 * Deserializes the mole game end reply, whose body holds the added and total coin counts, with
 * Newtonsoft.Json, and logs the raw message.
 */
using Phonics;
using System;
using UnityEngine;
namespace Phonics
{
	public class Parse_INIT_GAME_MOLE_END
	{
		public class BodyGameMoleEnd
		{
			public int added_cling_coin;

			public int total_cling_coin;
		}

		public class MsgPackGameMoleEnd
		{
			public BodyGameMoleEnd body = new BodyGameMoleEnd();
		}

		public static MsgPackGameMoleEnd Parse(string s_msg)
		{
			try
			{
				MsgPackGameMoleEnd msgPackGameMoleEnd = new MsgPackGameMoleEnd();
				msgPackGameMoleEnd = global::Newtonsoft.Json.JsonConvert.DeserializeObject<MsgPackGameMoleEnd>(s_msg);
				Debug.Log("Parse_INIT_GAME_MOLE_END.Parse.1  msg: " + s_msg);
				return msgPackGameMoleEnd;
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
