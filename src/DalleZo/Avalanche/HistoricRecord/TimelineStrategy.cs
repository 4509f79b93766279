using DalleZo.Avalanche.TimeSeriesSuite;
using System;
using System.Collections.Generic;

namespace DalleZo.Avalanche.HistoricRecord
{
    /// <summary>
    /// Base of the ways a historic record builds its common timeline from its series (calendar,
    /// union, intersection): holds the time range, the series and the day-of-week mask.
    /// </summary>
    abstract class TimelineStrategy
    {
        protected TimeRangeSpec myTimeRange;
        protected List<RangedTimeSeries> myTimeSeriesList;
        protected DayOfWeekMask myDayOfWeekMask;

        protected TimelineStrategy(TimeRangeSpec timeRange, List<RangedTimeSeries> timeSeriesList, DayOfWeekMask dowMask)
        {
            myTimeRange = timeRange;
            myTimeSeriesList = timeSeriesList;
            myDayOfWeekMask = dowMask;
        }

        public abstract List<DateTime> CalculateTimeline();
    }
}
