/*
 * Adds two members to the generic connector contract: a credential probe that reports SSO results
 * through out parameters, and an Initialize that stores connection arguments, with device id, OTP
 * code and proxy left optional.
 */
using System;
using DORLABEX.ConnectionManager.Common.Interfaces;
using DORLABEX.ConnectionManager.Zephyr.Entities;

namespace DORLABEX.ConnectionManager.Zephyr.Interfaces
{
  public interface IZephyrConnector : IConnector<Input, Output>, IConnector, IDisposable
  {
    bool CheckCredentials(string url, string username, string token, string password, string deviceId, string otpCode, CommonUtility.ProxySettings proxySettings, out string ssoDeviceIds, out string ssoToken, out int code, out string error);
    void Initialize(string url, string username, string token, string password, string deviceId = null, string otpCode = null,
      CommonUtility.ProxySettings proxySettings = null);
  }
}
