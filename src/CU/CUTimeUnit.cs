/*
 * Defines ten time units, from Tick to Year, as a one-byte id and provides alignment, addition and
 * span conversion for them. Tick through Week have fixed tick lengths, so those operations use
 * plain tick arithmetic. Month, Quarter and Year use the calendar fields of DateTime for alignment
 * and addition. Their span conversions use average lengths instead. The instance members forward
 * to the static ones with ID, and the name tables and codecs are indexed in enum order.
 */
using System;

namespace CU
{
    public struct CUTimeUnit
    {
        /// <summary>
        /// The numeric order is relied on by range comparisons such as IsIntraday and IsValid and
        /// by the name arrays indexed with (int)ID.
        /// </summary>
        public enum EID : byte
        {
            Tick = 0,
            Millisecond = 1,
            Second = 2,
            Minute = 3,
            Hour = 4,
            Day = 5,
            Week = 6,
            Month = 7,
            Quarter = 8,
            Year = 9
        }

        /// <summary>
        /// This does not need explicit cast. Explicit cast also works.
        /// </summary>
        public static implicit operator CUTimeUnit(CUTimeUnit.EID id)
        {
            return new CUTimeUnit(id);
        }
        #region All time units
        /// <summary>
        /// Listed in enum order, so position equals the numeric id; the codecs pair this array with
        /// the name arrays.
        /// </summary>
        public static readonly CUTimeUnit[] ALL = new CUTimeUnit[] { Tick, Millisecond, Second, Minute, Hour, Day, Week, Month, Quarter, Year };

        public static CUTimeUnit Tick { get { return (CUTimeUnit)EID.Tick; } }
        public static CUTimeUnit Millisecond { get { return (CUTimeUnit)EID.Millisecond; } }
        public static CUTimeUnit Second { get { return (CUTimeUnit)EID.Second; } }
        public static CUTimeUnit Minute { get { return (CUTimeUnit)EID.Minute; } }
        public static CUTimeUnit Hour { get { return (CUTimeUnit)EID.Hour; } }
        public static CUTimeUnit Day { get { return (CUTimeUnit)EID.Day; } }
        public static CUTimeUnit Week { get { return (CUTimeUnit)EID.Week; } }
        public static CUTimeUnit Month { get { return (CUTimeUnit)EID.Month; } }
        public static CUTimeUnit Quarter { get { return (CUTimeUnit)EID.Quarter; } }
        public static CUTimeUnit Year { get { return (CUTimeUnit)EID.Year; } }

        public readonly EID ID;
        public CUTimeUnit(EID unit) { ID = unit; }
        /// <summary>
        /// Any byte can be cast to EID, so ids above Year are possible and are rejected here.
        /// </summary>
        public bool IsValid { get { return EID.Tick <= ID && ID <= EID.Year; } }
        public bool IsTick { get { return ID == EID.Tick; } }
        public bool IsMillisecond { get { return ID == EID.Millisecond; } }
        public bool IsSecond { get { return ID == EID.Second; } }
        public bool IsMinute { get { return ID == EID.Minute; } }
        public bool IsHour { get { return ID == EID.Hour; } }
        public bool IsDay { get { return ID == EID.Day; } }
        public bool IsWeek { get { return ID == EID.Week; } }
        public bool IsMonth { get { return ID == EID.Month; } }
        public bool IsQuarter { get { return ID == EID.Quarter; } }
        public bool IsYear { get { return ID == EID.Year; } }
        public bool IsIntraday { get { return ID < EID.Day; } }
        public bool IsDailyOrGreater { get { return ID >= EID.Day; } }
        public bool IsMonthlyOrGreater { get { return ID >= EID.Month; } }
        /// <summary>
        /// Indexing by id throws for an invalid unit, since the arrays hold exactly ten entries.
        /// </summary>
        public string Name { get { return AllNames[(int)ID]; } }
        public string ShortName { get { return AllShortNames[(int)ID]; } }
        public long UnitTicks { get { return GetUnitTicks(ID); } }

        // Average calendar ticks:
        // No specific day: 1 year == 365.25 days; 1 month == 30.4375 days.
        const double avgDaysPerYear = 365.25;
        /// <summary>
        /// 365.25 / 12 = 30.4375 days. In ticks, a year is 315,576,000,000,000 and a month is
        /// 26,298,000,000,000.
        /// </summary>
        const double avgDaysPerMonth = avgDaysPerYear / 12;
        const long avgTicksPerYear = (long)(avgDaysPerYear * TimeSpan.TicksPerDay);
        const long avgTicksPerMonth = (long)(avgDaysPerMonth * TimeSpan.TicksPerDay);

        public bool IsAligned(DateTime t) { return IsAligned(t, ID); }
        public bool IsAligned(TimeSpan ts) { return IsAligned(ts, ID); }
        public DateTime AlignUp(DateTime t) { return AlignUp(t, ID); }
        public DateTime AlignDown(DateTime t) { return AlignDown(t, ID); }
        public DateTime Add(DateTime t, long count) { return Add(t, ID, count); }
        public TimeSpan GetTimeSpan(long count) { return GetTimeSpan(ID, count); }
        public long GetCount(TimeSpan ts, bool roundUp = false) { return GetCount(ts, ID, roundUp); }
        /// <summary>
        /// AlignDown rebuilds the DateTime from ticks or calendar fields, so for every unit except
        /// Tick the result has Kind Unspecified, not Utc or Local.
        /// </summary>
        public DateTime UtcNowBegin { get { return AlignDown(DateTime.UtcNow); } }
        public DateTime UtcNowEnd { get { return Add(UtcNowBegin, 1); } }
        public DateTime LocalNowBegin { get { return AlignDown(DateTime.Now); } }
        public DateTime LocalNowEnd { get { return Add(LocalNowBegin,1); } }
        #endregion

        #region Conversion methods
        /// <summary>
        /// The source count goes through average tick lengths. Example: converting 1 Month to Days
        /// gives 26,298,000,000,000 / 864,000,000,000 = 30.4375, truncated to 30, or 31 with
        /// roundUp.
        /// </summary>
        public long ConvertFrom(CUTimeUnit srcUnit, long srcCount, bool roundUp = false)
        {
            TimeSpan srcTimeSpan = srcUnit.GetTimeSpan(srcCount);
            return GetCount(srcTimeSpan, roundUp);
        }
        #endregion


        #region Static methods

        /// <summary>
        /// Month, Quarter and Year return averages, not the length of any particular calendar
        /// period.
        /// </summary>
        public static long GetUnitTicks(EID timeUnit)
        {
            switch (timeUnit)
            {
                case EID.Tick: return TimeSpan.TicksPerMillisecond / TimeSpan.TicksPerMillisecond;
                case EID.Millisecond: return TimeSpan.TicksPerMillisecond;
                case EID.Second: return TimeSpan.TicksPerSecond;
                case EID.Minute: return TimeSpan.TicksPerMinute;
                case EID.Hour: return TimeSpan.TicksPerHour;
                case EID.Day: return TimeSpan.TicksPerDay;
                case EID.Week: return TimeSpan.TicksPerDay * 7;
                case EID.Month: return avgTicksPerMonth;
                case EID.Quarter: return avgTicksPerMonth * 3;
                case EID.Year: return avgTicksPerYear;
            }
            // Unknown ids fall back to one tick, the same as Tick.
            return TimeSpan.TicksPerMillisecond / TimeSpan.TicksPerMillisecond;
        }
        public static bool IsAligned(DateTime t, EID timeUnit)
        {
            switch (timeUnit)
            {
                case EID.Tick: return true;
                case EID.Millisecond:
                case EID.Second:
                case EID.Minute:
                case EID.Hour:
                case EID.Day:
                case EID.Week:
                    // Tick zero of DateTime is a Monday, so Week alignment means midnight on a
                    // Monday.
                    return isAligned(t, GetUnitTicks(timeUnit));
                case EID.Month:
                    if (t.Day != 1) return false;
                    return t.TimeOfDay.Ticks == 0;
                case EID.Quarter:
                    // Only months 1, 4, 7 and 10 start a quarter.
                    if ((t.Month - 1) % 3 != 0 || t.Day != 1) return false;
                    return t.TimeOfDay.Ticks == 0;
                case EID.Year:
                    if (t.DayOfYear != 1) return false;
                    return t.TimeOfDay.Ticks == 0;
            }
            return true;
        }
        public static DateTime AlignDown(DateTime t, EID timeUnit)
        {
            switch (timeUnit)
            {
                case EID.Tick: return t;
                case EID.Millisecond:
                case EID.Second:
                case EID.Minute:
                case EID.Hour:
                case EID.Day:
                case EID.Week:
                    // Floors the tick count to a multiple of the unit length.
                    return alignDown(t, GetUnitTicks(timeUnit));
                case EID.Month:
                    return new DateTime(t.Year, t.Month, 1);
                case EID.Quarter:
                    // Example: August is month 8, so (7 / 3) * 3 + 1 = 7, giving 1 July.
                    int quarterMonth = ((t.Month - 1) / 3) * 3 + 1;
                    return new DateTime(t.Year, quarterMonth, 1);
                case EID.Year:
                    return new DateTime(t.Year, 1, 1);
            }
            return t;
        }
        public static DateTime AlignUp(DateTime t, EID timeUnit)
        {
            // Example for Hour: 10:15 is not aligned, so it floors to 10:00 and adds one hour to
            // reach 11:00. Exactly 10:00 is returned unchanged.
            if (IsAligned(t, timeUnit)) return t;
            return Add(AlignDown(t, timeUnit), timeUnit, 1);
        }
        public static DateTime Add(DateTime t, EID timeUnit, long count)
        {
            switch (timeUnit)
            {
                case EID.Tick:
                case EID.Millisecond:
                case EID.Second:
                case EID.Minute:
                case EID.Hour:
                case EID.Day:
                case EID.Week:
                    // AddTicks throws if the result leaves the DateTime range.
                    return t.AddTicks(GetUnitTicks(timeUnit) * count);
                // Calendar units add real months or years, so one Month after 31 Jan lands on the
                // last day of February; the count is narrowed to int first.
                case EID.Month: return t.AddMonths((int)count);
                case EID.Quarter: return t.AddMonths((int)(count * 3));
                case EID.Year: return t.AddYears((int)count);
            }
            return t;
        }
        /// <summary>
        /// Calendar units use average lengths here, so this span can differ from the distance that
        /// Add produces from a given date.
        /// </summary>
        public static TimeSpan GetTimeSpan(EID timeUnit, long count) { return new TimeSpan(GetUnitTicks(timeUnit) * count); }

        /// <summary>
        /// timeSpan can be actual timespans !
        /// E.g. EID.Second is "strict seconds as defined by CPU clock", NOT the actual seconds.
        /// because we count CPU clocks, there is no denotation of actual date/time.
        /// The concept of actual date/time is only applicable to EID.Day, EID.Month, EID.Year etc.
        /// </summary>
        public static bool IsAligned(TimeSpan ts, EID timeUnit) { return isAligned(ts, GetUnitTicks(timeUnit)); }

        /// <summary>
        /// timeSpan can be actual timespans !
        /// E.g. EID.Second is "strict seconds as defined by CPU clock", NOT the actual seconds.
        /// because we count CPU clocks, there is no denotation of actual date/time.
        /// The concept of actual date/time is only applicable to EID.Day, EID.Month, EID.Year etc.
        /// </summary>
        public static long GetCount(TimeSpan ts, EID timeUnit, bool roundUp = false)
        {
            long unitTicks = GetUnitTicks(timeUnit);
            // Example: 90 minutes in Hours is 5,400,000,000,000 / 3,600,000,000,000 = 1 by integer
            // division; it is not a whole multiple, so roundUp makes it 2.
            long extra = roundUp && !isAligned(ts, unitTicks) ? 1 : 0;
            return ts.Ticks / GetUnitTicks(timeUnit) + extra;
        }
        #endregion

        #region privates

        static long align(long value, long alignTo, bool roundUp) { if (!roundUp) return alignDown(value, alignTo); return alignUp(value, alignTo); }
        static long alignUp(long value, long alignTo)
        {
            var mod = value % alignTo;
            if (mod <= 0) return value - mod;
            return value - mod + 1;
        }
        static DateTime alignDown(DateTime dt, long alignToTickCount)
        {
            return new DateTime(alignDown(dt.Ticks, alignToTickCount));
        }
        /// <summary>
        /// With DateTime ticks, which are never negative, subtracting the remainder floors to the
        /// previous multiple.
        /// </summary>
        static long alignDown(long value, long alignTo)
        {
            var mod = value % alignTo;
            return value - mod;
        }
        static bool isAligned(TimeSpan ts, long alignToTickCount) { return isAligned(ts.Ticks, alignToTickCount); }
        static bool isAligned(DateTime dt, long alignToTickCount) { return isAligned(dt.Ticks, alignToTickCount); }
        static bool isAligned(long value, long alignTo) { return (value % alignTo) == 0; }

        /// <summary>
        /// Both arrays must stay in EID order, because Name and ShortName index them by id.
        /// </summary>
        public static readonly string[] AllNames = new string[] {"Tick", "Millisecond", "Second", "Minute", "Hour", "Day", "Week", "Month", "Quarter", "Year" }; 
        public static readonly string[] AllShortNames = new string[] { "T", "ms", "s", "m", "h", "D", "W", "M", "Q", "Y" };

        /// <summary>
        /// Both codecs are built from ALL together with a name array, so the order of ALL and of
        /// the names must stay the same.
        /// </summary>
        public static readonly StrEnum<CUTimeUnit> NameCodec = new StrEnum<CUTimeUnit>(ALL, AllNames, true);
        public static readonly StrEnum<CUTimeUnit> ShortNameCodec = new StrEnum<CUTimeUnit>(ALL, AllShortNames, false);
        #endregion
    }
}
