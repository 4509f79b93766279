using System;
using CommonUtility;
using DalleZo.Utility;
using static CommonUtility.Param;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    public class TimeSeriesDataInfo
    {
        public DateTime FirstBarTime;
        public DateTime LastBarTime;
        public bool IsExhausted;
        public int BarCount;

        public TimeSeriesDataInfo()
        {
            FirstBarTime = DateTime.MinValue;
            LastBarTime = DateTime.MinValue;
            IsExhausted = false;
            BarCount = 0;
        }

        public TimeSeriesDataInfo(DateTime firstBarTime, DateTime lastBarTime, bool isExhausted, int barCount = 0)
        {
            FirstBarTime = firstBarTime;
            LastBarTime = lastBarTime;
            IsExhausted = isExhausted;
            BarCount = barCount;
        }
    }

    public struct SessionTimes
    {
        public readonly int OpenHour;
        public readonly int OpenMinute;
        public readonly int CloseHour;
        public readonly int CloseMinute;

        public SessionTimes(int openHour, int openMinute, int closeHour, int closeMinute)
        {
            OpenHour = openHour;
            OpenMinute = openMinute;
            CloseHour = closeHour;
            CloseMinute = closeMinute;
        }
    }

    public class TimeAndSalesFilter
    {
        public TimeAndSalesFilter()
        {
        }

        public string PriceFilter { get; set; }

        public string SizeFilter { get; set; }

        public string ValueFilter { get; set; }

        public string BrokerIDFilter { get; set; }

        public string ConditionsFilter { get; set; }

        public string ConditionsLogic { get; set; }

        public ETimeAndSalesTickTypeFilter TickTypeFilter { get; set; }

        public string Key
        {
            get { return "P:" + PriceFilter + ":S:" + SizeFilter + ":V:" + ValueFilter + ":B:" + BrokerIDFilter + ":T:" + TickTypeFilter.ToString() + ":CF:" + ConditionsFilter + ":CL:" + ConditionsLogic; }
        }
    }

    /// <summary>
    /// Class representing iteration version.
    /// It is used as a means of checking the validity of an iterator.
    /// </summary>
    [Serializable]
    public class IteratorVersion
    {
        /// <summary>
        /// Increments the iterator version when DWM changes.
        /// </summary>
        public void IncrementVersion()
        {
            ++myVersion;
        }

        /// <summary>
        /// Returns the iterator version.
        /// </summary>
        public int GetIteratorVersion()
        {
            return myVersion;
        }

        public int Version { get { return myVersion; } }

        private int myVersion = 0;
    }

    /// <summary>
    /// Converts a UTC time to the canonical session it belongs to.
    /// </summary>
    public sealed class TimeToSession
    {
        /// <summary>
        /// Given the utc time, returns the canonical session to which the time belongs.
        /// </summary>
        /// <returns></returns>
        public static int GetSessionToWhichTimeBelongs(DateTime utcTime, TimeSpan timeZoneOffset, CanonicalSession[] sessions)
        {
            Param.NotNull(sessions);
            // These minutes come from the given time as it is. timeZoneOffset is not used, and
            // seconds are dropped.
            int timeInMinutes = (int)utcTime.DayOfWeek * TradingSession.MinutesInADay + utcTime.Hour * 60 + utcTime.Minute;
            int timeInMinutesAfterSundayMidnight = timeInMinutes;

            int i;
            // This relies on the sessions being sorted by start, as BreakDown returns them. It
            // finds the last session that starts at or before the time.
            for (i = sessions.Length - 1; 0 <= i; --i)
            {
                if (sessions[i].StartingMinuteOfWeek <= timeInMinutesAfterSundayMidnight)
                    break;
            }
            if (i == -1)
                return sessions.Length - 1; // time belongs to last session if it falls before the first session of the week

            return i;
        }
    }

    public sealed class TickTimeToDate
    {
        public static Date GetDateToWhichTickBelongs(DateTime utcTickTime, TimeSpan timeZoneOffset, CanonicalSession[] sessions, TimeSpan gracePeriod)
        {
            const int MinutesInAWeek = 10080;

            // check if the tick occured in the associated session. It is not the case if the tick falls between two sessions, taking in account a potential grace period.
            int localTimeInMinutes = (int)utcTickTime.DayOfWeek * TradingSession.MinutesInADay + utcTickTime.Hour * 60 + utcTickTime.Minute;
            int tickTimeInMinutesAfterSundayMidnight = localTimeInMinutes;

            int nextSessionIndex;
            for (nextSessionIndex = sessions.Length - 1; 0 <= nextSessionIndex; --nextSessionIndex)
            {
                if (sessions[nextSessionIndex].StartingMinuteOfWeek <= tickTimeInMinutesAfterSundayMidnight)
                    break;
            }
            if (nextSessionIndex == -1)
            {
                // time belongs to last session if it falls before the first session of the week
                nextSessionIndex = sessions.Length - 1;
                // The tick is moved into the previous week so that its offset from the last
                // session's start stays positive.
                tickTimeInMinutesAfterSundayMidnight += MinutesInAWeek;
                localTimeInMinutes += MinutesInAWeek;
            }

            int offsetFromSessionStart = tickTimeInMinutesAfterSundayMidnight - sessions[nextSessionIndex].StartingMinuteOfWeek;
            // A tick after the session end plus the grace period falls in a gap and has no date.
            if (offsetFromSessionStart >= sessions[nextSessionIndex].Length + (int)gracePeriod.TotalMinutes)
                return Value.UndefinedDate;
            else
            {
                // As it belongs to the session, the tick date is the session start excluding the gracePeriod

                tickTimeInMinutesAfterSundayMidnight -= offsetFromSessionStart;

                // Goes forward while the next canonical session has a higher source number. The
                // tick's date is then taken from the end of the last session in that run.
                while (sessions[((nextSessionIndex + 1) % sessions.Length)].SessionNumber > sessions[nextSessionIndex].SessionNumber)
                {
                    if (nextSessionIndex != sessions.Length - 1)
                    {
                        tickTimeInMinutesAfterSundayMidnight += (sessions[nextSessionIndex + 1].StartingMinuteOfWeek - sessions[nextSessionIndex].StartingMinuteOfWeek);
                        ++nextSessionIndex;
                    }
                    else
                    {
                        tickTimeInMinutesAfterSundayMidnight += sessions[0].StartingMinuteOfWeek + MinutesInAWeek - sessions[nextSessionIndex].StartingMinuteOfWeek;
                        nextSessionIndex = 0;
                    }
                }
                // The last minute of the session, not its end, is used, so a session ending at
                // midnight still dates to the day it ends on.
                tickTimeInMinutesAfterSundayMidnight += sessions[nextSessionIndex].Length - 1;
                // Goes from the tick's own time by the number of minutes to that session point,
                // then adds the zone offset to get the local date.
                DateTime sessionTimelocal = utcTickTime + timeZoneOffset + new TimeSpan((tickTimeInMinutesAfterSundayMidnight - localTimeInMinutes) * TimeSpan.TicksPerMinute);
                Time.TruncateToDayPrecision(ref sessionTimelocal);

                return Date.From(sessionTimelocal);
            }
        }
    }
}
