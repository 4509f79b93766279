/*
 * Cuts a time series into seasons for display and builds a label for each season.
 * GetSeasonalityTimeline hands the raw timeline to CUSeasonalityBuilder and returns its one-season
 * timeline and its labels. UpdateSeasonalityValues takes the full timeline and a short one-season
 * timeline and rebuilds the value rows season by season, so each season follows the short
 * timeline's bars. Timeline points and value rows are matched by index, so the two lists must stay
 * the same length and in the same order. Intraday data is cut into day-sized seasons, with null
 * rows filling missing bars. Other data is cut into year-sized seasons, with a null placeholder
 * row for the leap day.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CU.Seasonality;
using DORLABEX.Base;
using DORLABEX.Base.Enums;

namespace UI.Managers
{
    public class SeasonalityHelper
    {
        /// <summary>
        /// Labels each day in "dd MMM yyyy" form, walking back from the later decoded bound to the
        /// earlier one, with the later bound first. The two bounds may come in either order. The
        /// earlier bound itself is not labelled, because the loop stops once it is reached.
        /// Example: bounds three days apart give three labels, the later bound and the two days
        /// before it. Returns null when the decoder rejects the pair or when either bound is not a
        /// concrete DateTime.
        /// </summary>
        private static List<string> decodeSeasons(EAggregation agg, int aggCount, XLTimeSeriesPeriod start, XLTimeSeriesPeriod end)
        {
            XLTimeSeriesPeriodDecoder kd = new XLTimeSeriesPeriodDecoder(start.GetView(), end.GetView(), agg, aggCount);
            if (!kd.IsValid) return null;
            if (!kd.IsStartDT || !kd.IsEndDT) return null;
            // The bounds are put in order first, so the loop always walks backwards from the later
            // one and ends.
            DateTime minTime = (kd.EndDT < kd.StartDT) ? kd.EndDT : kd.StartDT;
            DateTime maxTime = (kd.EndDT < kd.StartDT) ? kd.StartDT : kd.EndDT;
            List<string> seasons = new List<string>();
            for (DateTime dd = maxTime; dd > minTime; dd = dd.AddDays(-1))
            {
                seasons.Add(dd.ToString("dd MMM yyyy"));
            }
            return seasons;
        }

        /// <summary>
        /// Возвращает все даты, только не время
        /// </summary>
        private static List<DateTime> selectDistinctDates(List<DateTime> times)
        {
            List<DateTime> result =new List<DateTime>();
            // The dictionary is only used to remember dates already seen. Each calendar date is
            // kept once, in the order it first appears, so a descending input gives descending
            // dates. An empty input gives an empty list.
            Dictionary<DateTime, DateTime> localDict = new Dictionary<DateTime, DateTime>();

            foreach (var item in times)
            {
                var date = item.Date;
                if (!localDict.ContainsKey(date))
                {
                    localDict.Add(date, date);
                    result.Add(date);
                }
            }

            return result;
        }

        /// <summary>
        /// Селектит все даты из списка точек. Только интрадей.
        /// </summary>
        private static List<string> selectIntradaySeasons(List<DateTime> times)
        {
            List<string> result =new List<string>();
            // Gives one label per distinct calendar day, in the input's first-seen order, so many
            // bars on one day produce a single label.
            var selected = selectDistinctDates(times);

            foreach (var item in selected)
            {
                result.Add(item.ToString("dd MMM yyyy"));
            }

            return result;
        }

        /// <summary>
        /// All the cutting is done by CUSeasonalityBuilder. This method gives it the raw timeline,
        /// the intraday flag taken from the aggregation and the first timeline point as its top
        /// time. It then reads back the builder's seasons and seasonality timeline.
        /// </summary>
        public static DateTime[] GetSeasonalityTimeline(DateTime[] timeline, EAggregation aggregation,
                                                        XLTimeSeriesPeriod startPeriod, XLTimeSeriesPeriod endPeriod,
                                                        out List<string> seasons)
        {
            CUSeasonalityBuilder builder = new CUSeasonalityBuilder();
            builder.OriginalTimeline = timeline;
            builder.IsIntraday = aggregation.IsIntraday();
            // When the timeline is empty it has no first point, so the current local time is used
            // as the top time.
            builder.TopTime = timeline.Length > 0 ? timeline[0] : DateTime.Now;
            builder.Build();

            // The builder's seasons are copied into a new list, so the caller gets its own list
            // rather than the builder's collection.
            seasons = new List<string>(builder.Seasons);
            return builder.SeasonalityTimeline;
        }

        /// <summary>
        /// Rebuilds values so its rows follow the short timeline season after season, with the
        /// latest season first. The ref parameter may come back pointing to a new list. Row i of
        /// values must belong to point i of fullTimeline. fullTimeline is sorted into a new local
        /// list, so the caller's list sees neither the sort nor the leap-day markers added below.
        /// The short timeline is read latest first. In the yearly case, rows are only regrouped
        /// when shouldUpdateValues is set.
        /// </summary>
        public static void UpdateSeasonalityValues(List<DateTime> fullTimeline, DateTime[] shortTimeLine, ref IList<IList<object>> values, bool isDescending, bool isIntraday = false, bool shouldUpdateValues = false)
        {
            try
            {
                fullTimeline = fullTimeline.OrderByDescending(x => x).ToList();
                // Rows that arrive oldest first are reversed into a new list, so row i lines up
                // with the i-th latest point of the descending timeline.
                if (!isDescending)
                    values = values.Reverse().ToList();

                if (isIntraday)
                {
                    // The calendar days of the latest and earliest points set where the walk
                    // starts and stops. Each pass of the outer loop builds one season, beginning
                    // on currentDate.
                    DateTime currentDate = new DateTime(fullTimeline[0].Year, fullTimeline[0].Month, fullTimeline[0].Day);
                    DateTime endDate = new DateTime(fullTimeline[fullTimeline.Count -1].Year, fullTimeline[fullTimeline.Count - 1].Month, fullTimeline[fullTimeline.Count - 1].Day);
                    IList<IList<object>> valuesNew = new List<IList<object >>();
                    while (currentDate >= endDate)
                    {

                        for (int i = 0; i <= shortTimeLine.Count() - 1; i++)
                        {

                            // The short timeline runs latest first, so when the day changes
                            // between two neighbouring bars, the later-listed bar belongs to the
                            // previous calendar day. Example: bars running from day D 09:00 back
                            // to day D-1 10:00 move currentDate from D to D-1 once during the
                            // pass.
                            if (i > 0)
                                if (shortTimeLine[i].Day != shortTimeLine[i - 1].Day)
                                    currentDate = currentDate.AddDays(-1);
                            // Seconds are set to zero, so a full-timeline point matches only if it
                            // has the same date, hour and minute and zero seconds.
                            DateTime fullTimeLineBar = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, shortTimeLine[i].Hour, shortTimeLine[i].Minute, 0);

                            int index = fullTimeline.FindIndex(x=> x == fullTimeLineBar);
                            if (index > -1)
                            {
                                valuesNew.Add(values[index]);
                            }
                            else
                            {
                                // A missing bar gets a row of nulls as wide as the first row. This
                                // keeps every season at exactly one row per short-timeline bar.
                                var e = new List<object>();
                                foreach (var item in values.First())
                                {
                                    e.Add(null);
                                }
                                valuesNew.Add(e);
                            }
                        }

                        // A short timeline inside one day does not move currentDate during the
                        // pass, so it steps back one day here. A timeline that crosses midnight
                        // has already stepped back inside the loop. Its next season therefore
                        // starts on the day the last one ended, for example D-1 and then D-2.
                        if (shortTimeLine[0].Day == shortTimeLine[shortTimeLine.Count() - 1].Day)
                            currentDate = currentDate.AddDays(-1);
                    }
                    // The list that values points to is cleared and refilled. It ends with one row
                    // per short bar per pass, so 3 passes over 24 bars give 72 rows.
                    values.Clear();
                    foreach (var item in valuesNew)
                    {
                        values.Add(item);
                    }
                }
                else
                {
                    //Нужно ли добавлять в сезонность високосный день
                    if(shortTimeLine.Any(x => x.Month== 2 && x.Day == 29))
                        for (var year = Math.Min(fullTimeline.First().Year, fullTimeline.Last().Year); year <= Math.Max(fullTimeline.First().Year, fullTimeline.Last().Year); year++)
                        {
                                if (!fullTimeline.Any(x => x.Month == 2 && x.Day == 29 && x.Year == Convert.ToInt32(year)))
                                {
                                    var index = fullTimeline.FindIndex(x => x.Month == 2 && x.Day == 28 && x.Year == Convert.ToInt32(year));
                                    if (index > -1)
                                    {
                                        var e = new List<object>();
                                        foreach (var item in values.First())
                                        {
                                            e.Add(null);
                                        }
                                        values.Insert(index,e);
                                        fullTimeline.Insert(index,DateTime.MinValue);
                                    }
                                }
                        }

                    if (shouldUpdateValues)
                    {
                        IList<IList<object>> newValeus = new List<IList<object>>();
                        // The season window runs from the month and day of the short timeline's
                        // first bar back to the month and day of its last bar. Both ends are
                        // placed in the latest year of the data. If the end would come after the
                        // start, the season crosses a year boundary, so the end moves back one
                        // year. Example: a short timeline from month 3 back to month 4 gets its
                        // start in year Y and its end in year Y-1.
                        DateTime currentDateFullTimeline = new DateTime(fullTimeline[0].Year, shortTimeLine.First().Month, shortTimeLine.First().Day);
                        DateTime endDateFullTimeline = new DateTime(fullTimeline[0].Year, shortTimeLine.Last().Month, shortTimeLine.Last().Day);
                        if (currentDateFullTimeline < endDateFullTimeline)
                            endDateFullTimeline = endDateFullTimeline.AddYears(-1);

                        int fullTimeLineIndex = 0;
                        while (fullTimeLineIndex <= fullTimeline.Count - 1)
                        {
                            // Points later than the window start are skipped, and so are leap-day
                            // markers before the window.
                            while (fullTimeLineIndex <= fullTimeline.Count - 1)
                            {
                                if (fullTimeline[fullTimeLineIndex] <= currentDateFullTimeline && fullTimeline[fullTimeLineIndex] != DateTime.MinValue)
                                    break;
                                fullTimeLineIndex++;
                            }
                            // Points are taken down to and including the window end. Markers are
                            // always taken here, so the leap-day slot stays inside its season.
                            while (fullTimeLineIndex <= fullTimeline.Count - 1)
                            {
                                if (!(endDateFullTimeline > fullTimeline[fullTimeLineIndex]) || fullTimeline[fullTimeLineIndex] == DateTime.MinValue)
                                {
                                    newValeus.Add(values[fullTimeLineIndex]);
                                    fullTimeLineIndex++;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // The window moves back one year for the next season. Points that fall
                            // between this window's end and the next window's start are dropped by
                            // the skip loop.
                            currentDateFullTimeline = currentDateFullTimeline.AddYears(-1);
                            endDateFullTimeline = endDateFullTimeline.AddYears(-1);
                        }

                        // values ends up holding only the rows inside each yearly window, with the
                        // latest year first.
                        values.Clear();
                        foreach (var item in newValeus)
                        {
                            values.Add(item);
                        }
                    }
                }


            }
            catch (Exception)
            {

            }
        }






        /// <summary>
        /// Builds the season slice and its labels straight from the dates, without
        /// CUSeasonalityBuilder. The returned array holds the latest day (intraday) or the latest
        /// year of points, latest first. For fixed ranges, that year is trimmed to a month-and-day
        /// range. The seasons list gets one label per day or year, or one per pair of neighbouring
        /// days or years.
        /// </summary>
        public static DateTime[] GetSeasonalityTimeline_bak(DateTime[] timeline, EAggregation aggregation, XLTimeSeriesPeriod startPeriod, XLTimeSeriesPeriod endPeriod, out List<string> seasons)
        {
            
            List<DateTime> result = new List<DateTime>();
            seasons = new List<string>();
            try
            {
                var fullTimeline = timeline.ToList().OrderByDescending(x => x).ToList();

                int i = 0;
                if (aggregation.IsIntraday())
                {
                    // Only points strictly less than one day before the latest point are kept.
                    // Example: if the latest point is day D 15:00, the slice keeps points after
                    // D-1 15:00.
                    var endTime = fullTimeline[0].AddDays(-1);
                    while (i < fullTimeline.Count && fullTimeline[i] > endTime)
                    {

                        result.Add(fullTimeline[i++]);
                    }


                    List<DateTime> distinctDatesAll = selectDistinctDates(fullTimeline);


                    // Only the day of the month of the slice's first and last points is compared.
                    // If they match, every distinct date gets its own label; if not, neighbouring
                    // dates are paired.
                    if(result.First().Day==result.Last().Day)
                    {
                        var s = selectIntradaySeasons(fullTimeline);
                        if (s != null)
                        {
                            seasons = s;
                        }
                        else
                        {
                            for (int j = 0; j <= distinctDatesAll.Count - 2; j++)
                            {
                                seasons.Add($"{distinctDatesAll[j].ToString("dd MMM yyyy")}");
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j <= distinctDatesAll.Count - 2; j++)
                        {
                            // Each label reads earlier\later for a pair of neighbouring distinct
                            // dates, so n dates give n-1 labels.
                            seasons.Add($"{distinctDatesAll[j+1].ToString("dd MMM yyyy")}\\{distinctDatesAll[j].ToString("dd MMM yyyy")}");
                        }
                    }
                }
                else
                {
                    // The yearly slice keeps the points after the moment exactly one year before
                    // the latest point.
                    var endTime = fullTimeline[0].AddYears(-1);
                    while (i < fullTimeline.Count && fullTimeline[i] > endTime)
                    {
                        result.Add(fullTimeline[i++]);
                    }

                    //Данные за год
                    var identity = fullTimeline.Select(x => x.Year).Distinct().OrderByDescending(x => x).ToList();

                    //Нужно ли добавлять в сезонность високосный день
                    if (!result.Any(x => x.Month == 2 && x.Day == 29))
                    {
                        // If there is no leap day, FirstOrDefault returns DateTime.MinValue, whose
                        // Day is 1, so the Day test shows whether one was found. Because the list
                        // is descending, a found leap day is the most recent one.
                        var tmp = fullTimeline.FirstOrDefault(x => x.Month == 2 && x.Day == 29);
                        if (tmp.Day == 29)
                        {
                            // The leap day is inserted at the index of the day before it, so it
                            // sits just above that day in descending order.
                            var localIndex = result.FindIndex(x => x.Month == 2 && x.Day == 28);
                            result.Insert(localIndex, tmp);
                        }
                    }


                    // The slice is trimmed when the start is fixed and the end is either fixed or
                    // relative to today with zero delta. The month and day of each period are
                    // placed in the year of the latest kept point. If the end would come before
                    // the start, the start moves back one year.
                    if (startPeriod.RangeType.Value == ETimeRangeType.Fixed)
                    {
                        if (endPeriod.RangeType.Value == ETimeRangeType.Fixed ||
                            (endPeriod.RangeType.Value == ETimeRangeType.RelativeToToday && endPeriod.Delta.Value == 0)
                            )
                        {
                            DateTime start = new DateTime(result.First().Year, startPeriod.Time.Value.Month, startPeriod.Time.Value.Day);
                            DateTime end = new DateTime(result.First().Year, endPeriod.Time.Value.Month, endPeriod.Time.Value.Day);
                            if (end < start)
                                start = start.AddYears(-1);
                            // SkipWhile drops points after the end, along with any leap days at
                            // the head of the slice. TakeWhile then stops at the first point
                            // before the start. A leap day inside the range does not stop it.
                            result = result.SkipWhile(x => x > end || (x.Month == 2 && x.Day == 29)).TakeWhile(x => x >= start || (x.Month == 2 && x.Day == 29)).ToList();
                        }
                    }

                    // If the trimmed slice falls in one calendar year, each distinct year gets its
                    // own label. Otherwise neighbouring years are paired as earlier\later, so
                    // years Y, Y-1 and Y-2 give Y-1\Y and Y-2\Y-1.
                    if (result.First().Year == result.Last().Year)
                    {

                        for (int j = 0; j <= identity.Count - 1; j++)
                        {
                            seasons.Add($"{identity[j]}");
                        }
                    }
                    else
                    {

                        for (int j = 0; j <= identity.Count - 2; j++)
                        {
                            seasons.Add($"{identity[j + 1]}\\{identity[j]}");
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return result.ToArray();
        }

        /// <summary>
        /// Carries out the same steps as UpdateSeasonalityValues, with the same rules on order,
        /// leap-day markers and index matching between fullTimeline and values.
        /// </summary>
        public static void UpdateSeasonalityValues_bak(List<DateTime> fullTimeline, DateTime[] shortTimeLine, ref IList<IList<object>> values, bool isDescending, bool isIntraday = false, bool shouldUpdateValues = false)
        {
            try
            {
                fullTimeline = fullTimeline.OrderByDescending(x => x).ToList();
                if (!isDescending)
                    values = values.Reverse().ToList();

                if (isIntraday)
                {
                    DateTime currentDate = new DateTime(fullTimeline[0].Year, fullTimeline[0].Month, fullTimeline[0].Day);
                    DateTime endDate = new DateTime(fullTimeline[fullTimeline.Count - 1].Year, fullTimeline[fullTimeline.Count - 1].Month, fullTimeline[fullTimeline.Count - 1].Day);
                    IList<IList<object>> valuesNew = new List<IList<object>>();
                    while (currentDate >= endDate)
                    {

                        for (int i = 0; i <= shortTimeLine.Count() - 1; i++)
                        {

                            if (i > 0)
                                if (shortTimeLine[i].Day != shortTimeLine[i - 1].Day)
                                    currentDate = currentDate.AddDays(-1);
                            DateTime fullTimeLineBar = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, shortTimeLine[i].Hour, shortTimeLine[i].Minute, 0);

                            int index = fullTimeline.FindIndex(x => x == fullTimeLineBar);
                            if (index > -1)
                            {
                                valuesNew.Add(values[index]);
                            }
                            else
                            {
                                var e = new List<object>();
                                foreach (var item in values.First())
                                {
                                    e.Add(null);
                                }
                                valuesNew.Add(e);
                            }
                        }

                        // A short timeline inside one day moves back a whole day after each pass.
                        // A timeline that crosses midnight has already moved back inside the pass.
                        if (shortTimeLine[0].Day == shortTimeLine[shortTimeLine.Count() - 1].Day)
                            currentDate = currentDate.AddDays(-1);
                    }
                    values.Clear();
                    foreach (var item in valuesNew)
                    {
                        values.Add(item);
                    }
                }
                else
                {
                    //Нужно ли добавлять в сезонность високосный день
                    if (shortTimeLine.Any(x => x.Month == 2 && x.Day == 29))
                        for (var year = Math.Min(fullTimeline.First().Year, fullTimeline.Last().Year); year <= Math.Max(fullTimeline.First().Year, fullTimeline.Last().Year); year++)
                        {
                            if (!fullTimeline.Any(x => x.Month == 2 && x.Day == 29 && x.Year == Convert.ToInt32(year)))
                            {
                                var index = fullTimeline.FindIndex(x => x.Month == 2 && x.Day == 28 && x.Year == Convert.ToInt32(year));
                                if (index > -1)
                                {
                                    var e = new List<object>();
                                    foreach (var item in values.First())
                                    {
                                        e.Add(null);
                                    }
                                    values.Insert(index, e);
                                    // The marker keeps fullTimeline the same length as values. The
                                    // regrouping loops below recognise it and never compare it as
                                    // a real date.
                                    fullTimeline.Insert(index, DateTime.MinValue);
                                }
                            }
                        }

                    if (shouldUpdateValues)
                    {
                        IList<IList<object>> newValeus = new List<IList<object>>();
                        DateTime currentDateFullTimeline = new DateTime(fullTimeline[0].Year, shortTimeLine.First().Month, shortTimeLine.First().Day);
                        DateTime endDateFullTimeline = new DateTime(fullTimeline[0].Year, shortTimeLine.Last().Month, shortTimeLine.Last().Day);
                        if (currentDateFullTimeline < endDateFullTimeline)
                            endDateFullTimeline = endDateFullTimeline.AddYears(-1);

                        int fullTimeLineIndex = 0;
                        while (fullTimeLineIndex <= fullTimeline.Count - 1)
                        {
                            while (fullTimeLineIndex <= fullTimeline.Count - 1)
                            {
                                if (fullTimeline[fullTimeLineIndex] <= currentDateFullTimeline && fullTimeline[fullTimeLineIndex] != DateTime.MinValue)
                                    break;
                                fullTimeLineIndex++;
                            }
                            while (fullTimeLineIndex <= fullTimeline.Count - 1)
                            {
                                if (!(endDateFullTimeline > fullTimeline[fullTimeLineIndex]) || fullTimeline[fullTimeLineIndex] == DateTime.MinValue)
                                {
                                    newValeus.Add(values[fullTimeLineIndex]);
                                    fullTimeLineIndex++;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // Both ends of the window move back together, so each season keeps the
                            // same length in days.
                            currentDateFullTimeline = currentDateFullTimeline.AddYears(-1);
                            endDateFullTimeline = endDateFullTimeline.AddYears(-1);
                        }

                        values.Clear();
                        foreach (var item in newValeus)
                        {
                            values.Add(item);
                        }
                    }
                    
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
