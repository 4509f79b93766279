using System;
using DORLABEX.Recognition.Context;
using DORLABEX.Recognition.Context.Entities;
using DORLABEX.Recognition.Data;
using Xunit;

namespace BackEnd.Tests.DataSources
{
    /// <summary>
    /// DORLABEX.Recognition.Data: a chat quote lands in its symbol's record the way RecognitionRecordFacet files it (the message's
    /// fields paired with its values, then the best bid or ask updated), and the record's best bid is the
    /// highest live bid, its best ask the lowest, one quote per sender.
    /// </summary>
    public class RecognitionRecordTests
    {
        static QuoteMessage Quote(string field, double value, int size, string sender) => new QuoteMessage
        {
            Id = "m1", Symbol = "NG Cal27", Field = field, Value = value, Size = size,
            SenderDisplayName = sender + " (desk)", SenderUserName = sender, SentDate = DateTime.UtcNow
        };

        static void File(RecognitionRecord record, QuoteMessage message)
        {
            record[message.ToRecognitionRecordFields()] = message.ToFieldValues();
            if (message.Field == "Bid") record.UpdateBestBid(); else record.UpdateBestAsk();
        }

        static object Read(RecognitionRecord record, string key) =>
            record.ReadField(RecognitionRecordFieldCollection.FieldsMap[key]);

        [Fact]
        public void QuotesFillTheRecordAndKeepTheBestBidAndAsk()
        {
            using (var record = new RecognitionRecord())
            {
                File(record, Quote("Bid", 3.10, 5, "ann"));
                Assert.Equal(3.10, Read(record, "Value.Bid"));
                Assert.Equal(5, Read(record, "Size.Bid"));
                Assert.Equal("ann", Read(record, "SenderUserName.Bid"));
                Assert.Equal("NG Cal27", Read(record, "Symbol"));
                Assert.Equal("IM Bid Size", RecognitionRecordFieldCollection.FieldsMap["Size.Bid"].Name);
                Assert.Equal("Size.Bid", RecognitionRecordFieldCollection.GetFieldStrId("IM Bid Size"));

                File(record, Quote("Bid", 3.25, 7, "bob"));
                File(record, Quote("Bid", 3.20, 1, "cal"));
                Assert.Equal(3.25, Read(record, "Best.Bid"));
                Assert.Equal(7, Read(record, "BestSize.Bid"));
                File(record, Quote("Bid", 3.30, 2, "ann"));                    // ann's new bid replaces her old one
                Assert.Equal(3.30, Read(record, "Best.Bid"));
                Assert.Equal(3.30, Read(record, "Value.Bid"));                  // the last bid filed

                File(record, Quote("Ask", 3.60, 4, "bob"));
                File(record, Quote("Ask", 3.45, 9, "cal"));
                File(record, Quote("Ask", 3.50, 3, "dan"));
                Assert.Equal(3.45, Read(record, "Best.Ask"));
                Assert.Equal(9, Read(record, "BestSize.Ask"));
                Assert.Equal(3.30, Read(record, "Best.Bid"));                  // asks leave the bid side alone
            }
        }

        [Fact]
        public void TheBestSendersWorseQuoteHandsTheBestOn()
        {
            using (var record = new RecognitionRecord())
            {
                File(record, Quote("Bid", 3.25, 7, "bob"));
                File(record, Quote("Bid", 3.20, 1, "cal"));
                File(record, Quote("Bid", 3.10, 5, "bob"));                    // bob's worse bid replaces his best one
                Assert.Equal(3.20, Read(record, "Best.Bid"));
                Assert.Equal(1, Read(record, "BestSize.Bid"));
            }
        }

        /// <summary>DORLABEX.Recognition.Context: a '*' before or after the dash of a chat symbol filter matches any text there.</summary>
        [Fact]
        public void WildcardSymbolFiltersMatchAroundTheDash()
        {
            var symbols = new[] { "BTC-USD", "ETH-USD", "ETH-WBTC" };
            Assert.Equal(new[] { "BTC-USD", "ETH-USD" }, SymbolExpression.Match(symbols, "*-USD"));
            Assert.Equal(new[] { "BTC-USD" }, SymbolExpression.Match(symbols, "BTC-*"));
            Assert.Equal(new[] { "ETH-WBTC" }, SymbolExpression.Match(symbols, "*-*BTC"));
        }
    }
}
