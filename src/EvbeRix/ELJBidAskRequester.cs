/*
 * Runs the lookup of bid and ask prices for a symbol at a given time through a single shared
 * instance. Requests queue in myPendingRequests, and at most 25 are in flight at once. Symbols
 * with a CEP suffix are sent as tick chart requests; all others go as quotes-only time-and-sales
 * requests. Each data source is mapped to its request, and when its status changes,
 * OnStatusChanged reads the newest quotes, fills the request, caches it, calls back, releases the
 * source and starts the next queued one. Completed results are kept per symbol, sorted by time,
 * and an exact repeat is answered from the cache. A one-second timer forces requests older than 10
 * seconds into the failure path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmafkit.util;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using RenviRio;
using DalleZo.Utility;
using CommonUtility;
using com.dallezo.jmafkit.marketcenter;
using TimeSeriesField = com.dallezo.jmaf.charts.TimeSeriesField;
using TimeSeriesIterator = com.dallezo.jmaf.charts.TimeSeriesIterator;

namespace EvbeRix
{
    /// <summary>
    /// Helper singleton for retrieving quote information from ELJ
    /// </summary>
    public class ELJBidAskRequester : StatusListener
    {
        /// <summary>
        /// Two-way map between a data source and its request; entries are added together when a
        /// request is sent and removed together when it completes.
        /// </summary>
        private readonly Dictionary<StatusSource, BARequest> myRequests = new Dictionary<StatusSource, BARequest>();
        private readonly Dictionary<BARequest, StatusSource> mySourcesByRequest = new Dictionary<BARequest, StatusSource>();

        /// <summary>
        /// FIFO queue of requests waiting for one of the 25 slots.
        /// </summary>
        private readonly List<BARequest> myPendingRequests = new List<BARequest>();
        /// <summary>
        /// Requests currently in flight; its size is what the 25-request cap checks.
        /// </summary>
        private readonly HashSet<BARequest> myCurrentRequests = new HashSet<BARequest>();

        private static readonly RenviRio.Logger log = LoggerFactory.GetLogger(typeof (ELJBidAskRequester));

        /// <summary>
        /// Per-symbol list of finished requests, sorted by RequestTime and keyed
        /// case-insensitively. Failed lookups are cached too, with NaN values, so repeating one
        /// returns the cached NaN result without a new fetch.
        /// </summary>
        private Dictionary<string, List<BARequest>> myCache = new Dictionary<string, List<BARequest>>(StringComparer.OrdinalIgnoreCase);

        private const int MAX_CONCURRENT_REQUESTS = 25;

        private static ELJBidAskRequester ourInstance;

        private System.Timers.Timer myCheckerTimer;

        /// <summary>
        /// Created on first access; creating it also starts the stall-check timer.
        /// </summary>
        public static ELJBidAskRequester Instance
        {
            get
            {
                if (ourInstance == null)
                {
                    ourInstance = new ELJBidAskRequester();
                }
                return ourInstance;
            }
        }

        /// <summary>
        /// Must be set before the first request is sent, since both send paths call it directly.
        /// </summary>
        public McSession Session { get; set; }


        private ELJBidAskRequester()
        {
            myCheckerTimer = new System.Timers.Timer();
            myCheckerTimer.Interval = 1000;
            myCheckerTimer.AutoReset = true;
            myCheckerTimer.Elapsed += onCheckerTimer_Elapsed;
            myCheckerTimer.Start();
        }

        private void onCheckerTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer only posts the check, so the request tables are not walked from the
            // timer's own callback.
            MessageQueuePoster.Post(new Action(checkStalledRequests));
        }

        /// <summary>
        /// Starts (or enqueues, if there are >25 requests currently) a data request
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="forWhen">The time for which we want bid/ask</param>
        /// <param name="callback">Method to call on complete</param>
        public void RequestBidAsk(string symbol, DateTime forWhen, Action<BARequest> callback)
        {
            // Only an exact match on the target time counts; the index from Finder is checked both
            // for range and for equal RequestTime before the cached result is reused.
            if (myCache.ContainsKey(symbol))
            {
                List<BARequest> cached = CommonUtility.DictionaryUtility.SafeGet(myCache, symbol);
                if (cached != null)
                {
                    Finder f = new Finder(cached);
                    f.SetTarget(forWhen);
                    int idx = f.Find(0, cached.Count - 1);

                    if (idx >= 0 && idx < cached.Count && cached[idx].RequestTime == forWhen)
                    {
                        // Posted rather than invoked inline, so the caller's callback does not run
                        // inside RequestBidAsk.
                        MessageQueuePoster.Post(callback, cached[idx]);
                        return;
                    }
                }
            }

            // Repeat requests for the same symbol and time are not merged; each gets its own queue
            // entry and its own fetch.
            myPendingRequests.Add(new BARequest(symbol, forWhen, callback));
            postNextRequest();


        }

        /// <summary>
        /// Removes only the first matching queued request; one already sent is not cancelled and
        /// will still call back.
        /// </summary>
        public void CancelBidAsk(string symbol, DateTime forWhen)
        {
            for (int i = 0; i < myPendingRequests.Count; i++)
            {
                var req = myPendingRequests[i];
                if (req.Symbol == symbol && req.RequestTime == forWhen)
                {
                    myPendingRequests.RemoveAt(i);
                    break;
                }
            }
        }

        private void checkStalledRequests()
        {
            // Iterates over a copy because the failure path below removes entries from
            // myCurrentRequests.
            var currCopy = myCurrentRequests.ToList();
            foreach (var rq in currCopy)
            {
                // Over 10 seconds since sending, and the source is still registered. Faking a
                // change from status 1 to 2 runs the normal failure path: NaN values are cached,
                // the callback fires and the slot is freed.
                if ((DateTime.UtcNow - rq.TimeOfRequestSent).TotalSeconds > 10 && mySourcesByRequest.ContainsKey(rq))
                {
                    log.warn($"Request for {rq.Symbol} at {rq.RequestTime} timed out");
                    OnStatusChanged(mySourcesByRequest[rq], 1, 2);
                }
            }
        }

        public void ClearCache()
        {
            myCache.Clear();
        }

        private static HashSet<string> ourCEPSuffixes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static bool IsCEPSymbol(string symbol)
        {
            initCEPSuffixes();

            // No dash, or a dash at index 0, means no suffix. Otherwise the suffix includes the
            // dash, e.g. "ABC-X" gives "-X", to match the stored entries.
            int dashIdx = symbol.IndexOf('-');
            if (dashIdx <= 0)
            {
                return false;
            }

            string suffix = symbol.Substring(dashIdx);
            return ourCEPSuffixes.Contains(suffix);

        }

        private static void initCEPSuffixes()
        {
            // Filled once from the flex dictionary. If the CEP exchange isn't found the set stays
            // empty, and the lookup is retried on every call.
            if (ourCEPSuffixes.Count == 0)
            {
                FlexExchange flex = FlexDictionaryManager.Instance.GetExchange("CEP");
                if (flex != null)
                {
                    // Stored with a leading dash to match the substring taken in IsCEPSymbol.
                    ourCEPSuffixes.UnionWith(flex.Suffixes.Select(sfx => "-" + sfx));
                }
            }
        }

        private void sendRequest(BARequest rq)
        {
            // Stamped before sending so that checkStalledRequests can measure its age.
            rq.TimeOfRequestSent = DateTime.UtcNow;
            if (IsCEPSymbol(rq.Symbol))
            {
                sendTickRequest(rq);
            }
            else
            {
                sendTimeSalesRequest(rq);
            }
        }

        private void sendTimeSalesRequest(BARequest rq)
        {
            TimeSalesRequestData rqData = new TimeSalesRequestData(rq.Symbol);
            rqData.QuotesOnlyFilter = true;
            // A target in the future is sent as DateTime.MinValue, and the window below is then
            // measured back from the current time instead.
            rqData.TimeTo = rq.RequestTime > DateTime.UtcNow ? DateTime.MinValue : rq.RequestTime;
            int dayCount = 1;
            DateTime toTime = rqData.TimeTo == DateTime.MinValue ? DateTime.UtcNow : rqData.TimeTo;
            // Widens the window back over the weekend: Saturday reaches 2 days back and Sunday or
            // Monday 3. For example, a Monday 09:30 target gives TimeFrom of Friday 09:30, and a
            // Wednesday target 1 day.
            if (toTime.DayOfWeek == DayOfWeek.Saturday)
            {
                dayCount = 2;
            }
            else if (toTime.DayOfWeek == DayOfWeek.Sunday || toTime.DayOfWeek == DayOfWeek.Monday)
            {
                dayCount = 3;
            }

            rqData.TimeFrom = toTime - TimeSpan.FromDays(dayCount);
            rqData.NumberOfTicksPerRequest = 50;
            rqData.Dynamic = false;

            TimeSalesProvider prov = Session.GetTimeSalesFor(rqData);
            // Both maps are filled before the listener is attached, so a status change raised as
            // soon as it is attached can already find the request.
            myRequests[prov] = rq;
            mySourcesByRequest[rq] = prov;
            prov.AddStatusListener(this);
            rq.IsRequested = true;

        }

        private void sendTickRequest(BARequest rq)
        {
            // Tick-aggregated history up to the target time (or up to the latest data for a future
            // target). The three quote fields are added only when the series is the proxy type;
            // otherwise, if bid or ask fields are missing, OnStatusChanged fills NaN.
            ChartProperties cp = new SimpleChartProperties(Aggregation.TICK, 10, true, false, 0, "");
            HistoryTimeSeries ts = ((ChartFacetBase)Session).GetHistoryTimeSeriesFor(new RawSymbolName(rq.Symbol), cp, DateTime.MinValue,
                                                           rq.RequestTime > DateTime.UtcNow
                                                               ? DateTime.MinValue
                                                               : rq.RequestTime, 20);

            var cpproxy = ts as ChartPropertiesAwareHistoryTimeSeriesProxy;
            if (cpproxy != null)
            {
                foreach (string fldName in new[] { "Bid Price", "Ask Price", "Mid Price" })
                {
                    cpproxy.AddFieldRequest(fldName);
                }
            }

            myRequests[ts] = rq;
            mySourcesByRequest[rq] = ts;
            ts.AddStatusListener(this);
            rq.IsRequested = true;
        }

        #region Implementation of StatusListener

        public void OnConnectedToSource(StatusSource source, int sourceStatus)
        {

        }

        public void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
        {

        }

        private void postNextRequest()
        {
            // Fills free slots from the head of the queue. It runs after each new request and
            // after each completion, so queued work starts as slots open.
            while (myCurrentRequests.Count < MAX_CONCURRENT_REQUESTS && myPendingRequests.Count > 0)
            {
                var bar = myPendingRequests[0];
                myPendingRequests.RemoveAt(0);
                myCurrentRequests.Add(bar);
                sendRequest(bar);
            }
        }

        public void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
        {
            // Status 1 is skipped; any other status finishes the request, and 2 is treated as
            // failure, as is a source with no data.
            if (newStatus == 1)
            {
                return;
            }

            // The source is tried as a time-and-sales provider first, then as a time series; a
            // source in neither map is ignored.
            var tsp = source as TimeSalesProvider;
            var cts = source as TimeSeries;
            if (tsp != null && myRequests.ContainsKey(tsp))
            {
                var request = myRequests[tsp];
                if ((newStatus == 2 || tsp.Count == 0))
                {
                    request.SetValues(double.NaN, DateTime.MinValue, double.NaN, DateTime.MinValue, double.NaN, DateTime.MinValue);
                }
                else
                {
                    double bid = double.NaN;
                    double ask = double.NaN;
                    bool gotBid = false;
                    bool gotAsk = false;
                    DateTime tmBid = DateTime.MinValue;
                    DateTime tmAsk = DateTime.MinValue;


                    // Walks from the newest entry backwards, taking the first BID and the first
                    // ASK it meets and skipping trades, and stops once both are found.
                    // Time-and-sales gives no mid, so mid stays NaN here.
                    for (int i = tsp.Count - 1; i >= 0; i--)
                    {

                        if (gotBid & gotAsk)
                        {
                            break;
                        }

                        var ts = tsp.GetTimeSalesData(i);
                        if (ts.LongType != "TRADE")
                        {
                            if (ts.LongType == "BID")
                            {
                                if (!gotBid)
                                {
                                    bid = ts.Price;
                                    tmBid = ts.DateTime;
                                    gotBid = true;
                                }
                            }
                            else if (ts.LongType == "ASK")
                            {
                                if (!gotAsk)
                                {
                                    ask = ts.Price;
                                    tmAsk = ts.DateTime;
                                    gotAsk = true;
                                }
                            }
                        }
                    }
                    request.SetValues(bid, tmBid, ask, tmAsk, double.NaN, DateTime.MinValue);
                }

                // The request is cached and dropped from myCurrentRequests before the callback, so
                // its slot is already free. The source is unhooked and disposed only after the
                // callback returns, then the next queued request is sent.
                cacheData(request);
                myCurrentRequests.Remove(request);
                request.Callback.Invoke(request);
                myRequests.Remove(tsp);
                mySourcesByRequest.Remove(request);
                tsp.RemoveStatusListener(this);
                tsp.Dispose();

                postNextRequest();
            }
            else if (cts != null && myRequests.ContainsKey(cts))
            {
                var request = myRequests[cts];
                if ((newStatus == 2 || cts.BarCount == 0))
                {
                    request.SetValues(double.NaN, DateTime.MinValue, double.NaN, DateTime.MinValue, double.NaN, DateTime.MinValue);
                }
                else
                {
                    double bid = double.NaN;
                    double ask = double.NaN;
                    double mid = double.NaN;
                    bool gotBid = false;
                    bool gotAsk = false;
                    bool gotMid = false;
                    DateTime tmBid = DateTime.MinValue;
                    DateTime tmAsk = DateTime.MinValue;
                    DateTime tmMid = DateTime.MinValue;

                    TimeSeriesIterator it = cts.LastBarIterator;
                    // Fields are looked up by display name; these must match the names requested
                    // in sendTickRequest.
                    TimeSeriesField bidFld = cts.TimeSeriesFields.Where(fld => fld.Name == "Bid Price").FirstOrDefault();
                    TimeSeriesField askFld = cts.TimeSeriesFields.Where(fld => fld.Name == "Ask Price").FirstOrDefault();
                    TimeSeriesField midFld = cts.TimeSeriesFields.Where(fld => fld.Name == "Mid Price").FirstOrDefault();


                    // Without both bid and ask fields the values are NaN and the loop below does
                    // not run, so the later SetValues writes the same NaN and MinValue values
                    // again.
                    if (bidFld == null || askFld == null)
                    {
                        request.SetValues(double.NaN, DateTime.MinValue, double.NaN, DateTime.MinValue, double.NaN, DateTime.MinValue);
                    }

                    // Walks back from the last bar and stops once bid and ask are both found. Mid
                    // is taken only from bars read before then, so it can stay NaN even when older
                    // bars carry it.
                    while (bidFld != null && askFld != null && !it.AtHead)
                    {
                        if ((gotBid & gotAsk))
                        {
                            break;
                        }

                        double newbid = it.ReadDoubleField(bidFld);
                        double newask = it.ReadDoubleField(askFld);
                        // A series without a mid field yields NaN, leaving mid unset.
                        double newmid = midFld != null ? it.ReadDoubleField(midFld) : double.NaN;

                        if (!double.IsNaN(newbid) && !gotBid)
                        {
                            bid = newbid;
                            tmBid = it.GetTime();
                            gotBid = true;

                        }
                        if (!double.IsNaN(newask) && !gotAsk)
                        {
                            ask = newask;
                            tmAsk = it.GetTime();
                            gotAsk = true;
                        }
                        if (!double.IsNaN(newmid) && !gotMid)
                        {
                            mid = newmid;
                            tmMid = it.GetTime();
                            gotMid = true;
                        }

                        it.Decrement();
                    }


                    request.SetValues(bid, tmBid, ask, tmAsk, mid, tmMid);
                }

                cacheData(request);
                myCurrentRequests.Remove(request);
                request.Callback.Invoke(request);
                myRequests.Remove(cts);
                mySourcesByRequest.Remove(request);
                cts.RemoveStatusListener(this);
                cts.Dispose();

                postNextRequest();
            }
        }
        #endregion

        /// <summary>
        /// Inserts the request right after the index Finder returns. With an empty list the search
        /// range is 0 to -1 and the request becomes the first entry.
        /// </summary>
        private void cacheData(BARequest rq)
        {
            List<BARequest> list;
            if (myCache.ContainsKey(rq.Symbol))
            {
                list = myCache[rq.Symbol];
            }
            else
            {
                list = new List<BARequest>();
                myCache[rq.Symbol] = list;

            }

            Finder f = new Finder(list);
            f.SetTarget(rq.RequestTime);
            int idx = f.Find(0, list.Count - 1);
            list.Insert(idx + 1, rq);
        }
    }

    /// <summary>
    /// Compares each cached request's RequestTime with a target time, for the base class's search
    /// over the per-symbol cache lists.
    /// </summary>
    internal class Finder : FindSmallerOrEqual
    {
        private DateTime myTarget;
        private List<BARequest> myBars;
        public Finder(List<BARequest> bars)
        {
            myBars = bars;
        }

        protected override ComparisonResult CompareElementAt(int pos)
        {
            DateTime tm = myBars[pos].RequestTime;
            if (tm < myTarget)
            {
                return ComparisonResult.SmallerThanTarget;
            }

            if (tm > myTarget)
            {
                return ComparisonResult.GreaterThanTarget;
            }
            return ComparisonResult.EqualToTarget;
        }

        public void SetTarget(DateTime target)
        {
            myTarget = target;
        }
    }
}
