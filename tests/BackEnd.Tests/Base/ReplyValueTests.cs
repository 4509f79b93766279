using System;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using Xunit;

namespace BackEnd.Tests.Base
{
    /// <summary>The value rules the providers' replies rest on (DORLABEX.Common's flat extensions).</summary>
    public class ReplyValueTests
    {
        static TVarView Copy(FlatHandle h) => TVarView.FromHandle(TVarView.FromHandle(h).GetNewFlatHandle());

        [Fact]
        public void ValuesCopyIntoRepliesAndTextParsesByFieldType()
        {
            // The time series table services copy each value into the reply record.
            Assert.Equal(2.5, Copy(FlatHandle.AllocScalar(2.5)).GetDouble());
            Assert.Equal(7, Copy(FlatHandle.AllocScalar(7)).GetInt());
            Assert.Equal("CL 1!", Copy(FlatHandle.AllocString("CL 1!")).GetString());
            var when = new DateTime(2024, 3, 1, 14, 30, 0, DateTimeKind.Utc);
            Assert.Equal(when, Copy(FlatHandle.AllocScalar(when)).GetDateTime());
            Assert.Equal("no data", Copy(FlatHandle.AllocError("no data")).GetString());
            var list = new TStringArray();
            list.AppendRange("Last", "Bid");
            Assert.Equal(new[] { "Last", "Bid" }, Copy(list.GetHandle(false)).GetStringArray());

            // The IPA table parses text cells by the field's type; a bad cell keeps its text.
            Assert.Equal(42, TVarView.FromHandle("42".ParseFlatHandle(typeof(int))).GetInt());
            Assert.True(" ".ParseFlatHandle(typeof(int)).IsNull);
            Assert.StartsWith("4x2 - ERROR:", TVarView.FromHandle("4x2".ParseFlatHandle(typeof(int))).GetString());
        }

        [Fact]
        public void SymbolXRefReplySplitsIntoEntriesAndTheirFields()
        {
            // The symbol cross-reference service's reply, as the provider splits it and the RTD
            // XRef cell reads one field of an entry.
            const string reply = "{\"results\":[{\"t\":\"CL 1!\",\"d\":\"Crude\",\"e\":\"IFEU\",\"n\":5},{\"t\":\"NG 1!\",\"d\":\"Gas\"}]}";
            var entries = SymbolXRefParser.SplitResultList(reply);
            Assert.Equal(2, entries.Count);
            Assert.Equal("CL 1!", SymbolXRefParser.ExtractSymbol(entries[0]));
            Assert.Equal("IFEU", SymbolXRefParser.ExtractExchange(entries[0]));
            Assert.Null(SymbolXRefParser.ExtractStrValue(entries[0], "n"));
            Assert.Equal("Gas", SymbolXRefParser.ExtractDescription(entries[1]));
            Assert.Null(SymbolXRefParser.ExtractExchange(entries[1]));

            Assert.Null(SymbolXRefParser.SplitResultList("{\"results\":[{\"t\":\"CL 1!\""));
        }
    }
}
