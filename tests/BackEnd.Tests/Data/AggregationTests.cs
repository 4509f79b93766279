using System;
using CU;
using DalleZo.Avalanche.TimeSeriesSuite;
using Xunit;

namespace BackEnd.Tests.Data
{
    /// <summary>
    /// DalleZo.Avalanche.TimeSeriesSuite's aggregation codes and bar boundaries, which the time-series requests of the historic and
    /// formula cells are built and merged on.
    /// </summary>
    public class AggregationTests
    {
        [Fact]
        public void CodesParseAndBarsCloseOnTheirBoundaries()
        {
            var five = Aggregation.Parse("5 min.");
            Assert.Equal(Aggregation.Intraday5min, five);
            Assert.Equal(five, Aggregation.Parse(five.ToString()));
            Assert.Equal("I5", five.ToCode());
            Assert.Equal(new DateTime(2024, 3, 6, 10, 10, 0), five.IncrementDateTime(new DateTime(2024, 3, 6, 10, 5, 0)));
            Assert.True(five.IsInsideBar(new DateTime(2024, 3, 6, 10, 5, 0), new DateTime(2024, 3, 6, 10, 9, 59)));
            Assert.False(five.IsInsideBar(new DateTime(2024, 3, 6, 10, 5, 0), new DateTime(2024, 3, 6, 10, 10, 0)));

            Assert.Equal(Aggregation.TickBar10T, Aggregation.Parse("10t"));
            Assert.Equal(Aggregation.Semiannually, Aggregation.Parse("s"));
            Assert.Throws<ArgumentException>(() => Aggregation.Parse("1440"));
            Assert.Throws<ArgumentException>(() => Aggregation.Parse("x"));

            // Weekly bars are stamped with their Friday and cover the six days before it.
            var friday = Aggregation.Weekly.TruncateDateTime(new DateTime(2024, 3, 6, 15, 0, 0));
            Assert.Equal(new DateTime(2024, 3, 8), friday);
            Assert.True(Aggregation.Weekly.IsInsideBar(friday, new DateTime(2024, 3, 2)));
            Assert.False(Aggregation.Weekly.IsInsideBar(friday, new DateTime(2024, 3, 9)));

            var daily = new DailyAggregationTraits();
            Assert.Equal(new DateTime(2024, 2, 29), daily.LastTimeForBar(new DateTime(2024, 2, 10), Aggregation.Monthly));
            Assert.Equal(new DateTime(2024, 7, 1), Aggregation.Quarterly.TruncateDateTime(new DateTime(2024, 8, 20)));
            Assert.Equal(new DateTime(2024, 7, 1), Aggregation.Parse("s").TruncateDateTime(new DateTime(2024, 8, 20, 15, 0, 0)));
        }

        [Fact]
        public void RangeSpecsWithAMissingEnd()
        {
            // "10" asks for ten bars and names no end, so no start can be worked out.
            Assert.Equal(DateTime.MinValue, TimeRangeSpec.FromString("10", Aggregation.Daily).CalculateStartTime(() => new DateTime(2024, 3, 6)));
            // A time-series cell's range "start;end" with a blank end reads the end as today's bar,
            // as an empty one does.
            var range = TimeRangeSpec.FromString("TODAY()-5D; ", Aggregation.Daily);
            Assert.Equal(new DateTime(2024, 3, 6), range.CalculateEndTime(() => new DateTime(2024, 3, 6, 15, 0, 0)));
        }

        /// <summary>
        /// CUAggregation, the aggregation code of the expression cells: the intraday time range keeps its local or UTC
        /// mark, which the request's range text then carries to the provider.
        /// </summary>
        [Fact]
        public void IntradayTimeRangeKeepsItsTimeKind()
        {
            var agg = CUAggregation.Parse("I[tr:09:30-16:00 L]");
            Assert.Equal(DateTimeKind.Local, agg.TimeOfDayRange.Kind);
            Assert.True(agg.TimeOfDayRange.IsValid);
            Assert.Equal("09:30-16:00 L", agg.TimeOfDayRange.ToString());

            Assert.True(CUTimeOfDay.TryParse("10:30U", out var utc));
            Assert.Equal(DateTimeKind.Utc, utc.Kind);
            Assert.Equal(TimeSpan.FromMinutes(630), utc.ToTimeSpan());

            // A DateTime is still written without its kind and reads back at the same time.
            var local = new DateTime(2024, 3, 6, 10, 30, 0, DateTimeKind.Local);
            var text = StrCodec.DateTime.ToString(local);
            Assert.True(StrCodec.DateTime.TryParse(text, out var back));
            Assert.Equal(local, back);
        }

        /// <summary>
        /// LanriLia's DateUtils: the weekly bars of the market center: the Friday a date's bar is stamped with, and
        /// whether two dates fall in one week.
        /// </summary>
        [Fact]
        public void WeeklyBarsOf063KeepSaturdayAndNewYearInTheirWeek()
        {
            // As in Aggregation.Weekly, a Saturday belongs to the bar of the Friday after it.
            Assert.Equal(new DateTime(2024, 3, 15), LanriLia.CommonUtils.DateUtils.GetNextFriday(new DateTime(2024, 3, 9)));
            Assert.Equal(new DateTime(2024, 3, 8), LanriLia.CommonUtils.DateUtils.GetNextFriday(new DateTime(2024, 3, 8)));

            // A week that spans New Year is one week; the same weekday a year apart is not.
            Assert.True(LanriLia.CommonUtils.DateUtils.AreInSameWeek(new DateTime(2024, 12, 31), new DateTime(2025, 1, 2)));
            Assert.False(LanriLia.CommonUtils.DateUtils.AreInSameWeek(new DateTime(2021, 1, 6), new DateTime(2027, 1, 6)));
        }

        /// <summary>
        /// Fixed-session bar alignment: a value after midnight belongs to the session that began the evening
        /// before, so its floor lies on the previous day, never after the value.
        /// </summary>
        [Fact]
        public void SessionAlignmentAfterMidnightFallsOnThePreviousEvening()
        {
            var value = new DateTime(2024, 3, 6, 1, 0, 0);
            var overnight = new FixedSessionsIntradayAlignment(new[] { new TimeOfDayRange(22 * 60, 6 * 60) });
            Assert.Equal(new DateTime(2024, 3, 5, 22, 0, 0), overnight.GetAligmentFloor(value));

            var evening = new FixedSessionsIntradayAlignment(new[] { new TimeOfDayRange(570, 960), new TimeOfDayRange(18 * 60, 30) });
            Assert.Equal(new DateTime(2024, 3, 5, 18, 0, 0), evening.GetAligmentFloor(value));
            Assert.Equal(new DateTime(2024, 3, 6, 9, 30, 0), evening.GetAligmentFloor(new DateTime(2024, 3, 6, 17, 0, 0)));
        }
    }
}
