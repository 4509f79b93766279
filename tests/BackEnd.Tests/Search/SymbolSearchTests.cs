using System;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.SymbolSearch;
using BackEnd.Tests.Publisher;
using Xunit;

namespace BackEnd.Tests.Search
{
    /// <summary>
    /// Symbol search and auto-suggest as the add-in's windows ask the publisher's provider for them: the
    /// search (the kit provider's link, BasicSymbolLookupHandler, once the kit is connected) and the server's suggestions go to
    /// the symbol search stand-in that the Zephyr init parameters name (the fixture's symbols).
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class SymbolSearchTests : IDisposable
    {
        readonly Node _client = new Node();

        public SymbolSearchTests() => Assert.True(_client.Init(), Node.LastError);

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
            return new TSymbolSearchView(Send(rq, SymbolSearchSvc.SvcType));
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
