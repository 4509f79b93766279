/*
 * Serves data-API field values to callers by batching requests over one IDAPIConnection, which the
 * constructor creates and connects. Single-field requests are queued per identifier. A repeating
 * one-second timer flushes them into combined requests of at most 500 identifiers and then points
 * each waiting proxy at the request that was sent. Resolver lookups are gathered into one
 * aggregate request, sent after one second or at 300 identifiers, and resolved symbol data is
 * cached case-insensitively for the lookup methods. Timer callbacks hand the sending work to
 * MessageQueuePoster, and connection status changes start or stop a 100 ms timer before being
 * raised again to listeners.
 */
using CommonUtility;
using DORLABEX.Base.Enums;
using DORLABEX.IDAPI.Interfaces;
using RenviRio;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;
using System.Linq;
using DradaVo.UsageTracking;
using DradaVo.UsageTracking.Data;

namespace DORLABEX.IDAPI.Data
{
    public class IDAPIDataSource : IIDAPIDataSource
    {
        
        /// <summary>
        /// Runs once, before the type is first used, and writes AppPropsVersion to the trace
        /// listeners.
        /// </summary>
        static IDAPIDataSource()
        {
            System.Diagnostics.Trace.WriteLine(ZephyrLoginHandler.AppPropsVersion);
        }

        /// <summary>
        /// Subscribes to status changes before calling Connect so the first transition reaches
        /// onConnection_ConnectionStatusChanged; the live-request timer starts whether or not the
        /// connection succeeds.
        /// </summary>
        public IDAPIDataSource(string address, string fieldCatalogAddress, string ssoToken)
        {
            myConnection = new IDAPIConnection(address, fieldCatalogAddress, ssoToken);
            myConnection.ConnectionStatusChanged += onConnection_ConnectionStatusChanged;
            myConnection.Connect();
            startLiveRequestsTimer();
        }

        /// <summary>
        /// Returns a proxy at once and only queues the identifier/field pair; onLRTimer_Elapsed
        /// later builds the real request and attaches it through SetUnderlyingRequest. Repeated
        /// calls for one identifier add to the same list, so two fields for one identifier count as
        /// a single identifier toward the 500 limit.
        /// </summary>
        public IIDAPIRequest GetDataForSingle(string identifier, IIDAPIField field)
        {
            IDAPISingleFieldRequestProxy proxy = new IDAPISingleFieldRequestProxy(identifier, field);

            // Locks the current pending dictionary, which onLRTimer_Elapsed also locks while
            // replacing it.
            lock (myPendingRequests)
            {
                List<(IIDAPIField, IDAPISingleFieldRequestProxy)> fieldList = myPendingRequests.ContainsKey(identifier) ? myPendingRequests[identifier] : null;
                if (fieldList == null)
                {
                    fieldList = new List<(IIDAPIField, IDAPISingleFieldRequestProxy)>();
                    myPendingRequests[identifier] = fieldList;
                }

                fieldList.Add((field, proxy));
                // Each addition restarts the one-second quiet period that onLRTimer_Elapsed waits
                // for before flushing.
                myLastFieldAddedTime = DateTime.UtcNow;
                return proxy;
            }
        }

        /// <summary>
        /// One-shot timer: AutoReset is false, so it fires once, one second after a new aggregate
        /// batch is opened; any earlier timer is closed first.
        /// </summary>
        private void startResolverTimer()
        {
            stopResolverTimer();
            myResolverTimer = new Timer(1000);
            myResolverTimer.Elapsed += onResolverTimer_Elapsed;
            myResolverTimer.AutoReset = false;
            myResolverTimer.Enabled = true;
        }

        private void onResolverTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            stopResolverTimer();
            // Elapsed runs on a thread-pool thread, so the send is posted to MessageQueuePoster
            // instead of running here.
            MessageQueuePoster.Post(new Action(sendResolverRequest));
        }

        private void stopResolverTimer()
        {
            if (myResolverTimer != null)
            {
                myResolverTimer.Stop();
                myResolverTimer.Close();
                myResolverTimer = null;
            }
        }

        private void sendResolverRequest()
        {
            // Nothing to send when GetResolverDataFor already sent the batch on reaching 300
            // identifiers.
            if (myAggregateResolver == null)
                return;

            myAggregateResolver.SendRequest(myConnection);
            // After sending, DecrementRefCount is called once and the batch is dropped, so the
            // next GetResolverDataFor opens a new one.
            myAggregateResolver.DecrementRefCount();
            myAggregateResolver = null;
        }

        /// <summary>
        /// The first call creates an aggregate with this identifier and these fields and starts the
        /// one-second timer; later calls only add identifiers, so their fields argument is not
        /// used. Each returned batch gets IncrementRefCount, except when the 300th identifier
        /// triggers an immediate send; that batch is returned without it and detached so the timer
        /// cannot send it again.
        /// </summary>
        public IIDAPIRequest GetResolverDataFor(string identifier, IEnumerable<IIDAPIField> fields)
        {
            if (myAggregateResolver == null)
            {
                myAggregateResolver = new IDAPIAggregateResolver(identifier, fields);
                startResolverTimer();
            }
            else
            {
                myAggregateResolver.AddIdentifier(identifier);

                // Example: with 299 identifiers held, the next call makes 300, stops the timer and
                // sends at once.
                if (myAggregateResolver.Identifiers.Count >= 300)
                {
                    //IDAPILimitation: Only 300 identifiers allowed in one request
                    stopResolverTimer();
                    myAggregateResolver.SendRequest(myConnection);
                    IDAPIAggregateResolver result = myAggregateResolver;
                    myAggregateResolver = null;
                    return result;
                }
            }

            myAggregateResolver.IncrementRefCount();
            return myAggregateResolver;
        }

        /// <summary>
        /// Creates the request directly, without queuing, and passes this data source to it;
        /// postLRRequest uses this same path for its batches.
        /// </summary>
        public IIDAPIRequest GetDataFor(IEnumerable<string> identifiers, IEnumerable<IIDAPIField> fields, bool preventCounting = false)
        {
            return new IDAPIRequest(myConnection, identifiers, fields, preventCounting, this);
        }

        public IIDAPIHistoricRequest GetHistoricDataFor(IEnumerable<string> identifiers, IEnumerable<IIDAPIField> fields, DateTime startDate, DateTime endDate,
            EHistoricDataRequestType rqType)
        {
            // Usage statistics
            try
            {
                // Symbols that are already resolved are logged as identifier::asset type code, and
                // unresolved ones as given. The query only runs at ToList inside the try, so a
                // failure there is swallowed too.
                var idsToLog = identifiers.Select(id => IsIDAPISymbolResolved(id) ?
                                                                id + "::" + GetResolverDataFor(id).AssetTypeCode.ToString() :
                                                                id);
                DataCollector.Instance.AddLogEntry(new WeldeFenTrackingEntry(symbols: idsToLog.ToList(), method: "GetPRDHistoricData", isSnapshot: true,
                                                aggregation: null, startTime: null, endTime: null, nBars: null, timeAndSalesValueFilter: null, futuresOptionsChainRoot: null, futuresChainLiveOnly: null, optionsChainType: null));
            }
            catch (Exception) { } // Don't fail to get data if logging fails.

            return new IDAPIHistoricRequest(myConnection, identifiers, fields, startDate, endDate, rqType);
        }

        /// <summary>
        /// Logs the curve names for usage statistics, then builds one request whose field list is
        /// the distinct union of every curve's fields; a null dictionary passes null fields.
        /// </summary>
        public IIDAPIBondCurveRequest GetCurvesDataFor(IEnumerable<string> curves, IDictionary<string, IEnumerable<IIDAPIField>> curvesAndFields, DateTime startDate, DateTime endDate, ECurveDataRequestType rqType)
        {
            // Usage statistics
            try
            {
                DataCollector.Instance.AddLogEntry(new WeldeFenTrackingEntry(symbols: curves.ToList(),
                method: "GetPRDCurvesData", isSnapshot: true, aggregation: null, startTime: null, endTime: null,
                nBars: null, timeAndSalesValueFilter: null, futuresOptionsChainRoot: null, futuresChainLiveOnly: null, optionsChainType: null));
            }
            catch (Exception) { } // Don't fail to get data if logging fails.

            // The fields of all curves are passed on, so each curve gets the fields asked for it.
            return new IDAPIBondCurveRequest(myConnection, curves, curvesAndFields?.Values.SelectMany(f => f).Distinct(), startDate, endDate, rqType);
        }

        /// <summary>
        /// Unknown identifier types and CUSIPs are excluded; every other type the calculator
        /// reports counts as a candidate.
        /// </summary>
        public bool IsIDAPICandidate(string identifier)
        {
            EIdentifierType type = IDAPIIdentifierTypeCalculator.CheckIdentifierType(identifier);
            return type != EIdentifierType.Unknown && type != EIdentifierType.CUSIP;
        }

        /// <summary>
        /// Caches one resolver per symbol; myResolvers ignores case, so "abc" and "ABC" get the
        /// same instance.
        /// </summary>
        public IIDAPIResolver GetIDAPIResolver(string symbol)
        {
            if (myResolvers.ContainsKey(symbol))
                return myResolvers[symbol];

            IDAPIResolver result = new IDAPIResolver(this, symbol);
            myResolvers.Add(symbol, result);
            return result;
        }

        public bool IsIDAPISymbolResolved(string symbol)
        {
            return myResolvedSymbols.ContainsKey(symbol);
        }

        /// <summary>
        /// Returns null for symbols that SymbolResolved has not stored yet; the lookup ignores
        /// case, as in the other symbol queries.
        /// </summary>
        public IIDAPIResolverData GetResolverDataFor(string symbol)
        {
            if (!myResolvedSymbols.ContainsKey(symbol))
                return null;

            return myResolvedSymbols[symbol];
        }

        /// <summary>
        /// Null means not resolved yet, as distinct from false, which means resolved but not a
        /// data-API symbol.
        /// </summary>
        public bool? IsIDAPISymbol(string symbol)
        {
            if (myResolvedSymbols.ContainsKey(symbol))
                return myResolvedSymbols[symbol].IsIDAPISymbol;

            return null;
        }

        /// <summary>
        /// True only when the symbol is resolved, is a data-API symbol and has time-series fields;
        /// null when it is not resolved.
        /// </summary>
        public bool? HasTimeSeriesFields(string symbol)
        {
            if (myResolvedSymbols.ContainsKey(symbol))
                return myResolvedSymbols[symbol].IsIDAPISymbol && myResolvedSymbols[symbol].HasTimeSeriesFields;

            return null;
        }

        /// <summary>
        /// Stores or replaces a symbol's data, which the resolver query methods then read from
        /// myResolvedSymbols.
        /// </summary>
        internal void SymbolResolved(string symbol, IDAPIResolverData data)
        {
            myResolvedSymbols[symbol] = data;
        }

        /// <summary>
        /// Repeating one-second timer that drives onLRTimer_Elapsed until Dispose stops it.
        /// </summary>
        private void startLiveRequestsTimer()
        {
            myLRTimer = new Timer();
            myLRTimer.Interval = 1000;
            myLRTimer.AutoReset = true;
            myLRTimer.Elapsed += onLRTimer_Elapsed;
            myLRTimer.Start();
        }

        private void stopLiveRequestsTimer()
        {
            if (myLRTimer != null)
            {
                myLRTimer.Stop();
                myLRTimer.Dispose();
                myLRTimer = null;
            }
        }

        private void onLRTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // MaxValue means GetDataForSingle has never queued anything; otherwise the subtraction
            // below would give a negative span and never pass the wait check.
            if (myLastFieldAddedTime == DateTime.MaxValue)
                return;

            if (myPendingRequests.Count == 0)
                return;

            // Waits for one second without new additions, unless 500 or more identifiers are
            // already pending. Example: 20 identifiers with the last added 0.4 s ago wait; 600
            // pending flush now.
            if (DateTime.UtcNow - myLastFieldAddedTime < TimeSpan.FromSeconds(1) && myPendingRequests.Count < 500)    // IDAPILimitation: The Data API will fail a request containing more than 500 unique identifiers
                return;

            Dictionary<string, List<(IIDAPIField, IDAPISingleFieldRequestProxy)>> currentRequests;
            lock (myPendingRequests)
            {
                // Swaps in a fresh dictionary under the lock so that new GetDataForSingle calls go
                // into the next batch while this one is sent.
                currentRequests = myPendingRequests;
                myPendingRequests = new Dictionary<string, List<(IIDAPIField, IDAPISingleFieldRequestProxy)>>();
            }

            // Groups the entries by position into runs of 500 identifiers, each posted as its own
            // request; 1200 pending identifiers give chunks of 500, 500 and 200.
            foreach (var chunk in currentRequests.Select((kv, i) => new { kv, i }).GroupBy(x => x.i / 500, x => x.kv))
                MessageQueuePoster.Post(new Action<Dictionary<string, List<(IIDAPIField, IDAPISingleFieldRequestProxy)>>>(postLRRequest), chunk.ToDictionary(kv => kv.Key, kv => kv.Value));
        }

        /// <summary>
        /// Builds one request for all identifiers in the chunk with the union of every field asked
        /// for any of them, so each identifier is requested with every field in the chunk.
        /// </summary>
        private void postLRRequest(Dictionary<string, List<(IIDAPIField, IDAPISingleFieldRequestProxy)>> rqToPost)
        {
            // Actually send the request
            List<string> identifiers = new List<string>(rqToPost.Keys);

            HashSet<IIDAPIField> allFields = new HashSet<IIDAPIField>();
            foreach (string id in rqToPost.Keys)
            {
                foreach ((IIDAPIField, IDAPISingleFieldRequestProxy) fieldProxyPair in rqToPost[id])
                {
                    allFields.Add(fieldProxyPair.Item1);
                }
            }

            // The request is created and sent here, before any proxy is told about it.
            IDAPIRequest request = GetDataFor(identifiers, allFields, false) as IDAPIRequest;

            // Now that the request has been sent,
            // inform the proxies that they actually have something to wait for
            foreach (string id in rqToPost.Keys)
            {
                foreach ((IIDAPIField, IDAPISingleFieldRequestProxy) fieldProxyPair in rqToPost[id])
                {
                    // Every proxy in the chunk shares this same underlying request.
                    fieldProxyPair.Item2.SetUnderlyingRequest(request);
                }
            }
        }

        /// <summary>
        /// Handlers are forwarded to the connection; after Dispose clears it, add and remove do
        /// nothing.
        /// </summary>
        public event Action AccountingInfoChanged
        {
            add
            {
                if (myConnection != null)
                    myConnection.AccountingInfoChanged += value;
            }

            remove
            {
                if (myConnection != null)
                    myConnection.AccountingInfoChanged -= value;
            }
        }

        /// <summary>
        /// infoType 1 and 2 return the used count and the cap as text, 3 and 4 return a red or
        /// yellow threshold warning or null, and any other value returns the connection's
        /// description.
        /// </summary>
        public string GetAccountingInfo(int infoType)
        {
            switch (infoType)
            {
                case 1:
                    return myConnection.UsedInstruments.ToString();

                case 2:
                    return myConnection.Cap.ToString();

                case 3:
                {
                    // No warning if either count is int.MinValue; otherwise the ratio is computed
                    // as a double. Example: 950 used of a 1000 cap with a red threshold of 0.9
                    // gives 0.95, which is over 90%.
                    string warning = myConnection.UsedInstruments != int.MinValue &&
                    myConnection.Cap != int.MinValue &&
                    myConnection.UsedInstruments / (double)myConnection.Cap > myConnection.WarningThresholdRed
                        ? $"Warning, you have used over {myConnection.WarningThresholdRed * 100}% of your allowance cap"
                        : null;

                    // Only replaces a warning already produced: at or past the cap, such as 1000
                    // of 1000, the text reports 100%.
                    if (warning != null && myConnection.UsedInstruments >= myConnection.Cap)
                        warning = "Warning, you have used 100% of your allowance cap";

                    return warning;
                }

                case 4:
                {
                    if (myConnection.UsedInstruments != int.MinValue &&
                    myConnection.Cap != int.MinValue &&
                    myConnection.UsedInstruments / (double)myConnection.Cap > myConnection.WarningThresholdYellow)
                        return $"Warning, you have used over {myConnection.WarningThresholdYellow * 100}% of your allowance cap";
                    return null;
                }
                default:
                    return myConnection.AccountingDescription;
            }
        }

        /// <summary>
        /// Stops the live-request timer and disconnects; myConnection is then null, so
        /// ConnectionStatus reports NotConnected.
        /// </summary>
        public void Dispose()
        {
            stopLiveRequestsTimer();
            if (myConnection != null)
            {
                myConnection.Disconnect();
                myConnection = null;
            }
        }

        public IIDAPIField GetFieldForName(string fieldName)
        {
            // Surrounding whitespace is trimmed before the lookup; a null name throws from Trim.
            return IDAPIFields.GetFieldByName(fieldName.Trim());
        }

        public IIDAPIField GetBondCurvesFieldForName(string fieldName)
        {
            return IDAPIHistoryFields.GetBondCurvesFieldByName(fieldName.Trim());
        }

        /// <summary>
        /// Any status other than Connected stops the 100 ms timer. The event then passes this data
        /// source and the status read back from the connection, not the status argument.
        /// </summary>
        private void onConnection_ConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            if (status == EConnectionStatus.Connected)
            {
                startTimedActionsTimer();
            }
            else
            {
                stopTimedActionsTimer();
            }

            ConnectionStatusChanged?.Invoke(this, ConnectionStatus);
        }

        private void startTimedActionsTimer()
        {
            // Guard so that repeated Connected notifications do not create a second timer.
            if (myTimedActionsTimer == null)
            {
                myTimedActionsTimer = new Timer();
                myTimedActionsTimer.Interval = 100;
                myTimedActionsTimer.Elapsed += onTimedActionsTimer_Elapsed;
                myTimedActionsTimer.Start();
            }
        }

        private void stopTimedActionsTimer()
        {
            if (myTimedActionsTimer != null)
            {
                myTimedActionsTimer.Stop();
                myTimedActionsTimer.Dispose();
                myTimedActionsTimer = null;
            }
        }

        private void onTimedActionsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// Connects only when the connection holds a non-empty SSO token; otherwise the call does
        /// nothing.
        /// </summary>
        public void Connect()
        {
            if (!string.IsNullOrEmpty(myConnection.SSOToken))
            {
                myConnection.Connect();
            }
        }

        public void Disconnect()
        {
            myConnection.Disconnect();
        }

        public event ConnectionStatusChangedEvent ConnectionStatusChanged;

        /// <summary>
        /// After Dispose the status reads NotConnected and the status string reads "NULL".
        /// </summary>
        public EConnectionStatus ConnectionStatus => myConnection != null ? ((IConnectionStatus)myConnection).ConnectionStatus : EConnectionStatus.NotConnected;

        public string ConnectionStatusString => myConnection != null ? ((IConnectionStatus)myConnection).ConnectionStatusString : "NULL";

        public string ConnectionStatusDescription => "DA: " + ((IConnectionStatus)myConnection).ConnectionStatusDescription;

        public IIDAPIField[] AllFields => IDAPIFields.AllFields;

        public IIDAPIField[] AllBondCurvesFields => IDAPIHistoryFields.BondCurvesFields;

        public string[] TreePaths => IDAPIFields.PathsOrder;

        internal static RenviRio.Logger logger = LoggerFactory.GetLogger(typeof(IDAPIDataSource));

        /// <summary>
        /// Queued single-field requests keyed by identifier; onLRTimer_Elapsed replaces the whole
        /// dictionary each time it flushes.
        /// </summary>
        private Dictionary<string, List<(IIDAPIField, IDAPISingleFieldRequestProxy)>> myPendingRequests = new Dictionary<string, List<(IIDAPIField, IDAPISingleFieldRequestProxy)>>();
        private Dictionary<string, IDAPIResolver> myResolvers = new Dictionary<string, IDAPIResolver>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, IDAPIResolverData> myResolvedSymbols = new Dictionary<string, IDAPIResolverData>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The resolver batch that is currently collecting identifiers, or null when none is open.
        /// </summary>
        private IDAPIAggregateResolver myAggregateResolver;

        private Timer myResolverTimer;
        private Timer myLRTimer;
        private Timer myTimedActionsTimer;
        private IDAPIConnection myConnection;
        /// <summary>
        /// Time of the most recent GetDataForSingle call; MaxValue until the first call.
        /// </summary>
        private DateTime myLastFieldAddedTime = DateTime.MaxValue;
    }
}
