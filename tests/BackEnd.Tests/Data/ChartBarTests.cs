using System;
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using Xunit;

namespace BackEnd.Tests.Data
{
    /// <summary>
    /// com.dallezo.jmaf.charts' chart bars and intervals: the interval text a chart keeps ("5T", "1Y/D") and the bars its
    /// aggregators merge ticks into.
    /// </summary>
    public class ChartBarTests
    {
        [Fact]
        public void BareTickAndSecondIntervalsKeepTheirBarSize()
        {
            Assert.Equal("10T", StretchPeriod.GetInterval("10t"));
            Assert.Equal("30S", StretchPeriod.GetInterval("30s"));
            Assert.Equal("15", StretchPeriod.GetInterval("15"));
            Assert.Equal("60", StretchPeriod.GetInterval("2000"));    // more than a day of minutes
        }

        [Fact]
        public void ACumulativeMergeIntoAnUndefinedValueStartsFromZero()
        {
            var time = new DateTime(2024, 3, 6, 10, 0, 0);
            var tick = new GenericBarData(time, new Dictionary<TimeSeriesField, object> { { StandardFields.volume, 3.0 } });
            foreach (var bar in new GenericBarData[] { new GenericBarData(time), new GenericWeatherBarData { DateTime = time } })
            {
                bar.Set(tick, false);                                   // the field is there, without a value
                bar.Merge(tick, StandardFields.volume, TimeSeriesField.EAggregationType.CUMULATIVE);
                bar.Merge(tick, StandardFields.volume, TimeSeriesField.EAggregationType.CUMULATIVE);
                Assert.Equal(6.0, bar.GetDoubleValueFor(StandardFields.volume));
            }
        }
    }
}
