/*
 * Envelope for SSO replies: Response<T> pairs a typed result with an Error, whose ToString gives a
 * readable message, or null when both its fields are null.
 */
namespace CommonUtility.SSOResponses
{
	//{ "result":{ ... }, "error":{ "code":"3001", "message":"Not Unique User."} }
	public class Error
	{
		public string code { get; set; }
		public string message { get; set; }

		public override string ToString()
		{
			if ( this.code != null || this.message != null )
				return string.Format( "Error: {0} [code: {1}]", this.message, this.code );

			return null;
		}
	}

	public class Response<T> where T : class
	{
		public T result { get; set; }
		public Error error { get; set; }
	}
}
