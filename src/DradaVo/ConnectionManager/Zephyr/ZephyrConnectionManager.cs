/*
 * Drives one login session against a Zephyr server as a state machine held in Output.Status. Step
 * is the tick: it connects from Idle, sends heartbeats at HeartbeatTimeout intervals while
 * Connected, calls Reconnect on FailedToConnect and does nothing on Error. Connect and Reconnect
 * run the login through the shared ZephyrLoginHandler, check init parameters and the login's
 * success flag, and map each failure to a retryable or a terminal status. A heartbeat sender built
 * from the login results reports rejected tokens and new auth keys back through callbacks.
 * CheckCredentials tests credentials on a separate throwaway manager.
 */
using System;
using System.Collections.Generic;
using CommonUtility;
using LanriLia;
using RenviRio;
using Logger = RenviRio.Logger;
using DradaVo.ConnectionManager.Common;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.Common.Loggers;
using DradaVo.ConnectionManager.Zephyr.Entities;
using DradaVo.ConnectionManager.Zephyr.Interfaces;
using Status = DradaVo.ConnectionManager.Zephyr.Entities.Status;

namespace DradaVo.ConnectionManager.Zephyr
{
    public class ZephyrConnectionManager : DradaVo.ConnectionManager.Common.ConnectionManager, IZephyrConnectionManager,
                                           DORLABEX.ConnectionManager.Factory.Zephyr.IZephyrConnector,
                                           DORLABEX.ConnectionManager.Factory.Common.IConnector
    {
        /// <summary>
        /// In milliseconds this is 1,800,000; Output falls back to it when the init parameters give
        /// no heartbeat interval.
        /// </summary>
        public const Int32 DEFAULT_HEARTBEAT_TIMEOUT = 30*60*1000; //30 minutes
        /// <summary>
        /// Minimum gap in milliseconds between two Disconnect-and-Connect attempts from
        /// FailedToConnect, measured against Environment.TickCount.
        /// </summary>
        public const Int32 RECONNECTION_TIMEOUT = 10000; //10 sec
        public static Logger logger = LoggerFactory.GetLogger(typeof(ZephyrConnectionManager));

        #region Constructors

        public ZephyrConnectionManager(Dictionary<String, Object> SAMLConnectionInfo,
                                       bool overrideSSO, String url, bool useToken, String username, String token,
                                       String password, String deviceId = null, String otpCode = null,
                                       ProxySettings proxySettings = null, bool isConnectFlex = false, bool isICERTD = false, int defaultHeartbeatTimeout = DEFAULT_HEARTBEAT_TIMEOUT)
        {
            // Registers a ProxyLogger bound to this manager for the login handler and heartbeat
            // sender types; a logger already registered for the type is passed into the new proxy,
            // otherwise null.
            LoggerFactory.RegisterLogger(typeof(ZephyrLoginHandler),
                                         new ProxyLogger(this,
                                                         LoggerFactory.IsRegistered(typeof(ZephyrLoginHandler))
                                                             ? LoggerFactory.GetLogger(typeof(ZephyrLoginHandler))
                                                             : null));

            LoggerFactory.RegisterLogger(typeof(ZephyrHeartbeatSender),
                                         new ProxyLogger(this,
                                                         LoggerFactory.IsRegistered(typeof(ZephyrHeartbeatSender))
                                                             ? LoggerFactory
                                                                   .GetLogger(typeof(ZephyrHeartbeatSender))
                                                             : null));

            _input = new Input(SAMLConnectionInfo, overrideSSO, url, useToken, username, token, password, deviceId,
                               otpCode, proxySettings, isConnectFlex, isICERTD);
            _output = new Output(this, defaultHeartbeatTimeout)
            {
                ZephyrHandler = new ZephyrLoginHandler() { SkipLoadingWorkspace = true, WakingAfterSuspend = true, IsConnectFlex = isConnectFlex },
            };
        }

        #endregion

        #region Private field

        private readonly Input _input;
        private readonly Output _output;

        /// <summary>
        /// Starting at int.MinValue lets the first check pass at once: int.MinValue + 1,800,000 =
        /// -2,145,683,648, which ordinary tick counts exceed, so the first Connected step sends a
        /// heartbeat immediately.
        /// </summary>
        private volatile int _lastHeartbeatTimestamp = int.MinValue;
        private volatile int _lastReconnectionTimestamp = int.MinValue;

        /// <summary>
        /// Built lazily by SendHeartbeat from the current login values and set back to null by
        /// Disconnect and Reconnect, so the next heartbeat comes from a fresh sender with fresh
        /// values.
        /// </summary>
        private volatile ZephyrHeartbeatSender _zephyrHeartbeatSender = null;
        private volatile bool _isDisposed = false;

        #endregion

        #region IConnectionManager implementation

        public Input Input => _input;

        public Output Output => _output;

        public override bool IsConnected => Output?.Status == Status.Connected;

        /// <summary>
        /// Callback from the heartbeat sender. A send error is only logged and leaves the status as
        /// is; a rejected token moves to InvalidSessionToken, which Step passes on to base.Step.
        /// </summary>
        private void OnHeartbeatSent(ZephyrHeartbeatSender sender)
        {
            if (sender.Error != null)
            {
                logger.warn($"Error sending heartbeat: {sender.Error}");
                return;
            }

            if (sender.TokenInvalid)
            {
                Output.Status = Status.InvalidSessionToken;
            } 
        }

        /// <summary>
        /// Blank keys are ignored. The key is stored in Output before the event fires, so
        /// subscribers reading Output.AuthKey already see it; a failed settings update is only
        /// logged.
        /// </summary>
        private void OnAuthKeyChanged(string newAuthKey)
        {
            if (!string.IsNullOrWhiteSpace(newAuthKey))
            {
                Output.AuthKey = newAuthKey;
                AuthKeyChanged?.Invoke(newAuthKey);
                if (!FSSettingsManager.Instance.UpdateSAMLAuthKey(newAuthKey))
                {
                    logger.warn("Failed to update auth.key");
                }
            }
        }

        public event Action<string> AuthKeyChanged;

        public override void Connect()
        {
            // Returns at once when already connected; any other status, Error included, starts a
            // new attempt.
            if (Output.Status == Status.Connected)
                return;

            Output.Status = Status.Connecting;

            //
            // Connect
            //
            if (Input.SAMLConnectionInfo != null)
            {
                // With SAML info the handler gets the SAML parameters unless it already uses SAML,
                // and no URL and credential login runs; the success check below decides the
                // outcome.
                if (!Output.ZephyrHandler.UseSAML)
                {
                    Output.ZephyrHandler.SetSAMLParameters(Input.SAMLConnectionInfo);
                }
            }
            else if (!Output.ZephyrHandler.Connect(Input.Url, Input.Username, Input.Password, Input.UseToken,
                                                   Input.DeviceId, Input.Token, Input.OtpCode,
                                                   Input.ProxySettings))
            {
                logger.warn("LH failed to connect");
                // For ICERTD connections a failed login is terminal (Error, which Step ignores);
                // other connections get FailedToConnect, which Step retries through Reconnect.
                Output.Status = Input.IsICERTD ? Status.Error : Status.FailedToConnect;
                return;
            }

            //
            // Credentials
            //
            if (!(Output.LoginParameters?.SafeGetString("success")?.ToLower() == "true"))
            {
                // Reached when the success entry is missing or not "true" in any letter case, and
                // also when LoginParameters is null.
                logger.warn("LoginParameters success == false");
                Output.Status = Status.Error;
                return;
            }

            // Set both before and after the init check; the second assignment repeats the value,
            // so the setter sends no second notification.
            Output.Status = Status.ParametersInitialized;

            var checkInitParams_Result = Output.ZephyrHandler.CheckInitParams();

            // CheckInitParams results: -1 is retryable (FailedToConnect), -10 is terminal (Error),
            // and any other value counts as success.
            if (checkInitParams_Result == -1)
            {
                logger.warn("Init parameters check failed");
                Output.Status = Status.FailedToConnect;
                return;
            }
            else if (checkInitParams_Result == -10)
            {
                logger.warn("Init parameters check failed permanently");
                Output.Status = Status.Error;
                return;
            }

            Output.Status = Status.ParametersInitialized;

            Output.Status = Status.Connected;
        }

        /// <summary>
        /// Error parks the manager because Step does nothing in that state; ResetErrorStatus
        /// returns it to Idle so the next Step calls Connect again.
        /// </summary>
        public void SetErrorStatus()
        {
            Output.Status = Status.Error;
        }

        public void ResetErrorStatus()
        {
            Output.Status = Status.Idle;
        }

        /// <summary>
        /// Only drops the heartbeat sender and steps through Disconnecting to Disconnected, each
        /// change notifying listeners; a repeat call returns early.
        /// </summary>
        public override void Disconnect()
        {
            if (Output.Status == Status.Disconnected)
                return;
            Output.Status = Status.Disconnecting;
            _zephyrHeartbeatSender = null;
            Output.Status = Status.Disconnected;
        }

        #endregion

        #region Reconnection

        public void Reconnect()
        {
            // Dropped first so any later heartbeat is built from the login values this reconnect
            // produces.
            _zephyrHeartbeatSender = null;

            // FailedToConnect is Recoverable
            // Error is Unrecoverable
            if (Status.FailedToConnect  == Output.Status)
            {
                var now = Environment.TickCount;
                // Throttle: with a last attempt at tick 5000, a call at 12000 is skipped (15000 >
                // 12000) and one at 15000 proceeds. The tick is read before the attempt and stored
                // after it.
                if (_lastReconnectionTimestamp + RECONNECTION_TIMEOUT <= now)
                {
                    Disconnect();
                    Connect();
                    _lastReconnectionTimestamp = now;
                }
            }
            else if (Status.Error != Output.Status)
            {
                // Every status other than FailedToConnect and Error, such as Connected or
                // InvalidSessionToken, re-runs the login in place, with no Disconnect and no
                // throttle.
                Output.Status = Status.Connecting;

                // SAML sessions do not call the handler's Connect; they only recheck the init
                // parameters.
                if (Output.ZephyrHandler.UseSAML)
                {
                    logger.info("Reconnecting using SAML");
                    // Init parameters are rechecked only when absent or still containing INITKEY;
                    // otherwise a warning is logged and the flow goes on to the success check.
                    if (Output.ZephyrHandler.InitParameters == null ||
                        Output.ZephyrHandler.InitParameters.ContainsKey("INITKEY"))
                    {
                        var checkInitParams_Result = Output.ZephyrHandler.CheckInitParams();
                        if (checkInitParams_Result == -1)
                        {
                            logger.warn("Reconnecting: CheckInitParams failed");
                            Output.Status = Status.FailedToConnect;
                            return;
                        }
                        else if (checkInitParams_Result == -10)
                        {
                            logger.warn("Reconnecting: CheckInitParams failed permanently");
                            Output.Status = Status.Error;
                            return;
                        }
                    }
                    else
                    {
                        logger.warn("Invalid LH.InitParameters");
                    }
                }
                else
                {
                    logger.info("Reconnecting");
                    if (
                        !Output.ZephyrHandler.Connect(Input.Url, Input.Username, Input.Password,
                                                      Input.UseToken, Input.DeviceId, Input.Token, Input.OtpCode,
                                                      Input.ProxySettings))
                    {
                        logger.warn("Reconnecting: failed to connect");
                        Output.Status = Status.FailedToConnect;
                        return;
                    }

                    if (Output.ZephyrHandler.InitParameters == null ||
                        Output.ZephyrHandler.InitParameters.ContainsKey("INITKEY"))
                    {
                        var checkInitParams_Result = Output.ZephyrHandler.CheckInitParams();
                        if (checkInitParams_Result == -1)
                        {
                            logger.warn("Reconnecting: CheckInitParams failed");
                            Output.Status = Status.FailedToConnect;
                            return;
                        }
                        else if (checkInitParams_Result == -10)
                        {
                            logger.warn("Reconnecting: CheckInitParams failed permanently");
                            Output.Status = Status.Error;
                            return;
                        }
                    }
                    else
                    {
                        logger.warn("Invalid LH.InitParameters");
                    }
                }

                // Final gate for both branches: a missing or non-true success flag is terminal.
                if (Output.LoginParameters?.SafeGetString("success")?.ToLower() != "true")
                {
                    logger.warn("LoginParameters success == false");
                    Output.Status = Status.Error;
                    return;
                }

                Output.Status = Status.Connected;
            }
        }

        #endregion

        #region Status

        public override string GetStatus()
        {
            return Output.Status.ToString();
        }

        /// <summary>
        /// Uses the Descriptions wording, so three statuses get sentences and the rest their enum
        /// names.
        /// </summary>
        public override string GetStatusDescription()
        {
            return Output.Status.GetDescription();
        }

        #endregion

        #region IZephyrConnectionManager implementation

        public Dictionary<String, String> GetWorkspace()
        {
            // Calls the base class's parameterless Step first. Returns null unless Connected; when
            // the handler has no workspace it is loaded on demand, and null comes back if that
            // load fails.
            base.Step();
            if (Output.Status == Status.Connected)
            {
                if (Output.ZephyrHandler.Workspace != null || Output.ZephyrHandler.LoadWorkspace())
                    return Output.ZephyrHandler.Workspace;
            }
            return null;
        }
        #endregion

        #region Heartbeat

        public void SendHeartbeat()
        {
            // Outside Connected nothing is sent and no sender is built.
            if (Output.Status == Status.Connected)
            {
                if (_zephyrHeartbeatSender == null)
                {
                    var _ = Output.ZephyrHandler;
                    // Values are read once here, so changed login values reach heartbeats only
                    // after Disconnect or Reconnect clears the sender; AuthKey is null here unless
                    // auth.valid is true.
                    _zephyrHeartbeatSender = new ZephyrHeartbeatSender(baseUrl: Output.WebServer,
                                                                       cbId: Output.CobrandId,
                                                                       idcUser: Output.AuthUsername,
                                                                       idcKey: Output.AuthKey,
                                                                       callback: this.OnHeartbeatSent, 
                                                                       authKeyChanged: this.OnAuthKeyChanged);
                }
                // Once the sender reports StoppedSending, no more heartbeats go out until it is
                // replaced; a faulted send parks the manager in Error.
                if (!_zephyrHeartbeatSender.StoppedSending)
                {
                    _zephyrHeartbeatSender.SendHeartbeat();
                    if (_zephyrHeartbeatSender.IsFault)
                    {
                        Output.Status = Status.Error;
                    }
                }
            }
        }

        public override void Step(Int32 now)
        {
            switch (Output.Status)
            {
                case Status.Idle:
                    Connect();
                    break;
                case Status.Connected:
                    // With the default 1,800,000 ms interval and a last send at 100,000, the next
                    // goes out once now >= 1,900,000. The timestamp advances even when the send
                    // failed or nothing was sent.
                    if (_lastHeartbeatTimestamp + Output.HeartbeatTimeout <= now)
                    {
                        SendHeartbeat();
                        _lastHeartbeatTimestamp = now;
                    }
                    break;
                case Status.FailedToConnect:
                    Reconnect();
                    break;
                case Status.Error:
                    //Do nothing
                    break;
                // Connecting, ParametersInitialized, Disconnected, InvalidSessionToken and the
                // remaining statuses are left to the base class.
                default:
                    base.Step(now);
                    break;
            }
        }

        #endregion

        #region IDisposable and Finalizer

        /// <summary>
        /// Disconnect runs at most once, and only on explicit disposal; base.Dispose runs on every
        /// call, repeats included.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // free managed resources
                    Disconnect();
                }
                _isDisposed = true;
            }

            // free native resources if there are any.
            base.Dispose(disposing);
        }

        #endregion
        /// <summary>
        /// Passes Output.InitParameters through, so it is null until the handler holds init
        /// parameters.
        /// </summary>
        public Dictionary<string, string> InitParameters
        {
            get
            {
                return Output?.InitParameters;
            }
        }

        #region Private Constructors



        /// <summary>
        /// Builds a throwaway manager for CheckCredentials with no SAML info, overrideSSO true,
        /// UseToken true whenever the token is non-blank, and an Int32.MaxValue default heartbeat
        /// interval. Unlike the public constructor it registers no proxy loggers.
        /// </summary>
        private ZephyrConnectionManager(String url, String username, String token, String password, String deviceId,
                                      String otpCode, ProxySettings proxySettings, bool isConnectFlex, bool isICERTD)
        {
            _input = new Input(null, overrideSSO: true, url: url, useToken: !string.IsNullOrWhiteSpace(token),
                               username: username, token: token, password: password, deviceId: deviceId,
                               otpCode: otpCode, proxySettings: proxySettings, isConnectFlex: isConnectFlex, isICERTD:isICERTD);
            _output = new Output(this, Int32.MaxValue)
            {
                ZephyrHandler = new ZephyrLoginHandler() { SkipLoadingWorkspace = true, WakingAfterSuspend = true, IsConnectFlex = isConnectFlex },
            };
        }
        #endregion

        public bool CheckCredentials(string url, string username, string token, string password, string deviceId,
                                     string otpCode, ProxySettings proxySettings, out String ssoDeviceIds,
                                     out String ssoToken, out int code, out string message)
        {
            // A blank URL fails at once with code -1, before any login attempt.
            if(string.IsNullOrWhiteSpace(url))
            {
                message = "There is no entered server url.";
                ssoDeviceIds = string.Empty;
                ssoToken = string.Empty;
                code = -1;
                return false;
            }

            var options = Input;
            // The check runs on a separate manager, so this instance's status and handler stay
            // untouched; only IsConnectFlex and IsICERTD are copied from this instance's Input.
            var ecmgr = new ZephyrConnectionManager(url, username, token, password, deviceId, otpCode, proxySettings, options.IsConnectFlex, options.IsICERTD);

            try
            {
                // Calls the handler directly rather than Connect, so no status changes; success
                // needs both a true return and a success entry of "true".
                if (ecmgr.Output.ZephyrHandler.Connect(url, username, password, ecmgr.Input.UseToken, deviceId, token, otpCode, proxySettings))
                {
                    if (ecmgr.Output.LoginParameters?.SafeGetString("success")?.ToLower() == "true")
                        return true;
                }
                
                return false;
            }
            finally
            {
                // Runs even when the login throws, so the out values come from the temporary
                // Output; Token falls back to the token passed in, through Output.Token's last
                // source.
                ssoDeviceIds = ecmgr.Output.DeviceId;
                ssoToken = ecmgr.Output.Token;
                // A missing or non-numeric code becomes 0. For example, Message "Denied" with Code
                // "401" gives "Denied [401]", and with neither set the message is " []".
                if (!int.TryParse(ecmgr.Output.Code, out code))
                {
                    code = 0;
                }
                message = ecmgr.Output.Message + " [" + ecmgr.Output.Code + "]";
            }
        }
    }
}
