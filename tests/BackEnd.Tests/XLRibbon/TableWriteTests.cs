using System;
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using XL.Common;
using XL.Common.Interfaces;
using XL.Common.Params;
using XL.Services;
using Xunit;

namespace BackEnd.Tests.XLRibbon
{
    /// <summary>
    /// A table written into Excel from a manager's parameter set (at B2 of a fresh sheet): the cells it
    /// lays out for what the user chose.
    /// </summary>
    public class TableWriteTests
    {
        internal static ExcelHost write<TParams, TView>(Func<IXLContextFactory, BaseXlUsingDlParams<TParams, TView>> service, TView written,
            IList<IList<object>> values = null)
            where TParams : IXLBaseParams where TView : IXLBaseParamsView
        {
            var excel = new ExcelHost();
            using (ExcelHost.ActAsExcelProcess())
            using (var factory = new XLContextFactory(excel.Application))
            {
                var writer = service(factory);
                Assert.True(writer.Write(new XLPosition { Cell = "B2" }, written, null, values), writer.ErrorMessage);
            }
            return excel;
        }

        [Fact]
        public void BondCurveCellsReferToTheirCurveAndFieldHeaders()
        {
            // Header rows: curve symbols (2), descriptions (3), fields (4); the data starts at row 5.
            var rq = new XLForwardCurvesParams();
            rq.CurvesType.Set(EDLCurvesTypeID.BCA);
            rq.Base.IsSnapshot.Set(false);
            rq.Base.UseReference.Set(true);
            rq.CurveList.AppendRange(new[] { "USD.SWAP", "EUR.SWAP" });
            var fields = new TStringArray();
            fields.AppendRange(new[] { "Yield", "Price" });
            rq.CurveFieldsList.Append(fields);
            fields = new TStringArray();
            fields.Append("Yield");
            rq.CurveFieldsList.Append(fields);

            var excel = write(f => new ForwardCurvesXL(f, new[] { new DateTime(2024, 1, 2) }), rq.GetView(),
                new List<IList<object>> { new List<object> { 1.5, 99.0, 2.5 } });
            Assert.Equal("Price", excel["D4"]);
            Assert.Equal("=ICEHistory(C2,C4,,$B5)", excel["C5"]);
            Assert.Equal("=ICEHistory(C2,D4,,$B5)", excel["D5"]);
            Assert.Equal("=ICEHistory(E2,E4,,$B5)", excel["E5"]);
        }

        [Fact]
        public void WaterfallWithALoneQuoteAsPriceFilterIsWrittenWithoutThatFilter()
        {
            var rq = new WaterfallParams();
            rq.SymbolList.Append("IBM");
            rq.FieldList.AppendRange(new[] { "Price", "Size" });
            rq.PriceFilter.Set("\"");

            var excel = write(f => new WaterfallXL(f), rq.GetView());
            Assert.Equal("=ICEWaterfall(B3:B3,C2:D2,10)", excel["B2"]);
        }

        [Fact]
        public void TablesWrittenWithoutValuesKeepTheirHeaders()
        {
            // A quote board laid out as a snapshot before any value came.
            var board = new XLCScreenTableParams();
            board.UnderlyingFilterList.Append("IBM");
            board.FieldList.AppendRange(new[] { "Last", "Bid" });
            board.Base.IsSnapshot.Set(true);
            var excel = write(f => new QuoteBoardXL(f), board.GetView());
            Assert.Equal("IBM", excel["B3"]);
            Assert.Equal("Count: 0", excel["B6"]);

            // A seasonal formula table before its timeline is known.
            var formulas = new XLFormulaBuilderParams();
            formulas.Formulas.Append("CL1-CL2");
            formulas.FormulaDefinitions.Append("Spread");
            formulas.Seasonality.Set(true);
            formulas.SeasonalityZones.AppendRange(new[] { "2023", "2024" });
            excel = write(f => new FormulaBuilderXL(f), formulas.GetView());
            Assert.Equal("Spread", excel["C2"]);
            Assert.Equal("CL1-CL2", excel["C3"]);
        }

        [Fact]
        public void TimeAndSalesShowingZeroFormatsEachFieldColumnByItsOwnField()
        {
            // Columns: time (B), Price (C), Volume (D); the header rows are 2 to 4.
            var rq = new XLTimeAndSalesParams();
            rq.SymbolList.Append("IBM");
            var fields = new TStringArray();
            fields.AppendRange(new[] { "Price", "Volume" });
            rq.SymbolFieldsList.Append(fields);
            rq.Base.ShowZero.Set(true);
            var values = new List<IList<object>> { new List<object> { "10:30:00", null, null } };

            foreach (var service in new Func<IXLContextFactory, BaseXlUsingDlParams<XLTimeAndSalesParams, XLTimeAndSalesParamsView>>[]
                { f => new TimeAndSalesXL_V1(f), f => new TimeAndSalesXL(f) })
            {
                var excel = write(service, rq.GetView(), values);
                Assert.Equal("=ICEFormat(\"\",\"none\")", excel["C5"]);
                Assert.Equal("=ICEFormat(\"\",\"zero\")", excel["D5"]);
            }
        }
    }
}
