/*
 * Builds weekly or monthly average bars from a daily series got through the kit, and serves them
 * through the time-series interfaces it implements. Connect gets the daily series (history up to
 * the end of the requested period, or a live series) and subscribes to it. Its status and
 * bars-changed events drive OnTimeSeries_BarsInRangeChanged, which rebuilds the newest period with
 * MergeLastBarData or extends older periods backward with MergeBars. Until the requested bar count
 * or start time is covered, or the daily data runs out, the handler keeps asking for older daily
 * data and the status stays Downloading. AVGTimeSeriesIterator indexes the live myBars list, and
 * dispose or Reconnect release the reference held on the daily series.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CommonUtility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.ExpressionFunctions;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace EvbeRix
{
    public class ELJAveragedTimeSeries : RefCountedStatusSource, ELJHistoricTimeSeries,
        DynamicFieldsTimeSeries
    {

        /// <summary>
        /// Field names as passed to AddFieldToRequest, trimmed and upper-cased, so names differing
        /// only in case or surrounding blanks count as one.
        /// </summary>
        private readonly HashSet<string> myFieldsToRequest = new HashSet<string>();

        /// <summary>
        /// Set once the requested history is covered (enough bars, the requested start reached, or
        /// the daily data exhausted). Before that, bar changes are not forwarded piecemeal and the
        /// status is held at Downloading. It is cleared whenever the bars are dropped for a
        /// rebuild.
        /// </summary>
        private bool myGotData;
        /// <summary>
        /// One entry per week or month, kept in ascending StartTime order because FindBarByTime
        /// searches it by halving; each field value is the running mean of the daily values seen so
        /// far.
        /// </summary>
        private readonly List<AVGBarData> myBars = new List<AVGBarData>();
        /// <summary>
        /// The daily source series; this object holds a reference on it, released in dispose and
        /// Reconnect.
        /// </summary>
        private TimeSeries myTimeSeries;

        private ELJKit myKit;
        private com.dallezo.jmafkit.marketcenter.McSession mySession;
        private SymbolName mySymbolName;
        private TimeSeriesProperties myProps;

        public ELJAveragedTimeSeries(ELJKit kit, com.dallezo.jmafkit.marketcenter.McSession session, SymbolName s, TimeSeriesProperties tsp,
            DateTime startTime, DateTime endTime, int nBars) :
            base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            // Only the two averaging aggregations are accepted; every later weekly-or-monthly
            // branch assumes one of them.
            Param.Check(tsp != null && (tsp.Aggregation == Aggregation.WeeklyAverage
                || tsp.Aggregation == Aggregation.MonthlyAverage));

            myKit = kit;
            mySession = session;
            RequestedStartTime = startTime;
            RequestedEndTime = endTime;
            RequestedNBars = nBars;

            mySymbolName = s;
            myProps = tsp;

            // Connect reads RequestedEndTime and RequestedNBars, so these must be assigned before
            // it runs.
            Connect();
        }

        public void AddFieldToRequest(string fieldName)
        {
            if (string.IsNullOrWhiteSpace(fieldName)) { return; }
            // Example: " bid " and "BID" both become "BID", so the duplicate test below sees them
            // as the same field.
            fieldName = fieldName.Trim().ToUpperInvariant();

            if (myFieldsToRequest.Contains(fieldName)) { return; }
            myFieldsToRequest.Add(fieldName);

            // Only when the daily series accepts dynamic fields is the request forwarded; the
            // cached bars were built without the new field, so they are dropped and myGotData
            // reset, making the next bars-changed event rebuild everything.
            if (myTimeSeries != null && myTimeSeries is DynamicFieldsTimeSeries)
            {
                ((DynamicFieldsTimeSeries)myTimeSeries).AddFieldToRequest(fieldName);

                myBars.Clear();
                myGotData = false;
            }
        }
        /// <summary>
        /// Return true if the timeseries can return additional computed fields
        /// </summary>
        public bool IsDynamic
        {
            // True whenever a daily series is attached, whatever that series itself supports.
            get { return myTimeSeries != null; }
        }
        /// <summary>
        /// Returns true if the dynamic data was requested.
        /// </summary>
        public bool IsFieldRequested(string fieldName)
        {
            // A field counts as requested unless the daily series is dynamic-capable, reports
            // itself dynamic, and has not had that field requested.
            return myTimeSeries == null || !(myTimeSeries is DynamicFieldsTimeSeries)  ||
                !((DynamicFieldsTimeSeries)myTimeSeries).IsDynamic || 
                ((DynamicFieldsTimeSeries)myTimeSeries).IsFieldRequested(fieldName);
        }

        private void Connect()
        {
            // The source is always a daily series with the same time reference; the weekly or
            // monthly averaging happens here.
            TimeSeriesProperties props = new SimpleTimeSeriesProperties(myProps.TimeRefType,
                Aggregation.Daily, null);

            DateTime reqEnd = RequestedEndTime;
            // The end is widened to the close of its period so the last week or month is fetched
            // whole. Weekly: a Wednesday (3) moves 7 - 3 = 4 days to Sunday, a Sunday stays.
            // Monthly: any day moves to the last day of its month.
            if (reqEnd != DateTime.MinValue)
            {
                if (myProps.Aggregation == Aggregation.WeeklyAverage)
                {
                    reqEnd = reqEnd + TimeSpan.FromDays( (reqEnd.DayOfWeek == DayOfWeek.Sunday) ? 
                        0 : 7 - (int)reqEnd.DayOfWeek);
                }
                else
                {
                    DateTime a = (new DateTime(reqEnd.Year, reqEnd.Month, 1));
                    a = a.AddMonths(1);
                    reqEnd = a.AddDays(-1);
                }
            }

            // A fixed end or a bar count asks the kit for a history series ending at reqEnd with a
            // count that depends on the aggregation; otherwise the kit's ongoing series is used.
            if (Value.IsDefined(RequestedEndTime) || RequestedNBars > 0)
            {
                myTimeSeries = myKit.GetHistoryTimeSeriesFor(mySymbolName, props,
                    DateTime.MinValue, reqEnd, (myProps.Aggregation == Aggregation.WeeklyAverage) ?
                    500 : 2000);
            }
            else
            {
                myTimeSeries = myKit.GetTimeSeriesFor(mySymbolName, props);
            }

            myTimeSeries.StatusChangedEvent += OnTimeSeries_StatusChanged;
            myTimeSeries.BarsInRangeChanged += OnTimeSeries_BarsInRangeChanged;

            // A series that is already past Downloading will not raise the events that the
            // handlers wait for, so its status and a full-range change are posted through the
            // message queue instead of being handled inside Connect.
            if (myTimeSeries.StatusCode != StatusCode.Downloading)
            {
                MessageQueuePoster.Post(new Action<StatusSource>(OnTimeSeries_StatusChanged), myTimeSeries);

                if (myTimeSeries.StatusCode == StatusCode.Ok)
                {
                    MessageQueuePoster.Post(
                        new Action<TimeSeries, DateTime, DateTime, TimeSeriesField>(OnTimeSeries_BarsInRangeChanged), myTimeSeries,
                        DateTime.MinValue, DateTime.MaxValue, StandardFields.DefaultDoubleField);
                }
            }
        }

        private void OnTimeSeries_BarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            // && binds tighter than ||, so this returns when there is no series, or when it is
            // attached but not yet Ok.
            if (myTimeSeries == null || IsDynamic && myTimeSeries.StatusCode != StatusCode.Ok) { return; }

            // A single defined instant means only the newest daily bar changed, so just its period
            // is rebuilt; any other range goes through MergeBars.
            if (Value.IsDefined(from) && (from == to))
            {
                MergeLastBarData(from);
            }
            else
            {
                MergeBars(from, to);
            }

            // Once the history is complete, the first Ok series turns this object Ok with a
            // full-range notice; later changes are forwarded with their bounds moved to period
            // starts.
            if (myGotData)
            {
                if (StatusCode != StatusCode.Ok && myTimeSeries.StatusCode == StatusCode.Ok)
                {
                    SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
                    BarsInRangeChanged?.Invoke(this, DateTime.MinValue, DateTime.MaxValue, 
                        StandardFields.DefaultDoubleField);
                }
                else
                {
                    if (BarsInRangeChanged != null)
                    {
                        BarsInRangeChanged(this, BarStart(from), BarStart(to), changedField);
                    }
                }

                return;
            }

            if (RequestedNBars > 0)
            {
                // Example: RequestedNBars 52 and only 40 weekly bars built, with more daily data
                // available, falls to the else branch to ask for older data.
                if (myBars.Count >= RequestedNBars || myTimeSeries.GetDataInfo().IsExhausted)
                {
                    myGotData = true;
                }
                else
                {
                    // The iterator is walked past the first daily bar, the same step
                    // RequestMoreBars takes. If the series is still Ok afterwards, it did not
                    // start downloading, so what is there is taken as complete.
                    TimeSeriesIterator it = myTimeSeries.GetSmallerOrEqualIterator(myTimeSeries.FirstTime);
                    while (!it.IsAtHead()) { it.Decrement(); }
                    it.Decrement();

                    if (myTimeSeries.StatusCode == StatusCode.Ok)
                    {
                        myGotData = true;
                    }
                }
            }
            else if (Value.IsDefined(RequestedStartTime))
            {
                // Done when the first bar's period starts at or before the period holding the
                // requested start, or when no older daily data exists.
                if ((myBars.Count > 0 && BarStart(RequestedStartTime) >= myBars[0].StartTime) ||
                    myTimeSeries.GetDataInfo().IsExhausted)
                {
                    myGotData = true;
                }
                else
                {
                    TimeSeriesIterator it = myTimeSeries.GetSmallerOrEqualIterator(myTimeSeries.FirstTime);
                    while (!it.IsAtHead()) { it.Decrement(); }
                    it.Decrement();

                    if (myTimeSeries.StatusCode == StatusCode.Ok)
                    {
                        myGotData = true;
                    }
                }
            }
            else
            {
                // Neither a count nor a start was asked for, so whatever has been built is enough.
                myGotData = true;
            }

            // The first time the history is complete while the source is Ok, the status becomes Ok
            // and listeners get one full-range notice.
            if (myGotData && source.StatusCode == StatusCode.Ok)
            {
                SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
                if (BarsInRangeChanged != null)
                {
                    BarsInRangeChanged(this, DateTime.MinValue, DateTime.MaxValue,
                        StandardFields.DefaultDoubleField);
                }
            }
        }

        private void OnTimeSeries_StatusChanged(StatusSource source)
        {
            // Events from a released series, such as the one dropped by Reconnect, are ignored.
            if (myTimeSeries == null || myTimeSeries != source) { return; }

            if (source.StatusCode == StatusCode.Downloading)
            {
                // Before the first complete history this object is already Downloading, so only
                // later downloads are reported.
                if (myGotData)
                {
                    SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
                }
            }
            else if (source.StatusCode == StatusCode.Error)
            {
                SetStatus(StatusCode.Error, source.StatusDescription);
            }
            else if (StatusCode != StatusCode.Ok)
            {
                // Without complete data yet, the bar handler is run over the full range to build
                // the bars and decide whether the history is complete.
                if (myGotData)
                {
                    SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
                }
                else
                {
                    OnTimeSeries_BarsInRangeChanged(myTimeSeries, DateTime.MinValue, DateTime.MaxValue, 
                        StandardFields.DefaultDoubleField);
                }
            }
        }

        protected override void dispose()
        {
            if (myTimeSeries != null)
            {
                myTimeSeries.StatusChangedEvent -= OnTimeSeries_StatusChanged;
                myTimeSeries.BarsInRangeChanged -= OnTimeSeries_BarsInRangeChanged;

                // The reference taken from the kit is given back; clearing the field makes both
                // handlers return at once for any later event.
                myTimeSeries.DecrementRefCount();

                myTimeSeries = null;
            }
        }

        private DateTime CalcBarTime(DateTime t)
        {
            // Same period start as BarStart, but without its MinValue/MaxValue pass-through.
            if (myProps.Aggregation.AggregationType != AggregationType.Monthly)
            {
                return t.Date + TimeSpan.FromDays(
                    t.DayOfWeek > DayOfWeek.Friday ?
                    (DayOfWeek.Friday - t.DayOfWeek) + 7 :
                    (DayOfWeek.Friday - t.DayOfWeek));
            }
            else
            {
                return new DateTime(t.Year, t.Month, 1);
            }
        }

        private TimeSeriesField[] ReqdFields
        {
            get
            {
                // Only fields the daily series reports as requested are averaged; the result lists
                // them in the daily series' order.
                if (IsDynamic)
                {
                    List<TimeSeriesField> fields = new List<TimeSeriesField>();
                    foreach (TimeSeriesField f in myTimeSeries.Fields)
                    {
                        if (IsFieldRequested(f.Name))
                        {
                            fields.Add(f);
                        }
                    }
                    return fields.ToArray();
                }
                else
                {
                    return myTimeSeries.Fields;
                }
            }
        }

        private AVGBarData CreateBarData(DateTime startTime, 
            TimeSeriesField[] fields, TimeSeriesIterator it)
        {
            // A new bar starts from one daily bar: both period times are the period start, both
            // first and last source times are that daily bar's time.
            AVGBarData bar = new AVGBarData(fields);
            bar.StartTime = startTime;
            bar.EndTime = startTime;
            bar.FirstTime = it.Time;
            bar.LastTime = it.Time;

            foreach (TimeSeriesField fld in fields)
            {
                // Double values are stored as read, even when undefined, and counted only when
                // defined. Undefined int and long values are stored as NaN with no count. Fields
                // of any other type get no entry, so ReadField later reports them undefined.
                if (fld.FieldType == typeof(double))
                {
                    bar.Values[fld] = it.ReadDoubleField(fld);
                    if (Value.IsDefined(bar.Values[fld]))
                    {
                        bar.NumVals[fld] = 1;
                    }
                }
                else if (fld.FieldType == typeof(int))
                {
                    int value = it.ReadIntField(fld);
                    if (Value.IsDefined(value))
                    {
                        bar.Values[fld] = value;
                        bar.NumVals[fld] = 1;
                    }
                    else
                    {
                        bar.Values[fld] = double.NaN;
                    }
                }
                else if (fld.FieldType == typeof(long))
                {
                    long value = it.ReadLongField(fld);
                    if (Value.IsDefined(value))
                    {
                        bar.Values[fld] = value;
                        bar.NumVals[fld] = 1;
                    }
                    else
                    {
                        bar.Values[fld] = double.NaN;
                    }
                }
            }

            return bar;
        }

        /// <summary>
        /// Binary search over myBars by StartTime. An exact match returns its index. Otherwise
        /// strict returns -1, and the default returns the index of the last bar starting before
        /// startTime, or -1 if every bar starts later. Example: starts at months 1, 2 and 3 and a
        /// time in month 2: mid 1 is earlier, so low 2; mid 2 is later, so high 2; the result is
        /// low - 1 = 1.
        /// </summary>
        private int FindBarByTime(DateTime startTime, bool strict = false)
        {
            int low = 0;
            int high = myBars.Count;

            while (low < high)
            {
                int mid = (low + high) / 2;
                DateTime midVal = myBars[mid].StartTime;

                if (startTime < midVal)
                {
                    high = mid;
                }
                else if (startTime > midVal)
                {
                    low = mid + 1;
                }
                else // startTime == midVal
                {
                    return mid;
                }
            }

            if (strict) { return -1; } else { return low - 1; }
        }

        /// <summary>
        /// Running mean. Example: prev 10 with count 1 and new 20 gives count 2 and (10 * 1 + 20) /
        /// 2 = 15; then new 30 gives count 3 and (15 * 2 + 30) / 3 = 20. An undefined prev is
        /// replaced by the new value, and an undefined new value leaves prev and count as they are.
        /// </summary>
        private double MergeDoubleField(double prevVal, ref int count, double newVal)
        {
            if (Value.IsUndefined(prevVal))
            {
                if (Value.IsDefined(newVal))
                {
                    count = 1;
                }
                return newVal;
            }
            if (Value.IsUndefined(newVal))
            {
                return prevVal;
            }
            count = count + 1;
            return (prevVal * (count - 1) + newVal) / count;
        }

        /// <summary>
        /// Same running mean as MergeDoubleField, with the int value taken as a double.
        /// </summary>
        private double MergeIntField(double prevVal, ref int count, int newVal)
        {
            if (Value.IsUndefined(prevVal))
            {
                if (Value.IsDefined(newVal))
                {
                    count = 1;
                }
                return newVal;
            }
            if (Value.IsUndefined(newVal))
            {
                return prevVal;
            }
            count = count + 1;
            return (prevVal * (count - 1) + newVal) / count;
        }

        /// <summary>
        /// Same running mean as MergeDoubleField, with the long value taken as a double.
        /// </summary>
        private double MergeLongField(double prevVal, ref int count, long newVal)
        {
            if (Value.IsUndefined(prevVal))
            {
                if (Value.IsDefined(newVal))
                {
                    count = 1;
                }
                return newVal;
            }
            if (Value.IsUndefined(newVal))
            {
                return prevVal;
            }
            count = count + 1;
            return (prevVal * (count - 1) + newVal) / count;
        }

        private void MergeBarData(AVGBarData bar, TimeSeriesIterator it)
        {
            // The bar's source span grows to include this daily bar, whichever side of the span it
            // lies on.
            if (it.Time < bar.FirstTime) { bar.FirstTime = it.Time; }
            if (it.Time > bar.LastTime) { bar.LastTime = it.Time; }

            // Only the fields the bar was created with are merged; the count is read, updated by
            // the merge helper through ref, and stored back.
            foreach (TimeSeriesField fld in bar.Fields)
            {
                int count = bar.NumVals[fld];

                if (fld.FieldType == typeof(double))
                {
                    bar.Values[fld] = MergeDoubleField(bar.Values[fld], ref count, it.ReadDoubleField(fld));
                }
                else if (fld.FieldType == typeof(int))
                {
                    bar.Values[fld] = MergeIntField(bar.Values[fld], ref count, it.ReadIntField(fld));
                }
                else if (fld.FieldType == typeof(long))
                {
                    bar.Values[fld] = MergeLongField(bar.Values[fld], ref count, it.ReadLongField(fld));
                }

                bar.NumVals[fld] = count;
            }
        }

        private AVGBarData myLastPrepBar = null;

        /// <summary>
        /// Rebuilds from scratch the one bar whose period holds time, so a daily bar that changed
        /// again is not counted twice in the running mean.
        /// </summary>
        private void MergeLastBarData(DateTime time)
        {
            DateTime startTime = BarStart(time);

            // BarEnd is the last day of the month for monthly bars and six days after the Friday
            // label for weekly bars; the iterator lands on the last daily bar at or before it.
            TimeSeriesIterator it = myTimeSeries.GetSmallerOrEqualIterator(BarEnd(time));
            // Nothing is done when no daily bar exists there, or when the daily bar found belongs
            // to an earlier period.
            if (it.IsAtHead() || BarStart(it.Time) < startTime) { return; }
            if (myBars.Count > 0)
            {
                // Only the newest period is rebuilt here. A time older than the last bar is left
                // alone, and an existing bar for this period is removed so it can be replaced.
                if (myBars[myBars.Count - 1].StartTime > startTime)
                {
                    return;
                }
                if (myBars[myBars.Count - 1].StartTime == startTime)
                {
                    myBars.RemoveAt(myBars.Count - 1);
                }
            }

            AVGBarData newBar = CreateBarData(startTime, ReqdFields, it);
            it.Decrement();

            // Walks back over every daily bar of the same period and folds each into the new bar.
            while (!it.IsAtHead() && BarStart(it.Time) >= startTime)
            {
                MergeBarData(newBar, it);
                it.Decrement();
            }

            myBars.Add(newBar);
        }

        private void MergeBars(DateTime from, DateTime to)
        {
            // If the first bar lacks any required field, such as one requested later, all bars are
            // dropped and rebuilt over the full range with myGotData reset.
            if (IsDynamic)
            {
                if (myBars.Count > 0)
                {
                    foreach (TimeSeriesField fld in ReqdFields)
                    {
                        if (!myBars[0].Values.ContainsKey(fld))
                        {
                            myGotData = false;
                            myBars.Clear();
                            from = DateTime.MinValue;
                            to = DateTime.MaxValue;
                            break;
                        }
                    }
                }
            }

            if (to == DateTime.MinValue || to == DateTime.MaxValue)
            {
                to = myTimeSeries.LastTime;
            }

            // With bars already built, only older daily data is walked. Example: a first source
            // time at midnight of some day, minus one second, has its date on the day before, so
            // the walk starts at the last daily bar on or before that day. Newer changes come
            // through MergeLastBarData.
            if (myBars.Count > 0)
            {
                to = (myBars[0].FirstTime - TimeSpan.FromSeconds(1.0)).Date;
            }

            // Walks the daily series backward, newest first, stopping at its head or before from.
            TimeSeriesIterator it = myTimeSeries.GetSmallerOrEqualIterator(to);
            while (!it.IsAtHead())
            {
                if (from != DateTime.MinValue && it.Time < from) { break; }

                AVGBarData newBar = null;
                AVGBarData bar = null;

                DateTime time = BarStart(it.Time);

                int pos = 0;

                // Each daily bar starts a new bar before the first one, joins or starts the last
                // one, or is placed by binary search between them.
                if (myBars.Count == 0 || time < myBars[0].StartTime)
                {
                    newBar = CreateBarData(time, ReqdFields, it);
                }
                else if (time == myBars[myBars.Count - 1].StartTime)
                {
                    bar = myBars[myBars.Count - 1];
                }
                else if (time > myBars[myBars.Count - 1].StartTime)
                {
                    pos = myBars.Count;
                    newBar = CreateBarData(time, ReqdFields, it);
                }
                else
                {
                    pos = FindBarByTime(time);
                    if (myBars[pos].StartTime != time)
                    {
                        newBar = CreateBarData(time, ReqdFields, it);
                    }
                    else
                    {
                        bar = myBars[pos];
                    }
                }

                if (newBar != null)
                {
                    myBars.Insert(pos, newBar);
                }
                else
                {
                    MergeBarData(bar, it);
                }

                // Walking backward, a step into a different period means the current period has no
                // older days left, so its bar is complete.
                it.Decrement();
                if (!it.IsAtHead())
                {
                    if (BarStart(it.Time) != time)
                    {
                        if (newBar != null)
                        {
                            newBar.IsComplete = true;
                        }
                        else
                        {
                            bar.IsComplete = true;
                        }
                    }
                }
            }

            // With no older daily data, the earliest bar will get no more days and is complete
            // too.
            if (myTimeSeries.GetDataInfo().IsExhausted && myBars.Count > 0)
            {
                myBars[0].IsComplete = true;
            }
        }


        public string Key { get; set; }

        /// <summary>
        /// MinValue and MaxValue pass through unchanged. Weekly periods run Saturday to Friday and
        /// are labelled by the Friday: Saturday (6) moves (5 - 6) + 7 = 6 days, Monday (1) moves 4
        /// days, Sunday (0) moves 5 days. Monthly periods start on the first of the month.
        /// </summary>
        private DateTime BarStart(DateTime t)
        {
            if (t == DateTime.MinValue || t == DateTime.MaxValue) { return t; }

            if (myProps.Aggregation.AggregationType != AggregationType.Monthly)
            {
                return t.Date + TimeSpan.FromDays(
                    t.DayOfWeek > DayOfWeek.Friday ?
                    (DayOfWeek.Friday - t.DayOfWeek) + 7 :
                    (DayOfWeek.Friday - t.DayOfWeek));
            }
            else
            {
                return new DateTime(t.Year, t.Month, 1);
            }
        }

        private DateTime BarEnd(DateTime t)
        {
            if (t == DateTime.MinValue || t == DateTime.MaxValue) { return t; }

            if (myProps.Aggregation.AggregationType == AggregationType.Monthly)
            {
                DateTime a = (new DateTime(t.Year, t.Month, 1));
                a = a.AddMonths(1);
                return a.AddDays(-1);
            }
            else
            {
                DateTime s = BarStart(t);
                return s.AddDays(6);
            }
        }

        /// <summary>
        /// Monthly: the first of the month when t is already on day 1, else the first of the next
        /// month, so the 15th maps to the start of the next month. Weekly: the Friday label given
        /// by BarStart.
        /// </summary>
        private DateTime AdjustFrom(DateTime t)
        {
            if (t == DateTime.MinValue || t == DateTime.MaxValue) { return t; }

            if (myProps.Aggregation.AggregationType == AggregationType.Monthly)
            {
                if (t.Day == 1)
                {
                    return t.Date;
                }
                else
                {
                    return (new DateTime(t.Year, t.Month, 1)).AddMonths(1);
                }
            }
            else
            {
                return t.Date + TimeSpan.FromDays(
                    t.DayOfWeek > DayOfWeek.Friday ?
                    (DayOfWeek.Friday - t.DayOfWeek) + 7 :
                    (DayOfWeek.Friday - t.DayOfWeek));
            }
        }

        /// <summary>
        /// Monthly: the first of t's month. Weekly: the Friday label of t's week minus seven days,
        /// so a Wednesday maps to the Friday before it.
        /// </summary>
        private DateTime AdjustTo(DateTime t)
        {
            if (t == DateTime.MinValue || t == DateTime.MaxValue) { return t; }

            if (myProps.Aggregation.AggregationType == AggregationType.Monthly)
            {
                return new DateTime(t.Year, t.Month, 1);
            }
            else
            {
                return AdjustFrom(t) - TimeSpan.FromDays(7);
            }
        }

        /// <summary>
        /// Asks for older daily data, only while the series is Ok and not exhausted, by walking an
        /// iterator past its first bar.
        /// </summary>
        internal void RequestMoreBars()
        {
            if (myTimeSeries.StatusCode != StatusCode.Ok) { return; }

            if (myTimeSeries.GetDataInfo().IsExhausted) { return; }

            TimeSeriesIterator it = myTimeSeries.GetSmallerOrEqualIterator(myTimeSeries.FirstTime);
            while (!it.IsAtHead()) { it.Decrement(); }
            it.Decrement();
        }

        public DateTime RequestedStartTime { get; private set; }
        public DateTime RequestedEndTime { get; private set; }
        public int RequestedNBars { get; private set; }
        public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            // Position of the last bar starting at or before d. It is -1 when d is before every
            // bar, and then older data is requested unless the daily series is exhausted.
            int pos = FindBarByTime(d);
            if (pos == -1 && !myTimeSeries.GetDataInfo().IsExhausted) { RequestMoreBars(); }

            return new AVGTimeSeriesIterator(this, pos);
        }

        public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            // Times come from a simulated iterator for the aggregation, not from the bars built
            // here.
            return SimulatedTimeIterator.NewDefaultIteratorForAggregation(d, myProps.Aggregation);
        }

        public event BarsInRangeChanged BarsInRangeChanged;
        public event FieldsChanged FieldsChanged;

        public bool Expired
        {
            get { return myTimeSeries.Expired; }
        }

        public TimeSeriesDataInfo GetDataInfo()
        {
            // The daily first and last bar times are moved to the starts of their weeks or months.
            TimeSeriesDataInfo dInfo = myTimeSeries.GetDataInfo();
            dInfo.FirstBarTime = BarStart(dInfo.FirstBarTime);
            dInfo.LastBarTime = BarStart(dInfo.LastBarTime);
            return dInfo;
        }

        public Aggregation GetAggregation()
        {
            return myProps.Aggregation;
        }

        public CanonicalSession[] GetSessions()
        {
            return myTimeSeries.GetSessions();
        }

        public DayOfWeek WeeklyBarDay
        {
            // Matches BarStart, which labels each weekly bar by its Friday.
            get { return DayOfWeek.Friday; }
        }

        public event TimelineIdentityChanged TimelineIdentityChanged;
        public event TimelineChanged TimelineChanged;
        public event LastTimeChanged LastTimeChanged;
        public event FirstTimeChanged FirstTimeChanged;

        public object GetIdentity()
        {
            return myTimeSeries.GetIdentity();
        }

        public DateTime LastTime
        {
            get { return myTimeSeries.LastTime; }
        }

        public DateTime FirstTime
        {
            get { return myTimeSeries.FirstTime; }
        }

        public bool HasFirstTime
        {
            get { return myTimeSeries.HasFirstTime; }
        }

        public TimeSeriesField[] Fields
        {
            get { return myTimeSeries.Fields; }
        }

        public TimeSeriesField DefaultField
        {
            get { return myTimeSeries.DefaultField; }
        }

        public void Reconnect(com.dallezo.jmafkit.marketcenter.McSession session)
        {
            mySession = session;

            TimeSeries oldTimeSeries = myTimeSeries;
            if (oldTimeSeries != null)
            {
                oldTimeSeries.StatusChangedEvent -= OnTimeSeries_StatusChanged;
                oldTimeSeries.BarsInRangeChanged -= OnTimeSeries_BarsInRangeChanged;
            }

            // Connect attaches and subscribes to the new series; myBars and myGotData are kept, so
            // the new series' events merge into the existing bars.
            Connect();

            // The old reference is released only after Connect took the new one: the daily series
            // is shared through the kit's cache, which the kit is walking while it reconnects.
            if (oldTimeSeries != null)
            {
                oldTimeSeries.DecrementRefCount();
            }
        }

        /// <summary>
        /// The live list, not a copy: iterators index into it, so an insert at the front by
        /// MergeBars shifts the bar an existing iterator points at.
        /// </summary>
        internal List<AVGBarData> Bars { get { return myBars; } }

        /// <summary>
        /// The explicit interface event forwards to the base class's Disposed event, so both
        /// subscribe the same handlers.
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
    }

    /// <summary>
    /// A position index into the parent's live bar list, where -1 means before the first bar (the
    /// head).
    /// </summary>
    internal class AVGTimeSeriesIterator : TimeSeriesIterator
    {
        private ELJAveragedTimeSeries myParent;
        private int myPos;

        public AVGTimeSeriesIterator(ELJAveragedTimeSeries parent, int pos)
        {
            myParent = parent;
            myPos = pos;
        }

        public bool Increment()
        {
            // Stops at the newest bar and returns false there without moving.
            if (myPos < myParent.Bars.Count - 1)
            {
                ++myPos;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decrement the iterator one position in the timeline (back to the past).
        /// </summary>
        /// <returns>true, iterator moved, more data is available</returns>
        /// <returns>false, iterator has reached the head of the timeline, no need for further decrements</returns>
        public bool Decrement()
        {
            // Moving from 0 to -1 still returns true. A call while already at -1 leaves the
            // position there, asks the parent for older bars, and returns false.
            if (myPos >= 0)
            {
                --myPos;
                return true;
            }
            else
            {
                myParent.RequestMoreBars();
                return false;
            }
        }

        /// <summary>
        /// Determines if the iterator is at the head of the timeline.
        /// </summary>
        /// <returns>Returns *true* if the iterator is beyond the beginning of the timeline.</returns>
        public bool IsAtHead()
        {
            return myPos < 0;
        }

        /// <summary>
        /// Timestamp of the current bar.
        /// </summary>
        public DateTime Time
        {
            get
            {
                // Outside the list, including at the head, the time is DateTime.MinValue.
                if (myPos >= 0 && myPos < myParent.Bars.Count)
                {
                    return myParent.Bars[myPos].StartTime;
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
        }

        public object ReadField(TimeSeriesField field)
        {
            // Out of range or a field the bar has no entry for yields the undefined value for the
            // field's type.
            if (myPos < 0 || myPos >= myParent.Bars.Count)
            {
                return Value.GetUndefinedFor(field.FieldType);
            }
            if (!myParent.Bars[myPos].Values.ContainsKey(field))
            {
                return Value.GetUndefinedFor(field.FieldType);
            }
            if (field.FieldType == typeof(double))
            {
                return myParent.Bars[myPos].Values[field];
            }
            else if (field.FieldType == typeof(int))
            {
                // The stored average is a double, so int and long fields are cut toward zero: an
                // average of 2.5 is read as 2.
                return (int)myParent.Bars[myPos].Values[field];
            }
            else if (field.FieldType == typeof(long))
            {
                return (long)myParent.Bars[myPos].Values[field];
            }
            return Value.GetUndefinedFor(field.FieldType);
        }

        /// <summary>
        /// Get the value of this field directly as *int*.
        /// </summary>
        /// <param name="field">Field for which the value should be returned.
        /// Must be of type *int*.
        /// </param>
        public int ReadIntField(TimeSeriesField field)
        {
            if (myPos < 0 || myPos >= myParent.Bars.Count ||
                field.FieldType != typeof(int))
            {
                // Out of range or a non-int field gives int.MinValue without going through
                // ReadField.
                return int.MinValue;
            }
            return (int)ReadField(field);
        }

        /// <summary>
        /// Get the value of the field directly as *long*.
        /// </summary>
        /// <param name="field">Field for which the value should be returned.
        /// Must be of type *long*.
        /// </param>
        public long ReadLongField(TimeSeriesField field)
        {
            if (myPos < 0 || myPos >= myParent.Bars.Count ||
                field.FieldType != typeof(long))
            {
                // Out of range or a non-long field gives long.MinValue without going through
                // ReadField.
                return long.MinValue;
            }
            return (long)ReadField(field);
        }

        /// <summary>
        /// Get the value of the field directly as *double*.
        /// </summary>
        /// <param name="field">Field for which the value should be read.
        /// Must be of type *double*.
        /// </param>
        public double ReadDoubleField(TimeSeriesField field)
        {
            // The default double field is read as the Last field; out of range gives NaN.
            if (field == StandardFields.DefaultDoubleField) { field = StandardFields.Last; }

            if (myPos < 0 || myPos >= myParent.Bars.Count)
            {
                return double.NaN;
            }
            return (double)ReadField(field);
        }

        /// <summary>
        /// Creates a copy of this iterator object.
        /// </summary>
        /// <returns>
        /// Copy of this iterator object.
        /// </returns>
        public TimeSeriesIterator MakeCopy()
        {
            // The copy shares the parent and starts at the same position, but moves independently.
            return new AVGTimeSeriesIterator(myParent, myPos);
        }
    }
}
