namespace CommonUtility.SSOResponses
{
	//{ "result":{
	//  "code":"UID_LOGIN_SUCCESS",
	//  "data":{
	//      "token":"<token>",
	//      "SSO_DEVICE_ID":"<device id>"
	//     }
	//  },
	//  "error":{ "code":"3001", "message":"Not Unique User."}
	//}

	public class AuthenticateTfaResponse
	{
		/// <summary>
		/// Same fields as AuthenticateGlobalIdResponse; the sample shows "error" set alongside
		/// "result".
		/// </summary>
		public string code { get; set; }
		public Data data { get; set; }

		public class Data
		{
			public string token { get; set; }
			public string SSO_DEVICE_ID { get; set; }
		}
	}
}
