/*
 * Builds a bid/ask series that lines up with an intraday parent price series, filling each of the
 * parent's recent bars with the latest bid and ask quotes found in time-and-sales data.
 * ELJBidAskTimeSeries watches the parent's status and, once the parent has status 0, intraday
 * aggregation and at least one bar, creates a TimeSalesRequester. The requester builds one BABar
 * per parent bar and sends quote-only requests: a batch at first, then one more each time a reply
 * finishes. The requester's status is passed on as this series' status. Readers walk the shared
 * bar list through ELJBidAskTimeSeriesIterator, which returns rounded bid and ask values, while
 * BAIntradayTimeIterator steps through fixed-minute slots of weekly canonical sessions.
 */
using System;
using System.Collections.Generic;
using CommonUtility;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter;
using com.dallezo.jmaf.timesales;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using LanriLia.CommonUtils;
using DalleZo.Utility;
using TimeSeries = DalleZo.Avalanche.TimeSeriesSuite.TimeSeries;
using TimeSeriesField = DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField;
using Aggregation = DalleZo.Avalanche.TimeSeriesSuite.Aggregation;
using StandardFields = DalleZo.Avalanche.TimeSeriesSuite.StandardFields;

namespace EvbeRix
{
    /// <summary>
    /// Acts as a ref-counted status source for its own consumers and as a status listener and
    /// observer of the parent's inner series; status starts as Downloading until the requester
    /// reports otherwise or Connect settles it.
    /// </summary>
    public class ELJBidAskTimeSeries : RefCountedStatusSource, ELJTimeSeries, StatusListener, TimeSeriesObserver
    {
        /// <summary>
        /// True only while dispose runs, so a disconnect callback that arrives during teardown does
        /// not push a Disconnected status.
        /// </summary>
        private    bool                     myAmIDisposing;
        private    ELJKit                   myKit;
        private    McSession                mySession;
        private    string                   mySymbolName;
        private    ELJPlainTimeSeries       myParentTimeSeries;
        /// <summary>
        /// Inner series of the parent wrapper; its status and bar count decide when Connect runs,
        /// and this object is registered on it as observer and listener.
        /// </summary>
        private    com.dallezo.jmaf.charts.TimeSeries myParentSeries;
        /// <summary>
        /// Set in the constructor to 60 days before the current UTC time; only exposed through
        /// RequestedStartTime.
        /// </summary>
        private    DateTime                 myRequestedStartTime;
        private    DateTime                 myRequestedEndTime;
        private    int                      myRequestedNBars;
        /// <summary>
        /// Its Aggregation decides whether any quotes are requested at all and gives the bar length
        /// in minutes.
        /// </summary>
        private    TimeSeriesProperties     myTimeSeriesProperties;
        /// <summary>
        /// Stays null until Connect sees an intraday parent with bars; every data accessor falls
        /// back to empty or MinValue results while it is null.
        /// </summary>
        private    TimeSalesRequester       myRequester;
        private ActiveRecord myRecord;
        /// <summary>
        /// Default of 10000 keeps four decimals; replaced by the parent's multiplier whenever
        /// InitialSetStatus sees parent status 0.
        /// </summary>
        private int myRoundingMultiplier = 10000;

        private string myKey = "";

        /// <summary>
        /// Weekly bars are fixed to end on Friday.
        /// </summary>
        public System.DayOfWeek WeeklyBarDay => System.DayOfWeek.Friday;

        /// <summary>
        /// Copies the settings, registers on the parent's inner series and connects at once if that
        /// series already has status 0; otherwise Connect waits for the 1 to 0 transition in
        /// OnStatusChanged.
        /// </summary>
        public ELJBidAskTimeSeries(ELJKit kit, McSession session, ELJPlainTimeSeries parentSeries, SymbolName s, 
            TimeSeriesProperties tsp, DateTime startTime, DateTime endTime, int nBars) : 
            base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            myKit                = kit;
            mySession            = session;
            myParentTimeSeries   = parentSeries;
            myParentSeries       = parentSeries.InnerSeries;
            mySymbolName         = parentSeries.SymbolName.Decoded;
            myTimeSeriesProperties = tsp;
            // Starting from MinValue means the check below always fires, so the start time ends up
            // 60 days before now.
            myRequestedStartTime = DateTime.MinValue;
            myRequestedEndTime   = endTime;
            myRequestedNBars     = nBars;

            if (myRequestedStartTime < (DateTime.UtcNow - TimeSpan.FromDays(60)))
            {
                myRequestedStartTime = DateTime.UtcNow - TimeSpan.FromDays(60);
            }

            // Registering before the status check lets a status change that happens right after
            // the check still reach OnStatusChanged.
            myParentSeries.AddObserver(this);
            myParentSeries.AddStatusListener(this);

            if (myParentSeries.Status == 0)
            {
                Connect();
            }
        }

        /// <summary>
        /// Refreshes the rounding multiplier on every call, then does nothing more once a requester
        /// exists, so repeated calls create at most one requester.
        /// </summary>
        private void Connect()
        {
            InitialSetStatus();

            if (myRequester != null)
                return;

            // Non-intraday series and empty parents go straight to OK with no requester, so
            // readers see an empty series.
            if (myTimeSeriesProperties.Aggregation.AggregationType != AggregationType.Intraday)
            {
                SetStatusAsync(StatusCode.Ok, new SimpleStatusDescription("OK"));
                return;
            }

            if (myParentSeries.BarCount == 0)
            {
                SetStatusAsync(StatusCode.Ok, new SimpleStatusDescription("OK"));
                return;
            }

            myRecord = mySession.GetActiveRecordFor(new RawSymbolName(mySymbolName));
            // The requester's constructor builds its bar list and sends the first requests right
            // away.
            myRequester = new TimeSalesRequester(mySession, 
                                                 myParentTimeSeries, 
                                                 mySymbolName, 
                                                 myTimeSeriesProperties.Aggregation.IntradayMinutes);
            // Subscribing after construction means this series stays at Downloading until the
            // requester's first status change.
            myRequester.StatusChangedEvent += onRequester_StatusChangedEvent;
        }

        /// <summary>
        /// Mirrors the requester's status code and description onto this series.
        /// </summary>
        private void onRequester_StatusChangedEvent(DalleZo.Avalanche.StatusSource source)
        {
            SetStatusAsync(source.StatusCode, source.StatusDescription);
        }

        #region Utility methods

        /// <summary>
        /// Copies the multiplier only when the parent series has status 0; in any other case the
        /// previous value is kept.
        /// </summary>
        private void InitialSetStatus()
        {
            if (myParentSeries == null)
                return;

            if (myParentSeries.Status == 0)
            {
                myRoundingMultiplier = myParentTimeSeries.RoundingMultiplier;
            }
        }

        #endregion

        #region HistoryTimeSeries interface       

        public DateTime RequestedStartTime => myRequestedStartTime;

        public DateTime RequestedEndTime => myRequestedEndTime;

        public int RequestedNBars => myRequestedNBars;

        internal int RoundingMultiplier => myRoundingMultiplier;

        #endregion

        public string Key
        {
            get
            {
                return myKey;
            }
            set
            {
                myKey = value;
            }
        }

        /// <summary>
        /// Releases this series' reference on the requester, disposes the active record and
        /// detaches from the parent, in that order.
        /// </summary>
        protected override void dispose()
        {
            myAmIDisposing = true;
            if (myRequester != null)
            {
                ((RefCounted)myRequester).DecrementRefCount();
                myRequester = null;
            }

            if (myRecord != null)
            {
                myRecord.Dispose();
                myRecord = null;
            }

            if (myParentSeries != null)
            {
                myParentSeries.RemoveObserver(this);
                myParentSeries.RemoveStatusListener(this);
            }
            myAmIDisposing = false;
        }
       
        #region TimeSeries interface

        public event BarsInRangeChanged BarsInRangeChanged;

        public bool Expired => false;

        public event FieldsChanged FieldsChanged;

        /// <summary>
        /// With a requester, reports its first and last bar start times and bar count with the flag
        /// false; without one, reports MinValue times, the flag true and zero bars.
        /// </summary>
        public TimeSeriesDataInfo GetDataInfo()
        {
            if (myRequester != null)
                return new TimeSeriesDataInfo(
                    myRequester.FirstTime, myRequester.LastTime, false, myRequester.Bars.Count);
            return new TimeSeriesDataInfo(DateTime.MinValue, DateTime.MinValue, true, 0);
        }

        /// <summary>
        /// The iterator takes the requester's current list at creation, so later quote replies show
        /// up through it.
        /// </summary>
        public DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            return new ELJBidAskTimeSeriesIterator(this, d);
        }

        public DateTime FirstTime 
        {
            get
            {
                if (myRequester != null)
                    return myRequester.FirstTime;
                else
                    return DateTime.MinValue;
            }
        }
        public event FirstTimeChanged FirstTimeChanged;
        

        public Aggregation GetAggregation()
        {
            return myTimeSeriesProperties.Aggregation;
        }

        public object GetIdentity()
        {
            return myParentTimeSeries.GetIdentity();
        }

        public CanonicalSession[] GetSessions()
        {
            return new CanonicalSession[0];
        }

        /// <summary>
        /// Time iteration comes from the parent, so this series shares the parent's timeline.
        /// </summary>
        public DalleZo.Avalanche.TimeSeriesSuite.TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            return myParentTimeSeries.GetSmallerOrEqualTimeIterator(d);
        }

        /// <summary>
        /// Reports false whatever value FirstTime returns.
        /// </summary>
        public bool HasFirstTime => false;

        /// <summary>
        /// Returns the start time of the last bar, not its end time.
        /// </summary>
        public DateTime LastTime 
        {
            get
            {
                if ( myRequester?.Bars != null &&  myRequester.Bars.Count > 0)
                    return myRequester.Bars[myRequester.Bars.Count - 1].DateTime;
                return DateTime.MinValue;
            }
        }

        public event LastTimeChanged LastTimeChanged;
        public event TimelineChanged TimelineChanged;
        public event TimelineIdentityChanged TimelineIdentityChanged;

        /// <summary>
        /// Calls made through the Timeline interface resolve to this explicit implementation and
        /// return null, while calls on the class itself use the public method that delegates to the
        /// parent.
        /// </summary>
        DalleZo.Avalanche.TimeSeriesSuite.TimeIterator Timeline.GetSmallerOrEqualTimeIterator(DateTime d)
        {            
            return null; 
        }

        /// <summary>
        /// Routes Disposed subscriptions made through ELJTimeSeries to the base class event, so
        /// those subscribers hear the base class's disposal notice.
        /// </summary>
        event RefCountedDisposed ELJTimeSeries.Disposed
        {
            add
            {
                base.Disposed += value;
            }
            remove
            {
                base.Disposed -= value;
            }
        }

        /// <summary>
        /// A new two-element array on each read: Bid and Ask only.
        /// </summary>
        public TimeSeriesField[] Fields
        {
            get
            {
                return new []{StandardFields.Bid, StandardFields.Ask};
            }
        }

        public TimeSeriesField DefaultField
        {
            get
            {
                return StandardFields.Bid;
            }
        }

        #endregion

        #region StatusListener interface

        public void OnConnectedToSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
        {
        }

        /// <summary>
        /// When the parent disconnects, status drops at once to Downloading with a Disconnected
        /// description; this is ignored with no parent and during dispose.
        /// </summary>
        public void OnDisconnectedFromSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
        {
            if (myParentSeries == null || myAmIDisposing)
                return;

            SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Disconnected"));
        }

        /// <summary>
        /// Only a change from status 1 to 0 while there is no requester triggers Connect; every
        /// other transition leaves this series' status untouched.
        /// </summary>
        public void OnStatusChanged(com.dallezo.jmaf.StatusSource source, int oldStatus, int newStatus)
        {
            if (myParentSeries == null)
                return;

            if (oldStatus == 1 && newStatus == 0 && myRequester == null)
            {
                Connect();
                return;
            }
        }

        #endregion

        /// <summary>
        /// Swaps in the new session and calls Connect; if a requester already exists, Connect only
        /// refreshes the rounding multiplier and requests keep the old session.
        /// </summary>
        public void Reconnect(McSession session)
        {
            mySession = session;
            Connect();
        }

        #region TimeSeriesObserver

        /// <summary>
        /// Timeline, bar-range and field changes on the parent are not acted on, so the bar list
        /// keeps the layout it had when the requester was built.
        /// </summary>
        public void OnTimelineChanged(com.dallezo.jmaf.charts.TimeSeries source, DateTime before, DateTime after)
        {
        }

        public void OnBarsInRangeChanged(com.dallezo.jmaf.charts.TimeSeries source, DateTime rangeFirst, DateTime rangeLast)
        {
        }

        public void OnFieldsChanged(com.dallezo.jmaf.charts.TimeSeries source)
        {
        }
        #endregion

        #region ELJBidAskTimeSeriesIterator
        /// <summary>
        /// Walks a snapshot reference to the requester's bar list; position -1 is the head, before
        /// the first bar, where Time is MinValue.
        /// </summary>
        public class ELJBidAskTimeSeriesIterator : DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesIterator
        {
            private ELJBidAskTimeSeries myTimeSeries;
            private int myPos;
            private List<BABar> myBars;
            private DateTime myTime;

            /// <summary>
            /// Scans back from the newest bar to the last bar starting at or before d. Example:
            /// bars at 10:00, 10:05 and 10:10 with d of 10:07 give position 1; a d before 10:00
            /// leaves the iterator at the head, as does a d of MinValue.
            /// </summary>
            public ELJBidAskTimeSeriesIterator(ELJBidAskTimeSeries ts, DateTime d)
            {
                myTimeSeries = ts;
                myBars = myTimeSeries.myRequester?.Bars;
                myPos = -1; // at head;
                if (myBars != null && myBars.Count > 0 && d != DateTime.MinValue)
                {
                    int i = myBars.Count - 1;
                    while (i >= 0)
                    {
                        if (d < myBars[i].DateTime)
                            i--;
                        else
                            break;
                    }
                    myPos = i;
                }
                myTime = myPos >= 0 ? myBars[myPos].DateTime : DateTime.MinValue;
            }


            /// <summary>
            /// Moving from position 0 to the head still returns true; only at the head does it
            /// return false.
            /// </summary>
            public bool Decrement()
            {
                var status = false;
                if (myPos >= 0)
                {
                    myPos--;
                    status = true;
                    myTime = myPos >= 0 ? myBars[myPos].DateTime : DateTime.MinValue;
                }
                return status;
            }

            /// <summary>
            /// From the head it moves to the first bar; it returns false on the last bar or when
            /// there is no list.
            /// </summary>
            public bool Increment()
            {
                var status = false;

                if (myBars != null && myPos < myBars.Count - 1)
                {
                    myPos++;
                    status = true;
                    myTime = myPos >= 0 ? myBars[myPos].DateTime : DateTime.MinValue;
                }
                return status;
            }

            public bool IsAtHead()
            {
                return myPos < 0;
            }

            /// <summary>
            /// The copy is rebuilt from Time, so a copy made at the head, whose Time is MinValue,
            /// also starts at the head.
            /// </summary>
            public DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesIterator MakeCopy()
            {
                return new ELJBidAskTimeSeriesIterator(myTimeSeries, Time);
            }

            /// <summary>
            /// Example with multiplier 10000: 1.234567 becomes 12345.67, rounds to 12346 and gives
            /// 1.2346; Math.Round's default sends midpoints to the even integer, and NaN passes
            /// through as NaN.
            /// </summary>
            private double RoundDouble(double val)
            {
                return Math.Round(val * myTimeSeries.RoundingMultiplier) / myTimeSeries.RoundingMultiplier;
            }

            /// <summary>
            /// Gives NaN at the head, for fields other than Bid and Ask, and for bars whose quotes
            /// have not arrived, since BABar starts with NaN values.
            /// </summary>
            public double ReadDoubleField(TimeSeriesField field)
            {
                if (field == StandardFields.Bid || field == StandardFields.Ask)
                {
                    if (myPos < 0)
                        return double.NaN;

                    if (field == StandardFields.Bid)
                    {
                        return RoundDouble(myBars[myPos].Bid);
                    }
                    else if (field == StandardFields.Ask)
                    {
                        return RoundDouble(myBars[myPos].Ask);
                    }
                }

                return double.NaN;
            }

            /// <summary>
            /// Double fields go through ReadDoubleField; long and int fields always give their
            /// MinValue, and any other type gives null.
            /// </summary>
            public object ReadField(TimeSeriesField field)
            {
                if (field.FieldType == typeof(double))
                {
                    return ReadDoubleField(field);
                }

                if (field.FieldType == typeof(long))
                {
                    return long.MinValue;
                }

                if (field.FieldType == typeof(int))
                {
                    return int.MinValue;
                }

                return null;
            }

            public DateTime Time => myTime;

            public static TimeSeriesField[] AllFields => new []
            {
                StandardFields.Bid,
                StandardFields.Ask
            };

            public int ReadIntField(TimeSeriesField field)
            {
                return int.MinValue;
            }

            public long ReadLongField(TimeSeriesField field)
            {
                return long.MinValue;
            }
        }
        #endregion

        #region TimeSalesRequester
        /// <summary>
        /// Owns the bar list and the pending providers: each provider in myRequests fills exactly
        /// one bar, and when a reply finishes the bar is filled, the provider is released and the
        /// next unrequested bar is requested. It reports OK once nothing is pending.
        /// </summary>
        internal class TimeSalesRequester : RefCountedStatusSource, StatusListener
        {
            private McSession mySession;
            private string mySymbol;
            private DateTime myRequestedEndTime;
            private DateTime myRequestedStartTime;
            private int myIntradayMinutes;
            private List<BABar> myBars;
            private com.dallezo.jmaf.charts.TimeSeries myParentSeries;
            private ELJPlainTimeSeries myParentTimeSeries;
            /// <summary>
            /// At most 500 bars are built, and at most 25 requests are sent before the first reply.
            /// </summary>
            private const int MAX_BARS_COUNT = 500;
            private const int MAX_INITIAL_REQUESTS = 25;

            /// <summary>
            /// Maps each outstanding provider to the bar its reply fills; entries are removed once
            /// the reply is handled.
            /// </summary>
            private Dictionary<TimeSalesProvider, BABar> myRequests = 
                new Dictionary<TimeSalesProvider, BABar>();

            public TimeSalesRequester(McSession session, ELJPlainTimeSeries parentSeries, string symbol, 
                               int intradayMinutes) : 
                base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
            {
                mySession            = session;
                mySymbol             = symbol;
                myIntradayMinutes    = intradayMinutes;
                myParentSeries       = parentSeries.InnerSeries;
                myParentTimeSeries   = parentSeries;
                // Uses the parent wrapper's requested start time, not the 60-day start time of the
                // outer series.
                myRequestedStartTime = parentSeries.RequestedStartTime;
                // Walks the parent backwards from its last bar, so the newest bars are kept when
                // the 500 cap is reached.
                com.dallezo.jmaf.charts.TimeSeriesIterator it = myParentSeries.GetSmallerOrEqualIterator(myParentSeries.LastTime);
                myBars               = new List<BABar>();
                DateTime after       = DateTime.MinValue;

                while (!it.AtHead && it.GetTime() >= myRequestedStartTime 
                      && myBars.Count < MAX_BARS_COUNT && it.GetTime() >= myRequestedStartTime)
                {
                    DateTime t = it.GetTime();
                    if (t == DateTime.MinValue)
                        break;

                    // A bar normally ends one interval after it starts, but it is cut short if the
                    // next bar starts earlier. Example with 5 minutes: bars at 10:00 and 10:03
                    // give 10:00 an end of 10:03, stored as 10:02:59; bars at 10:00 and 10:05 keep
                    // the end of 10:05, stored as 10:04:59.
                    DateTime end = t + TimeSpan.FromMinutes(myIntradayMinutes);
                    if (after != DateTime.MinValue && after < end)
                    {
                        end = after;
                    }
                    // Inserting at the front keeps the list in ascending time order while the walk
                    // goes backwards.
                    myBars.Insert(0, new BABar(t, end - TimeSpan.FromSeconds(1)));

                    after = t;

                    if (!it.Decrement())
                        break;
                }
                startRequests();
            }

            public List<BABar> Bars
            {
                get
                {
                    if (myBars != null)
                        return myBars;
                    return new List<BABar>();
                }
            }

            /// <summary>
            /// Bars still waiting are marked set with NaN values so readers stop treating them as
            /// pending; providers are then detached and disposed, and any exception during this is
            /// swallowed.
            /// </summary>
            protected override void dispose()
            {

                try
                {
                    if ((myBars != null) && (myBars.Count > 0))
                    {
                        foreach (BABar bar in myBars)
                        {
                            if (!bar.IsSet)
                            {
                                bar.SetValues(double.NaN, double.NaN, DateTime.MinValue);
                            }
                        }
                    }

                    if ((myRequests != null) && (myRequests.Count > 0))
                    {
                        foreach (TimeSalesProvider provider in myRequests.Keys)
                        {
                            ((com.dallezo.jmaf.StatusSource)provider).RemoveStatusListener(this);
                            ((IDisposable)provider).Dispose();
                        }
                        myRequests.Clear();
                    }

                    
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Requests the newest unfilled bars first and stops after 25; the rest are requested
            /// one at a time as replies come in.
            /// </summary>
            private void startRequests()
            {
                int initRequestCount = 0;
                for (int i = myBars.Count - 1; i >= 0; i--)
                {
                    if (!(myBars[i].IsRequested || myBars[i].IsSet))
                    {
                        requestBar(myBars[i]);
                        initRequestCount++;
                        if (initRequestCount >= MAX_INITIAL_REQUESTS)
                            break;
                    }
                }
            }

            /// <summary>
            /// Asks for quote ticks only, ending at the bar's end time; a bar still in progress
            /// gets a TimeTo of MinValue instead of a future time, and its lookback is counted from
            /// the current time.
            /// </summary>
            private void requestBar(BABar bar)
            {
                TimeSalesRequestData tsrd = new TimeSalesRequestData(mySymbol);
                tsrd.QuotesOnlyFilter = true;
                tsrd.TimeTo = bar.EndTime > DateTime.UtcNow ?  DateTime.MinValue : bar.EndTime;

                // The lookback spans the weekend: Saturday goes back 2 days, Sunday and Monday 3,
                // other days 1; for example, Monday 09:35 looks back to Friday 09:35.
                int days = 1;
                DateTime t = tsrd.TimeTo == DateTime.MinValue ? DateTime.UtcNow : tsrd.TimeTo;
                if (t.DayOfWeek == DayOfWeek.Saturday)
                    days = 2;
                else if (t.DayOfWeek == DayOfWeek.Sunday || t.DayOfWeek == DayOfWeek.Monday)
                    days = 3;

                tsrd.TimeFrom       = t - TimeSpan.FromDays(days);
                tsrd.NumberOfTicksPerRequest = 20;
                tsrd.Dynamic = false;

                TimeSalesProvider tsp = mySession.GetTimeSalesFor(tsrd);
                // The bar is entered in the map before the listener is added, so a status callback
                // always finds its bar.
                myRequests[tsp] = bar;
                tsp.AddStatusListener(this);
                // Marking the bar requested keeps startRequests and the reply handler from
                // requesting it twice.
                bar.IsRequested = true;
            }

            #region Avalanche.TimeSeries

            public object GetIdentity()
            {
                return myParentSeries;
            }
            #endregion

            #region StatusListener

            public void OnConnectedToSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
            {
            }


            public void OnDisconnectedFromSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
            {
            }

            /// <summary>
            /// A new status of 1 is skipped; any other new status from a tracked provider is
            /// handled as a finished reply.
            /// </summary>
            public void OnStatusChanged(com.dallezo.jmaf.StatusSource source, int oldStatus, int newStatus)
            {
                if (newStatus == 1)
                    return;

                TimeSalesProvider tsp = source as TimeSalesProvider;

                if (tsp != null && myRequests.ContainsKey(tsp) )
                {
                    BABar bar = myRequests[tsp];
                    // An empty reply still marks the bar set, with NaN bid and ask.
                    if (tsp.Count == 0)
                    {
                        bar.SetValues(double.NaN, double.NaN, DateTime.MinValue);
                    }
                    else
                    {
                        double bid = double.NaN;
                        double ask = double.NaN;
                        bool setBid = false;
                        bool setAsk = false;
                        DateTime quoteTime = DateTime.MinValue;

                        // Walks from the highest index down, skipping trades and keeping the first
                        // BID and the first ASK met; it stops when both are found or on a tick
                        // older than the bar's start. A side that is not found stays NaN, and
                        // quoteTime holds the time of the later side taken in the walk.
                        for (int i = tsp.Count - 1; i >= 0; i--)
                        {
                            if (setBid && setAsk)
                                break;

                            TimeSalesInfo tsi = tsp.GetTimeSalesData(i);
                            if (tsi.LongType == "TRADE") // ignore trades
                                continue;

                            if (tsi.DateTime < bar.DateTime)
                                break;

                            if (tsi.LongType == "BID")
                            {
                                if (!setBid)
                                {
                                    bid = tsi.Price;
                                    quoteTime = tsi.DateTime;
                                    setBid = true;
                                }
                            }
                            else if (tsi.LongType == "ASK")
                            {
                                if (!setAsk)
                                {
                                    ask = tsi.Price;
                                    quoteTime = tsi.DateTime;
                                    setAsk = true;
                                }
                            }
                        }

                        bar.SetValues(bid, ask, quoteTime);
                    }

                    // Handled providers are unregistered and disposed before the next request is
                    // chained.
                    myRequests.Remove(tsp);
                    tsp.RemoveStatusListener(this);
                    tsp.Dispose();

                    // Requests only the newest bar still waiting and returns, so OK cannot be
                    // reported while a bar is still unrequested.
                    for (int i = myBars.Count - 1; i >= 0; i--)
                    {
                        if (!(myBars[i].IsRequested || myBars[i].IsSet))
                        {
                            requestBar(myBars[i]);
                            return;
                        }
                    }

                    // OK is reported only when no requests are outstanding and no bar is left to
                    // request.
                    if (myRequests.Count == 0)
                        SetStatusAsync(StatusCode.Ok, new SimpleStatusDescription("OK"));

                }
            }
            /// <summary>
            /// Start time of the newest bar, or MinValue with no bars.
            /// </summary>
            public DateTime LastTime
            {
                get
                {
                    if (myBars != null && myBars.Count != 0)
                        return myBars[myBars.Count - 1].DateTime;
                    return DateTime.MinValue;
                }
            }

            public DateTime FirstTime
            {
                get
                {
                    if (myBars != null && myBars.Count != 0)
                        return myBars[0].DateTime;
                    return DateTime.MinValue;
                }
            }

            public bool HasFirstTime => false;

            #endregion
        }
        #endregion

        #region BABars

        /// <summary>
        /// One bid/ask slot spanning a parent bar; start and end times are fixed at creation, and
        /// bid and ask stay NaN until SetValues runs. IsSet becomes true even when NaN is stored,
        /// so it means the bar is no longer waiting, not that quotes exist.
        /// </summary>
        internal class BABar
        {
            private readonly DateTime myDateTime;
            private readonly DateTime myEndTime;
            private bool myIsSet    = false;
            private bool myIsRequested = false;
            TimeSalesProvider myProvider;
            DateTime myQuoteTime = DateTime.MinValue;
            double myBid = double.NaN;
            double myAsk = double.NaN;

            public BABar(DateTime startTime, DateTime endTime)
            {
                myDateTime = startTime;
                myEndTime = endTime;
            }

            public void SetValues(double bid, double ask, DateTime quoteTime)
            {
                myBid = bid;
                myAsk = ask;
                myQuoteTime = quoteTime;
                myIsSet = true;
            }

            public bool IsRequested
            {
                get
                {
                    return myIsRequested;
                }
                set
                {
                    myIsRequested = value;
                }
            }
            public DateTime DateTime => myDateTime;

            public DateTime EndTime => myEndTime;

            public double Bid => myBid;

            public double Ask => myAsk;

            public bool IsSet => myIsSet;
        }

        #endregion

        #region BAIntradayTimeIterator
        /// <summary>
        /// Tracks a session index into the canonical sessions and a slot position inside that
        /// session, where slot n is the session start plus n times the bar minutes; the session
        /// search expects the sessions in ascending order of StartingMinuteOfWeek.
        /// </summary>
        internal class BAIntradayTimeIterator : com.dallezo.jmaf.charts.TimeIterator
        {
            private int myTimeZoneOffset;
            private int mySession;
            private int mySessionPosition;
            private DateTime mySessionBeginning;
            private int mySessionLength;
            private int mySessionLogicalLength;
            private int mySessionMinPosition = 0;
            private int mySessionMaxPosition;
            private com.dallezo.jmaf.charts.util.CanonicalSession[] mySessions;
            private int myIntradayMinutes;

            #region Construction

            public BAIntradayTimeIterator(int timeZoneOffset, DateTime t, com.dallezo.jmaf.charts.util.CanonicalSession[] sessions, int intradayMinutes)
            {
                myTimeZoneOffset = timeZoneOffset;
                mySessions = sessions;
                myIntradayMinutes = intradayMinutes;

                InternalSetToSmallerOrEqualTime(t);
            }

            /// <summary>
            /// Finds the last session that starts at or before dt's minute of the week; when dt
            /// falls before the first session, it wraps to the last session of the previous week by
            /// shifting the week base back 7 days.
            /// </summary>
            private void InternalSetToSmallerOrEqualTime(DateTime dt)
            {
                // Find the correct starting session offset and base time.  These are
                // presumable constant quantities to be utilized by subsequent iterator
                // methods.

                int minuteInWeek = dt.MinutesInsideWeek();
                DateTime weekBase = dt.TruncatedToMinutePrecision() -
                                        TimeSpan.FromMinutes(Math.Abs(minuteInWeek));
                var canonSessions = mySessions;
                int session = canonSessions.Length-1;
                for ( ; 0 <= session; session--)
                {
                    if (canonSessions[session].StartingMinuteOfWeek <= minuteInWeek)
                        break;
                }
                if (session == -1)
                {
                    mySession = canonSessions.Length - 1;
                    minuteInWeek += com.dallezo.jmaf.charts.util.CanonicalSession.MinutesPerWeek;
                    weekBase -= TimeSpan.FromDays(7);
                }
                else
                {
                    mySession = session;
                }

                SetSessionInfo(weekBase);

                // Stops on the first slot at or after dt and steps back one if that slot is later
                // than dt; stepping back from slot 0 moves to the previous session's last slot. If
                // no earlier slot reaches dt, the loop ends on the last slot.
                for (mySessionPosition = mySessionMinPosition; mySessionPosition < mySessionMaxPosition; mySessionPosition++)
                {
                    DateTime timeHere = GetTime();
                    if (timeHere < dt)
                        continue;

                    if (timeHere > dt)
                    {
                        mySessionPosition--;

                        if (mySessionPosition < mySessionMinPosition)
                        {
                            DecrementSession();
                            mySessionPosition = mySessionMaxPosition;
                        }
                    }
                    break;
                }
            }

            /// <summary>
            /// Slot count is the session length divided by the bar minutes, plus one. Example: a
            /// 390-minute session with 5-minute bars gives 79 slots, positions 0 to 78, with the
            /// last at the session start plus 390 minutes.
            /// </summary>
            private void SetSessionInfo(DateTime weekBase)
            {
                DateTime sessionStart = weekBase +
                     TimeSpan.FromMinutes(mySessions[mySession].StartingMinuteOfWeek);
                DateTime sessionEnd = sessionStart + TimeSpan.FromMinutes(mySessions[mySession].Length);

                mySessionBeginning = sessionStart;
                mySessionLogicalLength = mySessions[mySession].LogicalLength;
                // The cast applies to TotalMinutes before the division, so the division is an
                // integer one and drops any remainder.
                mySessionLength = (int)(sessionEnd - mySessionBeginning).TotalMinutes/myIntradayMinutes + 1;
                DateTime sessionFinish = mySessionBeginning +
                                         TimeSpan.FromMinutes((mySessionLength - 1)*myIntradayMinutes);
                mySessionMaxPosition = mySessionLength - 1;
            }

            private CanonicalSession getCanonicalSessionFromDateTimeSpan(DateTime start, DateTime finish)
            {
                int logicalLength = (int)(finish - start).TotalMinutes;
                return new CanonicalSession(start.MinutesInsideWeek(), logicalLength, 0);
            }

            #endregion

            #region Iterator methods

            public void Increment()
            {
                mySessionPosition++;
                if (mySessionPosition > mySessionMaxPosition)
                {
                    IncrementSession();
                    mySessionPosition = mySessionMinPosition;
                }
            }

            public void Decrement()
            {
                mySessionPosition--;
                if (mySessionPosition < mySessionMinPosition)
                {
                    DecrementSession();
                    mySessionPosition = mySessionMaxPosition;
                }
            }

            /// <summary>
            /// Moves to the next session, wrapping to index 0 and to the following week by adding 7
            /// days to the week base.
            /// </summary>
            private void IncrementSession()
            {
                mySession = (mySession + 1)%mySessions.Length;
                int mins = mySessionBeginning.MinutesInsideWeek();
                DateTime weekBase = mySessionBeginning;
                weekBase -= TimeSpan.FromMinutes(mins);
                if (mySession == 0)
                    weekBase += TimeSpan.FromDays(7);
                SetSessionInfo(weekBase);
            }

            /// <summary>
            /// Moves to the previous session, wrapping to the last index and to the prior week by
            /// subtracting 7 days from the week base.
            /// </summary>
            private void DecrementSession()
            {
                mySession = (mySession - 1 + mySessions.Length) % mySessions.Length;
                int mins = mySessionBeginning.MinutesInsideWeek();
                DateTime weekBase = mySessionBeginning;
                weekBase -= TimeSpan.FromMinutes(mins);
                if (mySession == mySessions.Length - 1)
                    weekBase -= TimeSpan.FromDays(7);
                SetSessionInfo(weekBase);
            }

            /// <summary>
            /// Positions outside the current session give MinValue.
            /// </summary>
            public DateTime GetTime()
            {
                if (mySessionPosition < 0 || mySessionPosition >= mySessionLength)
                    return DateTime.MinValue;
                int minutesFromSessionStart = myIntradayMinutes*mySessionPosition;
                return mySessionBeginning + TimeSpan.FromMinutes(minutesFromSessionStart);
            }

            /// <summary>
            /// The copy is rebuilt from the current time, so it lands on the same slot through
            /// InternalSetToSmallerOrEqualTime.
            /// </summary>
            public com.dallezo.jmaf.charts.TimeIterator MakeCopy()
            {
                return new BAIntradayTimeIterator(myTimeZoneOffset, GetTime(), mySessions, myIntradayMinutes);
            }

            public bool AtSessionStart => mySessionPosition == mySessionMinPosition;

            /// <summary>
            /// Always steps at least once, so starting on a session's first slot ends on the first
            /// slot of the previous session.
            /// </summary>
            public void DecrementToSessionStart()
            {
                do
                {
                    Decrement();
                } while (mySessionPosition > mySessionMinPosition);
            }

            #endregion

            /// <summary>
            /// Takes the last millisecond of the session's logical length, shifts it by the time
            /// zone offset in minutes and keeps the date part. Example: a 14:30 start, a logical
            /// length of 390 and an offset of -300 give 15:59:59.999 on the same day.
            /// </summary>
            public DateTime GetTradingDate()
            {
                DateTime dt = mySessionBeginning;

                dt += TimeSpan.FromMinutes(mySessionLogicalLength) - TimeSpan.FromMilliseconds(1);
                dt += TimeSpan.FromMinutes(myTimeZoneOffset);
                dt = dt.Date;

                return dt;
            }
        }
        #endregion
    }
}
