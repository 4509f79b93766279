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
    /// A table written into Excel from a manager's parameter set is read back from its root formula:
    /// the ribbon's refresh and the dialogs start from that read, so what was chosen must come back.
    /// </summary>
    public class FormulaRoundTripTests
    {
        private static readonly DateTime[] Timeline = { new DateTime(2024, 1, 2, 10, 30, 0), new DateTime(2024, 1, 3, 10, 30, 0) };

        /// <summary>Writes the table at B2 of a fresh sheet (as the manager does) and reads B2 back.</summary>
        private static TParams roundTrip<TParams, TView>(Func<IXLContextFactory, BaseXlUsingDlParams<TParams, TView>> service,
            TView written, IList<IList<object>> values, string rootFormulaStart)
            where TParams : IXLBaseParams where TView : IXLBaseParamsView
        {
            var excel = TableWriteTests.write(service, written, values);
            var position = new XLPosition { Cell = "B2" };
            Assert.StartsWith(rootFormulaStart, (string)excel["B2"]);
            using (ExcelHost.ActAsExcelProcess())
            using (var factory = new XLContextFactory(excel.Application))
            {
                var reader = service(factory);
                Assert.True(reader.Read(position, out var back), reader.ErrorMessage);
                return back;
            }
        }

        [Fact]
        public void BondCurvesReadBackAsWritten()
        {
            // As BondCurvesManager sets up a new request, with the user's choices on top; the curves'
            // symbol headers span their fields merged, or not.
            foreach (var merged in new[] { true, false })
            {
                var rq = new XLForwardCurvesParams();
                rq.CurvesType.Set(EDLCurvesTypeID.BCA);
                rq.Title.Set("Bond Curves Analysis");
                rq.BondCurvesAggregation.Set(EBondCurvesAggregation.Intraday);
                rq.Sort.Set(ESortDirection.Ascending);
                rq.MergeSymbolHeaders.Set(merged);
                rq.CurveList.AppendRange(new[] { "USD.SWAP", "EUR.SWAP" });
                var fields = new TStringArray();
                fields.AppendRange(new[] { "Yield", "Price" });
                rq.CurveFieldsList.Append(fields);
                fields = new TStringArray();
                fields.Append("Yield");
                rq.CurveFieldsList.Append(fields);
                var values = new List<IList<object>> { new List<object> { 1.5, 99.0, 2.5 } };

                var back = roundTrip(f => new ForwardCurvesXL(f, new[] { Timeline[0] }), rq.GetView(), values, "=ICECurves(C2:E2,C4:E4,").GetView();
                Assert.Equal(EDLCurvesTypeID.BCA, back.CurvesType.Value);
                Assert.Equal(EBondCurvesAggregation.Intraday, back.BondCurvesAggregation.Value);
                Assert.Equal(ESortDirection.Ascending, back.Sort.Value);
                Assert.Equal(merged, back.MergeSymbolHeaders.Value);
                Assert.Equal(new[] { "USD.SWAP", "EUR.SWAP" }, back.CurveList.GetStringArray());
                Assert.Equal(new[] { "Yield", "Price" }, back.CurveFieldsList.GetViewAt(0).GetStringList());
                Assert.Equal(new[] { "Yield" }, back.CurveFieldsList.GetViewAt(1).GetStringList());
            }
        }

        [Fact]
        public void FormulasReadBackAsWritten()
        {
            var rq = new XLFormulaBuilderParams();
            rq.Formulas.AppendRange(new[] { "CL1-CL2", "B1" });
            rq.FormulaDefinitions.AppendRange(new[] { "Spread", "Brent" });
            rq.Sort.Set(ESortDirection.Ascending);
            rq.TimelineMerge.Set(EMergeOption.Union);
            // Snapshot rows: the time, then one value per formula.
            var values = new List<IList<object>> { new List<object> { Timeline[0], 1.5, 80.0 }, new List<object> { Timeline[1], 1.6, 81.0 } };

            var back = roundTrip(f => new FormulaBuilderXL(f, Timeline, null), rq.GetView(), values, "=ICEFormulas(C2:D2,C3:D3,").GetView();
            Assert.Equal(new[] { "CL1-CL2", "B1" }, back.Formulas.GetStringArray());
            Assert.Equal(new[] { "Spread", "Brent" }, back.FormulaDefinitions.GetStringArray());
            Assert.Equal(ESortDirection.Ascending, back.Sort.Value);
            Assert.Equal(EMergeOption.Union, back.TimelineMerge.Value);
        }

        [Fact]
        public void TimeSeriesReadBackAsWritten()
        {
            var rq = new XLTimeSeriesParams();
            rq.SymbolList.AppendRange(new[] { "IBM", "MSFT" });
            var fields = new TStringArray();
            fields.AppendRange(new[] { "Close", "Open" });
            rq.SymbolFieldsList.Append(fields);
            fields = new TStringArray();
            fields.Append("Close");
            rq.SymbolFieldsList.Append(fields);
            rq.TimelineMerge.Set(EMergeOption.Intersection);
            var values = new List<IList<object>> { new List<object> { 1.0, 2.0, 3.0 }, new List<object> { 1.1, 2.1, 3.1 } };

            var back = roundTrip(f => new TimeSeriesXL(f, Timeline, null), rq.GetView(), values, "=ICESeries(C2:E2,C3:E3,").GetView();
            Assert.Equal(new[] { "IBM", "MSFT" }, back.SymbolList.GetStringArray());
            Assert.Equal(EMergeOption.Intersection, back.TimelineMerge.Value);
        }
    }
}
