/*
 * Connects to the launcher through the shared SDK connector and drives a status machine from
 * periodic Step calls. Step retries Connect while no launcher is found, resends the markets
 * subscription until it is confirmed, and retries credentials after a new launcher is detected.
 * OnMessageReceivedHandler stores credentials and turns QuotesReceived payloads into Bid, Ask and
 * Trade QuoteMessage events. The same handler connects or disconnects the recognition side on
 * Subscribed and ChatShuttingDown events, and cycles Excel focus across open workbooks. The
 * subscription timestamp, quote dispatch and recognition state are guarded by a static lock shared
 * by all instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Globalization;

using Newtonsoft.Json;

using static CU.Core.Branding;

using ICE.Launcher.SDK;
using ICE.Launcher.SDK.Interfaces;
using ICE.Launcher.SDK.Data;
using ICE.Launcher.SDK.Data.Enums;

using Microsoft.Office.Interop.Excel;

using DradaVo.ConnectionManager.Common.Loggers;
using DradaVo.ConnectionManager.Launcher.Entities;
using DradaVo.ConnectionManager.Launcher.Interfaces;
using DradaVo.ConnectionManager.Launcher.Excel;

using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.Launcher;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Recognition.Context;
using DORLABEX.Recognition.Context.Entities;
using DORLABEX.Recognition.Data;
using DORLABEX.Recognition.TimeSeries;
using DORLABEX.Recognition.TimeAndSales;

namespace DradaVo.ConnectionManager.Launcher
{

    /// <summary>
    /// Besides its connection-manager role, the class is the recognition connector: its explicit
    /// IRecognitionConnector members report _isVallariaConnected rather than the launcher status.
    /// </summary>
    public class LauncherConnectionManager
        : Common.ConnectionManager,
          ILauncherConnectionManager, ILauncherConnector, IRecognitionConnector
    {
        /// <summary>
        /// APP_KEY is sent in Connect and used as the source tag of traffic-log entries; CQ_APP_KEY
        /// is only handed to Output.
        /// </summary>
        public const string APP_KEY = "ICEXL";
        public const string CQ_APP_KEY = "CQL_ICEXL";

        /// <summary>
        /// Milliseconds between Connect retries while Idle or LauncherNotFound, compared against
        /// the now value passed to Step.
        /// </summary>
        public const int DEFAULT_RECONNECTION_TIMEOUT = 5000;
        /// <summary>
        /// 3,600,000 ms, one hour: how long Step waits after a markets subscription request before
        /// sending another while no confirmation has cleared the timestamp.
        /// </summary>
        public const int DEFAULT_MARKETS_RESUBSCRIPTION_TIMEOUT = 3600000;

        /// <summary>
        /// Used with two units: 10 ms for Monitor.TryEnter on the focus lock, and 10 × 1000 =
        /// 10,000 ms as the bound of the Excel-start polling loop.
        /// </summary>
        private const int _FOCUS_TIMEOUT = 10;
        /// <summary>
        /// Static, so focus requests from all instances are serialized; a request arriving while
        /// another runs is dropped with a warning rather than queued.
        /// </summary>
        private static readonly object _focusApplicationSyncObj = new object();
        /// <summary>
        /// Static lock shared by every instance, guarding the markets subscription timestamp, quote
        /// dispatch and recognition connect and disconnect.
        /// </summary>
        private static readonly object _recognitionSyncObj = new object();

        private readonly Input _input;
        private readonly Output _output;
        /// <summary>
        /// Holds Connector.Instance, so every instance of this class talks to the same connector
        /// object and its events.
        /// </summary>
        private readonly ICE.Launcher.SDK.Interfaces.IConnector _connector;
        private readonly TrafficLogger _logger;
        private readonly Common.ConnectionManager _parent;

        /// <summary>
        /// Thread-safe lazy singletons (isThreadSafe true), created on first request and shared by
        /// all instances.
        /// </summary>
        private readonly static Lazy<TimeSeriesFacet> _timeSeriesFacet
            = new Lazy<TimeSeriesFacet>(
                () => new TimeSeriesFacet(),
                true);
        private readonly static Lazy<TimeAndSalesFacet> _timeAndSalesFacet
            = new Lazy<TimeAndSalesFacet>(
                () => new TimeAndSalesFacet(),
                true);

        /// <summary>
        /// Active workbook name chosen by the last focus request; the next request uses it to find
        /// which Excel application was focused so the following one can be picked.
        /// </summary>
        private volatile string _lreFocusedName;
        /// <summary>
        /// Index into the sorted application list of the last focused application; starts at -1 so
        /// the first request picks index 0.
        /// </summary>
        private volatile int _lreFocused = -1;
        /// <summary>
        /// Tick of the last Connect attempt from Step; int.MinValue + 5000 lies far below ordinary
        /// tick values, so the first Step in Idle or LauncherNotFound connects at once.
        /// </summary>
        private volatile int _lastConnectionTimestamp = int.MinValue;
        /// <summary>
        /// Tick of the last markets subscription request, or null once a Subscribed event with
        /// status true arrived. int.MinValue forces a request on the first eligible Step;
        /// Disconnect restores it and ChatShuttingDown sets it to the current tick.
        /// </summary>
        private int? _lastMarketsSubscriptionRequestTimestamp = int.MinValue;
        /// <summary>
        /// Number of GetCredentials retries sent by RequestCredentialsIfNeeded since OnConnected
        /// last reset it to 0.
        /// </summary>
        private int myRequestedCredentialsCount = 0;

        /// <summary>
        /// Set by Dispose; the Excel-start polling loop also reads it so it stops waiting after
        /// disposal.
        /// </summary>
        private volatile bool _isDisposed;

        /// <summary>
        /// Created on the first recognition connect and kept for the rest of the instance's life,
        /// across disconnects.
        /// </summary>
        private volatile RecognitionRecordFacet _recordFacet;
        /// <summary>
        /// Raised once per present bid, offer and trade value of each QuotesReceived quote, while
        /// _recognitionSyncObj is held.
        /// </summary>
        private event QuotesReceivedDelegate _onQuotesReceived;
        public event QuotesReceivedDelegate OnQuotesReceived
        {
            add { _onQuotesReceived += value; }
            remove { _onQuotesReceived -= value; }
        }
        /// <summary>
        /// True between VallariaConnect and VallariaDisconnect; the IRecognitionConnector members
        /// report this, not the launcher status.
        /// </summary>
        private volatile bool _isVallariaConnected;

        /// <summary>
        /// Raised after each launcher message whose branch does not return early; QuotesReceived
        /// messages and a successful Excel focus switch return early and skip it.
        /// </summary>
        public event EventHandler<MessageEventArgs> OnMessageReceived;

        public Input Input => _input;

        public Output Output => _output;

        /// <summary>
        /// Only Connected counts; Reauthenticated, Reauthenticating and NewLauncherDetected all
        /// report false.
        /// </summary>
        public override bool IsConnected => Output?.Status == Status.Connected;

        /// <summary>
        /// A null timestamp means a Subscribed event with status true was received and not since
        /// reset by Disconnect or ChatShuttingDown.
        /// </summary>
        public bool IsSubscribedToMarkets
            => !this._lastMarketsSubscriptionRequestTimestamp.HasValue;

        /// <summary>
        /// Builds the input, output and traffic logger, then attaches to the shared connector. Each
        /// handler is removed before it is added, so this instance's handlers are attached to the
        /// singleton's events only once.
        /// </summary>
        public LauncherConnectionManager(Common.ConnectionManager parent,
                                         int reconnectionTimeout = DEFAULT_RECONNECTION_TIMEOUT,
                                         int marketsResubscriptionTimeout = DEFAULT_MARKETS_RESUBSCRIPTION_TIMEOUT)
        {
            _parent = parent;
            _logger = new TrafficLogger(this);
            _input = new Input(reconnectionTimeout, marketsResubscriptionTimeout);
            _output = new Output(this)
            {
                AppKey = APP_KEY,
                CQAppKey = CQ_APP_KEY
            };
            _connector = ICE.Launcher.SDK.Connector.Instance;
            _connector.Connected -= OnConnected;
            _connector.Connected += OnConnected;
            _connector.MessageReceived -= OnMessageReceivedHandler;
            _connector.MessageReceived += OnMessageReceivedHandler;
            _connector.Disconnected -= OnDisconnected;
            _connector.Disconnected += OnDisconnected;
        }

        public Common.ConnectionManager Parent => this._parent;

        /// <summary>
        /// Returns at once while a connection is live, being set up or waiting on a new launcher.
        /// Otherwise IsRunning picks an environment and the connector is asked to connect with the
        /// product version and that environment.
        /// </summary>
        public override void Connect()
        {
            var status = Output.Status;
            if (status == Status.Connected)
                return;
            else if (status == Status.Connecting)
                return;
            else if (status == Status.NewLauncherDetected)
                return;

            if (IsRunning())
            {
                // IsRunning leaves Status untouched on success, so this sees the earlier status:
                // LauncherNotFound becomes NewLauncherDetected, while Idle becomes Connecting.
                // NewLauncherDetected makes OnConnected start the retry timer instead of
                // requesting credentials at once.
                Output.Status = (Output.Status != Status.LauncherNotFound) ? Status.Connecting : Status.NewLauncherDetected;
                var env = Output.Environment;
                InformationLogger.Instance.Append("ConnectionManager has been connected to {0} ICE.Launcher.", env);
                var version = Product.Version.Full;
                _logger.Append(null, APP_KEY, $"Connect({APP_KEY}, {version}, {env})");
                _connector.Connect(APP_KEY, version, env);
            }
            else if (status != Status.LauncherNotFound)
            {
                _logger.Append(null, null, null, APP_KEY, Descriptions.GetDescription(Status.LauncherNotFound));
            }
        }

        /// <summary>
        /// Skipped when already Disconnected. Clears credentials and user, and under the
        /// recognition lock resets the subscription timestamp to int.MinValue so the next
        /// connection subscribes on its first eligible Step. Recognition is disconnected before the
        /// connector.
        /// </summary>
        public override void Disconnect()
        {
            if (Output.Status != Status.Disconnected)
            {
                Output.Status = Status.Disconnecting;
                Output.Credentials = null;
                Output.User = null;
                lock (_recognitionSyncObj)
                {
                    this._lastMarketsSubscriptionRequestTimestamp = int.MinValue;
                    this.VallariaDisconnect();
                }
                _connector.Disconnect();
                Output.Status = Status.Disconnected;
            }
        }

        public override string GetStatus() => Output.Status.ToString();

        public override string GetStatusDescription() => Descriptions.GetDescription(Output.Status);

        public void Authenticate()
        {
            _output.Status = Status.Reauthenticating;
            _logger.Append(null, APP_KEY, "Authenticate()");
            _connector.SendMessage(new Message("Authenticate"));
        }

        /// <summary>
        /// Checks environments in enum declaration order and takes the first one with a running
        /// launcher, even one reported as not installed. If none runs, or an exception ends the
        /// scan first, Status becomes LauncherNotFound and false is returned; otherwise
        /// Output.Environment is set and Status is left as it was.
        /// </summary>
        public bool IsRunning()
        {
            EnvironmentName? env = null;
            try
            {
                foreach (EnvironmentName name in Enum.GetValues(typeof(EnvironmentName)).OfType<EnvironmentName>())
                {
                    if (_connector.IsICRunning(name))
                    {
                        if (!_connector.IsICInstalled(name))
                        {
                            WarningLogger.Instance.Append(
                                $"{name} ICE.Launcher is running but it has not been installed.");
                        }
                        env = name;
                        break;
                    }
                    else
                    {
                        DebugLogger.Instance.Append($"{name} ICE.Launcher is not running.");
                    }
                }
            }
            catch (Exception ex)
            {
                // The cast to object lets ?? fall back to the exception itself when Message is
                // null.
                var message = $"Unable to connect to ICE.Launcher. Reason: {(object)ex.Message ?? ex}";
                _logger.Append(null, null, null, APP_KEY, message);
                ErrorLogger.Instance.Append(message, ex);
            }

            if (!env.HasValue)
            {
                Output.Status = Status.LauncherNotFound;
                return false;
            }

            Output.Environment = env.Value;
            return true;
        }

        /// <summary>
        /// Called with a millisecond tick. Idle and LauncherNotFound retry Connect, Connected and
        /// Reauthenticated resend the markets subscription until it is confirmed,
        /// NewLauncherDetected retries credentials, and all other states go to the base class.
        /// </summary>
        public override void Step(int now)
        {
            switch (this.Output.Status)
            {
                case Status.Idle:
                case Status.LauncherNotFound:
                    // E.g. last attempt at 10,000 with the default 5000: no retry at 14,999, retry
                    // at 15,000. The tick is stamped even when Connect found no launcher.
                    if (_lastConnectionTimestamp + Input.ReconnectionTimeout <= now)
                    {
                        this.Connect();
                        _lastConnectionTimestamp = now;
                    }
                    break;

                case Status.Connected:
                case Status.Reauthenticated:
                    // A null timestamp makes the sum null and the comparison false, so confirmed
                    // subscriptions are not resent. The test is repeated inside the lock because a
                    // message handled on another thread can change the timestamp in between. E.g.
                    // a request at tick 1,000 is repeated no earlier than 3,601,000 at the default
                    // timeout.
                    if (this._lastMarketsSubscriptionRequestTimestamp != null
                        && this._lastMarketsSubscriptionRequestTimestamp
                           + Input.MarketsResubscriptionTimeout <= now)
                    {
                        lock (_recognitionSyncObj)
                        {
                            if (this._lastMarketsSubscriptionRequestTimestamp != null
                                && this._lastMarketsSubscriptionRequestTimestamp
                                   + Input.MarketsResubscriptionTimeout <= now)
                            {
                                    this.SubscribeToMarkets();
                                    this._lastMarketsSubscriptionRequestTimestamp = now;
                            }
                        }
                    }
                    break;

                case Status.NewLauncherDetected:
                    RequestCredentialsIfNeeded();
                    break;

                default:
                    base.Step(now);
                    break;
            }
        }

        public void FocusLauncher()
        {
            _logger.Append(null, APP_KEY, "FocusLauncher()");
            _connector.SendMessage(new Message("FocusLauncher"));
        }

        /// <summary>
        /// Sends a request to the application with id idp without waiting for a response. The
        /// confirmation is a separate processmessagefromapplication message whose Subscribed event
        /// clears the timestamp; both calls made from this class hold _recognitionSyncObj.
        /// </summary>
        public void SubscribeToMarkets()
        {
            var builder = new StringBuilder();
            builder.Append("{ \"recipientAppId\": \"idp\",");
            builder.Append("\"waitForResponse\": false,");
            builder.Append("\"message\": { \"event\" : \"SubscribeToMarkets\" }}");
            var message = builder.ToString();
            _logger.Append(null, APP_KEY, message);
            _connector.SendMessage(new Message("SendMessageToApplication", message));
        }

        private DateTime myLastRequestedCredentialsTime = DateTime.MinValue;
        /// <summary>
        /// Active only after OnConnected ran in NewLauncherDetected and started the timer. Each
        /// time more than 15 s have passed it increments the counter and sends GetCredentials, five
        /// requests in all; the sixth increment, at least 90 s after connecting, gives up and sets
        /// Status to Connected without credentials.
        /// </summary>
        private void RequestCredentialsIfNeeded()
        {
            if (myLastRequestedCredentialsTime == DateTime.MinValue)
                return;

            if ((DateTime.UtcNow - myLastRequestedCredentialsTime).TotalSeconds > 15)
            {
                if (++myRequestedCredentialsCount > 5)
                {
                    Output.Status = Status.Connected;
                    return;
                }
                myLastRequestedCredentialsTime = DateTime.UtcNow;
                _logger.Append(null, APP_KEY, "GetCredentials()");
                _connector.SendMessage(new Message("GetCredentials"));
            }
        }

        /// <summary>
        /// In NewLauncherDetected no request is sent here; only the timer and counter for
        /// RequestCredentialsIfNeeded are started. Otherwise the status moves to Connecting and
        /// credentials are requested at once with an empty JSON body.
        /// </summary>
        private void OnConnected(object sender, EventArgs e)
        {
            if (this.Output.Status == Status.NewLauncherDetected)
            {
                _logger.Append(null, null, null, "ICELauncher", "Connected");
                DebugLogger.Instance.Append("Connection to ICE.Launcher has been established.");
                this.myLastRequestedCredentialsTime = DateTime.UtcNow;
                this.myRequestedCredentialsCount = 0;
            }
            else
            {
                this.Output.Status = Status.Connecting;
                _logger.Append(null, null, null, "ICELauncher", "Connected");
                DebugLogger.Instance.Append("Connection to ICE.Launcher has been established.");
                _logger.Append(null, APP_KEY, "GetCredentials()");
                _connector.SendMessage(new Message("GetCredentials", "{}"));
            }
        }

        /// <summary>
        /// Setting Disconnecting first ensures Disconnect, which skips when already Disconnected,
        /// runs its teardown for a connector-initiated drop.
        /// </summary>
        private void OnDisconnected(object sender, EventArgs e)
        {
            this.Output.Status = Status.Disconnecting;
            _logger.Append(null, null, null, "ICELauncher", "Disconnected");
            DebugLogger.Instance.Append("Connection to ICE.Launcher has been broken.");
            Disconnect();
        }

        /// <summary>
        /// Dispatches on the message type lower-cased with the invariant culture. Each branch that
        /// reaches the end logs the type with its data and raises OnMessageReceived; branches that
        /// return early skip both.
        /// </summary>
        private void OnMessageReceivedHandler(object sender, MessageEventArgs e)
        {
            DateTime sentTimeTemp;
            var type = e?.Message?.MessageType;
            var data = e?.Message?.Data;
            switch (type?.ToLower(CultureInfo.InvariantCulture))
            {
                case "renewssocredentials":
                    {
                        // Missing credentials or user keys leave null. A reply while
                        // Reauthenticating, the state set by Authenticate, becomes
                        // Reauthenticated; any other state becomes Connected.
                        var message = JsonConvert.DeserializeObject<dynamic>(data);
                        Output.Credentials = message["credentials"]?.ToString();
                        Output.User = message["user"]?.ToString();
                        if (Output.Status == Status.Reauthenticating)
                        {
                            Output.Status = Status.Reauthenticated;
                        }
                        else
                        {
                            Output.Status = Status.Connected;
                        }
                        // Masks the payload so the credentials do not reach the traffic log
                        // written at the end of the handler.
                        data = "*****";
                        break;
                    }

                case "close":
                    Disconnect();
                    break;

                case "processmessagefromapplication":
                    {
                        // Only messages whose senderAppId equals idp, ignoring case, are handled;
                        // others, including a JSON null body, fall through to the final log.
                        dynamic dat = JsonConvert.DeserializeObject(data);

                        if (dat != null
                            && "idp".Equals(dat["senderAppId"]?.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Held for the whole message, so quote dispatch and subscription
                            // changes cannot interleave with Step's resubscription or with
                            // Disconnect.
                            lock (_recognitionSyncObj)
                            {
                                var msg = dat["message"];
                                if (msg != null)
                                {
                                    string eventName = msg["event"]?.ToString();
                                    if (eventName == "QuotesReceived")
                                    {
                                        // Quote payloads are logged masked here, and the branch
                                        // returns before the final log, so raw quote data is not
                                        // written.
                                        _logger.Append(null, null, null, $"ICELauncher - {type}", "*****");
                                        var quotes = msg["quotes"] as IEnumerable;
                                        if (quotes != null)
                                        {
                                            foreach (dynamic quote in quotes)
                                            {
                                                // Quotes without marketData are skipped; messageData
                                                // is optional, and when it is absent the sender
                                                // fields stay null and the flags false.
                                                var marketData = quote["marketData"];
                                                if (marketData == null)
                                                    continue;

                                                string senderDisplayName = null;
                                                string senderUserName = null;
                                                string senderType = null;
                                                string counterparties = null;
                                                bool isIncoming = false;
                                                bool isDesk = false;
                                                bool isIntercom = false;
                                                bool byUser = false;
                                                bool byCoworker = false;
                                                DateTime? sentDate = null;

                                                var messageData = quote["messageData"];
                                                if (messageData != null)
                                                {
                                                    senderDisplayName = messageData["senderDisplayName"]?.ToString();
                                                    senderUserName = messageData["senderUserName"]?.ToString();
                                                    senderType = messageData["senderType"]?.ToString();
                                                    counterparties = messageData["counterparties"]?.ToString();

                                                    var incomingValue = messageData["isIncoming"]?.Value;
                                                    if (incomingValue != null)
                                                        isIncoming = (bool)incomingValue;

                                                    var deskValue = messageData["isDeskMessage"]?.Value;
                                                    if (deskValue != null)
                                                        isDesk = (bool)deskValue;

                                                    var intercomValue = messageData["isIntercomMessage"]?.Value;
                                                    if (intercomValue != null)
                                                        isIntercom = (bool)intercomValue;

                                                    var byUserValue = messageData["wasSentByUser"]?.Value;
                                                    if (byUserValue != null)
                                                        byUser = (bool)byUserValue;

                                                    var byCoworkerValue = messageData["wasSentByCoworker"]?.Value;
                                                    if (byCoworkerValue != null)
                                                        byCoworker = (bool)byCoworkerValue;

                                                    string sentDateText = messageData["sentDate"]?.ToString();
                                                    // Parsed with the current culture; missing or
                                                    // unparsable text leaves SentDate null.
                                                    if (DateTime.TryParse(sentDateText, out sentTimeTemp))
                                                        sentDate = sentTimeTemp;
                                                }

                                                var quoteData = marketData["quote"];
                                                string symbol = marketData["esignalId"]?.ToString();
                                                // A quote needs both a quote object and a non-blank
                                                // esignalId; the symbol comes from marketData, not
                                                // from the quote object.
                                                if (quoteData != null && !string.IsNullOrWhiteSpace(symbol))
                                                {
                                                    string id = quoteData["id"]?.ToString();
                                                    var bid = quoteData["bid"]?.Value;
                                                    var offer = quoteData["offer"]?.Value;
                                                    var trade = quoteData["trade"]?.Value;
                                                    // Every emitted QuoteMessage carries a size of 1.
                                                    var size = 1;

                                                    // Local function capturing the per-quote id, symbol
                                                    // and sender fields, so each price field yields an
                                                    // otherwise identical message.
                                                    QuoteMessage CreateQuote(string field, double value) => new QuoteMessage
                                                    {
                                                        Id = id,
                                                        Symbol = symbol,
                                                        Field = field,
                                                        Value = value,
                                                        Size = size,
                                                        SenderDisplayName = senderDisplayName,
                                                        SenderUserName = senderUserName,
                                                        SenderType = senderType,
                                                        Counterparties = counterparties,
                                                        IsIncoming = isIncoming,
                                                        IsDesk = isDesk,
                                                        IsIntercom = isIntercom,
                                                        ByUser = byUser,
                                                        ByCoworker = byCoworker,
                                                        SentDate = sentDate
                                                    };

                                                    // One event per present field, in Bid, Ask, Trade
                                                    // order; offer is published as Ask. E.g. bid 101.5,
                                                    // no offer and trade 101.75 yield two events: Bid
                                                    // 101.5, then Trade 101.75.
                                                    if (bid != null)
                                                        _onQuotesReceived?.Invoke(this, CreateQuote("Bid", (double)bid));

                                                    if (offer != null)
                                                        _onQuotesReceived?.Invoke(this, CreateQuote("Ask", (double)offer));

                                                    if (trade != null)
                                                        _onQuotesReceived?.Invoke(this, CreateQuote("Trade", (double)trade));
                                                }
                                            }
                                        }
                                        return;
                                    }

                                    // Status true confirms the subscription, since a null
                                    // timestamp stops Step's resending, and connects recognition
                                    // with the current environment and user. False only
                                    // disconnects recognition and keeps the timestamp, so Step
                                    // keeps retrying.
                                    if (eventName == "Subscribed")
                                    {
                                        if (msg["status"]?.Value == true)
                                        {
                                            this._lastMarketsSubscriptionRequestTimestamp = null;
                                            OnSubscriptionChanged(this, e, Output?.Environment.ToString(), Output?.User, true);
                                        }
                                        else
                                        {
                                            OnSubscriptionChanged(this, e, Output?.Environment.ToString(), Output?.User, false);
                                        }
                                    }
                                    else if (eventName == "ChatShuttingDown")
                                    {
                                        // Stamps the current tick, so Step resubscribes once
                                        // MarketsResubscriptionTimeout has passed from it, and
                                        // disconnects recognition.
                                        this._lastMarketsSubscriptionRequestTimestamp = Environment.TickCount;
                                        OnSubscriptionChanged(this, e, Output?.Environment.ToString(), Output?.User, false);
                                    }
                                }
                            }
                        }
                    }
                    break;

                case "focusapplication":
                    // Waits at most 10 ms for the focus lock; a concurrent focus request is
                    // dropped with a warning.
                    if (!System.Threading.Monitor.TryEnter(_focusApplicationSyncObj, _FOCUS_TIMEOUT))
                    {
                        WarningLogger.Instance.Append(
                            "Unable to focus an excel application. The previous action is not finished.");
                        break;
                    }
                    try
                    {
                        // focus the next app
                        using (var windows = new DisposableWindows())
                        {
                            if (windows.Count > 0)
                            {
                                // Applications are ordered by active workbook name, so successive
                                // requests cycle through them in a fixed order.
                                var apps = (from it in windows select it.Application)
                                    .OrderBy(it => it.ActiveWorkbookName)
                                    .ToList();

                                // Finds the application whose active workbook was focused last
                                // time; if none matches, the previous index is kept, which is -1
                                // on the first request.
                                if (_lreFocusedName != null)
                                    for (var i = 0; i < apps.Count; i++)
                                        if (_lreFocusedName.Equals(apps[i].ActiveWorkbookName,
                                                StringComparison.InvariantCulture))
                                        {
                                            _lreFocused = i;
                                            break;
                                        }
                                // Advances cyclically: with three applications and the last one
                                // found at index 2, (2 + 1) % 3 = 0 picks the first again.
                                var app = apps[_lreFocused = (_lreFocused + 1) % apps.Count];
                                // Remembered so the chosen window can be restored to its earlier
                                // state below.
                                XlWindowState lreState = app.WindowState;
                                var workbooks = app.Workbooks;
                                var cnt = workbooks.Count;
                                var focusedName = app.ActiveWorkbookName;
                                String nextName = null;
                                // Workbooks is 1-based, and (i % cnt) + 1 wraps: with 3 workbooks
                                // and the active one at 3, the next is 1. With a single workbook
                                // the active one is chosen again.
                                for (var i = 1; i <= cnt; i++)
                                    if (string.Equals(workbooks[i].Name, focusedName, StringComparison.InvariantCulture))
                                    {
                                        nextName = workbooks[(i % cnt) + 1].Name;
                                        break;
                                    }

                                // Minimizes each workbook's window and the application in turn
                                // before the target is activated and restored.
                                for (var i = 1; i <= cnt; i++)
                                {
                                    workbooks[i]?.Activate();
                                    app.ActiveWindow.WindowState = XlWindowState.xlMinimized;
                                    app.WindowState = XlWindowState.xlMinimized;
                                }

                                workbooks[nextName]?.Activate();
                                app.WindowState = XlWindowState.xlNormal;
                                // A window that was minimized comes back maximized; any other
                                // state is restored as it was.
                                app.ActiveWindow.WindowState =
                                    lreState != XlWindowState.xlMinimized ? lreState : XlWindowState.xlMaximized;
                                // The stored name is now the target's active workbook, so the next
                                // request finds this application and moves on to the one after it.
                                _lreFocusedName = nextName;
                                // Returning here still releases the focus lock in the finally
                                // block but skips the final log and OnMessageReceived.
                                return;
                            }
                        }

                        // No Excel windows were found, so a new Excel process is started instead.
                        using (Process appStarter = Process.Start("excel.exe"))
                        {
                            var startSucceeded = false;
                            try
                            {
                                // Polls every 200 ms for up to 10,000 ms, 50 checks, blocking this
                                // handler meanwhile. It stops early after disposal, or once a
                                // process that was seen running has exited.
                                for (int i = 0; i < _FOCUS_TIMEOUT * 1000; i += 200)
                                {
                                    startSucceeded |= !appStarter.HasExited;
                                    if (_isDisposed || startSucceeded && appStarter.HasExited)
                                        break;
                                    System.Threading.Thread.Sleep(200);
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception after the process had run and exited is logged as a
                                // manual close warning; any other exception is logged as an error.
                                if (startSucceeded && appStarter.HasExited)
                                    WarningLogger.Instance.Append("Newly started excel process has been manually closed.");
                                else
                                    ErrorLogger.Instance.Append("An unexpected exception has been thrown while starting new excel process.", ex);
                            }
                        }
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(_focusApplicationSyncObj);
                    }

                    break;

                case "updatetotalbadge":
                    // A badge update triggers a new markets subscription request only while
                    // Connected with recognition disconnected; the subscription timestamp is not
                    // changed here.
                    if (this.Output.Status == Status.Connected && !this._isVallariaConnected)
                    {
                        lock (_recognitionSyncObj)
                        {
                            this.SubscribeToMarkets();
                        }
                    }
                    break;

                default:
                    // Unknown types are still logged and forwarded through OnMessageReceived after
                    // the switch.
                    InformationLogger.Instance.Append($"Unsupported message type ({e?.Message?.MessageType}) has been received.", "(DradaVo.ConnectionManager)");
                    break;
            }

            _logger.Append(null, null, null, $"ICELauncher - {type}", data);
            OnMessageReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Tears down once: disconnects, detaches from the shared connector's events so the
        /// singleton stops calling this instance, and disposes the traffic logger. The base Dispose
        /// runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    if (_connector != null)
                    {
                        Disconnect();
                        _connector.Connected -= OnConnected;
                        _connector.MessageReceived -= OnMessageReceivedHandler;
                        _connector.Disconnected -= OnDisconnected;
                    }
                    _logger?.Dispose();
                }

                _isDisposed = true;
            }
            base.Dispose(disposing);
        }

        public bool IsInstalled(EnvironmentName name)
        {
            return _connector?.IsICInstalled(name) ?? false;
        }

        private event EventHandler<MessageEventArgs> _onSubscribedToMarkets;
        /// <summary>
        /// A handler added while already subscribed is called at once with null event args;
        /// otherwise handlers are raised from OnSubscriptionChanged.
        /// </summary>
        public event EventHandler<MessageEventArgs> OnSubscribedToMarkets
        {
            add
            {
                this._onSubscribedToMarkets += value;
                if (this.IsSubscribedToMarkets)
                {
                    value(this, null);
                }
            }
            remove { this._onSubscribedToMarkets -= value; }
        }

        bool IRecognitionConnector.IsConnected => _isVallariaConnected;

        private event StatusChanged _onVallariaStatusChanged;
        /// <summary>
        /// Each new handler is invoked immediately so it can read the current recognition state.
        /// </summary>
        event StatusChanged IRecognitionConnector.OnStatusChanged
        {
            add
            {
                this._onVallariaStatusChanged += value;
                value(this);
            }
            remove { this._onVallariaStatusChanged -= value; }
        }

        private event StatusChanged _onVallariaConnected;
        /// <summary>
        /// A handler added while recognition is connected is invoked at once; there is no matching
        /// disconnect event, only OnStatusChanged.
        /// </summary>
        event StatusChanged IRecognitionConnector.OnConnected
        {
            add
            {
                this._onVallariaConnected += value;
                if (this._isVallariaConnected)
                    value(this);
            }
            remove { this._onVallariaConnected -= value; }
        }

        string IRecognitionConnector.GetStatus()
        {
            return this._isVallariaConnected ? "Connected" : "Disconnected";
        }

        /// <summary>
        /// Called under _recognitionSyncObj when a Subscribed event reports success. The record
        /// facet is created only the first time, while the shared context is initialized with
        /// environment and user on every call; the connected, status-changed and output
        /// notifications follow in that order.
        /// </summary>
        private void VallariaConnect(string environment, string user)
        {
            if (this._recordFacet == null)
            {
                this._recordFacet?.Dispose();
                this._recordFacet = new RecognitionRecordFacet(new QuoteMessageDispatcher(this), VallariaContext.Instance);
            }
            VallariaContext.Instance.Initialize(environment, user);
            this._isVallariaConnected = true;
            this._onVallariaConnected?.Invoke(this);
            this._onVallariaStatusChanged?.Invoke(this);
            this.Output.NotifyRecognitionStatusChanged();
        }

        /// <summary>
        /// Does nothing while recognition is disconnected, so repeated Disconnect calls or failed
        /// Subscribed events deinitialize the context at most once. Only OnStatusChanged is raised,
        /// and the record facet is kept.
        /// </summary>
        private void VallariaDisconnect()
        {
            if (this._isVallariaConnected)
            {
                VallariaContext.Instance.Deinitialize();
                this._isVallariaConnected = false;
                this._onVallariaStatusChanged?.Invoke(this);
                this.Output.NotifyRecognitionStatusChanged();
            }
        }

        /// <summary>
        /// True connects recognition and then raises OnSubscribedToMarkets; false only disconnects
        /// recognition.
        /// </summary>
        private void OnSubscriptionChanged(object sender, MessageEventArgs arg, string environment, string user, bool isSubscribed)
        {
            if (isSubscribed)
            {
                this.VallariaConnect(environment, user);
                _onSubscribedToMarkets?.Invoke(sender, arg);
            }
            else
            {
                this.VallariaDisconnect();
            }
        }


        /// <summary>
        /// Both series facets are static and shared across instances; the record facet below stays
        /// null until the first recognition connect.
        /// </summary>
        TimeSeriesFacet IRecognitionConnector.GetTimeSeriesFacet() => _timeSeriesFacet.Value;

        TimeAndSalesFacet IRecognitionConnector.GetTimeAndSalesFacet() => _timeAndSalesFacet.Value;

        RecognitionRecordFacet IRecognitionConnector.GetVallariaFacet() => this._recordFacet;

        VallariaContext IRecognitionConnector.GetVallariaContext() => VallariaContext.Instance;

        IEnumerable<RecognitionRecordField> IRecognitionConnector.GetQuoteFields() => RecognitionRecordFieldCollection.Fields;

        IEnumerable<RecognitionTimeSeriesField> IRecognitionConnector.GetTimeSeriesFields() => RecognitionTimeSeriesFieldCollection.Instance.Fields;
    }
}
