/*
 * Extension helpers for regex matching, truncating a DateTime to a second, minute, N-minute or day
 * boundary by subtracting the tick remainder, counting minutes since the start of the week,
 * formatting numbers and dates with the format string as the receiver, and adding months while
 * clamping the day.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace LanriLia.CommonUtils
{
  public static class Extensions
  {
    /// <summary>
    /// A TimeSpan tick is 100 ns, so one second is 10,000,000 ticks, and each later constant builds
    /// on the one before.
    /// </summary>
    public const long TICKS_PER_SECOND = TimeSpan.TicksPerMillisecond * 1000;
    public const long TICKS_PER_MINUTE = TICKS_PER_SECOND * 60;
    public const long TICKS_PER_HOUR = TICKS_PER_MINUTE * 60;
    public const long TICKS_PER_DAY = TICKS_PER_HOUR * 24;

    public static bool Matches(this String str, String regexp)
    {
        return Regex.IsMatch(str, regexp);
    }

    public static DateTime TruncatedToSecondPrecision(this DateTime t)
    {
      return t - new TimeSpan(t.Ticks % TICKS_PER_SECOND);
    }
    
    public static DateTime TruncatedToMinutePrecision(this DateTime t)
    {
      return t - new TimeSpan(t.Ticks % TICKS_PER_MINUTE);
    }

    public static DateTime TruncatedToMinutePrecision(this DateTime t, int minutes)
    {
      // Buckets align to multiples of N minutes counted from DateTime's zero tick: with minutes =
      // 15, 10:07:30 becomes 10:00:00. A minutes value of 0 throws DivideByZeroException.
      return t - new TimeSpan(t.Ticks % (TICKS_PER_MINUTE*minutes));
    }    

    public static DateTime TruncatedToDayPrecision(this DateTime t)
    {
      return t.Date;
    }

    public static int MinutesInsideWeek(this DateTime t)
    {
      // Steps back to the week's Sunday, takes its midnight, and counts minutes from there, so
      // Monday 01:30 gives 1440 + 90 = 1530.
      var w = t - TimeSpan.FromDays((int) t.DayOfWeek);
      var d = w.Date;
      var ts = t - d;
      return (int)ts.TotalMinutes;
    }

    public static string Format (this string str, int val)
    {
      return val.ToString(str);
    }
    public static string Format (this string str, double val)
    {
      return val.ToString(str);
    }          

    public static string FormatTime (this string str, DateTime val)
    {
      // DateTime.MinValue means no value here and formats as an empty string.
      if(val == DateTime.MinValue) return "";
      return val.ToString(str);
    }                          

    public static string FormatDate (this string str, DateTime val)
    {
      if(val == DateTime.MinValue) return "";
      return val.ToString(str);
    }

        public static string ToInvariantShortDateString(this DateTime dateTime)
        {
            return dateTime.ToString("d", CultureInfo.InvariantCulture);
        }

        public static DateTime GetDate(DateTime date, int monthsToAdd)
        {
            int initialYear = date.Year;
            int initialMonth = date.Month;
            // Works on a 1-based month total. From March, adding -3 gives 0, which becomes
            // December of the previous year; from November, adding 3 gives 14, which becomes
            // February of the next year. The day is clamped, so 31 January plus one month lands on
            // the last day of February.
            int addYear = (initialMonth + monthsToAdd) / 12;
            int addMonth = (initialMonth + monthsToAdd) % 12;
            if (addMonth <= 0)
            {
                addMonth += 12;
                addYear--;
            }

            return new DateTime(initialYear + addYear, addMonth, Math.Min(date.Day, DateTime.DaysInMonth(initialYear + addYear, addMonth)));
        }
    }
}
