/*
 * Exposes one dataset, picked by the text after the symbol's last hyphen, as a chart time series
 * whose bars are downloaded on demand field by field. The constructor only stores collaborators,
 * so Initialize must run before iterators, Complete or field requests are used. Initialize
 * resolves the dataset, builds the field lists and creates the per-field request state. Field
 * requests pass through the request scheduler into SendRealRequest and then to the record data
 * loader. OnSuccess or OnFailure merges the returned bars and updates that request state.
 * Connection and dataset events re-run Initialize, and OnDispose unregisters everything.
 */
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RenviRio;
using DalleZo.Utility;
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator;
using com.dallezo.jmafkit.marketcenter.liberator.data.seriesiterator;
using com.dallezo.jmafkit.marketcenter.requestscheduler;
using com.dallezo.jmafkit.marketcenter.seriesrequestor.scheduler;
using com.dallezo.jmafkit.marketcenter.seriesrequestor.scheduler.implementations;
using com.dallezo.jmafkit.marketcenter.liberator.data.@event;
using com.dallezo.jmafkit.marketcenter.liberator.objects;
using com.dallezo.jmafkit.marketcenter.liberator.data.pushnotiferevent;
using com.dallezo.jmaf.charts.util;
using static com.dallezo.jmafkit.marketcenter.liberator.LiberatorService;
using com.dallezo.jmafkit.marketcenter.liberator;

namespace com.dallezo.jmafkit.marketcenter.liberator.data
{
    /// <summary>
    /// Field lookups go through FilterDefaultField and ConvertFieldToTickField, so callers can pass
    /// the standard default or open/high/low/close fields and still reach the dataset's own
    /// downloaded fields.
    /// </summary>
    public class CloudQuantTimeSeries : AbstractTimeSeries, FieldBasedTimeSeries, HistoryTimeSeries
    {
        private static readonly RenviRio.Logger sLogger = RenviRio.LoggerFactory.GetLogger(typeof(CloudQuantTimeSeries));

        private readonly LiberatorService myService;
        /// <summary>
        /// Called with Symbol and this series during OnDispose, so whoever created the series can
        /// drop it from its lookup.
        /// </summary>
        private readonly Action<string, TimeSeries> myRemoveFromRegistry;
        /// <summary>
        /// Stays null while the symbol suffix does not resolve to a dataset; several methods below
        /// read it without a null check and rely on Initialize having left the series in error
        /// state in that case.
        /// </summary>
        private CloudQuantDataSet myCloudQuantSet;

        private readonly MyCommunicationEventListener myCommunicationListener;
        private readonly MyCloudQuantDatasetEvent myLiberatorServiceListener;
        /// <summary>
        /// Index 0 holds the earliest bar (FirstTime) and the last index the latest (LastTime). The
        /// same list instance is handed to iterator suppliers, so its contents are replaced in
        /// place and the list itself is never swapped.
        /// </summary>
        private readonly List<GenericBarData> myBars;
        /// <summary>
        /// Tracks, per tick field, completeness, pending client data ids and the covered start and
        /// end times. It is null until Initialize and is rebuilt on every Initialize, which carries
        /// over the set of tick fields already requested.
        /// </summary>
        private TimeSeriesRequestInformation myRequestInfo;
        /// <summary>
        /// Field names the caller asked for, compared without case. A name stays here even when no
        /// matching field exists, so it is never requested twice.
        /// </summary>
        private readonly HashSet<string> myRequestedFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Collects field requests and later hands them to SendRealRequest as a batch; disposed in
        /// OnDispose.
        /// </summary>
        private readonly IRequestScheduler myRequestScheduler;
        /// <summary>
        /// The range given at construction, kept unchanged and exposed only through the Requested*
        /// properties.
        /// </summary>
        private DateTime myRequestedStartTime;
        private DateTime myRequestedEndTime;
        private int myRequestedNBars;

        public CloudQuantTimeSeries(TimeSeriesParameters p, LiberatorService libService, Action<string, TimeSeries> removeFunc)
            : base(p.Symbol, p.Aggregation, p.IntradayAggregation, p.CumulativeVOI, p.ShowAllSessions, p.GaplessIntraday, p.SettleAsClose, p.TickFilterType,
                  p.ShowAllInfos, p.TimeTemplate, p.StartTime, p.EndTime, p.NBars, p.TimeRefFieldInternalName, p.ConditionFilter, false)
        {
            myService = libService;
            myRemoveFromRegistry = removeFunc;
            myCloudQuantSet = null;

            myLiberatorServiceListener = new MyCloudQuantDatasetEvent(this);
            myCommunicationListener = new MyCommunicationEventListener(this);
            myBars = new List<GenericBarData>();
            myRequestInfo = null;
            myRequestScheduler = new MultiFieldRequestScheduler(500);

            myRequestedStartTime = p.StartTime;
            myRequestedEndTime = p.EndTime;
            myRequestedNBars = p.NBars;

            Downloading();
        }

        /// <summary>
        /// Fallback for callers that never name a field. When none of the series' fields appears
        /// among the requested names, every field is requested; if even one matches, nothing
        /// happens. Example: requested {"close"} with a field named "Close" gives a match, so
        /// nothing more is requested. Initialize posts this to the message queue, so names added
        /// before the queued call runs suppress the fallback.
        /// </summary>
        private void requestAllFieldsIfNeeded()
        {
            List<string> lowerRequested = myRequestedFields.Select(x => x.ToLowerInvariant()).ToList();
            if (!myFields.Select(x => x.Name.ToLowerInvariant()).Where(x => lowerRequested.Contains(x)).Any())
            {
                foreach (var field in myFields)
                {
                    AddFieldRequestByName(field.Name);
                }
            }
        }

        protected override void setState(int status, string description)
        {
            base.setState(status, description);
        }

        protected override void setStateDelayed(int statusCode, string statusDescription)
        {
            base.setStateDelayed(statusCode, statusDescription);
        }

        // **************************************************
        //  Override methods
        // **************************************************
        public override TimeSeriesIterator LastBarIterator
        {
            // Walks every child field of the requested tick fields together; myRequestInfo must
            // already exist, so Initialize has to have run.
            get { return MultiFieldBasedTimeSeriesIterator.GetLastBarIterator(this, myRequestInfo.AllRequestedTickChildrenFields); }
        }

        public override TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            return MultiFieldBasedTimeSeriesIterator.GetSmallerOrEqual(this, d, myRequestInfo.AllRequestedTickChildrenFields);
        }

        public override TimeSeriesIterator Head
        {
            get { return MultiFieldBasedTimeSeriesIterator.GetHead(this, myRequestInfo.AllRequestedTickChildrenFields); }
        }

        public override FieldBasedTimeSeriesIterator GetLastBarIteratorFor(TimeSeriesField field)
        {
            // The position is the last bar index. With no bars it is -1, the same head position
            // GetHeadFor uses, and the iterator is then stepped with Decrement.
            FieldBasedTimeSeriesIterator iterator = CreateFieldBasedSeriesIterator(field, myBars.Count - 1);
            if (iterator.AtHead)
            {
                iterator.Decrement();
            }
            return iterator;
        }

        public override FieldBasedTimeSeriesIterator GetSmallerOrEqualIteratorFor(TimeSeriesField field, DateTime d)
        {
            // Unlike the last-bar case, the step off the head is skipped once the field has been
            // fully downloaded.
            FieldBasedTimeSeriesIterator iterator = CreateFieldBasedSeriesIterator(field, FindBarPositionSmallerThanOrEqualTo(d));
            if (iterator.AtHead && !iterator.Complete)
            {
                iterator.Decrement();
            }
            return iterator;
        }

        public override FieldBasedTimeSeriesIterator GetHeadFor(TimeSeriesField field)
        {
            // Position -1 is the head, before the first bar.
            return CreateFieldBasedSeriesIterator(field, -1);
        }

        public override int BarCount
        {
            get { return myBars.Count; }
        }

        public override bool Complete
        {
            // Delegates to the request state, so it is only valid after Initialize.
            get { return myRequestInfo.Complete; }
        }

        public void AddFieldRequestByName(string fieldName)
        {
            // Only the first call for a name, ignoring case, can trigger a download.
            if (myRequestedFields.Contains(fieldName))
            {
                return;
            }

            myRequestedFields.Add(fieldName);

            // Matched against the current field list; an unknown name is remembered above but
            // requests nothing.
            var field = myFields.Where(fld => fld.Name.Equals(fieldName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (field != null)
            {
                RequestMoreDataFor(field);
            }
        }

        public bool IsFieldRequestedByName(string fieldName)
        {
            return myRequestedFields.Contains(fieldName);
        }

        /// <summary>
        /// Each field is mapped the same way RequestMoreDataFor maps it, so asking about the
        /// default or open/high/low/close field checks the tick field that is really downloaded. An
        /// empty collection gives true.
        /// </summary>
        public override bool IsComplete(ICollection<TimeSeriesField> fields)
        {
            foreach (TimeSeriesField field in fields)
            {
                TimeSeriesField filtered = FilterDefaultField(field);
                TimeSeriesField tickField = ConvertFieldToTickField(filtered);

                if (!myRequestInfo.IsComplete(tickField))
                {
                    return false;
                }
            }
            return true;
        }

        public override bool IsExportable(TimeSeriesField field)
        {
            return false;
        }

        public override TimeIterator LastTimeIterator
        {
            get { return GetSmallerOrEqualTimeIterator(GetLastTime()); }
        }

        public override bool DataSourceExhausted
        {
            // Requires at least one requested tick field, so a series that has requested nothing
            // is not reported as exhausted, even though IsComplete of an empty set is true.
            get { return myRequestInfo.AllRequestedTickFields.Count > 0 && IsComplete(myRequestInfo.AllRequestedTickFields); }
        }

        public override bool IsTradingClosed
        {
            get { return true; }
        }

        public override DateTime FirstTime
        {
            // MinValue when there are no bars, whereas GetFirstTime returns UtcNow in that case.
            get { return myBars.Count > 0 ? myBars[0].DateTime : DateTime.MinValue; }
        }

        public override DateTime LastTime { get { return GetLastTime(); } }

        public DateTime RequestedStartTime { get { return myRequestedStartTime; } }

        public DateTime RequestedEndTime { get { return myRequestedEndTime; } }

        public int RequestedNBars { get { return myRequestedNBars; } }

        /// <summary>
        /// Builds a simulated calendar from time d for the series' aggregation. The daily traverser
        /// treats every date as traded, and its holiday list holds only DateTime.MinValue. Intraday
        /// and tick step through the actual bar times in myBars. Any other aggregation returns
        /// null.
        /// </summary>
        public override TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            Aggregation agg = Aggregation;

            if (agg == Aggregation.DAILY)
            {
                return new SimulatedTimeIterator(d, new ImprovedDayTraverserBaseAnonymousInnerClassHelper(this
                    , new HolidayCheckerImpl(new DateTime[]{ DateTime.MinValue })
                    , new TradingDayChecker(127)));

            }
            if (agg == Aggregation.WEEKLY)
            {
                return new SimulatedTimeIterator(d, new DayTraverser(5, 5, null));
            }
            if (agg == Aggregation.MONTHLY)
            {
                return new SimulatedTimeIterator(d, new MonthTraverser());
            }
            if (agg == Aggregation.QUARTERLY)
            {
                return new SimulatedTimeIterator(d, new QuarterTraverser());
            }
            if (agg == Aggregation.YEARLY)
            {
                return new SimulatedTimeIterator(d, new YearTraverser());
            }
            if (agg == Aggregation.INTRADAY)
            {
                return new SimulatedTimeIterator(d, new TickTraverser(new TickTraverserDataSupplierAnonymousInnerClassHelper(this)));
            }
            if (agg == Aggregation.TICK)
            {
                return new SimulatedTimeIterator(d, new TickTraverser(new TickTraverserDataSupplierAnonymousInnerClassHelper2(this)));
            }
            return null;
        }

        public override DateTime GetLastTime()
        {
            return GetLastTime(StretchPeriod.None);
        }

        /// <summary>
        /// The stretch period does not change the outcome: both paths return the first bar time, or
        /// UtcNow when there are no bars.
        /// </summary>
        public override DateTime GetFirstTime(StretchPeriod stretchPeriod)
        {
            if (stretchPeriod == null || stretchPeriod == StretchPeriod.None)
            {
                if (myBars.Count > 0)
                {
                    return myBars[0].DateTime;
                }
            }
            return myBars.Count > 0 ? myBars[0].DateTime : DateTime.UtcNow;
        }

        /// <summary>
        /// Same shape as GetFirstTime: the last bar time, or UtcNow when empty, for any stretch
        /// period.
        /// </summary>
        public override DateTime GetLastTime(StretchPeriod stretchPeriod)
        {
            if (stretchPeriod == null || stretchPeriod == StretchPeriod.None)
            {
                if (myBars.Count > 0)
                {
                    return myBars[myBars.Count - 1].DateTime;
                }
            }
            return myBars.Count > 0 ? myBars[myBars.Count - 1].DateTime : DateTime.UtcNow;
        }

        public override object ReadRecordField(ActiveField field, object context)
        {
            // CATEGORY always reads as the fixed code below; every other field is read by the base
            // class.
            if (field == StandardActiveFields.CATEGORY)
            {
                return 43;
            }
            return base.ReadRecordField(field, context);
        }

        /// <summary>
        /// Undoes the registrations made by the constructor and Initialize: the registry entry, the
        /// dataset listener, the connection listener, then the bars, and finally the scheduler.
        /// </summary>
        protected internal override void OnDispose()
        {
            if (sLogger.DebugEnabled)
            {
                sLogger.debug("CloudQuantTimeSeries.onDispose() -> Time series disposed: " + this.ToString());
            }

            myRemoveFromRegistry(Symbol, this);

            myService.RemoveDatasetListenerFor(myCloudQuantSet, myLiberatorServiceListener);
            myService.RecordDataLoader.RemoveCommunicationEventListener(myCommunicationListener);
            myBars.Clear();

            myRequestScheduler.Dispose();
        }

        protected internal override DateTime GetSeriesElementDateTimeAt(int pos)
        {
            // Any position outside the bars, including the head position -1, reads as UtcNow.
            if (pos >= 0 && pos < myBars.Count)
            {
                return myBars[pos].DateTime;
            }
            return DateTime.UtcNow;
        }

        protected internal override bool AreInterpolatedNotEqual(bool thisInterpolated, bool otherInterpolated)
        {
            // Interpolation flags never make two elements differ for this series.
            return false;
        }

        public override string ToString()
        {
            // Used in every log line of this class; it prints "N/A" while no dataset is resolved.
            return ("CloudQuantTimeSeries { id: " + GetHashCode().ToString("D") + ", sym: " + Symbol + ", rc: " + RefCounter.ToString("D") +
                    ", status: " + Status.ToString("D") + ", agg: " + Aggregation.ToString() + IntradayMinutesAggregation.ToString() + ", cqSet: " +
                    (myCloudQuantSet != null ? myCloudQuantSet.Name : "N/A") + " }");
        }

        /// <summary>
        /// Can run many times: on first use, on reconnect and on dataset deletion or update. Each
        /// run clears the bars and rebuilds the fields and request state, keeping only the set of
        /// already requested tick fields.
        /// </summary>
        public virtual CloudQuantTimeSeries Initialize()
        {
            try
            {
                // The suffix is the text after the last hyphen. Example: "ABC-XYZ" gives position
                // 3 and suffix "XYZ". "-XYZ" (position 0), "ABC-" (hyphen last) and a symbol with
                // no hyphen (-1) all throw, and the catch below logs the error.
                int suffixPos = Symbol.LastIndexOf('-');
                if (suffixPos <= 0 || suffixPos == Symbol.Length - 1)
                {
                    throw new Exception("Suffix is not present within symbol name");
                }

                string suffix = Symbol.Substring(suffixPos + 1);
                myCloudQuantSet = myService.GetDataSetBy(suffix);
                if (myCloudQuantSet == null)
                {
                    throw new Exception("Invalid symbol suffix which resulted in non-existing CQ dataset");
                }
            }
            catch (Exception ex)
            {
                sLogger.warn("CloudQuantTimeSeries.initialize() -> Error creating CQ time series for: " + ToString() + " -> error message: " + ex.Message);
            }

            if (sLogger.DebugEnabled)
            {
                sLogger.debug("CloudQuantTimeSeries.initialize() -> Creating time series: " + this.ToString());
            }

            // Without a dataset the series gets only the standard default fields and an empty
            // request state, then enters error state. No listeners are registered on this path.
            if (myCloudQuantSet == null)
            {
                FieldsInitialization();
                myRequestInfo = CreateRequestInformation(new TimeSeriesField[0], new HashSet<TimeSeriesField>());
                Error("Invalid cloud quant dataset");
                return this;
            }

            LiberatorService.Instance.AddDatasetListenerFor(myCloudQuantSet, myLiberatorServiceListener);
            myService.RecordDataLoader.AddCommunicationEventListener(myCommunicationListener);

            myBars.Clear();
            FieldsInitialization();

            // On the first call myRequestInfo is still null, so an empty set is carried over;
            // later calls keep the fields requested before the rebuild.
            myRequestInfo = CreateRequestInformation(CalculateRequestInformationFields(),
                                                     myRequestInfo != null ? myRequestInfo.AllRequestedTickFields : new HashSet<TimeSeriesField>());
            // Runs after Initialize returns.
            MessageQueuePoster.Post(new Action(requestAllFieldsIfNeeded));
            return this;
        }

        /// <summary>
        /// With no dataset only the standard default fields are set. Otherwise the tick fields come
        /// from the dataset, and the visible fields are those same tick fields for TICK aggregation
        /// or the dataset's aggregated fields for any other, plus the standard default double
        /// field. Aspect fields are the standard special default plus the dataset's range fields.
        /// </summary>
        private void FieldsInitialization()
        {
            if (myCloudQuantSet == null)
            {
                RealDefaultField = StandardFields.defaultDoubleField;
                RealSpecialDefaultField = StandardFields.specialDefaultField;
                return;
            }

            var tickFields = myCloudQuantSet.GetTimeSeriesFields(true);
            TickFields = tickFields.ToArray();

            var sortedDerivedFields = (Aggregation == Aggregation.TICK ? tickFields : myCloudQuantSet.GetTimeSeriesFields(false))
                                .OrderBy(x => x.Name).ToList();

            var fields = new HashSet<TimeSeriesField>();
            fields.Add(StandardFields.defaultDoubleField);
            fields.UnionWith(sortedDerivedFields);

            SetFields(fields);

            var aspectFields = new HashSet<SpecialTimeSeriesField>();
            aspectFields.Add(StandardFields.specialDefaultField);
            aspectFields.UnionWith(myCloudQuantSet.RangeTimeSeriesFields.Select(fld => (SpecialTimeSeriesField)fld).ToHashSet());

            SetAspectFields(aspectFields);

            RealDefaultField = myCloudQuantSet.SimpleDefaultField;
            // RealSpecialDefaultField is replaced only when the dataset's range default is a
            // special field; otherwise it keeps its previous value.
            if (myCloudQuantSet.RangeDefaultField is SpecialTimeSeriesField)
            {
                RealSpecialDefaultField = (SpecialTimeSeriesField)myCloudQuantSet.RangeDefaultField;
            }
        }

        private TimeSeriesRequestInformation CreateRequestInformation(TimeSeriesField[] tickFields, HashSet<TimeSeriesField> oldRequestedFields)
        {
            // The supplier lets the request state read the current special default field and
            // whether any bars exist.
            return new TimeSeriesRequestInformation((tickFields), new RequestInformationSupplierAnonymousInnerClassHelper(this), oldRequestedFields);
        }

        /// <summary>
        /// For TICK the tick fields themselves are tracked. For any other aggregation each tick
        /// field is joined by the fields aggregated from it, so completeness can be asked about
        /// either. Example: tick field T aggregating into A and B gives {T, A, B}.
        /// </summary>
        private TimeSeriesField[] CalculateRequestInformationFields()
        {
            TimeSeriesField[] allRequestFields = TickFields;

            if (Aggregation == Aggregation.TICK || myCloudQuantSet == null)
            {
                return allRequestFields;
            }

            var testFieldsSet = new HashSet<TimeSeriesField>(allRequestFields);
            foreach (var fld in allRequestFields)
            {
                testFieldsSet.UnionWith(myCloudQuantSet.GetSetOfAggregatedFieldsFor(fld));
            }

            return testFieldsSet.ToArray();
        }

        private CQFieldBasedPositionSeriesIterator CreateFieldBasedSeriesIterator(TimeSeriesField field, int pos)
        {
            // A new supplier is made on each call and captures the current dataset, request state
            // and bar list. It also receives RequestMoreDataFor, so the iterator can start
            // downloads.
            var supplier = new CQSeriesIteratorSupplier(myCloudQuantSet, Aggregation, myRequestInfo, myBars, FilterDefaultField, RequestMoreDataFor);
            return new CQFieldBasedPositionSeriesIterator(pos, supplier, field);
        }

        /// <summary>
        /// Replaces the standard placeholder fields with the dataset's real fields and leaves every
        /// other field unchanged. Example, non-tick aggregation with a special default range R
        /// whose children are open, high, low and close in that order: high maps to R's child at
        /// index 1. Under TICK, open, high, low and close map to R itself.
        /// </summary>
        private TimeSeriesField FilterDefaultField(TimeSeriesField field)
        {
            bool isTickAgg = Aggregation == Aggregation.TICK;

            if (field == StandardFields.defaultDoubleField)
            {
                // Under TICK the default double starts from the special default. When that is a
                // real special field that is not a tick field of the dataset, it is swapped for
                // the dataset's tick field of its default child.
                field = isTickAgg ? RealSpecialDefaultField : RealDefaultField;
                if (isTickAgg && field.IsSpecialField && field != StandardFields.specialDefaultField && !myCloudQuantSet.IsTickTimeSeriesField(field))
                {
                    field = myCloudQuantSet.GetTickTimeSeriesFieldFor(((SpecialTimeSeriesField)field).DefaultChildField);
                }

                // Under TICK, if only the placeholder special default is left, the plain default
                // field is used.
                field = isTickAgg && field == StandardFields.specialDefaultField ? RealDefaultField : field;
            }
            else if (field == StandardFields.specialDefaultField)
            {
                field = RealSpecialDefaultField;
            }
            else if (myCloudQuantSet != null)
            {
                if (field == StandardFields.open || field == StandardFields.high || field == StandardFields.low || field == StandardFields.close)
                {
                    // Resolve the range field that open, high, low and close are taken from.
                    TimeSeriesField tempDefaultRangeField = FilterDefaultField(StandardFields.specialDefaultField);

                    // Under TICK, when the requested open/high/low/close field is not a tick field
                    // of the dataset, the plain default mapping is used instead of a special range
                    // field.
                    tempDefaultRangeField = isTickAgg && tempDefaultRangeField.IsSpecialField && !myCloudQuantSet.IsTickTimeSeriesField(field) ?
                                                FilterDefaultField(StandardFields.defaultDoubleField) : tempDefaultRangeField;

                    if (tempDefaultRangeField.IsSpecialField)
                    {
                        var defaultSpecialField = (SpecialTimeSeriesField)tempDefaultRangeField;

                        if (!isTickAgg)
                        {
                            if (field == StandardFields.open)
                            {
                                // Child indices 0 to 3 stand for open, high, low and close; close
                                // is the final fallback.
                                return defaultSpecialField.GetChildFieldAt(0);
                            }
                            if (field == StandardFields.high)
                            {
                                return defaultSpecialField.GetChildFieldAt(1);
                            }
                            if (field == StandardFields.low)
                            {
                                return defaultSpecialField.GetChildFieldAt(2);
                            }
                            return defaultSpecialField.GetChildFieldAt(3);
                        }
                        else
                        {
                            return defaultSpecialField;
                        }
                    }
                    else
                    {
                        // A plain, non-special default has no children, so it stands in for all
                        // four price fields.
                        return tempDefaultRangeField;
                    }
                }
            }

            return field;
        }

        /// <summary>
        /// Returns a special child's parent only when aggregation is not TICK and that parent is a
        /// tick field of the dataset, since the download is tracked on the parent. Example: the
        /// high child of tick range R becomes R. Every other field is returned as given.
        /// </summary>
        private TimeSeriesField ConvertFieldToTickField(TimeSeriesField field)
        {
            if (myCloudQuantSet == null)
            {
                return field;
            }

            if (Aggregation == Aggregation.TICK)
            {
                return field;
            }

            if (field.IsSpecialChildField && !myCloudQuantSet.IsTickTimeSeriesField(((SpecialChildTimeSeriesField)field).ParentField))
            {
                return field;
            }

            if (!field.IsSpecialChildField)
            {
                return field;
            }

            return ((SpecialChildTimeSeriesField)field).ParentField;
        }

        /// <summary>
        /// Entry point for all downloads: from AddFieldRequestByName, from iterators through the
        /// supplier, and from itself recursively.
        /// </summary>
        private void RequestMoreDataFor(TimeSeriesField field)
        {
            TimeSeriesField tickField = ConvertFieldToTickField(FilterDefaultField(field));

            // For intraday and daily-or-larger aggregations, a special field that is neither the
            // placeholder nor a tick field of the dataset is not downloadable as a whole. Each of
            // its children is requested instead.
            if ((Aggregation == Aggregation.INTRADAY || Aggregation.IsDailyAndLarger(Aggregation)) && tickField.IsSpecialField
                && tickField != StandardFields.specialDefaultField && !myCloudQuantSet.IsTickTimeSeriesField(tickField))
            {
                var specialField = ((SpecialTimeSeriesField)tickField);
                foreach (var childField in specialField.Children)
                {
                    RequestMoreDataFor(childField);
                }
                return;
            }

            // Nothing is sent for fields the request state does not track, fields already
            // complete, or fields with a request in flight. This stops repeated iterator calls
            // from queuing duplicates.
            if (!myRequestInfo.HasSupportForField(tickField) || myRequestInfo.IsComplete(tickField) || myRequestInfo.HasPendingRequestFor(tickField))
            {
                return;
            }

            sLogger.debug("Requesting more data for field " + field.Name);

            bool goBackwards = false;
            // The scheduler queues the request carrying the field's current end time and later
            // calls SendRealRequest with the accumulated tick fields.
            myRequestScheduler.ApplyRequest(new SimpleTSRequestData(tickField, goBackwards, goBackwards ? myRequestInfo.GetStartDateTime(tickField) : DateTime.MinValue,
                                  !goBackwards ? myRequestInfo.GetEndDateTime(tickField) : DateTime.MinValue)).InvokeLater(SendRealRequest);
        }

        /// <summary>
        /// Decides between downloading and restarting. If every field in the batch is already
        /// tracked as requested, one download is started for the whole requested set. If not, the
        /// new fields are added and the series is restarted through OnConnected, which clears the
        /// bars and rebuilds the request state with the enlarged set, and observers are told of the
        /// reset. Example: requested {A} and batch {A} starts a download of {A}; batch {A, B} adds
        /// B and restarts.
        /// </summary>
        private void SendRealRequest(IRequestScheduler_IData iData)
        {
            var data = (MultiFieldTSRequestData)iData;
            // Non-tick batches are widened to their tick and aggregated fields first; see
            // ExpandRequestedFields.
            HashSet<TimeSeriesField> expandedRequestedFields = Aggregation == Aggregation.TICK ? data.TickFields() : ExpandRequestedFields(data.TickFields());

            if (expandedRequestedFields.Count == 0)
            {
                sLogger.warn(string.Format("CloudQuantTimeSeries.sendRealRequest() -> Trying to send request but collected fields are empty -> series: {0}", ToString()));
                return;
            }

            HashSet<TimeSeriesField> requestedTickFields = myRequestInfo.AllRequestedTickFields;
            // Before anything has been requested, the batch itself counts as the requested set, so
            // the first batch downloads immediately.
            if (requestedTickFields.Count == 0)
            {
                requestedTickFields = new HashSet<TimeSeriesField>(expandedRequestedFields);
            }

            if (expandedRequestedFields.Where(fld => !requestedTickFields.Contains(fld)).Count() == 0)
            {
                // The whole requested set is fetched, not only the batch, so all fields stay
                // aligned on the same bars.
                PrepareTickRequest(requestedTickFields);
                Downloading();
            }
            else
            {
                myRequestInfo.AddRequestedTickFields(expandedRequestedFields);
                OnConnected();
                NotifyTimeSeriesObserversOnTimeSeriesReset();
            }
        }

        /// <summary>
        /// One client data id covers every field of the download. Each field is tagged with it,
        /// which marks it as pending, until a complete response or a no-data reply clears the tag.
        /// </summary>
        private void PrepareTickRequest(HashSet<TimeSeriesField> tickFields)
        {
            int clientDataId = McSession.GetAndIncrementClientData();

            foreach (var f in tickFields)
            {
                myRequestInfo.ApplyClientData(clientDataId, f);
            }

            DateTime fromDate = ExtractFromDate(tickFields, DateTime.MinValue);
            string serverSymbol = myCloudQuantSet.CloudQuantToServerSymbolName(Symbol);
            
            if (sLogger.DebugEnabled)
            {
                sLogger.debug("CloudQuantTimeSeries.prepareTickRequest() -> cd: " + clientDataId.ToString() + ", series: " + this.ToString() +
                                               ", fromDate: " + fromDate.ToString() + ", fields: " + string.Join(", ", tickFields));
            }

            Aggregation agg = Aggregation;
            // -1 is passed for minutes when the aggregation is not intraday.
            int intradayMinutes = (agg == Aggregation.INTRADAY) ? IntradayMinutesAggregation : -1;
            int maxRecordsPerResponse = agg == Aggregation.TICK ? 400 : 400;

            ICQRecordDataLoader_RecordDataLoaderContext requestContext = myService.RecordDataLoader.RequestSeriesData(clientDataId,
                                                                            serverSymbol, myCloudQuantSet.Name, agg, 
                                                                            intradayMinutes, fromDate, maxRecordsPerResponse, tickFields);
            // Results arrive through these handlers on the returned context.
            requestContext.OnSuccess += new Action<ICQRecordDataLoader_IEvent>(OnSuccess);
            requestContext.OnFailure += new Action<ICQRecordDataLoader_IEvent>(OnFailure);
        }

        /// <summary>
        /// Picks the start point for the next download: the earliest known end time among the
        /// fields, skipping MinValue, which means none yet. Example: end times of 10:00 and 12:00
        /// give 10:00. With no end times and a dataset time zone, it uses the next midnight after
        /// endTime, or after now when endTime is MinValue. For daily and larger aggregations a
        /// found time is moved to the next midnight. Without a time zone and with no end times,
        /// MaxValue is returned.
        /// </summary>
        private DateTime ExtractFromDate(HashSet<TimeSeriesField> tickFields, DateTime endTime)
        {
            DateTime fromDate = DateTime.MaxValue;
            foreach (TimeSeriesField field in tickFields)
            {
                var fieldEndTime = myRequestInfo.GetEndDateTime(field);
                if (fieldEndTime != DateTime.MinValue && fieldEndTime < fromDate)
                {
                    fromDate = fieldEndTime;
                }
            }

            var tzi = myCloudQuantSet.TimeZoneInfo;
            if (fromDate == DateTime.MaxValue && tzi != null)
            {
                fromDate = FindClosestMidnight(endTime == DateTime.MinValue ? DateTime.UtcNow : endTime, tzi, Aggregation);
            }
            else if (Aggregation.IsDailyAndLarger(Aggregation) && tzi != null)
            {
                fromDate = FindClosestMidnight(fromDate, tzi, Aggregation);
            }

            return fromDate;
        }

        /// <summary>
        /// Converts the UTC time to the dataset zone, always moves forward to a midnight, and
        /// converts back to UTC. Non-weekly aggregations give the next day's midnight. Weekly gives
        /// the Monday after the coming Sunday. Example: a Wednesday (3) gives diff -3, so 4 days to
        /// Sunday plus 1, which is Monday. A Sunday gives diff 0 plus 1, the next day, Monday.
        /// </summary>
        private static DateTime FindClosestMidnight(DateTime t, TimeZoneInfo tzi, Aggregation aggregation)
        {
            var tTzi = TimeZoneInfo.ConvertTimeFromUtc(t, tzi);
            var midnightTTzi = tTzi.Date;

            if (aggregation == Aggregation.WEEKLY)
            {
                var dayOfWeek = midnightTTzi.DayOfWeek;
                DayOfWeek firstDayOfWeek = DayOfWeek.Sunday;

                int diff = (int)firstDayOfWeek - (int)dayOfWeek;
                int daysToJump = diff < 0 ? 7 - (-diff) : diff;

                midnightTTzi = midnightTTzi.AddDays(daysToJump + 1);
            }
            else
            {
                midnightTTzi = midnightTTzi.AddDays(1);
            }

            return TimeZoneInfo.ConvertTimeToUtc(midnightTTzi, tzi);
        }

        /// <summary>
        /// For each field it collects the field itself if it is a tick field, the fields aggregated
        /// from it, its tick counterpart, and that counterpart's aggregated fields. A field that is
        /// not a tick field, has no counterpart and has no aggregated fields adds nothing, which is
        /// how SendRealRequest can receive an empty set.
        /// </summary>
        private HashSet<TimeSeriesField> ExpandRequestedFields(HashSet<TimeSeriesField> requestedFields)
        {
            HashSet<TimeSeriesField> expandedRequestedFields = new HashSet<TimeSeriesField>();
            foreach (TimeSeriesField requestedField in requestedFields)
            {
                if (myCloudQuantSet.IsTickTimeSeriesField(requestedField))
                {
                    expandedRequestedFields.Add(requestedField);
                }

                var aggregatedFields = myCloudQuantSet.GetSetOfAggregatedFieldsFor(requestedField);
                if (aggregatedFields != null && aggregatedFields.Count > 0)
                {
                    expandedRequestedFields.UnionWith(aggregatedFields);
                }

                TimeSeriesField tickField = myCloudQuantSet.GetTickTimeSeriesFieldFor(requestedField);
                if (tickField != null)
                {
                    expandedRequestedFields.Add(tickField);

                    aggregatedFields = myCloudQuantSet.GetSetOfAggregatedFieldsFor(tickField);
                    if (aggregatedFields != null && aggregatedFields.Count > 0)
                    {
                        expandedRequestedFields.UnionWith(aggregatedFields);
                    }
                }
            }

            return expandedRequestedFields;
        }

        /// <summary>
        /// Several responses can share one client data id; the fields stay pending until one
        /// arrives marked complete.
        /// </summary>
        private void OnSuccess(ICQRecordDataLoader_IEvent evt)
        {
            SeriesDataEvent seriesEvt = (SeriesDataEvent)evt;
            List<GenericBarData> newBars = seriesEvt.Bars;
            HashSet<TimeSeriesField> tickFields = (seriesEvt).TickFields;

            if (sLogger.DebugEnabled)
            {
                sLogger.debug(string.Format("CloudQuantTimeSeries.onSuccess() -> clientDataId: {0}, series: {1}, barsSize: {2}, tickFields: {3}",
                                            seriesEvt.ClientDataId, this.ToString(), newBars.Count, string.Join(",", tickFields)));
            }

            // The bar setter merges the new bars with the existing ones and writes the result back
            // through the supplier's UpdateBars. Tick series use the multi-tick merger.
            if (newBars.Count > 0)
            {
                BarsSetter_BarsSupplier supplier = new BarsSetter_BarsSupplierAnonymousInnerClassHelper(this, newBars);
                if (Aggregation == Aggregation.TICK)
                {
                    new MultiTicksBarSetter().OnBarsSet(newBars, supplier);
                }
                else
                {
                    new DefaultBarsSetter().OnBarsSet(newBars, supplier);
                }

                // The first bar of the response is recorded as each field's end time and the last
                // bar as its start time. ExtractFromDate reads these end times to choose where the
                // next download begins.
                DateTime endTime = newBars[0].DateTime;
                DateTime startTime = newBars[newBars.Count - 1].DateTime;
                foreach (TimeSeriesField field in tickFields)
                {
                    myRequestInfo.UpdateEndDateTime(endTime, field);
                    myRequestInfo.UpdateStartDateTime(startTime, field);
                }
            }

            if (seriesEvt.Complete)
            {
                // Clearing the tags ends the pending state, so RequestMoreDataFor may ask again
                // for fields that are still incomplete.
                foreach (TimeSeriesField field in tickFields)
                {
                    myRequestInfo.RemoveClientDataFor(field);
                }
                NotifyTimeSeriesObserversOnTimeLineChange();
                Ok();
            }
        }

        /// <summary>
        /// A no-data reply is not treated as an error: its fields are untagged, marked complete,
        /// and the series returns to OK. An error event puts the series into error state with the
        /// server's message, and any other failure type uses the event type's name as the message.
        /// </summary>
        private void OnFailure(ICQRecordDataLoader_IEvent evt)
        {
            if (evt.EventType == ICQRecordDataLoader_EventType.noDataResponse)
            {
                var noDataResponseEvent = (NoDataResponseEvent)evt;
                if (sLogger.DebugEnabled)
                {
                    sLogger.debug(string.Format("CloudQuantTimeSeries.onFailure() -> No data response, clientDataId: {0}, tickFields: {1}, series: {2}",
                                                evt.ClientDataId, string.Join(",", noDataResponseEvent.TickFields), this.ToString()));
                }

                foreach (TimeSeriesField tf in noDataResponseEvent.TickFields)
                {
                    myRequestInfo.RemoveClientDataFor(tf);
                    myRequestInfo.ApplyComplete(tf);

                }
                NotifyTimeSeriesObserversOnTimeLineChange();
                Ok();
            }
            else if (evt.EventType == ICQRecordDataLoader_EventType.errorDataEvent)
            {
                var errorEvent = (ErrorDataEvent)evt;
                if (sLogger.DebugEnabled)
                {
                    sLogger.debug(string.Format("CloudQuantTimeSeries.onFailure() -> Error: {0}, clientDataId: {1}, series: {2}",
                                                errorEvent.ErrorMessage, evt.ClientDataId, this.ToString()));
                }
                Error(errorEvent.ErrorMessage);
            }
            else
            {
                Error(evt.EventType.ToString());
            }
        }

        public override void OnDisconnected()
        {
            if (sLogger.DebugEnabled)
            {
                sLogger.debug("CloudQuantTimeSeries.onDisconnected() -> series: " + this.ToString());
            }
            // Only the status changes; bars and request state are kept until reconnection.
            Disconnected();
        }

        public override void OnConnected()
        {
            if (sLogger.DebugEnabled)
            {
                sLogger.debug("CloudQuantTimeSeries.onConnected() -> record: " + this.ToString());
            }
            // Reconnection runs a full Initialize: the bars are cleared and fields already
            // requested are downloaded again.
            Initialize();
        }

        private void DatasetDeleted(DatasetDeletedEvent evt)
        {
            // Events about other datasets are ignored; the check compares references.
            if (myCloudQuantSet != evt.DeletedSet)
            {
                return;
            }

            if (sLogger.DebugEnabled)
            {
                sLogger.debug("CloudQuantTimeSeries.datasetDeleted() -> dataset " + myCloudQuantSet + " has been deleted for series: " + this + ".");
            }
            // Initialize looks the dataset up again by the symbol suffix and puts the series into
            // error state if the service no longer returns one.
            Initialize();
        }

        private void DatasetUpdated(DatasetUpdatedEvent evt)
        {
            if (myCloudQuantSet != evt.SourceSet)
            {
                return;
            }

            if (sLogger.DebugEnabled)
            {
                sLogger.debug("CloudQuantTimeSeries.datasetUpdated() -> dataset: " + myCloudQuantSet + " has been updated. " +
                              "New dataset: " + evt.UpdatedSet + ", for series: " + this + ".");
            }
            // Initialize looks the dataset up again from the symbol suffix, so the value it finds
            // replaces this assignment.
            myCloudQuantSet = evt.UpdatedSet;
            Initialize();
        }

        /// <summary>
        /// Day traverser that reports every date as traded, so daily time iteration skips no day.
        /// </summary>
        private class ImprovedDayTraverserBaseAnonymousInnerClassHelper : ImprovedDayTraverserBase
        {
            private readonly CloudQuantTimeSeries outerInstance;
            public ImprovedDayTraverserBaseAnonymousInnerClassHelper(CloudQuantTimeSeries outerInstance, HolidayCheckerImpl hci, TradingDayChecker tci)
                : base(127, hci, tci)
            {
                this.outerInstance = outerInstance;
            }


            protected internal override bool IsDateTraded(DateTime t)
            {
                return true;
            }
        }

        /// <summary>
        /// Lets the intraday time traverser step through the real bar times; bar indices must lie
        /// within myBars.
        /// </summary>
        private class TickTraverserDataSupplierAnonymousInnerClassHelper : TickTraverserDataSupplier
        {
            private readonly CloudQuantTimeSeries outerInstance;

            public TickTraverserDataSupplierAnonymousInnerClassHelper(CloudQuantTimeSeries outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public int BarCount
            {
                get { return outerInstance.myBars.Count; }
            }

            public DateTime GetDateTimeOf(int bar)
            {
                return outerInstance.myBars[bar].DateTime;
            }
        }

        /// <summary>
        /// Same supplier used for tick aggregation; it reads the live bar list as well.
        /// </summary>
        private class TickTraverserDataSupplierAnonymousInnerClassHelper2 : TickTraverserDataSupplier
        {
            private readonly CloudQuantTimeSeries outerInstance;

            public TickTraverserDataSupplierAnonymousInnerClassHelper2(CloudQuantTimeSeries outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public int BarCount
            {
                get { return outerInstance.myBars.Count; }
            }

            public DateTime GetDateTimeOf(int bar)
            {
                return outerInstance.myBars[bar].DateTime;
            }
        }

        /// <summary>
        /// Gives the request state live access to the special default field and to whether any bars
        /// have arrived.
        /// </summary>
        private class RequestInformationSupplierAnonymousInnerClassHelper : TimeSeriesRequestInformation.RequestInformationSupplier
        {
            private readonly CloudQuantTimeSeries outerInstance;

            public RequestInformationSupplierAnonymousInnerClassHelper(CloudQuantTimeSeries outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public TimeSeriesField SpecialDefaultField
            {
                get { return outerInstance.RealSpecialDefaultField; }
            }

            public bool Empty
            {
                get { return outerInstance.myBars.Count == 0; }
            }
        }

        /// <summary>
        /// Connects the bar setters to this series. Bars exposes the live list, and UpdateBars
        /// clears and refills that same list, so iterator suppliers holding it see the merged bars.
        /// Weekly bars are reported on Friday.
        /// </summary>
        private class BarsSetter_BarsSupplierAnonymousInnerClassHelper : BarsSetter_BarsSupplier
        {
            private readonly CloudQuantTimeSeries mySeries;
            private List<GenericBarData> newBars;

            public BarsSetter_BarsSupplierAnonymousInnerClassHelper(CloudQuantTimeSeries series, List<GenericBarData> newBars)
            {
                this.mySeries = series;
                this.newBars = newBars;
            }

            public virtual List<GenericBarData> Bars
            {
                get { return mySeries.myBars; }
            }

            public virtual List<GenericBarData> CreateNewBars(int size)
            {
                return new List<GenericBarData>(size);
            }

            public virtual void UpdateBars(List<GenericBarData> newBars)
            {
                mySeries.myBars.Clear();
                mySeries.myBars.AddRange(newBars);
            }

            public virtual Aggregation Aggregation
            {
                get { return mySeries.Aggregation;  }
            }

            public int DayMap
            {
                get { return 31; }
            }

            public DayOfWeek WeeklyBarDay
            {
                get { return DayOfWeek.Friday; }
            }
        }

        /// <summary>
        /// Forwards connection changes from the record data loader to the series.
        /// </summary>
        private class MyCommunicationEventListener : ICQCommunicationEventSource_ICommunicationEventListener
        {
            private readonly CloudQuantTimeSeries outerInstance;

            public MyCommunicationEventListener(CloudQuantTimeSeries outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public void OnDisconnected()
            {
                outerInstance.OnDisconnected();
            }

            public void OnConnected()
            {
                outerInstance.OnConnected();
            }
        }

        /// <summary>
        /// Forwards dataset deletion and update to the series; every other dataset event type is
        /// dropped by the switch.
        /// </summary>
        private class MyCloudQuantDatasetEvent : ICloudQuantDatasetListener
        {
            private readonly CloudQuantTimeSeries outerInstance;

            public MyCloudQuantDatasetEvent(CloudQuantTimeSeries outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public void OnDatasetChanged(ICloudQuantDatasetEvent evt)
            {
                switch (evt.EventType)
                {
                    case CloudQuantDatasetEventType.datasetDeleted:
                        outerInstance.DatasetDeleted((DatasetDeletedEvent)evt);
                        break;
                    case CloudQuantDatasetEventType.datasetUpdated:
                        outerInstance.DatasetUpdated((DatasetUpdatedEvent)evt);
                        break;
                        // We are ignoring all the other events.
                }
            }
        }

    }
}
