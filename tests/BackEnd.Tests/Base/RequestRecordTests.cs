using System;
using CU;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Base.Quotes;
using Xunit;

namespace BackEnd.Tests.Base
{
    /// <summary>
    /// The request records the worksheet functions, the RTD server and the Python facade send to the
    /// publisher: what the caller writes into the record is what the provider reads through the view
    /// over the record's handle.
    /// </summary>
    public class RequestRecordTests
    {
        [Fact]
        public void QuoteTableRequestReadsBackThroughItsView()
        {
            // Built as PythonExecutive.GetQuotes builds it.
            var rq = new XLQuoteTableParams();
            rq.SymbolList.AppendRange("CL 1!", "NG 1!");
            rq.FieldList.AppendRange("Last", "Bid");
            rq.Base.ClientID.Value = "python";
            rq.Base.IsSnapshot.Value = true;
            rq.ProcessID.Value = 4242;

            var view = new XLQuoteTableParamsView(rq.GetHandle(false));
            Assert.Equal(new[] { "CL 1!", "NG 1!" }, view.SymbolList.GetStringArray());
            Assert.Equal(new[] { "Last", "Bid" }, view.FieldList.GetStringArray());
            Assert.Equal(4242, view.ProcessID.Value);
            Assert.Equal("Quote Table", view.Title.Value);
            Assert.Equal("python", view.Base.ClientID.Value);
            Assert.True(view.Base.IsSnapshot.Value);
            Assert.Equal(3, view.Base.Precision.Value);
            Assert.Equal("mm/dd/yyyy", view.Base.DateFormat.Value);
            rq.Dispose();
        }

        [Fact]
        public void TimeSeriesPeriodDecodesEachRangeForm()
        {
            var rq = new XLTimeSeriesParams();

            // Defaults: one year back from today to today, daily bars.
            var d = rq.GetView().DecodePeriod();
            Assert.True(d.IsValid && d.IsStartVolatile && d.IsEndVolatile);
            Assert.Equal(DateTime.Today.AddYears(-1), d.StartDT);
            Assert.Equal(DateTime.Today, d.EndDT);

            // Fixed start, end three months after it.
            var start = new DateTime(2024, 1, 31);
            rq.StartPeriod.RangeType.Set(ETimeRangeType.Fixed);
            rq.StartPeriod.Time.Set(start);
            rq.EndPeriod.RangeType.Set(ETimeRangeType.RelativeToOther);
            rq.EndPeriod.Delta.Set(3);
            rq.EndPeriod.Unit.Set("M");
            d = rq.GetView().DecodePeriod();
            Assert.True(d.IsStartFixed && !d.IsStartVolatile);
            Assert.Equal(start, d.StartDT);
            Assert.Equal(new DateTime(2024, 4, 30), d.EndDT);

            // Start two years before a fixed end: two seasons.
            var end = new DateTime(2024, 6, 30);
            rq.EndPeriod.RangeType.Set(ETimeRangeType.Fixed);
            rq.EndPeriod.Time.Set(end);
            rq.StartPeriod.RangeType.Set(ETimeRangeType.RelativeToOther);
            rq.StartPeriod.Delta.Set(-2);
            rq.StartPeriod.Unit.Set("Y");
            d = rq.GetView().DecodePeriod();
            Assert.Equal(new DateTime(2022, 6, 30), d.StartDT);
            Assert.Equal(end, d.EndDT);
            Assert.Equal(2, d.GuessSeasonCount());

            // A bar count for the start.
            rq.StartPeriod.RangeType.Set(ETimeRangeType.Fixed);
            rq.StartPeriod.Unit.Set("B");
            rq.StartPeriod.Bars.Set(20);
            d = rq.GetView().DecodePeriod();
            Assert.True(d.IsStartNBars && !d.IsStartDT);
            Assert.Equal(20, d.StartNBars);
            Assert.Equal(end, d.EndDT);
            rq.Dispose();
        }

        [Fact]
        public void TimeSeriesParamsBuilderKeepsEachPeriodsRangeAndBars()
        {
            // As ForwardCurvesValueService copies a request through XLTimeSeriesParamsBuilder.
            var rq = new XLForwardCurvesParams();
            rq.Formulas.Append("CL1-CL2");
            rq.StartPeriod.RangeType.Set(ETimeRangeType.Fixed);
            rq.StartPeriod.Unit.Set("B");
            rq.StartPeriod.Bars.Set(20);
            rq.EndPeriod.RangeType.Set(ETimeRangeType.Fixed);
            rq.EndPeriod.Time.Set(new DateTime(2024, 6, 30));
            var builder = new DORLABEX.Base.TimeSeries.XLTimeSeriesParamsBuilder();
            builder.ReadFrom(rq.GetView());
            var copy = builder.Construct();

            var d = copy.GetView().DecodePeriod();
            Assert.True(d.IsStartNBars && d.IsEndFixed);
            Assert.Equal(20, d.StartNBars);
            Assert.Equal(new DateTime(2024, 6, 30), d.EndDT);
            copy.Dispose();
            rq.Dispose();
        }

        [Fact]
        public void AggregationCodeTakesTheLongestMatchAndLeavesTheCount()
        {
            // As HistoricCellParser reads "MA3", "wa" or "M" from a formula argument.
            var rd = new StrReader("MA3");
            Assert.True(EAggregationEnum.TryRead(rd, out var agg));
            Assert.Equal(EAggregation.MonthAvg, agg);
            Assert.True(rd.Integer.ReadValue(out int count));
            Assert.Equal(3, count);

            Assert.True(EAggregationEnum.TryRead(new StrReader("wa"), out agg));
            Assert.Equal(EAggregation.WeekAvg, agg);
            Assert.True(EAggregationEnum.TryRead(new StrReader("M"), out agg));
            Assert.Equal(EAggregation.Month, agg);

            rd = new StrReader("Z5");
            Assert.False(EAggregationEnum.TryRead(rd, out _));
            Assert.Equal("Z5", rd.ReadToEnd().ToString());
        }

        [Fact]
        public void FullAggregationCarriesItsAggregationToCU()
        {
            var cu = new DLFullAggregation { Aggregation = DLAggregation.Minutes(5) }.ToCUAggregation();
            Assert.Equal(CUAggregationType.EID.Intraday, cu.AggType.ID);
            Assert.Equal(5, cu.AggCount.Value);
            Assert.Equal(EAggregation.Minute, EAggregationEnum.Decode(cu));

            // Hours go over as minutes, as the service counts them.
            cu = new DLFullAggregation { Aggregation = DLAggregation.Hours(2) }.ToCUAggregation();
            Assert.Equal(120, cu.AggCount.Value);
            cu = new DLFullAggregation { Aggregation = DLAggregation.Weekly }.ToCUAggregation();
            Assert.Equal(CUAggregationType.EID.Weekly, cu.AggType.ID);
        }

        [Fact]
        public void FullAggregationCarriesARangeEndingAtMidnightToCU()
        {
            var cu = new DLFullAggregation { Aggregation = DLAggregation.Minute, TodRange = DLTodRange.Complete }.ToCUAggregation();
            Assert.True(cu.TimeOfDayRange.IsComplete);

            var evening = new DLTodRange(new DLTod(22, 0), DLTod.MaxValue);
            cu = new DLFullAggregation { Aggregation = DLAggregation.Minute, TodRange = evening }.ToCUAggregation();
            Assert.Equal(2 * 3600 * 1000, cu.TimeOfDayRange.TotalMS);
        }

        [Fact]
        public void DefaultExistsRequestHasTheExistsLayout()
        {
            // ExistsDefaultService sends it and the file provider reads it as XLExistsFileView.
            var rq = new XLExistsDefault();
            Assert.Equal(new XLExistsFile().FieldCount, rq.FieldCount);
            rq.Dispose();
        }

        [Fact]
        public void PythonDeltasRequestCarriesItsArguments()
        {
            var fields = new TStringArray();
            fields.AppendRange("Last", "Bid");
            var svc = PythonDeltasSvc.Construct(4242, true, fields);
            try
            {
                Assert.Equal(4242, svc.ProcessID);
                Assert.True(svc.Reset);
                Assert.Equal(new[] { "Last", "Bid" }, svc.FieldNames);
            }
            finally { svc.Deinit(); }
            svc = PythonDeltasSvc.Construct(1, false, new TStringArray());
            try { Assert.Equal(0, svc.FieldCount); }
            finally { svc.Deinit(); }
        }
    }
}
