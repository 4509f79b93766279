using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.ConnectionManager.ESignal;
using DORLABEX.ConnectionManager.Factory.ESignal;
using BackEnd.Tests.Publisher;
using StandIns;
using Xunit;

namespace BackEnd.Tests.Search
{
    /// <summary>
    /// The symbol search stand-in (stubs/Servers/SymbolSearch.cs) started on a data file, with the search
    /// connector given the init parameters the Zephyr sign-in hands out (symsrch.server pointing at it).
    /// </summary>
    public sealed class SymbolSearchServer : IDisposable
    {
        readonly string _file = Path.Combine(Path.GetTempPath(), "symsrch-" + Guid.NewGuid().ToString("N") + ".json");
        readonly StandInData _data;
        readonly SymbolSearch _server;

        public SymbolSearchServer()
        {
            File.WriteAllText(_file, @"{ ""symbols"": {
                ""BRN F25-IEU"": { ""description"": ""Brent Crude Futures - Jan25"", ""exchange"": ""IEU"", ""type"": ""Future"" },
                ""BRN G25-IEU"": { ""description"": ""Brent Crude Futures - Feb25"", ""exchange"": ""IEU"", ""type"": ""Future"" },
                ""BRK.B"": { ""description"": ""Berkshire Hathaway B"", ""exchange"": ""NYSE"", ""type"": ""Stock"" },
                ""BRKR"": { ""description"": ""Bruker Corp"", ""exchange"": ""NASDAQ"", ""type"": ""Stock"" },
                ""IBM"": { ""description"": ""International Business Machines"", ""exchange"": ""NYSE"", ""type"": ""Stock"" } } }");
            _data = new StandInData(_file);
            _server = new SymbolSearch(_data);
            _server.Start();
            // As 021's hub does once Zephyr is connected: the search connector takes Zephyr's init parameters
            // (the server, the exchange tree of the filters, the exchanges the user is entitled to).
            var connector = (ESignalConnectionManager)DORLABEX.ConnectionManager.Factory.ConnectionManager.Instance.Get<IESignalConnector>();
            connector.Initialize(new Dictionary<string, string>
            {
                ["symsrch.server"] = _server.Address.TrimEnd('/'), ["symsrch.exchanges"] = "NYSE",
                ["symsrch.count"] = "1", ["symsrch.exch0.name"] = "Americas", ["symsrch.exch0.count"] = "2",
                ["symsrch.exch0.exch0.name"] = "NYSE", ["symsrch.exch0.exch0.code"] = "NYSE",
                ["symsrch.exch0.exch1.name"] = "NASDAQ", ["symsrch.exch0.exch1.code"] = "NASDAQ",
            });
            for (int i = 0; i < 100 && !connector.IsConnected; i++) Thread.Sleep(100);
            Assert.True(connector.IsConnected);
        }

        public void Dispose()
        {
            _server.Dispose();
            _data.Dispose();
            File.Delete(_file);
        }
    }

    /// <summary>
    /// Symbol search and auto-suggest as the add-in's windows ask the publisher's provider for them: the
    /// search (064's lookup handler) and the server's suggestions go to the symbol search server.
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class SymbolSearchTests : IClassFixture<SymbolSearchServer>, IDisposable
    {
        readonly Node _client = new Node();

        public SymbolSearchTests(SymbolSearchServer server) => Assert.True(_client.Init(), Node.LastError);

        public void Dispose() => _client.Deinit();

        static FlatHandle Send(IFlatObject rq, ushort type)
        {
            var svc = new NodeSvc(new TSvcType(type), rq.GetHandle(), null);
            rq.Dispose();
            Assert.True(svc.WaitForReply(20000), "no reply");
            Assert.False(svc.IsError, svc.IsError ? svc.RpVarView.GetErrorString() : null);
            return svc.RpHandle;
        }

        static TSymbolSearchView Search(string query, string filter, int start, int rows)
        {
            var rq = new XLSymbolSearchParams();
            rq.Query.Set(query);
            rq.Filter.Set(filter);
            rq.Start.Set(start);
            rq.Rows.Set(rows);
            return new TSymbolSearchView(Send(rq, 34));
        }

        /// <summary>
        /// The first (empty) search brings the filters built from the server's facets; a search for text
        /// with the "Stock" type filter finds the stocks named or described by it, a page at a time; an
        /// exchange group filters by the exchanges in it the user is entitled to.
        /// </summary>
        [Fact]
        public void SearchFiltersByFacetAndPages()
        {
            var filters = Search("", "", 0, 0).Filters.AsEnumerable().ToDictionary(f => f.DisplayName.Value, f => f.Key.Value);
            Assert.Contains("Future", filters.Keys);
            var stock = filters["Stock"];

            var page = Search("br", stock, 0, 1);
            Assert.Equal(2, page.TotalCount.Value);
            var hit = Assert.Single(page.Symbols.AsEnumerable());
            Assert.Equal(("BRK.B", "Stock", "NYSE", "Berkshire Hathaway B"), (hit.Symbol.Value, hit.Type.Value, hit.Exchange.Value, hit.Name.Value));
            Assert.Contains(page.Filters.AsEnumerable(), f => f.Key.Value == stock && f.DisplayName.Value == "Stock (2)");

            hit = Assert.Single(Search("br", stock, 1, 1).Symbols.AsEnumerable());
            Assert.Equal((1, "BRKR"), (hit.HDR.Value, hit.Symbol.Value));

            hit = Assert.Single(Search("br", filters["Americas"], 0, 10).Symbols.AsEnumerable());
            Assert.Equal("BRK.B", hit.Symbol.Value);
        }

        /// <summary>
        /// A symbol box's suggestions (SymbolAutoCompleteService): the server's symbols starting with the
        /// keyword, of the type asked for.
        /// </summary>
        [Fact]
        public void AutoCompleteSuggestsServerSymbolsOfTheType()
        {
            var rq = new XLSymbolAutoCompleteParams();
            rq.Keyword.Set("br");
            rq.SearchType.Set("FUT");
            rq.MaxNumberOfSuggestions.Set(5);
            var reply = new TSymbolAutoCompleteView(Send(rq, 33));
            Assert.Equal(new[] { "BRN F25-IEU", "BRN G25-IEU" }, reply.ServerList.GetStringArray());
        }
    }
}
