/*
 * Provides the field-reading and time-walking side of McTimeSeries. It reads values from the
 * current active record, walks the bar list by index, and lays a minute grid over the weekly
 * trading sessions. SeriesIterator holds only a bar index and turns each read into a lookup on the
 * bar at that index plus an offset, applying the series' settlement options. The intraday
 * iterators hold a session index and a slot position; stepping past either end of a session
 * rebuilds the session window from the week base and skips sessions the holiday checker rejects,
 * unless a bar falls in them. Bars in the extended session window but outside the slot grid are
 * kept in pre- and post-session lists so they still get positions.
 */
namespace com.dallezo.jmafkit.marketcenter
{
    using com.dallezo.jmaf;
    using System;
    using System.Collections;
    using com.dallezo.jmaf.charts;
    using com.dallezo.jmaf.charts.util;
    using com.dallezo.jmaf.util;
    using com.dallezo.jmaf.symbolinfo;

    using com.dallezo.jmaf.tuple;
    using static com.dallezo.jmaf.charts.util.PrimarySessionTimeSeriesHelper;
    using DalleZo;
    using System.Collections.Generic;
    using com.dallezo.jmafkit.marketcenter.defaultseriesiterator;
    using System.Linq;
    using LanriLia.CommonUtils;
    using com.dallezo.util;
    using com.dallezo.livecharts.chart;

    public partial class McTimeSeries : RecordEventsAdapter, HistoryTimeSeries, TimeSeries, StatusSource, Schedule, IDisposable, ActiveRecordListener, TickTraverserDataSupplier, SymbolInfoListener, ChartGlobalProperties.Observer, CloneTestable, SeriesSymbolType
    {
        /// <summary>
        /// Returns null when there is no current active record; otherwise the record reads the
        /// field itself.
        /// </summary>
        public object ReadRecordField(ActiveField field)
        {
            ActiveRecord r = CurrentActiveRecord;
            if (r != null)
                return r.ReadField(field);
            return null;
        }

        private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(McTimeSeries));

        public static Boolean UseNewProtocol = true;

        private static int EODBIDASKREQUESTSIZE = 100;

        public static int DefaultRequestSize = 500;

        /// <summary>
        /// The maximum number of retries for getting DEST, DECV or other known properties of a records coexisting with history information. 
        /// Retries are necessary since due to a question of subscription status, we might receive a history segment before history information. 
        /// After an increment past the time of the latest segment available, we try to remedy the situation by explicitly requesting the 
        /// missing history pieces.
        /// </summary>
        private static int MAX_EOD_RETRIES = 2;

        /// <summary>
        /// Index 0 is Monday, running to Sunday at index 6.
        /// </summary>
        private static String[] dayNames = { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };

        // By default contracts are assumed to trade Mon-Sun, 0:00-0:00 (continuously)
        private static CanonicalSession[] DEFAULT_TRADING_SESSIONS = CanonicalSession.BreakDown(new TradingSession[] { new TradingSession(DayMap.DOWToInt(DayOfWeek.Monday), DayMap.DOWToInt(DayOfWeek.Sunday), 0, 0) });

        /// <summary>
        /// Together with rangeMax this spans the full range DateTime can hold.
        /// </summary>
        private static DateTime rangeMin = DateTime.MinValue;

        private static DateTime rangeMax = DateTime.MaxValue;

        public static Boolean myIncludeSpecialTrades = true;

        public static Boolean myUseTickVolumeCalculation = false;

        public static Boolean UseVolumeShiftLogic = false;

        public static HashSet<string> VOINoCumVolumeUpdate = null;

        internal static Boolean ourFixForLastBarUpdate = true;

        internal static Boolean ourShiftBarToCurrentTradingDay = true;

        private static HashSet<String> ourLTTExchanges = new HashSet<string>();

        private static ActiveField openInterestTradingDate = null;

        private static ActiveField previousVolumeDateField = null;

        private static ActiveField previousCumulativeVolume = null;

        private static ActiveField previousCumulativeVolumeDate = null;

        private static ActiveField recentSettlement = null;

        private static ActiveField recentSettlementDate = null;

        private static int ourTickResponseLimit = 1000;

        /// <summary>
        /// Day traverser whose trading-day test asks the owning series' holiday checker and, for a
        /// holiday, falls back to the series' own bars.
        /// </summary>
        internal class ImprovedDayTraverser : ImprovedDayTraverserBase
        {
            private readonly McTimeSeries outerInstance;

            public ImprovedDayTraverser(McTimeSeries outerInstance, int firstWeekday, int lastWeekday, HolidayChecker holidayChecker, TradingDayChecker tradingDayChecker) : base(firstWeekday, lastWeekday, holidayChecker, tradingDayChecker)
            {
                this.outerInstance = outerInstance;
            }
            protected internal override bool IsDateTraded(DateTime t)
            {
                if (outerInstance.myHolidayChecker == null)
                {
                    // !!! Virtual series
                    return true;
                }
                // A holiday still counts as traded when the bar at or before t starts exactly at
                // t; a bar that merely starts earlier than t does not rescue the date.
                bool res = !outerInstance.myHolidayChecker.IsHoliday(t);
                if (!res)
                {
                    // Last resort: see if we have a record for the given date
                    var pos = outerInstance.findBarPositionSmallerThanOrEqualTo(t);
                    if (pos >= 0 && outerInstance.getSeriesElement(pos).StartTime == t)
                    {
                        res = true;
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// Time reported by SeriesIterator.GetTime while it sits at the head (position -1); it is
        /// the earliest day DateTime can hold.
        /// </summary>
        private static DateTime FIRST_TIME = new System.DateTime(1, 1, 1);

        private static TimeSeriesField DEFAULT_FIELD = StandardFields.defaultDoubleField;

        /// <summary>
        /// Integer sentinel pair: int.MinValue marks an unbound value and int.MaxValue a cleared
        /// one. ReadDoubleField returns INT_UNBOUND, widened to double, for intraday volume outside
        /// intraday aggregation.
        /// </summary>
        public static int INT_UNBOUND = int.MinValue;

        public static int INT_CLEAR = int.MaxValue;

        /// <summary>
        /// Double counterparts: NaN for unbound, negative infinity for cleared. NaN never compares
        /// equal to itself, so a test for DBL_UNBOUND needs double.IsNaN rather than ==.
        /// </summary>
        public static double DBL_UNBOUND = double.NaN;

        public static double DBL_CLEAR = double.NegativeInfinity;

        private static TimeSeriesField[] FIELD_STORAGE = {
            StandardFields.defaultDoubleField,
            StandardFields.open,
            StandardFields.high,
            StandardFields.low,
            StandardFields.close,
            StandardFields.settlement,
            StandardFields.bid,
            StandardFields.ask,
            StandardFields.volume,
            StandardFields.openInterest,
            StandardFields.midpoint
        };

        /// <summary>
        /// Wraps FIELD_STORAGE as its single entry.
        /// </summary>
        private static TimeSeriesField[][] POSSIBLE_FIELD_STORAGE = {
            FIELD_STORAGE
        };

        /// <summary>
        /// Comparator over the series' bars by start time for a smaller-or-equal search. SetTarget
        /// must be called before a search, since the target otherwise stays at DateTime's default.
        /// </summary>
        private class FinderSmallerOrEqual : FindSmallerOrEqual
        {
            protected DateTime myTarget;
            protected McTimeSeries myTimeSeries;

            public FinderSmallerOrEqual(McTimeSeries ts)
            {
                myTimeSeries = ts;
            }

            /// <summary>
            /// Returns 1 when the bar at pos starts before the target, 2 when it starts after, and
            /// 0 when it starts exactly at the target.
            /// </summary>
            protected internal override int CompareElementAt(int pos)
            {
                DateTime t = myTimeSeries.getSeriesElement(pos).StartTime;
                if (t < myTarget) return 1;
                if (t > myTarget) return 2;
                return 0;
            }

            public void SetTarget(DateTime target)
            {
                myTarget = target;
            }
        }

        /// <summary>
        /// Exposes the bar count and bar start times straight from the series' bar list, with no
        /// bounds checks of its own.
        /// </summary>
        private class MyTickDataSupplier : TickTraverserDataSupplier
        {
            protected McTimeSeries myTimeSeries;

            public MyTickDataSupplier(McTimeSeries ts)
            {
                myTimeSeries = ts;
            }

            public int BarCount { get { return myTimeSeries.myBars.Count; } }

            public DateTime GetDateTimeOf(int bar)
            {
                return myTimeSeries.myBars[bar].StartTime;
            }
        }

        /// <summary>
        /// When set, ReadDoubleField widens high and low to include the settlement price.
        /// </summary>
        public void SetSettleAsHighLow(Boolean val)
        {
            this.settleAsHighLow = val;
        }

        /// <summary>
        /// True only when the active record is an McActiveRecord that reports itself initialized;
        /// any other record type yields false.
        /// </summary>
        private bool RecordInitialized
        {
            get { return myActiveRecord is McActiveRecord && ((McActiveRecord)myActiveRecord).Initialized; }
        }

        /// <summary>
        /// Iterator over the series' bars by index, reading bar fields at its position plus an
        /// optional offset. It holds no bars itself, so each read looks at the series as it is at
        /// call time.
        /// </summary>
        private class SeriesIterator : TimeSeriesIterator, SimpleDateTimeIterator
        {
            /// <summary>
            /// Index into the series' bars; -1 means the iterator sits at the head, before the
            /// first bar.
            /// </summary>
            private int myPos;
            private Aggregation myAggregation;
            private McTimeSeries myTimeSeries;

            public SeriesIterator(McTimeSeries ts, int pos, Aggregation aggregation)
            {
                myTimeSeries = ts;
                myPos = pos;
                myAggregation = aggregation;
            }

            /// <summary>
            /// Refuses to move past the last element and returns false instead. On an empty series
            /// ElementCount - 1 is -1, so a head iterator stays put.
            /// </summary>
            public bool Increment()
            {
                if (myPos < ElementCount - 1)
                {
                    myPos++;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// From index 0 this steps to the head (-1) and still returns true; it returns false
            /// only when already at the head.
            /// </summary>
            public bool Decrement()
            {
                if (myPos >= 0)
                {
                    myPos--;
                    return true;
                }
                else
                {
                    // At the head of a loaded series, a failed step asks for older data from the
                    // current interval start, unless further requests have been stopped; the
                    // position itself stays at -1.
                    if (myTimeSeries.Status == ServerStatus.Loaded)
                    {
                        if (!myTimeSeries.myStopRequestingMoreData)
                            myTimeSeries.RequestMoreData(myTimeSeries.myCurrentIntervalStart);
                    }
                }
                return false;
            }

            public DateTime GetTime()
            {
                if (myPos != -1)
                {
                    // If the series has shrunk since the position was set, the position is pulled
                    // back to the last bar, which also changes every later read through this
                    // iterator.
                    if (myPos >= myTimeSeries.BarCount)
                    {
                        myPos = myTimeSeries.BarCount - 1;
                    }
                    return myTimeSeries.getSeriesElement(myPos).StartTime;
                }
                else
                    // need this, since myPos can be -1 in case we're
                    // in the middle of a series update and it is currently empty
                    // we're placing the iterator early and not updating after the update occurs.
                    return FIRST_TIME;
            }

            /// <summary>
            /// True at position -1, which Decrement reaches from index 0.
            /// </summary>
            public Boolean AtHead { get { return myPos == -1; } }

            public Object ReadField(TimeSeriesField field)
            {
                return ReadField(field, 0);
            }
            public int ReadIntField(TimeSeriesField field)
            {
                return ReadIntField(field, 0);
            }

            public double ReadDoubleField(TimeSeriesField field)
            {
                return ReadDoubleField(field, 0);
            }

            public long ReadLongField(TimeSeriesField field)
            {
                return ReadLongField(field, 0);
            }

            public bool HistoryAvailable { get { return true; } }


            /// <summary>
            /// Position is myPos plus offset, so offset -1 reads the previous bar; anything outside
            /// the bar list yields Price.undefinedInt.
            /// </summary>
            public int ReadIntField(TimeSeriesField field, int offset)
            {
                int position = myPos + offset;
                if (position < 0 || position >= myTimeSeries.myBars.Count)
                    return Price.undefinedInt;
                BarData barData = myTimeSeries.getSeriesElement(position);
                switch (field.Ordinal)
                {
                    // An undefined open interest comes back as int.MinValue; a defined one is
                    // truncated to int.
                    case StandardFields.openIntField_id:
                        if (!Price.IsDefined(barData.OpenInt))
                            return int.MinValue;
                        return (int)barData.OpenInt;
                    // Split direction needs symbol info that has arrived and is valid; otherwise
                    // the answer is 0.
                    case StandardFields.splitField_id:
                        {
                            if (!(myTimeSeries.mySymbolInfoArrived && myTimeSeries.mySymbolInfo.SymbolInfoValid))
                                return 0;
                            return myTimeSeries.mySymbolInfo.GetSplitDirection(barData.StartTime);
                        }
                    // Volume is truncated to int; an undefined volume gives Price.undefinedInt.
                    case StandardFields.intradayVolumeField_id:
                        if (!Price.IsDefined(barData.Volume))
                            return Price.undefinedInt;
                        return (int)barData.Volume;
                }
                return Price.undefinedInt; // unsupported
            }

            /// <summary>
            /// The field's mapped target, when set, decides which value is read, so a field mapped
            /// onto volume returns the bar volume. Every other field gives Price.undefinedLong.
            /// </summary>
            public long ReadLongField(TimeSeriesField field, int offset)
            {
                int position = myPos + offset;
                if (position < 0 || position >= myTimeSeries.myBars.Count)
                    return Price.undefinedInt;
                BarData barData = myTimeSeries.getSeriesElement(position);
                switch ((field.MappedToField == null ? field.Ordinal : field.MappedToField.Ordinal))
                {
                    case StandardFields.volumeField_id:
                        if (!Price.IsDefined(barData.Volume))
                            return Price.undefinedLong;
                        return (long)barData.Volume;
                }
                return Price.undefinedLong; // unsupported
            }

            /// <summary>
            /// When set, open, high, low and close each fall back to the bar's settlement where
            /// their own value is undefined.
            /// </summary>
            public bool UseSettleWhereNoOHLC { get; set; }

            /// <summary>
            /// Negative positions give null, and positions past the last bar give a type-matched
            /// undefined value. Positions inside the list give a composite OHLC value for special
            /// fields, a split or yearly high, or the undefined value for the field's class.
            /// </summary>
            public Object ReadField(TimeSeriesField field, int offset)
            {
                int position = myPos + offset;
                if (position < 0)
                    return null;
                if (position >= myTimeSeries.myBars.Count)
                {
                    Type t = field.FieldClass;
                    // Reading past the last bar gives an undefined value that matches the field
                    // type. Other types get a default-constructed instance, or null if
                    // they have no parameterless constructor.
                    if (t.IsAssignableFrom(typeof(double?)) || t.IsAssignableFrom(typeof(double)))
                        return Price.undefined;
                    // A field typed as object never gets here: object is assignable from double,
                    // so the check above already returned Price.undefined for it.
                    if (t.IsAssignableFrom(typeof(bool?)))
                        return false;
                    if (t.IsAssignableFrom(typeof(bool)))
                        return false;
                    if (t.IsAssignableFrom(typeof(int)))
                        return Price.undefinedInt;
                    // A type without a parameterless constructor makes GetConstructor return null,
                    // so Invoke throws; the exception is logged and null is returned.
                    try
                    {
                        return t.GetConstructor(new Type[] { }).Invoke(new Object[] { });
                    }
                    catch (Exception e)
                    {
                        logger.warn(e.ToString());
                        logger.warn(e.StackTrace);
                    }
                    return null;
                }

                BarData barData = GetSeriesElement(position);

                if (field.IsSpecialField)
                {
                    // Special fields are composites. The first four children supply open, high,
                    // low and close, and a fifth supplies the midpoint when the field has one. The
                    // children are read through the offset-free readers.
                    ShortBarData r = new ShortBarData();
                    SpecialTimeSeriesField tt = (SpecialTimeSeriesField)field;
                    TimeSeriesField[] t = tt.Children;
                    r.Open = ReadDoubleField(t[0]);
                    r.High = ReadDoubleField(t[1]);
                    r.Low = ReadDoubleField(t[2]);
                    r.Close = ReadDoubleField(t[3]);
                    if (tt.HasMidPpoint())
                        r.MidPoint = ReadDoubleField(t[4]);
                    return r;
                }

                // Only split and yearly high are served as objects here.
                switch (field.Ordinal)
                {
                    case StandardFields.splitField_id: return barData.Split;
                    case StandardFields.yearlyHighField_id: return barData.YearlyHigh;
                }

                // Any other field gets the undefined value for its class.
                return DalleZo.Avalanche.Value.GetUndefinedFor(field.FieldClass);
            }

            /// <summary>
            /// Lower-case variant of the int reader. Out-of-range positions give
            /// Price.undefinedInt, split is always 0 here, and only open interest is read from the
            /// bar.
            /// </summary>
            public int readIntField(TimeSeriesField field, int offset)
            {
                int position = myPos + offset;
                if (position < 0)
                    return Price.undefinedInt;
                if (position >= myTimeSeries.myBars.Count)
                    return Price.undefinedInt;

                BarData barData = GetSeriesElement(position);

                switch (field.Ordinal)
                {
                    case StandardFields.openIntField_id:
                        if (!Price.IsDefined(barData.OpenInt))
                            return Price.undefinedInt;
                        return (int)barData.OpenInt;
                    case StandardFields.splitField_id: return 0;
                }
                return Price.undefinedInt; // unsupported
            }

            public double ReadDoubleField(TimeSeriesField field, int offset)
            {
                int position = myPos + offset;
                if (position < 0 || position >= myTimeSeries.myBars.Count)
                    return Price.undefined;
                // Integer fields are read through the int reader and converted, at the same
                // offset.
                if (field.FieldClass == typeof(int))
                {
                    return Price.ToDouble(ReadIntField(field, offset));
                }
                // Past this point the position is known to be inside the bar list.
                BarData barData = myTimeSeries.getSeriesElement(position);
                switch (field.Ordinal)
                {

                    // With UseSettleWhereNoOHLC, an undefined open falls back to settlement.
                    case StandardFields.openField_id:
                        if (this.UseSettleWhereNoOHLC)
                            return (Price.IsUndefined(barData.Open)) ? barData.Settlement : barData.Open;
                        return barData.Open;
                    case StandardFields.highField_id:
                        if (this.UseSettleWhereNoOHLC && Price.IsUndefined(barData.High)) return barData.Settlement;

                        // Example with settleAsHighLow: high 10.5 and settlement 10.8 give 10.8.
                        // The low case mirrors this and takes the smaller value.
                        if (!myTimeSeries.settleAsHighLow)
                        {
                            return barData.High;
                        }
                        else
                        {
                            return (barData.Settlement > barData.High) ? barData.Settlement : barData.High;
                        }
                    case StandardFields.lowField_id:
                        if (this.UseSettleWhereNoOHLC && Price.IsUndefined(barData.Low)) return barData.Settlement;

                        if (!myTimeSeries.settleAsHighLow)
                        {
                            return barData.Low;
                        }
                        else
                        {
                            return (barData.Settlement < barData.Low) ? barData.Settlement : barData.Low;
                        }
                    // Settlement and close share one case. Daily aggregation with
                    // show-settle-as-close returns the settlement for both; otherwise both return
                    // the close.
                    case StandardFields.settlementField_id:
                    case StandardFields.closeField_id:
                        if (this.UseSettleWhereNoOHLC && Price.IsUndefined(barData.Close)) return barData.Settlement;

                        return (myAggregation == Aggregation.DAILY && myTimeSeries.myShowSettleAsClose) ? barData.Settlement : barData.Close;

                    case StandardFields.openIntField_id:
                        return barData.OpenInt;
                    case StandardFields.midpointField_id:
                        // Example: open 10, high 12, low 9, close 11 give midpoint 10.5, median
                        // (12 + 9) / 2 = 10.5 and typical (12 + 9 + 11) / 3 ≈ 10.67.
                        return (barData.Open + barData.High + barData.Low + barData.Close) / 4.0;
                    case StandardFields.medianField_id: return (barData.High + barData.Low) / 2.0;
                    case StandardFields.typicalField_id: return (barData.High + barData.Low + barData.Close) / 3.0;
                    case StandardFields.bidField_id: return barData.Bid;
                    case StandardFields.askField_id: return barData.Ask;
                    case StandardFields.volumeField_id:
                        return barData.Volume;
                    case StandardFields.intradayVolumeField_id:
                        // Outside intraday aggregation this returns INT_UNBOUND widened to double,
                        // not Price.undefined.
                        return (myAggregation == Aggregation.INTRADAY) ? barData.Volume : INT_UNBOUND;
                }
                return Price.undefined;
            }

            /// <summary>
            /// The copy starts at the same index and aggregation but moves independently.
            /// </summary>
            public SimpleDateTimeIterator MakeCopy()
            {
                return new SeriesIterator(myTimeSeries, myPos, myAggregation);
            }

            /// <summary>
            /// -1 while at the head.
            /// </summary>
            public int BarIndex { get { return myPos; } }

            private BarData GetSeriesElement(int index)
            {
                return myTimeSeries.getSeriesElement(index);
            }
            private int ElementCount { get { return myTimeSeries.ElementCount; } }
        }

        /***** SPECIAL TYPE OF ITERATOR FOR INTRADAY TIME SERIES *****/
        private class ImprovedIntradayTimeIterator : IntradayTimeIterator, TimeIterator
        {
            /// <summary>
            /// Iterator over a minute grid laid on the weekly trading sessions. The position is a
            /// session index plus a slot inside that session, and bars of the extended session that
            /// fall outside the grid get extra positions before or after the slots.
            /// </summary>
            private McTimeSeries myTimeSeries;
            private HolidayChecker myHolidayChecker;
            /// <summary>
            /// Minutes added to a session's end when working out its trading date.
            /// </summary>
            private int myTimeZoneOffset;

            /* State of current iterator */
            private int mySession,
                        mySessionPosition,
                        mySessionLogicalLength,
                        mySessionMinPosition,
                        mySessionMaxPosition;

            /// <summary>
            /// Start of slot 0. It is the trading session start, shifted forward so the grid lines
            /// up with the first bar inside the session.
            /// </summary>
            private System.DateTime mySessionBeginning;
            /// <summary>
            /// Number of grid slots. Positions 0 to mySessionLength - 1 are slots; negative
            /// positions index preSessionBars and higher ones index postSessionBars.
            /// </summary>
            private int mySessionLength;

            // Used to display contracts with just a given number of bars 
            // without breaking the primary session alignment info
            private System.Collections.ArrayList preSessionBars;
            /// <summary>
            /// preSessionBars is ordered latest first and postSessionBars earliest first, matching
            /// how GetTime indexes them.
            /// </summary>
            private System.Collections.ArrayList postSessionBars;

            /*****************************************************
             * BEGIN METHODS
             *****************************************************/
            public ImprovedIntradayTimeIterator(McTimeSeries ts, int timeZoneOffset, System.DateTime t, HolidayChecker holidayChecker)
            {
                myTimeSeries = ts;
                myTimeZoneOffset = timeZoneOffset;
                myHolidayChecker = holidayChecker;
                // Positions on the latest grid slot or off-grid bar at or before t.
                InternalSetToSmallerOrEqualTime(t);
            }

            private void InternalSetToSmallerOrEqualTime(System.DateTime t)
            {
                // t's minute within the week; subtracting its absolute value below gives the start
                // of t's week at minute precision.
                int minutesInsideWeek = t.MinutesInsideWeek();

                // compute the first day of week based on the trading sessions
                System.DateTime potenFirstDayOfWeek = t.TruncatedToMinutePrecision();
                potenFirstDayOfWeek = potenFirstDayOfWeek.AddMinutes(-1 * Math.Abs(minutesInsideWeek));

                // Before any bars exist the plain trading sessions are searched; once bars exist
                // the extended sessions are searched.
                CanonicalSession[] csArr = myTimeSeries.ElementCount == 0 ? myTimeSeries.myTradingSessions : myTimeSeries.myExtendedSessions;
                // Finds the last session starting at or before t's minute of the week.
                int session = csArr.Length - 1;
                for (; 0 <= session; session--)
                {
                    CanonicalSession cs1 = csArr[session];
                    if (cs1.StartingMinuteOfWeek <= minutesInsideWeek)
                        break;
                }

                // t lies before the first session of its week, so the last session of the previous
                // week is used. 10080 is the number of minutes in a week, and the week base moves
                // back seven days to match.
                if (session == -1)
                {
                    mySession = csArr.Length - 1;
                    minutesInsideWeek += 10080;
                    potenFirstDayOfWeek = potenFirstDayOfWeek.AddDays(-7);
                }
                else
                {
                    mySession = session;
                }

                // Non-traded sessions are skipped backwards, so the iterator never rests on one.
                SetSessionInfo(potenFirstDayOfWeek);

                while (!IsCurrentSessionTraded())
                    DecrementSession();

                // Scans forward for the first position at or after t. A later time steps back one
                // position, crossing into the previous session's last position if it was at the
                // start. If no position reaches t, the scan stops on the session's last position.
                // Example: 5-minute slots from 9:30 with t at 9:42 stop at 9:45, then step back to
                // 9:40.
                mySessionPosition = mySessionMinPosition;
                while (mySessionPosition < mySessionMaxPosition)
                {
                    System.DateTime t2 = this.GetTime();
                    if (t2 >= t)
                    {
                        if (t2 > t)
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
                    mySessionPosition++;
                }
            }

            /// <summary>
            /// Rebuilds the session window for mySession from a week base: start1/end1 bound the
            /// trading session and start2/end2 the extended one. Both session arrays must be
            /// indexable by the same session index.
            /// </summary>
            private void SetSessionInfo(System.DateTime weekBase)
            {
                CanonicalSession cs1 = myTimeSeries.myExtendedSessions[mySession];
                System.DateTime start2 = weekBase.AddMinutes(cs1.StartingMinuteOfWeek);
                System.DateTime end2 = start2.AddMinutes(cs1.Length);
                CanonicalSession cs2 = myTimeSeries.myTradingSessions[mySession];
                System.DateTime start1 = weekBase.AddMinutes(cs2.StartingMinuteOfWeek);
                System.DateTime end1 = start1.AddMinutes(cs2.Length);
                mySessionBeginning = start1;
                mySessionLogicalLength = myTimeSeries.myTradingSessions[mySession].LogicalLength;

                // Searches from the bar at or before the session start (or from the first bar) for
                // the first bar inside the trading session.
                int position = myTimeSeries.findBarPositionSmallerThanOrEqualTo(start1);
                if (position == -1)
                    position = 0;
                while (position < myTimeSeries.ElementCount)
                {
                    System.DateTime t = myTimeSeries.getSeriesElement(position).StartTime;
                    if (t <= end1)
                    {
                        if (t >= start1)
                        {
                            // Aligns the grid to that bar. Example: session start 9:30, first bar
                            // 9:32 and periodicity 5 give off 2, so slot 0 is 9:32. If no bar lies
                            // inside the session, slot 0 stays at the session start.
                            int off = (int)(t - start1).TotalMinutes % myTimeSeries.myPeriodicity;
                            mySessionBeginning = start1;
                            mySessionBeginning = mySessionBeginning.AddMinutes(off);
                            break;
                        }
                        position++;
                    }
                    else
                        break;
                }

                // Walks backward from the bar at or before slot 0 towards the extended session
                // start. It collects every bar except one starting exactly at slot 0, and each
                // collected bar pushes the minimum position one further below zero.
                preSessionBars = new System.Collections.ArrayList();
                mySessionMinPosition = 0;
                position = myTimeSeries.findBarPositionSmallerThanOrEqualTo(mySessionBeginning);
                while (position > -1)
                {
                    BarData bd = myTimeSeries.getSeriesElement(position);
                    // Bars earlier than the extended session start belong to another session and
                    // end the walk.
                    if (bd.StartTime < start2)
                        break;
                    if (bd.StartTime != mySessionBeginning)
                    {
                        preSessionBars.Add(bd);
                        mySessionMinPosition--;
                    }
                    position--;
                }

                // Slots cover the session end inclusively. Example: slot 0 at 9:30, end at 16:00
                // and 5-minute aggregation give 390 / 5 = 78, so 79 slots ending at 16:00. Integer
                // division drops a trailing partial slot.
                mySessionLength = 1 + (int)(end1 - mySessionBeginning).TotalMinutes / myTimeSeries.myIntradayAggregation;

                System.DateTime lastTime = mySessionBeginning;
                lastTime = lastTime.AddMinutes((mySessionLength - 1) * myTimeSeries.myIntradayAggregation);

                postSessionBars = new System.Collections.ArrayList();
                mySessionMaxPosition = mySessionLength - 1;
                // Starts just after the bar at or before the last slot (from bar 0 when none
                // exists). It collects later bars up to the extended session end, and each
                // collected bar raises the maximum position by one.
                position = myTimeSeries.findBarPositionSmallerThanOrEqualTo(lastTime);
                position++;
                while (position < myTimeSeries.ElementCount)
                {
                    BarData bd = myTimeSeries.getSeriesElement(position);
                    if (bd.StartTime > end2)
                        break;
                    if (bd.StartTime > lastTime)
                    {
                        postSessionBars.Add(bd);
                        mySessionMaxPosition++;
                    }
                    position++;
                }
            }

            /// <summary>
            /// Turns a list of off-session bars into one canonical session spanning the first
            /// element's start to the last element's start; an empty list gives null.
            /// </summary>
            private CanonicalSession[] getCanonicalSessionsFromOffSessionVector(System.Collections.ArrayList v)
            {
                if (v.Count > 0)
                {
                    System.DateTime start = ((BarData)v[0]).StartTime;
                    System.DateTime finish = ((BarData)v[v.Count - 1]).StartTime;
                    CanonicalSession cs = getCanonicalSessionFromDateTimeSpan(start, finish);
                    CanonicalSession[] r = { cs };
                    return r;
                }
                else
                    return null;
            }

            private CanonicalSession getCanonicalSessionFromDateTimeSpan(System.DateTime start, System.DateTime finish)
            {
                // Length is the whole minutes between the two times, with fractions dropped.
                int length = (int)(finish - start).TotalMinutes;
                return new CanonicalSession(start.MinutesInsideWeek(), length, 0);
            }

            /// <summary>
            /// A session counts as traded when its trading date is not a holiday. It also counts
            /// when a bar at or before the session's last moment starts at or after the session
            /// beginning.
            /// </summary>
            private Boolean IsCurrentSessionTraded()
            {
                if (myHolidayChecker == null) // virtual time-series
                    return true;
                System.DateTime t = mySessionBeginning;
                // The trading date is the day of the session's last millisecond after the
                // time-zone shift. Example: slot 0 at midnight, a logical length of 1440 minutes
                // and no offset give 23:59:59.999 of the same day, not the next day.
                t = t.AddMinutes(mySessionLogicalLength + myTimeZoneOffset).AddMilliseconds(-1);
                System.DateTime t2 = t;
                t = t.Date;
                bool res = !myHolidayChecker.IsHoliday(t);
                if (!res)
                {
                    // Last resort: see if we have a record for the given time
                    var pos = myTimeSeries.findBarPositionSmallerThanOrEqualTo(t2);
                    if (pos >= 0 && myTimeSeries.getSeriesElement(pos).StartTime >= mySessionBeginning)
                    {
                        res = true;
                    }
                }

                return res;
            }

            /// <summary>
            /// Past the last position, moves to the next traded session and lands on its minimum
            /// position. That is the earliest pre-session bar when there are any.
            /// </summary>
            public void Increment()
            {
                mySessionPosition++;
                if (mySessionPosition > mySessionMaxPosition)
                {
                    do
                    {
                        IncrementSession();
                    }
                    while (!IsCurrentSessionTraded());
                    mySessionPosition = mySessionMinPosition;
                }
            }

            /// <summary>
            /// Mirror of Increment: before the minimum position it lands on the previous traded
            /// session's maximum position, which is the latest post-session bar when there are any.
            /// </summary>
            public void Decrement()
            {
                mySessionPosition--;
                if (mySessionPosition < mySessionMinPosition)
                {
                    do
                    {
                        DecrementSession();
                    }
                    while (!IsCurrentSessionTraded());
                    mySessionPosition = mySessionMaxPosition;
                }
            }

            /// <summary>
            /// Steps the session index cyclically and rebuilds the window. The week base comes from
            /// the current session beginning and moves a week forward when the index wraps to 0.
            /// </summary>
            private void IncrementSession()
            {
                mySession = (mySession + 1) % myTimeSeries.myTradingSessions.Length;
                int position = mySessionBeginning.MinutesInsideWeek();
                System.DateTime weekBase = mySessionBeginning;
                weekBase = weekBase.AddMinutes(-position);
                if (mySession == 0)
                    weekBase = weekBase.AddDays(7);
                SetSessionInfo(weekBase);
            }

            /// <summary>
            /// Same as IncrementSession in the other direction; wrapping to the last session moves
            /// the week base back a week.
            /// </summary>
            private void DecrementSession()
            {
                mySession = (mySession - 1 + myTimeSeries.myTradingSessions.Length) % myTimeSeries.myTradingSessions.Length;
                int position = mySessionBeginning.MinutesInsideWeek();
                System.DateTime weekBase = mySessionBeginning;
                weekBase = weekBase.AddMinutes(-position);
                if (mySession == myTimeSeries.myTradingSessions.Length - 1)
                    weekBase = weekBase.AddDays(-7);
                SetSessionInfo(weekBase);
            }

            /// <summary>
            /// Example with 79 slots: position 80 reads postSessionBars[1] and position -2 reads
            /// preSessionBars[1].
            /// </summary>
            public System.DateTime GetTime()
            {
                if (mySessionPosition >= 0 && mySessionPosition < mySessionLength)
                {
                    int offset = mySessionPosition * myTimeSeries.myIntradayAggregation;
                    return mySessionBeginning.AddMinutes(offset);
                }
                else if (mySessionPosition >= mySessionLength)
                    return ((BarData)postSessionBars[mySessionPosition - mySessionLength]).StartTime;
                else
                    return ((BarData)preSessionBars[-1 - mySessionPosition]).StartTime;
            }

            /// <summary>
            /// The copy is rebuilt from the current time, so it repeats the positioning search
            /// rather than copying the session state.
            /// </summary>
            public TimeIterator MakeCopy()
            {
                System.DateTime t = GetTime();
                return new ImprovedIntradayTimeIterator(myTimeSeries, myTimeZoneOffset, t, myHolidayChecker);
            }

            public Boolean AtSessionStart { get { return mySessionPosition == mySessionMinPosition; } }

            /// <summary>
            /// Always moves at least once: from a session start it goes to the previous traded
            /// session and walks down to that session's start.
            /// </summary>
            public void DecrementToSessionStart()
            {
                do
                {
                    Decrement();
                }
                while (mySessionPosition > mySessionMinPosition);
            }

            /// <summary>
            /// Same trading-date rule as IsCurrentSessionTraded, without the holiday test.
            /// </summary>
            public System.DateTime GetTradingDate()
            {
                System.DateTime r = mySessionBeginning;
                r = r.AddMinutes(mySessionLogicalLength).AddMilliseconds(-1);
                r = r.AddMinutes(myTimeZoneOffset);
                r = r.Date;
                return (r);
            }
        }

        /***** AN ENHANCED TYPE OF INTRADAY ITERATOR *****/
        private partial class PrimarySessionIntradayTimeIterator : IntradayTimeIterator, TimeIterator
        {
            /// <summary>
            /// Intraday iterator of the same session-and-slot kind. Its positioning searches only
            /// the plain trading sessions, and a DateTime.MinValue start time positions it relative
            /// to the series' bars instead.
            /// </summary>
            private HolidayChecker myHolidayChecker;
            private int myTimeZoneOffset;
            private McTimeSeries myTimeSeries;

            // State of current iterator
            private int mySession,
                        mySessionPosition,
                        mySessionLogicalLength,
                        mySessionMinPosition,
                        mySessionMaxPosition;

            private System.DateTime mySessionBeginning;
            private int mySessionLength;

            // Used to display contracts with just a given number of bars without breaking the primary session alignment info
            private System.Collections.Generic.List<BarData> preSessionBars;
            private System.Collections.Generic.List<BarData> postSessionBars;

            public PrimarySessionIntradayTimeIterator(McTimeSeries ts, int timeZoneOffset, System.DateTime t, HolidayChecker holidayChecker)
            {
                myTimeZoneOffset = timeZoneOffset;
                myHolidayChecker = holidayChecker;
                myTimeSeries = ts;
                // A MinValue start with bars present first positions on the last bar. It then
                // steps back until the time is earlier than the first bar, so the iterator ends
                // one step before the series' data.
                if (t == DateTime.MinValue && myTimeSeries.myBars.Count > 0)
                {
                    var lastPos = myTimeSeries.myBars[myTimeSeries.myBars.Count - 1].StartTime;
                    InternalSetToSmallerOrEqualTime(lastPos);
                    var firstPos = myTimeSeries.myBars[0].StartTime;
                    var i = lastPos;
                    while (i >= firstPos)
                    {
                        Decrement();
                        i = GetTime();
                    }
                }
                else
                    InternalSetToSmallerOrEqualTime(t);
            }

            private void InternalSetToSmallerOrEqualTime(System.DateTime t)
            {
                // A MinValue time returns at once, leaving session and position at their default
                // zero values.
                if (t == System.DateTime.MinValue)
                    return; // cover the special time
                int minutesInsideWeek = GetMinutesInsideWeek(t);
                System.DateTime weekBase = t.TruncatedToMinutePrecision();
                weekBase = weekBase.AddMinutes(-minutesInsideWeek);

                // Unlike the improved iterator, only the trading sessions are searched here,
                // whether or not bars exist.
                var lastTradingSession = myTimeSeries.myTradingSessions;
                int session = lastTradingSession.Length - 1;

                for (; 0 <= session; session--)
                {
                    CanonicalSession cs1 = lastTradingSession[session];
                    if (cs1.StartingMinuteOfWeek <= minutesInsideWeek)
                        break;
                }

                // Wraps to the previous week's last session: 10080 minutes back, with the week
                // base moved back seven days.
                if (session == -1)
                {
                    mySession = lastTradingSession.Length - 1;
                    minutesInsideWeek += 10080;
                    weekBase = weekBase.AddDays(-7);
                }
                else
                {
                    mySession = session;
                }

                SetSessionInfo(weekBase);
                while (!IsCurrentSessionTraded())
                {
                    DecrementSession();
                }

                // Same forward scan as in ImprovedIntradayTimeIterator, landing on the latest
                // position at or before t.
                mySessionPosition = mySessionMinPosition;
                while (mySessionPosition < mySessionMaxPosition)
                {
                    System.DateTime t2 = GetTime();
                    if (t2 >= t)
                    {
                        if (t2 > t)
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
                    mySessionPosition++;
                }
            }
        }
    }
}
