using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.dataaggregator.dictionary;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmaf.options;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit.marketcenter;
using StandIns;
using Xunit;

namespace BackEnd.Tests.MarketData
{
    /// <summary>
    /// McSession, the market-centre session, against the market-centre stand-in, on a data file written here: the
    /// session logs in at the address its session string names and its records fill from the file.
    /// </summary>
    public sealed class MarketCenterTests : IDisposable
    {
        internal const string Symbols = "{ 'symbols': { 'IBM': { 'description': 'IBM Corp', 'exchange': 'NYSE', 'fields': { 'TRADE': 101.5, 'BID': 101.25, 'ASK': 101.75 }, "
            + "'bars': { 'daily': [ { 'time': '2024-01-02', 'open': 100, 'high': 102, 'low': 99, 'close': 101, 'volume': 5000 }, "
            + "{ 'time': '2024-01-03', 'open': 101, 'high': 103, 'low': 100, 'close': 102.5, 'volume': 6000 } ], "
            + "'intraday': [ { 'time': '2024-01-03T14:30:00Z', 'open': 101, 'high': 101.5, 'low': 100.5, 'close': 101.25, 'volume': 300 } ] }, "
            + "'trades': [ { 'time': '2024-01-03T14:30:05Z', 'price': 101.5, 'size': 10, 'exchange': 'N' }, "
            + "{ 'time': '2024-01-03T14:30:06Z', 'bid': 101.25, 'ask': 101.75, 'bidSize': 3, 'askSize': 4, 'exchange': 'N' }, "
            + "{ 'time': '2024-01-03T16:00:00Z', 'price': 99, 'size': 1, 'exchange': 'N' } ], "
            + "'chain': [ { 'symbol': 'IBM 240119C100', 'expiration': '2024-01-19', 'strike': 100, 'right': 'c' }, "
            + "{ 'symbol': 'IBM 240119P100', 'expiration': '2024-01-19', 'strike': 100, 'right': 'p' }, { 'symbol': 'IBM 240216C105', 'expiration': '2024-02-16', 'strike': 105, 'right': 'c' } ], "
            + "'depth': { 'bids': [ { 'price': 101.25, 'size': 300, 'orders': 2 }, { 'price': 101, 'size': 500 } ], 'asks': [ { 'price': 101.75, 'size': 200 } ] } }, "
            + "'MSFT': { 'fields': { 'TRADE': 402.5 } } } }";

        private readonly string _file = Path.GetTempFileName();
        private readonly StandInData _data;
        private readonly MarketCenter _center;
        private readonly McSession _session;

        public MarketCenterTests()
        {
            File.WriteAllText(_file, Symbols.Replace('\'', '"'));
            _data = new StandInData(_file);
            _center = new MarketCenter(_data);
            _center.Start();
            _session = new McSession(McSession.CreateSessionInfoBean(
                $"conn.dflt.url=127.0.0.1#conn.dflt.port={_center.Port}#conn.type=0#auth.username=tester#auth.key=secret"));
        }

        public void Dispose()
        {
            _session.Dispose();
            _center.Dispose();
            _data.Dispose();
            File.Delete(_file);
        }

        private static object Await(Func<object> read, object expected)
        {
            for (var i = 0; i < 100 && !Equals(read(), expected); i++) Thread.Sleep(100);
            return read();
        }

        [Fact]
        public void QuotesOfTwoSymbolsFillTheirRecords()
        {
            var ibm = _session.GetActiveRecordFor(new RawSymbolName("IBM"));
            var msft = _session.GetActiveRecordFor(new RawSymbolName("MSFT"));
            Assert.Equal(101.5, Await(() => ibm.ReadDoubleField(StandardActiveFields.LAST), 101.5));
            Assert.Equal(101.25, Await(() => ibm.ReadDoubleField(StandardActiveFields.BID), 101.25));
            Assert.Equal("IBM Corp", ibm.ReadField(StandardActiveFields.DESCRIPTION));
            Assert.Equal(402.5, Await(() => msft.ReadDoubleField(StandardActiveFields.LAST), 402.5));
        }

        [Fact]
        public void APriceChangedInTheDataFileComesLive()
        {
            var ibm = _session.GetActiveRecordFor(new RawSymbolName("IBM"));
            Assert.Equal(101.5, Await(() => ibm.ReadDoubleField(StandardActiveFields.LAST), 101.5));
            File.WriteAllText(_file, Symbols.Replace("101.5", "102.0").Replace('\'', '"'));
            Assert.Equal(102.0, Await(() => ibm.ReadDoubleField(StandardActiveFields.LAST), 102.0));
        }

        [Fact]
        public void AFallingBidAndAskTurnTheirDirectionsDown()
        {
            var ibm = _session.GetActiveRecordFor(new RawSymbolName("IBM"));
            Assert.Equal((sbyte)1, Await(() => ibm.ReadField(StandardActiveFields.ASK_DIRECTION), (sbyte)1));
            File.WriteAllText(_file, Symbols.Replace("'BID': 101.25, 'ASK': 101.75", "'BID': 101, 'ASK': 101.5").Replace('\'', '"'));
            Assert.Equal((sbyte)-1, Await(() => ibm.ReadField(StandardActiveFields.BID_DIRECTION), (sbyte)-1));
            Assert.Equal((sbyte)-1, Await(() => ibm.ReadField(StandardActiveFields.ASK_DIRECTION), (sbyte)-1));
        }

        [Fact]
        public void ANewTradeMovesThePercentInRange()
        {
            var ranged = Symbols.Replace("'TRADE': 101.5,", "'TRADE': 101.5, 'HIGH': 103, 'LOW': 99,");
            File.WriteAllText(_file, ranged.Replace('\'', '"'));
            var ibm = _session.GetActiveRecordFor(new RawSymbolName("IBM"));
            Assert.Equal(0.625, Await(() => ibm.ReadDoubleField(StandardActiveFields.PERCENT_IN_RANGE), 0.625)); // (101.5 - 99) / (103 - 99)
            File.WriteAllText(_file, ranged.Replace("'TRADE': 101.5", "'TRADE': 102").Replace('\'', '"'));
            Assert.Equal(0.75, Await(() => ibm.ReadDoubleField(StandardActiveFields.PERCENT_IN_RANGE), 0.75));
        }

        [Fact]
        public void AnUnknownSymbolIsRefused()
        {
            var unknown = _session.GetActiveRecordFor(new RawSymbolName("NOPE"));
            Assert.Equal(2, Await(() => unknown.Status, 2));
            Assert.Equal("Invalid Symbol", unknown.StatusDescription.ToString());
        }
    
        [Fact]
        public void DailyAndIntradayBarsComeFromTheFile()
        {
            var daily = _session.GetTimeSeriesFor(new RawSymbolName("IBM"), new SimpleChartProperties(Aggregation.DAILY, 0, false, false, 0, null));
            Assert.Equal(2, Await(() => daily.BarCount, 2));
            Assert.Equal(new DateTime(2024, 1, 3), daily.LastTime);
            Assert.Equal(102.5, daily.LastBarIterator.ReadDoubleField(StandardFields.close));
            var intraday = _session.GetTimeSeriesFor(new RawSymbolName("IBM"), new SimpleChartProperties(Aggregation.INTRADAY, 1, true, false, 0, null));
            Assert.Equal(1, Await(() => intraday.BarCount, 1));
            Assert.Equal(101.25, intraday.LastBarIterator.ReadDoubleField(StandardFields.close));
        }

        [Fact]
        public void AFieldReadPastTheLastBarHasNoValue()
        {
            var daily = _session.GetTimeSeriesFor(new RawSymbolName("IBM"), new SimpleChartProperties(Aggregation.DAILY, 0, false, false, 0, null));
            Assert.Equal(2, Await(() => daily.BarCount, 2));
            Assert.Null(daily.LastBarIterator.ReadField(StandardFields.split, 1)); // a string: no parameterless constructor
        }

        [Fact]
        public void TimeAndSalesOfTheRequestedHourComeFromTheFile()
        {
            var ticks = _session.GetTimeSalesFor(new TimeSalesRequestData
                { Symbol = "IBM", TimeFrom = new DateTime(2024, 1, 3, 14, 0, 0), TimeTo = new DateTime(2024, 1, 3, 15, 0, 0) });
            Assert.Equal(3, Await(() => ticks.Count, 3)); // the trade, the quote's bid and ask; not the 16:00 trade
            var trade = ticks.GetTimeSalesData(0);
            Assert.Equal((TimeSalesInfo_Fields.TRADE, 101.5, 10.0), (trade.TypeId, trade.Price, trade.Size));
            Assert.Equal(101.25, ticks.GetTimeSalesData(2).Price);
        }

        [Fact]
        public void TicksSortBySizesWithTheTradeAmongQuotes()
        {
            var ticks = _session.GetTimeSalesFor(new TimeSalesRequestData
                { Symbol = "IBM", TimeFrom = new DateTime(2024, 1, 3, 14, 0, 0), TimeTo = new DateTime(2024, 1, 3, 15, 0, 0) });
            Assert.Equal(3, Await(() => ticks.Count, 3));
            var sorted = new SortedTimeSales(ticks) { Paused = true };
            sorted.SetSortCriteria(TimeSalesFields.SIZES, true); // a trade's sizes key is 0, the quotes' are their sizes
            Assert.Equal(3, sorted.Count);
            Assert.Equal(TimeSalesInfo_Fields.TRADE, sorted.GetTimeSalesData(0).TypeId);
        }

        [Fact]
        public void FiltersTakeANewBoundAndABlankBrokerId()
        {
            var ticks = _session.GetTimeSalesFor(new TimeSalesRequestData
                { Symbol = "IBM", TimeFrom = new DateTime(2024, 1, 3, 14, 0, 0), TimeTo = new DateTime(2024, 1, 3, 15, 0, 0) });
            Assert.Equal(3, Await(() => ticks.Count, 3));
            var price = new TimeSalesPriceFilter { FilterValue = ">=102" };
            price.FilterValue = "<=101.6"; // replaces the low bound, so the 101.5 trade passes
            Assert.True(price.IsCondition(ticks.GetTimeSalesData(0), ticks));
            var broker = new TimeSalesBrokerIdFilter { FilterValue = "7" };
            Assert.True(broker.IsCondition(new TimeSalesData { BuyerID = "", SellerID = "007" }, ticks));
        }
    
        [Fact]
        public void AQuotesOnlyTickSeriesLeavesOutTheTradeAfterABid()
        {
            // Newest first, as the stand-in sends them: a bid, a trade, an older bid (bid-only quotes: no ask side).
            var t = DateTime.UtcNow.AddDays(-1);
            Func<int, string> at = m => t.AddMinutes(m).ToString("yyyy-MM-ddTHH:mm:ssZ");
            File.WriteAllText(_file, Symbols.Replace("'MSFT'", "'TCK': { 'fields': { 'TRADE': 10 }, 'trades': [ "
                + $"{{ 'time': '{at(0)}', 'bid': 9.5, 'bidSize': 2 }}, {{ 'time': '{at(1)}', 'price': 10.5, 'size': 1 }}, {{ 'time': '{at(2)}', 'bid': 10, 'bidSize': 1 }} ] }}, 'MSFT'").Replace('\'', '"'));
            File.SetLastWriteTimeUtc(_file, DateTime.UtcNow.AddMinutes(1));
            var ticks = _session.GetTimeSeriesFor(new RawSymbolName("TCK"), new SimpleChartProperties(Aggregation.TICK, 0, false, false, 2, null));
            Assert.Equal(2, Await(() => ticks.BarCount, 2));
        }

        [Fact]
        public void OptionChainListsTheFilesMembers()
        {
            var chain = _session.GetOptionChainFor(new RawSymbolName("IBM"), 0);
            Assert.Equal(0, Await(() => chain.Status, 0));
            Assert.Equal(new[] { new DateTime(2024, 1, 19), new DateTime(2024, 2, 16) }, chain.Maturities);
            var calls = chain.RawChain.FindAll(o => o.type == Option.CALL);
            Assert.Equal(new[] { ("IBM 240119C100", 100.0), ("IBM 240216C105", 105.0) }, calls.ConvertAll(o => (o.symbol, o.strikePrice)));
        }

        [Fact]
        public void APinkSheetBookHasItsOwnDepthCode()
        {
            Assert.Equal(5, McSession.GetMarketDepthCode(MarketDepthCode.PinkSheet, 100, 200));
        }

        [Fact]
        public void MarketDepthBookComesFromTheFile()
        {
            var book = _session.GetMarketDepthFor("IBM", 1, 2, 0, 0, 0);
            Assert.Equal(2, Await(() => book.GetCount(true), 2));
            Assert.Equal((101.25, 300), (book.GetMarketDepthData(0, true).Price, book.GetMarketDepthData(0, true).Size));
            Assert.Equal((101.75, 200), (book.GetMarketDepthData(0, false).Price, book.GetMarketDepthData(0, false).Size));
            Assert.Equal(1, book.GetCount(false));
        }

        [Fact]
        public void ASourceDefinitionFromSetupDataJoinsItsCategory()
        {
            var input = new Dictionary<string, object> { { "name", "Sector" }, { "fields", new ArrayList { new Dictionary<string, object> { { "name", "sector" }, { "datatype", "string" } } } },
                { "controlattrib", new Dictionary<string, object> { { "type", "ListBox" }, { "rowID", 0 }, { "order", 0 } } } };
            var source = new DataAggregatorSourceDefinition(new Dictionary<string, object> { { "category", "Equities" }, { "name", "Stocks" }, { "inputFields", new ArrayList { input } },
                { "outputfields", new ArrayList { new Dictionary<string, object> { { "name", "Price" } } } }, { "outputsummary", new ArrayList { new Dictionary<string, object> { { "name", "Count" } } } } });
            Assert.Equal("Equities", source.category.name);
            Assert.Contains(source, source.category.Sources);
        }

        [Fact]
        public void AServerDepthTypeShowsItsOwnDescription()
        {
            var type = new MarketDepthType(new MarketDepthTypeInfo(new MarketDepthSourceInfo(7, "Nasdaq"), 2, "Level 2", false));
            Assert.Equal("Nasdaq - Level 2", type.DisplayValue);
        }

        [Fact]
        public void ADisconnectedTimeZoneOffsetReportsItsStatus()
        {
            Assert.Equal(LiveObject_Fields.NOT_CONNECTED, new SimpleTimeZoneOffset(60, LiveObject_Fields.NOT_CONNECTED).Status);
        }
    }
}
