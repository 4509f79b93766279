using System;
using CU;
using CU.Core;
using CU.Seasonality;
using Xunit;

namespace BackEnd.Tests.Core
{
    /// <summary>Seasonality layouts built from a timeline.</summary>
    public class SeasonalityTests
    {
        static readonly CoreArray<DateTime> Timeline =
            new CoreArray<DateTime>(new[] { new DateTime(2020, 1, 6, 10, 0, 0), new DateTime(2020, 2, 7, 11, 0, 0) });

        [Fact]
        public void MonthFilterLeavesOtherMonthsOutOfTheLayout()
        {
            var dateBuilder = new CUSeasonalityDateBuilder();
            dateBuilder.SetTimelineMonthFilter(new CUMonthSet(1));
            dateBuilder.SetTimeline(Timeline);
            Assert.Equal(1, dateBuilder.DetailCount);

            var yearBuilder = new CUSeasonalityYearBuilder();
            yearBuilder.SetTimelineMonthFilter(new CUMonthSet(1));
            yearBuilder.SetTimeline(Timeline);
            Assert.Equal(1, yearBuilder.DetailCount);
        }
    }
}
