/*
 * Exposes the results of a login as read-only views over the login handler's dictionaries, plus a
 * status whose changes are pushed to the owning manager's listeners. Each derived value is looked
 * up again on every read. It therefore reflects whatever the handler holds at that moment, and it
 * is null while the handler or its dictionary is absent.
 */
using System;
using System.Collections.Generic;
using CommonUtility;
using DORLABEX.ConnectionManager.Common.Interfaces;
using DalleZo.Avalanche.Authentication;

namespace DORLABEX.ConnectionManager.Zephyr.Entities
{
  public class Output : IOutput
  {
    private volatile Status _status;
    private readonly Lazy<ELJAuthenticationHandler> _authHandler;
    private readonly int _defaultHeartbeatTimeout;
    private readonly ZephyrConnectionManager _connectionManager;

    public ZephyrLoginHandler ZephyrHandler { get; internal set; }

    public Status Status
    {
      get => _status;
      internal set
      {
        // Only a real change notifies listeners, so assigning the same status twice in a row fires
        // a single event.
        if (_status != value)
        {
          _status = value;
          _connectionManager.NotifyStatusListeners(null);
        }
      }
    }

    public Dictionary<string, string> Workspace => ZephyrHandler?.Workspace;
    public Dictionary<string, string> LoginParameters => ZephyrHandler?.LoginParameters;
    public Dictionary<string, string> SessionParameters => ZephyrHandler?.SessionParameters;
    public Dictionary<string, string> InitParameters => ZephyrHandler?.InitParameters;
    public string WebServer => LoginParameters?.SafeGetString("webserver");
    public string BackupWebServer => LoginParameters?.SafeGetString("backupwebserver");
    public string CobrandId => LoginParameters?.SafeGetString("cbid");
    public string AuthUsername => SessionParameters?.SafeGetString("auth.username");
    public string AuthKey => SessionParameters?.SafeGetString("auth.key");
    public string EncKey => InitParameters?.SafeGetString("EKNECY", String.Empty);
    /// <summary>
    /// Falls back to the constructor default when init parameters are missing and, through
    /// SafeGetInt's default, when the interval key is absent. The manager compares this value
    /// against Environment.TickCount differences, so it is treated as milliseconds.
    /// </summary>
    public int HeartbeatTimeout => InitParameters?.SafeGetInt("fsxl.heartbeatinterval", _defaultHeartbeatTimeout) ?? _defaultHeartbeatTimeout;
    public string DeviceId => ZephyrHandler?.DeviceId ?? ZephyrHandler?.ICESSOAttributes?.SafeGetString("deviceId");
    /// <summary>
    /// Tries the handler's token, then the SSO attribute, then the token the caller passed to
    /// Initialize, so the caller's token is used when the login produced none.
    /// </summary>
    public string Token => ZephyrHandler?.Token ?? ZephyrHandler?.ICESSOAttributes?.SafeGetString("token") ?? _connectionManager.Input?.Token;
    public string Message => ZephyrHandler?.ICESSOAttributes?.SafeGetString("message");
    public string Code => ZephyrHandler?.ICESSOAttributes?.SafeGetString("code");
    public string OtpCode => ZephyrHandler?.OtpCode;

    public string SessionString => ZephyrHandler?.SessionString;
    public ELJAuthenticationHandler AuthHandler => _authHandler?.Value;
    public int DefaultHeartbeatTimeout => _defaultHeartbeatTimeout;

    internal Output(ZephyrConnectionManager connectionManager, int defaultHeartbeatTimeout)
    {
      _defaultHeartbeatTimeout = defaultHeartbeatTimeout;
      _connectionManager = connectionManager;
      // The handler is built from InitParameters on the first read of AuthHandler and then kept,
      // so a read before the parameters load fixes it to whatever was present at that time.
      _authHandler = new Lazy<ELJAuthenticationHandler>(() => new ELJAuthenticationHandler(InitParameters));
    }
  }
}
