/*
 * Records one time-series request for usage tracking as a data-request entry that keeps each
 * symbol together with its list of fields. The nested Builder exposes one named, settable value
 * per request option; GetEntry collects those options into an ordered parameter list and passes
 * it, the entry type and the symbol/field pairs to the entry constructor. The constructor derives
 * the flat symbol list the base class needs from the keys of the pairs and uses the description of
 * the time-series plugin type as the widget name. Through that base constructor the Field list
 * stays null, so it is left out of the JSON and the fields appear only inside SymbolsWithFields.
 */
using System.Collections.Generic;
using System.Linq;
using DradaVo.Utility;
using DradaVo.UsageTracking.Enum;
using Newtonsoft.Json;

namespace DradaVo.UsageTracking.Data
{
    /// <summary>
    /// Adds the per-symbol field lists to the base entry. The inherited Symbol list and this
    /// class's pairs are built from the same input, so they always hold the same symbols in the
    /// same order.
    /// </summary>
    public class TimeSeriesUsageTrackingEntry : UsageTrackingEntry
    {
        /// <summary>
        /// Order 1 places this property after the base class properties, which use -2 and -1, in
        /// the serialized JSON.
        /// </summary>
        [JsonProperty(Order = 1)]
        public IList<KeyValuePair<string, List<string>>> SymbolsWithFields
        {
            get { return _symbolsWithFields; }
        }

        private readonly IList<KeyValuePair<string, List<string>>> _symbolsWithFields;

        /// <summary>
        /// Symbols are taken from the keys in input order, so [("A", ["x","y"]), ("B", ["z"])]
        /// gives Symbol = ["A","B"]. A null symbolsWithFields makes the Select call throw
        /// ArgumentNullException before the base constructor runs. The list itself is stored, not
        /// copied.
        /// </summary>
        public TimeSeriesUsageTrackingEntry(IList<KeyValuePair<string, List<string>>> symbolsWithFields, UsageTrackingEntryType entryType, IList<string> parameters)
            : base(PluginHelper.GetEnumDescription(EPluginType.eTimeSeries), entryType, symbolsWithFields.Select(x => x.Key).ToList(), parameters)
        {
            _symbolsWithFields = symbolsWithFields;
        }

        /// <summary>
        /// Holds one UTValue or UTString per option; callers set the values they have and then call
        /// GetEntry.
        /// </summary>
        public class Builder
        {
            public readonly UTValue<UsageTrackingEntryType> EntryType = new UTValue<UsageTrackingEntryType>("EntryType", UsageTrackingEntryType.NewIceXlRequest);
            /// <summary>
            /// Constructed with null as its initial value, so it must be set before GetEntry; a
            /// null Value reaches the entry constructor and fails there.
            /// </summary>
            public readonly UTValue<IList<KeyValuePair<string, List<string>>>> SymbolsWithFields = new UTValue<IList<KeyValuePair<string, List<string>>>>("SymbolsWithFields", null);

            public readonly UTString Sort = new UTString("Sort", null);
            public readonly UTString Plot = new UTString("Plot", null);
            public readonly UTString ShowSymbolDescriptions = new UTString("ShowSymbolDescriptions", null);
            public readonly UTString MergeSymbolHeaders = new UTString("MergeSymbolHeaders", null);
            public readonly UTString ShowDeliveries = new UTString("ShowDeliveries", null);
            public readonly UTString UseReference = new UTString("UseReference", null);
            public readonly UTString ShowSymbols = new UTString("ShowSymbols", null);
            public readonly UTString UsePrecision = new UTString("UsePrecision", null);
            public readonly UTString Precision = new UTString("Precision", null);
            public readonly UTString Title = new UTString("Title", null);
            public readonly UTString OutputCells = new UTString("OutputCells", null);
            public readonly UTString ClearArray = new UTString("ClearArray", null);
            public readonly UTString Fill = new UTString("Fill", null);
            public readonly UTString TimelineMerge = new UTString("TimelineMerge", null);
            public readonly UTString Snapshot = new UTString("Snapshot", null);
            public readonly UTString DateType = new UTString("DateType", null);
            public readonly UTString TimeRangeFrom = new UTString("TimeRangeFrom", null);
            public readonly UTString TimeRangeTo = new UTString("TimeRangeTo", null);
            public readonly UTString AggregationString = new UTString("AggregationString", null);
            public readonly UTString Seasonality = new UTString("Seasonality", null);
            public readonly UTString MonthsFilter = new UTString("MonthsFilter", null);
            public readonly UTString DaysFilter = new UTString("DaysFilter", null);
            public readonly UTString TimeOfDayFilter = new UTString("TimeOfDayFilter", null);
            public readonly UTString AutomaticRefresh = new UTString("AutomaticRefresh", null);
            public readonly UTString TimeRangeBars = new UTString("TimeRangeBars", null);

            /// <summary>
            /// Builds the parameter list first and then the entry, so each call produces a new
            /// entry with its own Guid and timestamp.
            /// </summary>
            public UsageTrackingEntry GetEntry()
            {
                var parameters = getParams();
                return new TimeSeriesUsageTrackingEntry(SymbolsWithFields.Value, EntryType.Value, parameters);
            }

            /// <summary>
            /// Calls AddTo for each option in a fixed sequence and returns the list that becomes
            /// the entry's Parameters. Because that list is positional, keep this sequence when
            /// adding or removing options.
            /// </summary>
            private List<string> getParams()
            {
                var res = new List<string>();
                Sort.AddTo(res);
                Plot.AddTo(res);
                ShowSymbolDescriptions.AddTo(res);
                MergeSymbolHeaders.AddTo(res);
                ShowDeliveries.AddTo(res);
                UseReference.AddTo(res);
                ShowSymbols.AddTo(res);
                UsePrecision.AddTo(res);
                Precision.AddTo(res);
                Title.AddTo(res);
                OutputCells.AddTo(res);
                ClearArray.AddTo(res);
                Fill.AddTo(res);
                TimelineMerge.AddTo(res);
                Snapshot.AddTo(res);
                DateType.AddTo(res);
                TimeRangeFrom.AddTo(res);
                TimeRangeTo.AddTo(res);
                AggregationString.AddTo(res);
                Seasonality.AddTo(res);
                MonthsFilter.AddTo(res);
                DaysFilter.AddTo(res);
                TimeOfDayFilter.AddTo(res);
                AutomaticRefresh.AddTo(res);
                // TimeRangeBars is the only option added conditionally: when its value is null or
                // empty, AddTo is not called at all.
                if (!string.IsNullOrEmpty(TimeRangeBars.Value))
                    TimeRangeBars.AddTo(res);

                return res;
            }
        }
    }
}
