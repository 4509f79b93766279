using System;
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using XL.Common;
using XL.Common.Params;
using XL.Services;
using Xunit;

namespace BackEnd.Tests.XLRibbon
{
    /// <summary>
    /// A table written into Excel from a manager's parameter set is read back from its root formula
    /// (the refresh and the dialogs start from that read).
    /// </summary>
    public class FormulaRoundTripTests
    {
        [Fact]
        public void BondCurvesReadBackAsWritten()
        {
            // As BondCurvesManager sets up a new request, with the user's choices on top.
            XLForwardCurvesParams bondCurves(bool mergeSymbolHeaders)
            {
                var rq = new XLForwardCurvesParams();
                rq.CurvesType.Set(EDLCurvesTypeID.BCA);
                rq.Title.Set("Bond Curves Analysis");
                rq.BondCurvesAggregation.Set(EBondCurvesAggregation.Intraday);
                rq.Sort.Set(ESortDirection.Ascending);
                rq.MergeSymbolHeaders.Set(mergeSymbolHeaders);
                rq.CurveList.Append("USD.SWAP");
                rq.CurveList.Append("EUR.SWAP");
                var fields = new TStringArray();
                fields.AppendRange(new[] { "Yield", "Price" });
                rq.CurveFieldsList.Append(fields);
                fields = new TStringArray();
                fields.Append("Yield");
                rq.CurveFieldsList.Append(fields);
                return rq;
            }

            using (ExcelHost.ActAsExcelProcess())
            {
                foreach (var merged in new[] { true, false })
                {
                    var excel = new ExcelHost();
                    var position = new XLPosition { Cell = "B2" };
                    var timeline = new[] { new DateTime(2024, 1, 2, 10, 30, 0) };
                    var values = new List<IList<object>> { new List<object> { 1.5, 99.0, 2.5 } };
                    using (var factory = new XLContextFactory(excel.Application))
                    {
                        var writer = new ForwardCurvesXL(factory, timeline);
                        Assert.True(writer.Write(position, bondCurves(merged).GetView(), null, values), writer.ErrorMessage);
                        Assert.StartsWith("=ICECurves(C2:E2,C4:E4,", (string)excel["B2"]);

                        var reader = new ForwardCurvesXL(factory);
                        Assert.True(reader.Read(position, out var back), reader.ErrorMessage);
                        var view = back.GetView();
                        Assert.Equal(EDLCurvesTypeID.BCA, view.CurvesType.Value);
                        Assert.Equal(EBondCurvesAggregation.Intraday, view.BondCurvesAggregation.Value);
                        Assert.Equal(ESortDirection.Ascending, view.Sort.Value);
                        Assert.Equal(merged, view.MergeSymbolHeaders.Value);
                        Assert.Equal(new[] { "USD.SWAP", "EUR.SWAP" }, view.CurveList.GetStringArray());
                        Assert.Equal(new[] { "Yield", "Price" }, view.CurveFieldsList.GetViewAt(0).GetStringList());
                        Assert.Equal(new[] { "Yield" }, view.CurveFieldsList.GetViewAt(1).GetStringList());
                    }
                }
            }
        }
    }
}
