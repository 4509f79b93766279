using System;
using DORLABEX.IPA.Interfaces;
using CommonUtility;

namespace DORLABEX.IPA.Data
{
	/// <summary>
	/// Data source contract: the field catalogue, sending and aborting requests, and the earliest
	/// available date with its change notice. Implementers release their connections in Dispose.
	/// </summary>
	public interface IIPADataSource: IDisposable
	{
		/// <summary>
		/// Retrieves the fields defined by the server. 
		/// </summary>
		/// <returns>The fields.</returns>
		IIPAField[] GetFields();

		///Sends the request for specific fields on specific symbols. 
		IIPARequest SendRequest(IIPASymbol[] symbols, IIPAField[] fields, Action<int, string, string[,]> callback);

		/// Aborts the request. 
		void AbortRequest(IIPARequest blockRequest);

		/// Minimum date in the server. 
		DateTime MinDate { get; }
		/// Called when <see cref="MinDate"/> is changed. 
		event Action MinDateChanged;
	}

	/// <summary>
	/// Authenticates the users.
	/// </summary>
	public interface IIPAAuthenticator
	{
		/// <summary>
		/// Authenticates the account. 
		/// </summary>
		/// <param name="address">URL of the server.</param>
		/// <param name="username">The username.</param>
		/// <param name="password">The password.</param>
		/// <param name="proxySettings">The proxy configuration</param>
		/// <returns>The authentication result.</returns>
		IIPAAuthenticationResult Authenticate(string address, string username, string password, ProxySettings proxySettings);
		/// <summary>
		/// Authenticates the account with token. 
		/// </summary>
		/// <param name="address">URL of the server.</param>
		/// <param name="token">The token.</param>
		/// <param name="proxySettings">The proxy configuration</param>
		/// <returns>The authentication result.</returns>
		IIPAAuthenticationResult AuthenticateToken(string address, string token,
			ProxySettings proxySettings);
		/// <summary>
		/// Authenticates the account asyncronously. 
		/// </summary>
		/// <param name="address">URL of the server.</param>
		/// <param name="username">The username.</param>
		/// <param name="password">The password.</param>
		/// <param name="proxySettings">The proxy configuration</param>
		/// <param name="callback">This callback is called when authentication results are got.</param>
		void AuthenticateAsync(string address, string username, string password, ProxySettings proxySettings,
			Action<IIPAAuthenticationResult> callback);
	}
	
	/// <summary>
	/// Contains information about authentication.
	/// </summary>
	public interface IIPAAuthenticationResult
	{
		/// <summary>
		/// true if authenticated. 
		/// </summary>
		bool Authenticated { get; }
		/// <summary>
		/// Error message if not authenticated. 
		/// </summary>
		string Message { get; }
		/// <summary>
		/// Authorization token if authenticated. 
		/// </summary>
		string Token { get; }
	}

	/// <summary>
	/// Blocks connection status handler. 
	/// </summary>
	public interface IIPAConnectionStatus: IConnectionStatus
	{
		/// <summary>
		/// Called when the client is reconnected. 
		/// </summary>
		void SetReconnecting();
	}
}
