using System;
using System.Linq;
using com.dallezo.jmaf;
using com.dallezo.jmaf.marketdepth;
using Xunit;

namespace BackEnd.Tests.MarketData
{
    /// <summary>
    /// com.dallezo.jmaf.marketdepth's market-by-book view (MarketDepthMBBProvider) as a depth window asks for it with no symbol: the
    /// orders a participant holds at one price are kept as one row, and an order that goes leaves the others.
    /// </summary>
    public class MarketDepthBookTests
    {
        [Fact]
        public void AnOrderThatGoesLeavesTheOtherOrdersOfItsRow()
        {
            var book = new MarketDepthMBBProvider(null, null, new EmptyBook());
            MarketDepthData Order(int size) => new MarketDepthData("ARCX", null, null, DateTime.MinValue, true, size, 10.5, null);

            var first = Order(100);
            book.OnMarketDepthItemAdded(first);
            book.OnMarketDepthItemAdded(Order(200));
            book.OnMarketDepthItemDeleted(first);
            Assert.Equal(new[] { 200 }, Array.ConvertAll(book.GetMarketDepthData(true), d => d.Size));

            book.OnMarketDepthItemAdded(Order(300));
            book.OnMarketDepthItemClosed(Order(300));        // the open row keeps 200; the closed order gets a row of its own
            Assert.Equal(new[] { 200, 300 }, Array.ConvertAll(book.GetMarketDepthData(true), d => d.Size).OrderBy(s => s));
        }

        /// <summary>The wrapped provider; the test feeds the book's events itself.</summary>
        sealed class EmptyBook : MarketDepthProvider
        {
            public int TimeDisplayType { set { } }
            public int Status => 0;
            public StatusDescription StatusDescription => null;
            public int GetCount(bool bidQuotes) => 0;
            public MarketDepthData GetMarketDepthData(int index, bool bidQuote) => null;
            public MarketDepthData[] GetMarketDepthData(bool bidQuotes) => new MarketDepthData[0];
            public void AddMarketDepthListener(MarketDepthListener marketDepthListener) { }
            public void RemoveMarketDepthListener(MarketDepthListener marketDepthListener) { }
            public void AddStatusListener(StatusListener statusListener) { }
            public void RemoveStatusListener(StatusListener statusListener) { }
            public void Dispose() { }
        }
    }
}
