using System;
using DORLABEX.Core;
using DORLABEX.Recognition.TimeSeries;
using Xunit;

namespace BackEnd.Tests.DataSources
{
    /// <summary>
    /// DORLABEX.Recognition.TimeSeries: a recognition time series walks its bars with the timeline's iterator; minute bars count from the
    /// day's open, stepping back past the open lands on the previous day's last bar, and stepping forward
    /// stops at the day's close.
    /// </summary>
    public class TimeIteratorTests
    {
        [Fact]
        public void MinuteBarsAlignAndStepAcrossTheDay()
        {
            var bars15 = new DLAggregation(EDLAggregationID.Minute, 15);
            var it = new Timeline(bars15, DateTime.MinValue, "NG Cal27")
                .GetSmallerOrEqualTimeIterator(new DateTime(2026, 3, 10, 10, 37, 20));
            Assert.Equal(new DateTime(2026, 3, 10, 10, 30, 0), it.Time);
            it.Decrement();
            Assert.Equal(new DateTime(2026, 3, 10, 10, 15, 0), it.Time);
            Assert.Equal(-1, it.Time.IsNextTo(it.EndDate, bars15, "NG Cal27"));

            it.Position(new DateTime(2026, 3, 10, 0, 5, 0));
            Assert.Equal(new DateTime(2026, 3, 10, 0, 0, 0), it.Time);
            it.Decrement();                                                   // back past the open
            Assert.Equal(new DateTime(2026, 3, 9, 23, 45, 0), it.Time);
            Assert.Equal(it.Time, it.FirstDate);
            it.Increment();
            Assert.Equal(new DateTime(2026, 3, 10, 0, 0, 0), it.Time);

            var bars7 = new DLAggregation(EDLAggregationID.Minute, 7);
            var it7 = new Timeline(bars7, DateTime.MinValue, "NG Cal27")
                .GetSmallerOrEqualTimeIterator(new DateTime(2026, 3, 10, 23, 58, 0));
            Assert.Equal(new DateTime(2026, 3, 10, 23, 55, 0), it7.Time);
            it7.Increment();                                                  // clamped to the close
            Assert.Equal(new DateTime(2026, 3, 11, 0, 0, 0), it7.Time);
        }
    }
}
