/*
 * Builds XLTimeSeriesParams for the formula layer in two ways: as a copy of the settings held in
 * an XLTimeSeriesParamsView, or as a fixed set of defaults anchored at the current UTC time. Each
 * call returns a new object, so setting fields on it does not change the view or earlier results.
 */
using DORLABEX.Base;
using System;
using DORLABEX.Base.Enums;

namespace DORTANEX.FormulaValue
{
    static class Helpers
    {
        /// <summary>
        /// Copies each listed field from the view into a new XLTimeSeriesParams; any field not set
        /// below keeps whatever a new XLTimeSeriesParams starts with.
        /// </summary>
        public static XLTimeSeriesParams CreateParamsFrom(XLTimeSeriesParamsView view)
        {
            var @params = new XLTimeSeriesParams();
            // Each Set reads the view's Value once, so the copy reflects the view at the moment of
            // the call.
            @params.Title.Set(view.Title.Value);
            @params.Base.OutputCell.Set(view.Base.OutputCell.Value);
            @params.Base.ClearArray.Set(view.Base.ClearArray.Value);
            @params.Sort.Set(view.Sort.Value);
            @params.Base.Plot.Set(view.Base.Plot.Value);
            @params.ShowSymbolDescriptions.Set(view.ShowSymbolDescriptions.Value);
            @params.ShowDeliveries.Set(view.ShowDeliveries.Value);
            @params.ShowSymbols.Set(view.ShowSymbols.Value);
            @params.MergeSymbolHeaders.Set(view.MergeSymbolHeaders.Value);
            @params.Base.UseReference.Set(view.Base.UseReference.Value);
            @params.Base.UsePrecision.Set(view.Base.UsePrecision.Value);
            @params.Base.Precision.Set(view.Base.Precision.Value);
            @params.Fill.Set(view.Fill.Value);
            @params.TimelineMerge.Set(view.TimelineMerge.Value);
            @params.Base.IsSnapshot.Set(view.Base.IsSnapshot.Value);
            @params.DateType.Set(view.DateType.Value);
            @params.StartPeriod.RangeType.Set(view.StartPeriod.RangeType.Value);
            @params.StartPeriod.Time.Set(view.StartPeriod.Time.Value);
            @params.EndPeriod.RangeType.Set(view.EndPeriod.RangeType.Value);
            @params.EndPeriod.Time.Set(view.EndPeriod.Time.Value);
            @params.AutomaticRefresh.Set(view.AutomaticRefresh.Value);
            @params.OutputGranularityAmount.Set(view.OutputGranularityAmount.Value);
            @params.Aggregation.Set(view.Aggregation.Value);
            @params.AggregationCount.Set(view.AggregationCount.Value);
            @params.Seasonality.Set(view.Seasonality.Value);
            @params.Months.Set(view.Months.Value);
            @params.DayOfWeek.Set(view.DayOfWeek.Value);
            @params.IntradayTimeRange.Set(view.IntradayTimeRange.Value);
            @params.IntradayTimeRange.Set(view.IntradayTimeRange.Value);
            @params.StartPeriod.Unit.Set(view.StartPeriod.Unit.Value);
            @params.StartPeriod.Delta.Set(view.StartPeriod.Delta.Value);
            @params.StartPeriod.Bars.Set(view.StartPeriod.Bars.Value);
            @params.StartPeriod.RangeType.Set(view.StartPeriod.RangeType.Value);
            @params.StartPeriod.Time.Set(view.StartPeriod.Time.Value);
            @params.EndPeriod.Unit.Set(view.EndPeriod.Unit.Value);
            @params.EndPeriod.Delta.Set(view.EndPeriod.Delta.Value);
            @params.EndPeriod.Bars.Set(view.EndPeriod.Bars.Value);
            @params.EndPeriod.RangeType.Set(view.EndPeriod.RangeType.Value);
            @params.EndPeriod.Time.Set(view.EndPeriod.Time.Value);
            return @params;
        }

        /// <summary>
        /// Defaults: a snapshot of the last month to now in UTC, daily unit and aggregation
        /// over one bar; int.MinValue marks bars and delta as unset.
        /// </summary>
        internal static XLTimeSeriesParams CreateDefaultTSParams()
        {
            var @params = new XLTimeSeriesParams();
            // Only the fields set below are touched; everything else keeps the defaults of a new
            // XLTimeSeriesParams.
            @params.Base.IsSnapshot.Set(true);
            @params.AggregationCount.Set(1);
            @params.Aggregation.Set(EAggregation.Day);
            @params.StartPeriod.RangeType.Set(ETimeRangeType.RelativeToToday);
            // AddMonths keeps the day where it exists and otherwise clamps it, so 31 March gives
            // the last day of February. Start and end read UtcNow separately and can differ by a
            // few ticks beyond one month.
            @params.StartPeriod.Time.Set(DateTime.UtcNow.AddMonths(-1));
            @params.StartPeriod.Bars.Set(int.MinValue);
            @params.StartPeriod.Delta.Set(int.MinValue);
            @params.StartPeriod.Unit.Set("D");
            @params.EndPeriod.RangeType.Set(ETimeRangeType.RelativeToToday);
            @params.EndPeriod.Time.Set(DateTime.UtcNow);
            @params.EndPeriod.Bars.Set(int.MinValue);
            @params.EndPeriod.Delta.Set(int.MinValue);
            @params.EndPeriod.Unit.Set("D");
            return @params;
        }
    }
}
