/*
 * Records a time-and-sales request as a usage-tracking entry in which each symbol carries its own
 * field list. The constructor keeps the symbol-to-fields pairs for the JSON and derives the plain
 * symbol list for the base class from their keys. The nested Builder holds the pairs plus filter
 * and display options. GetEntry turns the options into an ordered parameter list, adding
 * TimeRangeBars only when it has a value.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DradaVo.UsageTracking.Enum;
using DradaVo.Utility;

namespace DradaVo.UsageTracking.Data
{
    public class TimeAndSalesUsageTrackingEntry : UsageTrackingEntry
    {
        /// <summary>
        /// This is a list of pairs rather than a dictionary, so the same symbol may appear more
        /// than once and the pairs keep their given order.
        /// </summary>
        private readonly IList<KeyValuePair<string, List<string>>> _symbolsWithFields;

        [JsonProperty(Order = 1)]
        public IList<KeyValuePair<string, List<string>>> SymbolsWithFields => _symbolsWithFields;

        /// <summary>
        /// The base symbol list is the keys in pair order, duplicates included. For pairs (A, [x])
        /// and (B, [y, z]) it is [A, B]. Select throws ArgumentNullException when symbolsWithFields
        /// is null, so the builder's SymbolsWithFields slot must be set before GetEntry.
        /// </summary>
        public TimeAndSalesUsageTrackingEntry(IList<KeyValuePair<string, List<string>>> symbolsWithFields, UsageTrackingEntryType entryType, IList<string> parameters)
            : base(PluginHelper.GetEnumDescription(EPluginType.eTimeAndSales), entryType, symbolsWithFields.Select(x => x.Key).ToList(), parameters)
        {
            _symbolsWithFields = symbolsWithFields;
        }

        public class Builder
        {
            public readonly UTValue<UsageTrackingEntryType> EntryType = new UTValue<UsageTrackingEntryType>("EntryType", UsageTrackingEntryType.NewIceXlRequest);
            /// <summary>
            /// Starts null, and unlike the other builders' list slots it is also read inside the
            /// constructor call, not only stored.
            /// </summary>
            public readonly UTValue<IList<KeyValuePair<string, List<string>>>> SymbolsWithFields = new UTValue<IList<KeyValuePair<string, List<string>>>>("SymbolsWithFields", null);
            public readonly UTString UsePrecision = new UTString("UsePrecision", null);
            public readonly UTString Precision = new UTString("Precision", null);
            public readonly UTString OutputCells = new UTString("OutputCells", null);
            public readonly UTString ClearArray = new UTString("ClearArray", null);
            public readonly UTString Snapshot = new UTString("Snapshot", null);
            public readonly UTString TimeRangeFrom = new UTString("TimeRangeFrom", null);
            public readonly UTString TimeRangeTo = new UTString("TimeRangeTo", null);
            public readonly UTString TypeFilter = new UTString("TypeFilter", null);
            public readonly UTString PriceFilter = new UTString("PriceFilter", null);
            public readonly UTString ValueFilter = new UTString("ValueFilter", null);
            public readonly UTString SizeFilter = new UTString("SizeFilter", null);
            public readonly UTString BrokerIDFilter = new UTString("BrokerIDFilter", null);
            public readonly UTString ConditionsFilter = new UTString("ConditionsFilter", null);
            public readonly UTString ConditionsLogic = new UTString("ConditionsLogic", null);
            public readonly UTString TimeRangeBars = new UTString("TimeRangeBars", null);

            public UsageTrackingEntry GetEntry()
            {
                var parameters = getParams();
                return new TimeAndSalesUsageTrackingEntry(SymbolsWithFields.Value, EntryType.Value, parameters);
            }

            /// <summary>
            /// Passes the option slots to AddTo in a fixed order, so parameter positions follow
            /// these calls. The symbol-to-fields pairs bypass this list.
            /// </summary>
            private List<string> getParams()
            {
                var res = new List<string>();

                UsePrecision.AddTo(res);
                Precision.AddTo(res);
                OutputCells.AddTo(res);
                ClearArray.AddTo(res);
                Snapshot.AddTo(res);
                TimeRangeFrom.AddTo(res);
                TimeRangeTo.AddTo(res);
                TypeFilter.AddTo(res);
                PriceFilter.AddTo(res);
                ValueFilter.AddTo(res);
                SizeFilter.AddTo(res);
                BrokerIDFilter.AddTo(res);
                ConditionsFilter.AddTo(res);
                ConditionsLogic.AddTo(res);
                // TimeRangeBars is the only guarded slot. A null or empty value skips its AddTo
                // call, and because it comes last, skipping it shifts no other parameter.
                if (!string.IsNullOrEmpty(TimeRangeBars.Value))
                {
                    TimeRangeBars.AddTo(res);
                }

                return res;
            }
        }
    }
}
