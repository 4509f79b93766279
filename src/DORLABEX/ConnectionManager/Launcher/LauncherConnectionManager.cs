/*
 * Connects the add-in to a desktop launcher through the launcher SDK's shared connector, and keeps
 * the resulting connection state in Output. The constructor hooks the connector's Connected,
 * MessageReceived and Disconnected events. Incoming messages are matched by type and posted to the
 * connection worker, which renews credentials, disconnects, cycles focus between Excel windows, or
 * turns application messages into per-field quote events. Periodic Step(now) calls drive a small
 * state machine: they retry Connect after the reconnection timeout while not connected, resend the
 * market subscription after its timeout while connected, and turn a Sleeping status into a
 * disconnect. Connect does nothing until Initialize has run, and market-subscription state is a
 * nullable tick-count timestamp in which null means subscribed.
 */
using DORLABEX.ConnectionManager.Common;
using DORLABEX.ConnectionManager.Common.Interfaces;
using DORLABEX.ConnectionManager.Common.Loggers;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.Launcher;
using DORLABEX.ConnectionManager.Launcher.Entities;
using DORLABEX.ConnectionManager.Launcher.Interfaces;
using DORLABEX.Common;
using DORLABEX.Common.Processors;
using DORLABEX.Recognition.Context.Entities;
using DORLABEX.Recognition.Data;
using ICE.Launcher.SDK;
using ICE.Launcher.SDK.Data;
using ICE.Launcher.SDK.Data.Enums;
using ICE.Launcher.SDK.Interfaces;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using XL.Core;
using XlWindowState = Microsoft.Office.Interop.Excel.XlWindowState;

namespace DORLABEX.ConnectionManager.Launcher {
    /// <summary>
    /// Implements two ILauncherConnector interfaces from different namespaces; the one under
    /// Interfaces gets Initialize through an explicit implementation further down.
    /// </summary>
    public class LauncherConnectionManager : Common.ConnectionManager, Interfaces.ILauncherConnector, Factory.Launcher.ILauncherConnector {

        #region Constants

        /// <summary>
        /// Passed as the application key to the connector's Connect and also stored on Output.
        /// </summary>
        public const string APP_KEY = "iceXL";
        /// <summary>
        /// Milliseconds, compared against Environment.TickCount differences in Step.
        /// </summary>
        public const int DEFAULT_RECONNECTION_TIMEOUT = 5000;
        /// <summary>
        /// 3,600,000 milliseconds is one hour between market subscription requests.
        /// </summary>
        public const int DEFAULT_MARKETS_RESUBSCRIPTION_TIMEOUT = 3600000;

        #endregion Constants

        #region Variables

        /// <summary>
        /// Holds Connector.Instance, a shared singleton, so the event handlers attached here must
        /// be removed in Dispose.
        /// </summary>
        private readonly ICE.Launcher.SDK.Interfaces.IConnector _connector;
        private readonly TrafficLogger _logger;
        private readonly IWorker _connectionProcessor;

        /// <summary>
        /// Name of the workbook that FocusApplication activated last; it is used to find that
        /// application again after the application list is re-sorted.
        /// </summary>
        private volatile string _lreFocusedName;
        /// <summary>
        /// Index into the sorted application list. It starts at -1 so that the first increment in
        /// FocusApplication yields index 0.
        /// </summary>
        private volatile int _lreFocused = -1;
        /// <summary>
        /// Tick count of the last Connect attempt made by Step. The constructor backdates it by the
        /// reconnection timeout so the first Step connects at once.
        /// </summary>
        private volatile int _lastConnectionTimestamp;
        /// <summary>
        /// Null means the market subscription has been confirmed. Otherwise it holds the tick count
        /// of the last subscription request, possibly backdated so that a request is due
        /// immediately.
        /// </summary>
        private int? _lastMarketsSubscriptionRequestTimestamp;

        /// <summary>
        /// Set by Initialize; Connect returns early while it is false.
        /// </summary>
        private volatile bool _isInitialized;

        #endregion Variables

        #region Events

        /// <summary>
        /// Backing delegate for OnQuotesReceived; ProcessMessageFromApplication raises it once per
        /// quote field.
        /// </summary>
        private event QuotesReceivedDelegate _onQuotesReceived;

        public event QuotesReceivedDelegate OnQuotesReceived {
            add => _onQuotesReceived += value;
            remove => _onQuotesReceived -= value;
        }

        /// <summary>
        /// Raised after a message is logged, for every handled message type except quote events and
        /// messages that arrive after disposal.
        /// </summary>
        public event EventHandler<MessageEventArgs> OnMessageReceived;

        /// <summary>
        /// Backing delegate for OnSubscribedToMarkets, raised when a Subscribed event reports
        /// success.
        /// </summary>
        private event EventHandler<MessageEventArgs> _onSubscribedToMarkets;

        /// <summary>
        /// A handler added while already subscribed is called at once with null event args, so late
        /// subscribers still learn the current state.
        /// </summary>
        public event EventHandler<MessageEventArgs> OnSubscribedToMarkets {
            add {
                _onSubscribedToMarkets += value;
                if (IsSubscribedToMarkets) {
                    value.Invoke(this, null);
                }

            }
            remove => _onSubscribedToMarkets -= value;
        }

        #endregion Events

        /// <summary>
        /// The timeouts are in milliseconds and are kept in Input, where Step reads them.
        /// </summary>
        public LauncherConnectionManager(
            IWorker connectionProcessor,
            int reconnectionTimeout = DEFAULT_RECONNECTION_TIMEOUT,
            int marketsResubscriptionTimeout = DEFAULT_MARKETS_RESUBSCRIPTION_TIMEOUT) {

            var startTimestamp = Environment.TickCount;
            // Example: with TickCount at 100000 and a timeout of 5000, the stored value is 95000.
            // Step(100000) then computes 95000 + 5000 - 100000 = 0, which is <= 0, so it connects.
            _lastConnectionTimestamp = startTimestamp - reconnectionTimeout;
            _lastMarketsSubscriptionRequestTimestamp = startTimestamp - marketsResubscriptionTimeout;

            _logger = new TrafficLogger(this);
            Input = new Input(reconnectionTimeout, marketsResubscriptionTimeout);
            Output = new Output(this) { AppKey = APP_KEY };

            _connector = Connector.Instance;
            // Removing each handler before adding it means this instance's handler is attached at
            // most once to the shared connector.
            _connector.Connected -= OnSDKConnectorConnected;
            _connector.Connected += OnSDKConnectorConnected;
            _connector.MessageReceived -= OnMessageReceivedHandler;
            _connector.MessageReceived += OnMessageReceivedHandler;
            _connector.Disconnected -= OnDisconnected;
            _connector.Disconnected += OnDisconnected;
            _connectionProcessor = connectionProcessor;
        }

        #region Methods

        /// <summary>
        /// The status becomes Initializing only when not sleeping, so a sleeping manager stays
        /// asleep. Step then reacts to Initializing by calling Connect.
        /// </summary>
        protected override void Initialize() {
            if (!IsSleeping) {
                Output.Status = Status.Initializing;
            }
            _isInitialized = true;
        }
        void Interfaces.ILauncherConnector.Initialize() => Initialize();

        /// <summary>
        /// The status stays Connecting here and becomes Connected only in RenewSSOCredentials.
        /// Credentials are requested right after the link comes up.
        /// </summary>
        private void OnSDKConnectorConnected(object sender, EventArgs e) {
            Output.Status = Status.Connecting;
            _logger.Append(null, null, null, "ICELauncher", "Connected", true);
            DebugLogger.Instance.Append("Connection to ICE.Launcher has been established.");

            _logger.Append(null, "ICEXL", "GetCredentials()", null, null, true);
            _connector.SendMessage(
                new Message(
                    "GetCredentials",
                    "{}"
                    )
                );
        }

        /// <summary>
        /// The status is set to Disconnecting first, so the Disconnect call below passes its guard
        /// and completes with Disconnected. Step then reconnects after the reconnection timeout.
        /// </summary>
        private void OnDisconnected(object sender, EventArgs e) {
            Output.Status = Status.Disconnecting;
            _logger.Append(null, null, null, "ICELauncher", "Disconnected", true);

            DebugLogger.Instance.Append("Connection to ICE.Launcher has been broken.");
            Disconnect();
        }

        /// <summary>
        /// Keys missing from the JSON yield null through the null-conditional operator. The status
        /// only reaches Connected once this reply has been parsed.
        /// </summary>
        private void RenewSSOCredentials(string data) {
            dynamic response = Newtonsoft.Json.JsonConvert.DeserializeObject(data);
            Output.Credentials = response["credentials"]?.ToString();
            Output.User = response["user"]?.ToString();
            Output.Status = Status.Connected;
        }

        /// <summary>
        /// Only messages whose senderAppId equals "idp", ignoring case, are inspected. Every other
        /// message, and every non-quote idp event, is logged in full and forwarded through
        /// OnMessageReceived. Quote events instead fan out into up to three QuoteMessage events per
        /// entry (Bid, Ask, Trade), each sharing the entry's sender metadata and carrying Size 1.
        /// </summary>
        private void ProcessMessageFromApplication(string messageType, string data, MessageEventArgs e) {
            try {
                dynamic messageBody = Newtonsoft.Json.JsonConvert.DeserializeObject(data);
                if (messageBody != null && "idp".Equals(messageBody["senderAppId"]?.ToString(), StringComparison.OrdinalIgnoreCase)) {
                    // After disposal, idp messages are dropped without being logged or forwarded.
                    if (IsDisposed) {
                        return;
                    }
                    var message = messageBody["message"];
                    if (message != null) {
                        var eventType = message["event"]?.ToString();
                        if (eventType == "QuotesReceived") {

                            // The quote payload is masked in the traffic log; only the message
                            // type is recorded.
                            _logger.Append(null, null, null, $"ICELauncher - {messageType}", "*****", true);

                            // If quotes is missing or not enumerable, no event is raised, but the
                            // method still returns without logging the payload.
                            if (message["quotes"] is System.Collections.IEnumerable quotes) {
                                foreach (dynamic entry in quotes) {
                                    dynamic marketData = entry["marketData"];
                                    if (marketData != null) {

                                        #region Common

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

                                        // Every flag stays false and every text field stays null
                                        // when messageData or one of its keys is absent. A present
                                        // value that is not boolean makes the cast throw, and the
                                        // outer catch then abandons the remaining entries.
                                        dynamic messageData = entry["messageData"];
                                        if (messageData != null) {
                                            senderDisplayName = messageData["senderDisplayName"]?.ToString();
                                            senderUserName = messageData["senderUserName"]?.ToString();
                                            senderType = messageData["senderType"]?.ToString();
                                            counterparties = messageData["counterparties"]?.ToString();
                                            var incomingValue = messageData["isIncoming"]?.Value;
                                            if (incomingValue != null) {
                                                isIncoming = (bool)incomingValue;
                                            }
                                            var deskValue = messageData["isDeskMessage"]?.Value;
                                            if (deskValue != null) {
                                                isDesk = (bool)deskValue;
                                            }
                                            var intercomValue = messageData["isIntercomMessage"]?.Value;
                                            if (intercomValue != null) {
                                                isIntercom = (bool)intercomValue;
                                            }
                                            var byUserValue = messageData["wasSentByUser"]?.Value;
                                            if (byUserValue != null) {
                                                byUser = (bool)byUserValue;
                                            }
                                            var byCoworkerValue = messageData["wasSentByCoworker"]?.Value;
                                            if (byCoworkerValue != null) {
                                                byCoworker = (bool)byCoworkerValue;
                                            }
                                            DateTime sentDateTime;
                                            // An unparseable or missing sentDate leaves SentDate
                                            // null.
                                            if (DateTime.TryParse(messageData["sentDate"]?.ToString(), out sentDateTime)) {
                                                sentDate = sentDateTime;
                                            }
                                        }

                                        #endregion Common

                                        dynamic symbol = marketData["esignalId"]?.ToString();
                                        dynamic quote = marketData["quote"];
                                        // This is true for a non-empty enumerable, false for an
                                        // empty one, and null when quote is not enumerable.
                                        // Example: an empty object gives false and is rejected
                                        // with "There is no quote." A non-null, non-enumerable
                                        // quote gives null and is accepted.
                                        bool? hasQuoteItems = (quote as System.Collections.IEnumerable)?.GetEnumerator()?.MoveNext();
                                        if ((hasQuoteItems == true || hasQuoteItems == null && quote != null)
                                            && !string.IsNullOrWhiteSpace(symbol)) {
                                            // The id is shared by all three fields that this quote
                                            // may produce.
                                            dynamic id = quote["id"]?.ToString();
                                            dynamic bid = quote["bid"]?.Value;
                                            dynamic offer = quote["offer"]?.Value;
                                            dynamic trade = quote["trade"]?.Value;

                                            #region bid
                                            // Each present price raises its own event. The
                                            // delegate is copied to a local first, so a handler
                                            // removed concurrently cannot cause a null invocation.
                                            if (bid != null) {
                                                var counter = _onQuotesReceived;
                                                counter?.Invoke(this, new QuoteMessage {
                                                    Id = id,
                                                    Symbol = symbol,
                                                    Field = "Bid",
                                                    Value = (double)bid,
                                                    Size = 1,
                                                    SenderDisplayName = senderDisplayName,
                                                    SenderUserName = senderUserName,
                                                    SenderType = senderType,
                                                    Counterparties = counterparties,
                                                    IsIncoming = isIncoming,
                                                    IsDesk = isDesk,
                                                    IsIntercom = isIntercom,
                                                    ByUser = byUser,
                                                    ByCoworker = byCoworker,
                                                    SentDate = sentDate,
                                                });

                                            }
                                            #endregion bid

                                            #region ask
                                            // The offer price is published under the field name
                                            // "Ask".
                                            if (offer != null) {
                                                var counter = _onQuotesReceived;
                                                counter?.Invoke(this, new QuoteMessage {
                                                    Id = id,
                                                    Symbol = symbol,
                                                    Field = "Ask",
                                                    Value = (double)offer,
                                                    Size = 1,
                                                    SenderDisplayName = senderDisplayName,
                                                    SenderUserName = senderUserName,
                                                    SenderType = senderType,
                                                    Counterparties = counterparties,
                                                    IsIncoming = isIncoming,
                                                    IsDesk = isDesk,
                                                    IsIntercom = isIntercom,
                                                    ByUser = byUser,
                                                    ByCoworker = byCoworker,
                                                    SentDate = sentDate,
                                                });

                                            }
                                            #endregion ask

                                            #region trade
                                            // The trade price is published as its own event,
                                            // alongside any bid and ask from the same quote.
                                            if (trade != null) {
                                                var counter = _onQuotesReceived;
                                                counter?.Invoke(this, new QuoteMessage {
                                                    Id = id,
                                                    Symbol = symbol,
                                                    Field = "Trade",
                                                    Value = (double)trade,
                                                    Size = 1,
                                                    SenderDisplayName = senderDisplayName,
                                                    SenderUserName = senderUserName,
                                                    SenderType = senderType,
                                                    Counterparties = counterparties,
                                                    IsIncoming = isIncoming,
                                                    IsDesk = isDesk,
                                                    IsIntercom = isIntercom,
                                                    ByUser = byUser,
                                                    ByCoworker = byCoworker,
                                                    SentDate = sentDate,
                                                });

                                            }
                                            #endregion trade

                                        } else {
                                            // The warning names the symbol as the reason whenever
                                            // the symbol is blank, even if the quote is also
                                            // missing.
                                            string warning = string.IsNullOrWhiteSpace(symbol)
                                                ? "Invalid message received: There is no symbol."
                                                : "Invalid message received: There is no quote.";

                                            _logger.Append(null, null, null, $"ICELauncher - {messageType}", warning, true);
                                        }
                                    }
                                }
                            }
                            return;

                        } else if (eventType != null) {
                            // A successful Subscribed event clears the timestamp. This makes
                            // IsSubscribedToMarkets true and stops Step from resending the
                            // request. Listeners receive the original message args.
                            if (eventType == "Subscribed") {
                                dynamic subscriptionStatus = message["status"]?.Value;
                                // A false or missing status leaves the timestamp unchanged, so
                                // Step keeps retrying on its schedule.
                                if (subscriptionStatus == true) {
                                    _lastMarketsSubscriptionRequestTimestamp = null;
                                    _onSubscribedToMarkets?.Invoke(this, e);
                                }
                            }
                            if (eventType == "ChatShuttingDown") {
                                // Setting the timestamp to now, rather than backdating it, delays
                                // the next SubscribeToMarkets by one full resubscription timeout
                                // (one hour by default).
                                _lastMarketsSubscriptionRequestTimestamp = Environment.TickCount;
                            }
                        }
                    }

                }
                // Reached for non-idp messages and for non-quote idp events; the full payload is
                // logged here.
                _logger.Append(null, null, null, $"ICELauncher - {messageType}", data, true);
                OnMessageReceived?.Invoke(this, e);

            } catch (Exception ex) {
                StringBuilder details = new StringBuilder();
                details.AppendLine("ICELauncher - " + messageType);
                ex.GetDescription(details);
                var message = details.ToString();
                _logger.AppendError(message, true);
            }
        }

        /// <summary>
        /// Cycles focus through running Excel instances ordered by active workbook name. Within the
        /// chosen instance it moves to the workbook after the active one. If no instance is
        /// running, it starts excel.exe and waits up to ten seconds for a main window.
        /// </summary>
        private void FocusApplication() {
            // Find out if any processes have already started.
            using (XLContext context = new XLContext()) {
                var appList = context.Applications.OrderBy(it => it.ActiveWorkbook.Name).ToList();
                int count = appList.Count;
                if (count > 0) {
                    // select an item between 0 and count to focus.
                    if (_lreFocusedName != null) {
                        for (int index = 0; index < count; index++) {
                            if (_lreFocusedName.Equals(appList[index].ActiveWorkbook.Name, StringComparison.InvariantCulture)) {
                                _lreFocused = index;
                                break;
                            }
                        }
                    }
                    // Example: with 3 applications and _lreFocused at 2, (2 + 1) % 3 = 0 wraps to
                    // the first application. The initial -1 gives 0, and a stale index larger than
                    // the count is folded back into range.
                    var app = appList[_lreFocused = (_lreFocused + 1) % count];
                    var windowState = app.WindowState;
                    var workbooks = app.Workbooks;
                    int workbooksCount = workbooks.Count();
                    var activeBookName = app.ActiveWorkbook.Name;
                    string nextActiveBookName = null;
                    // Finds the active workbook and picks the next one with wraparound. With 3
                    // workbooks and the active one at index 2, the next is index 0. If the active
                    // workbook is not found, nextActiveBookName stays null.
                    for (int index = 0; index < workbooksCount; index++) {
                        if (string.Equals(workbooks[index].Name, activeBookName, StringComparison.InvariantCulture)) {
                            nextActiveBookName = workbooks[(index + 1) % workbooksCount].Name;
                            break;
                        }
                    }
                    // Since Excel does not have Application to Activate, we will minimize the windows of the other application
                    // so that this app can be activated on the next statement.
                    for (int index = 0; index < workbooksCount; index++) {
                        // Each workbook is activated and its window minimized in turn, so that the
                        // final activation below brings this application forward.
                        workbooks[index]?.Activate();
                        app.ActiveWindow.WindowState = XlWindowState.xlMinimized;
                        app.WindowState = XlWindowState.xlMinimized;
                    }
                    // The next workbook is looked up by name; the null-conditional operator skips
                    // activation when the lookup yields null.
                    workbooks[nextActiveBookName]?.Activate();
                    app.WindowState = XlWindowState.xlNormal;
                    // The window state saved before the loop is restored, except that a previously
                    // minimized window is maximized so it becomes visible.
                    app.ActiveWindow.WindowState = windowState != XlWindowState.xlMinimized
                        ? windowState
                        : XlWindowState.xlMaximized;
                    // Remembered so that the next call can locate this application again after
                    // re-sorting.
                    _lreFocusedName = nextActiveBookName;

                    return;
                }
            }

            // Start a new process.
            using (var process = Process.Start("excel.exe")) {
                // Latches true once the process has been seen running, so that a later exit can be
                // told apart from a process that never started.
                bool hasStarted = false;
                const int intervalSleeptime = 200;
                const int maximumWaitTime = 10000;
                try {
                    // Polls every 200 ms for at most 10,000 ms, which is no more than 50 checks.
                    // It stops early when the manager is disposed, when the started process exits,
                    // or when a main window appears.
                    for (int accumulatedSleepTime = 0; accumulatedSleepTime < maximumWaitTime; accumulatedSleepTime += intervalSleeptime) {
                        if (!hasStarted) hasStarted = !process.HasExited;
                        // Cancel wait on dispose.
                        if (IsDisposed || (hasStarted && process.HasExited)) {
                            break;
                        }
                        if (process.MainWindowHandle.ToInt32() != 0) {
                            break;
                        }
                        Thread.Sleep(intervalSleeptime);
                    }
                } catch (Exception exception) {
                    if (hasStarted && process.HasExited) {
                        WarningLogger.Instance.Append("Newly started excel process has been manually closed.");
                    } else {
                        ErrorLogger.Instance.Append(
                            "An unexpected exception has been thrown while starting new excel process.",
                            exception);
                    }
                }
            }
        }

        /// <summary>
        /// Work is posted to the connection worker rather than run here, so it executes later,
        /// after this method has already logged the message and raised OnMessageReceived. A null
        /// message or type falls through to the default branch and is still logged and forwarded.
        /// </summary>
        private void OnMessageReceivedHandler(object sender, MessageEventArgs e) {
            string messageType = e?.Message?.MessageType;
            string data = e?.Message?.Data;
            string loggedData = data;
            // Matching is case-insensitive because the type is lowercased with the invariant
            // culture.
            switch (messageType?.ToLower(CultureInfo.InvariantCulture)) {
                case "renewssocredentials":
                    _connectionProcessor.Post(
                        () => RenewSSOCredentials(data));
                    // Only the logged copy is masked; RenewSSOCredentials still receives the real
                    // data.
                    loggedData = "*****";
                    break;
                case "close":
                    _connectionProcessor.Post(Disconnect);
                    break;
                case "processmessagefromapplication":
                    _connectionProcessor.Post(
                        () => ProcessMessageFromApplication(messageType, data, e));
                    // Logging and raising the event are left to ProcessMessageFromApplication,
                    // which masks quote payloads and skips forwarding them.
                    return;//no need for further processing.
                case "focusapplication":
                    _connectionProcessor.Post(FocusApplication);
                    break;
                default:
                    InformationLogger.Instance.Append(
                        $"Unsupported message type ({e?.Message?.MessageType}) has been received.",
                        "(IceXL5.ConnectionManager)");
                    break;
            }
            _logger.Append(null, null, null, $"ICELauncher - {messageType}", loggedData, true);
            OnMessageReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Sends a bare FocusLauncher message with no payload.
        /// </summary>
        public void FocusLauncher() {
            _logger.Append(null, "ICEXL", "FocusLauncher()", null, null, true);
            _connector.SendMessage(
                new Message(
                    "FocusLauncher"
                    )
                );
        }

        /// <summary>
        /// Step takes no action while the status is Reauthenticating, so the status only changes
        /// through later connector events or messages.
        /// </summary>
        public void Authenticate() {
            Output.Status = Status.Reauthenticating;
            _logger.Append(null, "ICEXL", "Authenticate()", null, null, true);
            _connector.SendMessage(
                new Message(
                    "Authenticate"
                    )
                );
        }

        /// <summary>
        /// Determines whether ic launcher is installed specified environment.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns><c>true</c> if installed for given environment. <c>false</c> otherwise.</returns>
        public bool IsInstalled(EnvironmentName name) => _connector.IsICInstalled(name);

        /// <summary>
        /// Determines whether ICE.Launcher is running in any environment.
        /// </summary>
        /// <returns>The status.</returns>
        private bool IsRunning() {
            // Stays null if no environment reports a running launcher or if the loop throws.
            // Either case ends in LauncherNotFound.
            EnvironmentName? environment = null;
            try {
                // Environments are tried in the order Enum.GetValues returns, and the first
                // running one wins. A running but uninstalled launcher is still used, with a
                // warning.
                foreach (EnvironmentName environmentName in Enum.GetValues(typeof(EnvironmentName)).OfType<EnvironmentName>()) {
                    if (_connector.IsICRunning(environmentName)) {
                        if (!_connector.IsICInstalled(environmentName)) {
                            WarningLogger.Instance.Append($"{environmentName} ICE.Launcher is running but it has not been installed.");
                        }
                        environment = environmentName;
                        break;
                    } else {
                        DebugLogger.Instance.Append($"{environmentName} ICE.Launcher is not running.");
                    }
                }

            } catch (Exception exception) {
                // Falls back to the exception object itself when its Message is null.
                var message = string.Format("Unable to connect to ICE.Launcher. Reason: {0}", exception.Message ?? (object)exception);
                _logger.Append(null, null, null, "ICEXL", message, true);
                ErrorLogger.Instance.Append(message, exception);
            }

            if (environment != null) {
                Output.Environment = environment.Value;
                return true;
            } else {
                Output.Status = Status.LauncherNotFound;
                return false;
            }
        }

        /// <summary>
        /// Sends a fixed JSON request to recipient app "idp" without waiting for a response.
        /// Confirmation arrives later as a Subscribed event handled in
        /// ProcessMessageFromApplication.
        /// </summary>
        private void SubscribeToMarkets() {
            StringBuilder bulder = new StringBuilder();
            bulder.Append("{ \"recipientAppId\": \"idp\",");
            bulder.Append("\"waitForResponse\": false,");
            bulder.Append("\"message\": { \"event\" : \"SubscribeToMarkets\" }}");
            string messageData = bulder.ToString();

            _logger.Append(null, "ICEXL", messageData, null, null, true);
            _connector.SendMessage(
                new Message(
                    "SendMessageToApplication",
                    messageData
                    )
                );
        }
        #endregion Methods

        #region ConnectionManager Methods


        /// <summary>
        /// Does nothing before Initialize has run or while already Connected or Connecting. Step
        /// calls it repeatedly while disconnected.
        /// </summary>
        public override void Connect() {
            if (!IsInitialized) {
                return;
            }
            var status = Output.Status;
            if (status == Status.Connected
                || status == Status.Connecting) {
                return;
            }

            // IsRunning also stores the detected environment in Output, which is read just below,
            // or sets LauncherNotFound.
            if (IsRunning()) {
                Output.Status = Status.Connecting;
                var environment = Output.Environment.GetValueOrDefault();

                InformationLogger.Instance.Append("ConnectionManager has been connected to {0} ICE.Launcher.", environment);
                var version = CU.Core.VersionInfo.Instance.ToString();
                _logger.Append(null, "ICEXL", $"Connect({APP_KEY}, {version}, {environment})", null, null, true);

                _connector.Connect(
                    APP_KEY,
                    version,
                    environment
                );
            } else {
                // The status was read before IsRunning changed it, so the not-found line is logged
                // only on entry into LauncherNotFound and not on every retry.
                if (status != Status.LauncherNotFound) {
                    _logger.Append(null, null, null, "ICEXL", Descriptions.GetDescription(Status.LauncherNotFound), true);
                }
            }
        }


        /// <summary>
        /// Does nothing when already Disconnected. It clears the credentials and user.
        /// </summary>
        public override void Disconnect() {
            if (Output.Status != Status.Disconnected) {
                Output.Status = Status.Disconnecting;
                Output.Credentials = null;
                Output.User = null;
                // Backdating by one full timeout makes a subscription request due on the first
                // Step after the next successful connection. The checks in Step compare
                // differences, so they also hold when TickCount wraps around in unchecked
                // arithmetic.
                _lastMarketsSubscriptionRequestTimestamp = Environment.TickCount - Input.MarketsResubscriptionTimeout;
                _connector?.Disconnect();
                Output.Status = Status.Disconnected;
            }
        }

        /// <summary>
        /// Initializing makes Step call Connect once the reconnection timeout since the last
        /// attempt has elapsed.
        /// </summary>
        public override void WakeUp() {
            if (!IsDisposed) {
                Output.Status = Status.Initializing;
            }
        }

        /// <summary>
        /// Only the status changes here; the next Step disconnects through FallAsleep.
        /// </summary>
        public override void Sleep() {
            Output.Status = Status.Sleeping;
        }

        /// <summary>
        /// SleptIn is not handled in Step, so no reconnection happens until WakeUp sets
        /// Initializing again. IsSleeping covers both Sleeping and SleptIn.
        /// </summary>
        private void FallAsleep() {
            Disconnect();
            Output.Status = Status.SleptIn;
        }

        public override string GetStatus() {
            return Descriptions.GetDescription(Output.Status);
        }

        /// <summary>
        /// now is expected on the Environment.TickCount scale, in milliseconds, because the stored
        /// timestamps come from it.
        /// </summary>
        public override void Step(int now) {
            switch (Output.Status) {
                case Status.Initializing:
                case Status.Disconnected:
                case Status.LauncherNotFound:
                    // The attempt time is recorded whether or not Connect succeeds, so retries are
                    // spaced by ReconnectionTimeout.
                    if (_lastConnectionTimestamp + Input.ReconnectionTimeout - now <= 0) {
                        Connect();
                        _lastConnectionTimestamp = now;
                    }
                    break;
                case Status.Connected:
                    // A null timestamp means the subscription is confirmed, so no request is sent.
                    if (_lastMarketsSubscriptionRequestTimestamp != null
                        && (_lastMarketsSubscriptionRequestTimestamp + Input.MarketsResubscriptionTimeout - now <= 0)) {

                        SubscribeToMarkets();
                        _lastMarketsSubscriptionRequestTimestamp = now;
                    }
                    break;
                case Status.Sleeping:
                    FallAsleep();
                    break;
            }
        }

        #endregion ConnectionManager Methods

        #region Interface Integration

        public Input Input { get; }

        public Output Output { get; }

        /// <summary>
        /// Becomes true only after a successful Subscribed event, and false again on Disconnect or
        /// ChatShuttingDown.
        /// </summary>
        public bool IsSubscribedToMarkets => _lastMarketsSubscriptionRequestTimestamp == null;

        public override bool IsConnected => Output.Status == Status.Connected;

        public bool IsSleeping => Output.Status == Status.Sleeping || Output.Status == Status.SleptIn;

        /// <summary>
        /// Backed by the volatile flag that Initialize sets; Connect checks it first.
        /// </summary>
        protected override bool IsInitialized => _isInitialized;

        #endregion Interface Integration


        /// <summary>
        /// Detaches this instance's handlers from the shared connector so it stops receiving
        /// events, and disposes the traffic logger. The IsDisposed check makes a repeated call skip
        /// that work.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (!IsDisposed) {
                if (disposing) {
                    if (_connector != null) {
                        _connector.Connected -= OnSDKConnectorConnected;
                        _connector.MessageReceived -= OnMessageReceivedHandler;
                        _connector.Disconnected -= OnDisconnected;
                    }
                    _logger?.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
