/*
 * Drives one connection as a state machine. Initialize or WakeUp set Initializing, and the host's
 * periodic Step calls then connect, send heartbeats while connected, finish going to sleep, or
 * retry after failures. Every transition goes through Output.Status, which notifies listeners.
 * CheckCredentials runs its login on a throwaway clone, so this instance's status and handler stay
 * untouched.
 */
using System;
using System.Collections.Generic;
using CommonUtility;
using DORLABEX.ConnectionManager.Common;
using DORLABEX.ConnectionManager.Zephyr.Entities;
using DORLABEX.ConnectionManager.Zephyr.Interfaces;

namespace DORLABEX.ConnectionManager.Zephyr
{
  public class ZephyrConnectionManager : DORLABEX.ConnectionManager.Common.ConnectionManager, IZephyrConnector,
    DORLABEX.ConnectionManager.Factory.Zephyr.IZephyrConnector, ICloneable
  {
    /// <summary>
    /// One hour in milliseconds; this is the heartbeat period used when the server supplies no
    /// interval.
    /// </summary>
    public const int DEFAULT_HEARTBEAT_TIMEOUT = 3600000;
    /// <summary>
    /// Minimum milliseconds between reconnection attempts while in Error or FailedToConnect.
    /// </summary>
    public const int RECONNECTION_TIMEOUT = 10000;

    /// <summary>
    /// These stamps start at construction, so the first heartbeat interval is measured from when
    /// the manager was created, not from when it connected.
    /// </summary>
    private volatile int _lastHeartbeatTimestamp = Environment.TickCount;
    private volatile int _lastReconnectionTimestamp = Environment.TickCount;

    private volatile ZephyrHeartbeatSender _zephyrHeartbeatSender;

    public Input Input { get; }

    public Output Output { get; }

    public Dictionary<string, string> InitParameters => Output?.InitParameters;

    public override bool IsConnected => Output.Status == Status.Connected;

    protected override bool IsInitialized => Input.IsInitialized;

    public bool IsSleeping => Output.Status == Status.Sleeping || Output.Status == Status.SleptIn;

    public ZephyrConnectionManager(int defaultHeartbeatTimeout = DEFAULT_HEARTBEAT_TIMEOUT)
    {
      Input = new Input();
      Output = new Output(this, defaultHeartbeatTimeout)
      {
        ZephyrHandler = new CommonUtility.ZephyrLoginHandler
        {
          SkipLoadingWorkspace = true,
          WakingAfterSuspend = true
        }
      };
    }

    public void Initialize(string url, string username, string token, string password, string deviceId = null,
      string otpCode = null, CommonUtility.ProxySettings proxySettings = null)
    {
      Input.Initialize(url, username, token, password, deviceId, otpCode, proxySettings);
      Initialize();
    }

    protected override void Initialize()
    {
      // A sleeping or slept-in manager is left as it is, and only WakeUp moves it back to
      // Initializing.
      if (!IsSleeping)
      {
        Output.Status = Status.Initializing;
      }
    }

    public bool CheckCredentials(string url, string username, string token, string password, string deviceId, string otpCode,
      CommonUtility.ProxySettings proxySettings, out string ssoDeviceIds, out string ssoToken, out int code,
      out string message)
    {
      if (string.IsNullOrWhiteSpace(url))
      {
        message = "There is no entered server url.";
        ssoDeviceIds = string.Empty;
        ssoToken = string.Empty;
        code = -1;
        return false;
      }

      // The clone has its own new handler and an Int32.MaxValue heartbeat default; nothing is
      // copied from this instance, so the probe login never changes this manager's state.
      var clone = (ZephyrConnectionManager)Clone();

      try
      {
        if (clone.Output.ZephyrHandler.Connect(url, username, password, false, deviceId, token, otpCode, proxySettings) &&
            clone.Output.LoginParameters?.SafeGetString("success")?.ToLower() == "true")
        {
          return true;
        }

        return false;
      }
      finally
      {
        // The out values are filled even when Connect throws. A missing or non-numeric code
        // becomes 0, and null parts join as empty text, giving " []" when the server sent neither
        // a message nor a code.
        ssoDeviceIds = clone.Output.DeviceId;
        ssoToken = clone.Output.Token;
        if (!int.TryParse(clone.Output.Code, out code))
        {
          code = 0;
        }

        message = clone.Output.Message + " [" + clone.Output.Code + "]";
      }
    }

    public override void Connect()
    {
      if (!IsInitialized)
      {
        return;
      }

      Output.Status = Status.Connecting;
      if (!Output.ZephyrHandler.Connect(Input.Url, Input.Username, Input.Password, false, Input.DeviceId, Input.Token, Input.OtpCode,
        Input.ProxySettings))
      {
        Output.Status = Status.FailedToConnect;
        return;
      }
      // A completed login still fails unless the server marked it successful. This case becomes
      // Error rather than FailedToConnect, and Step retries both.
      if (Output.LoginParameters?.SafeGetString("success")?.ToLower() != "true")
      {
        Output.Status = Status.Error;
        return;
      }

      Output.Status = Status.ParametersInitialized;
      if (Output.ZephyrHandler.CheckInitParams() < 0)
      {
        Output.Status = Status.FailedToConnect;
        return;
      }

      Output.Status = Status.ParametersInitialized;
      Output.Status = Status.Connected;
    }

    public override void Disconnect()
    {
      if (Output.Status == Status.Disconnected)
      {
        return;
      }

      Output.Status = Status.Disconnecting;

      // Dropping the sender makes the next connected phase build a new one from the credentials
      // current at that time.
      _zephyrHeartbeatSender = null;

      Output.Status = Status.Disconnected;
    }

    private void SendHeartbeat()
    {
      if (Output.Status == Status.Connected)
      {
        if (_zephyrHeartbeatSender == null)
        {
          var handler = Output.ZephyrHandler;
          // The ICE user and token are passed only when the handler uses ICE SSO; otherwise the
          // nulls make the sender post the shorter form without them.
          _zephyrHeartbeatSender = new ZephyrHeartbeatSender(handler.ServerURL, Output.CobrandId, Output.AuthUsername,
            Output.AuthKey, handler.UseICESSO ? Input.Username : null, handler.UseICESSO ? Input.Token : null, OnHeartbeatSent);
        }

        if (_zephyrHeartbeatSender.StopSending)
        {
          return;
        }

        _zephyrHeartbeatSender.SendHeartbeat();

        // The POST completes asynchronously, so this check sees only errors thrown while starting
        // it; reply errors arrive later through OnHeartbeatSent.
        if (_zephyrHeartbeatSender.IsFault)
        {
          Output.Status = Status.Error;
        }
      }
    }

    private void OnHeartbeatSent(ZephyrHeartbeatSender sender)
    {
      // A failed reply switches the manager to Error, which Step turns into reconnection attempts
      // spaced by RECONNECTION_TIMEOUT.
      if (sender.Error != null)
      {
        Output.Status = Status.Error;
        return;
      }
    }

    public override void WakeUp()
    {
      if (!IsDisposed)
      {
        Output.Status = Status.Initializing;
        return;
      }
    }

    public override void Sleep()
    {
      // Sleep only marks the request; the next Step completes it in FallAsleep.
      Output.Status = Status.Sleeping;
    }

    private void FallAsleep()
    {
      _zephyrHeartbeatSender = null;
      Output.Status = Status.SleptIn;
    }

    public override string GetStatus()
    {
      return Output.Status.GetDescription();
    }

    public override void Step(int now)
    {
      switch (Output.Status)
      {
        case Status.Initializing:
          Connect();
          break;
        case Status.Connected:
          // The check is written as a difference so that it keeps the right sign when
          // Environment.TickCount wraps under unchecked arithmetic. Example: with last 1000,
          // interval 3600000 and now 3601000, the result is 0, so a heartbeat goes out.
          if (_lastHeartbeatTimestamp + Output.HeartbeatTimeout - now <= 0)
          {
            SendHeartbeat();
            _lastHeartbeatTimestamp = now;
          }

          break;
        case Status.Sleeping:
          FallAsleep();
          break;
        case Status.Error:
        case Status.FailedToConnect:
          if (_lastReconnectionTimestamp + RECONNECTION_TIMEOUT - now <= 0)
          {
            Connect();
            _lastReconnectionTimestamp = now;
          }

          break;
      }
    }

    public object Clone()
    {
      return new ZephyrConnectionManager(Int32.MaxValue);
    }
  }
}
