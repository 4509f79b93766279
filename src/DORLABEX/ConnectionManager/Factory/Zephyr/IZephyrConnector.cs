/*
 * Declares a connector that checks credentials against a URL through the given ProxySettings,
 * returns device ids, a token, a code and an error text through out parameters, and exposes its
 * initialization parameters.
 */
using CommonUtility;
using DORLABEX.ConnectionManager.Factory.Common;
using System;
using System.Collections.Generic;

namespace DORLABEX.ConnectionManager.Factory.Zephyr
{
    public interface IZephyrConnector : Common.IConnector, IDisposable
    {
        bool CheckCredentials(string url, string username, string token, string password, string deviceId, string otpCode, ProxySettings proxySettings, out string ssoDeviceIds, out string ssoToken, out int code, out string error);
        Dictionary<string, string> InitParameters { get; }
    }
}
