/*
 * Reads the login reply JSON and copies the user id, name and type into a new UserInfo, passing
 * each value through Util.StringUtil.ReplaceFromCode.
 */
using Phonics;
using UnityEngine;
namespace Phonics
{
	public class Parse_INIT_LOGIN
	{
		private class MsgPackLogin_t
		{
			public BodyLogin_t body = new BodyLogin_t();
		}

		private class BodyLogin_t
		{
			public string user_id = "";

			public string user_name = "";

			public string user_type = "";

			public string age = "";
		}

		public Parse_INIT_LOGIN()
		{
		}

		/// <summary>
		/// There is no try/catch here, so a deserialization exception reaches the caller.
		/// </summary>
		public static UserInfo Parse(string s_msg)
		{
			UserInfo userInfo = new UserInfo();
			MsgPackLogin_t msgPackLogin_t = new MsgPackLogin_t();
			msgPackLogin_t = global::Newtonsoft.Json.JsonConvert.DeserializeObject<MsgPackLogin_t>(s_msg);
			Debug.Log("Parse_INIT_LOGIN.Parse.1  user_id: " + msgPackLogin_t.body.user_id);
			userInfo.userId = Util.StringUtil.ReplaceFromCode(msgPackLogin_t.body.user_id);
			userInfo.userName = Util.StringUtil.ReplaceFromCode(msgPackLogin_t.body.user_name);
			userInfo.userType = Util.StringUtil.ReplaceFromCode(msgPackLogin_t.body.user_type);
			return userInfo;
		}
	}
}
