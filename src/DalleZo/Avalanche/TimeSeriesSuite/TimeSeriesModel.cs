/*
 * Models weekly trading hours. DayMap packs days into a 7-bit mask with bit n for (int)DayOfWeek
 * n, so Sunday is bit 0. A TradingSession holds a start minute within the day, a length that may
 * run past midnight, and a day map of the days it starts on. CanonicalSession.BreakDown expands an
 * array of TradingSessions into one CanonicalSession per start day, each placed on a
 * minute-of-week scale and shifted by the UTC offset. The result is sorted by start and checked
 * for overlap, and each entry keeps the index of its source as its session number. TimeToSession
 * and TickTimeToDate scan that sorted array from its end.
 */
using CommonUtility;
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    #region DayMap baser class

    /// <summary>
    /// DayMap class.
    /// A DayMap is a 7 bit word, one bit per day of the week. This class provides convenient conversion routines.
    /// </summary>
    public abstract class DayMap
    {
        /// <summary>
        /// For example, Wednesday (3) gives 1 &lt;&lt; 3 = 8.
        /// </summary>
        public static int GetDayAsBits(DayOfWeek dayParam)
        {
            int day = (int)dayParam;
            Param.check(0 <= day && day < 7);
            return (1 << (day % 7));
        }

        /// <summary>
        /// An inclusive range that wraps across the week end. For example, Friday (5) to Monday (1)
        /// raises the end to 8, and the loop over 5..8 sets bits 5, 6, 0 and 1 for a map of 99.
        /// Equal start and end days give a single bit.
        /// </summary>
        public static int GetDaysAsBits(DayOfWeek startDayParam, DayOfWeek endDayParam)
        {
            int startDay = (int)startDayParam;
            int endDay = (int)endDayParam;
            Param.check(0 <= startDay && startDay < 7);
            Param.check(0 <= endDay && endDay < 7);

            int daymap = 0;
            endDay = startDay <= endDay ? endDay : endDay + 7;
            for (int day = startDay; day <= endDay; day++)
            {
                daymap |= 1 << (day % 7);
            }
            return daymap;
        }

        public static bool IsWeekdayInMap(DayOfWeek weekDay, int dayMap)
        {
            int day = (int)weekDay;
            Param.check(0 <= day && day < 7);
            // Only the seven day bits may be set, so the value must be 0..127.
            Param.check(0 <= dayMap && dayMap < 128);
            return ((1 << day) & dayMap) != 0;
        }

        public static bool IsDayInMap(DateTime d, int dayMap)
        {
            return IsWeekdayInMap(d.DayOfWeek, dayMap);
        }
    }

    #endregion DayMap class

    #region TradingSession class

    [Serializable]
    public struct TradingSession
    {
        public static readonly int MinutesInADay = 24 * 60;

        /// <summary>
        /// Every day from the start day to the end day counts as a start day. Start 1020 (17:00)
        /// with end 960 (16:00) wraps to (960-1020)+1440 = 1380 minutes. Equal start and end give a
        /// full 1440-minute session.
        /// </summary>
        public TradingSession(DayOfWeek sessionStartDay, DayOfWeek sessionEndDay, int startingMinute, int endingMinute)
        {
            Param.check(0 <= startingMinute && startingMinute <= MinutesInADay);
            Param.check(0 <= endingMinute && endingMinute <= MinutesInADay);
            mySessionDayMap = DayMap.GetDaysAsBits(sessionStartDay, sessionEndDay);
            myStartingMinute = startingMinute;
            mySessionLength = startingMinute < endingMinute ? endingMinute - startingMinute : (endingMinute - startingMinute) + MinutesInADay;
        }

        /// <summary>
        /// Setting 'SessionDayMap' manually is an advanced operation. The SessionDayMap
        /// marks the session starting day, rather than all the days into which the session extends.
        /// </summary>
        /// <param name="sessionDayMap"></param>
        /// <param name="startingMinute"></param>
        /// <param name="endingMinute"></param>
        public TradingSession(int sessionDayMap, int startingMinute, int endingMinute)
        {
            Param.check(0 <= sessionDayMap && sessionDayMap <= 127);
            Param.check(0 <= startingMinute && startingMinute < MinutesInADay);
            Param.check(0 <= endingMinute && endingMinute <= MinutesInADay);
            // The map is stored as given, unlike the other constructor, which expands a day range.
            mySessionDayMap = sessionDayMap;
            myStartingMinute = startingMinute;

            //NOTE: We don't check endingMinute < MinutesInADay, because the session may end a full minute beyond max, ie: "24:00"
            mySessionLength = startingMinute < endingMinute ? endingMinute - startingMinute : (endingMinute - startingMinute) + MinutesInADay;
        }

        /// <summary>
        /// See comment on TradingSession.TradingSession() ctor for an explanation as to what this map means.
        /// </summary>
        public int SessionDayMap
        {
            get { return mySessionDayMap; }
        }

        public int StartingMinute
        {
            get { return myStartingMinute; }
        }

        public int LengthInMinutes
        {
            get { return mySessionLength; }
        }

        /// <summary>
        /// Determines whether this session overlaps in time with supplied session.
        /// </summary>
        public bool Overlaps(TradingSession session)
        {
            // Tests overlap in three alignments. The first compares both sessions on the same day,
            // given a shared start day. The second treats this session as having started a day
            // earlier, matching its map shifted to the next day. The third does the same for the
            // other session. For example, Mon 22:00 for 180 minutes against Tue 00:00 for 60 fails
            // the first test, but in the second its range -120..60 meets 0..60 and the Tue bit
            // matches.
            int secondsStart = session.StartingMinute;
            int secondsLength = session.LengthInMinutes;
            int daymap = session.SessionDayMap;

            int thisDaymap = mySessionDayMap;
            if (!RangesOverlap(myStartingMinute, mySessionLength, secondsStart, secondsLength) || ((thisDaymap & daymap) == 0))
            {
                if (!RangesOverlap(myStartingMinute - MinutesInADay, mySessionLength, secondsStart, secondsLength) || ((thisDaymap << 1) & daymap) == 0)
                {
                    return RangesOverlap(myStartingMinute, mySessionLength, secondsStart - MinutesInADay, secondsLength) && (thisDaymap & (daymap << 1)) != 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Counts the set bits. BreakDown makes this many canonical sessions from the session.
        /// </summary>
        public int NumberOfTradingDays
        {
            get
            {
                int count = 0;
                for (int i = 0; i < 7; ++i)
                {
                    if ((mySessionDayMap & (1 << i)) != 0)
                        ++count;
                }
                return count;
            }
        }

        /// <summary>
        /// Rotates the map one day forward with wrap-around, so Saturday (0x40) becomes Sunday
        /// (0x01).
        /// </summary>
        private static int ShiftDaymapLeft(int daymap)
        {
            return (daymap << 1) | ((daymap & 0x40) >> 6);
        }

        /// <summary>
        /// Note that the matching into this can be done only
        /// thanks to CanonicalSession - see also
        /// CanonicalSession.BreakDown.
        /// </summary>
        /// <param name="dayOfWeek"></param>
        /// <param name="minuteOfDay"></param>
        /// <returns></returns>
        public bool Matches(int dayOfWeek, int minuteOfDay)
        {
            // The first clause tests a minute inside the session on a start day. The second tests
            // the tail past midnight, on the day after a start day. For a Fri session from 1020
            // lasting 1380, Sat at 600 fails the first clause, but 1440+600 = 2040 lies in
            // 1020..2400 and the rotated map has Saturday set.
            int endOfSessionMinute = myStartingMinute + mySessionLength;
            return (myStartingMinute <= minuteOfDay && minuteOfDay < endOfSessionMinute && (mySessionDayMap & (1 << dayOfWeek)) != 0) ||
                   (myStartingMinute <= MinutesInADay + minuteOfDay && MinutesInADay + minuteOfDay < endOfSessionMinute && (ShiftDaymapLeft(mySessionDayMap) & (1 << dayOfWeek)) != 0);
        }

        public bool MatchesExtended(int dayOfWeek, int minuteOfDay)
        {
            // The start test is the same as in Matches; only the end bound grows by 60 minutes.
            const int ExtensionForSecondsOnBothSides = 60;
            int endOfSessionMinute = myStartingMinute + mySessionLength + ExtensionForSecondsOnBothSides;
            bool IsInExtendedInterval = (myStartingMinute <= minuteOfDay && minuteOfDay < endOfSessionMinute && (mySessionDayMap & (1 << dayOfWeek)) != 0) ||
                   (myStartingMinute <= MinutesInADay + minuteOfDay && MinutesInADay + minuteOfDay < endOfSessionMinute && (ShiftDaymapLeft(mySessionDayMap) & (1 << dayOfWeek)) != 0);
            return IsInExtendedInterval;
        }

        public override string ToString()
        {
            string daystr = "";
            if ((mySessionDayMap & (1 << 0)) != 0)
            {
                daystr += "Sun ";
            }

            if ((mySessionDayMap & (1 << 1)) != 0)
            {
                daystr += "Mon ";
            }

            if ((mySessionDayMap & (1 << 2)) != 0)
            {
                daystr += "Tue ";
            }

            if ((mySessionDayMap & (1 << 3)) != 0)
            {
                daystr += "Wed ";
            }

            if ((mySessionDayMap & (1 << 4)) != 0)
            {
                daystr += "Thu ";
            }

            if ((mySessionDayMap & (1 << 5)) != 0)
            {
                daystr += "Fri ";
            }

            if ((mySessionDayMap & (1 << 6)) != 0)
            {
                daystr += "Sat ";
            }

            // Times are printed without zero padding. Start 570 with length 390 reads "9:30-16:0".
            // An end of exactly 1440 prints as "24:0", because only values above 1440 are wrapped.
            int startingHour = myStartingMinute / 60;
            int startingMinute = myStartingMinute % 60;
            int endingMinute = this.myStartingMinute + this.mySessionLength;
            if (endingMinute > MinutesInADay)
            {
                endingMinute = endingMinute - MinutesInADay;
            }
            int endingHour = endingMinute / 60;
            int endingMinuteOfHour = endingMinute % 60;

            daystr += startingHour.ToString() + ":" + startingMinute.ToString() + "-" + endingHour.ToString() + ":" + endingMinuteOfHour.ToString();
            return daystr;
        }

        /// <summary>
        /// Compares all three stored values. This overload does not override object.Equals.
        /// </summary>
        public bool Equals(TradingSession other)
        {
            return mySessionDayMap == other.mySessionDayMap && myStartingMinute == other.myStartingMinute && mySessionLength == other.mySessionLength;
        }

        /// <summary>
        /// Ranges are half-open, so touching ranges such as (0,60) and (60,30) do not overlap.
        /// </summary>
        private bool RangesOverlap(int start1, int length1, int start2, int length2)
        {
            return ((start2 < (start1 + length1)) && (start1 < (start2 + length2)));
        }

        private int mySessionDayMap;
        private int myStartingMinute; //minutes after midnight
        private int mySessionLength; //length in minutes
    }

    #endregion TradingSession struct

    #region CanonicalSession struct

    [Serializable]
    public struct CanonicalSession : IComparable
    {
        private static string[] ourWeekdays = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };

        /// <summary>
        /// Monday through Sunday sets all seven bits, and start 0 with end 0 gives a 1440-minute
        /// length. The result is seven back-to-back full days, which pass the overlap check because
        /// a session ending exactly where the next starts is allowed.
        /// </summary>
        public static CanonicalSession[] DEFAULT_TRADING_SESSIONS = BreakDown(new TradingSession[] { new TradingSession(DayOfWeek.Monday, DayOfWeek.Sunday, 0, 0) }, TimeSpan.Zero);

        public CanonicalSession(int statingMinuteOfWeek, int length, int sessionNumber)
        {
            myStartingMinuteOfWeek = statingMinuteOfWeek;
            mySessionLength = length;
            mySessionNumber = sessionNumber;
        }

        /// <summary>
        /// Start of the session on the time scale 0.. 7*24*60 = 10,080 minutes, 0=Sunday 0:00.
        /// </summary>
        public int StartingMinuteOfWeek
        {
            get { return myStartingMinuteOfWeek; }
        }

        /// <summary>
        /// Length in minutes of the trading session.
        /// </summary>
        public int Length
        {
            get { return mySessionLength; }
        }

        /// <summary>
        /// Session number. After a BreakDown() operation, session number of a particular
        /// canonical session is the index of the source TradingSession.
        /// </summary>
        public int SessionNumber
        {
            get { return mySessionNumber; }
        }

        public override string ToString()
        {
            // Week minutes divided by 1440 give the DayOfWeek index into ourWeekdays. The end day
            // takes the result modulo 7, so a session ending past the week shows as Sun.
            string startDay = ourWeekdays[(myStartingMinuteOfWeek / 24 / 60) % 7];
            string startTime = ((myStartingMinuteOfWeek % (24 * 60)) / 60).ToString() + ":" + ((myStartingMinuteOfWeek % 60)).ToString();

            string endDay = ourWeekdays[((myStartingMinuteOfWeek + mySessionLength) / 24 / 60) % 7];
            string endTime = (((myStartingMinuteOfWeek + mySessionLength) % (24 * 60)) / 60).ToString() + ":" + (((myStartingMinuteOfWeek + mySessionLength) % 60)).ToString();

            return "CanonicalSession (Day = " + startDay + ", Time = " + (startTime.ToString() +
                                ", (Starts at) = " + myStartingMinuteOfWeek.ToString() +
                                ", Length = " + mySessionLength.ToString() +
                                ", SessionNumber = " + mySessionNumber.ToString() +
                                ", EDay = " + endDay + ", ETime = " + endTime + ")");
        }

        #region IComparable Members

        /// <summary>
        /// Orders by start minute, then by length, then by session number. The unboxing cast throws
        /// when obj is null or not a CanonicalSession.
        /// </summary>
        public int CompareTo(object obj)
        {
            CanonicalSession session = (CanonicalSession)obj;

            bool lessThanOrEqualTo =
                (this.myStartingMinuteOfWeek < session.myStartingMinuteOfWeek)
                || ((this.myStartingMinuteOfWeek == session.myStartingMinuteOfWeek)
                    && ((this.mySessionLength < session.mySessionLength)
                        || ((this.mySessionLength == session.mySessionLength) && (this.mySessionNumber < session.mySessionNumber))));

            return lessThanOrEqualTo ? -1 : (this.myStartingMinuteOfWeek == session.myStartingMinuteOfWeek && this.mySessionLength == session.mySessionLength && this.mySessionNumber == session.mySessionNumber) ? 0 : 1;
        }

        #endregion IComparable Members

        /// <summary>
        /// Each set day bit of each source session becomes one entry, starting at weekday*1440 plus
        /// its start minute, and tagged with the source index. Returns an empty array when no day
        /// bits are set.
        /// </summary>
        public static CanonicalSession[] BreakDown(TradingSession[] sessions, TimeSpan offsetFromUtc)
        {
            const int MinutesInAWeek = 10080;

            int totalTradingDays = 0;
            for (int i = 0; i < sessions.Length; ++i)
            {
                totalTradingDays += sessions[i].NumberOfTradingDays;
            }

            CanonicalSession[] canonicalSessions = new CanonicalSession[totalTradingDays];
            int canonicalCount = 0;
            TradingSession tmpSess;
            for (int i = 0; i < sessions.Length; ++i)
            {
                tmpSess = sessions[i];
                int sessionDayMap = tmpSess.SessionDayMap;
                int startingSeconds = tmpSess.StartingMinute;
                int sessionLength = tmpSess.LengthInMinutes;
                for (int weekday = 0; weekday < 7; weekday++)
                {
                    if ((sessionDayMap & (1 << weekday)) != 0)
                    {
                        CanonicalSession tmpCanonicalSession = new CanonicalSession(((weekday * TradingSession.MinutesInADay) + startingSeconds), sessionLength, i);
                        // Subtracting the offset converts local minutes to UTC, and the result is
                        // wrapped into 0..10079. For example, Mon 09:30 (2010) with a +2h offset
                        // becomes 1890, and Sun 00:30 (30) with +1h becomes -30, wrapped to 10050.
                        tmpCanonicalSession.myStartingMinuteOfWeek -= (int)offsetFromUtc.TotalMinutes;
                        if (tmpCanonicalSession.myStartingMinuteOfWeek < 0)
                            tmpCanonicalSession.myStartingMinuteOfWeek += MinutesInAWeek;
                        else if (tmpCanonicalSession.myStartingMinuteOfWeek >= MinutesInAWeek)
                            tmpCanonicalSession.myStartingMinuteOfWeek -= MinutesInAWeek;
                        // Insertion sort on start minute alone. The new entry goes ahead of any
                        // already present with an equal start, since the scan stops at the first
                        // start that is not smaller.
                        int idx = 0;
                        while (idx < canonicalCount && canonicalSessions[idx].StartingMinuteOfWeek < tmpCanonicalSession.StartingMinuteOfWeek)
                            ++idx;
                        for (int sIdx = canonicalCount; sIdx > idx; --sIdx)
                            canonicalSessions[sIdx] = canonicalSessions[sIdx - 1];

                        canonicalSessions[idx] = tmpCanonicalSession;
                        ++canonicalCount;
                    }
                }
            }
            // Compares neighbours in sorted order. Touching sessions pass, and any session that
            // runs into the next start throws ArgumentException.
            if (canonicalSessions.Length >= 2) // validate that we have no overlap 
            {
                CanonicalSession prev = canonicalSessions[0];
                for (int i = 1; i < canonicalSessions.Length; i++)
                {
                    if (prev.StartingMinuteOfWeek + prev.Length > canonicalSessions[i].StartingMinuteOfWeek)
                        throw new ArgumentException("Trading sessions overlap", "sessions");

                    prev = canonicalSessions[i];
                }
            }
            return canonicalSessions;
        }

        /// <summary>
        /// After BreakDown this lies in 0..10079; the public constructor stores its value
        /// unchecked.
        /// </summary>
        private int myStartingMinuteOfWeek; //7*24*60 = 10,080 minutes per week
        private int mySessionLength;
        private int mySessionNumber;
    }

    #endregion CanonicalSession clas
}
