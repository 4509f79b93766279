/*
 * Builds and sends the history requests that fill this bar series, and answers the time-range
 * questions that charts ask about it. A lookup that finds no loaded bar at or before a time calls
 * RequestMoreData. That method writes one binary request packet in one of three layouts and tags
 * it with a fresh myClientData. Error replies with that tag come back to
 * OnBarsWithClientDataError, which halves the request window, schedules a timed retry through
 * onRetryTimerTick and retryRequest, or stops further paging. The request window fields, the
 * client-data tag and the stop flag are state that these methods share. Intraday session iterators
 * supply the start and end of trading days for stretch periods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using static com.dallezo.jmaf.charts.StretchPeriod;
using com.dallezo.jmaf.charts.timetemplate;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.livecharts.chart;
using LanriLia;
using LanriLia.CommonUtils;
using LanriLia.IOHelpers;
using LanriLia.NetworkDataHandlers;
using RenviRio;
using DalleZo.Utility;
using SynchronizedTimer = com.dallezo.util.SynchronizedTimer;

namespace com.dallezo.jmafkit.marketcenter
{
    public partial class McTimeSeries : RecordEventsAdapter, com.dallezo.jmaf.charts.HistoryTimeSeries, com.dallezo.jmaf.charts.TimeSeries, com.dallezo.jmaf.StatusSource, com.dallezo.jmaf.charts.Schedule, IDisposable, com.dallezo.jmaf.tuple.ActiveRecordListener, com.dallezo.jmaf.charts.util.TickTraverserDataSupplier, com.dallezo.jmaf.symbolinfo.SymbolInfoListener, com.dallezo.livecharts.chart.ChartGlobalProperties.Observer, CloneTestable, com.dallezo.jmaf.charts.SeriesSymbolType
    {
        /// <summary>
        /// Normalizes a bar time to its period key by dropping the time of day, then moving the
        /// date for the coarser periodicities. Weekly rolls forward to the Friday on or after the
        /// date. Monthly goes to the first of the month, quarterly to the first of the month chosen
        /// by GetQuarterlyMonth, and yearly to the first of January. For example, a Wednesday at
        /// 14:30 becomes the following Friday at midnight. Daily and any other periodicity keep
        /// only the date.
        /// </summary>
        protected internal virtual DateTime GetCleanedDateTimeForDWM(DateTime dt)
        {
            DateTime cleanDateTime = new DateTime(dt.Year, dt.Month, dt.Day);
            if (myPeriodicity == Periodicity.Weekly)
            {
                cleanDateTime = new DateTime(dt.Year, dt.Month, dt.Day);

                // Runs at most six times. A Friday stays on the same day, and a Saturday moves
                // forward six days.
                while (cleanDateTime.DayOfWeek != DayOfWeek.Friday)
                    cleanDateTime += TimeSpan.FromDays(1);
            }
            else if (myPeriodicity == Periodicity.Monthly)
            {
                cleanDateTime = new DateTime(dt.Year, dt.Month, 1);
            }
            else if (myPeriodicity == Periodicity.Quarterly)
            {
                cleanDateTime = new DateTime(dt.Year, DateUtils.GetQuarterlyMonth(dt.Month), 1);
            }
            else if (myPeriodicity == Periodicity.Yearly)
            {
                cleanDateTime = new DateTime(dt.Year, 1, 1);
            }

            return cleanDateTime;
        }

        /// <summary>
        /// Steps back one period using fixed spans of 1, 7, 31, 93 and 366 days. Each span is at
        /// least as long as the longest month, quarter or year, so the result always falls in an
        /// earlier period. Any periodicity not listed returns dt unchanged.
        /// </summary>
        private DateTime GetStaleDateTimeForDWM(DateTime dt)
        {
            DateTime staleDateTime = dt;
            if (myPeriodicity == Periodicity.Daily)
            {
                staleDateTime -= TimeSpan.FromDays(1);
            }
            else if (myPeriodicity == Periodicity.Weekly)
            {
                staleDateTime -= TimeSpan.FromDays(7);
            }
            else if (myPeriodicity == Periodicity.Monthly)
            {
                staleDateTime -= TimeSpan.FromDays(31);
            }
            else if (myPeriodicity == Periodicity.Quarterly)
            {
                staleDateTime -= TimeSpan.FromDays(93);
            }
            else if (myPeriodicity == Periodicity.Yearly)
            {
                staleDateTime -= TimeSpan.FromDays(366);
            }
            return staleDateTime;
        }

        /// <summary>
        /// Only an actual change of the settlement-as-high/low setting stores the new value and
        /// rebuilds the bars through onBarsUpdated. A repeated notification with the same value
        /// does nothing.
        /// </summary>
        public virtual void OnGlobalPropertiesChanged(ChartGlobalProperties properties)
        {
            if (settleAsHighLow != properties.settlementAsHightLow)
            {
                settleAsHighLow = properties.settlementAsHightLow;
                onBarsUpdated();
            }
        }

        /// <summary>
        /// Errors for other symbols or periodicities are ignored. Only an exact match on both puts
        /// this series into the ERROR state with the server's message.
        /// </summary>
        public override void OnBarsError(string symbol, short periodicity, string errorMessage)
        {
            if (symbol.Equals(mySymbol) && myPeriodicity == periodicity)
            {
                this.setState(StatusListener_Fields.ERROR, errorMessage);
            }
        }

        /// <summary>
        /// Runs when the retry timer fires. If no references to the series remain (count zero or
        /// below), the retry is dropped. Otherwise retryRequest is posted to the message queue, so
        /// it runs there and not inside the timer callback.
        /// </summary>
        private void onRetryTimerTick()
        {
            if (myReferenceCount <= 0)
                return;

            MessageQueuePoster.Post((Action)retryRequest);
        }

        /// <summary>
        /// With fewer than two bars loaded, paging has nothing to continue from, so the series
        /// restarts with a full subscribe query. Otherwise it continues paging back from the
        /// current interval start.
        /// </summary>
        private void retryRequest()
        {
            logger.info("Retrying EOD request for " + myEODBidAskSymbol);
            if (myBars.Count < 2)
            {
                sendSubscribeQuery();
                return;
            }

            RequestMoreData(myCurrentIntervalStart);
        }

        /// <summary>
        /// Only errors tagged with the latest myClientData are handled, because every request
        /// replaces that tag and errors from older requests no longer match. For an incomplete
        /// response, the window in minutes is halved and requested again ending at the current
        /// interval end, for example 1440 minutes becomes 720. Once integer halving reaches zero
        /// (from 1), control falls through to the ERROR state. Any other error code also ends in
        /// ERROR.
        /// </summary>
        public override void OnBarsWithClientDataError(int clientData, int errorCode, string errorMessage)
        {
            if (myClientData == clientData)
            {
                if (errorCode == McSession.BarsError_IncompleteResponse)
                {
                    myStartEndTimeDifference /= 2;
                    if (myStartEndTimeDifference > 0)
                    {
                        myCurrentIntervalStart = myCurrentIntervalEnd;
                        myCurrentIntervalStart -= TimeSpan.FromMinutes(myStartEndTimeDifference);
                        RequestMoreData(myCurrentIntervalStart);
                        return;
                    }
                }
                else if (errorCode == McSession.BarsError_NoDataResponse)
                {
                    // A no-data reply for an EOD bid/ask request is retried after a delay. In
                    // every other case, and once the retries are used up, the reply is treated as
                    // the end of the available history.
                    if (myGetEODBidAsk)
                    {
                        if (++myEODRetries <= MAX_EOD_RETRIES)
                        {
                            // The delay is 2 × 1000 ms, two seconds. The counter is
                            // pre-incremented, so the attempt that raises it to MAX_EOD_RETRIES +
                            // 1 falls through to the end-of-history handling.
                            SynchronizedTimer.DefaultTimer.InvokeAfter(2 * 1000, onRetryTimerTick);
                            return;
                        }
                    }
                    // Setting the stop flag makes every later RequestMoreData call return at once.
                    // The state goes back to OK because running out of history is not a failure.
                    myStopRequestingMoreData = true;
                    notifyObserversOfTimelineChange();
                    this.setState(StatusListener_Fields.OK, "Ok");
                    return;
                }

                this.setState(StatusListener_Fields.ERROR, errorMessage);
            }
        }

        /// <summary>
        /// Returns the stored FIELD_STORAGE array itself, so every caller shares the same array.
        /// </summary>
        public virtual TimeSeriesField[] TimeSeriesFields => FIELD_STORAGE;

        /// <summary>
        /// Compares each field name ordinal and case-insensitive against the virtual
        /// TimeSeriesFields list, so a subclass's field list is the one searched. It returns false
        /// when the list is empty.
        /// </summary>
        public bool IsFieldRequested(string fieldName)
        {
            TimeSeriesField[] timeSeriesFields = TimeSeriesFields;
            foreach (TimeSeriesField tsField in timeSeriesFields)
            {
                if (tsField.Name.Equals(fieldName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// This series has no special or reference fields. Each call returns a new empty array.
        /// </summary>
        public virtual TimeSeriesField[] SpecialTimeSeriesFields => new TimeSeriesField[0];
        public virtual TimeSeriesField[][] PossibleFieldCombinations => POSSIBLE_FIELD_STORAGE;
        public virtual TimeSeriesField DefaultField => DEFAULT_FIELD;

        public virtual TimeSeriesField TimeSeriesReferenceField => null;

        public virtual TimeSeriesField[] AllTimeSeriesReferenceFields => new TimeSeriesField[0];

        /// <summary>
        /// Positioned at ElementCount − 1. With no elements that is −1, the same position as Head.
        /// </summary>
        public virtual TimeSeriesIterator LastBarIterator => new SeriesIterator(this, ElementCount - 1, Aggregation);

        /// <summary>
        /// Returns MinValue when no bars are loaded. FirstTime returns MaxValue in the same case,
        /// so an empty series reports a first time later than its last time.
        /// </summary>
        public virtual DateTime LastTime
        {
            get
            {
                if (myBars.Count == 0)
                    return DateTime.MinValue;
                return LastDateTime;
            }
        }

        public virtual DateTime FirstTime
        {
            get
            {
                if (myBars.Count == 0)
                    return DateTime.MaxValue;
                return myBars[0].DateTime;
            }
        }

        /// <summary>
        /// Starts from the stretch period's first time measured back from LastTime. For intraday or
        /// tick data with a day stretch whose StartOfTradingDayOffset is zero or more, it uses that
        /// many trading days back instead, where 0 is the current trading day. A MinValue result is
        /// returned as is; any other result is snapped down onto the series' time grid.
        /// </summary>
        public virtual DateTime GetFirstTime(StretchPeriod stretchPeriod)
        {
            DateTime firstTime = StretchPeriod.GetFirstTime(LastTime, stretchPeriod);

            if (stretchPeriod != null && stretchPeriod is DayStretchPeriod)
            {
                if (Aggregation == Aggregation.INTRADAY || Aggregation == Aggregation.TICK)
                {
                    int startOfTradingDayOffset = ((DayStretchPeriod)stretchPeriod).StartOfTradingDayOffset;
                    if (startOfTradingDayOffset >= 0)
                        firstTime = GetStartOfTradingDay(startOfTradingDayOffset);
                }
            }

            return firstTime == DateTime.MinValue ? DateTime.MinValue : GetSmallerOrEqualTimeIterator(firstTime).GetTime();
        }

        /// <summary>
        /// When the stretch period lets the data source define its end and a last bar time exists,
        /// the snapped last bar time is returned. Otherwise the end is computed from LastTime and
        /// adjusted for day stretches on intraday or tick data. The result is snapped down onto the
        /// time grid, or is MinValue when no grid iterator exists.
        /// </summary>
        public virtual DateTime GetLastTime(StretchPeriod stretchPeriod)
        {
            if (stretchPeriod.LastTimeDefinedByDataSource)
            {
                if (myLastBarTime != null)
                    return GetSmallerOrEqualTimeIterator(LastDateTime).GetTime();
            }

            DateTime lastTime = StretchPeriod.GetLastTime(LastTime, stretchPeriod);

            if (stretchPeriod != null && stretchPeriod is DayStretchPeriod)
            {
                if (Aggregation == Aggregation.INTRADAY || Aggregation == Aggregation.TICK)
                {
                    if (((DayStretchPeriod)stretchPeriod).Yesterday)
                    {
                        lastTime = GetStartOfTradingDay(0);
                        // "Yesterday" ends one bar before today's first session start. For
                        // example, 5-minute bars with a session starting at 09:30 end at 09:25. A
                        // periodicity of zero or less steps back one minute.
                        lastTime -= TimeSpan.FromMinutes(myPeriodicity > 0 ? myPeriodicity : 1);
                    }
                }
            }

            if (stretchPeriod != null && stretchPeriod is DayStretchPeriod)
            {
                if (Aggregation == Aggregation.INTRADAY || Aggregation == Aggregation.TICK)
                {
                    // This check comes after the Yesterday adjustment, so a FullDay stretch
                    // overrides it. The end of today's trading is returned without snapping.
                    if (((DayStretchPeriod)stretchPeriod).FullDay)
                        return EndOfTradingToday;
                }
            }

            TimeIterator lastTimeIterator = GetSmallerOrEqualTimeIterator(lastTime);
            return lastTimeIterator == null ? DateTime.MinValue : lastTimeIterator.GetTime();
        }

        /// <summary>
        /// Walks an intraday iterator forward from today's first session start until the trading
        /// date changes, and returns the last time step that still belonged to that date. The
        /// iterator choice matches GetStartOfTradingDay: primary sessions only when all sessions
        /// are hidden or intraday is gapless. An int.MaxValue exchange offset is treated as 0. The
        /// loop ends only when the trading date changes.
        /// </summary>
        private DateTime EndOfTradingToday
        {
            get
            {
                DateTime startOfTradingDay = GetStartOfTradingDay(0);
                IntradayTimeIterator tradingIterator;
                if (!myShowAllSessions || myGaplessIntraday)
                    tradingIterator = new PrimarySessionIntradayTimeIterator(this,
                        myUTCExchangeOffset == int.MaxValue ? 0 : myUTCExchangeOffset, startOfTradingDay,
                        myHolidayChecker);
                else
                    tradingIterator = new ImprovedIntradayTimeIterator(this,
                        myUTCExchangeOffset == int.MaxValue ? 0 : myUTCExchangeOffset, startOfTradingDay,
                        myHolidayChecker);
                DateTime tradingDate = tradingIterator.GetTradingDate();
                DateTime previousTradingDate = default(DateTime);
                DateTime startOfMarket = startOfTradingDay;

                // On the first pass the date still matches, so startOfMarket takes the first slot.
                // Each later pass records the current time before incrementing. When the date
                // changes, the time recorded last, which belongs to the earlier date, is returned.
                while (true)
                {
                    previousTradingDate = tradingIterator.GetTradingDate();
                    if (!previousTradingDate.Equals(tradingDate))
                        return startOfMarket;
                    startOfMarket = tradingIterator.GetTime();
                    tradingIterator.Increment();
                }
            }
        }

        /// <summary>
        /// Finds the first session start of the trading day `offset` trading days before the one
        /// holding LastTime, skipping holidays. It steps back one session at a time and counts a
        /// day each time the trading date drops to a non-holiday date. When the count exceeds
        /// offset, it returns the session start it held just before that step. For example, with
        /// sessions at 04:00 and 09:30 and LastTime at 10:00 with offset 0, it passes 09:30 and
        /// then 04:00. It stops when stepping into the previous day and returns 04:00.
        /// </summary>
        private DateTime GetStartOfTradingDay(int offset)
        {
            IntradayTimeIterator tradingIterator;
            if (!myShowAllSessions || myGaplessIntraday)
                tradingIterator = new PrimarySessionIntradayTimeIterator(this,
                    myUTCExchangeOffset == int.MaxValue ? 0 : myUTCExchangeOffset, LastTime, myHolidayChecker);
            else
                tradingIterator = new ImprovedIntradayTimeIterator(this,
                    myUTCExchangeOffset == int.MaxValue ? 0 : myUTCExchangeOffset, LastTime, myHolidayChecker);
            // When the iterator is already at a session start it stays there. Otherwise it moves
            // back to the start of the session containing LastTime, so the loop's first step
            // reaches the preceding session.
            if (!tradingIterator.AtSessionStart)
                tradingIterator.DecrementToSessionStart();
            DateTime startOfMarket = tradingIterator.GetTime();
            DateTime tradingDate = tradingIterator.GetTradingDate();
            DateTime updatedStartOfMarket = default(DateTime);
            DateTime updatedTradingDate = default(DateTime);
            for (int daysAway = 0; ; startOfMarket = updatedStartOfMarket)
            {
                tradingIterator.DecrementToSessionStart();
                updatedStartOfMarket = tradingIterator.GetTime();
                updatedTradingDate = tradingIterator.GetTradingDate();
                // When the date being counted from is a holiday and the session just reached is
                // not, that session becomes the new starting point. The holiday is skipped without
                // being counted.
                if (myHolidayChecker != null && myHolidayChecker.IsHoliday(tradingDate) &&
                    !myHolidayChecker.IsHoliday(updatedTradingDate))
                {
                    startOfMarket = updatedStartOfMarket;
                    tradingDate = updatedTradingDate;
                }

                if (updatedTradingDate < tradingDate && (myHolidayChecker == null ||
                                                         !myHolidayChecker.IsHoliday(updatedTradingDate)))
                {
                    ++daysAway;
                    if (daysAway > offset)
                        break;
                    tradingDate = updatedTradingDate;
                }
            }

            return startOfMarket;
        }

        /// <summary>
        /// A position of −1 means no loaded bar is at or before d. History is then requested, but
        /// only while the status is OK. RequestMoreData switches the status to DOWNLOADING, which
        /// blocks repeat requests until the reply arrives. The iterator at −1 is returned at once
        /// either way.
        /// </summary>
        public virtual TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            int pos = findBarPositionSmallerThanOrEqualTo(d);
            if (pos == -1 && Status == StatusListener_Fields.OK)
                RequestMoreData(d);
            return new SeriesIterator(this, pos, Aggregation);
        }

        public virtual TimeSeriesIterator Head => new SeriesIterator(this, -1, Aggregation);

        /// <summary>
        /// Moves the interval start back by ConvenientTimeAndSalesTimeDifference milliseconds. It
        /// then places the new start in the week's trading sessions, using minute of week = day
        /// index × 1440 + hour × 60 + minute. The sessions are scanned from the last to the first,
        /// and the first non-empty session starting at or before that minute decides the outcome.
        /// If the minute is inside that session, it stops. If the minute is past the session's end,
        /// the start is pulled back to that end, for example from 2400 to a session ending at 2280,
        /// 120 minutes earlier. If no session qualifies, the loop steps back again.
        /// </summary>
        private void ExtendCurrentIntervalStart()
        {
            while (true)
            {
                myCurrentIntervalStart -= TimeSpan.FromMilliseconds(ConvenientTimeAndSalesTimeDifference);
                int intervalStartMinutes =
                    DayMap.DOWToInt(myCurrentIntervalStart.DayOfWeek) * 1440 + myCurrentIntervalStart.Hour * 60 +
                    myCurrentIntervalStart.Minute;
                for (int index = myTradingSessions.Length - 1; index >= 0; --index)
                {
                    CanonicalSession session = myTradingSessions[index];
                    int sessionStartMinutes = session.StartingMinuteOfWeek;
                    int sessionEndMinutes = sessionStartMinutes + session.Length;
                    if (sessionStartMinutes != sessionEndMinutes && sessionStartMinutes <= intervalStartMinutes)
                    {
                        if (intervalStartMinutes <= sessionEndMinutes)
                            return;
                        myCurrentIntervalStart -= TimeSpan.FromMinutes(intervalStartMinutes - sessionEndMinutes);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Holds a lock on this instance while it builds and sends one request packet in the tick,
        /// new-protocol or range layout. Each layout draws a fresh myClientData, so error replies
        /// can be matched to the latest request.
        /// </summary>
        private void RequestMoreData(DateTime d)
        {
            lock (this)
            {
                if (myStopRequestingMoreData)
                    return;
                if ("".Equals(mySymbol))
                {
                    return;
                }

                if (myAggregation != Aggregation.TICK)
                {
                    logger.debug("Requesting more data for " + (myGetEODBidAsk ? "EODBIDASK " : "") +
                                     mySymbol +
                                     (myFlexRequestField == null ? "" : "." + myFlexRequestField.RealInternalName) +
                                     " [" +
                                     myPeriodicity.ToString() + "] at " + d.ToString("yyyy-MM-ddTHH:mm:ss"));
                }

                // When d lies after the current interval start, tick requests are skipped. Gapless
                // all-sessions intraday requests are also skipped, unless d is within four days of
                // that start, bars exist, and the first bar starts at or after d.
                if (myCurrentIntervalStart < d)
                {
                    if (ShowAllSessionsInner && GaplessIntradayInner && myAggregation == Aggregation.INTRADAY &&
                        !((d - myCurrentIntervalStart <= TimeSpan.FromDays(4.0) && myBars.Count > 0) &&
                          myBars[0].StartTime >= d))
                        return;
                    if (myAggregation == Aggregation.TICK)
                        return;
                }

                setState(StatusListener_Fields.DOWNLOADING, "Downloading");
                // Tick requests end one second before the oldest loaded tick, so that tick is not
                // returned again, or at LastDateTime when none are loaded. The start moves back
                // ten days from the current interval start. The tick count is myRequestedNBars
                // when positive, otherwise ourTickResponseLimit.
                if (myAggregation == Aggregation.TICK)
                {
                    MemoryStream ms = new MemoryStream();
                    NetworkBinaryWriter outbuf = new NetworkBinaryWriter(ms);
                    try
                    {
                        // The packet holds a leading type byte, the client-data tag, the symbol,
                        // the start and end times, then a parameter block.
                        outbuf.Write((byte)69);
                        myClientData = McSession.GetAndIncrementClientData();
                        outbuf.Write(myClientData);
                        outbuf.writeByteEncodedPascalString(mySymbol);
                        DateTime endDateTime = new DateTime();
                        if (myBars != null && myBars.Count > 0)
                        {
                            endDateTime = myBars[0].StartTime;
                            endDateTime -= TimeSpan.FromSeconds(1.0);
                        }
                        else
                        {
                            endDateTime = LastDateTime;
                        }

                        logger.debug("Requesting more tick data for " + mySymbol +
                            (myFlexRequestField == null ? "" : "." + myFlexRequestField.RealInternalName) +
                            " [" +
                            myPeriodicity.ToString() + "] at " + endDateTime.ToString("yyyy-MM-ddTHH:mm:ss"));

                        myCurrentIntervalEnd = endDateTime;
                        myCurrentIntervalStart -= TimeSpan.FromDays(10.0);
                        // When the session supports protocol 285, times are written as epoch
                        // seconds; otherwise they go through ConvertTime. The same rule applies in
                        // each request layout.
                        if (McSession.SupportsProtocol(285))
                        {
                            outbuf.Write(IOHelpers.GetEpochSeconds(myCurrentIntervalStart));
                            outbuf.Write(IOHelpers.GetEpochSeconds(myCurrentIntervalEnd));
                        }
                        else
                        {
                            outbuf.Write(IOHelpers.ConvertTime(myCurrentIntervalStart));
                            outbuf.Write(IOHelpers.ConvertTime(myCurrentIntervalEnd));
                        }

                        Dictionary<string, string> @params = new Dictionary<string, string>();
                        @params["NTICSEAL"] = "T";
                        @params["NTICS"] = myRequestedNBars <= 0
                            ? ourTickResponseLimit.ToString()
                            : myRequestedNBars.ToString();
                        if (myGetUnadjusted)
                            @params["SPLIT"] = "F";
                        if (myGetEODBidAsk)
                            @params["EODQUOTES"] = "TRUE";
                        // COLUMNS from a flex field takes precedence, so HYBRID_FLEX is sent only
                        // when there is no flex field.
                        if (myFlexRequestField != null)
                        {
                            @params["COLUMNS"] = myFlexRequestField.RealInternalName.ToUpperInvariant();
                        }
                        else if (!string.IsNullOrEmpty(myHybridFlexDataSource))
                        {
                            @params["HYBRID_FLEX"] = myHybridFlexDataSource;
                        }

                        // The parameter block is a short count followed by key/value pairs in
                        // dictionary order. Values get an int length prefix when protocol 280 is
                        // supported, and a byte prefix otherwise.
                        outbuf.Write((short)@params.Count);
                        foreach (string param in @params.Keys)
                        {
                            outbuf.writeByteEncodedPascalString(param);
                            if (McSession.SupportsProtocol(280))
                                outbuf.writeIntEncodedPascalString(@params[param]);
                            else
                                outbuf.writeByteEncodedPascalString(@params[param]);
                            logger.debug(param + " = " + @params[param]);
                        }

                        ((System.IO.BinaryWriter)outbuf).Flush();
                        byte[] buf = ms.ToArray();
                        mySession.SendPacketToServer(buf);
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    return;
                }

                // The new protocol asks for a count of bars ending at a time, not for a time
                // range. The type byte differs between daily-and-larger and intraday aggregations.
                if (UseNewProtocol)
                {
                    bool daily = Aggregation.IsDailyAndLarger(myAggregation);
                    Dictionary<string, string> @params = new Dictionary<string, string>();
                    @params["MAXBARS"] = "2000";
                    if (McSession.SupportsProtocol(285))
                        @params["DECIMALVOLUME"] = "TRUE";
                    MemoryStream ms = new MemoryStream();
                    NetworkBinaryWriter outbuf = new NetworkBinaryWriter(ms);
                    try
                    {
                        outbuf.Write(daily ? (byte)10 : (byte)12);
                        myClientData = McSession.GetAndIncrementClientData();
                        outbuf.Write(myClientData);
                        outbuf.writeByteEncodedPascalString(mySymbol);
                        // The placeholder zero is written as an int for daily requests or servers
                        // without protocol 285, and as a long otherwise.
                        if (daily || !McSession.SupportsProtocol(285))
                        {
                            outbuf.Write(0);
                        }
                        else
                        {
                            outbuf.Write(0L);
                        }

                        // NBARS is DefaultRequestSize, capped at EODBIDASKREQUESTSIZE for EOD
                        // bid/ask requests. MAXBARS stays fixed at 2000.
                        myCurrentNBarsRequested = DefaultRequestSize;
                        if (myGetEODBidAsk && myCurrentNBarsRequested > EODBIDASKREQUESTSIZE)
                            myCurrentNBarsRequested = EODBIDASKREQUESTSIZE;
                        @params["NBARS"] = myCurrentNBarsRequested.ToString();
                        if (myAggregation == Aggregation.INTRADAY)
                            outbuf.Write((byte)1);
                        // With no bars loaded, the end is one day past the current UTC time so the
                        // newest bars are included. Otherwise the end is the oldest bar's start,
                        // or myLastRequestEndTime for intraday when it is set. Aggregations other
                        // than weekly and intraday subtract one second first.
                        DateTime endDateTime = DateTime.UtcNow + TimeSpan.FromDays(1.0);
                        if (myBars.Count > 0)
                        {
                            endDateTime = myAggregation == Aggregation.INTRADAY &&
                                          myLastRequestEndTime != DateTime.MinValue
                                ? myLastRequestEndTime
                                : myBars[0].StartTime;
                            if (myAggregation != Aggregation.WEEKLY && myAggregation != Aggregation.INTRADAY)
                                endDateTime -= TimeSpan.FromSeconds(1.0);
                        }

                        // For example, a daily oldest bar at midnight of day N minus one second is
                        // 23:59:59 of day N−1, which is truncated to day N−1. The next page
                        // therefore ends the day before the oldest loaded bar. Weekly keeps the
                        // oldest bar's own date.
                        if (myAggregation == Aggregation.INTRADAY)
                            endDateTime = endDateTime.TruncatedToMinutePrecision();
                        else
                            endDateTime = endDateTime.Date;
                        // Daily-and-larger requests send only a date through ConvertDate. Intraday
                        // requests send a full time.
                        if (daily)
                        {
                            outbuf.Write(IOHelpers.ConvertDate(endDateTime));
                        }
                        else if (McSession.SupportsProtocol(285))
                        {
                            outbuf.Write(IOHelpers.GetEpochSeconds(endDateTime));
                        }
                        else
                        {
                            outbuf.Write(IOHelpers.ConvertTime(endDateTime));
                        }

                        // A symbol starting with '%' and containing '!' adds the CONTCHART,
                        // FULLSEGMENT and BACKADJT parameters, the last carrying the current
                        // myLastAdjustment.
                        if (SymbolName.StartsWith("%") && SymbolName.IndexOf('!') >= 0)
                        {
                            @params["CONTCHART"] = "T";
                            @params["FULLSEGMENT"] = "T";
                            @params["BACKADJT"] = myLastAdjustment.ToString();
                        }

                        // Aggregations other than intraday send BARINTV named after the
                        // aggregation, with "Daily" for any not listed. The volume and
                        // open-interest shift flags are sent only when the shift logic is on and
                        // the series is a candidate.
                        if (Aggregation != Aggregation.INTRADAY)
                        {
                            string aggregation = "Daily";
                            if (myAggregation == Aggregation.WEEKLY)
                                aggregation = "Weekly";
                            else if (myAggregation == Aggregation.MONTHLY)
                                aggregation = "Monthly";
                            else if (myAggregation == Aggregation.YEARLY)
                                aggregation = "Yearly";
                            else if (myAggregation == Aggregation.QUARTERLY)
                                aggregation = "Quarterly";
                            @params["BARINTV"] = aggregation;
                            if (UseVolumeShiftLogic)
                            {
                                if (myIsCandidateForVolumeShift)
                                {
                                    @params["SHIFTVOL"] = "T";
                                }

                                if (myIsCandidateForOpenInterestShift)
                                {
                                    @params["SHIFTOI"] = "T";
                                }
                            }
                        }
                        else
                        {
                            // Intraday sends the bar length from myIntradayAggregation, any
                            // user-defined session hours, and NOCLOSETIME.
                            @params["BAR_LENGTH"] = myIntradayAggregation.ToString();

                            FillUserDefinedSessionProperties(@params);

                            @params["NOCLOSETIME"] = "T";
                        }

                        // OUTSESSION=F is sent only when all sessions are hidden. The remaining
                        // flags mirror the tick request.
                        if (!ShowAllSessionsInner)
                            @params["OUTSESSION"] = "F";
                        if (myGetUnadjusted)
                            @params["SPLIT"] = "F";
                        if (myGetEODBidAsk)
                            @params["EODQUOTES"] = "TRUE";
                        if (myFlexRequestField != null)
                        {
                            @params["COLUMNS"] = myFlexRequestField.RealInternalName.ToUpperInvariant();
                        }
                        else if (!string.IsNullOrEmpty(myHybridFlexDataSource))
                        {
                            @params["HYBRID_FLEX"] = myHybridFlexDataSource;
                        }

                        logger.debug("Requesting " + myCurrentNBarsRequested.ToString() + " more bars for " +
                                     mySymbol + ", endTime = " + endDateTime.ToString("yyyy-MM-ddTHH:mm:ss"));
                        outbuf.Write((short)@params.Count);
                        foreach (string param in @params.Keys)
                        {
                            outbuf.writeByteEncodedPascalString(param);
                            if (McSession.SupportsProtocol(280))
                                outbuf.writeIntEncodedPascalString(@params[param]);
                            else
                                outbuf.writeByteEncodedPascalString(@params[param]);
                        }

                        ((System.IO.BinaryWriter)outbuf).Flush();
                        byte[] buf = ms.ToArray();
                        mySession.SendPacketToServer(buf);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                else
                {
                    // The old protocol pages backward through time ranges. When a window exists,
                    // the next one ends where the last began and spans myStartEndTimeDifference
                    // minutes, which comes from the first window's width if still zero. For
                    // example, a 30-day first window gives 43200 minutes, so the next window
                    // covers the 43200 minutes before the old start. Without a window, the range
                    // runs from d to LastDateTime.
                    if (myCurrentIntervalStart != myCurrentIntervalEnd)
                    {
                        if (myStartEndTimeDifference == 0L)
                        {
                            myStartEndTimeDifference = (int)(myCurrentIntervalEnd - myCurrentIntervalStart).TotalMinutes;
                        }

                        myCurrentIntervalEnd = myCurrentIntervalStart;
                        myCurrentIntervalStart -= TimeSpan.FromMinutes(myStartEndTimeDifference);
                    }
                    else
                    {
                        myCurrentIntervalStart = d;
                        myCurrentIntervalEnd = LastDateTime;
                    }

                    // Sets minimum window widths. Daily windows shorter than 180 days start 365
                    // days before their end. Weekly and monthly windows shorter than 1825 days
                    // start 1825 days before their end.
                    if (myAggregation == Aggregation.DAILY)
                    {
                        if ((myCurrentIntervalEnd - myCurrentIntervalStart).TotalDays < 180.0)
                            myCurrentIntervalStart = myCurrentIntervalEnd - TimeSpan.FromDays(365.0);
                    }
                    else if (myAggregation == Aggregation.WEEKLY ||
                             myAggregation == Aggregation.MONTHLY)
                    {
                        if ((myCurrentIntervalEnd - myCurrentIntervalStart).TotalDays < 1825.0)
                            myCurrentIntervalStart = myCurrentIntervalEnd - TimeSpan.FromDays(1825.0);
                    }

                    // Both ends are held at one second after the Unix epoch or later. An end
                    // before 1970 also sets the stop flag, so this becomes the last request.
                    if (myCurrentIntervalStart < new DateTime(1970, 1, 1))
                        myCurrentIntervalStart = new DateTime(1970, 1, 1) + TimeSpan.FromSeconds(1.0);
                    if (myCurrentIntervalEnd < new DateTime(1970, 1, 1))
                    {
                        myCurrentIntervalEnd = new DateTime(1970, 1, 1) + TimeSpan.FromSeconds(1.0);
                        myStopRequestingMoreData = true;
                    }

                    MemoryStream ms = new MemoryStream();
                    NetworkBinaryWriter outbuf = new NetworkBinaryWriter(ms);
                    try
                    {
                        logger.trace("... in range " + myCurrentIntervalStart.ToInvariantShortDateString() + " - " + myCurrentIntervalEnd.ToInvariantShortDateString());
                        outbuf.Write((byte)64);
                        myClientData = McSession.GetAndIncrementClientData();
                        outbuf.Write(myClientData);
                        outbuf.writeByteEncodedPascalString(mySymbol);
                        outbuf.Write(myPeriodicity);
                        if (McSession.SupportsProtocol(285))
                        {
                            outbuf.Write(IOHelpers.GetEpochSeconds(myCurrentIntervalStart));
                            outbuf.Write(IOHelpers.GetEpochSeconds(myCurrentIntervalEnd));
                        }
                        else
                        {
                            outbuf.Write(IOHelpers.ConvertTime(myCurrentIntervalStart));
                            outbuf.Write(IOHelpers.ConvertTime(myCurrentIntervalEnd));
                        }

                        // The adjustment value is appended only when the session supports protocol
                        // 260.
                        if (McSession.SupportsProtocol(260))
                        {
                            outbuf.Write(myLastAdjustment);
                        }

                        ((System.IO.BinaryWriter)outbuf).Flush();
                        byte[] buf = ms.ToArray();
                        mySession.SendPacketToServer(buf);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the template's session hours as OPENTIMEn/CLOSETIMEn parameters. This happens only
        /// when the exchange offset is known (not int.MaxValue), a template exists, and its
        /// sessions are not automatic or unused. n is the 1-based template slot, so skipped slots
        /// leave gaps in the numbering. Each value is the converted start or end element followed
        /// by its seconds as two digits.
        /// </summary>
        private void FillUserDefinedSessionProperties(IDictionary<string, string> @params)
        {
            if (!(myUTCExchangeOffset == int.MaxValue) & myTimeTemplate != null &&
                !myTimeTemplate.SessionsAutomaticOrNotUsed)
            {
                int numberOfSessions = myTimeTemplate.NumberOfSessionsData;
                bool nextDayWrapsAround = false;
                for (int i = 0; i < numberOfSessions; ++i)
                {
                    TemplateRangeAndSessions.TemplateSessionData sessionData =
                        myTimeTemplate.GetTemplateSessionData(i);
                    if (sessionData.InUse && sessionData.SessionValid)
                    {
                        int[] numArray = myTimeTemplate.ConvertSessionToExchangeTime(sessionData, myUTCExchangeOffset);
                        int startMinute = numArray[0];
                        int startSeconds = numArray[1];
                        int endMinute = numArray[2];
                        int endSeconds = numArray[3];
                        // The first session whose start is later than its end marks the wrap past
                        // midnight. That session's end, and both ends of every later session, get
                        // 24 added. For example, a start element of 22 with 0 seconds gives
                        // "2200", and a wrapped end element of 2 becomes 26, giving "2600".
                        if (!nextDayWrapsAround && sessionData.StartTimeInMin > sessionData.EndTimeInMin)
                        {
                            nextDayWrapsAround = true;
                            endMinute += 24;
                        }
                        else if (nextDayWrapsAround)
                        {
                            startMinute += 24;
                            endMinute += 24;
                        }

                        @params["OPENTIME" + (i + 1).ToString()] = startMinute + startSeconds.ToString("00");

                        @params["CLOSETIME" + (i + 1).ToString()] = endMinute + endSeconds.ToString("00");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the time-grid iterator for the aggregation, positioned from d. A MinValue d
        /// gives null except for intraday with only primary sessions. Daily uses Monday to Friday
        /// with holiday and trading-day checks, and weekly uses Fridays only. Intraday chooses
        /// gapless, all-sessions or primary-session stepping. Tick steps through this series' own
        /// ticks. Any other aggregation gives null, which GetLastTime turns into MinValue.
        /// </summary>
        public virtual com.dallezo.jmaf.charts.TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            if (!(d == DateTime.MinValue) || myAggregation == Aggregation.INTRADAY && !ShowAllSessionsInner)
            {
                if (myAggregation == Aggregation.DAILY)
                    return new SimulatedTimeIterator(d,
                        new ImprovedDayTraverser(this, DayMap.DOWToInt(DayOfWeek.Monday),
                            DayMap.DOWToInt(DayOfWeek.Friday), myHolidayChecker, myTradingDayChecker));
                if (myAggregation == Aggregation.WEEKLY)
                    return new SimulatedTimeIterator(d,
                        new DayTraverser(DayMap.DOWToInt(DayOfWeek.Friday), DayMap.DOWToInt(DayOfWeek.Friday), null));
                if (myAggregation == Aggregation.MONTHLY)
                    return new SimulatedTimeIterator(d, new MonthTraverser());
                if (myAggregation == Aggregation.QUARTERLY)
                    return new SimulatedTimeIterator(d, new QuarterTraverser());
                if (myAggregation == Aggregation.YEARLY)
                    return new SimulatedTimeIterator(d, new YearTraverser());
                if (myAggregation == Aggregation.INTRADAY)
                {
                    if (GaplessIntradayInner)
                        return new GaplessIntradayTimeIterator(d, this);
                    else if (ShowAllSessionsInner)
                        return new ImprovedIntradayTimeIterator(this,
                            myUTCExchangeOffset == int.MaxValue ? 0 : myUTCExchangeOffset, d, myHolidayChecker);
                    else
                        return new PrimarySessionIntradayTimeIterator(this,
                            myUTCExchangeOffset == int.MaxValue ? 0 : myUTCExchangeOffset, d, myHolidayChecker);
                }
                else
                {
                    if (myAggregation == Aggregation.TICK)
                        return new SimulatedTimeIterator(d, new TickTraverser(this));
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Depends only on itself, by reference identity.
        /// </summary>
        public virtual bool DependsOn(TimeSeries ts) => this == ts;

        /// <summary>
        /// Grid iterator anchored at the time of the last loaded bar.
        /// </summary>
        public TimeIterator LastTimeIterator => GetSmallerOrEqualTimeIterator(LastDateTime);

        public object Identity => this;

        public Aggregation Aggregation => myAggregation;

        public int IntradayMinutesAggregation => myIntradayAggregation;

        /// <summary>
        /// Every aggregation is reported as compatible.
        /// </summary>
        public bool AreAggregationsCompatible() => true;

        /// <summary>
        /// Returns the stored flag as set. The request and iterator code reads ShowAllSessionsInner
        /// instead.
        /// </summary>
        public bool ShowAllSessions => myShowAllSessions;
    }
}
