using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using CommonUtility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    /// <summary>
    /// A time-range class describing intraday filter.
    /// </summary>
    public class TimeOfDayRange
    {
        /// <summary>
        /// Create an empty time range.
        /// </summary>
        public TimeOfDayRange()
        {
        }
        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other">The other range.</param>
        public TimeOfDayRange(TimeOfDayRange other)
        {
            Assign(other);
        }
        /// <summary>
        /// Create a range from a pair of total-minute quantities.
        /// </summary>
        /// <param name="fromTotMins">Range starting time.</param>
        /// <param name="toTotMins">Range ending time.</param>
        public TimeOfDayRange(int fromTotMins, int toTotMins)
        {
            myFrom.TotalMinutes = fromTotMins;
            myTo.TotalMinutes = toTotMins;
        }
        /// <summary>
        /// Create a range from a pair of total-minute quantities.
        /// </summary>
        /// <param name="from">Range starting time.</param>
        /// <param name="to">Range ending time.</param>
        public TimeOfDayRange(TimeOfDay from, TimeOfDay to)
        {
            myFrom.TotalMinutes = from.TotalMinutes;
            myTo.TotalMinutes = to.TotalMinutes;
        }
        /// <summary>
        /// Clear range start and end.
        /// </summary>
        public void Clear()
        {
            myFrom.Clear();
            myTo.Clear();
        }
        /// <summary>
        /// Invalidate range start and end.
        /// </summary>
        public void Invalidate()
        {
            myFrom.Invalidate();
            myTo.Invalidate();
        }
        /// <summary>
        /// Determine whether range is a valid range. A valid range is considered to have both a start and an end.
        /// </summary>
        public bool IsValid { get { return myFrom.IsValid && myTo.IsValid; } }
        /// <summary>
        /// Determine whether range is empty, i.e. whether the From and To times are the same.
        /// </summary>
        public bool IsEmpty { get { return !IsValid || myFrom.TotalMinutes == myTo.TotalMinutes; } }
        /// <summary>
        /// Determine whether range metadata set so that the start time is greater than the end time.
        /// </summary>
        public bool IsCrossed { get { return IsValid && myFrom.TotalMinutes > myTo.TotalMinutes; } }
        /// <summary>
        /// Determine whether start is MIN and end is MAX.
        /// </summary>
        public bool IsFull { get { return myFrom.IsMIN && myTo.IsMAX; } }
        /// <summary>
        /// Set the range to full day range, i.e. from TimeOfDay.MIN to TimeOfDay.MAX
        /// </summary>
        public void SetFull()
        {
            Assign(TimeOfDay.MIN, TimeOfDay.MAX);
        }
        /// <summary>
        /// Set range from other range.
        /// </summary>
        /// <param name="other">The other range.</param>
        public void Assign(TimeOfDayRange other)
        {
            myFrom.Assign(other.myFrom);
            myTo.Assign(other.myTo);
        }
        /// <summary>
        /// Assign the range's start and end.
        /// </summary>
        /// <param name="from">New start.</param>
        /// <param name="to">New end.</param>
        public void Assign(TimeOfDay from, TimeOfDay to)
        {
            myFrom.Assign(from);
            myTo.Assign(to);
        }
        /// <summary>
        /// Convert to string.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString()
        {
            return myFrom.ToString() + SEPARATOR + myTo.ToString();
        }
        /// <summary>
        /// Convert range to total minutes. Returns null if the range is full or empty.
        /// </summary>
        /// <returns></returns>
        public string ToStringUTC()
        {
            // Full and empty ranges both return null, so a caller cannot tell them apart from the
            // result.
            if (IsFull || IsEmpty)
                return null;
            return myFrom.TotalMinutes.ToString() + SEPARATOR + myTo.TotalMinutes.ToString();
        }
        /// <summary>
        /// Try parse string to the range.
        /// </summary>
        /// <param name="s">The string to parse.</param>
        /// <returns>True if succeeded; False otherwise.</returns>
        public bool TrySetString(string s)
        {
            if (s == null)
                return false;
            // Both ends are invalidated first, so a failed parse leaves the range invalid rather
            // than half updated.
            Invalidate();
            Parser parser = new Parser(s);
            // 如果有"L"后缀，则为LOCAL
            IsUTC = !s.Contains(@"L");

            // A string with no separator fails here, and the range stays invalid.
            string fromString = parser.GetUpToDelimiter(SEPARATOR, true);
            // this is a fix for old date-time filter which didn't have "To" part
            if (fromString == null)
                return false;
            if (!myFrom.TrySetString(fromString))
                return false;
            return myTo.TrySetString(parser.GetRemainingContent(true));
        }
        /// <summary>
        /// Tell whether the time-of-day is in UTC
        /// </summary>
        public bool IsUTC { get; set; }
        /// <summary>
        /// Get or set string representation.
        /// </summary>
        public string AsString
        {
            get { return ToString(); }
            set { TrySetString(value); }
        }
        /// <summary>
        /// The start of the range.
        /// </summary>
        public TimeOfDay From { get { return myFrom; } }
        /// <summary>
        /// The end of the range.
        /// </summary>
        public TimeOfDay To { get { return myTo; } }
        /// <summary>
        /// Determine time-of-day is in range.
        /// </summary>
        /// <param name="dt">The time of day.</param>
        /// <returns>True if time-of-day is within range; False otherwise.</returns>
        public bool Contains(DateTime dt)
        {
            // When From is not after To, both ends are inclusive. A crossed range wraps around
            // midnight. Example: 22:00-06:00 contains 23:30 and 05:00, but not 12:00.
            double currentTotalMinutes = Convert.ToDouble(dt.TimeOfDay.TotalMinutes);
            if (myFrom.TotalMinutes <= myTo.TotalMinutes)
            {
                return currentTotalMinutes >= myFrom.TotalMinutes && currentTotalMinutes <= myTo.TotalMinutes;
            }
            else
            {
                return currentTotalMinutes >= myFrom.TotalMinutes
                    || currentTotalMinutes <= myTo.TotalMinutes;
            }
        }
        internal DateTime DecrementToValidTime(DateTime currentTime)
        {
            // if the time is within range, just return it.
            if (Contains(currentTime)) return currentTime;

            // elsewise, move one step
            if (!IsCrossed)
            {
                // Before the range moves to the previous day's range end. After the range moves to
                // the same day's range end.
                if(currentTime.TimeOfDay.TotalMinutes < myFrom.TotalMinutes)
                {
                    // "before range" - move one bar back from range end (starting from day-before)
                    return currentTime.Date.AddDays(-1).AddMinutes(myTo.TotalMinutes);
                }
                else if(currentTime.TimeOfDay.TotalMinutes > myTo.TotalMinutes)
                {
                    // "after range" - move one bar back from range end
                    return currentTime.Date.AddMinutes(myTo.TotalMinutes);
                }
                // else - shouldn't come here since time is excluded
            }
            else
            {
                // if in cross-mode and current is between 
                if (currentTime.TimeOfDay.TotalMinutes < myFrom.TotalMinutes)
                {
                    // In crossed mode only the gap between To and From is excluded. Backward moves
                    // to To and forward moves to From on the same date.
                    if(currentTime.TimeOfDay.TotalMinutes > myTo.TotalMinutes)
                    {
                        // inside "hole", move back to range end
                        return currentTime.Date.AddMinutes(myTo.TotalMinutes);
                    }
                    // else - before "hole" so we are inside range
                }
                // else - we are inside range
            }
            // else - shouldn't come here since time is excluded
            Debug.Assert(false, "DecrementToValidTime: non-excluded value is reported excluded");
            return currentTime;
        }
        internal DateTime IncrementToValidTime(DateTime currentTime)
        {
            // if the time is within range, just return it.
            if (Contains(currentTime)) return currentTime;

            // elsewise, move one step
            if (!IsCrossed)
            {
                if (currentTime.TimeOfDay.TotalMinutes > myTo.TotalMinutes)
                {
                    // "after range" - move to the next day's range start
                    return currentTime.Date.AddDays(1).AddMinutes(myFrom.TotalMinutes);
                }
                else if (currentTime.TimeOfDay.TotalMinutes < myFrom.TotalMinutes)
                {
                    // "before range" - move to the range start
                    return currentTime.Date.AddMinutes(myFrom.TotalMinutes);
                }
                // else - shouldn't come here since time is excluded
            }
            else
            {
                // if in cross-mode and current is between 
                if (currentTime.TimeOfDay.TotalMinutes < myFrom.TotalMinutes)
                {
                    if (currentTime.TimeOfDay.TotalMinutes > myTo.TotalMinutes)
                    {
                        // inside "hole", move forward to range start
                        return currentTime.Date.AddMinutes(myFrom.TotalMinutes);
                    }
                    // else - before "hole" so we are inside range
                }
                // else - we are inside range
            }
            // none of the above conditions were met. This may happen if the range is invalid, e.g range 15:00-08:00, time is 14:59
            // nothing can be done probably
            // else - shouldn't come here since time is excluded
            Debug.Assert(false, "IncrementToValidTime: non-excluded value is reported excluded");
            return currentTime;
        }
        internal TimeOfDay Floor { get { return myFrom; } }
        private const char SEPARATOR = '-';
        TimeOfDay myFrom = new TimeOfDay();
        TimeOfDay myTo = new TimeOfDay();
        /// <summary>
        /// The full-day range.
        /// </summary>
        public static readonly TimeOfDayRange FULL = new TimeOfDayRange(TimeOfDay.MIN, TimeOfDay.MAX);
    }

    /// <summary>
    /// Represent a month mask.
    /// </summary>
    public class MonthMask
    {
        /// <summary>
        /// Create a month mask that includes all months of the year
        /// </summary>
        public MonthMask()
        {
            myMonthMask = Enumerable.Range(1, 12).ToList();
        }
        /// <summary>
        /// Create a month mask with selected months. Fractional months do not work except for backwards compatibility.
        /// </summary>
        /// <param name="monthMask"></param>
        public MonthMask(string monthMask)
        {
            myMonthMask = CalculateNumberOfBars.ConvertMonthsIntoNumbers(monthMask);
        }
        /// <summary>
        /// Convert month mask to string. Each month is written as a zero-based hexadecimal digit.
        /// </summary>
        /// <returns>A string representing month mask.</returns>
        public override string ToString()
        {
            if (myMonthMask == null || myMonthMask.Count == 0)
                return string.Empty;
            string ret = string.Empty;
            foreach (int month in myMonthMask)
            {
                // Months are written as zero-based hex digits, so January to December become "0"
                // to "B". Example: {1,10,12} gives "09B".
                ret = ret + (month - 1).ToString("X");
            }
            return ret;
        }
        /// <summary>
        /// Determines whether the month of the date time instance appears in this month mask.
        /// </summary>
        /// <param name="dt">The date-time instance.</param>
        /// <returns>true if the month of 'dt' was found in the month mask; otherwise, false.</returns>
        public bool IsValid(DateTime dt)
        {
            return myMonthMask.Contains(dt.Month);
        }
        /// <summary>
        /// Determines whether the month of local time of the date time instance appears in this month mask.
        /// </summary>
        /// <param name="dt">The date-time instance.</param>
        /// <returns>true if the month of 'dt' was found in the month mask; otherwise, false.</returns>
        public bool IsValidLocal(DateTime dt)
        {
            return myMonthMask.Contains(dt.ToLocalTime().Month);
        }
        /// <summary>
        /// Determines whether the month mask contains a specific month.
        /// </summary>
        /// <param name="month">Month number to locate in the month mask.</param>
        /// <returns></returns>
        public bool IsValid(int month)
        {
            return myMonthMask.Contains(month);
        }
        /// <summary>
        /// Adds Months to a date-time instance.
        /// </summary>
        /// <param name="lastBar">The date-time instance.</param>
        /// <param name="delta">Size, and direction, of increment.</param>
        /// <returns>Date-time instance of bar x bars back from the given instance.</returns>
        public DateTime AddMonths(DateTime lastBar, int delta)
        {
            if(delta == 0 || myMonthMask == null || myMonthMask.Count == 0)
            {
                return lastBar;
            }
            int year = lastBar.Year;
            int monthIndex = -1;
            if (delta > 0)
            {
                // Moves to the first allowed month after the month of lastBar, wrapping to the
                // next year, and then takes delta - 1 more allowed months. The list is assumed to
                // be in ascending order. Example: mask {3,6,9}, June and delta 2 give March of the
                // next year.
                monthIndex = myMonthMask.FindIndex(month => month > lastBar.Month);
                if(monthIndex == -1)
                {
                    year++;
                    monthIndex = 0;
                }
                for(int i=1;i<Math.Abs(delta);i++)
                {
                    monthIndex++;
                    if(monthIndex == myMonthMask.Count)
                    {
                        year++;
                        monthIndex = 0;
                    }
                }
            }
            else
            {
                // The backward mirror of the step above. Example: mask {3,6,9}, March and delta -1
                // give September of the previous year.
                monthIndex = myMonthMask.FindLastIndex(month => month < lastBar.Month);
                if(monthIndex == -1)
                {
                    year--;
                    monthIndex = myMonthMask.Count - 1;
                }
                for(int i=1;i<Math.Abs(delta);i++)
                {
                    monthIndex--;
                    if(monthIndex == -1)
                    {
                        monthIndex = myMonthMask.Count - 1;
                        year--;
                    }
                }
            }
            int month = myMonthMask[monthIndex];
            // The day is clamped to the length of the target month, and seconds are dropped.
            // Example: 31 January moved to February 2024 becomes the 29th.
            return new DateTime(year, month, Math.Min(lastBar.Day, DateTime.DaysInMonth(year, month)), lastBar.Hour, lastBar.Minute, 0);
        }
        internal DateTime DecrementToValidTime(DateTime source,  Aggregation agg)
        {
            // For intraday bars the time steps one day at a time, so the time of day is kept.
            // Otherwise it steps by the aggregation. An empty month list never ends this loop.
            while (!IsValid(source))
            {
                if (agg.IsIntraday)
                    source = source.AddDays(-1);
                else
                    source = agg.IncrementDateTime(source,-1);
            }
            return source;
        }
        internal DateTime IncrementToValidTime(DateTime source, Aggregation agg)
        {
            while (!IsValid(source))
            {
                if (agg.IsIntraday)
                    source = source.AddDays(1);
                else
                    source = agg.IncrementDateTime(source, 1);
            }
            return source;
        }
        /// <summary>
        /// Get a copy of the month list.
        /// </summary>
        public List<int> MonthList
        {
            get
            {
                return new List<int>(myMonthMask);
            }
        }
        private List<int> myMonthMask;
    }

    /// <summary>
    /// Represent a days of week mask.
    /// </summary>
    public class DayOfWeekMask
    {
        /// <summary>
        /// Create empty days of week instance.
        /// </summary>
        public DayOfWeekMask()
        {
            myDayOfWeekMask = 0;
        }
        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="mask">The instance to copy.</param>
        public DayOfWeekMask(DayOfWeekMask mask)
        {
            myDayOfWeekMask = mask.myDayOfWeekMask;
        }
        /// <summary>
        /// Create days of week instance with one day.
        /// </summary>
        /// <param name="dow">The day.</param>
        public DayOfWeekMask(DayOfWeek dow)
        {
            Set(dow);
        }
        /// <summary>
        /// Create days of week instance with specified days.
        /// </summary>
        /// <param name="list">The days.</param>
        public DayOfWeekMask(IList<DayOfWeek> list)
        {
            Set(list);
        }
        /// <summary>
        /// Determines whether given day of week empty.
        /// </summary>
        /// <returns>True if empty; False otherwise.</returns>
        public bool IsEmpty()
        {
            return myDayOfWeekMask == 0;
        }
        /// <summary>
        /// Determines whether given day is in days of week.
        /// </summary>
        /// <param name="dow">The day.</param>
        /// <returns>True if the day is in days of week mask; False otherwise.</returns>
        public bool Contains(DayOfWeek dow)
        {
            return ((myDayOfWeekMask & dowMask(dow)) != 0);
        }
        /// <summary>
        /// Determines whether given day of week represented by given date time instance appears in this day of week instance.
        /// </summary>
        /// <param name="dt">The date-time instance.</param>
        /// <returns>true if the day of week of 'dt' was found in the day of week instance; otherwise, false.</returns>
        public bool IsValid(DateTime dt)
        {
            return Contains(dt.DayOfWeek);
        }
        /// <summary>
        /// Determines whether given day of week represented by given date time instance appears in this day of week instance.
        /// </summary>
        /// <param name="dt">The date-time instance.</param>
        /// <returns>true if the day of week of 'dt' was found in the day of week instance; otherwise, false.</returns>
        public bool IsValidLocal(DateTime dt)
        {
            return Contains(dt.ToLocalTime().DayOfWeek);
        }
        /// <summary>
        /// Determines whether one of the days of week instance appear in another days of week instance.
        /// </summary>
        /// <param name="mask">The other instance of days of week.</param>
        /// <returns>True if true intersection found; False otherwise.</returns>
        public bool ContainsAny(DayOfWeekMask mask)
        {
            return ((myDayOfWeekMask & mask.myDayOfWeekMask) != 0);
        }
        /// <summary>
        /// Determines whether at least one day-of-week of given list found in this day-of-week instance.
        /// </summary>
        /// <param name="list">The list of days of week.</param>
        /// <returns>True if true intersection found; False otherwise.</returns>
        public bool ContainsAny(IList<DayOfWeek> list)
        {
            foreach (DayOfWeek dow in list)
            {
                if (Contains(dow))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Determines whether all the days of week instance appear in another days of week instance.
        /// </summary>
        /// <param name="mask">The other instance of days of week.</param>
        /// <returns>True if ALL days of given instance found in this instance; False otherwise.</returns>
        public bool ContainsAll(DayOfWeekMask mask)
        {
            return ((myDayOfWeekMask & mask.myDayOfWeekMask) == mask.myDayOfWeekMask);
        }
        /// <summary>
        /// Determines whether all days of week of given list found in this day-of-week instance.
        /// </summary>
        /// <param name="list">The list of days of week.</param>
        /// <returns>True if ALL days of given list found in this instance; False otherwise.</returns>
        public bool ContainsAll(IList<DayOfWeek> list)
        {
            foreach (DayOfWeek dow in list)
            {
                if (!Contains(dow))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// The (internal) value of the days of week as a mask of bits.
        /// </summary>
        public int BitMask { get { return myDayOfWeekMask; } }
        /// <summary>
        /// Clear all days of week.
        /// </summary>
        public void Clear()
        {
            myDayOfWeekMask = 0;
        }
        /// <summary>
        /// Set given day of week.
        /// </summary>
        /// <param name="dow">The day of week.</param>
        /// <returns>A reference to this instance so that the method may be chained.</returns>
        public DayOfWeekMask Set(DayOfWeek dow)
        {
            Clear();
            Add(dow);
            return this;
        }
        /// <summary>
        /// Set given instance of days of week.
        /// </summary>
        /// <param name="mask">Give instance.</param>
        /// <returns>A reference to this instance so that the method may be chained.</returns>
        public DayOfWeekMask Set(DayOfWeekMask mask)
        {
            Clear();
            Add(mask);
            return this;
        }
        /// <summary>
        /// Set given days of week.
        /// </summary>
        /// <param name="list">Given list of days of week.</param>
        /// <returns>A reference to this instance so that the method may be chained.</returns>
        public DayOfWeekMask Set(IList<DayOfWeek> list)
        {
            Clear();
            Add(list);
            return this;
        }
        /// <summary>
        /// Set all the days of the week.
        /// </summary>
        /// <returns>A reference to this instance so that the method may be chained.</returns>
        public DayOfWeekMask SetAll()
        {
            myDayOfWeekMask = fullMask();
            return this;
        }
        /// <summary>
        /// Set only working days of week(Monday to Friday)
        /// </summary>
        /// <returns></returns>
        public DayOfWeekMask SetMondayToFriday()
        {
            // Bit i stands for DayOfWeek i, with Sunday as 0. 62 is bits 1 to 5, which is Monday
            // to Friday.
            myDayOfWeekMask = 62;
            return this;
        }
        /// <summary>
        /// Add a day of week to the mask.
        /// </summary>
        /// <param name="dow">The day of week.</param>
        /// <returns>A reference to this instance so that the method may be chained.</returns>
        public DayOfWeekMask Add(DayOfWeek dow)
        {
            myDayOfWeekMask |= dowMask(dow);
            return this;
        }
        /// <summary>
        /// Add a days of week to the mask.
        /// </summary>
        /// <param name="mask">The days of week.</param>
        /// <returns>A reference to this instance so that the method may be chained.</returns>
        public DayOfWeekMask Add(DayOfWeekMask mask)
        {
            myDayOfWeekMask |= mask.myDayOfWeekMask;
            return this;
        }
        /// <summary>
        /// Add given list of days of week.
        /// </summary>
        /// <param name="list">The list of days .</param>
        /// <returns>A reference to this instance so that the method may be chained.</returns>
        public DayOfWeekMask Add(IList<DayOfWeek> list)
        {
            foreach(DayOfWeek dow in list)
            {
                Add(dow);
            }
            return this;
        }
        /// <summary>
        /// Remove specified day of week from set.
        /// </summary>
        /// <param name="dow">Day of week to remove.</param>
        /// <returns>A reference to this instance so that the method may be chained.</returns>
        public DayOfWeekMask Remove(DayOfWeek dow)
        {
            myDayOfWeekMask &= ~dowMask(dow);
            return this;
        }
        /// <summary>
        /// Remove given instance of days of week.
        /// </summary>
        /// <param name="mask">Instance of days of week to remove from set.</param>
        /// <returns>A reference to this instance so that the method may be chained.</returns>
        public DayOfWeekMask Remove(DayOfWeekMask mask)
        {
            myDayOfWeekMask &= ~mask.myDayOfWeekMask;
            return this;
        }
        /// <summary>
        /// Remove the given list of days of week from set.
        /// </summary>
        /// <param name="list">List of days of week to remove.</param>
        /// <returns>A reference to this instance so that the method may be chained.</returns>
        public DayOfWeekMask Remove(IList<DayOfWeek> list)
        {
            foreach (DayOfWeek dow in list)
            {
                Remove(dow);
            }
            return this;
        }
        /// <summary>
        /// Returns array of days in mask.
        /// </summary>
        /// <returns>Array of days of week.</returns>
        public DayOfWeek[] AsArray()
        {
            List<DayOfWeek> list = new List<DayOfWeek>();
            addIfExists(list, DayOfWeek.Sunday);
            addIfExists(list, DayOfWeek.Monday);
            addIfExists(list, DayOfWeek.Tuesday);
            addIfExists(list, DayOfWeek.Wednesday);
            addIfExists(list, DayOfWeek.Thursday);
            addIfExists(list, DayOfWeek.Friday);
            addIfExists(list, DayOfWeek.Saturday);
            return list.ToArray<DayOfWeek>();
        }
        /// <summary>
        /// Convert to string date-of-week instance to string mask of 7 digits with '0'-'6' digits representing a day-of-week.
        /// </summary>
        public string ToString_Digits()
        {
            StringBuilder sb = new StringBuilder();
            DayOfWeek dw = 0;
            for (int i = 0; i <= 6; i++)
            {
                dw = (DayOfWeek)i;
                if (Contains(dw))
                {
                    char c = (char)('0' + i);
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Parses mask of 7 digits into this date-of-week instance. Digits must be '0' to '6' representing a day-of-week.
        /// </summary>
        public bool SetString_Digits(string s)
        {
            Clear();
            foreach (char c in s)
            {
                // Returns false at the first character outside '0' to '6'. The days parsed before
                // that point stay set, and Parse then returns null. Duplicate digits have no extra
                // effect.
                int value = c - '0';
                if (value < 0 || value > 6)
                    return false;
                Add((DayOfWeek) value);
            }
            return true;
        }
        static public DayOfWeekMask Parse(string s)
        {
            DayOfWeekMask result = new DayOfWeekMask();
            bool b = result.SetString_Digits(s);
            return (!b) ? null : result;
        }
        /// <summary>
        /// Full days-of-week.
        /// </summary>
        static public readonly DayOfWeekMask ALL = new DayOfWeekMask().SetAll();
        /// <summary>
        /// Full workdays. Monday to Friday
        /// </summary>
        static public readonly DayOfWeekMask WORKDAYS = new DayOfWeekMask().SetMondayToFriday();
        private int myDayOfWeekMask;

        public System.DateTime DecrementToValidTime(System.DateTime source, Aggregation agg)
        {
            // If no weekday is allowed, this loops forever. The same happens when the aggregation
            // step leaves the date unchanged.
            while (!IsValid(source))
            {
                if (agg.IsIntraday)
                    source = source.AddDays(-1);
                else
                    source = agg.IncrementDateTime(source, -1);
            }
            return source;
        }
        public System.DateTime IncrementToValidTime(System.DateTime source, Aggregation agg)
        {
            while (!IsValid(source))
            {
                if (agg.IsIntraday)
                    source = source.AddDays(1);
                else
                    source = agg.IncrementDateTime(source, 1);
            }
            return source;
        }
        #region L: Strings
        public override string ToString()
        {
            return ToString_Digits();
        }

        #endregion
        #region H: Helpers
        private void addIfExists(List<DayOfWeek> list, DayOfWeek dow)
        {
            if (Contains(dow))
                list.Add(dow);
        }

        private int fullMask()
        {
            // Bits 0 to 6 are all set, which covers every DayOfWeek value.
            return 127;
        }
        private int dowMask(DayOfWeek dow)
        {
            return 1 << (int)dow;
        }
        #endregion
    }

    public static class FilterUtils
    {
        /// <summary>
        /// Get next appropriate time according to the filters
        /// </summary>
        public static DateTime ApplyFilters(DateTime time, int delta, Aggregation aggregation,
                                            TimeFilter filter, DayOfWeek weeklyBarDay = DayOfWeek.Friday)
        {
            return ApplyFilters(time, delta, aggregation, filter.MonthFilter, filter.DowFilter, filter.IntradayFilter, weeklyBarDay);
        }

        /// <summary>
        /// Get next appropriate time according to the filters
        /// </summary>
        public static DateTime ApplyFilters(DateTime time, int delta, Aggregation aggregation, MonthMask monthMask, 
                                            DayOfWeekMask dowMask, TimeOfDayRange todMask, DayOfWeek weeklyBarDay = DayOfWeek.Friday)
        {
            // One pass applies the month mask, then the time of day, then the weekday. The loop
            // repeats because a change in the time of day or weekday can cross into a month the
            // mask excludes. HeartbeatManager is updated on every pass because these loops can run
            // for a long time.
            do
            {
                HeartbeatManager.LockFreeUpdateTimerIfNeeded();
                
                #region //-- MonthFilter
                if (aggregation.IsDailyOrGreater && monthMask != null)
                    if (!monthMask.IsValid(time))
                    {
                        #region //- No need to iterate days in month. Adding months to beginning/end of month works efficiently
                        // Forward moves to the first day of the next allowed month. Backward moves
                        // to the last minute of the previous allowed month, truncated to a bar.
                        // When delta is 0 the time is left unchanged here.
                        if (delta > 0)
                        {
                            // moving forward
                            time = monthMask.AddMonths(time, 1).Date.FirstOfMonth();
                        }
                        else if (delta < 0)
                        {
                            // moving backward
                            if (aggregation.AggregationType != AggregationType.Weekly && aggregation.AggregationType != AggregationType.WeeklyAverage)
                                time = aggregation.TruncateDateTime(monthMask.AddMonths(time, -1).LastMinuteOfMonth(), DayOfWeek.Friday);
                            else
                                time = aggregation.TruncateDateTime(monthMask.AddMonths(time, -1).LastMinuteOfMonth().PreviousDoW(weeklyBarDay), DayOfWeek.Friday);
                        }
                        #endregion
                    }
                #endregion

                #region //-- IntradayFilter
                if (aggregation.IsIntraday || (aggregation.IsTickBar && aggregation.TickBarType == TickBarType.Seconds))
                {
                    if (!todMask.IsCrossed)
                    {
                        if (delta < 0)
                        {
                            // Before the range start moves back one step from midnight, which
                            // lands on the previous day. The next check then clamps that time to
                            // the range end.
                            if (time < time.Date.Add(todMask.From.AsTimeSpan()))
                                time = aggregation.IncrementDateTime(time.Date, delta); // then proceed like if we were in cross-mode
                            if (time > time.Date.Add(todMask.To.AsTimeSpan()))
                                time = time.Date.Add(todMask.To.AsTimeSpan());
                        }
                        else  // For forward movement, if(delta > 0)
                        {
                            // After the range end moves to midnight of the next day. The following
                            // check then raises the time to the range start.
                            if (time > time.Date.Add(todMask.To.AsTimeSpan()))
                                time = time.Date.AddDays(1); // then proceed like if we were in cross-mode
                            if (time < time.Date.Add(todMask.From.AsTimeSpan()))
                            {
                                time = time.Date.Add(todMask.From.AsTimeSpan());
                            }
                        }
                    }
                    else // IsCrossed = true
                    {
                        #region //- Cross filtering. Faster, without repeat
                        // special case: if movement is backward (delta = -1), and time is not inside valid range
                        if (delta < 0 && !todMask.Contains(time))
                        {
                            // first move backwards to find a proper start of range
                            DateTime temp = aggregation.IncrementDateTime(time.Date.Add(todMask.To.AsTimeSpan()), delta);
                            time = temp;
                            // now add inverse time delta, then we know we're in the range
                            temp = aggregation.IncrementDateTime(time.Date.Add(todMask.To.AsTimeSpan()), -delta);
                            if (todMask.Contains(temp))
                            {
                                time = temp;
                            }
                        }
                        #endregion
                    }
                }
                #endregion

                #region //-- DowFilter
                if (!aggregation.IsWeeklyOrGreater)
                {
                    // Stops at MinValue and MaxValue so that stepping cannot run past the DateTime
                    // range. An empty weekday mask stops only there.
                    while (!dowMask.IsValid(time) && time != DateTime.MinValue && time != DateTime.MaxValue)
                    {
                        HeartbeatManager.LockFreeUpdateTimerIfNeeded();

                        if (aggregation.IsIntraday || (aggregation.IsTickBar && aggregation.TickBarType == TickBarType.Seconds))
                            time = time.AddDays(delta > 0 ? 1 : -1);
                        else
                            time = aggregation.IncrementDateTime(time, delta); // will increment an hour/minute
                    }
 
                }
                #endregion
            } while (aggregation.IsDailyOrGreater && monthMask != null && !monthMask.IsValid(time));
            return time;
        }
    }

    public class TimelineSpec
    {
        #region Fields
        public List<String> ReferenceSymbols { get { return myReferenceSymbols;  } }
        public MergingStrategy Merge = MergingStrategy.Union;
        public string RelativeSymbol;
        private List<String> myReferenceSymbols = new List<string>();
        #endregion Fields

        public TimelineSpec(MergingStrategy merge, string relative = "", List<String> referenceSymbols = null)
        {
            Merge = merge;
            RelativeSymbol = relative;
            if(referenceSymbols != null)
            {
                myReferenceSymbols.AddRange(referenceSymbols);
            }
        }
        override public String ToString()
        {
            string result = Merge.ToString() + ":" + ((myReferenceSymbols == null)?"":String.Join("_",myReferenceSymbols));
            return result;
        }
    }

    public static class MergingStrategyUtils
    {
        public static MergingStrategy Parse(string value)
        {
            switch (value)
            {
                case "C":
                    return MergingStrategy.Calendar;
                case "U":
                    return MergingStrategy.Union;
                case "I":
                    return MergingStrategy.Intersection;
                case "R":
                    return MergingStrategy.Relative;
                default:
                    return MergingStrategy.Union;
            }
        }
    }
    /// <summary>
    /// Base class to represent time filters aware to granular data in a way that incrementing or decrementing will always lead to a valid state.
    /// </summary>
    public abstract class DateTimeFilter
    {
        #region Properties
        public Aggregation Aggregation { get; protected set; }
        #endregion Properties
        #region Constructor
        protected DateTimeFilter()
        {
        }
        #endregion Constructor
        public abstract DateTime IncrementDateTime(DateTime dt, int delta = 1);
        public abstract bool IsValid(DateTime dt);
    }

    /// <summary>
    /// Represent daily timeseries filters (or filters with interval greater than daily)
    /// </summary>
    public class DailyTimeSeriesFilter : DateTimeFilter
    {
        #region Properties
        public DayOfWeekMask DayOfWeekFilter { get; private set; }
        public MonthMask MonthFilter { get; private set; }
        #endregion Properties
        #region Constructor
        public DailyTimeSeriesFilter(Aggregation agg, DayOfWeekMask dayOfWeekFilter, MonthMask monthFilter)
        {
            Aggregation = agg;
            DayOfWeekFilter = dayOfWeekFilter;
            MonthFilter = monthFilter;
        }
        #endregion Constructor
        public override DateTime IncrementDateTime(DateTime dt, int delta = 1)
        {
            // MinValue and MaxValue are the ends of the timeline. Returning them unchanged stops
            // AddDays or the aggregation step from running past the DateTime range.
            if (Is.OneOf(dt, new DateTime[] { DateTime.MinValue, DateTime.MaxValue }))
                return dt;

            // Keeps stepping by the aggregation until both masks accept the time. If the masks
            // reject every date, for example an empty weekday mask, this never ends.
            do
            {
                dt = Aggregation.IncrementDateTime(dt, delta);
            } while (!IsValid(dt));
            return dt;
        }
        public override bool IsValid(DateTime dt)
        {
            if(DayOfWeekFilter != null) // Do we want to allow custom filters to null out day-of-week filters?
            {
                // The daily filter should void day filters for weekly or longer aggregation
                if(!Aggregation.IsWeeklyOrGreater && !DayOfWeekFilter.IsValid(dt))
                {
                    return false;
                }
            }
            if(MonthFilter != null && (!MonthFilter.IsValid(dt)))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Represent intraday timeseries filters
    /// </summary>
    public class IntradayTimeSeriesFilter : DailyTimeSeriesFilter
    {
        #region Properties
        public TimeOfDayRange IntradayFilter { get; private set; }
        #endregion Properties
        #region Constructor
        public IntradayTimeSeriesFilter(Aggregation agg, TimeOfDayRange intradayFilter, DayOfWeekMask dayOfWeekFilter, MonthMask monthFilter)
            :base(agg, dayOfWeekFilter, monthFilter)
        {
            IntradayFilter = intradayFilter;
        }
        #endregion Constructor
        public override DateTime IncrementDateTime(DateTime dt, int delta = 1)
        {
            // The first step uses the raw aggregation, and the filters are checked only
            // afterwards. A date that falls outside the filters is repaired through the daily
            // rules before the time of day is handled.
            dt = Aggregation.IncrementDateTime(dt, delta);
            if(!base.IsValid(dt))
            {
                // If dt falls outside of valid dates we can try to adjust it to a valid one before we apply our more unlikely time increment algorithm.
                dt = base.IncrementDateTime(dt, delta);
            }
            // Dates were adjusted first, so from here on only the time of day is left to fix. A
            // time already inside the range is kept as it is.
            if (IntradayFilter.Contains(dt))
            {
                return dt;
            }
            else
            {
                if (delta > 0)
                {
                    // moving forward
                    if (!IntradayFilter.IsCrossed)
                    {
                        if (dt.TimeOfDay.TotalMinutes < IntradayFilter.From.TotalMinutes)
                        {
                            // go to the range start
                            return dt.Date.AddMinutes(IntradayFilter.From.TotalMinutes);
                        }
                        else
                        {
                            if (dt.TimeOfDay.TotalMinutes > IntradayFilter.To.TotalMinutes)
                            {
                                // go to the next valid date of range start
                                return base.IncrementDateTime(dt.Date.AddDays(1), 1).Date.AddMinutes(IntradayFilter.From.TotalMinutes);
                            }
                        }
                    }
                    else
                    {
                        // crossed
                        return dt.Date.AddMinutes(IntradayFilter.From.TotalMinutes);
                    }
                }
                else
                {
                    // moving backward
                    if (!IntradayFilter.IsCrossed)
                    {
                        if (dt.TimeOfDay.TotalMinutes < IntradayFilter.From.TotalMinutes)
                        {
                            // go to the previous valid date of range end
                            return base.IncrementDateTime(dt.Date, -1).Date.AddMinutes(IntradayFilter.To.TotalMinutes);
                        }
                        else
                        {
                            if (dt.TimeOfDay.TotalMinutes > IntradayFilter.To.TotalMinutes)
                            {
                                // go to the range end
                                return dt.Date.AddMinutes(IntradayFilter.To.TotalMinutes);
                            }
                        }
                    }
                    else
                    {
                        // crossed
                        return dt.Date.AddMinutes(IntradayFilter.To.TotalMinutes);
                    }
                }
            }
            // Reached only when dt lies between From and To but Contains said no, which the checks
            // above make unlikely; dt is then returned unchanged.
            return dt;
        }
        public override bool IsValid(DateTime dt)
        {
            if (!base.IsValid(dt))
                return false;

            return IntradayFilter.Contains(dt);
        }
    }

    /// <summary>
    /// Represents a timeline based filter
    /// </summary>
    public class TimelineTimeSeriesFilter : DateTimeFilter
    {
        #region Properties
        public SortedList<DateTime, DateTime> Timeline { get; private set; }
        public DateTimeFilter InnerFilter { get; private set; }
        #endregion Properties
        #region Constructor
        public TimelineTimeSeriesFilter(DateTimeFilter innerFilter, IList<DateTime> timeline)
        {
            Timeline = new SortedList<DateTime, DateTime>();
            // Duplicate times in the list make Add throw.
            foreach (DateTime d in timeline)
                Timeline.Add(d, d);
            InnerFilter = innerFilter;
        }
        public TimelineTimeSeriesFilter(DateTimeFilter innerFilter, TimeSeries series)
        {
            InnerFilter = innerFilter;
            Timeline = ExtractTimelineFromTimeSeries(innerFilter, series);
        }
        #endregion Constructor
        public override DateTime IncrementDateTime(DateTime dt, int delta = 1)
        {
            if (!Timeline.ContainsKey(dt))
            {
                // The index found is the first key at or after dt, so dt moves forward to the next
                // timeline point. A dt later than every key gives Count, and reading Values[Count]
                // then throws.
                int index = BinarySearch(Timeline, dt);
                // When moving backward, delta is raised by one because dt has already moved
                // forward to the next key. Example: with keys 10 and 20, dt 15 and delta -1 give
                // 10.
                dt = Timeline.Values[index];
                // Special case:  if we're not exact it will round down, but at the start of our decrement operation it will look like we're already at our target
                if (delta < 0)
                    delta++;
            }
            // An index outside the timeline in either direction returns DateTime.MinValue, so
            // callers see MinValue as "no such point" even when moving forward.
            int time = Timeline.IndexOfKey(dt);
            if (time + delta < 0)
                return DateTime.MinValue;
            if (time + delta >= Timeline.Count)
                return DateTime.MinValue;
            return Timeline.Values[time + delta];
        }

        public override bool IsValid(DateTime dt)
        {
            return Timeline.ContainsKey(dt);
        }

        public static SortedList<DateTime, DateTime> ExtractTimelineFromTimeSeries(DateTimeFilter filter, TimeSeries series)
        {
            return ExtractTimelineFromTimeSeries(filter, series, DateTime.MinValue, DateTime.MinValue);
        }
        public static SortedList<DateTime, DateTime> ExtractTimelineFromTimeSeries(DateTimeFilter filter, TimeSeries series, DateTime earliest, DateTime latest)
        {
            SortedList<DateTime, DateTime> result = new SortedList<DateTime, DateTime>();
            
            // A latest time of MinValue or MaxValue means "up to now". The timeline is read from
            // the newest stored point at or before that time.
            latest = (latest == DateTime.MinValue || latest == DateTime.MaxValue) ? DateTime.UtcNow : latest;
            TimeSeriesIterator iter = series.GetSmallerOrEqualIterator(latest);
            // When the anchor is in the future, a bar that is still open can lie after the last
            // stored point. This walks back from the anchor to iter.Time and adds any such bars
            // first.
            if (latest > DateTime.UtcNow) // fast-forward to opened candle, if anchor is in future and such point exists
            {
                // can use timeiterator because we only have a single element
                ExtractTimelineWithTimeIterator(filter, series.GetSmallerOrEqualTimeIterator(latest), iter.Time, result);
            }
            ExtractTimelineWithIterator(filter, iter, earliest, result);

            // Skipped when no points were collected. Otherwise it
            // fills in the valid bar times between earliest and the oldest stored point found.
            if (result.Count > 0 && result.Values[0] > earliest)
            {
                // There are still points left to check before latest that don't fall within filter.Timeline
                TimeIterator timeiter = series.GetSmallerOrEqualTimeIterator(result.Values[0]);
                // Steps one bar before the oldest collected time, so the same time is not added
                // twice. SortedList.Add throws on a duplicate key.
                timeiter.Decrement(); // decrement timeiter by 1

                ExtractTimelineWithTimeIterator(filter, timeiter, earliest, result);
            }
            return result;
        }
        public static SortedList<DateTime, DateTime> ExtractTimelineFromTimeSeries(DateTimeFilter filter, TimeSeries series, DateTime anchor, int count, bool descending)
        {
            SortedList<DateTime, DateTime> result = new SortedList<DateTime, DateTime>();
            
            anchor = (anchor == DateTime.MinValue || anchor == DateTime.MaxValue) ? DateTime.UtcNow : anchor;
            TimeSeriesIterator iter = series.GetSmallerOrEqualIterator(anchor);
            if (anchor > DateTime.UtcNow) // fast-forward to opened candle, if anchor is in future and such point exists
            {
                // can use timeiterator because we only have a single element
                ExtractTimelineWithTimeIterator(filter, series.GetSmallerOrEqualTimeIterator(anchor), count, descending, result);
            }
            if(result.Count == count)
            {
                return result;
            }
            while ((!descending && (iter.Time < anchor && (!iter.IsAtHead() && iter.Increment()))) || false) ; // Go to the first point if past data is being accessed

            ExtractTimelineWithIterator(filter, iter, count - result.Count, descending, result);

            if(result.Count == count || result.Count == 0)
            {
                return result;
            }
            // The series ran out before count points were found. The remaining points are taken
            // from the time iterator, beyond the oldest or the newest collected point.
            if(descending)
            {
                // There are still points left to check before latest that don't fall within filter.Timeline
                TimeIterator timeiter = series.GetSmallerOrEqualTimeIterator(result.Values[0]);
                timeiter.Decrement(); // decrement timeiter by 1

                ExtractTimelineWithTimeIterator(filter, timeiter, count - result.Count, descending, result);
            }
            else
            {
                // There are still points left to check after latest that don't fall within filter.Timeline
                TimeIterator timeiter = series.GetSmallerOrEqualTimeIterator(result.Values[result.Count - 1]);
                timeiter.Increment(); // increment timeiter by 1

                ExtractTimelineWithTimeIterator(filter, timeiter, count - result.Count, descending, result);
            }
            return result;
        }

        /// <summary>
        /// Extracts timeline dates from a single time sequential time series by iterating backwards.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="iter"></param>
        /// <param name="earliest"></param>
        /// <param name="result"></param>
        private static void ExtractTimelineWithIterator(DateTimeFilter filter, TimeSeriesIterator iter, DateTime earliest, SortedList<DateTime, DateTime> result)
        {
            // Points are read newest-first. The loop stops at the first point before earliest, so
            // earliest itself is included.
            while (!iter.IsAtHead())
            {
                if (iter.Time < earliest)
                {
                    break;
                }
                // Does not currently support fractional aggregation.
                // If we need to add specific fractional aggregation support that can probably happen by making the ordinal hash used for lookup the key and building a sorted tree for comparison.
                if (filter.IsValid(iter.Time))
                {
                    result.Add(iter.Time, iter.Time);
                }
                if(!iter.Decrement())
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Extracts timeline dates from a single time sequential time series by iterating either forwards or backwards.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="iter"></param>
        /// <param name="count"></param>
        /// <param name="descending"></param>
        /// <param name="result"></param>
        private static void ExtractTimelineWithIterator(DateTimeFilter filter, TimeSeriesIterator iter, int count, bool descending, SortedList<DateTime, DateTime> result)
        {
            int ctr = 0;
            while (!iter.IsAtHead())
            {
                // Only times that pass the filter count toward the limit. Rejected points are
                // skipped without using up the count.
                if(ctr >= count)
                {
                    break;
                }
                // Does not currently support fractional aggregation.
                // If we need to add specific fractional aggregation support that can probably happen by making the ordinal hash used for lookup the key and building a sorted tree for comparison.
                if(filter.IsValid(iter.Time))
                {
                    result.Add(iter.Time, iter.Time);
                    ctr++;
                }
                if(descending)
                {
                    if (!iter.Decrement())
                        return;
                }
                else if(!iter.Increment())
                    break;
            }
        }

        /// <summary>
        /// Extracts timeline dates from a single time sequential time series by iterating backwards.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="iter"></param>
        /// <param name="laterThan"></param>
        /// <param name="result"></param>
        private static void ExtractTimelineWithTimeIterator(DateTimeFilter filter, TimeIterator iter, DateTime laterThan, SortedList<DateTime, DateTime> result)
        {
            // Walks back while the time is later than laterThan, so a time equal to laterThan is
            // excluded.
            while(iter.Time > laterThan)
            {
                // Does not currently support fractional aggregation.
                // If we need to add specific fractional aggregation support that can probably happen by making the ordinal hash used for lookup the key and building a sorted tree for comparison.
                if (filter.IsValid(iter.Time))
                {
                    result.Add(iter.Time, iter.Time);
                }
                iter.Decrement();
            }
        }
        /// <summary>
        /// Extracts timeline dates from a single time sequential time series by iterating either forwards or backwards.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="iter"></param>
        /// <param name="count"></param>
        /// <param name="descending"></param>
        /// <param name="result"></param>
        private static void ExtractTimelineWithTimeIterator(DateTimeFilter filter, TimeIterator iter, int count, bool descending, SortedList<DateTime, DateTime> result)
        {
            int ctr = 0;
            // Runs until count valid times are found, with no end bound. If the filter rejects
            // every time the iterator produces, this never returns.
            while (ctr < count)
            {
                // Does not currently support fractional aggregation.
                // If we need to add specific fractional aggregation support that can probably happen by making the ordinal hash used for lookup the key and building a sorted tree for comparison.
                if (filter.IsValid(iter.Time))
                {
                    result.Add(iter.Time, iter.Time);
                    ctr++;
                }
                if(descending)
                    iter.Decrement();
                else
                    iter.Increment();
            }
        }

        /// <summary>
        /// Returns the index of the first key not less than value, or Count when every key is
        /// smaller. The loop uses max = mid - 1, so it can end one step short; the check after the
        /// loop moves min past a smaller key. Example: keys 10, 20, 30 with value 25 return 2. An
        /// empty list throws when Keys[0] is read.
        /// </summary>
        private static int BinarySearch(SortedList<DateTime, DateTime> list, DateTime value)
        {
            if (list == null) throw new ArgumentNullException("list");

            int min = 0;
            int max = list.Count - 1;

            while (min < max)
            {
                int mid = (max + min) / 2;

                if (list.Comparer.Compare(list.Keys[mid], value) < 0)
                    min = mid + 1;
                else
                    max = mid - 1;
            }

            if (list.Comparer.Compare(list.Keys[min], value) < 0)
                min++;

            return min;
        }
    }

    /// <summary>
    /// Thrown when the expression parser encounters a character other than what it expects it to be.
    /// </summary>
    public class UnexpectedCharException : Exception
    {
        #region Properties

        public char Expected { get; set; }
        public char Actual { get; set; }

        #endregion Properties

        #region Constructor

        public UnexpectedCharException(char expected, char actual)
        {
            Expected = expected;
            Actual = actual;
        }

        #endregion Constructor

        #region Public Methods
        public override string ToString()
        {
            return "Unexpected char found; expected " + Expected + ", found " + Actual;
        }
        #endregion Public Methods
    }

    /// <summary>
    /// Thrown when the expression parser encounters other syntax errors.
    /// </summary>
    public class TimeRangeSpecExpressionParserException : Exception
    {
       public TimeRangeSpecExpressionParserException(string description, string expression, string near)
        {
            this.description = description;
            this.expression = expression;
            this.near = near;
        }

        public override string Message
        {
            get
            {
                return "Error parsing expression \"" + expression + "\": " + description + ", near " + near;
            }
        }

        string description;
        string near;
        string expression;
    } 

    public class TimeRangeSpecExpressionParserEvaluationException : Exception
    {
        public TimeRangeSpecExpressionParserEvaluationException(string message) : base(message)
        {
        }
    }
}
