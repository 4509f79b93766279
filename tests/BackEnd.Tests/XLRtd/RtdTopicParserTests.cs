using System;
using XL.Rtd;
using Xunit;

namespace BackEnd.Tests.XLRtd
{
    /// <summary>
    /// The RTD topic strings a cell formula sends, read into requests; a topic that cannot be read
    /// gives the error text the cell shows.
    /// </summary>
    public class RtdTopicParserTests
    {
        [Fact]
        public void UnreadableArgumentsGiveTheCellsErrorText()
        {
            // =ICEHistory("IBM", "Last", "D", , "abc"): the index is not a number.
            var historic = new HistoricCellParser();
            Assert.Null(historic.Parse(new[] { "*H", "IBM", "Last", "D", "", "abc" }));
            Assert.Equal("Invalid index", historic.GetErrorText());

            var publisher = new PublisherInfoCellParser();
            Assert.Null(publisher.Parse(new[] { "*P", "STATUS" }));
            Assert.Equal("Invalid RTD parameter", publisher.GetErrorText());

            // A number far past the last OLE Automation date reads as no date.
            Assert.Equal(DateTime.MinValue, RtdTopicParser.SafeParseDateTime("1e300"));
        }

        [Fact]
        public void AnHTNTopicTakesItsSymbolsAfterTheCount()
        {
            var parser = new NHistoricTimelineCellParser();
            foreach (var topic in new[]
            {
                new[] { "*HTN", "2", "IBM", "MSFT", "D", "1Y", "0" },
                new[] { "*HTN", "2", "IBM", "MSFT", "D", "1Y", "0", "1" },
            })
            {
                var rq = parser.Parse(topic);
                Assert.True(rq != null, parser.GetErrorText());
                Assert.Equal("IBM;MSFT", rq.SymbolList.Value);
                Assert.Equal("D", rq.Aggregation.Value);
                Assert.Equal("1Y", rq.TimeRange.Value);
                Assert.Equal(0, rq.Index.Value);
            }
        }
    }
}
