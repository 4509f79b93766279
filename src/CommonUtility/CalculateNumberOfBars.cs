/*
 * Counts how many bars of a given aggregation fit a date range or reach a bar-count target,
 * honouring month, weekday and time-of-day filters, and checks that count against per-aggregation
 * caps. The constructor stores the range, targets and filters. GetNumberOfBars then walks the
 * calendar one day at a time: forward from start_ when an end bar count is set, and backward from
 * end_ otherwise. Each counted day updates the day, week, month and year totals. For intraday
 * aggregations it also adds the minutes that DayFiltering keeps inside the time window.
 * IsNumberOfBarsAllowed and GetNumberOfBarsAsInt both build on that walk, and the former caches
 * its verdict in the static previous instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using CommonUtility;

namespace CommonUtility
{
  /// <summary>
  /// Equals, GetHashCode and the operators compare an instance's range, targets, filters and
  /// multiplier. This lets IsNumberOfBarsAllowed reuse a verdict for an equal instance.
  /// </summary>
  public class CalculateNumberOfBars
  {
    /// <summary>
    /// IsIntraday relies on this order: every member below Day, including Unknown, counts as
    /// intraday.
    /// </summary>
    public enum Aggregation
    {
      Unknown = -100,
      Second = 0,
      Minute = 1,
      Hour = 2,
      Day = 3,
      Week = 4, 
      WeekAvg = 5,
      Month = 6,
      MonthAvg = 7,
      Quarter = 8,
      Year = 9,
      Value = 10
    };

    public enum TimeRangePeriod
    {
      UnknownPeriod = -100,
      Minute = 0,
      Hour = 1,
      Day = 2,
      Week = 3,
      Month = 4,
      Quarter = 5,
      Year = 6,
      Value = 7
    };

    /// <summary>
    /// These are the caps checked by IsNumberOfBarsAllowed, one per aggregation. Quarter reuses
    /// MaxMonthNumber divided by 4, which is 62 in integer arithmetic.
    /// </summary>
    int MaxYearNumber = 100;
    int MaxMonthNumber = 250;
    int MaxWeekNumber = 1000;
    int MaxDaysNumber = 18300;
    int MaxHourNumber = 17568;
    int MaxMinutesNumber = 21601;
    int MaxSecondsNumber = 86401;
    bool noTimeFilter;
    /// <summary>
    /// A null list means no filter, while an empty list rejects every month or weekday. Day numbers
    /// run Monday = 0 through Sunday = 6, as produced by ConvertDayOfWeek.
    /// </summary>
    List<int> dayFilter_;
    List<int> monthFilter_;
    /// <summary>
    /// Only the time of day matters here. The constructor moves both values onto 1 January of year
    /// 1, so they compare as times, and startTimeFilter_ &gt; endTimeFilter_ marks an overnight
    /// window.
    /// </summary>
    DateTime startTimeFilter_;
    DateTime endTimeFilter_;

    /// <summary>
    /// February is listed as 28 because GetDaysInMonth handles February itself and reads this table
    /// only for the other months.
    /// </summary>
    Dictionary<int, int> MonthDays = new Dictionary<int, int>() { { 1, 31 }, { 2, 28 }, { 3, 31 }, { 4, 30 },
      { 5, 31 }, { 6, 30 }, { 7, 31 }, { 8, 31 }, { 9, 30 }, { 10, 31 }, { 11, 30 }, { 12, 31 } };

    DateTime start_ = NonValidDT;
    DateTime end_ = NonValidDT;

    /// <summary>
    /// Maps single-letter month codes to month numbers 1 to 12 for ConvertMonthsIntoNumbers.
    /// </summary>
    static Dictionary<char, int> monthCodes = new Dictionary<char, int>() { { 'F', 1 }, { 'G', 2 }, { 'H', 3 }, { 'J', 4 }, { 'K', 5 }, { 'M', 6 },
      { 'N', 7 }, { 'Q', 8 }, { 'U', 9 }, { 'V', 10 }, { 'X', 11 }, { 'Z', 12 } };
    Aggregation aggregation_;
    /// <summary>
    /// Bar size in units of the aggregation; for example, 5 with Minute gives five-minute bars.
    /// </summary>
    int multilplier_ = 1;
    /// <summary>
    /// int.MaxValue marks a target as unset. InBars and GetNumberOfBars test for it to choose
    /// between counting by dates and counting by bars.
    /// </summary>
    int StartBarNumber = int.MaxValue;
    int EndBarNumber = int.MaxValue;
    /// <summary>
    /// The default DateTime serves as the marker for a missing date. CompareTime and CompareDate
    /// order it before any other value.
    /// </summary>
    public static DateTime NonValidDT = new DateTime();
    //variables special for onedaydownloadfull method
    public bool bIsNumberOfBarsAllowed = true;
    /// <summary>
    /// Shared across all instances: IsNumberOfBarsAllowed stores the last instance it evaluated
    /// here and returns that instance's verdict when the next one compares equal.
    /// </summary>
    public static CalculateNumberOfBars previous = null;
    /// <summary>
    /// Spaces are stripped, and each remaining letter found in monthCodes becomes a month number in
    /// input order. Unknown letters are skipped and duplicates are kept, so "F G Z" yields 1, 2,
    /// 12.
    /// </summary>
    public static List<int> ConvertMonthsIntoNumbers(string monthMask)
    {
      List<int> monthsFilter = new List<int>();
      monthMask = monthMask.Replace(" ", "");
      foreach (Char code in monthMask)
      {
        if (monthCodes.TryGetValue(code, out int monthCode))
        {
          monthsFilter.Add(monthCode);
        }
      }
      return monthsFilter;
    }

    /// <summary>
    /// Order matters because SequenceEqual compares element by element. Two nulls are equal, but a
    /// null and a list never are.
    /// </summary>
    private bool CompareLists(List<int> left, List<int> right)
    {
      if (left == null && right == null)
      {
        return true;
      }
      if (left == null || right == null)
      {
        return false;
      }
      return left.SequenceEqual(right);
    }

    /// <summary>
    /// The cached verdict and noTimeFilter are not compared, so two instances built from the same
    /// arguments are equal. Objects of another type go to object.Equals, which is false for a
    /// different instance.
    /// </summary>
    override public bool Equals(object other)
    {
      if (other == null)
      {
        return false;
      }
      if (!(other is CalculateNumberOfBars))
      {
        return base.Equals(other);
      }
      CalculateNumberOfBars otherBars = other as CalculateNumberOfBars;
      return (start_ == otherBars.start_ && end_ == otherBars.end_ && StartBarNumber == otherBars.StartBarNumber && EndBarNumber == otherBars.EndBarNumber
          && aggregation_ == otherBars.aggregation_ && CompareLists(dayFilter_, otherBars.dayFilter_) && CompareLists(monthFilter_, otherBars.monthFilter_) && startTimeFilter_ == otherBars.startTimeFilter_
          && endTimeFilter_ == otherBars.endTimeFilter_ && multilplier_ == otherBars.multilplier_);
    }

    /// <summary>
    /// Mixes a subset of the fields Equals compares (end_ is not included), so equal instances
    /// still hash alike. List elements are folded in order, months before days.
    /// </summary>
    override public int GetHashCode()
    {
      int hash = 17;
      hash = hash * 23 + start_.GetHashCode();
      hash = hash * 23 + StartBarNumber.GetHashCode();
      hash = hash * 23 + EndBarNumber.GetHashCode();
      hash = hash * 23 + aggregation_.GetHashCode();
      hash = hash * 23 + startTimeFilter_.GetHashCode();
      hash = hash * 23 + endTimeFilter_.GetHashCode();
      hash = hash * 23 + multilplier_.GetHashCode();
      if (monthFilter_ != null)
      {
        foreach (int month in monthFilter_)
        {
          hash = hash * 23 + month.GetHashCode();
        }
      }
      if (dayFilter_ != null)
      {
        foreach (int day in dayFilter_)
        {
          hash = hash * 23 + day.GetHashCode();
        }
      }

      return hash;
    }

    /// <summary>
    /// The same-reference and null checks come first, so two nulls are equal and a null never
    /// reaches Equals.
    /// </summary>
    public static bool operator ==(CalculateNumberOfBars left, CalculateNumberOfBars right)
    {
      if (ReferenceEquals(left, right))
      {
        return true;
      }

      if (left is null || right is null)
      {
        return false;
      }

      return left.Equals(right);

    }

    public static bool operator !=(CalculateNumberOfBars left, CalculateNumberOfBars right)
    {
      return !(left == right);
    }
    /// <summary>
    /// True for Second, Minute and Hour, and also for Unknown, whose value is negative.
    /// </summary>
    bool IsIntraday { get { return (aggregation_ < Aggregation.Day); } }
    bool IsSecond { get { return (aggregation_ == Aggregation.Second); } }

    /// <summary>
    /// Both walks use this to start a new week once the distance from the current week's first
    /// counted day reaches seven days.
    /// </summary>
    public TimeSpan oneWeek = new TimeSpan(7, 0, 0, 0);

    /// <summary>
    /// Pass int.MaxValue for any bar number that is not set. With both unset, the range from start
    /// to end is counted. With endBarNumber set, counting runs forward from start; with only
    /// startBarNumber set, it runs backward from end.
    /// </summary>
    public CalculateNumberOfBars(DateTime start, int startBarNumber, DateTime end, int endBarNumber, List<int> DayFilter, List<int> MonthFilter, DateTime? startTimeFilter, DateTime? endTimeFilter, Aggregation aggregation, int multilplier = 1)
    {
      StartBarNumber = startBarNumber;
      EndBarNumber = endBarNumber;
      aggregation_ = aggregation;
      start_ = start;
      end_ = end;
      dayFilter_ = DayFilter;
      monthFilter_ = MonthFilter;
      noTimeFilter = !IsIntraday || !startTimeFilter.HasValue || !endTimeFilter.HasValue;
      // Only hours, minutes and seconds are kept. A missing start defaults to 00:00:00 and a
      // missing end to 23:59:59, giving a window that covers the whole day.
      startTimeFilter_ = !startTimeFilter.HasValue ? new DateTime(1, 1, 1) :
        new DateTime(1, 1, 1, startTimeFilter.Value.Hour, startTimeFilter.Value.Minute, startTimeFilter.Value.Second);
      endTimeFilter_ = !endTimeFilter.HasValue ? new DateTime(1, 1, 1, 23, 59, 59) :
        new DateTime(1, 1, 1, endTimeFilter.Value.Hour, endTimeFilter.Value.Minute, endTimeFilter.Value.Second);
      multilplier_ = multilplier;
    }

    /// <summary>
    /// A null filter accepts every month number.
    /// </summary>
    bool validMonth(int iMonth)
    {
      return monthFilter_ == null || monthFilter_.Contains(iMonth);
    }

    /// <summary>
    /// A null filter accepts every weekday; the values checked come from ConvertDayOfWeek.
    /// </summary>
    bool validDay(int iDay)
    {
      return dayFilter_ == null || dayFilter_.Contains(iDay);
    }

    //this method special for onedaydownloadfull method, its not general IsNumberOfBarsAllowed() method
    public bool IsNumberOfBarsAllowed()
    {
      //set to true because on already downloaded data we always return true
      bool bNumberOfBarsAllowed = true;
      // Equals(null) is false, so the first call always computes. Later calls with an equal
      // instance skip the calendar walk.
      if (this.Equals(previous))
      {
        return previous.bIsNumberOfBarsAllowed;
      }

      CommonUtility.STimeNumbers Result = GetNumberOfBars();

      // Aggregations without a case, such as Unknown and Value, keep the default of true.
      switch (aggregation_)
      {
        case Aggregation.Year:
          bNumberOfBarsAllowed = Result.Years <= MaxYearNumber;
          break;
        case Aggregation.Quarter:
          // With the 250-month cap, this allows up to 62 counted months.
          bNumberOfBarsAllowed = Result.Months <= MaxMonthNumber / 4;
          break;
        case Aggregation.Month:
        case Aggregation.MonthAvg:
          bNumberOfBarsAllowed = Result.Months <= MaxMonthNumber;
          break;
        case Aggregation.Week:
        case Aggregation.WeekAvg:
          bNumberOfBarsAllowed = Result.Weeks <= MaxWeekNumber;
          break;
        case Aggregation.Day:
          bNumberOfBarsAllowed = Result.Days <= MaxDaysNumber;
          break;
        case Aggregation.Hour:
          bNumberOfBarsAllowed = Result.IntradayBars <= MaxHourNumber;
          break;
        // Bar sizes under 60 minutes are allowed 21661 bars (MaxMinutesNumber plus 60); larger
        // sizes use the hourly cap of 17568.
        case Aggregation.Minute:
          //in special case if they ask for 120 or 5 minute,
          //because when BarSize is 2min need one more minute,because is two times more information as hour
          //second is condition if startdate is smal and enddate larg then we can't match those two conditions startDate - endDate < 21601
          if (multilplier_ < 60)
            bNumberOfBarsAllowed = Result.IntradayBars <= (MaxMinutesNumber + 60);
          else
            bNumberOfBarsAllowed = Result.IntradayBars <= MaxHourNumber;
          break;
        case Aggregation.Second:
          bNumberOfBarsAllowed = Result.Seconds <= MaxSecondsNumber;
          break;
      }

      // The verdict is stored on this instance, and this instance becomes previous, so an equal
      // instance that follows gets the verdict at once.
      bIsNumberOfBarsAllowed = bNumberOfBarsAllowed;
      previous = this;
      return bNumberOfBarsAllowed;
    }

    /// <summary>
    /// Picks the counter that matches the aggregation: Quarter counts four per year, and Unknown
    /// and Value give 0. Both walks call this in their loop tests to see whether a bar target has
    /// been reached.
    /// </summary>
    int GetCurrentBarNumber(STimeNumbers result)
    {
      int BarNumber = 0;
      switch (aggregation_)
      {
        case Aggregation.Year:
          BarNumber = result.Years;
          break;
        case Aggregation.Quarter:
          BarNumber = result.Years * 4;
          break;
        case Aggregation.Month:
        case Aggregation.MonthAvg:
          BarNumber = result.Months;
          break;
        case Aggregation.Week:
        case Aggregation.WeekAvg:
          BarNumber = result.Weeks;
          break;
        case Aggregation.Day:
          BarNumber = result.Days;
          break;
        case Aggregation.Hour:
          BarNumber = result.IntradayBars;
          break;
        case Aggregation.Minute:
          BarNumber = result.IntradayBars;
          break;
        case Aggregation.Second:
          BarNumber = result.Seconds;
          break;
      }
      return BarNumber;
    }

    /// <summary>
    /// True in bar-count mode, where the walk stops on a bar target rather than on a date.
    /// </summary>
    bool InBars { get { return (StartBarNumber < int.MaxValue || EndBarNumber < int.MaxValue); } }
    /// <summary>
    /// Returns the single counter that matches the aggregation, for example Days for Day or
    /// IntradayBars for Minute.
    /// </summary>
    public int GetNumberOfBarsAsInt()
    {
      STimeNumbers result = GetNumberOfBars();
      return GetCurrentBarNumber(result);
    }

    /// <summary>
    /// A set EndBarNumber means counting forward from start_. Otherwise the walk runs backward from
    /// end_, either to start_ or until StartBarNumber bars are counted.
    /// </summary>
    public STimeNumbers GetNumberOfBars()
    {
      if (EndBarNumber < int.MaxValue)
      {
        return GetNumberOfBarsInFuture();
      }
      else
      {
        return GetNumberOfBarsInPast();
      }
    }

    /// <summary>
    /// Walks backward from end_ one day at a time, year by year and month by month. In date mode it
    /// stops after start_'s date; in bar mode it stops once the aggregation's counter reaches
    /// StartBarNumber.
    /// </summary>
    public STimeNumbers GetNumberOfBarsInPast()
    {
      STimeNumbers result = new STimeNumbers();

      // A reversed range yields all-zero counts. This check is skipped when either date is
      // NonValidDT.
      if (start_ != NonValidDT && end_ != NonValidDT && end_ < start_)
        return result;

      int yearNum = end_.Year;
      int monthNum = end_.Month;
      int dayNum = end_.Day;
      DateTime? lastDayWithData = null;
      DateTime? lastWeekWithData = null;

      while ((!InBars && yearNum >= start_.Year) || (InBars && GetCurrentBarNumber(result) < StartBarNumber))
      {
        while (monthNum <= 12 && ((!InBars && (yearNum > start_.Year || (yearNum == start_.Year && monthNum >= start_.Month))) || (InBars && GetCurrentBarNumber(result) < StartBarNumber)))
        {
          // A filtered-out month is skipped whole: step back one month, wrapping from January to
          // December of the previous year, and restart at that month's last day.
          if (!validMonth(monthNum))
          {
            if (monthNum > 1)
              monthNum--;
            else
            {
              yearNum--;
              monthNum = 12;
            }
            dayNum = GetDaysInMonth(monthNum, yearNum);
            continue;
          }
          else if (!InBars && yearNum == start_.Year && monthNum < start_.Month)
          {
            break;
          }

          // Days run down to 1, starting from the month's last day, or from end_'s day in the
          // first month.
          while (dayNum > 0)
          {
            DateTime curDate = new DateTime(yearNum, monthNum, dayNum);
            // Only weekdays accepted by the day filter add to any counter.
            if (validDay(ConvertDayOfWeek(curDate.DayOfWeek)))
            {
              result.Days++;

              // The first counted day opens one week, month and year. Later days open a new month
              // or year on a calendar change, and a new week once seven days separate them from
              // the week's first counted day. For example, counting back from Friday the 14th, the
              // 7th opens week 2.
              if (lastDayWithData == null)
              {
                result.Weeks = result.Months = result.Years = 1;
                lastWeekWithData = curDate;
              }
              else
              {
                if (lastDayWithData.Value.Year != curDate.Year)
                  result.Years++;
                if (lastDayWithData.Value.Month != curDate.Month || lastDayWithData.Value.Year != curDate.Year || lastDayWithData.Value.Month != curDate.Month)
                  result.Months++;
                if (lastWeekWithData - curDate >= oneWeek)
                {
                  lastWeekWithData = curDate;
                  result.Weeks++;
                }
              }
              lastDayWithData = curDate;

              // s is the later bound: the end of curDate, or end_ on end_'s date. e is the earlier
              // bound: curDate's midnight, or start_ on start_'s date. In bar mode e is always
              // midnight.
              if (IsSecond)
              {
                DateTime s = (CompareDate(end_, curDate) == 1) ? new DateTime(curDate.Year, curDate.Month, curDate.Day, 23, 59, 59) : end_;
                DateTime e = ((InBars) || CompareDate(start_, curDate) == -1) ? curDate : start_;
                TimeSpan maxBarSpan = s - e;
                result.Seconds += (int)maxBarSpan.TotalSeconds;
                // Seconds is capped at the bar target. Minutes and Hours then grow by the running
                // Seconds and Minutes totals, not by this day's span alone.
                if (InBars && result.Seconds > StartBarNumber)
                {
                  result.Seconds = StartBarNumber;
                }
                else if (result.Seconds > EndBarNumber)
                {
                  result.Seconds = EndBarNumber;
                }
                result.Minutes += result.Seconds / 60;
                result.Hours += result.Minutes / 60;
              }
              else if (IsIntraday)
              {
                DateTime s = (CompareDate(end_, curDate) == 1) ? new DateTime(curDate.Year, curDate.Month, curDate.Day, 23, 59, 59) : end_;
                DateTime e = ((InBars) || CompareDate(start_, curDate) == -1) ? curDate : start_;
                // DayFiltering takes the earlier bound first, so e is passed before s here.
                int TotalMinutes = DayFiltering(e, s);
                int TotalHours = (int)Math.Ceiling(TotalMinutes / 60.0);
                int BarsNumber = 0;
                // Bars are rounded up. For example, a full day with the default window gives 1440
                // minutes, which is 288 five-minute bars or 24 one-hour bars.
                if (aggregation_ == Aggregation.Minute)
                {
                  BarsNumber = (int)Math.Ceiling((double)TotalMinutes / multilplier_);
                }
                else if (aggregation_ == Aggregation.Hour)
                {
                  BarsNumber = (int)Math.Ceiling(TotalMinutes / 60.0 / multilplier_);
                }
                else
                {
                  // Any other intraday aggregation, such as Unknown, resets the bar count and
                  // contributes no bars.
                  result.IntradayBars = 0;
                }
                // Whole days are added while the total stays below the target; in date mode the
                // target is int.MaxValue.
                if (result.IntradayBars + BarsNumber < StartBarNumber)
                {
                  result.Minutes += TotalMinutes;
                  result.Hours += TotalHours;
                  result.IntradayBars += BarsNumber;
                }
                else
                {
                  // The last day is cut to the bars still missing. For example, a target of 300
                  // five-minute bars with 288 already counted adds 5 * 12 = 60 minutes and one
                  // hour, then sets the count to 300 and leaves the day loop.
                  if (aggregation_ == Aggregation.Minute)
                  {
                    int lastMinutes = multilplier_ * (StartBarNumber - result.IntradayBars);
                    result.Minutes += lastMinutes;
                    result.Hours += (int)Math.Ceiling(lastMinutes / 60.0);
                  }
                  else if (aggregation_ == Aggregation.Hour)
                  {
                    int lastHours = multilplier_ * (StartBarNumber - result.IntradayBars);
                    result.Hours += lastHours;
                    result.Minutes += lastHours * 60;
                  }
                  result.IntradayBars = StartBarNumber;
                  break;
                }
              }
            }
            // Leave the day loop once the bar target is reached or, in date mode, once start_'s
            // date has been counted.
            if ((InBars && GetCurrentBarNumber(result) >= StartBarNumber) || (!InBars && dayNum == start_.Day && monthNum == start_.Month && yearNum == start_.Year))
              break;
            dayNum--;
          }
          // January ends the month loop; the outer loop then moves to December of the previous
          // year.
          if (monthNum <= 1)
            break;
          monthNum--;
          dayNum = GetDaysInMonth(monthNum, yearNum);
        }
        yearNum--;
        // DateTime starts at year 1, so the walk ends there.
        if (yearNum == 0)//avoiding requests for non-existing years
          break;
        monthNum = 12;
        dayNum = GetDaysInMonth(monthNum, yearNum);
      }
      return result;
    }

    /// <summary>
    /// Mirrors GetNumberOfBarsInPast but walks forward from start_, until end_'s date or until the
    /// aggregation's counter reaches EndBarNumber.
    /// </summary>
    public STimeNumbers GetNumberOfBarsInFuture()
    {
      STimeNumbers result = new STimeNumbers();

      int yearNum = start_.Year;
      int monthNum = start_.Month;
      int dayNum = start_.Day;
      DateTime? lastDaysWithData = null;
      DateTime? lastWeekWithData = null;

      while ((!InBars && yearNum <= end_.Year) || (InBars && GetCurrentBarNumber(result) < EndBarNumber))
      {
        while (monthNum >= 1 && ((!InBars && (yearNum < end_.Year || (yearNum == end_.Year && monthNum <= end_.Month))) || (InBars && GetCurrentBarNumber(result) < EndBarNumber)))
        {
          // A filtered-out month is skipped: move to the next month, wrapping from December to
          // January of the next year, and start at day 1.
          if (!validMonth(monthNum))
          {
            if (monthNum < 12)
              monthNum++;
            else
            {
              yearNum++;
              monthNum = 1;
            }
            dayNum = 1;
            continue;
          }
          else if (!InBars && yearNum == end_.Year && monthNum > end_.Month)
          {
            break;
          }
          while (dayNum <= GetDaysInMonth(monthNum, yearNum))
          {
            // curDate is the last second of the day, so it serves directly as the later bound of
            // the day's span.
            DateTime curDate = new DateTime(yearNum, monthNum, dayNum, 23, 59, 59);

            if (validDay(ConvertDayOfWeek(curDate.DayOfWeek)))
            {
              result.Days++;

              if (lastDaysWithData == null)
              {
                result.Weeks = result.Months = result.Years = 1;
                lastWeekWithData = curDate;
              }
              else
              {
                if (lastDaysWithData.Value.Year != curDate.Year)
                  result.Years++;
                if (lastDaysWithData.Value.Month != curDate.Month || lastDaysWithData.Value.Year != curDate.Year || lastDaysWithData.Value.Month != curDate.Month)
                  result.Months++;
                // Week counting mirrors the backward walk, measuring forward from the week's first
                // counted day.
                if (curDate - lastWeekWithData >= oneWeek)
                {
                  lastWeekWithData = curDate;
                  result.Weeks++;
                }
              }
              lastDaysWithData = curDate;

              if (IsSecond)
              {
                // s is the earlier bound: midnight of curDate, or start_ on start_'s date. e is
                // the end of curDate, or end_ on end_'s date when counting by dates.
                DateTime s = (CompareDate(start_, curDate) == -1) ? curDate.Date : start_;
                DateTime e = (InBars || CompareDate(end_, curDate) == 1) ? curDate : end_;
                TimeSpan maxBarSpan = e - s;
                result.Seconds += (int)maxBarSpan.TotalSeconds;
                // Seconds is capped at EndBarNumber, which is int.MaxValue when no bar target is
                // set.
                if (result.Seconds > EndBarNumber)
                {
                  result.Seconds = EndBarNumber;
                }
                result.Minutes += result.Seconds / 60;
                result.Hours += result.Minutes / 60;
              }
              else if (IsIntraday)
              {
                DateTime s = (CompareDate(start_, curDate) == -1) ? curDate.Date : start_;
                DateTime e = (InBars || CompareDate(end_, curDate) == 1) ? curDate : end_;
                // Bars are computed as in the backward walk but stop at EndBarNumber, with the
                // last day cut to the bars still missing.
                int TotalMinutes = DayFiltering(s, e);
                int TotalHours = (int)Math.Ceiling(TotalMinutes / 60.0);
                int BarsNumber = 0;
                if (aggregation_ == Aggregation.Minute)
                {
                  BarsNumber = (int)Math.Ceiling((double)TotalMinutes / multilplier_);
                }
                else if (aggregation_ == Aggregation.Hour)
                {
                  BarsNumber = (int)Math.Ceiling(TotalMinutes / 60.0 / multilplier_);
                }
                else
                {
                  result.IntradayBars = 0;
                }
                if (result.IntradayBars + BarsNumber < EndBarNumber)
                {
                  result.Minutes += TotalMinutes;
                  result.Hours += TotalHours;
                  result.IntradayBars += BarsNumber;
                }
                else
                {
                  if (aggregation_ == Aggregation.Minute)
                  {
                    int lastMinutes = multilplier_ * (EndBarNumber - result.IntradayBars);
                    result.Minutes += lastMinutes;
                    result.Hours += (int)Math.Ceiling(lastMinutes / 60.0);
                  }
                  else if (aggregation_ == Aggregation.Hour)
                  {
                    int lastHours = multilplier_ * (EndBarNumber - result.IntradayBars);
                    result.Hours += lastHours;
                    result.Minutes += lastHours * 60;
                  }
                  result.IntradayBars = EndBarNumber;
                  break;
                }
              }
            }
            // Stop the day loop at the bar target or, in date mode, after end_'s date.
            if ((InBars && GetCurrentBarNumber(result) >= EndBarNumber) || (!InBars && dayNum == end_.Day && monthNum == end_.Month && yearNum == end_.Year))
              break;
            dayNum++;
          }
          // December ends the month loop; the outer loop moves to January 1 of the next year.
          if (monthNum >= 12)
            break;
          monthNum++;
          dayNum = 1;
        }
        yearNum++;
        monthNum = 1;
        dayNum = 1;
      }

      return result;
    }

    /// <summary>
    /// Counts the minutes from s to e that fall inside the time-of-day window, where s is the
    /// earlier of two times on the same day. Both end minutes are included.
    /// </summary>
    int DayFiltering(DateTime s, DateTime e)
    {
      int TotalMinutes = 0;
      if (startTimeFilter_ <= endTimeFilter_)
      {
        // In a same-day window, s is clamped up to the window start and e down to the window end.
        // For example, a 09:30–16:00 window over a whole day gives 390 + 1 = 391 minutes.
        if (CompareTime(s, startTimeFilter_) == -1)
        {
          s = new DateTime(s.Year, s.Month, s.Day, startTimeFilter_.Hour, startTimeFilter_.Minute, startTimeFilter_.Second);
        }
        if (CompareTime(e, endTimeFilter_) == 1)
        {
          e = new DateTime(e.Year, e.Month, e.Day, endTimeFilter_.Hour, endTimeFilter_.Minute, endTimeFilter_.Second);
        }
        TotalMinutes = (int)(e - s).TotalMinutes + 1;
        // A span wholly outside the window gives a negative difference, which is floored to 0.
        if (TotalMinutes < 0)
        {
          TotalMinutes = 0;
        }
      }
      else // overnight 
      {
        // For an overnight window such as 18:00–05:00, count the morning part up to the window end
        // and the evening part from the window start. A whole day gives 301 + 360 = 661 minutes.
        if (CompareTime(s, endTimeFilter_) == -1)
        {
          DateTime endTime = new DateTime(s.Year, s.Month, s.Day, endTimeFilter_.Hour, endTimeFilter_.Minute, endTimeFilter_.Second);
          TotalMinutes = (int)(endTime - s).TotalMinutes + 1;
        }
        if (CompareTime(e, startTimeFilter_) == 1)
        {
          // This uses s's date; in both walks, e comes from the same day.
          DateTime startTime = new DateTime(s.Year, s.Month, s.Day, startTimeFilter_.Hour, startTimeFilter_.Minute, startTimeFilter_.Second);
          TotalMinutes += (int)(e - startTime).TotalMinutes + 1;
        }
      }
      return TotalMinutes;
    }
    /// <summary>
    /// Compares time of day only, and NonValidDT sorts before everything. A 00:00:00 filter, stored
    /// on 1 January of year 1, equals NonValidDT, so it compares below any real time and still
    /// never clamps s.
    /// </summary>
    int CompareTime(DateTime tmLeft, DateTime tmRight)
    {
      if (tmLeft == NonValidDT && tmRight == NonValidDT)
      {
        return 0;
      }
      else if (tmLeft == NonValidDT)
      {
        return -1;
      }
      else if (tmRight == NonValidDT)
      {
        return 1;
      }
      DateTime left = new DateTime(1, 1, 1, tmLeft.Hour, tmLeft.Minute, tmLeft.Second);
      DateTime right = new DateTime(1, 1, 1, tmRight.Hour, tmRight.Minute, tmRight.Second);
      if (left > right)
      {
        return 1;
      }
      else if (left == right)
      {
        return 0;
      }

      return -1;
    }
    /// <summary>
    /// Compares calendar dates only, with the same NonValidDT rules as CompareTime. The walks use
    /// it to tell whether curDate is end_'s or start_'s date.
    /// </summary>
    int CompareDate(DateTime tmLeft, DateTime tmRight)
    {
      if (tmLeft == NonValidDT && tmRight == NonValidDT)
      {
        return 0;
      }
      else if (tmLeft == NonValidDT)
      {
        return -1;
      }
      else if (tmRight == NonValidDT)
      {
        return 1;
      }
      DateTime left = tmLeft.Date;
      DateTime right = tmRight.Date;
      if (left > right)
      {
        return 1;
      }
      else if (left == right)
      {
        return 0;
      }

      return -1;
    }
    /// <summary>
    /// Returns 0 for an invalid month. February follows the Gregorian rule: 29 days in 2024 and
    /// 2000, but 28 in 1900.
    /// </summary>
    int GetDaysInMonth(int month, int year)
    {
      int days = 0;
      if (month < 1 || month > 12)
      {
        return days;
      }

      if (month != 2)
      {
        return MonthDays[month];
      }
      if (((year % 400 == 0) || ((year % 100 != 0) && (year % 4 == 0))))
      {
        days = 29;
      }
      else
      {
        days = 28;
      }

      return days;
    }

    /// <summary>
    /// Renumbers weekdays Monday = 0 through Sunday = 6 to match the day filter; Sunday's -1
    /// becomes 6.
    /// </summary>
    int ConvertDayOfWeek(System.DayOfWeek dow)
    {
      int nDoW = ((int)dow) - 1; // to get Monday as first day in week
      if (nDoW < 0)
      {
        nDoW = System.DayOfWeek.Saturday - System.DayOfWeek.Sunday;
      }
      return nDoW;
    }
  }
}
