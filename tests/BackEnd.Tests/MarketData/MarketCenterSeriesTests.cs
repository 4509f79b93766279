using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator;
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator.aggregators;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary.session;
using com.dallezo.jmafkit.marketcenter.liberator.data;
using com.dallezo.jmafkit.marketcenter.requestscheduler;
using Xunit;

namespace BackEnd.Tests.MarketData
{
    /// <summary>
    /// com.dallezo.jmafkit.marketcenter's series plumbing behind the market-centre charts: ticks folded into stored bars, the
    /// per-field request book and the batch that sends the collected requests.
    /// </summary>
    public class MarketCenterSeriesTests
    {
        private static GenericBarData Bar(DateTime time, double close)
        {
            var bar = new GenericBarData(time);
            bar.SetValueFor(StandardFields.close, close);
            return bar;
        }

        [Fact]
        public void TicksAfterTheLastDailyBarAppendANewBar()
        {
            var bars = new List<GenericBarData> { Bar(new DateTime(2024, 3, 4), 10.0), Bar(new DateTime(2024, 3, 5), 11.0) };
            new GenericBarDataAggregator().Aggregate(new List<GenericBarData> { Bar(new DateTime(2024, 3, 6, 15, 0, 0), 12.0) }, bars, Aggregation.DAILY, 0);

            Assert.Equal(new[] { new DateTime(2024, 3, 4), new DateTime(2024, 3, 5), new DateTime(2024, 3, 6) }, bars.Select(b => b.DateTime));
            Assert.Equal(new object[] { 10.0, 11.0, 12.0 }, bars.Select(b => b.GetValueFor(StandardFields.close)));
        }

        [Fact]
        public void RequestBookKeepsTheCurrentFieldAndTheNewerRequest()
        {
            var field = StandardFields.close;
            var info = new TimeSeriesRequestInformation(new[] { field }, null) { Field = field };
            info.Clear();
            Assert.Equal(DateTime.MinValue, info.GetStartDateTime(field));

            // The field is asked again under a second, forward request before the first one ends.
            info.ApplyClientData(1, field, false);
            info.ApplyClientData(2, field, true);
            info.RemoveClientData(1);
            info.ApplyComplete(field);
            Assert.True(info.IsFutureComplete(field));
            Assert.False(info.IsComplete(field));
        }

        private sealed class BatchScheduler : DefaultRequestScheduler
        {
            public override IRequestScheduler_FunctionalContext ApplyRequest(IRequestScheduler_IData requestData) => AddRequest(requestData);

            public void Run() => ExecuteFunctionalContexts();
        }

        [Fact]
        public void ARequestMadeWhileTheBatchRunsGoesOutInTheNextBatch()
        {
            var scheduler = new BatchScheduler();
            var sent = new List<string>();
            scheduler.ApplyRequest(new CQRecordRequestData(1, "quotes", "IBM")).InvokeLater(d =>
            {
                sent.Add(((CQRecordRequestData)d).DatasetName);
                scheduler.ApplyRequest(new CQRecordRequestData(3, "trades", "IBM")).InvokeLater(e => sent.Add(((CQRecordRequestData)e).DatasetName));
            });
            scheduler.ApplyRequest(new CQRecordRequestData(2, "bars", "IBM")).InvokeLater(d => sent.Add(((CQRecordRequestData)d).DatasetName));

            scheduler.Run();
            Assert.Equal(new[] { "bars", "quotes" }, sent.OrderBy(x => x));
            scheduler.Run();
            Assert.Equal("trades", sent.Last());
            Assert.Equal(3, sent.Count);
        }

        [Fact]
        public void AFlexSessionWithNoTradingDayTakesTheWholeDay()
        {
            var session = new FlexSession("X", "", TimeZoneInfo.Utc, new TradingSession[0]);
            Assert.Equal(Tuple.Create(new DateTime(2024, 3, 6), new DateTime(2024, 3, 7)), session.GetMinMaxTradingSessionTimeFor(new DateTime(2024, 3, 6, 15, 0, 0), false));
        }
    }
}
