using System;

namespace com.dallezo.jmaf.charts.util
{
    /// <summary>
    /// One trading session on the week's minute scale: 0 is Sunday 0:00 and a week has
    /// MinutesPerWeek (7*24*60 = 10,080) minutes. LogicalLength is the session's own length, kept
    /// when Length is trimmed (e.g. by one minute so sessions do not touch) or stretched.
    /// </summary>
    [Serializable]
    public class CanonicalSession
    {
        public const int MinutesPerWeek = 7 * TradingSession.minutesInADay;
        public const int END_OF_WEEK = MinutesPerWeek;

        private readonly int myStartingMinuteOfWeek;
        private readonly int myLength;
        private readonly int mySessionNumber;
        private int myLogicalLength;

        public CanonicalSession(int startingMinuteOfWeek, int length, int sessionNumber)
            : this(startingMinuteOfWeek, length, sessionNumber, length)
        {
        }

        public CanonicalSession(int startingMinuteOfWeek, int length, int sessionNumber, int logicalLength)
        {
            myStartingMinuteOfWeek = startingMinuteOfWeek;
            myLength = length;
            mySessionNumber = sessionNumber;
            myLogicalLength = logicalLength;
        }

        public int StartingMinuteOfWeek => myStartingMinuteOfWeek;

        public int Length => myLength;

        /// <summary>After BreakDown, the index of the TradingSession this session came from.</summary>
        public int SessionNumber => mySessionNumber;

        public int LogicalLength => myLogicalLength;

        /// <summary>Stretches the logical length, e.g. when an earlier session is moved into this one.</summary>
        public void AddLogicalLength(int minutes)
        {
            myLogicalLength += minutes;
        }

        /// <summary>Whether this session starts earlier in the week than the other.</summary>
        public bool LessThan(CanonicalSession other)
        {
            return myStartingMinuteOfWeek < other.myStartingMinuteOfWeek;
        }

        /// <summary>
        /// One canonical session for each day set in each trading session's day map (bit i is day i,
        /// 0 = Sunday), sorted by start; equal starts keep the order of the trading sessions.
        /// </summary>
        public static CanonicalSession[] BreakDown(TradingSession[] sessions)
        {
            int total = 0;
            foreach (TradingSession session in sessions)
                total += session.NumberOfTradingDays;

            CanonicalSession[] result = new CanonicalSession[total];
            int count = 0;
            for (int i = 0; i < sessions.Length; i++)
            {
                TradingSession session = sessions[i];
                for (int day = 0; day < 7; day++)
                {
                    if (((session.SessionDayMap >> day) & 1) == 0)
                        continue;
                    CanonicalSession canonical = new CanonicalSession(day * TradingSession.minutesInADay + session.StartingMinute, session.LengthInMinutes, i);
                    int at = count;
                    while (at > 0 && result[at - 1].StartingMinuteOfWeek > canonical.StartingMinuteOfWeek)
                    {
                        result[at] = result[at - 1];
                        at--;
                    }
                    result[at] = canonical;
                    count++;
                }
            }
            return result;
        }

        public override string ToString()
        {
            return "CanonicalSession (Starts at = " + myStartingMinuteOfWeek + ", Length = " + myLength + ", SessionNumber = " + mySessionNumber + ", LogicalLength = " + myLogicalLength + ")";
        }
    }
}
