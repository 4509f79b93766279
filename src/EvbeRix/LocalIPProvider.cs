/*
 * Declares what the host supplies about the user, local IP, environment, connection and SSO state.
 * It also accepts SAML and SSO connection details and raises OnDisconnected with a string.
 */
using System;

namespace EvbeRix
{
	public interface LocalIPProvider
	{
		string GetUserName();
		string GetSAMLEnvironment();
		string GetLocalIP();
		bool IsConnected();
		bool IsAlternateLogin();

		void SetSAMLConnectionInfo(System.Collections.Generic.Dictionary<string, object> connInfo);
		void RestartApplicationIfNeeded();

		event Action<string> OnDisconnected;

		bool OverrideSSO { get; }
		bool IsSSOConnected();
		string GetSSOGlobalId();
		string GetSSOEndpoint();
		string GetZephyrSSOAppKey();
		string GetLocalEnvironment();
		void SetSSOConnectionInfo(string ssoGlobalId, string ssoEnvironment, string ssoCredentials, string environment);
	}
}
