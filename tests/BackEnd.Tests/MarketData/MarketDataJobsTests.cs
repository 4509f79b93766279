using System;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Base.Quotes;
using DORLABEX.Base.TimeAndSales;
using DORLABEX.Base.TimeSeries;
using BackEnd.Tests.Publisher;
using ServerInfoConfigurations;
using Xunit;

namespace BackEnd.Tests.MarketData
{
    /// <summary>
    /// The market-data jobs as the add-in asks the publisher's provider for them (a client node's request, the
    /// CompositeProvider's kit-provider link or service answering from the kit), on the fixture's symbols (CAT, ZC) served by the
    /// market-centre stand-in.
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class MarketDataJobsTests : IDisposable
    {
        readonly Node _client = new Node();

        public MarketDataJobsTests() => Assert.True(_client.Init(), Node.LastError);

        public void Dispose() => _client.Deinit();

        /// <summary>A cell's value as the RTD server reads it (the reply's value), once one came; read(reply) for other replies.</summary>
        static object Cell(IFlatObject rq, Func<FlatHandle, object> read = null)
        {
            read = read ?? (h => TVarView.FromHandle(h).ToValueObject());
            var svc = new NodeSvc(new TSvcType(rq.GetHandle().UserID), rq.GetHandle(), null);
            rq.Dispose();
            try
            {
                Wait(svc);
                for (int i = 0; i < 300 && XL.Common.XLUdfInfo.XllUtil.isUndefined(read(svc.RpHandle)); i++) // as the RTD server shows it
                    if (!Node.Instance.ExecuteSingle()) System.Threading.Thread.Sleep(50);
                Assert.False(svc.RpVarView.IsError, svc.RpVarView.IsError ? svc.RpVarView.GetErrorString() : null);
                return read(svc.RpHandle);
            }
            finally { svc.Deinit(); }
        }

        static void Wait(NodeSvc svc)
        {
            Assert.True(svc.WaitForReply(30000), "no reply");
            Assert.False(svc.RpVarView.IsError, svc.RpVarView.IsError ? svc.RpVarView.GetErrorString() : null);
        }

        /// <summary>A time series as the Python facade asks it (snapshot, fixed range, union timeline): the CLOSE column of the file's bars.</summary>
        static double[] Closes(EAggregation aggregation, DateTime from, DateTime to)
        {
            var rq = new XLTimeSeriesParams();
            rq.SymbolList.Append("CAT");
            var fields = new TStringArray();
            fields.Append("CLOSE");
            rq.SymbolFieldsList.Append(fields);
            rq.Aggregation.Value = aggregation;
            rq.AggregationCount.Value = 1;
            rq.StartPeriod.RangeType.Value = ETimeRangeType.Fixed;
            rq.StartPeriod.Time.Value = from;
            rq.EndPeriod.RangeType.Value = ETimeRangeType.Fixed;
            rq.EndPeriod.Time.Value = to;
            rq.TimelineMerge.Value = EMergeOption.Union;
            rq.Base.IsSnapshot.Value = true;
            var svc = new TimeSeriesTableSvc(rq);
            rq.Dispose();
            try
            {
                Wait(svc.InnerNodeSvc);
                return svc.GetSnapshotValues().Select(row => Convert.ToDouble(row[0])).ToArray();
            }
            finally { svc.Dispose(); }
        }

        [Fact]
        public void DailyAndIntradayTimeSeries()
        {
            Assert.Equal(new[] { 304, 309.5 }, Closes(EAggregation.Day, new DateTime(2024, 2, 1), new DateTime(2024, 2, 2)));
            Assert.Equal(new[] { 305.25, 306.75 }, Closes(EAggregation.Minute, new DateTime(2024, 2, 2, 15, 0, 0, DateTimeKind.Utc), new DateTime(2024, 2, 2, 15, 1, 0, DateTimeKind.Utc)));
        }

        /// <summary>CAT's daily time-series field list as the add-in asks it (TimeSeriesSymbolFieldsSvcLink): the bar fields of the
        /// fixture's flex dictionary's NYSE exchange, named as the record's fields.</summary>
        [Fact]
        public void TimeSeriesFieldListHoldsTheBarFields()
        {
            var rq = new TTimeSeriesSymbolFieldsParams { Symbol = { Value = "CAT" }, Aggregation = { Value = EAggregation.Day } };
            var svc = new TimeSeriesSymbolFieldsSvc(rq);
            rq.Dispose();
            try
            {
                Wait(svc.InnerNodeSvc);
                var names = svc.RpView.Select(f => f.Name).ToList();
                Assert.Contains("Open", names);
                Assert.Contains("Close", names);
                Assert.Contains("Volume", names);
            }
            finally { svc.Dispose(); }
        }

        /// <summary>Time and sales as the Python facade asks it (start and end as local OLE dates): the file's ticks in the range, oldest first.</summary>
        [Fact]
        public void TimeAndSalesTable()
        {
            string At(int h, int m) => new DateTime(2024, 2, 2, h, m, 0, DateTimeKind.Utc).ToLocalTime().ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture);
            var rq = new XLTimeAndSalesParams();
            rq.SymbolList.Append("CAT");
            var fields = new TStringArray();
            fields.AppendRange(new[] { "TYPE", "PRICE", "SIZE", "BID", "ASK" });
            rq.SymbolFieldsList.Append(fields);
            rq.Start.Value = At(15, 0);
            rq.End.Value = At(15, 5);
            rq.Base.IsSnapshot.Value = true;
            var svc = new TimeAndSalesTableSvc(rq);
            rq.Dispose();
            try
            {
                Wait(svc.InnerNodeSvc);
                var rows = Enumerable.Range(0, svc.RowCount).Select(i =>
                {
                    var row = new object[svc.ColumnCount];
                    Assert.True(svc.GetRowData((uint)i, row));
                    return string.Join(" ", row.Skip(1));
                });
                Assert.Equal(new[] { "T 305 10  ", " 0 0 305 305.5", "T 305.5 2  " }, rows); // the trade, the quote (bid and ask), the trade; not the 16:00 trade
            }
            finally { svc.Dispose(); }
        }

        /// <summary>Market depth cells as the RTD server's MarketDepthCell asks them (service 140): a level's price and size on either side.</summary>
        [Fact]
        public void MarketDepthCells()
        {
            object Depth(string field, string side, int row) => Cell(new XLMarketDepthCellParams
                { Symbol = { Value = "CAT" }, Field = { Value = field }, MDType = { Value = "NYSE - By Price" }, Side = { Value = side }, Row = { Value = row } });
            Assert.Equal(305.25, Depth("PRICE", "ASK", 0));
            Assert.Equal(500, Depth("SIZE", "BID", 1));
        }

        /// <summary>The option board's chain of an equity (service 137, type "E"): one row per expiry of the file's chain.</summary>
        [Fact]
        public void OptionBoardChain()
        {
            var chain = Cell(new XLOptionChainParams { SearchString = { Value = "CAT" }, Type = { Value = "E" } }, h => new TStringArrayView(h).GetStringArray());
            Assert.Equal(new[] { "2024-02-16,,", "2024-03-15,," }, chain);
        }
    

        /// <summary>A quote table of two symbols (the quote-table builder's QuoteTableSvc, QuoteTableDirectSvcLink): each symbol's fields.</summary>
        [Fact]
        public void QuoteTable()
        {
            var rq = new XLQuoteTableParams();
            rq.SymbolList.AppendRange(new[] { "CAT", "MSFT" });
            rq.FieldList.AppendRange(new[] { "LAST", "DESCRIPTION" });
            var svc = new QuoteTableSvc(rq);
            rq.Dispose();
            try
            {
                object[] Row(int i) => new[] { svc.GetObjValueAt(i, 0), svc.GetObjValueAt(i, 1) };
                Wait(svc.InnerNodeSvc);
                for (int i = 0; i < 300 && !(svc.IsReady && Equals(Row(0)[0], 305.5) && Row(1)[1] != null); i++)
                    if (!Node.Instance.ExecuteSingle()) System.Threading.Thread.Sleep(50);
                Assert.Equal(new object[] { 305.5, "Caterpillar Inc" }, Row(0));
                Assert.Equal(new object[] { 402.5, "Microsoft Corp" }, Row(1));
            }
            finally { svc.Dispose(); }
        }
    

        /// <summary>A quote table refreshed after its first reply (QuoteTableDirectSvcLink.Refresh) answers again.</summary>
        [Fact]
        public void QuoteTableAnswersAgainAfterRefresh()
        {
            var rq = new XLQuoteTableParams();
            rq.SymbolList.Append("CAT");
            rq.FieldList.Append("LAST");
            int replies = 0;
            var svc = new QuoteTableSvc(rq, s => replies++);
            rq.Dispose();
            try
            {
                Wait(svc.InnerNodeSvc);
                for (int i = 0; i < 300 && !(svc.IsReady && Equals(svc.GetObjValueAt(0, 0), 305.5)); i++)
                    if (!Node.Instance.ExecuteSingle()) System.Threading.Thread.Sleep(50);
                int before = replies;
                Assert.True(svc.Refresh());
                for (int i = 0; i < 200 && replies == before; i++)
                    if (!Node.Instance.ExecuteSingle()) System.Threading.Thread.Sleep(50);
                Assert.True(replies > before, "no reply after the refresh");
                Assert.Equal(305.5, svc.GetObjValueAt(0, 0));
            }
            finally { svc.Dispose(); }
        }

        /// <summary>A symbol list of an options expression with only the futures keyword and no root (SymbolListSvcLink,
        /// OptionsHandler): the text comes back as given.</summary>
        [Fact]
        public void SymbolListOfAnOptionsKeywordAlone()
        {
            using (var rq = new TString("***FUT"))
            using (var svc = new SymbolListSvc(rq))
            {
                Wait(svc.InnerNodeSvc);
                Assert.Equal(new[] { "***FUT" }, svc.RpView.GetStringArray());
            }
        }

        /// <summary>Waterfall cells (service 142, WaterfallCellResponse over the kit's time and sales): the newest trades, newest first.</summary>
        [Fact]
        public void WaterfallCells()
        {
            object Trade(string field, int row)
            {
                var rq = new XLWaterfallCellParams { Field = { Value = field }, Row = { Value = row } };
                rq.Symbols.Append("CAT");
                return Cell(rq);
            }
            Assert.Equal(290.0, Trade("PRICE", 0));
            Assert.Equal(305.5, Trade("PRICE", 1));
        }
    

        /// <summary>A futures chain as the futures-chain generator asks it (service 64, the ELJ provider): the root's live contracts (the
        /// market centre's list) or all (with the expired ones the Zephyr web server lists).</summary>
        [Fact]
        public void FuturesChain()
        {
            string[] Chain(bool live) => (string[])Cell(new XLFuturesChainParams { Symbol = { Value = "ZC" }, OnlyLiveContracts = { Value = live } },
                h => new TFlatListView<TFuturesChain, TFuturesChainView>(h).AsEnumerable().Select(it => it.Symbol.Value).ToArray());
            Assert.Equal(new[] { "ZC H31", "ZC K31" }, Chain(true));
            Assert.Equal(new[] { "ZC H24", "ZC H31", "ZC K31" }, Chain(false));
        }

        /// <summary>Black-Scholes values on a served option as the RTD server's option cell (*QBS: symbol, field, interest and dividend rates,
        /// option and underlying price fields) asks them: BlackScholesRecord on the option's strike, expiry, type and underlying from the market centre.
        /// The implied volatility prices the option at its file premium and delta is N(d1), by the formula at (DTE + 1) / 365 years.</summary>
        [Fact]
        public void BlackScholesOnServedOption()
        {
            object Option(string field, params string[] analytics)
            {
                using (var svc = QuoteCellSvc.Construct("CAT Z31C310", field, false, analytics))
                {
                    Wait(svc.InnerNodeSvc);
                    for (int i = 0; i < 300 && (svc.ObjValue == null || Equals(svc.ObjValue, 0.0)); i++)
                        if (!Node.Instance.ExecuteSingle()) System.Threading.Thread.Sleep(50);
                    return svc.ObjValue;
                }
            }
            double vol = Convert.ToDouble(Option("ImpVol", "0.05", "0", "Recent", "Recent")), delta = Convert.ToDouble(Option("Delta", "0.05", "0", "Recent", "Recent"));
            double S = 305.5, K = 310, r = 0.05, t = (Convert.ToInt32(Option("DTE")) + 1) / 365.0;
            double d1 = (Math.Log(S / K) + (r + vol * vol / 2) * t) / (vol * Math.Sqrt(t)), d2 = d1 - vol * Math.Sqrt(t);
            double N(double x) // the normal distribution (Abramowitz and Stegun 26.2.17)
            {
                double k = 1 / (1 + 0.2316419 * Math.Abs(x)), p = Math.Exp(-x * x / 2) / Math.Sqrt(2 * Math.PI) * k * (0.319381530 + k * (-0.356563782 + k * (1.781477937 + k * (-1.821255978 + k * 1.330274429))));
                return x >= 0 ? 1 - p : p;
            }
            Assert.Equal(90, S * N(d1) - K * Math.Exp(-r * t) * N(d2), 2);
            Assert.Equal(N(d1), delta, 3);
        }

        /// <summary>The symbol cross-reference as the RTD server's XRef cell asks it (service 285, SymbolXRefSvcLink posting to the
        /// "XRef" address): the symbol the file lists the text under; an unknown text the lookup's empty list; a failed lookup "#Error:".</summary>
        [Fact]
        public void SymbolXRef()
        {
            string XRef(string text)
            {
                using (var rq = new TString(text))
                using (var svc = new SymbolXRefSvc(rq))
                {
                    Wait(svc.InnerNodeSvc);
                    return svc.RpView.Value;
                }
            }
            Assert.Equal("CAT", SymbolXRefParser.ExtractSymbol(XRef("cat un equity")));
            Assert.Equal("{\"results\":[]}", XRef("NONE UN Equity"));
            var address = ServerInfoConfigurationManager.GetServerInfo("XRef", ServerInfoConfigurationManager.DEFAULT_KEY).Url;
            ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("XRef", ServerInfoConfigurationManager.DEFAULT_KEY, "url", "http://127.0.0.1:" + StandIns.HttpStandIn.FreePort());
            try { Assert.StartsWith("#Error: HTTP request failed with exception", XRef("DOWN UN Equity")); }
            finally { ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("XRef", ServerInfoConfigurationManager.DEFAULT_KEY, "url", address); }
        }
    }
}
