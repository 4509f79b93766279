/*
 * Turns the settings of each kind of spreadsheet request into a usage-tracking entry and hands
 * that entry to the shared DataCollector instance. The kinds include quote tables, time series,
 * formulas, forward curves, options and market depth. Each public Enqueue overload creates the
 * matching entry builder and tags it as a new request or a refresh. It then copies the view's
 * settings into the builder's fields and passes the finished entry to the private Enqueue. Enum,
 * number, bool, date and list settings are turned into text by the strEncode overloads, while
 * other values are copied unchanged. Some fields are filled only when a related setting turns them
 * on, such as Precision when UsePrecision is true and TimeRangeBars when the bar count is
 * positive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DradaVo.UsageTracking;
using DradaVo.UsageTracking.Data;
using DradaVo.UsageTracking.Enum;
using XL.Services;
using UsageTrackingEntry = DradaVo.UsageTracking.Data.UsageTrackingEntry;

namespace UI.Managers
{
    /// <summary>
    /// Has only static members and keeps no state of its own, so callers use it without an instance
    /// and the only shared state is the collector singleton.
    /// </summary>
    public class UsageTrackingManager
    {
        /// <summary>
        /// Every public overload ends here, so each built entry goes to the process-wide
        /// DataCollector singleton and a change here affects every request kind at once.
        /// </summary>
        private static void Enqueue(UsageTrackingEntry entry)
        {
            DataCollector.Instance.AddLogEntry(entry);
        }

        //quote table
        public static void Enqueue(XLQuoteTableParamsView rqView, bool isRefresh)
        {
            // Symbols, fields and title are read as strings from the view, flags go through
            // strEncode, and the output-cell and clear-array values are copied as they stand.
            var qteEntry = new QuoteTableUsageTrackingEntry.Builder();
            qteEntry.EntryType.Value = getEntryType(isRefresh);
            qteEntry.Symbols.Value = rqView.SymbolList.GetStringList();
            qteEntry.Fields.Value = rqView.FieldList.GetStringList();
            qteEntry.Title.Value = rqView.Title.GetString();
            qteEntry.IsSnapshot.Value = strEncode(rqView.Base.IsSnapshot.Value);
            qteEntry.Plot.Value = strEncode(rqView.Base.Plot.Value);
            qteEntry.UseReference.Value = strEncode(rqView.Base.UseReference.Value);
            qteEntry.OutputCells.Value = rqView.Base.OutputCell.Value;
            qteEntry.ClearArray.Value = rqView.Base.ClearArray.Value;
            var usePrecision = rqView.Base.UsePrecision.Value;
            qteEntry.UsePrecision.Value = strEncode(usePrecision);
            // Precision is recorded only when UsePrecision is true. Otherwise the builder's
            // Precision is never touched, so a precision the view holds while the flag is off is
            // not tracked.
            if (usePrecision)
                qteEntry.Precision.Value = strEncode(rqView.Base.Precision.Value);
            qteEntry.ShowNA.Value = strEncode(rqView.Base.ShowNA.Value);
            qteEntry.ShowZero.Value = strEncode(rqView.Base.ShowZero.Value);

            // GetEntry is called only after every field has been set, because the finished entry
            // is what reaches the collector.
            Enqueue(qteEntry.GetEntry());
        }

        public static void Enqueue(XLFixedIncomeParamsView rqView, bool isRefresh)
        {
            // Follows the same steps as the quote-table overload, except that the symbol list goes
            // into Identifiers instead of Symbols.
            var ftEntry = new FixedIncomeUsageTrackingEntry.Builder();
            ftEntry.EntryType.Value = getEntryType(isRefresh);
            ftEntry.Identifiers.Value = rqView.SymbolList.GetStringList();
            ftEntry.Fields.Value = rqView.FieldList.GetStringList();
            ftEntry.Title.Value = rqView.Title.GetString();
            ftEntry.IsSnapshot.Value = strEncode(rqView.Base.IsSnapshot.Value);
            ftEntry.Plot.Value = strEncode(rqView.Base.Plot.Value);
            ftEntry.UseReference.Value = strEncode(rqView.Base.UseReference.Value);
            ftEntry.OutputCells.Value = rqView.Base.OutputCell.Value;
            ftEntry.ClearArray.Value = rqView.Base.ClearArray.Value;
            var usePrecision = rqView.Base.UsePrecision.Value;
            ftEntry.UsePrecision.Value = strEncode(usePrecision);
            if (usePrecision)
                ftEntry.Precision.Value = strEncode(rqView.Base.Precision.Value);
            ftEntry.ShowNA.Value = strEncode(rqView.Base.ShowNA.Value);
            ftEntry.ShowZero.Value = strEncode(rqView.Base.ShowZero.Value);

            Enqueue(ftEntry.GetEntry());
        }

        /// <summary>
        /// helper function to figure out what interval setting will be based on the aggregation selected
        /// and field selected.
        /// </summary>
        private static string AggStringFromInterval(EAggregation ag, int aggMinutes)
        {
            // Maps the aggregation to a short code, and only Minute uses aggMinutes: Minute with
            // 15 gives "I15", while Hour is fixed at "I60" whatever aggMinutes holds. Any
            // aggregation value not listed falls to the default and yields "U".
            switch (ag)
            {
                case EAggregation.Day:
                    return "D";
                case EAggregation.Hour:
                    return "I60";
                case EAggregation.Minute:
                    return "I" + aggMinutes.ToString();
                case EAggregation.Month:
                    return "M";
                case EAggregation.MonthAvg:
                    return "MA";
                case EAggregation.Quarter:
                    return "Q";
                case EAggregation.Second:
                    return "S";
                case EAggregation.Week:
                    return "W";
                case EAggregation.WeekAvg:
                    return "WA";
                case EAggregation.Year:
                    return "Y";
                default:
                    return "U";
            }
        }

        public static void Enqueue(XLDataPointParamsView rqView, bool isRefresh)
        {
            // Tracks a single symbol and a single field, unlike the list-based overloads. It
            // records no snapshot, plot, title or output-cell settings.
            var dpEntry = new DataPointUsageTrackingEntry.Builder();
            dpEntry.EntryType.Value = getEntryType(isRefresh);
            dpEntry.Symbol.Value = rqView.Symbol.Value;
            dpEntry.Field.Value = rqView.Field.Value;
            var tType = rqView.TimeType.Value;
            // The time type is stored by its enum member name, so EDPTimeType.Index becomes
            // "Index".
            dpEntry.TimeType.Value = strEncode(tType);

            // Which timing field is recorded depends on the time type. DateTime records the requested
            // time, Index records the bar index, and Now records the current local time at
            // the moment of tracking.
            switch (tType)
            {
                // A time type other than these three cases sets none of the timing fields.
                case EDPTimeType.DateTime:
                    // The requested time is formatted by strEncode(DateTime), which gives day,
                    // month, year and a 24-hour time.
                    dpEntry.DateTime.Value = strEncode(rqView.Time.Value);
                    break;
                case EDPTimeType.Index:
                    // Index and TimeRangeBars both receive rqView.Index, encoded as an integer
                    // string.
                    dpEntry.Index.Value = strEncode(rqView.Index.Value);
                    dpEntry.TimeRangeBars.Value = strEncode(rqView.Index.Value);
                    break;
                case EDPTimeType.Now:
                    //this should be set to the current time whenever it was refreshed.
                    dpEntry.DateTime.Value = strEncode(DateTime.Now);
                    break;
            }

            // Aggregation, fill and date type are recorded only for DateTime and Index requests. A
            // Now request leaves them unset.
            if (tType != EDPTimeType.Now)
            {
                // Interval and Minutes feed AggStringFromInterval, so a Minute interval with
                // Minutes set to 5 is stored as "I5".
                dpEntry.AggregationString.Value = AggStringFromInterval(rqView.Interval.Value, rqView.Minutes.Value);
                dpEntry.Fill.Value = strEncode(rqView.Fill.Value);
                dpEntry.DateType.Value = strEncode(rqView.TimeRefType.Value);
            }

            var usePrecision = rqView.Base.UsePrecision.Value;
            dpEntry.UsePrecision.Value = strEncode(usePrecision);
            if (usePrecision)
                dpEntry.Precision.Value = strEncode(rqView.Base.Precision.Value);

            dpEntry.ShowNA.Value = strEncode(rqView.Base.ShowNA.Value);
            dpEntry.ShowZero.Value = strEncode(rqView.Base.ShowZero.Value);

            Enqueue(dpEntry.GetEntry());
        }

        public static void Enqueue(XLTimeSeriesParamsView rqView, bool isRefresh)
        {
            // Builds the largest entry: symbols paired with their own fields, display flags,
            // time-range strings, aggregation, seasonality, filters and the automatic-refresh
            // flag.
            var tsEntry = new TimeSeriesUsageTrackingEntry.Builder();

            tsEntry.EntryType.Value = getEntryType(isRefresh);
            // getSymbolsWithFields keeps each symbol next to its own field list, instead of one
            // field list shared by all symbols.
            tsEntry.SymbolsWithFields.Value = getSymbolsWithFields(rqView);
            tsEntry.Sort.Value = strEncode(rqView.Sort.Value);
            tsEntry.Plot.Value = strEncode(rqView.Base.Plot.Value);
            tsEntry.ShowSymbolDescriptions.Value = strEncode(rqView.ShowSymbolDescriptions.Value);
            tsEntry.MergeSymbolHeaders.Value = strEncode(rqView.MergeSymbolHeaders.Value);
            tsEntry.ShowDeliveries.Value = strEncode(rqView.ShowDeliveries.Value);
            tsEntry.UseReference.Value = strEncode(rqView.Base.UseReference.Value);
            tsEntry.ShowSymbols.Value = strEncode(rqView.ShowSymbols.Value);

            var usePrecision = rqView.Base.UsePrecision.Value;
            tsEntry.UsePrecision.Value = strEncode(usePrecision);
            if (usePrecision)
                tsEntry.Precision.Value = strEncode(rqView.Base.Precision.Value);

            // Title is read through .Value here, whereas the quote-table overload reads it through
            // GetString().
            tsEntry.Title.Value = rqView.Title.Value;
            tsEntry.OutputCells.Value = rqView.Base.OutputCell.Value;
            tsEntry.ClearArray.Value = rqView.Base.ClearArray.Value;
            tsEntry.Fill.Value = strEncode(rqView.Fill.Value);
            tsEntry.TimelineMerge.Value = strEncode(rqView.TimelineMerge.Value);
            tsEntry.Snapshot.Value = strEncode(rqView.Base.IsSnapshot.Value);
            tsEntry.DateType.Value = strEncode(rqView.DateType.Value);
            // The time-range bounds are copied as the view's strings and are not reformatted
            // through strEncode(DateTime).
            tsEntry.TimeRangeFrom.Value = rqView.TimeRangeFromStr.Value;
            tsEntry.TimeRangeTo.Value = rqView.TimeRangeToStr.Value;
            tsEntry.AggregationString.Value = AggStringFromInterval(rqView.Aggregation.Value,
                rqView.AggregationCount.Value);
            tsEntry.Seasonality.Value = strEncode(rqView.Seasonality.Value);

            // The month, day-of-week and intraday filters are copied from the view unchanged.
            tsEntry.MonthsFilter.Value = rqView.Months.Value;
            tsEntry.DaysFilter.Value = rqView.DayOfWeek.Value;
            tsEntry.TimeOfDayFilter.Value = rqView.IntradayTimeRange.Value;
            tsEntry.AutomaticRefresh.Value = strEncode(rqView.AutomaticRefresh.Value);
            tsEntry.TimeRangeFrom.Value = rqView.TimeRangeFromStr.Value;
            tsEntry.TimeRangeTo.Value = rqView.TimeRangeToStr.Value;
            // TimeRangeBars is set only for a positive count: 250 bars is stored as "250", while
            // zero or a negative count leaves the field unset.
            if (rqView.TimeRangeBars.Value > 0)
                tsEntry.TimeRangeBars.Value = strEncode(rqView.TimeRangeBars.Value);

            Enqueue(tsEntry.GetEntry());
        }

        public static void Enqueue(XLFormulaBuilderParamsView rqView, bool isRefresh)
        {
            // Formulas go into Formulas and the formula definitions go into Symbols. The remaining
            // fields follow the time-series overload, minus its symbol-header, delivery,
            // symbol-display and date-type settings.
            var fbEntry = new FormulasUsageTrackingEntry.Builder();

            fbEntry.EntryType.Value = getEntryType(isRefresh);
            fbEntry.Formulas.Value = rqView.Formulas.GetStringList();
            fbEntry.Symbols.Value = rqView.FormulaDefinitions.GetStringList();
            fbEntry.Sort.Value = strEncode(rqView.Sort.Value);
            fbEntry.Plot.Value = strEncode(rqView.Base.Plot.Value);
            fbEntry.UseReference.Value = strEncode(rqView.Base.UseReference.Value);
            var usePrecision = rqView.Base.UsePrecision.Value;
            fbEntry.UsePrecision.Value = strEncode(usePrecision);
            if (usePrecision)
                fbEntry.Precision.Value = strEncode(rqView.Base.Precision.Value);


            fbEntry.Title.Value = rqView.Title.Value;
            fbEntry.OutputCells.Value = rqView.Base.OutputCell.Value;
            fbEntry.ClearArray.Value = rqView.Base.ClearArray.Value;
            fbEntry.Fill.Value = strEncode(rqView.Fill.Value);
            fbEntry.TimelineMerge.Value = strEncode(rqView.TimelineMerge.Value);
            fbEntry.Snapshot.Value = strEncode(rqView.Base.IsSnapshot.Value);
            fbEntry.TimeRangeFrom.Value = rqView.TimeRangeFromStr.Value;
            fbEntry.TimeRangeTo.Value = rqView.TimeRangeToStr.Value;
            // The aggregation comes from AggregationType here, where the time-series view uses
            // Aggregation.
            fbEntry.AggregationString.Value = AggStringFromInterval(rqView.AggregationType.Value,
                rqView.AggregationCount.Value);
            fbEntry.Seasonality.Value = strEncode(rqView.Seasonality.Value);
            fbEntry.MonthsFilter.Value = rqView.Months.Value;
            fbEntry.DaysFilter.Value = rqView.DayOfWeek.Value;
            fbEntry.TimeOfDayFilter.Value = rqView.IntradayTimeRange.Value;
            fbEntry.AutomaticRefresh.Value = strEncode(rqView.AutomaticRefresh.Value);
            if (rqView.TimeRangeBars.Value > 0)
                fbEntry.TimeRangeBars.Value = strEncode(rqView.TimeRangeBars.Value);

            Enqueue(fbEntry.GetEntry());
        }

        public static void Enqueue(XLForwardCurvesParamsView rqView, bool isRefresh)
        {
            // Uses the formula-builder layout plus MergeSymbolHeaders and the contract settings,
            // and records no Seasonality.
            var fwEntry = new ForwardCurvesUsageTrackingEntry.Builder();

            fwEntry.EntryType.Value = getEntryType(isRefresh);
            fwEntry.Formulas.Value = rqView.Formulas.GetStringList();
            fwEntry.Symbols.Value = rqView.FormulaDefinitions.GetStringList();
            fwEntry.Sort.Value = strEncode(rqView.Sort.Value);
            fwEntry.Plot.Value = strEncode(rqView.Base.Plot.Value);
            fwEntry.MergeSymbolHeaders.Value = strEncode(rqView.MergeSymbolHeaders.Value);
            fwEntry.UseReference.Value = strEncode(rqView.Base.UseReference.Value);
            var usePrecision = rqView.Base.UsePrecision.Value;
            fwEntry.UsePrecision.Value = strEncode(usePrecision);
            if (usePrecision)
                fwEntry.Precision.Value = strEncode(rqView.Base.Precision.Value);


            fwEntry.Title.Value = rqView.Title.Value;
            fwEntry.OutputCells.Value = rqView.Base.OutputCell.Value;
            fwEntry.ClearArray.Value = rqView.Base.ClearArray.Value;
            fwEntry.Fill.Value = strEncode(rqView.Fill.Value);
            fwEntry.TimelineMerge.Value = strEncode(rqView.TimelineMerge.Value);
            fwEntry.Snapshot.Value = strEncode(rqView.Base.IsSnapshot.Value);
            fwEntry.TimeRangeFrom.Value = rqView.TimeRangeFromStr.Value;
            fwEntry.TimeRangeTo.Value = rqView.TimeRangeToStr.Value;
            fwEntry.AggregationString.Value = AggStringFromInterval(rqView.AggregationType.Value,
                rqView.AggregationCount.Value);
            fwEntry.MonthsFilter.Value = rqView.Months.Value;
            fwEntry.DaysFilter.Value = rqView.DayOfWeek.Value;
            fwEntry.TimeOfDayFilter.Value = rqView.IntradayTimeRange.Value;
            fwEntry.AutomaticRefresh.Value = strEncode(rqView.AutomaticRefresh.Value);
            if (rqView.TimeRangeBars.Value > 0)
                fwEntry.TimeRangeBars.Value = strEncode(rqView.TimeRangeBars.Value);
            // The contract count and rolling flag go through strEncode. rqView.Months fills both
            // MonthsFilter and FCContractMonthsFilter.
            fwEntry.FCContractNumber.Value = strEncode(rqView.ContractCount.Value);
            fwEntry.FCContractRolling.Value = strEncode(rqView.ContractRollingRelative.Value);
            fwEntry.FCContractMonthsFilter.Value = rqView.Months.Value;

            Enqueue(fwEntry.GetEntry());
        }
        
        public static void Enqueue(XLTimeAndSalesParamsView rqView, bool isRefresh)
        {
            // Records symbols with their fields, the time range and the trade filters. Only the
            // type filter is turned into text, by TimeAndSalesXL_V2; the price, value, size,
            // broker and condition filters are copied unchanged.
            var builder = new TimeAndSalesUsageTrackingEntry.Builder();

            builder.EntryType.Value = getEntryType(isRefresh);
            builder.SymbolsWithFields.Value = getSymbolsWithFields(rqView);
            var usePrecision = rqView.Base.UsePrecision.Value;
            builder.UsePrecision.Value = strEncode(usePrecision);
            if (usePrecision)
                builder.Precision.Value = strEncode(rqView.Base.Precision.Value);
            builder.OutputCells.Value = rqView.Base.OutputCell.Value;
            builder.ClearArray.Value = rqView.Base.ClearArray.Value;
            builder.Snapshot.Value = strEncode(rqView.Base.IsSnapshot.Value);
            builder.TimeRangeFrom.Value = rqView.TimeRangeFromStr.Value;
            builder.TimeRangeTo.Value = rqView.TimeRangeToStr.Value;
            builder.TypeFilter.Value = strEncodeTypeFilter(rqView.TypeFilter.Value);
            builder.PriceFilter.Value = rqView.PriceFilter.Value;
            builder.ValueFilter.Value = rqView.ValueFilter.Value;
            builder.SizeFilter.Value = rqView.SizeFilter.Value;
            builder.BrokerIDFilter.Value = rqView.BrokerID.Value;
            builder.ConditionsFilter.Value = rqView.ConditionsFilter.Value;
            builder.ConditionsLogic.Value = rqView.ConditionsLogic.Value;
            if (rqView.TimeRangeBars.Value > 0)
                builder.TimeRangeBars.Value = strEncode(rqView.TimeRangeBars.Value);

            Enqueue(builder.GetEntry());
        }
        
        public static void Enqueue(WaterfallParamsView rqView, bool isRefresh)
        {
            // Waterfall entries copy TypeFilter unchanged but map ConditionsLogic through
            // strEncodeConditionsLogic, the reverse of what the time-and-sales overload does.
            var qteEntry = new WaterfallUsageTrackingEntry.Builder();
            qteEntry.EntryType.Value = getEntryType(isRefresh);
            qteEntry.Symbols.Value = rqView.SymbolList.GetStringList();
            qteEntry.Fields.Value = rqView.FieldList.GetStringList();
            qteEntry.UsePrecision.Value = strEncode(rqView.Base.UsePrecision.Value);
            if (rqView.Base.UsePrecision.Value)
                qteEntry.Precision.Value = strEncode(rqView.Base.Precision.Value);
            qteEntry.NumberOfRows.Value = strEncode(rqView.RowCount.Value);
            qteEntry.Title.Value = rqView.Title.Value;
            qteEntry.TypeFilter.Value = rqView.TypeFilter.Value;
            qteEntry.PriceFilter.Value = rqView.PriceFilter.Value;
            qteEntry.ValueFilter.Value = rqView.ValueFilter.Value;
            qteEntry.SizeFilter.Value = rqView.SizeFilter.Value;
            qteEntry.BrokerIDFilter.Value = rqView.BrokerID.Value;
            qteEntry.ConditionsFilter.Value = rqView.ConditionsFilter.Value;
            qteEntry.ConditionsLogic.Value = strEncodeConditionsLogic(rqView.ConditionsLogic.Value);

            Enqueue(qteEntry.GetEntry());
        }

        // market depth
        public static void Enqueue(XLMarketDepthParamsView rqView, bool isRefresh)
        {
            // Tracks one symbol with its fields, the depth type, the row count and the precision
            // settings.
            var mdEntry = new MarketDepthUsageTrackingEntry.Builder();
            mdEntry.EntryType.Value = getEntryType(isRefresh);
            mdEntry.Symbol.Value = rqView.Symbol.Value;
            mdEntry.Fields.Value = rqView.FieldList.GetStringList();
            mdEntry.MDType.Value = rqView.MDType.Value;
            var usePrecision = rqView.Base.UsePrecision.Value;
            mdEntry.UsePrecision.Value = strEncode(usePrecision);
            if (usePrecision)
                mdEntry.Precision.Value = strEncode(rqView.Base.Precision.Value);
            mdEntry.NumberOfRows.Value = strEncode(rqView.NumberOfRows.Value);

            Enqueue(mdEntry.GetEntry());
        }

        // options
        public static void Enqueue(XLOptionsParamsView rqView, bool isRefresh)
        {
            var oeEntry = new OptionsUsageTrackingEntry.Builder();
            oeEntry.EntryType.Value = getEntryType(isRefresh);
            oeEntry.Symbol.Value = rqView.Symbol.Value;
            // SelectedExpiryDate is always the literal "N/A"; no expiry is read from the view.
            oeEntry.SelectedExpiryDate.Value = "N/A";
            oeEntry.UnderlyingFields.Value = rqView.UnderlyingFields.GetStringList();
            oeEntry.OptionFields.Value = rqView.Fields.GetStringList();
            var usePrecision = rqView.Base.UsePrecision.Value;
            oeEntry.UsePrecision.Value = strEncode(usePrecision);
            if (usePrecision)
                oeEntry.Precision.Value = strEncode(rqView.Base.Precision.Value);
            oeEntry.NumberOfDisplayedOptions.Value = strEncode(rqView.NumberOfDisplayedOptions.Value);
            oeEntry.UseDefaultBSParameters.Value = strEncode(rqView.UseDefaultBSParameters.Value);
            // Rates go through strEncode(double), which uses the invariant culture, so 0.5 is
            // stored as "0.5" on any machine.
            oeEntry.InterestRate.Value = strEncode(rqView.InterestRate.Value);
            oeEntry.DividendRate.Value = strEncode(rqView.DividendRate.Value);
            oeEntry.OptionPriceField.Value = rqView.OptionPriceField.Value;
            oeEntry.UnderlyingPriceField.Value = rqView.UnderlyingPriceField.Value;
            // IsStockOption true gives "stock" and false gives "futures".
            oeEntry.OptionType.Value = rqView.IsStockOption.Value ? "stock" : "futures";
            oeEntry.ShowNA.Value = strEncode(rqView.Base.ShowNA.Value);

            Enqueue(oeEntry.GetEntry());
        }
        
        public static void Enqueue(XLIPATableParamsView rqView, bool isRefresh)
        {
            // The nested initializers set Value on property objects the builder already holds
            // rather than creating new ones, so the builder must create those properties itself.
            // IsSnapshot is read from the view directly, not from Base.
            var builder = new
                IpaUsageTrackingEntry.Builder {
                    EntryType = {Value = getEntryType(isRefresh)},
                    Symbols = {Value = rqView.SymbolList.GetStringList() },
                    Fields = { Value = rqView.FieldList.GetStringList() },
                    HeaderInputFields = { Value = rqView.IPAHeaderOrder.GetStringList() },
                    IsSnapshot = { Value = strEncode(rqView.IsSnapshot.Value) },
                    Title = { Value = rqView.Title.Value }
                };
            Enqueue(builder.GetEntry());
        }

        public static void Enqueue(XLCScreenTableParamsView rqView, bool isRefresh)
        {
            // Filter and sort lists are joined into comma-separated text, so ["A","B"] becomes
            // "A,B". Symbols keeps the underlying filter list as a list.
            var builder = new
                CScreenUsageTrackingEntry.Builder
                {
                    EntryType = { Value = getEntryType(isRefresh) },
                    Symbols = { Value = rqView.UnderlyingFilterList .GetStringList() },
                    Fields = { Value = rqView.FieldList.GetStringList() },
                    IsSnapshot = { Value = strEncode(rqView.Base.IsSnapshot.Value) },
                    Title = { Value = rqView.Title.Value },
                    UnderlyingFilterList = {Value = strEncode(rqView.UnderlyingFilterList.GetStringList()) },
                    StrategyFilterList = { Value = strEncode(rqView.StrategyFilterList.GetStringList()) },
                    SortOrderList = { Value = strEncode(rqView.SortOrderList.GetStringList()) }
                };
            Enqueue(builder.GetEntry());
        }

        public static void Enqueue(
            XLRecognitionTableParamsView rqView,
            bool isRefresh)
        {
            // Symbols receives the filter list as a list, TypeFilter receives the same list joined
            // with commas, and NumberOfRows comes from the Count setting.
            var oeEntry = new RecognitionUsageTrackingEntry.Builder();
            oeEntry.EntryType.Value = getEntryType(isRefresh);
            oeEntry.Symbols.Value = rqView.FilterList.GetStringList();
            oeEntry.Fields.Value = rqView.FieldList.GetStringList();
            var usePrecision = rqView.Base.UsePrecision.Value;
            oeEntry.UsePrecision.Value = strEncode(usePrecision);
            if (usePrecision)
                oeEntry.Precision.Value = strEncode(rqView.Base.Precision.Value);
            oeEntry.Title.Value = rqView.Title.Value;
            oeEntry.NumberOfRows.Value = strEncode(rqView.Count.Value);
            oeEntry.OutputCells.Value = rqView.Base.OutputCell.Value;
            oeEntry.ClearArray.Value = rqView.Base.ClearArray.Value;
            oeEntry.TypeFilter.Value = strEncode(rqView.FilterList.GetStringList());

            Enqueue(oeEntry.GetEntry());
        }

        //web icert
        public static void Enqueue(List<string> symbols, List<string> fields)
        {
            // Takes raw symbol and field lists instead of a view and never sets EntryType, so the
            // entry carries whatever type the builder starts with.
            var builder
                = new WebICERTDUsageTrackingEntry.Builder
                {
                    Symbols = {Value = symbols},
                    Fields = {Value = fields}
                };
            Enqueue(builder.GetEntry());
        }

        /// <summary>
        /// The enum overloads store the member name through ToString(), so renaming an enum member
        /// changes the tracked text.
        /// </summary>
        private static string strEncode(EDPTimeType tType)
        {
            return tType.ToString();
        }

        private static string strEncode(EAggregation agg)
        {
            return agg.ToString();
        }

        private static string strEncode(ESortDirection sort)
        {
            return sort.ToString();
        }

        private static string strEncode(EPlotDirection plot)
        {
            return plot.ToString();
        }

        private static string strEncode(EFill fill)
        {
            return fill.ToString();
        }

        private static string strEncode(EMergeOption value)
        {
            return value.ToString();
        }

        private static string strEncode(ETimeRefType value)
        {
            return value.ToString();
        }

        /// <summary>
        /// No culture is given, so the "/" and ":" in this custom pattern are replaced by the
        /// current culture's date and time separators, and the stored text can differ between
        /// machines.
        /// </summary>
        private static string strEncode(DateTime t)
        {
            return t.ToString("dd/MM/yyyy HH:mm:ss");
        }

        /// <summary>
        /// Formats with the current culture, unlike the double overload.
        /// </summary>
        private static string strEncode(int i)
        {
            return i.ToString();
        }

        /// <summary>
        /// Returns fixed "True" or "False" text that does not depend on culture.
        /// </summary>
        private static string strEncode(bool b)
        {
            return b ? "True" : "False";
        }

        private static string strEncode(double value)
        {
            return value.ToString(NumberFormatInfo.InvariantInfo);
        }
        
        /// <summary>
        /// Only the time-and-sales overload uses this; the waterfall overload stores its type
        /// filter as it stands.
        /// </summary>
        private static string strEncodeTypeFilter(int value)
        {
            return TimeAndSalesXL_V2.TypeFilterToString(value);
        }

        private static string strEncodeConditionsLogic(int value)
        {
            // A code of 1 gives "AND", 2 gives "NOT", and any other value, including 0 and
            // negatives, gives "OR".
            switch (value)
            {
                case 1:
                    return "AND";
                case 2:
                    return "NOT";
                default:
                    return "OR";
            }
        }

        private static string strEncode(IEnumerable<string> strList)
        {
            // Joins with commas and no spaces: a null list gives null and an empty list gives an
            // empty string.
            return strList != null ? string.Join(",", strList) : null;
        }
        
        /// <summary>
        /// Refreshes are tagged Refresh. Every first request is tagged NewIceXlRequest.
        /// </summary>
        private static UsageTrackingEntryType getEntryType(bool isRefresh)
        {
            return isRefresh ? UsageTrackingEntryType.Refresh : UsageTrackingEntryType.NewIceXlRequest;
        }
        
        private static List<KeyValuePair<string, List<string>>> getSymbolsWithFields(XLTimeSeriesParamsView rqView)
        {
            var sfList = new List<KeyValuePair<string, List<string>>>();
            // Pairs each symbol with the SymbolFieldsList view at the same index, so
            // SymbolFieldsList must stay aligned and hold at least as many entries as SymbolList.
            // Duplicate symbols give duplicate pairs because a list is used rather than a
            // dictionary, and an empty symbol list yields an empty result.
            for (uint i = 0; i < rqView.SymbolList.Count; i++)
            {
                var symbol = rqView.SymbolList.GetStringAt(i);
                var fields = rqView.SymbolFieldsList.GetViewAt(i).GetStringList();

                sfList.Add(new KeyValuePair<string, List<string>>(symbol, fields));
            }

            return sfList;
        }
        /// <summary>
        /// Uses the same index pairing as the time-series version, over the time-and-sales view's
        /// symbol and field lists.
        /// </summary>
        private static List<KeyValuePair<string, List<string>>> getSymbolsWithFields(XLTimeAndSalesParamsView rqView)
        {
            var sfList = new List<KeyValuePair<string, List<string>>>();
            for (uint i = 0; i < rqView.SymbolList.Count; i++)
            {
                var symbol = rqView.SymbolList.GetStringAt(i);
                var fields = rqView.SymbolFieldsList.GetViewAt(i).GetStringList();

                sfList.Add(new KeyValuePair<string, List<string>>(symbol, fields));
            }

            return sfList;
        }
    }
}
