using DalleZo.Avalanche;
using Xunit;

namespace BackEnd.Tests.Data
{
    /// <summary>
    /// DalleZo.Avalanche's symbol-name segmenter and kit-name parser, which the futures chains, forward curves and
    /// unit-of-measure conversions split every symbol with.
    /// </summary>
    public class SymbolNameTests
    {
        [Fact]
        public void SegmenterSplitsFuturesOptionQuarterAndSpreadNames()
        {
            var cl = new ESignalSymbolNameSegmenter("cl h24-nym");
            Assert.Equal(("CL", "H", "24", "NYM"), (cl.BareRoot, cl.MonthChar, cl.YearChar, cl.ExchangeCode));
            Assert.Equal((2024, 3, "CL-NYM"), (cl.ExpYear, cl.ExpMonth, cl.Root));

            // ICE writes year before month.
            var brn = new ESignalSymbolNameSegmenter("BRN 24H-ICE");
            Assert.True(brn.ReverseMonthYear);
            Assert.Equal(("H", 2024, "ICE"), (brn.MonthChar, brn.ExpYear, brn.ExchangeCode));

            var option = new ESignalSymbolNameSegmenter("ES H24C5000-CME");
            Assert.Equal(("C", "5000", 3), (option.CallPutChar, option.StrikeInt, option.ExpMonth));

            var quarter = new ESignalSymbolNameSegmenter("NG Q124-NYM");
            Assert.Equal(("1", (string)null, 3, 2024), (quarter.QuarterChar, quarter.MonthChar, quarter.ExpMonth, quarter.ExpYear));

            var spread = new ESignalSymbolNameSegmenter("CL H24:M24-NYM");
            Assert.Equal((":M24", (string)null, "NYM"), (spread.SpreadSegment, spread.MonthChar, spread.ExchangeCode));

            var forward = new ESignalSymbolNameSegmenter("CL 2!");
            Assert.Equal(("2", (string)null), (forward.ForwardChar, forward.MonthChar));
        }

        /// <summary>A session marker after the exchange code leaves ICE's year-before-month order in force.</summary>
        [Fact]
        public void SessionMarkerKeepsTheReversedMonthYearOrder()
        {
            Assert.True(ESignalSymbolNameSegmenter.IsRevMYSymbol("BRN 24H-ICE=2"));
            var brn = new ESignalSymbolNameSegmenter("BRN 24H-ICE=2");
            Assert.True(brn.ReverseMonthYear);
            Assert.Equal(("H", 2024, "ICE", "BRN-ICE=2"), (brn.MonthChar, brn.ExpYear, brn.ExchangeCode, brn.Root));
        }

        [Fact]
        public void KitNameCarriesCurrencyAndUnitCasts()
        {
            var p = KitSymbolNameParser.Parse("CL H24-NYM[EUR:%USD,GBP#EUR|:%BBL#MT]");
            Assert.Equal("CL H24-NYM", p.Symbol);
            Assert.Equal(("EUR", "EUR"), (p.castCurrencyCode, p.uniqueOutCurrency));
            Assert.Equal(new[] { "EUR", "USD", "GBP" }, p.currencyCodes);
            Assert.Equal(new[] { "BBL" }, p.units);
            Assert.Equal("MT", p.uniqueOutUnit);

            var name = p.CreateKitSymbolUoMName();
            Assert.Equal("CL H24-NYM[EUR:%EUR,GBP,USD#EUR|:%BBL#MT]", name);
            Assert.Equal(name, KitSymbolNameParser.Parse(name).CreateKitSymbolUoMName());

            // Without the currency/unit separator the brackets are part of the symbol.
            Assert.Equal("CL H24-NYM[EUR]", KitSymbolNameParser.Parse("CL H24-NYM[EUR]").Symbol);
            Assert.False(KitSymbolNameParser.Parse("'IBM'").hasUnitsOfMeasure);
        }

        /// <summary>DalleZo.Utility's check for symbols that may end in one bracketed analytic suffix.</summary>
        [Fact]
        public void ClosedAnalyticSuffixMakesAWholeSymbol()
        {
            var checker = new DalleZo.Utility.SymbolValidityChecker_GenericWithAnalytics();
            Assert.True(checker.IsValidSymbol("IBM[RSI]"));
            Assert.True(checker.IsValidSymbol("'CL H24-NYM'[RSI]"));
            // Still being typed: a valid beginning but not yet a symbol.
            Assert.False(checker.IsValidSymbol("IBM[RSI"));
            Assert.True(checker.IsValidSymbolBeginning("IBM[RSI"));
        }

        /// <summary>IDAPIIdentifierTypeCalculator's identifier check knows an RTS ticker in its source,ticker:symbol form.</summary>
        [Fact]
        public void RtsTickerIsTypedAsSuch() =>
            Assert.Equal(DORLABEX.Base.Enums.EIdentifierType.RTSTICKER,
                DORLABEX.IDAPI.Data.IDAPIIdentifierTypeCalculator.CheckIdentifierType("111,G0A3B0NVPND:GB00B473TR82"));
    }
}
