using System;
using ExcelDna.Integration;
using RENNEZA;
using Xunit;

namespace BackEnd.Tests.XLRtd
{
    /// <summary>Worksheet functions called as Excel calls them; those that need its C API through ExcelCApi.</summary>
    public class ExcelFunctionsTests
    {
        [Fact]
        public void EncodeStringStoresLongTextOnceAndDecodesIt()
        {
            // Texts of 250 characters or more go into the shared string store under a short handle.
            var longText = Guid.NewGuid() + new string('x', 300);
            int before = ExcelFunctions.XllEncodedStringCount();
            var encoded = ExcelFunctions.XllEncodeString(longText);
            Assert.True(encoded.Length < 250);
            Assert.Equal(encoded, ExcelFunctions.XllEncodeString(longText));
            Assert.Equal(before + 1, ExcelFunctions.XllEncodedStringCount());
            Assert.Equal(longText, ExcelFunctions.XllEncodedStringAt(before));
            Assert.Equal(longText, ExcelFunctions.XllDecodeString(encoded));
            // Short texts pass through both ways unchanged.
            Assert.Equal("IBM", ExcelFunctions.XllEncodeString("IBM"));
            Assert.Equal("IBM", ExcelFunctions.XllDecodeString("IBM"));
        }

        [Fact]
        public void CellsAskTheRtdServerAndShowNoPublisherWithoutIt()
        {
            // Per cell: =function(arguments), the RTD topics it asks, the value it shows once the server answered.
            var sheet = new (string Cell, string Name, object[] Args, string[] Topics, object Value)[]
            {
                ("A1", "ICEStatus", new object[0], new[] { "*P", "CONNSTS" }, "No Publisher"),
                ("A2", "ICEQuote", new object[] { "IBM", "LAST" }, new[] { "*QC", "IBM", "LAST" }, ""),
                ("A3", "ICEQuote", new object[] { "MSFT", "LAST" }, new[] { "*QC", "MSFT", "LAST" }, ""),
                ("A4", "ICESeries", new object[] { "IBM", "CLOSE", "D", ExcelMissing.Value, ExcelMissing.Value, 5.0, "Title=IBM daily" }, null, "IBM daily"),
                ("A5", "ICEHistory", new object[] { "IBM", "CLOSE", "D", ExcelMissing.Value, 2.0 }, new[] { "*H", "IBM", "CLOSE", "D", "", "2", "", "" }, ""),
                ("A6", "ICEOptionCell", new object[] { "IBM 250117C150", "DELTA", 0.05, 0.01 }, new[] { "*QBS", "IBM 250117C150", "DELTA", "0.05", "0.01", "", "" }, ""),
                ("E3", "ICEPRDC", new object[] { "912828YK0", "PRICE" }, new[] { "*PC", "'[Book1]Sheet1'!E3", "912828YK0", "PRICE" }, ""),
                ("A8", "ICEFC", new object[] { "(IBM.LAST+MSFT.LAST)/2", "D", 45000.0 }, new[] { "*E", "(IBM.LAST+MSFT.LAST)/2", "D", DateTime.FromOADate(45000).ToString() }, ""),
                ("A9", "ICEXSymbol", new object[] { "IBM" }, new[] { "*XREF", "IBM", "t" }, ""),
                // A wrong argument: no field.
                ("A10", "ICEQuote", new object[] { "IBM", "" }, new[] { "*QC", "IBM", "" }, "Missing Field"),
            };
            using (var excel = new ExcelCApi())
            {
                foreach (var c in sheet)
                    excel.Calc(c.Cell, c.Name, c.Args);
                excel.Refresh();
                foreach (var c in sheet)
                {
                    Assert.Equal(c.Value, excel.Calc(c.Cell, c.Name, c.Args));
                    Assert.Equal(c.Topics, excel.Topics.TryGetValue(c.Cell, out var t) ? t : null);
                }
            }
        }
    }

    /// <summary>Worksheet functions with the publisher (PublisherFixture) in the process: the cells show the served values.</summary>
    [Collection(Publisher.PublisherCollection.Name)]
    public class ExcelFunctionsWithPublisherTests
    {
        /// <summary>Excel calculating the cell until it shows <paramref name="value"/> (five refreshes at most); what it shows then.</summary>
        static object Shows(ExcelCApi excel, object value, string cell, string name, params object[] args)
        {
            for (int i = 0; i < 5 && !Equals(value, excel.Calc(cell, name, args)); i++)
                excel.Refresh();
            return excel.Calc(cell, name, args);
        }

        [Fact]
        public void AQuoteCellShowsTheServedPrice()
        {
            using (var excel = new ExcelCApi())
            {
                Assert.Equal(101.25, Shows(excel, 101.25, "A1", "ICEQuote", "IBM", "BID"));
                Assert.Equal(new[] { "*QC", "IBM", "BID" }, excel.Topics["A1"]);
            }
        }

        /// <summary>A topic the RTD server refuses shows its text with the publisher connected too.</summary>
        [Fact]
        public void AQuoteCellWithoutAFieldShowsMissingField()
        {
            using (var excel = new ExcelCApi())
                Assert.Equal("Missing Field", Shows(excel, "Missing Field", "A1", "ICEQuote", "IBM", ""));
        }

        [Fact]
        public void ICEStatusShowsThePublishersStatus()
        {
            using (var excel = new ExcelCApi())
            {
                Assert.Equal("Normal", Shows(excel, "Normal", "A1", "ICEStatus"));
                Assert.Equal(new[] { "*P", "CONNSTS" }, excel.Topics["A1"]);
            }
        }

        /// <summary>A time-series definition (its title) and a cell on IBM's daily bars: the newest close (index 0).</summary>
        [Fact]
        public void ATimeSeriesCellShowsAServedClose()
        {
            using (var excel = new ExcelCApi())
            {
                Assert.Equal("IBM daily", excel.Calc("A1", "ICESeries", "IBM", "CLOSE", "D", ExcelMissing.Value, ExcelMissing.Value, 2.0, "Title=IBM daily"));
                Assert.Equal(103.0, Shows(excel, 103.0, "A2", "ICEHistory", "IBM", "CLOSE", "D", ExcelMissing.Value, 0.0));
                Assert.Equal(new[] { "*H", "IBM", "CLOSE", "D", "", "0", "", "" }, excel.Topics["A2"]);
            }
        }

        /// <summary>A formula-builder cell on IBM's daily bars of 2024-01-04: its high plus its low.</summary>
        [Fact]
        public void AFormulaBuilderCellShowsTheExpressionOfServedBars()
        {
            using (var excel = new ExcelCApi())
            {
                var day = new DateTime(2024, 1, 4).ToOADate();
                Assert.Equal(206.0, Shows(excel, 206.0, "A1", "ICEFC", "IBM : High + IBM : Low", "D", day));
                Assert.Equal(new[] { "*E", "IBM : High + IBM : Low", "D", DateTime.FromOADate(day).ToString() }, excel.Topics["A1"]);
            }
        }

        [Fact]
        public void AnOptionCellShowsTheServedPrice()
        {
            using (var excel = new ExcelCApi())
            {
                Assert.Equal(4.35, Shows(excel, 4.35, "A1", "ICEOptionCell", "IBM 27F15C100", "LAST", 0.05, 0.01));
                Assert.Equal(new[] { "*QBS", "IBM 27F15C100", "LAST", "0.05", "0.01", "", "" }, excel.Topics["A1"]);
            }
        }

        /// <summary>A fixed-income cell on the fixture's IDAPI bond (FixedIncomeTests.Data).</summary>
        [Fact]
        public void AFixedIncomeCellShowsTheServedCoupon()
        {
            using (var excel = new ExcelCApi())
            {
                Assert.Equal(4.25, Shows(excel, 4.25, "E3", "ICEPRDC", "XS0000000AA1", "Coupon"));
                Assert.Equal(new[] { "*PC", "'[Book1]Sheet1'!E3", "XS0000000AA1", "Coupon" }, excel.Topics["E3"]);
            }
        }

        /// <summary>XRefSymbol: the symbol the XRef stand-in lists the text under (the fixture's CAT).</summary>
        [Fact]
        public void AnXRefCellShowsTheCrossReferencedSymbol()
        {
            using (var excel = new ExcelCApi())
            {
                Assert.Equal("CAT", Shows(excel, "CAT", "A2", "ICEXSymbol", "cat un equity"));
                Assert.Equal(new[] { "*XREF", "cat un equity", "t" }, excel.Topics["A2"]);
            }
        }
    }
}
