using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.symbolinfo;
using CommonUtility;
using System;
using System.Collections.Generic;
using System.Text;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.session
{
    #region FlexSessions

    /// <summary>
    /// Class FlexSession.
    /// </summary>
    public class FlexSession
    {
        #region Private members
        /// <summary>
        /// The exchange code
        /// </summary>
        private readonly string myExchangeCode;
        /// <summary>
        /// The time zone
        /// </summary>
        protected internal TimeZoneInfo myTimeZone;
        /// <summary>
        /// The exchange suffix
        /// </summary>
        private readonly string myExchangeSuffix;
        /// <summary>
        /// The sessions
        /// </summary>
        private TradingSession[] mySessions = null;
        /// <summary>
        /// My is in exchange
        /// </summary>
        private readonly bool myIsInExchange;
        private DateTime myCurrentTradingDay = DateTime.MinValue;
        /// <summary>
        /// The in exchange to trading day
        /// </summary>
        private readonly IDictionary<int, TradingDay> myTradingDays;
        /// <summary>
        /// The symbol information
        /// </summary>
        private readonly SymbolInfoProvider mySymbolInfo;
        /// <summary>
        /// My is new
        /// </summary>
        private readonly bool myIsNew = false;

        /// <summary>
        /// Initializes the specified initialize properties.
        /// </summary>
        /// <param name="initProps">The initialize properties.</param>
        public static void Initialize(CommonUtility.JavaProperties initProps)
        {
                // Replaces the UTC-based DummySession built by the static field initializer with
                // one in the configured zone, falling back to "Europe/London" when the property is
                // absent. The last value assigned wins, so this must run after type
                // initialization.
                DummySession = new FlexSession("-", "-", FlexDictionaryParser.FlexTimeZoneForTimeZone(initProps.SafeGetString("flex.dummytimezone", "Europe/London")),new TradingSession[] { new TradingSession(0, 6, 0, 1439) });
        }

        #endregion

        #region Ctors
        /// <summary>
        /// Initializes a new instance of the <see cref="FlexSession" /> class.
        /// </summary>
        /// <param name="exchCode">The exchange code.</param>
        /// <param name="suffix">The suffix.</param>
        /// <param name="timeZone">The time zone.</param>
        /// <param name="sessions">The sessions.</param>
        public FlexSession(string exchCode, string suffix, TimeZoneInfo timeZone, TradingSession[] sessions)
        {
            // Fields are assigned before the session expansion below because TradingDay instances
            // keep a reference to this object.
            myExchangeCode = exchCode;
            myExchangeSuffix = suffix;
            // May be null when called from the SymbolInfoProvider or WeatherFlexSession
            // constructors. Members that read myTimeZone while myIsInExchange is true would then
            // throw, unless a subclass assigns it afterwards.
            myTimeZone = timeZone; //NOTE: this is not used for alignments, only for exceptional cases, such as current POSIX timestamp - i.e. DateTime.UtcNow comparisons

            this.mySessions = sessions;
            myIsInExchange = true;
            myTradingDays = new Dictionary<int, TradingDay>();

            // Splits each multi-day session into one session per weekday bit, so that every entry
            // in the list carries exactly one day bit. For example, a map of 0b11 becomes two
            // sessions, with maps 1 and 2.
            var list = new List<TradingSession>();
            foreach (TradingSession ts in mySessions)
            {
                int days = ts.SessionDayMap;
                for (int j = 0; j < 7; j++)
                {
                    if ((days & (1 << j)) != 0)
                    {
                        // The third argument is an end minute, not a length, so the length is
                        // carried over unchanged.
                        list.Add(new TradingSession(days & (1 << j), ts.StartingMinute, ts.StartingMinute + ts.LengthInMinutes));
                    }
                }
            }

            // Sorting by day map and then by starting minute makes the append order below
            // deterministic: Monday sessions first, earliest first.
            list.Sort(new ComparatorAnonymousInnerClassHelper(this));


            foreach (TradingSession ts2 in list)
            {
                for (int j = 0; j < 7; j++)
                {
                    if ((ts2.SessionDayMap & (1 << j)) != 0)
                    {
                        // A session ending past minute 1440 is filed under the following weekday,
                        // wrapping Sunday (6) to Monday (0). For example, Sunday 1320 to 1560
                        // belongs to trading day 0.
                        int r = ts2.StartingMinute + ts2.LengthInMinutes > 1440 ? (j + 1) % 7 : j;
                        TradingDay day = myTradingDays.ContainsKey(r) ? myTradingDays[r] : null;
                        if (day == null)
                        {
                            day = new TradingDay(this, r);
                            myTradingDays[r] = day;
                        }
                        day.Append(ts2);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FlexSession" /> class.
        /// </summary>
        /// <param name="exchangeCode">The exchange code.</param>
        /// <param name="suffix">The suffix.</param>
        /// <param name="symbolInfoProvider">The symbol information provider.</param>
        public FlexSession(string exchangeCode, string suffix, SymbolInfoProvider symbolInfoProvider) : this(exchangeCode, suffix, null, symbolInfoProvider.TradingSessions)
        {
            // Runs after the chained constructor has already built myTradingDays from the
            // provider's sessions.
            mySymbolInfo = symbolInfoProvider;
            myIsInExchange = false;
            // myIsNew is always false, so this offset branch never runs and the instance stays in
            // non-exchange mode.
            if (myIsNew)
            {
                IDictionary<int, TradingDay> inExchangeToTradingDay = this.myTradingDays;
                myTradingDays = new Dictionary<int, TradingDay>();
                foreach (TradingDay tradingDay in inExchangeToTradingDay.Values)
                {
                    // ApplyOffset mutates the TradingDay in place and may change its weekday, so
                    // the dictionary is rebuilt and keyed by the new weekday.
                    tradingDay.ApplyOffset(mySymbolInfo.GMTOffset);
                    myTradingDays[tradingDay.myTradingDay] = tradingDay;
                }
                myIsInExchange = true; // the flex sessions are always bound to the exchanges - considered GMT_GPS times as base for session timestamps
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FlexSession"/> class.
        /// </summary>
        /// <param name="other">The other.</param>
        public FlexSession(FlexSession other)
        {
            myIsInExchange = other.myIsInExchange;
            myExchangeCode = other.myExchangeCode;
            myExchangeSuffix = other.myExchangeSuffix;
            // Copies only the array of references, not the sessions themselves.
            mySessions = new TradingSession[other.mySessions.Length];
            Array.Copy(other.mySessions, 0, mySessions, 0, other.mySessions.Length);
            mySymbolInfo = other.mySymbolInfo;
            myTimeZone = other.myTimeZone;
            // Shallow copy: the TradingDay objects are shared with the source instance.
            myTradingDays = new Dictionary<int, TradingDay>(other.myTradingDays);
            myCurrentTradingDay = other.myCurrentTradingDay;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the exchange code.
        /// </summary>
        /// <value>The exchange code.</value>
        public virtual string ExchangeCode
        {
            get { return myExchangeCode; }
        }

        /// <summary>
        /// Gets the exchange suffix.
        /// </summary>
        /// <value>The exchange suffix.</value>
        public virtual string ExchangeSuffix
        {
            get { return myExchangeSuffix; }
        }

        /// <summary>
        /// Gets the time zone.
        /// </summary>
        /// <value>The time zone.</value>
        public virtual TimeZoneInfo TimeZone
        {
            get { return myTimeZone; }
        }

        /// <summary>
        /// Gets the time zone offset.
        /// </summary>
        /// <value>The time zone offset.</value>
        public virtual int TimeZoneOffset
        {
            get
            {
                // Uses the offset in force at the current moment, not at any bar time, so the
                // result moves with daylight saving changes.
                return (int)myTimeZone.GetUtcOffset(DateTime.UtcNow).TotalMinutes;
            }
        }


        /// <summary>
        /// Gets the sessions.
        /// </summary>
        /// <value>The sessions.</value>
        public virtual TradingSession[] Sessions
        {
            get
            {
                // Returns a copy so that callers cannot reorder or replace the stored sessions.
                var copy = new TradingSession[mySessions.Length];
                Array.Copy(mySessions, 0, copy, 0, copy.Length);
                return copy;
            }
        }

        #endregion

        /// <summary>
        /// Returns the bit map of the trading days.
        /// </summary>
        /// <returns>int.</returns>
        public virtual int GetDayMap()
        {
            // With no trading days at all, every day counts as trading (bits 0 to 6 set).
            if (myTradingDays.Count == 0)
            {
                return 127; // each day is trading day
            }
            int dayMap = 0;
            foreach (var day in myTradingDays.Values)
            {
                // Bit 0 is Monday and bit 6 is Sunday, following DOWToInt.
                dayMap |= 1 << day.myTradingDay;
            }
            return dayMap;
        }

        /// <summary>
        /// Sets the current trading day.
        /// </summary>
        /// <param name="currentTradingDay">The current trading day.</param>
        public void SetCurrentTradingDay(DateTime currentTradingDay)
        {
            // MinValue is treated as "not set" and ignored, so a set value cannot be cleared this
            // way.
            if(currentTradingDay != DateTime.MinValue)
            {
                myCurrentTradingDay = currentTradingDay.Date;
            }
        }

        /// <summary>
        /// Determines whether [is in session] [the specified UTC date].
        /// </summary>
        /// <param name="utcDate">The UTC date.</param>
        /// <returns><c>true</c> if [is in session] [the specified UTC date]; otherwise, <c>false</c>.</returns>
        public virtual bool IsInSession(DateTime utcDate)
        {
            if (myIsInExchange)
            {
                DateTime date = utcDate;
                // The offset is looked up at the UTC instant and added to it, which turns the
                // value into exchange wall-clock time.
                date += myTimeZone.GetUtcOffset(date); // UTC DateTime to exchange DateTime
                return IsInSession(date.DayOfWeek, date.Hour * 60 + date.Minute);
            }
            // posix timestamp to compare is in exchange (i.e. according to sessions defined inside the flex statics)
            return IsInSession(utcDate.DayOfWeek, utcDate.Hour * 60 + utcDate.Minute);
        }

        /// <summary>
        /// Determines whether [is in session] [the specified week day].
        /// </summary>
        /// <param name="weekDay">The week day.</param>
        /// <param name="minutes">The hours.</param>
        /// <returns><c>true</c> if [is in session] [the specified week day]; otherwise, <c>false</c>.</returns>
        private bool IsInSession(DayOfWeek weekDay, int minutes)
        {
            foreach (TradingSession t in mySessions)
            {
                if (t.Matches(DOWToInt(weekDay), minutes))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Dows to int.
        /// </summary>
        /// <param name="dow">The dow.</param>
        /// <returns>System.Int32.</returns>
        public static int DOWToInt(DayOfWeek dow)
        {
            // Maps to a Monday-based index: Monday is 0 and Sunday is 6.
            return dow == DayOfWeek.Sunday ? 6 : (int)dow - 1;
        }

        #region Checkpoint functions below

        /// <summary>
        /// Gets the border for new day - date part equals to the date to set as checkpoint in the time series.
        /// </summary>
        /// <param name="lastBarTimeUTC">The last bar time UTC</param>
        /// <returns>the date to set checkpoint</returns>
        public virtual DateTime GetBorderForNewDay(DateTime lastBarTimeUTC)
        {
            // Result is the start of the next trading day: the start of the current trading day
            // plus 24 hours, converted back to UTC in exchange mode.
            DateTime date = lastBarTimeUTC;
            if (myIsInExchange)
            {
                date += myTimeZone.GetUtcOffset(date);
            }
            TradingDay tradingDay = ExtractTradingDay(date);
            if (tradingDay != null)
            {
                CompressedFlexSessionData sessionData = tradingDay.ExtractCompressedFlexSessionData(date);
                // Moving myStart also changes the session data object, which is a fresh object for
                // each call.
                sessionData.myStart += TimeSpan.FromDays(1);
                if (myIsInExchange)
                {
                    // GPS time
                    sessionData.myStart -= myTimeZone.GetUtcOffset(sessionData.myStart);
                }
                return sessionData.myStart;
            }
            // is no sessions inside the flex sessions... 
            date = date.Date;
            return date;
        }

        /// <summary>
        /// Gets the maximum and minimum trading session time for given UTC POSIX timestamp (i.e. corresponding the considered trading day)
        /// </summary>
        /// <param name="lastBarTimeUTC">The last bar time UTC.</param>
        /// <param name="startingFromNextSession">if set to <c>true</c> [starting from next session].</param>
        /// <returns>Tuple&lt;DateTime, DateTime&gt;.</returns>
        public virtual Tuple<DateTime, DateTime> GetMinMaxTradingSessionTimeFor(DateTime lastBarTimeUTC, bool startingFromNextSession)
        {
            // ses is never cleared, so sessions are only ever added. With no trading day at all the
            // loop runs once and the whole day counts as trading, as in GetDayMap.
            List<TradingSession> ses = new List<TradingSession>();
            DateTime min = DateTime.MinValue;
            DateTime max = DateTime.MinValue;
            do
            {
                if (startingFromNextSession)
                {
                    // Advances by a whole day, so the time of day is kept and only the weekday
                    // changes.
                    lastBarTimeUTC += TimeSpan.FromDays(1);
                }
                int dayOfWeekInt = DOWToInt(lastBarTimeUTC.DayOfWeek);
                min = lastBarTimeUTC.Date; // taken only the date, no the intraday
                max = lastBarTimeUTC.Date;

                foreach (TradingSession tradingSession in this.mySessions)
                {
                    if ((tradingSession.SessionDayMap & (1 << dayOfWeekInt)) != 0)
                    {
                        ses.Add(tradingSession);
                    }
                }
                // After the first pass every retry moves one more day forward, until some session
                // covers the weekday.
                startingFromNextSession = true; // to get from the next day is there is no trading today - after assigning min and max we have to increase counter anyway - for data requests for the given time period
            } while (ses.Count == 0 && myTradingDays.Count > 0);

            // 1440 is the number of minutes in a day. The maximum is start plus length, so it can
            // exceed one day.
            int maximumMinutes = 1440, minStartingMinutes = int.MaxValue, maxStartingMinutes = int.MinValue;
            if (ses.Count == 0)
            {
                minStartingMinutes = 0;
                maxStartingMinutes = maximumMinutes;
            }
            else if (ses.Count == 1)
            {
                minStartingMinutes = ses[0].StartingMinute;
                maxStartingMinutes = ses[0].StartingMinute + ses[0].LengthInMinutes;
            }
            else // needed for times over 24h
            {
                foreach (TradingSession session in ses)
                {
                    if (session.StartingMinute < minStartingMinutes)
                    {
                        minStartingMinutes = session.StartingMinute;
                    }
                    if (session.StartingMinute + session.LengthInMinutes > maxStartingMinutes)
                    {
                        maxStartingMinutes = session.StartingMinute + session.LengthInMinutes;
                    }
                }
            }

            // Moves a range that lies wholly past midnight back into the previous day. For
            // example, 1380 to 1800 becomes -60 to 360 relative to the date.
            if (maxStartingMinutes > maximumMinutes && maxStartingMinutes - minStartingMinutes < maximumMinutes)
            {
                minStartingMinutes -= maximumMinutes;
                maxStartingMinutes -= maximumMinutes;
            }
            min += TimeSpan.FromMinutes(minStartingMinutes);
            max += TimeSpan.FromMinutes(maxStartingMinutes);

            return new Tuple<DateTime, DateTime>(min, max);
        }

        /// <summary>
        /// Gets the alignment time for non-daily bars (intraday or longer but not daily)
        /// </summary>
        /// <param name="updateTimeUTC">The update time UTC</param>
        /// <returns>alignment time</returns>
        public virtual DateTime GetAlignmentTimeForIntraday(DateTime updateTimeUTC)
        {
            // Aligns a bar to the start of the last session that began strictly before the update
            // time. Before the first session it falls back to the trading-day start.
            DateTime date = updateTimeUTC;
            if (myIsInExchange)
            {
                date += myTimeZone.GetUtcOffset(date);
            }
            TradingDay tradingDay = ExtractTradingDay(date);
            if (tradingDay != null)
            {
                CompressedFlexSessionData sessionData = tradingDay.ExtractCompressedFlexSessionData(date);
                DateTime borderDate = DateTime.MinValue;
                foreach (Tuple<DateTime, DateTime> session in sessionData.mySessions)
                {
                    // The loop relies on the sessions being in chronological order, so that the
                    // last match is the latest session start.
                    if (date > session.Item1)
                    {
                        borderDate = session.Item1;
                    }
                }
                if (borderDate == DateTime.MinValue)
                {
                    borderDate = sessionData.myStart; // first known session date
                }
                if (myIsInExchange)
                {
                    // if comparisons were made according to the exchange time, the result is Exchange DateTime that we have to convert to the GMT_GPS (which the result has to be)
                    borderDate += -myTimeZone.GetUtcOffset(borderDate);
                }
                return borderDate; // GMT_GPS by default
            }
            date = date.Date;
            if (myIsInExchange)
            {
                // Converts midnight in exchange time back to UTC.
                date += -myTimeZone.GetUtcOffset(date);
            }

            return date;
        }

        /// <summary>
        /// Gets the alignment time for daily bars.
        /// <para>
        /// From the given GPSUTC timestamp, ectracts these values:
        /// <ul><li><li>daily trading date</li>
        /// <li>daily session end - used for checkpoint</li></ul></para>
        /// </summary>
        /// <param name="updateTimeUTC">The update time UTC</param>
        /// <returns>GMT_GPS Checkpoint</returns>
        public virtual DateTime GetAlignmentTimeForDaily(DateTime updateTimeUTC)
        {
            DateTime date = updateTimeUTC;
            if (myIsInExchange)
            {
                date += myTimeZone.GetUtcOffset(date);
            }

            TradingDay tradingDay;
            // A stored current trading day takes priority, but only if it is not after the
            // update's local date and falls on the same weekday.
            if (mySymbolInfo != null && myCurrentTradingDay != DateTime.MinValue) // defined in flex sessions dictionaries on some exchanges
            {
                DateTime compareTime = updateTimeUTC;
                // Local time here comes from the provider's fixed GMTOffset in minutes, not from
                // the time zone.
                compareTime += TimeSpan.FromMinutes(mySymbolInfo.GMTOffset);
                compareTime = compareTime.Date;
                if (myCurrentTradingDay <= compareTime)
                {
                    if (myCurrentTradingDay.DayOfWeek == compareTime.DayOfWeek)
                    {
                        return myCurrentTradingDay;
                    }  // if the date extracted from some of the updates in the response before is after the myCurrentTradingDay with wrong day of the week, continue with the next two options (necessary because myCurrentTradingDay is defined one of possible ways only
                }
            }
            tradingDay = ExtractTradingDay(date);
            if (tradingDay == null)
            {
                (DateTime nextDateTime, TradingDay td) = moveDateToNextSessionAndCalculateTradingDay(date);
                tradingDay = td;
                date = tradingDay != null ? nextDateTime : date;
            }
            if (tradingDay != null)
            {
                CompressedFlexSessionData compressedFlexSessionData = tradingDay.ExtractCompressedFlexSessionData(date);
                // Only the date part of the session end is returned. For an overnight day this is
                // the date on which the session closes.
                compressedFlexSessionData.myEnd = compressedFlexSessionData.myEnd.Date;
                return compressedFlexSessionData.myEnd;
            }

            // not presented in the flex sessions - start for searching the next session 
            date = date.Date;

            return date;

        }

        /// <summary>
        /// Moves the date to next session and calculate trading day.
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        /// <returns>(DateTime dateTime, TradingDay tradingDay).</returns>
        private (DateTime dateTime, TradingDay tradingDay) moveDateToNextSessionAndCalculateTradingDay(DateTime dateTime)
        {
            // The post-increment runs the loop body exactly 7 times, for i equal to 0 through 6,
            // checking days 0 to 6 ahead.
            for (int i = 0; (i++) < 7;)
            {
                TradingDay tradingDay = ExtractTradingDay(dateTime);
                if (tradingDay != null)
                {
                    return (dateTime, tradingDay);
                }
                dateTime = dateTime.AddDays(1);
            }
            return (DateTime.MinValue, null);
        }

        /// <summary>
        /// Extracts the trading day.
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        /// <returns>TradingDay.</returns>
        private TradingDay ExtractTradingDay(DateTime dateTime)
        {
            // Uses the DOWToInt from DayMap rather than this class's own; the results must agree.
            int weekDay = DayMap.DOWToInt(dateTime.DayOfWeek);
            int minute = dateTime.Hour * 60 + dateTime.Minute;
            foreach (TradingDay tradingDay in myTradingDays.Values)
            {
                // An overnight session can claim the minutes before midnight for the next trading
                // day, so containment is checked before the plain weekday lookup.
                if (tradingDay.IsInsideThisTradingDay(weekDay, minute))
                {
                    return tradingDay;
                }
            }
            // Falls back to the trading day keyed by the same weekday, or to null on a weekday
            // without sessions.
            return myTradingDays.ContainsKey(weekDay) ? myTradingDays[weekDay] : null;
        }

        /// <summary>
        /// Class CompressedFlexSessionData.
        /// </summary>
        private class CompressedFlexSessionData
        {
            private readonly FlexSession outerInstance;

            /// <summary>
            /// My start
            /// </summary>
            public DateTime myStart;
            /// <summary>
            /// My end
            /// </summary>
            public DateTime myEnd;
            /// <summary>
            /// My sessions
            /// </summary>
            public List<Tuple<DateTime, DateTime>> mySessions;
            /// <summary>
            /// My is forward
            /// </summary>
            public bool myIsForward;

            /// <summary>
            /// Initializes a new instance of the <see cref="CompressedFlexSessionData"/> class.
            /// </summary>
            /// <param name="outerInstance">The outer instance.</param>
            /// <param name="start">The start.</param>
            /// <param name="end">The end.</param>
            /// <param name="sessions">The sessions.</param>
            /// <param name="isForward">if set to <c>true</c> [is forward].</param>
            public CompressedFlexSessionData(FlexSession outerInstance, DateTime start, DateTime end, List<Tuple<DateTime, DateTime>> sessions, bool isForward)
            {
                this.outerInstance = outerInstance;
                this.myStart = start;
                this.myEnd = end;
                this.mySessions = sessions;
                this.myIsForward = isForward;
            }


            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("S: ").Append(myStart).Append(" - E: ").Append(myEnd).Append(" --> ");
                foreach (Tuple<DateTime, DateTime> session in mySessions)
                {
                    sb.Append(" SESS: ").Append(session.Item1).Append(" - ").Append(session.Item2).Append(",");
                }
                return sb.ToString();
            }
        }


        /// <summary>
        /// Class TradingDay.
        /// </summary>
        private class TradingDay
        {
            private readonly FlexSession outerInstance;

            /// <summary>
            /// My trading sessions
            /// </summary>
            internal readonly List<TradingSession> myTradingSessions;

            /// <summary>
            /// My trading day
            /// </summary>
            internal int myTradingDay;

            /// <summary>
            /// My starting minutes
            /// </summary>
            internal int myStartingMinutes = 0;

            /// <summary>
            /// Initializes a new instance of the <see cref="TradingDay"/> class.
            /// </summary>
            /// <param name="outerInstance">The outer instance.</param>
            /// <param name="tradingDay">The trading day.</param>
            internal TradingDay(FlexSession outerInstance, int tradingDay)
            {
                this.outerInstance = outerInstance;
                myTradingSessions = new List<TradingSession>();
                this.myTradingDay = tradingDay;
            }

            /// <summary>
            /// Appends the specified session.
            /// </summary>
            /// <param name="session">The session.</param>
            public virtual void Append(TradingSession session)
            {
                // A Tuesday-bit session (value 2) already at the head, plus an incoming Monday-bit
                // session (value 1), means the Monday session opens this Tuesday trading day, so
                // it is put first.
                if (myTradingSessions.Count > 0 && (myTradingSessions[0].SessionDayMap & 0x2) != 0 && (session.SessionDayMap & 0x1) != 0)
                {
                    myTradingSessions.Insert(0, session);
                }
                else
                {
                    myTradingSessions.Add(session);
                }
                if (session.StartingMinute + session.LengthInMinutes > 1440)
                {
                    // The last appended overnight session sets the day start.
                    myStartingMinutes = session.StartingMinute;
                }
            }

            /// <summary>
            /// Determines whether [is inside this trading day] [the specified weekday].
            /// </summary>
            /// <param name="weekday">The weekday.</param>
            /// <param name="minuteOfDay">The minute of day.</param>
            /// <returns><c>true</c> if [is inside this trading day] [the specified weekday]; otherwise, <c>false</c>.</returns>
            public virtual bool IsInsideThisTradingDay(int weekday, int minuteOfDay)
            {
                // For a day without an overnight session, minute 1440 is the end. Otherwise the
                // overnight start becomes the cutoff for the same weekday, after which a time
                // belongs to the next trading day.
                int endingMinutes = this.myStartingMinutes == 0 ? 1440 : this.myStartingMinutes;
                foreach (TradingSession tradingSession in this.myTradingSessions)
                {
                    // Only the first session that covers the weekday decides the outcome.
                    if ((tradingSession.SessionDayMap & (1 << weekday)) != 0)
                    {
                        if (tradingSession.StartingMinute + tradingSession.LengthInMinutes > 1440)
                        {
                            return tradingSession.MatchesWholeDay(weekday, minuteOfDay);
                        }
                        return weekday == myTradingDay && minuteOfDay < endingMinutes;
                    }
                }
                // For a single-session day, this falls back to accepting any minute of its own
                // weekday when MatchesWholeDay agrees.
                return this.myTradingSessions.Count == 1 && this.myTradingDay == weekday && this.myTradingSessions[0].MatchesWholeDay(weekday, minuteOfDay);
            }

            /// <summary>
            /// Extracts the compressed flex session data.
            /// </summary>
            /// <param name="dateTime">The date time.</param>
            /// <returns>CompressedFlexSessionData.</returns>
            public virtual CompressedFlexSessionData ExtractCompressedFlexSessionData(DateTime dateTime)
            {
                var result = new List<Tuple<DateTime, DateTime>>();
                DateTime start = dateTime.Date;
                DateTime end = default;
                // Uses this class's Monday-based index.
                int dow = DayMap.DOWToInt(dateTime.DayOfWeek);
                if (myStartingMinutes == 0)
                {
                    DateTime nextDayStart = start.AddDays(1);
                    end = nextDayStart.AddSeconds(-1);

                    foreach (TradingSession session in myTradingSessions)
                    {
                        DateTime sessionStart = start.AddMinutes(session.StartingMinute);
                        DateTime sessionEnd = sessionStart.AddMinutes(session.LengthInMinutes);
                        result.Add(new Tuple<DateTime, DateTime>(sessionStart, sessionEnd));
                    }
                }
                else
                {
                    if (dow == myTradingDay)
                    { // before the start of session (sessions over midnigt)
                        // On the trading day's own weekday, the day began the evening before. For
                        // example, start 1320 on Tuesday 10:00 gives Monday 22:00.
                        start -= TimeSpan.FromDays(1);
                    }
                    start += TimeSpan.FromMinutes(myStartingMinutes);
                    DateTime nextDayStart = start.AddDays(1);
                    end = nextDayStart.AddSeconds(-1);
                    DateTime nextSessionDate = start.Date;
                    foreach (TradingSession session in myTradingSessions)
                    {
                        DateTime sessionStart = nextSessionDate.AddMinutes(session.StartingMinute);
                        DateTime sessionEnd = sessionStart.AddMinutes(session.LengthInMinutes);
                        result.Add(new Tuple<DateTime, DateTime>(sessionStart, sessionEnd));
                        // Later sessions are placed on the date the previous session ended, so
                        // sessions after midnight roll onto the next date.
                        nextSessionDate = sessionEnd.Date;
                    }

                }
                return new CompressedFlexSessionData(outerInstance, start, end, result, false);
            }

            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("TD: ").Append(myTradingDay).Append(", SM: ").Append(myStartingMinutes);
                foreach (TradingSession tradingSession in myTradingSessions)
                {
                    sb.Append(", TS: ").Append(tradingSession);
                }
                return sb.ToString();
            }

            /// <summary>
            /// Applies the offset.
            /// </summary>
            /// <param name="utcExchangeOffset">The UTC exchange offset.</param>
            public virtual void ApplyOffset(int utcExchangeOffset)
            {
                // After sorting, index 0 is the earliest session, and only it may shift the
                // trading day and set myStartingMinutes.
                myTradingSessions.Sort(new ComparatorAnonymousInnerClassHelper2(this));
                for (int i = 0; i < myTradingSessions.Count; i++)
                {
                    var tradingSessionToConvert = myTradingSessions[i];
                    int startingMinute = tradingSessionToConvert.StartingMinute;
                    int lengthMinutes = tradingSessionToConvert.LengthInMinutes;
                    int sessionDaysMap = tradingSessionToConvert.SessionDayMap;

                    startingMinute += utcExchangeOffset;

                    if (startingMinute < 0)
                    {
                        // Rotates the day bits right by one, so Monday wraps to Sunday (bit 0
                        // moves to bit 6), when the shifted start falls before midnight of the
                        // previous day.
                        sessionDaysMap = (sessionDaysMap >> 1) | ((sessionDaysMap & 1) << 6);
                        startingMinute += 60 * 24;
                        if (i == 0)
                        {
                            myTradingDay--;
                            myTradingDay = myTradingDay < 0 ? 6 : myTradingDay;
                            myStartingMinutes = startingMinute;
                        }
                    }
                    else if (startingMinute > 60 * 24)
                    {
                        // Rotates the day bits left by one, with Sunday wrapping to Monday. Bit 6
                        // returns to bit 0, but bit 7 is not masked off.
                        sessionDaysMap = (sessionDaysMap << 1) | ((sessionDaysMap & 64) >> 6);
                        startingMinute -= 60 * 24;
                    }
                    myTradingSessions[i] = new TradingSession(sessionDaysMap, startingMinute, startingMinute + lengthMinutes);
                }
                // Overrides any value set in the loop with the first session's converted start.
                // This throws if there are no sessions.
                myStartingMinutes = myTradingSessions[0].StartingMinute;
            }
            private class ComparatorAnonymousInnerClassHelper2 : IComparer<TradingSession>
            {
                private readonly TradingDay outerInstance;

                public ComparatorAnonymousInnerClassHelper2(TradingDay outerInstance)
                {
                    this.outerInstance = outerInstance;
                }

                /// <summary>
                /// Same ordering as the outer comparator: by day map, then by start minute.
                /// </summary>
                public virtual int Compare(TradingSession o1, TradingSession o2)
                {
                    if (o1.SessionDayMap < o2.SessionDayMap)
                    {
                        return -1;
                    }
                    if (o1.SessionDayMap > o2.SessionDayMap)
                    {
                        return 1;
                    }
                    if (o1.StartingMinute < o2.StartingMinute)
                    {
                        return -1;
                    }
                    if (o1.StartingMinute > o2.StartingMinute)
                    {
                        return 1;
                    }
                    return 0;
                }
            }
        }

        /// <summary>
        /// My comparator anonymous inner class helper class.
        /// </summary>
        private class ComparatorAnonymousInnerClassHelper : IComparer<TradingSession>
        {
            private readonly FlexSession outerInstance;

            /// <summary>
            /// Initializes a new instance of the <see cref="ComparatorAnonymousInnerClassHelper"/> class.
            /// </summary>
            /// <param name="outerInstance">The outer instance.</param>
            public ComparatorAnonymousInnerClassHelper(FlexSession outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            /// <summary>
            /// Compares the specified o1.
            /// </summary>
            /// <param name="o1">The o1.</param>
            /// <param name="o2">The o2.</param>
            /// <returns>int.</returns>
            public virtual int Compare(TradingSession o1, TradingSession o2)
            {
                if (o1.SessionDayMap < o2.SessionDayMap)
                {
                    return -1;
                }
                if (o1.SessionDayMap > o2.SessionDayMap)
                {
                    return 1;
                }
                if (o1.StartingMinute < o2.StartingMinute)
                {
                    return -1;
                }
                if (o1.StartingMinute > o2.StartingMinute)
                {
                    return 1;
                }
                return 0;
            }
        }
        #endregion

        #region code for internal tests
        /// <summary>
        /// Tests the flexSession
        /// </summary>
        public static void TestFlexSession()
        {
        }

        #endregion

        #region FlexSession class


        /// <summary>
        /// The dummy session
        /// </summary>
        public static FlexSession DummySession = new FlexSession("-", "-",TimeZoneInfo.Utc, new TradingSession[] { new TradingSession(0, 6, 0, 1439) });
        #endregion
    }
    #endregion

    #region SessionData


    /// <summary>
    /// Class SessionsData.
    /// </summary>
    public class SessionsData
    {
        /// <summary>
        /// The suffix to sessions
        /// </summary>
        private readonly Dictionary<string, HashSet<FlexSession>> mySuffixToSessions = new Dictionary<string, HashSet<FlexSession>>();
        /// <summary>
        /// The exchange code to session
        /// </summary>
        private readonly IDictionary<string, FlexSession> myExchangeCodeToSession = new Dictionary<string, FlexSession>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionsData"/> class.
        /// </summary>
        public SessionsData()
        {
        }

        /// <summary>
        /// Gets the flex session for.
        /// </summary>
        /// <param name="exchangeCode">The exchange code.</param>
        /// <returns>FlexSession.</returns>
        public virtual FlexSession GetFlexSessionFor(string exchangeCode)
        {
            // Blank or null codes return null instead of throwing on the dictionary lookup.
            if (string.IsNullOrWhiteSpace(exchangeCode))
            {
                return null;
            }
            return this.myExchangeCodeToSession.ContainsKey(exchangeCode) ? myExchangeCodeToSession[exchangeCode] : null;
        }

        /// <summary>
        /// Gets the flex sessions for.
        /// </summary>
        /// <param name="suffix">The suffix.</param>
        /// <returns>FlexSession.</returns>
        public virtual HashSet<FlexSession> GetFlexSessionsFor(string suffix)
        {
            // Returns a copy, so callers cannot change the stored set. A null suffix throws.
            return this.mySuffixToSessions.ContainsKey(suffix) ? new HashSet<FlexSession>(mySuffixToSessions[suffix]) : new HashSet<FlexSession>();
        }

        /// <summary>
        /// Puts the with exchange code.
        /// </summary>
        /// <param name="exchangeCode">The exchange code.</param>
        /// <param name="session">The session.</param>
        public virtual void PutWithExchangeCode(string exchangeCode, FlexSession session)
        {
            // Overwrites any session already stored under the same code.
            this.myExchangeCodeToSession[exchangeCode] = session;
        }

        /// <summary>
        /// Puts the with suffix.
        /// </summary>
        /// <param name="suffix">The suffix.</param>
        /// <param name="session">The session.</param>
        public virtual void PutWithSuffix(string suffix, FlexSession session)
        {
            // One suffix can map to many sessions. HashSet uses reference equality unless
            // FlexSession overrides it.
            var sessions = this.mySuffixToSessions.ContainsKey(suffix) ? mySuffixToSessions[suffix] : null;
            if(sessions == null)
            {
                sessions = new HashSet<FlexSession>();
                mySuffixToSessions[suffix] = sessions;
            }
            sessions.Add(session);
        }
    }
    #endregion

    #region WeatherFlexSessions

    /// <summary>
    /// Class WeatherFlexSession.
    /// </summary>
    public class WeatherFlexSession : FlexSession
    {
        private readonly int myExchangeGMTOffset;

        /// <summary>
        /// The next identifier
        /// </summary>
        private static int ourNextId = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="WeatherFlexSession"/> class.
        /// </summary>
        /// <param name="exchCode">The exchange code.</param>
        /// <param name="suffix">The suffix.</param>
        /// <param name="exchangeGMTOffset">The exchange GMT offset.</param>
        /// <param name="sessions">The sessions.</param>
        public WeatherFlexSession(string exchCode, string suffix, int exchangeGMTOffset, TradingSession[] sessions) : base(exchCode, suffix, null, sessions)
        {
            // Each instance gets a fixed-offset zone with no daylight saving, and a unique id from
            // a static counter.
            const string baseTimeZoneIdentifier = "CustomWTZ_";
            // The static counter is incremented without synchronization.
            String customTimeZoneIdentifier = baseTimeZoneIdentifier + ourNextId++;
            // Replaces the null zone passed to the base constructor, but only after the base
            // constructor has finished.
            this.myTimeZone = TimeZoneInfo.CreateCustomTimeZone(customTimeZoneIdentifier, TimeSpan.FromMinutes(exchangeGMTOffset), customTimeZoneIdentifier, customTimeZoneIdentifier);
            this.myExchangeGMTOffset = exchangeGMTOffset;
        }

        #endregion
    }
}
