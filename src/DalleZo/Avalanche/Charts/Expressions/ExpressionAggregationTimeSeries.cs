/*
 * Wraps a source time series. When active, it regroups the source into bars of the parent intraday
 * interval; otherwise it passes calls straight to the source. It is active only when
 * SpecialIntradayHandling is on and the parent aggregation is intraday with more than one minute.
 * While active, GetBarTimes snaps any time to its bar, aligned from the start of the matching
 * session and cut off at the session's end. The iterators created here read the bar cache through
 * Bars, FindBarIndex and Touch. Events from the source are passed on, with ranges snapped to bar
 * starts and the cache cleared when fields or identity change. A one-minute UI timer then trims
 * old bars.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using CommonUtility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using Time=DalleZo.Utility.Time;

namespace DalleZo.Avalanche.Charts.Expressions
{
    class ExpressionAggregationTimeSeries : RefCountedStatusSource, TimeSeries
    {
        /// <summary>
        /// The sessions used while active. mySessions is never reassigned in this class, so
        /// GetBarTimes always works against this table.
        /// </summary>
        private static CanonicalSession[]  DEFAULT_TRADING_SESSIONS =
    CanonicalSession.BreakDown(
        new TradingSession[]{
                new TradingSession(DayOfWeek.Monday, DayOfWeek.Sunday, 0, 0)
            }, new TimeSpan(0));

        TimeSeries mySource;
        ExpressionTimeSeriesPropertiesProxy myTimeSeriesProperties;
        bool myActive;
        CanonicalSession[] mySessions = DEFAULT_TRADING_SESSIONS;
        List<Bar> myBars = new List<Bar>();
        /// <summary>
        /// Minutes per bar. It is set only while active, and GetBarTimes takes a remainder by it,
        /// so GetBarTimes must only be called when myActive is true.
        /// </summary>
        int myInterval;
        Timer myCleanupTimer;
        int myCleanupTimerTickCount;
        /// <summary>
        /// The lowest bar index reported through Touch since the last trim, or -1 if there was
        /// none.
        /// </summary>
        int myLastTouchedBarIndex = -1;
        TimeTemplateEntry myTimeTemplateEntry;


        public ExpressionAggregationTimeSeries(TimeSeries source, ExpressionTimeSeriesPropertiesProxy tsp)
            : base(source.StatusCode, source.StatusDescription)
        {
            mySource = source;
            mySource.IncrementRefCount();
            myTimeSeriesProperties = tsp;
            // For example, an intraday parent of 5 minutes makes the series active, while 1 minute
            // leaves it forwarding.
            myActive = tsp.SpecialIntradayHandling &&
                          tsp.ParentAggregation.AggregationType == AggregationType.Intraday &&
                          tsp.ParentAggregation.IntradayMinutes > 1;
            if (myActive)
            {
                myInterval = tsp.ParentAggregation.IntradayMinutes;
            }

            // A Windows Forms timer, so Tick runs on the UI message loop, here once a minute.
            myCleanupTimer = new System.Windows.Forms.Timer();

            myCleanupTimer.Interval = 60000;
            myCleanupTimer.Start();

            if (myTimeSeriesProperties.TimeTemplate != null && myTimeSeriesProperties.TimeTemplate.Length > 0)
            {
                myTimeTemplateEntry = TimeTemplatesManager.Instance.GetEntryForTemplate(myTimeSeriesProperties.TimeTemplate,
                    myTimeSeriesProperties.ParentAggregation);
            }
            else
            {
                myTimeTemplateEntry = null;
            }

            // Runs last, after mySource, myTimeSeriesProperties and myCleanupTimer are set,
            // because the ListensTo handlers below are tied to those fields by name.
            DalleZo.Utility.EventBinder.Bind(this, typeof(ExpressionAggregationTimeSeries));
        }

        [DalleZo.Utility.ListensTo("mySource", "TimelineIdentityChanged")]
        void SourceTimelineIdentityChanged(Timeline source)
        {
            // A new source timeline makes the cached bars invalid, so they are dropped and
            // listeners are told that everything changed.
            if (myActive)
            {
                myBars.Clear();
                if (FieldsChanged != null)
                {
                    FieldsChanged(this);
                }
                if (TimelineChanged != null)
                {
                    TimelineChanged(this, DateTime.MinValue, DateTime.MaxValue);
                }
            }
            if (TimelineIdentityChanged != null)
            {
                TimelineIdentityChanged(source);
            }
        }

        [DalleZo.Utility.ListensTo("mySource", "TimelineChanged")]
        void SourceTimelineChanged(Timeline source, DateTime from, DateTime to)
        {
            if (TimelineChanged != null)
            {
                if (myActive)
                {
                    DateTime from2 = from;
                    DateTime to2 = to;
                    DateTime to_not_needed;
                    // An open end (MinValue or MaxValue) is passed through unchanged. Any other
                    // bound moves to the start of its bar; with bars of 5 minutes aligned to
                    // minute 0, 10:07 becomes 10:05.
                    if (from != DateTime.MinValue)
                    {
                        GetBarTimes(from, out from2, out to_not_needed);
                    }
                    if (to != DateTime.MaxValue)
                    {
                        GetBarTimes(to, out to2, out to_not_needed);
                    }
                    TimelineChanged(this, from2, to2);
                }
                else
                {
                    TimelineChanged(this, from, to);
                }
            }
        }

        [DalleZo.Utility.ListensTo("mySource", "StatusChangedEvent")]
        void SourceStatusChangedEvent(StatusSource source)
        {
            SetStatus(mySource.StatusCode, mySource.StatusDescription);
        }

        [DalleZo.Utility.ListensTo("mySource", "LastTimeChanged")]
        void SourceLastTimeChanged(Timeline source)
        {
            if (LastTimeChanged != null)
            {
                LastTimeChanged(this);
            }
        }

        [DalleZo.Utility.ListensTo("mySource", "FieldsChanged")]
        void SourceFieldsChanged(TimeSeries source)
        {
            // Cache cleared before listeners are notified, so a listener reading back at once
            // sees rebuilt bars.
            myBars.Clear();
            if (FieldsChanged != null)
            {
                FieldsChanged(this);
            }
        }

        [DalleZo.Utility.ListensTo("mySource", "BarsInRangeChanged")]
        void SourceBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            // Only the start is snapped here, while the end is passed on as is. A fully open range
            // goes through the same path as in the inactive case.
            if (myActive && (from != DateTime.MinValue || to != DateTime.MaxValue))
            {
                DateTime to_not_needed;
                if (from != DateTime.MinValue)
                {
                    GetBarTimes(from, out from, out to_not_needed);
                }
                if (BarsInRangeChanged != null)
                {
                    BarsInRangeChanged(this, from, to, changedField);
                }
            }
            else
            {
                if (BarsInRangeChanged != null)
                {
                    BarsInRangeChanged(this, from, to, changedField);
                }
            }
        }

        /// <summary>
        /// Unbinds first so that no handler runs during teardown, then stops the timer and releases
        /// the source reference taken in the constructor.
        /// </summary>
        protected override void dispose()
        {
            DalleZo.Utility.EventBinder.Unbind(this, typeof(ExpressionAggregationTimeSeries));
            if (myCleanupTimer != null)
            {
                myCleanupTimer.Stop();
                myCleanupTimer.Dispose();
                myCleanupTimer = null;
            }

            mySource.DecrementRefCount();
        }

        [DalleZo.Utility.ListensTo("myTimeSeriesProperties", "TimeSeriesPropertiesChangedEvent")]
        void OnTimeSeriesPropertiesChanged(TimeSeriesProperties prop)
        {
            bool wasActive = myActive;
            // The same activation rule as the constructor. The cache is cleared only when the
            // result is active, since the interval may have changed.
            myActive = myTimeSeriesProperties.SpecialIntradayHandling &&
                          myTimeSeriesProperties.ParentAggregation.AggregationType == AggregationType.Intraday &&
                          myTimeSeriesProperties.ParentAggregation.IntradayMinutes > 1;
            if (myActive)
            {
                myInterval = myTimeSeriesProperties.ParentAggregation.IntradayMinutes;
                myBars.Clear();
            }

            if (myTimeSeriesProperties.TimeTemplate != null && myTimeSeriesProperties.TimeTemplate.Length > 0)
            {
                myTimeTemplateEntry = TimeTemplatesManager.Instance.GetEntryForTemplate(myTimeSeriesProperties.TimeTemplate,
                    myTimeSeriesProperties.ParentAggregation);
            }
            else
            {
                myTimeTemplateEntry = null;
            }
            if (myActive)
            {
                SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
            }
            // Listeners are told about a full change whenever the regrouping was on before or is
            // on now, because switching in either direction changes every bar.
            if (myActive || wasActive)
            {
                if (TimelineIdentityChanged != null)
                {
                    TimelineIdentityChanged(this);
                }
                if (FieldsChanged != null)
                {
                    FieldsChanged(this);
                }
                if (TimelineChanged != null)
                {
                    TimelineChanged(this, DateTime.MinValue, DateTime.MaxValue);
                }
            }
        }

        [DalleZo.Utility.ListensTo("myCleanupTimer", "Tick")]
        void OnCleanupTimerTick(Object source, EventArgs e)
        {
            // In the Error state the tick is skipped without counting.
            if (StatusCode == StatusCode.Error)
            {
                return;
            }
            // Ticks 1 to 3 do nothing, tick 4 sends a full-range change, and tick 5 trims the
            // cache and resets the count, so the cycle repeats every five ticks.
            if (++myCleanupTimerTickCount < 4)
            {
                return;
            }
            if (myCleanupTimerTickCount == 4)
            {
                FireEverythingChanged(DateTime.MinValue, DateTime.MaxValue);
                if (TimelineChanged != null)
                {
                    TimelineChanged(this, DateTime.MinValue, DateTime.MaxValue);
                }
                return;
            }
            myCleanupTimerTickCount = 0;
            // At least 2000 bars are kept, or the time template's NumBars if that is larger.
            int num_bars = 2000;
            if (myTimeTemplateEntry != null)
            {
                if (
                    myTimeTemplateEntry.UsesBars ||
                    myTimeTemplateEntry.NumBars > 0)
                {
                    if (myTimeTemplateEntry.NumBars > num_bars)
                    {
                        num_bars = myTimeTemplateEntry.NumBars;
                    }
                }
            }
            // A trim happens only when every bar read since the last trim lies past num_bars. It
            // removes bars up to just before the earliest one read, but always leaves num_bars
            // bars. With 5000 bars, earliest touched 3000 and num_bars 2000, it removes 2999 bars.
            // With 4000 bars and earliest touched 2500, the cap leaves 2000, so it removes 2000.
            if (myLastTouchedBarIndex > num_bars)
            {
                int index_to_remove_upto = myLastTouchedBarIndex - 1;
                if (myBars.Count - index_to_remove_upto < num_bars)
                {
                    index_to_remove_upto = myBars.Count - num_bars;
                }
                if (index_to_remove_upto > 0)
                {
                    myBars.RemoveRange(0, index_to_remove_upto);
                    FireEverythingChanged(DateTime.MinValue, DateTime.MaxValue);
                    if (TimelineChanged != null)
                    {
                        TimelineChanged(this, DateTime.MinValue, DateTime.MaxValue);
                    }
                }
            }
            // Touch tracking restarts only after a trim pass.
            myLastTouchedBarIndex = -1;
        }

        /// <summary>
        /// Records the lowest index touched, so a trim never removes a bar that has been read since
        /// the last trim.
        /// </summary>
        public void Touch(int index)
        {
            if (myLastTouchedBarIndex > index || myLastTouchedBarIndex == -1)
            {
                myLastTouchedBarIndex = index;
            }
        }


        /// <summary>
        /// Reports a new last time and a change to all fields over the given range.
        /// </summary>
        private void FireEverythingChanged(DateTime from, DateTime to)
        {
            if (LastTimeChanged != null)
            {
                LastTimeChanged(this);
            }
            if (BarsInRangeChanged != null)
            {
                BarsInRangeChanged(this, from, to, StandardFields.All);
            }
        }

        /// <summary>
        /// While inactive the source's own iterator is returned, with no regrouping.
        /// </summary>
        public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            if (!myActive)
            {
                return mySource.GetSmallerOrEqualIterator(d);
            }
            return new ExpressionAggregationTimeSeriesIterator(this, d);
        }

        public event BarsInRangeChanged BarsInRangeChanged;

        public event FieldsChanged FieldsChanged;

        public bool Expired
        {
            get { return mySource.Expired; }
        }

        public TimeSeriesDataInfo GetDataInfo()
        {
            return mySource.GetDataInfo();
        }

        public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            if (!myActive)
            {
                return mySource.GetSmallerOrEqualTimeIterator(d);
            }
            return new ExpressionAggregationTimeIterator(this, d);
        }

        public Aggregation GetAggregation()
        {
            return myTimeSeriesProperties.ParentAggregation;
        }

        public CanonicalSession[] GetSessions()
        {
            if (myActive)
            {
                return mySessions;
            }
            return mySource.GetSessions();
        }

        public event TimelineIdentityChanged TimelineIdentityChanged;

        public event TimelineChanged TimelineChanged;

        public event LastTimeChanged LastTimeChanged;

        public event FirstTimeChanged FirstTimeChanged;

        public Object GetIdentity()
        {
            return mySource.GetIdentity();
        }

        public DateTime LastTime
        {
            get
            {
                // The source's last time is moved back to the start of its bar; with 5-minute
                // bars, 10:07 gives 10:05. MinValue and MaxValue are passed through unchanged.
                if (myActive && mySource.LastTime != DateTime.MinValue &&
                    mySource.LastTime != DateTime.MaxValue)
                {
                    DateTime to;
                    DateTime from;
                    GetBarTimes(mySource.LastTime, out from, out to);
                    return from;
                }

                return mySource.LastTime;
            }
        }

        public DateTime FirstTime
        {
            get { return mySource.FirstTime; }
        }

        public bool HasFirstTime
        {
            get { return mySource.HasFirstTime; }
        }

        public TimeSeriesField[] Fields
        {
            get { return mySource.Fields; }
        }

        public TimeSeriesField DefaultField
        {
            get { return mySource.DefaultField; }
        }

        /// <summary>
        /// Relies on myBars being ordered by Start. It returns -1 when the list is empty or t is
        /// before the first bar, and the last index when t is after the last bar's End. Otherwise a
        /// binary search finds the last bar whose Start is at or before t. For starts 10:00, 10:05
        /// and 10:10 with t at 10:07, k1 moves to 2, k2 to 2, and the result is 1.
        /// </summary>
        internal int FindBarIndex(DateTime t)
        {
            if (myBars.Count == 0 || t < myBars[0].Start)
            {
                return -1;
            }
            if (t > myBars[myBars.Count-1].End)
            {
                return myBars.Count - 1;
            }
            int k1 = 0, k2 = myBars.Count;

            while (k1 < k2)
            {
                int k = (k1 + k2) / 2;

                DateTime barStart = myBars[k].Start;
                if (t < barStart)
                {
                    k2 = k;
                }
                else if (t > barStart)
                {
                    k1 = k + 1;
                }
                else
                {
                    return k;
                }
            }
            return k1-1;
        }

        internal void GetBarTimes(DateTime t, out DateTime startTime, out DateTime endTime)
        {
            Debug.Assert(mySessions.Length > 0);

            // Minutes are counted from Sunday midnight, because DayOfWeek.Sunday is 0. Seconds are
            // ignored.
            int minuteOfWeek = (int)t.DayOfWeek * 24 * 60 + t.Hour * 60 + t.Minute;
            Time.TruncateToMinutePrecision(ref t);
            DateTime monday = t - TimeSpan.FromMinutes(minuteOfWeek);
            // Searches from the end for the last session starting at or before t, which assumes
            // the sessions are sorted by StartingMinuteOfWeek.
            int k = mySessions.Length - 1;
            for (; k >= 0; k--)
            {
                if (mySessions[k].StartingMinuteOfWeek <= minuteOfWeek)
                {
                    break;
                }
            }
            // When t comes before every session start, it belongs to the last session of the
            // previous week, so a week is added to the minute and removed from the base date.
            if (k == -1)
            {
                k = mySessions.Length - 1;
                minuteOfWeek = minuteOfWeek + 7 * 24 * 60;
                monday = monday - new TimeSpan(7, 0, 0, 0);
            }

            // Snaps down to a multiple of the interval counted from the session start. The end is
            // cut off at the session's end. For a session starting at minute 600, 390 long, with a
            // 60-minute interval and t at minute 970: the start is 960, and the end is 990 instead
            // of 1020.
            minuteOfWeek = minuteOfWeek - (minuteOfWeek - mySessions[k].StartingMinuteOfWeek) % myInterval;
            startTime = monday + TimeSpan.FromMinutes(minuteOfWeek);
            minuteOfWeek += myInterval;
            if (minuteOfWeek - mySessions[k].StartingMinuteOfWeek >= mySessions[k].Length)
            {
                endTime = monday + TimeSpan.FromMinutes(mySessions[k].StartingMinuteOfWeek + mySessions[k].Length);
            }
            else
            {
                endTime = monday + TimeSpan.FromMinutes(minuteOfWeek);
            }
        }

        /// <summary>
        /// This is the live cache, not a copy, so changes made by callers change the bars this
        /// series trims and searches.
        /// </summary>
        internal List<Bar> Bars
        {
            get { return myBars; }
        }

        internal TimeSeries SourceTimeSeries
        {
            get
            {
                return mySource;
            }
        }

        internal int Interval
        {
            get { return myInterval; }
        }
    }

    /// <summary>
    /// One open, high, low and close bar covering Start to End.
    /// </summary>
    class Bar
    {
        public DateTime Start;
        public DateTime End;
        public double Open;
        public double High;
        public double Low;
        public double Close;

        public Bar(DateTime start, DateTime end, double open, double high, double low, double close)
        {
            Start = start;
            End = end;
            Open = open;
            High = high;
            Low = low;
            Close = close;
        }

        /// <summary>
        /// Widens the bar with another piece. An earlier start brings its open, an end at or after
        /// End brings its close, and high and low take the extremes. Merging 10:00–10:05 (O 1, H 3,
        /// L 0.5, C 2) with 10:05–10:10 (O 2, H 4, L 1, C 3.5) gives 10:00–10:10 with O 1, H 4, L
        /// 0.5, C 3.5.
        /// </summary>
        public void Merge(DateTime start, DateTime end, double open, double high, double low, double close)
        {
            if (start < Start)
            {
                Open = open;
                Start = start;
            }
            if (high > High)
            {
                High = high;
            }
            if (low < Low)
            {
                Low = low;
            }
            if (end >= End)
            {
                End = end;
                Close = close;
            }
        }
    }
}
