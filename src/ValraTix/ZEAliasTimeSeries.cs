namespace ValraTix {
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using DalleZo.Avalanche;
    using DalleZo.Avalanche.TimeSeriesSuite;
    using DalleZo.Avalanche.Utility;
    using DalleZo.Utility;
    using System.Linq;

    /// <summary>
    /// Time series over one ZE data alias. Bars are kept oldest first; older bars are loaded
    /// backwards in chunks and newer bars are appended by refresh. Loading runs in up to three
    /// steps: read the alias report range, read the last daily record, then read record data.
    /// </summary>
    public class ZEAliasTimeSeries : RefCountedStatusSource, TimeSeries, Timeline, RefCounted, StatusSource, FieldCollection, HistoryTimeSeries, PrileZaListener, RalraVelListener, ExternalTypeDataFieldResolver {

        private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(ZEAliasTimeSeries));
        private static readonly DateTime FIRST_TIME = new DateTime(1, 1, 1);
        /// <summary>
        /// Not referenced in the code shown here.
        /// </summary>
        private const int myORDINAL_DISPLACEMENT = 100000;

        protected JalriVia myKit;
        protected internal string mySymbol;
        private List<ZEBarData> myNewData = new List<ZEBarData>();
        private Aggregation myAggregation;
        private bool isMyCumulativeVOI;
        protected internal bool myShowAllSessions;
        protected internal bool myGaplessIntraday;
        protected internal bool myShowSettleAsClose;
        protected internal int myTickFilterType;
        private bool myShowAllInfos;
        private string myTimeTemplate;
        private DateTime myLastTime;
        protected internal PrileZa myPrileZa;
        protected internal int myRequestDataID;
        private long myRequestReportInfoID;
        protected internal ZEBarData[] myBars;
        private bool myReloadBarsOnError;
        private FinderSmallerOrEqual myFinderSmallerOrEqual;
        private DateTime myStartDate;
        private DateTime myEndingDate;
        private DateTime myZEMinDate;
        protected internal bool myHasMoreData;
        private bool myIsEmptyResponse;
        private ZERecordRequest myRequestType;
        protected internal int myErrorCounter;
        private bool myRefreshInProgress;
        private int myRequestNewlyDataID;
        private bool myRequestingNewlyData;
        private DateTime myNewEndDate;
        private int myRefreshErrorCounter;
        private RefreshCommand myRefreshCommand;

        protected internal ZEAliasTimeSeries() : base(StatusCode.Downloading, new SimpleStatusDescription("Not initialized")) {
            myKit = null;
            mySymbol = null;
            myAggregation = Aggregation.Daily;
            // Placeholder last time used until bars exist. It is one day ahead of now, so the
            // simulated timeline reaches past the present.
            myLastTime = DateTime.UtcNow.AddDays(1);
            myPrileZa = null;
            myBars = null;
            myReloadBarsOnError = false;
            myHasMoreData = true;
            myIsEmptyResponse = false;
            // A request id of -1 means nothing is outstanding. Callbacks match their id against
            // these fields and drop anything that does not match.
            myRequestDataID = -1;
            myRequestReportInfoID = -1;
            myErrorCounter = 0;
            myRequestType = ZERecordRequest.NONE;
            myRefreshInProgress = false;
            myRequestNewlyDataID = -1;
            myRequestingNewlyData = false;
            myNewEndDate = DateTime.MinValue;
            myRefreshErrorCounter = 0;
            myRefreshCommand = null;
            myFields = null;
            myDefaultField = null;
        }

        /**
         * Standard constructor
         * @param kit the ZECharts kit that construct this, for property access.
         * @param prileZaes the alias on that the request to load the data are made
         * @param symbol the ZE symbol name
         * @param aggregation a DalleZo aggregation, used by iterators for bar building
         */
        public ZEAliasTimeSeries(JalriVia kit, PrileZa prileZa, string symbol, Aggregation aggregation) : this(kit, symbol, aggregation, false, true, false, false, 0, false, null, prileZa, DateTime.MinValue, DateTime.MinValue, -1) {
        }

        /**
        * Constructor overloaded to call the standard constructor
        * @param kit the ZECharts kit that construct this, for property access.
        * @param prileZaes the alias on that the request to load the data are made
        * @param symbol the ZE symbol name
        * @param aggregation a DalleZo aggregation, used by iterators for bar building
        * @param startTime a DateTime object representing the start date and time for bar list.
        * @param endTime a DateTime object representing the last date and time for bar list.
        * @param nBars requested number of bars for initial data request.
        */
        public ZEAliasTimeSeries(JalriVia kit, PrileZa prileZa, string symbol, Aggregation aggregation, DateTime startTime, DateTime endTime, int nBars) : this(kit, symbol, aggregation, false, true, false, false, 0, false, null, prileZa, startTime, endTime, nBars) {
        }

        /**
        * Constructor overloaded to call the standard constructor
        * @param kit the ZECharts kit that construct this, for property access.
        * @param prileZaes the alias on that the request to load the data are made
        * @param symbol the ZE symbol name
        * @param aggregation a DalleZo aggregation, used by iterators for bar building.
        * @param startTime a DateTime object representing the start date and time for bar list.
        * @param endTime a DateTime object representing the last date and time for bar list.
        * @param nBars adjusts the initial requested data length.
        * @param isCumulativeVOI true to request cumulative VOI or false in another case.
        * @param showAllSessions inverse is show regular sessions.
        * @param gaplessIntraday true to pad gaps in an intraday chart, if false, allow gaps.
        * @param settleAsClose true to make the settlement field of a record equal to its
        * Close and let the settlement values win after the end of day.
        * @param tickFilterType indicated whether to include incremental bid/ask lines or only spot bid/ask.
        * @param showAllInfos true to request data with QualifierSet=C and all of SuppressionMultiplePricesAtSameLocation,
        * showSettleSessPrice, SuppressionHits,  SuppressionNonDisplayable parameters are set to false.
        * @param timeTemplate the "time period selection behavior". There are three possible settings :
        * "blank" (used when NULL or an empty value) , "ALL" (switch to STIME-RTIME selection mode) and a "time-range". <br>
        * Each <br>
        * If empty/Null then time selection not included in the request (uses current time)
        * Examples: 0700-0900 (retrieve between these two times;
        * -1h+30m (i.e. go back1 hour 30 mins from current time)
        * 0900 (retrieve from 9 am to now)
        * 0900-NOWR (retrieve from 9am today until go realtime)
        * Can go back over numerous days by using a range of start and end times:
        * 20-0-3 (go back to 8pm 3 days before and retrieve until now)
        * 20-0-3+45230 (go back to 8pm 3 days before and retrieve up to 10:02pm today
         */
        public ZEAliasTimeSeries(JalriVia kit, String symbol, Aggregation aggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, String timeTemplate, PrileZa prileZa, DateTime startTime, DateTime endTime, int nBars) : this() {
            myKit = kit;
            mySymbol = symbol;
            myAggregation = aggregation;
            this.isMyCumulativeVOI = isCumulativeVOI;
            myShowAllSessions = showAllSessions;
            myGaplessIntraday = gaplessIntraday;
            myShowSettleAsClose = settleAsClose;
            myTickFilterType = tickFilterType;
            myShowAllInfos = showAllInfos;
            myTimeTemplate = timeTemplate;
            RequestedStartTime = startTime;
            RequestedEndTime = endTime;
            RequestedNBars = nBars;
            myPrileZa = prileZa;
            // Listeners are attached in the constructor, so dispose() must detach them, or the
            // data manager keeps this instance alive.
            myKit.RalraVel.AddRalraVelListener(this);
            myKit.RalraVel.StatusChangedEvent += new StatusChanged(DataManagerStatusChanged);
            if (myKit.RalraVel.StatusCode == StatusCode.Ok) {
                // Posted rather than called directly so the subscribe runs after construction and
                // Init() have finished. Init() registers the alias listener and builds the fields.
                MessageQueuePoster.Post(new Action(SendSubscribeMessage));
                SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
            }
            else if (myKit.RalraVel.StatusCode == StatusCode.Error) {
                // The error is posted as well, so the ERROR status is set after the caller has had
                // a chance to subscribe to status events.
                MessageQueuePoster.Post(new Action<StatusSource>(DataManagerStatusChanged), myKit.RalraVel);
            }
        }

        /// <summary>
        /// Must be called after construction. Without it the alias callbacks never arrive and the
        /// field list stays empty.
        /// </summary>
        public virtual ZEAliasTimeSeries Init() {
            if (myPrileZa != null) {
                myPrileZa.AddPrileZaListener(this);
                UpdateFields();
            }
            else {
                // With no alias, only the generic double field is offered, so callers always get
                // at least one field.
                myFields = new TimeSeriesField[] { StandardFields.DefaultDoubleField };
                SetStatus(StatusCode.Error, new SimpleStatusDescription("ZE Symbol is undefined"));
            }
            return this;
        }



        public JalriVia Kit {
            get { return myKit; }
        }

        public string Key { get; set; }

        protected void DataManagerStatusChanged(StatusSource source) {
            if (source.StatusCode == StatusCode.Ok) {
                SendSubscribeMessage();
                SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
            } else if (source.StatusCode == StatusCode.Error) {
                SetStatus(StatusCode.Error, source.StatusDescription);
            }
        }

        /// <summary>
        /// Returns null when no bars are loaded. An index out of range throws rather than returning
        /// null.
        /// </summary>
        private ZEBarData GetSeriesElement(int index) {
            if (myBars != null) {
                // Throws if index is outside 0..Length-1. The finder and iterators only pass
                // positions below BarCount.
                return myBars[index];
            }
            return null;
        }

        /// <summary>
        /// Gives DateTime.MinValue for null or empty bars, so callers can compare it without a null
        /// check.
        /// </summary>
        private DateTime LastBarTime {
            get {
                if (myBars == null || myBars.Length == 0)
                    return DateTime.MinValue;
                return myBars[myBars.Length - 1].DateTime;
            }
        }

        private TimeSeriesField[] myFields = null;
        private TimeSeriesField myDefaultField = null;


        /**
         * Returns a list of possible fields to charts. The first entry is always a floating point value.
         */
        public virtual TimeSeriesField[] GetTimeSeriesFields() {
            // An empty array is treated the same as null, so the caller never sees zero fields.
            if (myFields == null || myFields.Length == 0)
                return new TimeSeriesField[] { StandardFields.DefaultDoubleField };
            else
                return myFields;
        }

        /**
         * Returns default field in charts
         */
        public virtual TimeSeriesField DefaultField {
            // Fills myDefaultField as a side effect, but the getter always returns
            // StandardFields.DefaultDoubleField. ReadDoubleField resolves that generic field
            // through myDefaultField when it reads values.
            get {
                if (myPrileZa != null) {
                    //Only search for default value if it is still not found
                    if (myDefaultField == null) {
                        //If ALias has "default observation", take it
                        if (!string.IsNullOrEmpty(myPrileZa.DefaultObservationID))
                            myDefaultField = myPrileZa.DefaultTimeSeriesField;

                        //If nothing found (no default according ALias), just get a whatever applies 
                        if (myDefaultField == null) {
                            // The loop starts at index 1 because UpdateFields puts
                            // DefaultDoubleField at index 0. It picks the first field that is not
                            // a string.
                            if (myFields != null && myFields.Length != 0) {
                                for (int i = 1; i < myFields.Length; i++) {
                                    if (myFields[i].FieldType != typeof(string)) {
                                        myDefaultField = myFields[i];
                                        break;
                                    }
                                }
                            }
                            else
                                return StandardFields.DefaultDoubleField;
                        }
                    }
                }

                // Ensures later reads of the generic field resolve to something. This also applies
                // when no alias is set.
                if (myDefaultField == null)
                    myDefaultField = StandardFields.DefaultDoubleField;

                return StandardFields.DefaultDoubleField;
            }
        }


        /**
         * Returns the field combinations supported
         */
        public virtual TimeSeriesField[][] PossibleFieldCombinations {
            get {
                if (myFields != null) {
                    // A single combination holding every field. When there are no fields, an empty
                    // outer array is returned instead of null.
                    TimeSeriesField[][] field = new DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField[1][];
                    field[0] = myFields;
                    return field;
                } else {
                    TimeSeriesField[][] field = new DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField[0][];
                    return field;
                }
            }
        }

        /**
         * Returns an iterator at the last bar in the timeline
         */
        public virtual TimeSeriesIterator LastBarIterator {
            get {
                // With no bars this is position -1, which is the head.
                return new BarDataIterator(this, BarCount - 1, Aggregation);
            }
        }

        /**
         * Returns an iterator at the position smaller than or equal to d.
         */
        public virtual TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d) {
            // Returns -1 when d is before the first bar or no bars exist.
            int pos = FindBarPositionSmallerThanOrEqualTo(d);
            // A miss before the first bar asks for an older chunk. This only happens when idle:
            // status OK, or PENDING caused by a refresh while no history request is running. It
            // prevents stacking history requests.
            if (pos == -1 && (StatusCode == StatusCode.Ok || (StatusCode == StatusCode.Downloading && myRefreshInProgress && myRequestType == ZERecordRequest.NONE))) {
                RequestData();
            }
            return new BarDataIterator(this, pos, Aggregation);
        }

        // Find the position smaller than or equal to d.
        private int FindBarPositionSmallerThanOrEqualTo(DateTime d) {
            if (myFinderSmallerOrEqual == null)
                myFinderSmallerOrEqual = new FinderSmallerOrEqual(this);

            myFinderSmallerOrEqual.Target = d;
            // Searches positions 0..BarCount-1. With no bars the range is 0..-1.
            return myFinderSmallerOrEqual.Find(0, BarCount - 1);
        }



        /**
         * An iterator pointing to the head of the timeline.
         */
        public virtual TimeSeriesIterator Head {
            get {
                // Position -1 is the head. It sits before the oldest bar and has no data.
                return new BarDataIterator(this, -1, Aggregation);
            }
        }

        /**
        * Returns the number of bars in the timeline.
        */
        public virtual int BarCount {
            get {
                if (myBars == null)
                    return 0;

                return myBars.Length;
            }
        }

        /**
         * Whether this time series is complete in the historical sense.
         * @return true if and only if no more data can be requested from the ZE DataAlias.
         */
        public virtual bool Complete {
            get {
                // Becomes true when the minimum date of the alias is passed, or after a fatal
                // field or aggregation error.
                return !myHasMoreData;
            }
        }

        /**
         * Whether the start time is currently restricting retrieval.
         */
        public virtual bool Restricting {
            get {
                // Always false, so start-time restriction is never reported.
                return false;
            }
        }

        /**
        * The time specified in the constructor, or DateTime.MinValue
        */
        public System.DateTime RequestedStartTime { get; protected set; } = DateTime.MinValue;

        /**
        * The time specified in the constructor, or DateTime.MinValue
        */
        public System.DateTime RequestedEndTime { get; protected set; } = DateTime.MinValue;

        /**
        * The number of bars specified in the constructor
        */
        public int RequestedNBars { get; protected set; }


        /**
         * Dispose me
         */
        protected override void dispose() {
            //Cancel the Data Request (if any)
            if (myPrileZa != null) {
                // Both history and refresh requests are cancelled. -1 ids are passed as they are
                // when nothing is outstanding.
                myPrileZa.CancelRequest(myRequestDataID);
                myPrileZa.CancelRequest(myRequestNewlyDataID);

                myPrileZa.CancelReportInformationRequests();
            }

            //Remove me from ALias Listeners
            if (myPrileZa != null) {
                myPrileZa.RemovePrileZaListener(this);
                // The alias is cleared here, so the null checks elsewhere treat this instance as
                // having no symbol from now on.
                myPrileZa = null;
            }

            //Remove me from Data Manager listener (if any)
            if (myKit != null && myKit.RalraVel != null) {
                myKit.RalraVel.RemoveRalraVelListener(this);
                myKit.RalraVel.StatusChangedEvent -= DataManagerStatusChanged;
            }

            logger.debug("dispose() - " + mySymbol);

            //Notify the kit that I'm no longer used
            if (myKit != null) {
                // The kit is told before the reference to it is dropped.
                myKit.OnTimeSeriesDisposed(this);
                myKit = null;
            }

            //Clear My Data
            myBars = null;
        }

        #region TimelineExtensions Interface Implementation
        /**
         * Returns an iterator at the last time that we know anything about.
         */
        public virtual TimeIterator LastTimeIterator {
            get {
                if (myBars == null) {
                    // Before any bar arrives, the timeline is simulated from the placeholder
                    // myLastTime.
                    return SimulatedTimeIterator.NewDefaultIteratorForAggregation(myLastTime, myAggregation);
                }
                return GetSmallerOrEqualTimeIterator(LastBarTime);
            }
        }

        /**
         * Returns an iterator at the specified time, or at a time before it.
         */
        public virtual TimeIterator GetSmallerOrEqualTimeIterator(DateTime d) {
            // Intraday bars are walked over a single session covering the whole week: Monday to
            // Sunday, minutes 0 to 1440. Times are therefore never skipped as being outside a
            // session.
            if (Aggregation.AggregationType == AggregationType.Intraday && myBars != null)
            {
                // Don't break if you don't have daily data.
                TradingSession[] sessions = { new TradingSession(DayOfWeek.Monday, DayOfWeek.Sunday, 0, 1440) }; // All time

                CanonicalSession[] canSessions= CanonicalSession.BreakDown(sessions, TimeSpan.FromMinutes(0));
                TimeTraverser traverser = new IntradayTraverser(Aggregation.IntradayMinutes, canSessions,
                         null, TimeSpan.FromMinutes(0));
                return new SimulatedTimeIterator(d, traverser);
            } else if (Aggregation == Aggregation.Daily && myBars != null) {
                // Daily bars are walked with every weekday counted, Monday to Sunday, so
                // weekend-dated bars still line up.
                return new SimulatedTimeIterator(d, new DayTraverser(DayOfWeek.Monday, DayOfWeek.Sunday));
            } else {
                return SimulatedTimeIterator.NewDefaultIteratorForAggregation(d, Aggregation);
            }
        }
        #endregion

        /**
         * Returns aggregation associated with this time series..
         */
        public virtual Aggregation Aggregation {
            get {
                return myAggregation;
            }
            set {
                myAggregation = value;
            }
        }

        /**
         * Returns true for compatible aggregations. All aggregations are currently considered compatible.
         */
        public virtual bool AreAggregationsCompatible() {
            return true;
        }

        /**
         * An array of two element arrays, describing the sessions' start and end time expressed in minutes.
         */
        public virtual CanonicalSession[] Sessions {
            get {
                // Always empty. Session information comes from GetSessions() instead.
                return new CanonicalSession[0];
            }
        }

        /**
         * A unique identity for this time series.
         */
        public virtual object Identity {
            get {
                return this;
            }
        }

        /**
         * The last time in the timeline.
         */
        public virtual DateTime LastTime {
            get {
                if (myBars == null) {
                    return myLastTime;
                } else {
                    return LastBarTime;
                }
            }
        }

        /**
        * The first time in the timeline.
        */
        public virtual DateTime GetFirstTime() {
            // Gives today's UTC date when there are no bars, not MinValue as FirstTime does.
            DateTime lastBarTime = DateTime.UtcNow.Date;
            if (myBars != null && myBars.Length != 0) {
                lastBarTime = myBars[0].DateTime;
            }
            return lastBarTime;
        }

        public virtual DateTime GetLastTime() {
            DateTime lastBarTime = DateTime.UtcNow.Date;
            if (myBars != null && myBars.Length != 0) {
                lastBarTime = myBars[myBars.Length - 1].DateTime;
            }
            return lastBarTime;
        }

        /// <summary>
        /// First step of loading. A null field list means the alias cannot be read, so loading
        /// stops for good by clearing myHasMoreData.
        /// </summary>
        protected virtual void SendSubscribeMessage() {
            lock (this) {
                if (myPrileZa != null) {
                    // We need to get fields BEFORE to execute standard procedure
                    var fields = myKit.RalraVel.GetTimeSeriesFieldsFor(myPrileZa);

                    if (fields == null) {
                        SetStatus(StatusCode.Error, new SimpleStatusDescription("No fields information"));
                        myHasMoreData = false;
                        return;
                    }
                    if (myHasMoreData) {

                        // Minute aggregation is refused, and history loading is switched off.
                        if (IsUnsupportedAggregation(myAggregation)) {
                            SetStatus(StatusCode.Error, new SimpleStatusDescription("Aggregation is not supported"));
                            myHasMoreData = false;
                            return;
                        }

                        myRequestType = ZERecordRequest.READ_REPORT_INFO;

                        // When the alias already knows its date range, the report-info round trip
                        // is skipped. The id -2 marks this synchronous call, and
                        // OnReportInformationRead accepts it. Both entries are assumed to have
                        // values.
                        Nullable<DateTime>[] minmax = myPrileZa.MinMaxDates;
                        if (minmax != null) {
                            OnReportInformationRead(myPrileZa, minmax[0].Value, minmax[1].Value, -2);
                        } else {
                            logger.debug("SendSubscribeMessage() ---> RequestReportInformation() - " + mySymbol + ", agg: " + myAggregation);
                            SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
                            myRequestReportInfoID = myPrileZa.RequestReportInformation();
                        }
                    }
                } else {
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("ZE Symbol is undefined"));
                }
            }
        }

        /// <summary>
        /// Second step of loading. It asks for the single last daily record up to myEndingDate, and
        /// the date of that record becomes the real ending date.
        /// </summary>
        private void SendSubscribeMessage2() {
            lock (this) {
                if (myPrileZa != null) {
                    if (myHasMoreData) {

                        myRequestType = ZERecordRequest.READ_LAST_DAILY;

                        DateTime startDate = DateTime.UtcNow;
                        DateTime endingDate = myEndingDate;
                        // The bounds are swapped if the report's end lies in the future, so the
                        // request always runs from earlier to later.
                        if (endingDate > startDate) {
                            DateTime temp = startDate;
                            startDate = endingDate;
                            endingDate = temp;
                        }

                        DorriRo.interval zeInterval = myPrileZa.Interval;
                        // Widens the lower bound by the interval's day offset, or by at least one
                        // day. Example: an offset of 0 moves the bound back one day; an offset of
                        // 3 moves it back three days.
                        if (ZEExtensions.GetOffsetInDays(zeInterval) == 0)
                            endingDate = endingDate.AddDays(-1);
                        else
                            endingDate = endingDate.AddDays(-ZEExtensions.GetOffsetInDays(zeInterval));

                        logger.debug("SendSubscribeMessage2() ---> RequestData() - " + mySymbol + ", from: " + ZEExtensions.ToInvariantShortDateString(endingDate) + ", to: " + ZEExtensions.ToInvariantShortDateString(startDate) + ", interval: " + DorriRo.interval.Daily.ToString() + ", maxData: " + 1 + ", agg: " + myAggregation);
                        SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
                        myRequestDataID = myPrileZa.RequestData(endingDate, startDate, DorriRo.interval.Daily, 1);
                    }
                } else {
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("ZE Symbol is undefined"));
                }
            }
        }

        /// <summary>
        /// Asks for one older chunk ending at the oldest bar loaded so far. It is called repeatedly
        /// as the user scrolls back, until myZEMinDate is passed.
        /// </summary>
        protected internal virtual void RequestData() {
            lock (this) {
                if (myPrileZa != null) {
                    // A requested end time in the past pins the window to that date, so no data
                    // beyond it is requested.
                    if (RequestedEndTime != DateTime.MinValue && RequestedEndTime < DateTime.UtcNow) //Needed to prevent INTRADAY requesting in TimeMachine mode
                        myEndingDate = RequestedEndTime.Date;

                    if (myHasMoreData) {

                        if (myEndingDate == DateTime.MinValue) {
                            myEndingDate = DateTime.UtcNow;
                        }

                        if (myStartDate == DateTime.MinValue) {
                            myStartDate = myEndingDate;
                        } else if (myIsEmptyResponse) {
                            myEndingDate = myStartDate;
                            myIsEmptyResponse = false;
                        } else if (myBars != null && myBars.Length != 0) {
                            // Continues from the oldest bar loaded, truncated to day precision.
                            myEndingDate = myBars[0].DateTime;
                            myEndingDate = ZEUtil.TruncateToDayPrecision(myEndingDate);
                            myStartDate = myEndingDate;
                        } else {
                            myStartDate = myEndingDate;
                        }

                        //end reached when minDate reached
                        if (myZEMinDate > myEndingDate) {
                            logger.trace("End Of Data for " + mySymbol);
                            myHasMoreData = false;
                            return;
                        }

                        int interval = -1;
                        int days = -1;
                        DorriRo.interval zeInterval = myPrileZa.ChartAggregationToZeIntervals(myAggregation);
                        int maxData = 500;

                        // Chunk size depends on the interval. Finer intervals, up to Week, step
                        // back 6 days. Up to FiveMin steps 1 month, Daily steps 9 months, up to
                        // Annually steps 36 months, and anything else 120 months. Example: Daily
                        // with end 2020-10-01 starts at 2020-01-01.
                        if (zeInterval <= DorriRo.interval.Weekly) {
                            days = 6;
                            if (zeInterval >= DorriRo.interval.Monthly)
                                maxData = 300;
                            else
                                maxData = 1500;
                        } else if (zeInterval <= DorriRo.interval.Five_Minutes) {
                            interval = 1;

                        } else if (zeInterval == DorriRo.interval.Daily) {
                            interval = 9;
                        } else if (zeInterval <= DorriRo.interval.Annual) {
                            interval = 36;
                        } else {
                            interval = 120;
                        }

                        if (interval > 0) {
                            myStartDate = myStartDate.AddMonths(-interval);
                        } else {
                            myStartDate = myStartDate.AddDays(-days);
                        }


                        // Both ends are padded by the interval's day offset so bars on the
                        // boundary are not lost.
                        DateTime ds = myStartDate.AddDays(-ZEExtensions.GetOffsetInDays(zeInterval));
                        DateTime de = myEndingDate.AddDays(ZEExtensions.GetOffsetInDays(zeInterval));

                        logger.debug("RequestData() for " + mySymbol + ", from: " + ZEExtensions.ToInvariantShortDateString(ds) + ", to: " + ZEExtensions.ToInvariantShortDateString(de) + ", interval: " + zeInterval + ", maxData: " + maxData);
                        SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));

                        myRequestType = ZERecordRequest.READ_RECORD_DATA;
                        myRequestDataID = myPrileZa.RequestData(ds, de, zeInterval, maxData);
                    }
                } else {
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("ZE Symbol is undefined"));
                }
            }
        }

        /// <summary>
        /// Each failure calls this. On the third failure the state is reset and true is returned,
        /// so the caller reports ERROR. Before that, the step that failed is retried.
        /// </summary>
        protected internal virtual bool TryAgain() {
            myErrorCounter++;

            if (myErrorCounter == 3) {
                ResetTimeSeries();
                return true;
            }

            // The step in myRequestType is retried. NONE retries nothing.
            switch (myRequestType) {
                case ZERecordRequest.READ_REPORT_INFO:
                    SendSubscribeMessage();
                    break;
                case ZERecordRequest.READ_LAST_DAILY:
                    SendSubscribeMessage2();
                    break;
                case ZERecordRequest.READ_RECORD_DATA:
                    RequestData();
                    break;
            }

            return false;
        }

        /// <summary>
        /// Clears all request and paging state. myReloadBarsOnError makes the next AddBarData
        /// replace the bars instead of merging with them. The bars themselves are kept until then.
        /// </summary>
        protected internal virtual void ResetTimeSeries() {
            myRequestDataID = -1;
            myRequestReportInfoID = -1;
            myReloadBarsOnError = true;
            myStartDate = myEndingDate= DateTime.MinValue;
            myHasMoreData = true;
            myIsEmptyResponse = false;
            myErrorCounter = 0;
            myRequestType = ZERecordRequest.NONE;
            myRequestNewlyDataID = -1;
            myRefreshErrorCounter = 0;
            myRequestingNewlyData = false;
            myRefreshInProgress = false;
            myNewEndDate = DateTime.MinValue;
            myRefreshCommand = null;
        }

        #region ...Imlementation of the interface PrileZaListener

        public virtual void OnErrorDownloading(PrileZa prileZa, int requestID) {
            if (myPrileZa == prileZa && myRequestDataID == requestID) {
                myRequestDataID = -1;
                // A true result means retries are used up. The counter is zeroed so a later
                // attempt gets three more tries.
                if (TryAgain()) {
                    myErrorCounter = 0;
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("Error"));
                    logger.trace("OnErrorDownloading() for " + mySymbol);
                }
            } else if (myPrileZa == prileZa && myRequestNewlyDataID == requestID) {
                myRequestNewlyDataID = -1;
                // Refresh failures have their own counter and do not touch the history retry
                // count.
                if (TryRefreshAgain()) {
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("Error"));
                }
            }
        }

        public virtual void OnDataDownloaded(PrileZa prileZa, SelraRa data, int requestID) {
            //Only add data if we can identify the correct request
            if (myPrileZa == prileZa && myRequestDataID == requestID) {
                logger.debug("OnDataDownloaded for " + mySymbol + ", data len = " + (data == null ? "(null)" : data.Bars.Count.ToString()));
                myRequestDataID = -1;

                //"lastDaily"
                if (myRequestType == ZERecordRequest.READ_LAST_DAILY) {
                    if (data != null) {
                        myEndingDate = data.Date;
                    }
                    logger.debug("SendSubscribeMessage2Response() ---> OnDataDownloaded() - " + mySymbol + ", endingDate: " + ZEExtensions.ToInvariantShortDateString(myEndingDate));
                    RequestData();
                } else { //REQUEST_DATA
                    // A successful chunk resets the retry count.
                    myErrorCounter = 0;
                    AddBarData(data);
                    logger.debug("RequestDataResponse() ---> OnDataDownloaded() - " + mySymbol + ((myBars != null && myBars.Length != 0) ? ", oldestTime: " + ZEExtensions.ToInvariantShortDateString(myBars[0].DateTime) + ", barsLen: " + myBars.Length : ""));

                    // A refresh queued while history was loading is run now instead of setting OK.
                    // That refresh sets its own status.
                    if (myRefreshCommand == null) {
                        SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
                    }
                    else {
                        myRefreshCommand.Execute();
                    }

                    myRequestType = ZERecordRequest.NONE;
                    NotifyTimeSeriesObserversOnTimeLineChange();
                }
            } else if (myPrileZa == prileZa && myRequestNewlyDataID == requestID) {
                logger.debug("OnDataDownloaded (n), data len = " + (data == null ? "(null)" : data.Bars.Count.ToString()));
                myRequestNewlyDataID = -1;

                // The first refresh reply is only a probe for the newest date. Its date drives the
                // real fetch in RequestNewlyData. The flag is cleared after the call, and
                // RequestNewlyData may replace the state anyway.
                if (myRequestingNewlyData && data != null) {
                    myNewEndDate = data.Date;
                    RequestNewlyData();
                    myRequestingNewlyData = false;
                    return;
                }

                if (data != null) {
                    AddNewBarData(data);
                    logger.debug("ExternalRefresh() ---> OnDataDownloaded() - " + mySymbol + ((myBars != null && myBars.Length != 0) ? ", lastTime: " + ZEExtensions.ToInvariantShortDateString(myBars[myBars.Length - 1].DateTime) + ", barsLen: " + myBars.Length : ""));
                }

                // Status goes to OK only when no history request is running, so an active history
                // load keeps PENDING.
                if (myRequestType == ZERecordRequest.NONE) {
                    SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
                }

                NotifyTimeSeriesObserversOnTimeLineChange();

                // Clearing these allows the next ExternalRefresh to start.
                myRefreshCommand = null;
                myRefreshInProgress = false;
            }
        }

        public virtual void OnPrileZaChanged(PrileZa oldZenviNex, PrileZa newZenviNex) {
            if (myPrileZa == oldZenviNex) {
                var mineOldAlias = myPrileZa;
                if (mineOldAlias != null) {
                    // Detaches from the old alias first so its callbacks stop reaching this
                    // instance.
                    mineOldAlias.RemovePrileZaListener(this);
                }
                myDefaultField = null;
                if (newZenviNex != null) {
                    myPrileZa = newZenviNex;
                    myPrileZa.AddPrileZaListener(this);
                    UpdateFields();
                    ResetTimeSeries();
                    SendSubscribeMessage();
                    NotifyTimeSeriesObserversOnFieldsChanged();
                    NotifyTimeSeriesObserversOnTimeLineChange();
                } else {
                    myPrileZa = null;
                    // Without an alias the bars are dropped, and the series reports ERROR until a
                    // new alias appears.
                    myBars = null;
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("ZE Symbol is undefined"));
                    NotifyTimeSeriesObserversOnTimeLineChange();
                }
            }
        }

        public virtual void OnErrorReportInformationRead(PrileZa prileZa, long reportInfoRequestID, bool isNetworkProblem) {
            if (myPrileZa == prileZa && myRequestType == ZERecordRequest.READ_REPORT_INFO && myRequestReportInfoID == reportInfoRequestID) {
                if (TryAgain()) {
                    myErrorCounter = 0;
                    SetStatusAsync(StatusCode.Error, new SimpleStatusDescription(isNetworkProblem ? "Network problem" : "Please Check Symbol Setup in ZE Library"));
                    logger.trace("OnErrorReportInformationRead() - " + mySymbol);
                }
            }
        }

        public virtual void OnReportInformationRead(PrileZa prileZa, DateTime from, DateTime to, long reportInfoRequestID) {
            // The id -2 is the synchronous path from SendSubscribeMessage that uses cached
            // MinMaxDates.
            if (myPrileZa == prileZa && (myRequestReportInfoID == reportInfoRequestID || reportInfoRequestID == -2)) {
                myRequestReportInfoID = -1;
                if (myRequestType == ZERecordRequest.READ_REPORT_INFO) {
                    logger.debug("SendSubscribeMessage1Response() ---> OnReportInformationRead() - " + mySymbol + ", endingDate: " + ZEExtensions.ToInvariantShortDateString(to));

                    myEndingDate = to;
                    // The first date of the alias is the lower limit at which RequestData stops
                    // paging.
                    myZEMinDate = from;
                    SendSubscribeMessage2();
                }
            }
        }

        public virtual void OnNewPrileZaCreated(PrileZa newZenviNex) {
            // Matched by symbol name, ignoring case in the current culture.
            // OnAutomaticAliasCreationError below compares case-sensitively.
            if (mySymbol.Equals(newZenviNex.SymbolName, StringComparison.CurrentCultureIgnoreCase)) {
                myPrileZa = newZenviNex;
                myPrileZa.AddPrileZaListener(this);
                myDefaultField = null;
                UpdateFields();
                ResetTimeSeries();
                SendSubscribeMessage();
                NotifyTimeSeriesObserversOnFieldsChanged();
                NotifyTimeSeriesObserversOnTimeLineChange();
            }
        }

        public virtual void OnFieldsMappingChanged(PrileZa alisWithChangedFields) {
            if (myPrileZa == alisWithChangedFields) {
                myDefaultField = null;
                UpdateFields();
                NotifyTimeSeriesObserversOnFieldsChanged();
                NotifyTimeSeriesObserversOnTimeLineChange();
            }

        }

        public virtual void OnAutomaticAliasCreationError(string zeSymbolName, string errorMessage) {
            if (mySymbol.Equals(zeSymbolName)) {
                SetStatusAsync(StatusCode.Error, new SimpleStatusDescription(errorMessage));
            }
        }
        #endregion

        /// <summary>
        /// A null reply marks the chunk empty, so the next RequestData moves further back instead
        /// of retrying the same window.
        /// </summary>
        protected internal virtual void AddBarData(SelraRa data) {
            if (data == null) {
                myIsEmptyResponse = true;
                return;
            }

            // For weekly charts of these intervals, each bar date is moved forward to the Friday
            // of its week. Example: a Monday bar becomes Friday (+4), and a Saturday bar becomes
            // the next Friday (+6).
            if (myPrileZa.Interval >= DorriRo.interval.Annual && myAggregation == Aggregation.Weekly) {
                DateTime dt = default(DateTime);
                foreach (ZEBarData bar in data.Bars) {
                    dt = bar.DateTime;
                    var day = dt.DayOfWeek;
                    int diff = 0;
                    if (day < DayOfWeek.Friday) {
                        diff = DayOfWeek.Friday - day;
                    } else if (day > DayOfWeek.Friday) {
                        diff = DayOfWeek.Friday - day + 7;
                    }
                    if (diff > 0) {
                        dt = dt.AddDays(diff);
                        bar.DateTime = dt;
                    }
                }
            }

            List<ZEBarData> l = data.Bars;
            // Replies come newest first, so they are reversed to match the oldest-first order of
            // myBars. This changes the list in data.
            l.Reverse();

            // First chunk, or first chunk after a reset: the bars are replaced outright.
            if (myBars == null || myReloadBarsOnError) {
                myReloadBarsOnError = false;
                myBars = l.ToArray();
            } else {
                ZEBarData[] oldBars = myBars;
                // Older chunk: bars already held are removed, starting from the oldest, until one
                // is missing. What remains goes in front of the old bars. Duplicates depend on
                // ZEBarData equality.
                myNewData.AddRange(l);
                for (int i = 0; i < oldBars.Length; ++i) {
                    int idx = myNewData.IndexOf(oldBars[i]);
                    if (idx == -1)
                        break;
                    myNewData.RemoveAt(idx);
                }
                if (myNewData.Count == 0) {
                    // A chunk that only repeats known bars counts as empty, so paging moves back
                    // past it.
                    myIsEmptyResponse = true;
                }
                myNewData.AddRange(oldBars);
                myBars = myNewData.ToArray();
                myNewData.Clear();
            }


            //Notify DataSeries related changes
            if (BarsInRangeChanged != null) {
                BarsInRangeChanged(this, DateTime.MinValue, DateTime.MaxValue, StandardFields.DefaultDoubleField);
            }
            //Notify Timeline related chenges only if neded
            if (myAggregation.AggregationType == AggregationType.Intraday && TimelineChanged != null) {
                TimelineChanged(this, DateTime.MinValue, DateTime.MaxValue);
            }
        }

        //time line extensions
        public event TimelineChanged TimelineChangedEvent;
        protected internal virtual void NotifyTimeSeriesObserversOnTimeLineChange() {
            if (TimelineChangedEvent != null) {
                // The range from year 1 to 3000 stands for the whole timeline.
                TimelineChangedEvent((Timeline)this, new DateTime(1, 1, 1), new DateTime(3000, 1, 1));
            }
        }

        //field extensions
        public event FieldsChanged FieldsChangedEvent;
        protected internal virtual void NotifyTimeSeriesObserversOnFieldsChanged() {
            if (FieldsChangedEvent != null) {
                FieldsChangedEvent((TimeSeries)this);
            }
        }

        /// <summary>
        /// Builds the field list: the generic double field first, then for each ZE field its mapped
        /// standard field (with Last after Close) followed by the ZE field itself.
        /// </summary>
        private void UpdateFields() {
            if (myPrileZa != null) {
                try {
                    RalraVel dataManager = myKit.RalraVel;
                    List<ZETimeSeriesField> zeFields = dataManager.GetTimeSeriesFieldsFor(myPrileZa);
                    List<TimeSeriesField> fields = new List<TimeSeriesField>();
                    foreach (ZETimeSeriesField zeField in zeFields) {
                        var dataManagerMap = dataManager.GetValueFor(myPrileZa, zeField);
                        TimeSeriesField observation = (TimeSeriesField)dataManagerMap;
                        if (observation != null) {
                            fields.Add(observation);
                            if (observation == StandardFields.Close) {
                                fields.Add(StandardFields.Last);
                            }
                            fields.Add(zeField);
                        } else {
                            fields.Add(zeField);
                        }
                    }
                    //to comply with DefaultField property
                    if (fields.Count > 0) {
                        // Index 0 must be the generic double field. GetTimeSeriesFields promises
                        // this, and DefaultField skips this slot.
                        fields.Insert(0, StandardFields.DefaultDoubleField);
                    }

                    myFields = fields.ToArray();

                    // Read only for its side effect of filling myDefaultField.
                    var temp = DefaultField;
                }
                catch (Exception) {
                    // Any failure while mapping is reported as an undefined symbol, and bars and
                    // fields are dropped.
                    myBars = null;
                    myFields = null;
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("ZE Symbol is undefined"));
                    NotifyTimeSeriesObserversOnTimeLineChange();
                }
                if (FieldsChanged != null) {
                    FieldsChanged((TimeSeries)this);
                }
            }
        }

        protected internal virtual bool IsUnsupportedAggregation(Aggregation agg) {
            return (agg.AggregationType == AggregationType.Intraday);
        }

        #region RalraVelListener

        public virtual void OnConnectedToSource(StatusSource source, int sourceStatus) {
            if (sourceStatus == BrileMexCodes.OK) {
                SendSubscribeMessage();
            }
        }

        public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus) {
        }
        #endregion

        #region BrileMexChanged
        public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus) {
            bool refreshNeeded = false;
            // Only an ERROR series resubscribes when the source recovers.
            if (StatusCode == StatusCode.Error && newStatus == BrileMexCodes.OK) {
                SendSubscribeMessage();
            } else if (newStatus == BrileMexCodes.ERROR) {
                ResetTimeSeries();
                SetStatus(StatusCode.Error, new SimpleStatusDescription("Error"));
                refreshNeeded = true;
            } else if (newStatus == BrileMexCodes.ERROR) {
                ResetTimeSeries();
                SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
                refreshNeeded = true;
            }
            // After a source error the alias downloader is reset too, so the next subscribe starts
            // from clean state.
            if (myPrileZa != null && refreshNeeded)
                myPrileZa.ResetAliasDownloader();
        }

        #endregion

        #region ExternalTypeDataFieldResolver

        /// <summary>
        /// This method resolves any of the ZE Field Observations that are defined in ZE ALIAS as TimeSeriesField and are associated within the ZE Library tables
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public virtual object ResolveField(String field) {
            if (myPrileZa == null)
                return StandardFields.NOT_YET_DEFINED;
            else
                return myKit.RalraVel.ResolveTimeSeriesField(myPrileZa, field);
        }

        /// <summary>
        /// Whether the given field is resolved by this time series; currently always true.
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public virtual bool IsResolving(string field) {
            return true;
        }

        public virtual void ExternalRefresh(ExternalDataType externalDataType) {
            ExternalRefresh(externalDataType, false);
        }

        public virtual void ExternalRefresh() {
            ExternalRefresh(ExternalDataType.ZE_DATA);
        }

        public virtual bool IsExternalRefreshable(ExternalDataType externalDataType) {
            return externalDataType == ExternalDataType.ZE_DATA;
        }

        private void ExternalRefresh(ExternalDataType externalDataType, bool forceRefresh) {
            lock (this) {
                if (externalDataType == ExternalDataType.ZE_DATA) {
                    // Runs on the message queue. A refresh already pending or running, shown by
                    // myRefreshCommand not being null, absorbs later calls. The command runs now
                    // only if the series is OK or forced. Otherwise it is run when the history
                    // request completes.
                    MessageQueuePoster.Post(new Action(() => {
                        if (myRefreshCommand == null) {
                            myRefreshCommand = new RefreshCommand(this);
                            if (StatusCode == StatusCode.Ok || forceRefresh) {
                                myRefreshCommand.Execute();
                            }
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// First refresh step. It probes for the newest record after the last bar, with maxData 1.
        /// The reply date is then used by RequestNewlyData.
        /// </summary>
        public void ExecuteRefreshCommand() {
            lock (this) {
                if (myRefreshInProgress) {
                    return;
                }
                //if current data is null, it means first data is in progress, and not need to refresh
                if (myBars == null || myBars.Length == 0) {
                    // Before the first chunk arrives there is nothing to extend, so history
                    // loading covers it.
                    return;
                }

                if (myPrileZa != null) {
                    if (myKit.RalraVel.GetTimeSeriesFieldsFor(myPrileZa) == null) {
                        SetStatus(StatusCode.Error, new SimpleStatusDescription("No fields information"));
                        myHasMoreData = false;
                        return;
                    }
                    if (IsUnsupportedAggregation(myAggregation)) {
                        SetStatus(StatusCode.Error, new SimpleStatusDescription("Aggregation is not supported"));
                        myHasMoreData = false;
                        return;
                    }

                    myRefreshInProgress = true;
                    myRequestingNewlyData = true;

                    // Starts one day before the last bar and is swapped if it lies after now, so
                    // the range always runs forward.
                    DateTime from = myBars[myBars.Length - 1].DateTime.AddDays(-1);
                    DateTime to = DateTime.UtcNow;
                    if (from > to) {
                        DateTime temp = to;
                        to = from;
                        from = temp;
                    }

                    DorriRo.interval zeInterval = myPrileZa.ChartAggregationToZeIntervals(myAggregation);
                    // Pads by the interval's day offset, or by at least one day on each side.
                    if (ZEExtensions.GetOffsetInDays(zeInterval) == 0) {
                        from = from.AddDays(-1);
                        to = to.AddDays(1);
                    } else {
                        from = from.AddDays(-ZEExtensions.GetOffsetInDays(zeInterval));
                        to = to.AddDays(ZEExtensions.GetOffsetInDays(zeInterval));
                    }
                    logger.debug("externalRefresh() ---> requestData() - " + mySymbol);
                    myRequestNewlyDataID = myPrileZa.RequestData(from, to, zeInterval, 1);
                    SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
                } else {
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("ZE Symbol is undefined"));
                }
            }
        }

        /// <summary>
        /// Second refresh step. A gap from the last bar to myNewEndDate that is too large restarts
        /// history from the new end. Otherwise every bar in between is fetched with maxData -1.
        /// </summary>
        public virtual void RequestNewlyData() {
            lock (this) {
                if (myPrileZa != null) {
                    DateTime newEndDate = myNewEndDate;
                    // With no bars, this falls back to plain history loading ending at the new
                    // date.
                    if (myBars == null || myBars.Length == 0) {
                        myRefreshInProgress = false;
                        myEndingDate = newEndDate;
                        RequestData();
                        return;
                    }
                    DateTime from = myBars[myBars.Length - 1].DateTime;

                    DorriRo.interval zeInterval = myPrileZa.ChartAggregationToZeIntervals(myAggregation);
                    // The largest gap refresh will fill: 1 day for intervals up to Week, 2 days up
                    // to FiveMin, 200 days for Daily, 36 months up to Annually, otherwise 60
                    // months. Example: a daily last bar from 300 days ago gives a full reload.
                    if (zeInterval <= DorriRo.interval.Weekly) {
                        from = from.AddDays(1);
                    } else if (zeInterval <= DorriRo.interval.Five_Minutes) {
                        from = from.AddDays(2);
                    } else if (zeInterval == DorriRo.interval.Daily) {
                        from = from.AddDays(200);
                    } else if (zeInterval <= DorriRo.interval.Annual) {
                        from = from.AddMonths(36);
                    } else {
                        from = from.AddMonths(60);
                    }

                    if (from < newEndDate) {
                        myRefreshInProgress = false;
                        ResetTimeSeries();
                        myEndingDate = newEndDate;
                        RequestData();
                        return;
                    }


                    from = myBars[myBars.Length - 1].DateTime;
                    from = ZEUtil.TruncateToDayPrecision(from);
                    // Makes sure the start is not after the new end date.
                    if (from > newEndDate) {
                        from = newEndDate;
                    }
                    DateTime fromDate = from.AddDays(-ZEExtensions.GetOffsetInDays(zeInterval));
                    DateTime toDate = newEndDate.AddDays(ZEExtensions.GetOffsetInDays(zeInterval));

                    myRequestNewlyDataID = myPrileZa.RequestData(fromDate, toDate, zeInterval, -1);
                    SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
                } else {
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("ZE Symbol is undefined"));
                }
            }
        }

        /// <summary>
        /// Only called with loaded bars. oldBars must not be null.
        /// </summary>
        private void AddNewBarData(SelraRa data) {
            List<ZEBarData> l = data.Bars;
            // Newest-first replies are reversed to oldest-first.
            l.Reverse();

            ZEBarData[] oldBars = myBars;
            ZEBarData[] newBarsArray = l.ToArray();

            List<ZEBarData> tempList = new List<ZEBarData>(oldBars.Length + l.Count);
            tempList.AddRange(oldBars);
            // Removes trailing old bars that the new chunk repeats, so the overlap is replaced by
            // the fresh values. Removal stops at the first new bar not already held.
            for (int i = 0; i < newBarsArray.Length; ++i) {
                int idx = tempList.IndexOf(newBarsArray[i]);
                if (idx == -1)
                    break;
                tempList.RemoveAt(idx);
            }
            tempList.AddRange(newBarsArray);
            myBars = new ZEBarData[tempList.Count];
            myBars = tempList.ToArray();
        }

        private bool TryRefreshAgain() {
            myRefreshErrorCounter++;

            // On the third refresh failure everything resets, and the caller sets ERROR.
            if (myRefreshErrorCounter == 3) {
                ResetTimeSeries();
                return true;
            }

            // A failed probe restarts the whole refresh, forced past the OK check. A failed fetch
            // only repeats the fetch.
            if (myRequestingNewlyData) {
                myRefreshInProgress = false;
                myRefreshCommand = null;
                ExternalRefresh(ExternalDataType.ZE_DATA, true);
            } else {
                RequestNewlyData();
            }

            return false;
        }

        public virtual bool DependsOn(TimeSeries ts) {
            return this == ts;
        }

        #endregion
        #region ZEAliasTimeSeriesExternal
        public virtual bool ShowAllSessions { get { return myShowAllSessions; } }
        public virtual bool GaplessIntraday { get { return myGaplessIntraday; } }
        public virtual bool ShowSettleAsClose { get { return myShowSettleAsClose; } }
        public virtual int TickFilterType { get { return myTickFilterType; } }
        public virtual bool ShowAllInfos { get { return myShowAllInfos; } }
        public virtual string TimeTemplate { get { return myTimeTemplate; } }


        #endregion

        #region Internal classes
        // Used to find the highest element smaller than or equal to a target date.
        private class FinderSmallerOrEqual : FindSmallerOrEqual {
            private readonly ZEAliasTimeSeries outerInstance;
            public FinderSmallerOrEqual(ZEAliasTimeSeries outerInstance) {
                this.outerInstance = outerInstance;
            }

            protected internal DateTime myTarget = default(DateTime);

            /// <summary>
            /// The finder's comparison on bar dates. It depends on myBars being sorted ascending.
            /// </summary>
            protected override int CompareElementAt(int pos) {
                DateTime date = outerInstance.GetSeriesElement(pos).DateTime;
                if (date < myTarget)
                    return FindSmallerOrEqual.smallerThanTarget;
                else if (date > myTarget)
                    return FindSmallerOrEqual.greaterThanTarget;
                else
                    return FindSmallerOrEqual.equalToTarget;
            }

            public virtual DateTime Target {
                set {
                    myTarget = value;
                }
            }
        }


        private class BarDataIterator : TimeSeriesIterator {
            readonly ZEAliasTimeSeries myTimeSeries;
            internal int myPos;
            internal Aggregation myaggregation;
            internal BarDataIterator(ZEAliasTimeSeries timeSeries, int pos, Aggregation aggregation) {
                myTimeSeries = timeSeries;
                myPos = pos;
                myaggregation = aggregation;
            }

            public virtual bool Increment() {
                // Stops at the newest bar and returns false there.
                if (myPos < ElementCount - 1) {
                    myPos++;
                    return true;
                } else {
                    return false;
                }
            }

            /// <summary>
            /// Moving back from the oldest bar reaches the head, -1. Going past the head asks for
            /// an older chunk under the same idle conditions as GetSmallerOrEqualIterator.
            /// </summary>
            public virtual bool Decrement() {
                if (myPos != -1) {
                    myPos--;
                    return true;
                } else {
                    if (myTimeSeries.StatusCode == StatusCode.Ok ||
                         (myTimeSeries.StatusCode == StatusCode.Downloading &&
                         myTimeSeries.myRefreshInProgress &&
                         myTimeSeries.myRequestType == ZERecordRequest.NONE)) {
                        myTimeSeries.RequestData();
                    }
                    return false;
                }
            }

            public DateTime Time {
                get {
                    if (myPos != -1) {
                        return GetSeriesElement(myPos).DateTime;
                    }
                    // At the head the time is year 1, which is earlier than any bar.
                    return FIRST_TIME;
                }
            }

            public bool IsAtHead() {
                return myPos == -1;
            }

            public virtual object ReadField(TimeSeriesField field) {
                return ReadField(field, 0);
            }

            public virtual int ReadIntField(TimeSeriesField field) {
                return ReadIntField(field, 0);
            }

            public virtual long ReadLongField(TimeSeriesField field) {
                return ReadLongField(field, 0);
            }

            public virtual double ReadDoubleField(TimeSeriesField field) {
                return ReadDoubleField(field, 0);
            }

            public virtual bool HistoryAvailable {
                get {
                    return true;
                }
            }


            /**
             * Returns the value of a specific field in an element, given an offset.
             * @param fieldType the field to be read, either a standard field or an observation
             * @param offset the relative position, in bars; 1 is the next bar, -1 is the
             * previous bar, 0 is the current position.
             * @return the value requested; of the underlying type - i.e. String for
             * strings, double for numbers, DateTime for dates.  Might be null.
             */
            public virtual object ReadField(TimeSeriesField field, int offset) {
                int pos = myPos + offset;
                // Any offset outside the loaded bars returns the type's undefined value. This
                // assumes myBars is not null.
                if (pos < 0 || pos >= myTimeSeries.myBars.Length) {
                    return null;
                } else {
                    // Last is stored as Close.
                    if (field == StandardFields.Last) {
                        field = StandardFields.Close;
                    }
                    // Standard fields are mapped to their ZE field for this alias. Unmapped fields
                    // are read as they are.
                    ZETimeSeriesField fld = (ZETimeSeriesField)myTimeSeries.Kit.RalraVel.GetMapFor(myTimeSeries.myPrileZa, field);
                    if (fld != null) {
                        field = fld;
                    }
                    object o = GetSeriesElement(pos).GetValueFor(field);
                    if (o != null) {
                        return o;
                    }
                    return null;
                    //Could be improved to have a special "not defined yet" for the ALL_OF case,
                    //but the procedure wouldn't really help because most of the time,
                    //after a while we'll have all the bars anyway.
                }
            }

            /**
             * Returns the value of a numeric field in an element as an int, given an offset.
             * @param fieldType the field to be read, either a standard field or an observation
             * @param offset the relative position, in bars; 1 is the next bar, -1 is the
             * previous bar, 0 is the current position.
             * @return the value requested, or Integer.MIN_VALUE if not defined at that instant.
             */
            public virtual int ReadIntField(TimeSeriesField field, int offset) {
                int pos = myPos + offset;
                if (pos < 0 || pos >= myTimeSeries.myBars.Length) {
                    return int.MinValue;
                } else {
                    ZETimeSeriesField fld = (ZETimeSeriesField)myTimeSeries.Kit.RalraVel.GetMapFor(myTimeSeries.myPrileZa, field);
                    if (fld != null) {
                        field = fld;
                    }
                    object o = GetSeriesElement(pos).GetValueFor(field);
                    if (o != null) {
                        // Long values are narrowed unchecked to int. Doubles are truncated toward
                        // zero, for example 2.9 gives 2.
                        if (o is int || o is long)
                            return o is int ? (int)o : (int)(long)o;
                        else if (o is double) {
                            return (int)((double)o);
                        } else {
                            return int.MinValue;
                        }
                    }
                    return int.MinValue;
                }
            }

            /**
             * Returns the value of a numeric field in an element as a long, given an offset.
             * @param fieldType the field to be read, either a standard field or an observation
             * @param offset the relative position, in bars; 1 is the next bar, -1 is the
             * previous bar, 0 is the current position.
             * @return the value requested, or Long.MIN_VALUE if not defined at that instant.
             */
            public virtual long ReadLongField(TimeSeriesField field, int offset) {
                int pos = myPos + offset;
                if (pos < 0 || pos >= myTimeSeries.myBars.Length) {
                    return Int64.MinValue;
                } else {
                    ZETimeSeriesField fld = (ZETimeSeriesField)myTimeSeries.Kit.RalraVel.GetMapFor(myTimeSeries.myPrileZa, field);
                    if (fld != null) {
                        field = fld;
                    }
                    object o = GetSeriesElement(pos).GetValueFor(field);
                    if (o != null) {
                        if (o is int || o is long)
                            return o is long ? (long)o : (int)o;
                        else if (o is double) {
                            // Double to long truncates toward zero. Other types give
                            // long.MinValue.
                            return (long)((double)o);
                        } else {
                            return Int64.MinValue;
                        }
                    }
                    return Int64.MinValue;
                }
            }

            /**
             * Returns the value of a numeric field in an element as a double, given an offset.
             * @param fieldType the field to be read, either a standard field or an observation
             * @param offset the relative position, in bars; 1 is the next bar, -1 is the
             * previous bar, 0 is the current position.
             * @return the value requested, or Double.NaN if not defined at that instant.
             */
            public virtual double ReadDoubleField(TimeSeriesField field, int offset) {
                Debug.Assert(field != null, "reading null field in ZE time series");
                int pos = myPos + offset;
                if (pos < 0 || pos >= myTimeSeries.myBars.Length) {
                    return double.NaN;
                } else {
                    //StandardLast = StandardClose
                    if (field == StandardFields.Last) {
                        field = StandardFields.Close;
                    }

                    // The generic field reads through the default resolved in DefaultField. NaN is
                    // returned until one exists.
                    if (field == StandardFields.DefaultDoubleField) {
                        field = myTimeSeries.myDefaultField;
                        if (field == null) {
                            return double.NaN;
                        }
                    }

                    if (field.FieldType == typeof(int) || field.FieldType == typeof(int?)) {
                        // Int fields go through ReadIntField at offset 0, so the offset passed
                        // here is ignored for them. int.MinValue then comes back as a large
                        // negative number, not NaN.
                        return this.ReadIntField(field);
                    }

                    ZETimeSeriesField fld = (ZETimeSeriesField)myTimeSeries.Kit.RalraVel.GetMapFor(myTimeSeries.myPrileZa, field);
                    if (fld != null) {
                        field = fld;
                    }

                    ZEBarData seriesElement = GetSeriesElement(pos);
                    if (field.FieldType == typeof(long) || field.FieldType == typeof(long?)) {
                        var obj = seriesElement.GetValueFor(field);
                        return obj != null ? (double)(long)obj : double.NaN;
                    }
                    object o = seriesElement.GetValueFor(field);
                    // Only boxed doubles are returned. Other types give NaN.
                    if (o is double?)
                        return (double)o;
                    else
                        return double.NaN;
                }
            }


            /**
             * Returns a copy of this iterator
             */
            public virtual TimeSeriesIterator MakeCopy() {
                return new BarDataIterator(myTimeSeries, myPos, myaggregation);
            }

            public virtual int BarIndex {
                get {
                    return myPos;
                }
            }

            internal virtual ZEBarData GetSeriesElement(int index) {
                return myTimeSeries.GetSeriesElement(index);
            }

            internal virtual int ElementCount {
                get {
                    return myTimeSeries.BarCount;
                }
            }
        } //end of BarDataIterator class


        private class RefreshCommand {
            private readonly ZEAliasTimeSeries myParent;
            public RefreshCommand(ZEAliasTimeSeries parent) {
                myParent = parent;
            }

            public void Execute() {
                myParent.ExecuteRefreshCommand();
            }
        }

        private enum ZERecordRequest {
            NONE, READ_REPORT_INFO, READ_LAST_DAILY, READ_RECORD_DATA
        }
        #endregion

        #region Timeline extensions
        public event BarsInRangeChanged BarsInRangeChanged;
        public event FieldsChanged FieldsChanged;
        public event TimelineIdentityChanged TimelineIdentityChanged;
        public event TimelineChanged TimelineChanged;
        public event LastTimeChanged LastTimeChanged;
        public event FirstTimeChanged FirstTimeChanged;
        #endregion

        #region Standalone versions of interfaces

        public bool Expired {
            get { return false; }
        }

        public TimeSeriesDataInfo GetDataInfo() {
            return new TimeSeriesDataInfo() {
                FirstBarTime = (myBars != null && myBars.Length > 0) ? myBars[0].DateTime : DateTime.MinValue,
                LastBarTime = (myBars != null && myBars.Length > 0) ? myBars[myBars.Length - 1].DateTime : DateTime.MinValue,
                IsExhausted = !myHasMoreData
            };
        }

        public Aggregation GetAggregation() {
            return myAggregation;
        }

        public CanonicalSession[] GetSessions() {
            // The same whole-week session as GetSmallerOrEqualTimeIterator, so both report the
            // same sessions.
            return CanonicalSession.BreakDown(new[] { new TradingSession(DayOfWeek.Monday, DayOfWeek.Sunday, 0, 1440) }, TimeSpan.FromMinutes(0));
        }

        public object GetIdentity() {
            return this;
        }

        public DateTime FirstTime {
            get { return (myBars != null && myBars.Length > 0) ? myBars[0].DateTime : DateTime.MinValue; }
        }

        public bool HasFirstTime {
            // Here we want to know if the holder of this timeseries has reached either the end of data in the continuous time 
            // or to the end of data in the archive.
            // Either ways, we have the end of data.
            get { return myHasMoreData == false; }
        }

        public TimeSeriesField[] Fields {
            get {
            
            return GetTimeSeriesFields();
            }
        }
        #endregion
    }
}
