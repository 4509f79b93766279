/*
 * Loads a one-shot historical tick (time-and-sales) snapshot for one symbol over a range given as
 * absolute dates, relative durations or a bar count, and raises DataReady when the load finishes.
 * The constructor parses the range with initTimeRange and then queues requestInitialData. That
 * method opens a series either from the alternate facet (for "/alt/" symbols, once a short name is
 * resolved) or as a TickTimeAndSalesSeries. Each series status change runs extractValues, which
 * walks entries from newest to oldest and appends matching times; the code then either asks the
 * series for more data or finishes. A two-minute timer and an elapsed-time check both end a
 * request that never completes, and ProgressUpdate reports intermediate counts through myProgress.
 */
namespace DalleZo.Avalanche.HistoricRecord
{
    using DORLABEX.Common.Processors;
    using RenviRio;
    using DalleZo.Avalanche.ProxyKitSupport;
    using DalleZo.Avalanche.RecordSuite;
    using DalleZo.Avalanche.TimeSeriesSuite;
    using DalleZo.Avalanche.Utility;
    using DalleZo.Utility;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Timers;

    public class TickRecord : RefCountedStatusSource, Record
    {
        /// <summary>
        /// Symbols starting with this prefix are routed to the alternate time-and-sales facet, and
        /// the prefix is stripped from Symbol.
        /// </summary>
        internal static string ALT_PREFIX = "/alt/";
        private List<DateTime> myTimes;
        private string myAltSymbol;
        private ErgonomicName myAltErgonomicName;
        /// <summary>
        /// Alternate mode only: maps each time added to myTimes to its index in mySeries. Because
        /// keys must be unique, duplicate timestamps are shifted back by milliseconds before
        /// insertion.
        /// </summary>
        private Dictionary<DateTime, int> myAltIndices = new Dictionary<DateTime, int>();
        internal bool myMaximumNumberOfRecordsExceeded;
        private TimeAndSalesJSONProgress myProgress;
        private static Logger log = LoggerFactory.GetLogger(typeof(TickRecord));
        /// <summary>
        /// Hard cap on series rows. Reaching it ends loading in series_StatusChangedEvent, and
        /// exceeding it stops requestMoreData.
        /// </summary>
        internal static int maxNumberOfTSRows = 1000000;
        private TimeAndSalesSeries mySeries;
        /// <summary>
        /// Series count at the last request for more data. -1 means nothing recorded yet; if the
        /// count is unchanged on the next check, requestMoreData gives up because the series
        /// stopped growing.
        /// </summary>
        private int myPreviousDownloadedCount = -1;
        private TimeSeriesFacet kit;
        private TimeAndSalesFacet altKit;
        /// <summary>
        /// UTC time of the latest requestInitialData call. series_StatusChangedEvent compares
        /// against it to apply the same two-minute timeout as myTimer.
        /// </summary>
        private DateTime myRequestTime;
        private System.Timers.Timer myTimer;

        public int ID { get; private set; }

        public string Symbol { get; private set; }

        public List<string> Fields { get; private set; }

        public List<object> NativeFields { get; private set; }

        /// <summary>
        /// RequestedStartTime and RequestedEndTime hold the bounds the caller gave as absolute
        /// dates. The ...ToRequest properties hold the wider or derived bounds that are actually
        /// passed to the series.
        /// </summary>
        public DateTime? RequestedStartTime { get; private set; }

        public DateTime? RequestedEndTime { get; private set; }

        public int RequestedBarCount { get; private set; }

        public DateTime StartTimeToRequest { get; private set; }

        public DateTime EndTimeToRequest { get; private set; }

        public int BarCountToRequest { get; private set; }

        public TimeSpan CurrentDelta { get; private set; } 
            
        /// <summary>
        /// StartTime and EndTime are the oldest and newest times actually collected; MinValue means
        /// nothing has been collected yet.
        /// </summary>
        public DateTime StartTime { get; private set; }

        public DateTime EndTime { get; private set; }
        
        public int BarCount { get; private set; }

        public int UnfilteredBarCount { get; private set; }

        public event Action<TickRecord> DataReady;
        public event Action<TickRecord> ProgressUpdate;

        public List<DateTime> ResultTimes => myTimes;

        public TimeAndSalesSeries Series => mySeries;

        internal TimeAndSalesJSONProgress Progress => myProgress;

        internal bool IsDataReady { get; private set; }

        public TimeSpan Delta { get; private set; }

        /// <summary>
        /// recFields is kept only in alternate mode, where it lists the native fields an entry must
        /// carry. In normal mode NativeFields is filled later from the series itself.
        /// </summary>
        public TickRecord(TimeSeriesFacet kit, TimeAndSalesFacet altKit, string symbol, string fields, List<object> recFields, string start, string end, string barCount)
        {
            ID = CommonUtility.IdentifiedObjectHelpers<TickRecord>.GetNextID();
            Symbol = symbol.StartsWith(ALT_PREFIX) ? symbol.Substring(ALT_PREFIX.Length).ToUpper() : symbol.ToUpper();
            // Example: " bid; ask;;last" becomes BID, ASK, LAST; empty segments are dropped.
            Fields = fields.ToUpper().Split(';').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
            this.kit = kit;
            this.altKit = symbol.StartsWith(ALT_PREFIX) ? altKit : null;
            if (this.altKit != null)
                NativeFields = recFields;
            initTimeRange(start, end, barCount);
            SetStatus(StatusCode.Downloading, new SimpleStatusDescription(StatusCode.Downloading));

            // Both steps are queued rather than run inline, so subscribers attached after
            // construction still see the initial status and the data.
            MessageQueuePoster.Post(new Action(fireInitialStatus));
            MessageQueuePoster.Post(new Action(() => requestInitialData()));
        }

        /// <summary>
        /// Lazily runs the first extraction if no times have been collected. Later reads return the
        /// accumulated list without re-extracting.
        /// </summary>
        public List<DateTime> Times
        {
            get
            {
                if (myTimes == null)
                    extractValues();
                return myTimes;
            }
        }

        /// <summary>
        /// Returns the series entry for a time taken from Times, or null. Alternate mode looks the
        /// time up in myAltIndices, because those times may have been shifted to stay unique.
        /// Normal mode uses FindIndexOf and returns the entry only when its timestamp matches
        /// exactly.
        /// </summary>
        internal TimeAndSalesInfo GetInfoFor(DateTime dt)
        {
            if (altKit != null)
            {
                if (!myAltIndices.ContainsKey(dt))
                    return null;
                else
                    return mySeries[myAltIndices[dt]];
            }
            else
            {
                int index = mySeries.FindIndexOf(dt);
                if (index < 0 || index >= mySeries.Count)
                    return null;
                else if (mySeries[index].DateTime == dt)
                    return mySeries[index];
                else
                    return null;
            }
        }

        /// <summary>
        /// Appends qualifying times to myTimes, newest first, and returns true once the walk stops
        /// at a bound (requested start, start to request or bar count). Repeated calls resume one
        /// index below the last collected time, so times already collected are not added again.
        /// BarCount keeps growing across calls because count starts at myTimes.Count.
        /// </summary>
        private bool extractValues()
        {
            if (myTimes == null)
                myTimes = new List<DateTime>();

            if (mySeries == null)
                return false;

            if (NativeFields == null && mySeries is TickTimeAndSalesSeries)
                NativeFields = (mySeries as TickTimeAndSalesSeries).Fields;

            int count = myTimes.Count;
            bool reachedBounds = false;
            if (RequestedStartTime != null)
            {
                // With no collected times, the walk starts at the last (newest) series entry.
                int index = myTimes.Count == 0 ? mySeries.Count - 1 : mySeries.FindIndexOf(myTimes[myTimes.Count - 1]) - 1;
                for (int i = index; i >= 0; i--)
                {
                    DateTime dt = mySeries[i].DateTime;
                    // Stops once entries are older than the requested start or the requested bar
                    // count is already collected.
                    if (dt < RequestedStartTime || (RequestedBarCount > 0 && count >= RequestedBarCount))
                    {
                        reachedBounds = true;
                        break;
                    }

                    if (RequestedEndTime.HasValue && dt > RequestedEndTime.Value)
                        continue;

                    if (ContainsAnyRequestedField(mySeries[i]))
                    {
                        if (StartTime == DateTime.MinValue || dt < StartTime)
                            StartTime = dt;
                        if (dt > EndTime)
                            EndTime = dt;
                    
                        count++;
                        if (altKit != null)
                        {
                            // Example: three entries at 10:00:00.000 become keys 10:00:00.000,
                            // 09:59:59.999 and 09:59:59.998, so GetInfoFor can tell them apart.
                            while (myAltIndices.ContainsKey(dt))
                                dt -= TimeSpan.FromMilliseconds(1);
                            myAltIndices[dt] = i;
                        }
                        myTimes.Add(dt);
                    }
                }
            }
            else if (EndTimeToRequest == DateTime.MaxValue || RequestedEndTime.HasValue)
            {
                DateTime end = RequestedEndTime.HasValue ? RequestedEndTime.Value : EndTimeToRequest;
                int index = myTimes.Count == 0 ? mySeries.Count - 1 : mySeries.FindIndexOf(myTimes[myTimes.Count - 1]) - 1;
                
                for (int i = index; i >= 0; i--)
                {
                    TimeAndSalesInfo info = mySeries[i];
                    DateTime currentTime = info.DateTime;

                    // In normal mode, an entry is kept only if FindIndexOf reports its own index
                    // for its timestamp, so each duplicate timestamp is collected once.
                    if (altKit == null && mySeries.FindIndexOf(currentTime) != i)
                        continue;
                    if (currentTime > end)
                        continue;

                    if (RequestedStartTime != null && currentTime < RequestedStartTime)
                    {
                        reachedBounds = true;
                        break;
                    }
                    else if (StartTimeToRequest != DateTime.MinValue && currentTime < StartTimeToRequest)
                    {
                        reachedBounds = true;
                        break;
                    }
                    else
                    {
                        if (ContainsAnyRequestedField(mySeries[i]))
                        {
                            if (RequestedBarCount > 0 && count >= RequestedBarCount)
                            {
                                reachedBounds = true;
                                break;
                            }
                            else if (StartTime != DateTime.MinValue && EndTime != DateTime.MinValue && isDelta() && !isInsideDelta(currentTime))
                            {
                                if (!(StartTime > currentTime))
                                    break;
                                StartTime = currentTime;
                                break;
                            }
                            else
                            {
                                if (StartTime == DateTime.MinValue || StartTime > currentTime)
                                    StartTime = currentTime;
                                if (currentTime > EndTime)
                                    EndTime = currentTime;

                                count++;
                                if (altKit != null)
                                {
                                    while (myAltIndices.ContainsKey(currentTime))
                                        currentTime -= TimeSpan.FromMilliseconds(1);
                                    myAltIndices[currentTime] = i;
                                }
                                myTimes.Add(currentTime);
                            }
                        }
                    }
                }
            }

            BarCount = count;
            UnfilteredBarCount = mySeries.UnfilteredCount;
            return reachedBounds;
        }

        /// <summary>
        /// Delta is non-zero only when the start was given as a duration such as "2H".
        /// </summary>
        private bool isDelta()
            => Delta.Ticks != 0;

        /// <summary>
        /// Resolves the symbol name passed to the alternate facet. A symbol without a
        /// whitespace-digits-"!" part is used unchanged. Otherwise the short name of the matching
        /// ErgonomicName is used. Null means the name is still downloading; the resolution then
        /// finishes in AltErgonomicName_ErgonomicNameChanged.
        /// </summary>
        private string AltSymbolName
        {
            get
            {
                if (myAltSymbol != null)
                    return myAltSymbol;

                if (Regex.Match(Symbol, @"\s[0-9]{1,3}!") == Match.Empty)
                {
                    myAltSymbol = Symbol;
                    return myAltSymbol;
                }

                var r = ((RecordFacet)kit).GetRecordFor(new SymbolName(Symbol));
                r.ReadField(StandardRecordFields.LAST);
                // A proxy's base record is kept with its own reference added before the proxy's
                // reference is released, so the name object stays alive.
                if (r is ProxyRecord)
                {
                    myAltErgonomicName = (r as ProxyRecord).BaseRecord as ErgonomicName;
                    myAltErgonomicName.IncrementRefCount();
                    r.DecrementRefCount();
                }
                else
                {
                    myAltErgonomicName = r as ErgonomicName;
                }

                // A name that is still downloading and whose short and long names are equal is
                // treated as unresolved; the reference is kept until the change event fires.
                if (myAltErgonomicName.StatusCode == StatusCode.Downloading
                    && myAltErgonomicName.ShortName == myAltErgonomicName.LongName)
                {
                    myAltErgonomicName.ErgonomicNameChanged += new ErgonomicNameChanged(AltErgonomicName_ErgonomicNameChanged);
                    return null;
                }

                myAltSymbol = myAltErgonomicName.ShortName;
                myAltErgonomicName.DecrementRefCount();
                myAltErgonomicName = null;
                return myAltSymbol;
            }
        }

        /// <summary>
        /// Completes a deferred name resolution. The reference release is queued rather than called
        /// inline while the object is raising this event. The data request is retried only if a
        /// non-empty name arrived.
        /// </summary>
        private void AltErgonomicName_ErgonomicNameChanged(ErgonomicName n)
        {
            myAltSymbol = myAltErgonomicName.ShortName;
            myAltErgonomicName.ErgonomicNameChanged -= new ErgonomicNameChanged(AltErgonomicName_ErgonomicNameChanged);
            MessageQueuePoster.Post((Action)myAltErgonomicName.DecrementRefCount);
            myAltErgonomicName = null;
            if (!string.IsNullOrEmpty(myAltSymbol))
                requestInitialData();
        }

        /// <summary>
        /// Starts or restarts the download. A request for an unresolved alternate name returns at
        /// once and is re-entered from the name-change handler.
        /// </summary>
        private void requestInitialData()
        {
            if (altKit != null)
            {
                if (AltSymbolName == null)
                    return;
            }

            myRequestTime = System.DateTime.UtcNow;
            // One-shot two-minute timeout. It is not recreated while a timer from an earlier call
            // is still running.
            if (myTimer == null || !myTimer.Enabled)
            {
                myTimer = new System.Timers.Timer(1000 * 60 * 2);
                myTimer.Elapsed += Timer_Elapsed;
                myTimer.AutoReset = false;
                myTimer.Enabled = true;
            }
            // An end before the start can never be satisfied, so the request finishes immediately
            // with an empty result and an error status.
            if (EndTimeToRequest < StartTimeToRequest)
            {
                myTimes = new List<DateTime>();
                DisableTimer();
                fireDataReady();
                SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Impossible request"));
                return;
            }
            if (altKit != null)
                mySeries = altKit.GetTimeAndSalesFor(new SymbolName(AltSymbolName), StartTimeToRequest, EndTimeToRequest, true, true, BarCountToRequest);
            else
                mySeries = new TickTimeAndSalesSeries(kit, Symbol, Fields, EndTimeToRequest, RequestedBarCount);

            // If the series is already complete, the data is taken now. Alternate series always
            // finish here, because requestMoreData never extends them.
            if (mySeries.StatusCode != StatusCode.Downloading)
                if (extractValues() || altKit != null)
                {
                    DisableTimer();
                    fireDataReady();
                    SetStatusAsync(mySeries.StatusCode, mySeries.StatusDescription);
                    return;
                }

            mySeries.StatusChangedEvent += new StatusChanged(series_StatusChangedEvent);
            mySeries.TimeAndSalesContentChanged += new Action<TimeAndSalesSeries, int, int>(series_TimeAndSalesContentChanged);
            mySeries.TimeAndSalesContentInvalidated += new Action<TimeAndSalesSeries>(series_TimeAndSalesContentInvalidated);
            // Records the starting size, so a later status change with no new rows stops further
            // requests.
            if (mySeries.Count > 0)
                myPreviousDownloadedCount = mySeries.Count;
            // Runs the status handler once through the queue, so an already-complete or stalled
            // series is still evaluated.
            MessageQueuePoster.Post(new Action(() => series_StatusChangedEvent(mySeries)));

        }

        /// <summary>
        /// Timer callback running on a timer thread. It re-invokes itself on the provider's thread
        /// before touching state, and myTimer being null means the request already finished.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (myTimer == null)
                return;

            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(new CU.ShMem.TCallback0.DCallback(() => Timer_Elapsed(sender, e)));
                return;
            }

            try
            {
                // Data is delivered in both cases; the timeout error status is set only if no
                // bound was reached.
                if (extractValues())
                {
                    fireDataReady();
                    return;
                }
                fireDataReady();
                SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Request timed out"));
            }
            finally
            {
                DisableTimer();
            }
        }

        private void DisableTimer()
        {
            if (myTimer != null)
            {
                myTimer.Stop();
                myTimer.Close();
                myTimer = null;
            }
        }

        /// <summary>
        /// An invalidation is forwarded as a content change with position -1. The content-change
        /// handler has an empty body.
        /// </summary>
        private void series_TimeAndSalesContentInvalidated(TimeAndSalesSeries source)
        {
            series_TimeAndSalesContentChanged(mySeries, 0, -1);
        }

        private void series_TimeAndSalesContentChanged(TimeAndSalesSeries source, int numberOfDynamicUpdates, int newPosition)
        {
        }

        /// <summary>
        /// Central driver: decides on every series status change whether to finish, report progress
        /// or fetch more data.
        /// </summary>
        private void series_StatusChangedEvent(StatusSource source)
        {
            if (source == null)
                return;
            log.debug("StatusChanged: " + source.StatusCode.ToString(), (Exception)null);
            // Backup timeout matching myTimer, in case a status change arrives after two minutes
            // before the timer fires.
            if ((DateTime.UtcNow - myRequestTime).TotalMinutes > 2.0)
            {
                DisableTimer();
                if (extractValues())
                {
                    fireDataReady();
                    return;
                }
                fireDataReady();
                SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Request timed out"));
            }
            else
            {
                if (source.StatusCode == StatusCode.Ok)
                {
                    // Loading ends at the row cap or once the series spans more than 62 days,
                    // whether or not the requested bounds were met.
                    if (mySeries.UnfilteredCount >= maxNumberOfTSRows || mySeries.Count > 0 && mySeries.UnfilteredCount > 0 && (mySeries[mySeries.Count - 1].DateTime - mySeries[0].DateTime).TotalDays > 62.0)
                    {
                        extractValues();
                        DisableTimer();
                        fireDataReady();
                        SetStatusAsync(source.StatusCode, source.StatusDescription);
                        return;
                    }
                    else if (extractValues())
                    {
                        DisableTimer();
                        fireDataReady();
                        return;
                    }
                    // Progress is measured in bars for bar-count requests and otherwise in
                    // milliseconds of time covered. Example: a one-hour request whose series spans
                    // 15 minutes reports 900000 of 3600000.
                    if (RequestedBarCount != 0)
                        fireProgress(BarCount, mySeries.UnfilteredCount, BarCount, RequestedBarCount);
                    else if (mySeries.Count == 0)
                    {
                        fireProgress(0, 0, 0, 0);
                    }
                    else
                    {
                        int currentMS = (int)(mySeries[mySeries.Count - 1].DateTime - mySeries[0].DateTime).TotalMilliseconds;
                        DateTime endt = RequestedEndTime != null ? (DateTime)RequestedEndTime : EndTimeToRequest;
                        // An open-ended request measures progress up to the current time.
                        if (endt == DateTime.MaxValue)
                            endt = DateTime.UtcNow;
                        DateTime startt = RequestedStartTime != null ? (DateTime)RequestedStartTime : StartTimeToRequest;

                        int totalMS = (int)(endt - startt).TotalMilliseconds;
                        if (currentMS == 0)
                            fireProgress(0, 0, 0, 0);
                        else
                            fireProgress(BarCount, mySeries.UnfilteredCount, currentMS, totalMS);
                    }

                    // More data is requested unless all of these hold: enough bars, the requested
                    // start reached, the duration window covered and something collected. The
                    // method returns only if requestMoreData actually queued a request; otherwise
                    // the data collected so far is delivered.
                    if (!((RequestedBarCount <= 0 || BarCount >= RequestedBarCount)
                        && (RequestedStartTime == null 
                            || StartTime <= RequestedStartTime)
                        && (!(isDelta() && isInsideDelta(StartTime)) 
                            && StartTime != DateTime.MinValue))
                        && requestMoreData())
                        return;
                    DisableTimer();
                    fireDataReady();
                }
                else if (source.StatusCode == StatusCode.Error)
                {
                    // On error the result is cleared to empty before DataReady fires.
                    myTimes = new List<DateTime>();
                    DisableTimer();
                    fireDataReady();
                }
                SetStatusAsync(source.StatusCode, source.StatusDescription);
            }
        }

        /// <summary>
        /// True while lowerBound still lies within Delta of the end (the requested end if given,
        /// otherwise the newest collected time). Example: end 12:00 and Delta 2h give true for
        /// 10:30 and false for 9:00. Returns false when either time is unset.
        /// </summary>
        private bool isInsideDelta(DateTime lowerBound)
        {
            if (EndTime == DateTime.MinValue || lowerBound == DateTime.MinValue)
                return false;

            if (RequestedEndTime.HasValue ? 
                    RequestedEndTime.Value.Add(-Delta) <= lowerBound 
                    :
                    EndTime.Add(-Delta) <= lowerBound)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true only when a further page was queued. It refuses when the series did not
        /// grow since the last call, when it exceeds maxNumberOfTSRows (which also sets
        /// myMaximumNumberOfRecordsExceeded) and in alternate mode.
        /// </summary>
        private bool requestMoreData()
        {
            if (myPreviousDownloadedCount != -1 && mySeries.Count == myPreviousDownloadedCount)
            {
                log.debug("Not requesting more data at {0} ({2}) bars ({1} previously)", mySeries.Count, myPreviousDownloadedCount, mySeries.Count);
                return false;
            }
            else
                log.debug("Requesting more data at {0} ({1}) bars", mySeries.Count, mySeries.UnfilteredCount);
            myPreviousDownloadedCount = mySeries.Count;
            if (mySeries.Count > maxNumberOfTSRows)
            {
                log.debug("Exceeded limit of maximum number of TimeAndSales records.", (Exception)null);
                myMaximumNumberOfRecordsExceeded = true;
                return false;
            }
            if (altKit != null)
                return false;
            MessageQueuePoster.Post(new Action(mySeries.RequestMoreData));

            return true;
        }

        /// <summary>
        /// Unsubscribes from the series first, so no further status events can re-run the
        /// completion logic. Then it marks the record ready and notifies.
        /// </summary>
        private void fireDataReady()
        {
            if (mySeries != null)
            {
                mySeries.StatusChangedEvent -= new StatusChanged(series_StatusChangedEvent);
                mySeries.TimeAndSalesContentChanged -= new Action<TimeAndSalesSeries, int, int>(series_TimeAndSalesContentChanged);
                mySeries.TimeAndSalesContentInvalidated -= new Action<TimeAndSalesSeries>(series_TimeAndSalesContentInvalidated);
            }
            IsDataReady = true;
            DataReady?.Invoke(this);
        }

        /// <summary>
        /// A current count of 0 falls back to the downloaded count. Callers use 0 for an empty or
        /// zero-span series.
        /// </summary>
        private void fireProgress(int downloadedCount, int unfilteredDownloadedCount, int currentCount, int totalCount)
        {
            if (currentCount == 0)
                currentCount = downloadedCount;
            myProgress.Downloaded = downloadedCount;
            myProgress.Unfiltered = unfilteredDownloadedCount;
            myProgress.CurrentProgress = currentCount;
            myProgress.TotalProgress = totalCount;
            ProgressUpdate?.Invoke(this);
        }

        /// <summary>
        /// Unit codes are case-sensitive: "M" is months while "m" and "MIN" are minutes, and "Q" is
        /// three months. Any other unit, including "B", leaves the date unchanged.
        /// </summary>
        private static DateTime applyDelta(DateTime date, int offset, string unit)
        {
            switch (unit)
            {
                case "Y":
                    return date.AddYears(offset);
                case "Q":
                    return date.AddMonths(3 * offset);
                case "M":
                    return date.AddMonths(offset);
                case "W":
                    return date.AddDays(7 * offset);
                case "D":
                    return date.AddDays(offset);
                case "H":
                case "h":
                    return date.AddHours(offset);
                case "MIN":
                case "m":
                    return date.AddMinutes(offset);
                case "S":
                case "s":
                    return date.AddSeconds(offset);
                default:
                    return date;
            }
        }

        /// <summary>
        /// Parses each bound as either an OLE Automation date number (converted to UTC) or a
        /// duration such as "5D" or "100B". It fills the Requested... bounds, the wider
        /// ...ToRequest bounds, Delta, and the bar counts.
        /// </summary>
        private void initTimeRange(string start, string end, string barCount)
        {
            log.debug("Start: {0}, End: {1}, BarCount: {2}", start, end, barCount);

            StartTimeToRequest = DateTime.MinValue;
            EndTimeToRequest = DateTime.MinValue;

            int delta = 0;
            string unit = "";
            bool startIsDelta = false, endIsDelta = false;

            if (double.TryParse(start, NumberStyles.Number, CultureInfo.InvariantCulture, out double adStart))
            {
                RequestedStartTime = DateTime.FromOADate(adStart).ToUniversalTime();
                // The request starts one second early so an entry exactly at the requested start
                // is included.
                StartTimeToRequest = RequestedStartTime.Value.AddSeconds(-1d);
            }
            else
            {
                startIsDelta = parseDelta(start, out delta, out unit) && unit != "B";
                // A missing, unparsable or zero start defaults to one bar.
                if (delta == 0)
                {
                    startIsDelta = false;
                    unit = "B";
                    delta = 1;
                }
            }

            if (end == "")
                EndTimeToRequest = DateTime.MaxValue;
            else if (double.TryParse(end, NumberStyles.Number, CultureInfo.InvariantCulture, out double adEnd))
            {
                // Example: an end of 12:00:00 requests up to 12:00:01, while entries are accepted
                // up to 100 ticks (10 µs) before that.
                RequestedEndTime = DateTime.FromOADate(adEnd).ToUniversalTime().AddSeconds(1d);
                EndTimeToRequest = RequestedEndTime.Value;
                RequestedEndTime -= TimeSpan.FromTicks(100);
            }
            else
            {
                endIsDelta = parseDelta(end, out int endDelta, out string endUnit) && endUnit != "B";
                // A duration given as the end is used only when the start was not itself a
                // duration.
                if (!startIsDelta)
                {
                    delta = endDelta;
                    unit = endUnit;
                }
            }

            if (RequestedStartTime != null && endIsDelta)
            {
                // Absolute start with relative end: for example, a start with end "2H" requests up
                // to start plus 2h plus 1s.
                EndTimeToRequest = applyDelta(RequestedStartTime.Value, delta, unit).AddSeconds(1);
            }

            if (startIsDelta)
            {
                // Delta is measured from a fixed reference date, so month-based units get a fixed
                // length; "1M" from January 1 gives 31 days.
                DateTime dt = new DateTime(2000, 1, 1); // something that is not related to DST transition
                Delta = applyDelta(dt, delta, unit) - dt;
                if (RequestedEndTime != null)
                    StartTimeToRequest = applyDelta(RequestedEndTime.Value, -delta, unit).AddSeconds(-1d);
                else
                    StartTimeToRequest = applyDelta(Aggregation.Intraday1min.TruncateDateTime(DateTime.UtcNow, DayOfWeek.Friday), -delta, unit).AddSeconds(-1d);
            }

            if (RequestedStartTime == null && RequestedEndTime == null)
            {
                EndTimeToRequest = DateTime.MaxValue;
            }

            // An explicit bar count takes over only when the start or the end is empty; unparsable
            // text yields zero bars.
            if (barCount != "")
            {
                if (start == "" || end == "")
                {
                    int.TryParse(barCount, out delta);
                    unit = "B";
                }
            }

            if (unit == "B")
            {
                RequestedBarCount = delta;
                BarCountToRequest = delta;

                // A bar-count request with an absolute start first asks for a one-day window
                // starting at StartTimeToRequest.
                CurrentDelta = TimeSpan.FromDays(1);
                if (RequestedStartTime != null)
                    EndTimeToRequest = StartTimeToRequest.Add(CurrentDelta).AddSeconds(2d);
            }
        }

        /// <summary>
        /// Takes the first digits-then-letters run, so "15MIN" gives 15 and "MIN". Returns false
        /// with 0 and "" when no such run exists.
        /// </summary>
        private static bool parseDelta(string start, out int amount, out string unit)
        {
            amount = 0;
            unit = "";
            start.Trim('"');
            Match m = new Regex("([0-9]+)([a-zA-Z]+)").Match(start);
            if (m.Success)
            {
                amount = int.Parse(m.Groups[1].Value);
                unit = m.Groups[2].Value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stops the timer, detaches from the series and releases its reference, and releases any
        /// ErgonomicName still awaiting a name change.
        /// </summary>
        protected override void dispose()
        {
            DisableTimer();
            if (mySeries != null)
            {
                mySeries.StatusChangedEvent -= new StatusChanged(series_StatusChangedEvent);
                mySeries.TimeAndSalesContentChanged -= new Action<TimeAndSalesSeries, int, int>(series_TimeAndSalesContentChanged);
                mySeries.TimeAndSalesContentInvalidated -= new Action<TimeAndSalesSeries>(series_TimeAndSalesContentInvalidated);
                mySeries.DecrementRefCount();
                mySeries = null;
            }
            if (myAltErgonomicName != null)
            {
                myAltErgonomicName.ErgonomicNameChanged -= new ErgonomicNameChanged(AltErgonomicName_ErgonomicNameChanged);
                myAltErgonomicName.DecrementRefCount();
                myAltErgonomicName = null;
            }
        }

        /// <summary>
        /// The only advertised field is the JSON snapshot. ReadField returns a fixed placeholder
        /// string for it, and the data itself is exposed through Times, Series and GetInfoFor.
        /// </summary>
        public RecordField[] GetFields()
            => new RecordField[] { HistoricSnapshotRTDRecord.JsonSnapshot };

        public object ReadField(RecordField field)
        {
            if (field == StandardRecordFields.SYMBOL)
                return Symbol;
            if (field == HistoricSnapshotRTDRecord.JsonSnapshot)
                return "<not to be called>";
            return null;
        }

        public event FieldsChangedDelegate FieldsChangedEvent;

        public bool Initialized => true;

        /// <summary>
        /// Always a snapshot; assignments are ignored.
        /// </summary>
        public bool IsSnapshot
        {
            get { return true; }
            set { }
        }

        public void Refresh() { }

        /// <summary>
        /// Skipped if the status already left Downloading. The progress values start at -1, meaning
        /// nothing is known yet. This method is posted before requestInitialData.
        /// </summary>
        private void fireInitialStatus()
        {
            if (StatusCode != StatusCode.Downloading)
                return;
            myProgress = new TimeAndSalesJSONProgress();
            myProgress.Downloaded = myProgress.Unfiltered = myProgress.CurrentProgress = myProgress.TotalProgress = -1;
            FieldsChangedEvent?.Invoke(this, new RecordField[] { HistoricSnapshotRTDRecord.JsonSnapshot });
        }

        internal static string dateTimeToString(DateTime time)
            => time.ToString();

        /// <summary>
        /// Entries of generic type pass only if at least one of their fields is in NativeFields.
        /// All other entry types always pass.
        /// </summary>
        private bool ContainsAnyRequestedField(TimeAndSalesInfo tsInfo)
        {
            if (tsInfo is GenericTimeAndSalesInfo)
            {
                return ((IEnumerable<object>)(tsInfo as GenericTimeAndSalesInfo).Fields).Any(x => NativeFields.Contains(x));
            }
            return true;
        }
    }
}
