using DalleZo.Avalanche.TimeSeriesSuite;
using EvbeRix;
using Xunit;
using ServerAggregation = com.dallezo.jmaf.charts.Aggregation;

namespace BackEnd.Tests.Data
{
    /// <summary>
    /// EvbeRix's ELJ kit history rules: which server bar kind a kit aggregation is requested as, which fields are
    /// stored for it, and where unadjusted and end-of-day bid/ask fields are read from.
    /// </summary>
    public class ELJHistoryTests
    {
        [Fact]
        public void HistoryRequestsMapAggregationsFieldsAndSources()
        {
            Assert.Equal(ServerAggregation.INTRADAY, ELJTimeSeriesUtils.EJAggFromAgg(Aggregation.Intraday5min));
            Assert.Equal(ServerAggregation.WEEKLY, ELJTimeSeriesUtils.EJAggFromAgg(Aggregation.Weekly));
            Assert.Equal(ServerAggregation.TICKSPERBAR, ELJTimeSeriesUtils.EJAggFromAgg(Aggregation.TickBar10T));
            Assert.Equal(ServerAggregation.NONE, ELJTimeSeriesUtils.EJAggFromAgg(Aggregation.Quarterly));

            Assert.Contains(StandardFields.OpenInterest, ELJTimeSeriesUtils.GetFieldsFor(Aggregation.Daily));
            Assert.DoesNotContain(StandardFields.OpenInterest, ELJTimeSeriesUtils.GetFieldsFor(Aggregation.Intraday5min));
            Assert.Equal(StandardFields.Price, ELJTimeSeriesUtils.GetDefaultFieldFor(Aggregation.Tick));

            Assert.Equal(StandardFields.Close, ELJTimeSeriesUtils.GetBaseFieldForUnadjusted(StandardFields.UnadjustedClose));
            Assert.Equal(StandardFields.Settlement, ELJTimeSeriesUtils.GetBaseFieldForEODBidAsk(StandardFields.Bid));
            Assert.Equal(StandardFields.Last, ELJTimeSeriesUtils.GetBaseFieldForEODBidAsk(StandardFields.Last));
        }
    }
}
