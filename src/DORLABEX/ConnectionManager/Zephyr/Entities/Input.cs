/*
 * Holds the connection arguments for one manager. Initialize stores them all at once and raises
 * IsInitialized, which the manager checks before it attempts to connect. The setters are private,
 * so values change only through Initialize, and nothing here checks them for null.
 */
using DORLABEX.ConnectionManager.Common.Interfaces;

namespace DORLABEX.ConnectionManager.Zephyr.Entities
{
  public class Input : IInput
  {
    public string Url { get; private set; }
    public string Username { get; private set; }
    public string Token { get; private set; }
    public string Password { get; private set; }
    public string DeviceId { get; private set; }
    public string OtpCode { get; private set; }
    public CommonUtility.ProxySettings ProxySettings { get; private set; }
    internal bool IsInitialized { get; private set; }

    internal void Initialize(string url, string username, string token, string password, string deviceId, string otpCode,
      CommonUtility.ProxySettings proxySettings)
    {
      Url = url;
      Username = username;
      Token = token;
      Password = password;
      DeviceId = deviceId;
      OtpCode = otpCode;
      ProxySettings = proxySettings;
      IsInitialized = true;
    }
  }
}
