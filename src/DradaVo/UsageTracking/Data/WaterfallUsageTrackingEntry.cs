/*
 * Builds a waterfall usage-tracking entry carrying symbols, fields, an entry type and a list of
 * name=value filter and display parameters. Callers fill the Builder's named slots, then GetEntry
 * turns the string slots into parameters and hands everything to the entry's constructor. Slots
 * left unset contribute nothing to the parameters, while unset Symbols and Fields reach the
 * constructor as null.
 */
using Newtonsoft.Json;
using DradaVo.UsageTracking.Enum;
using DradaVo.Utility;
using System.Collections.Generic;

namespace DradaVo.UsageTracking.Data
{
    public class WaterfallUsageTrackingEntry : UsageTrackingEntry
    {
        private readonly IList<string> _fields;
        /// <summary>
        /// Order = 1 sets this property's position among ordered members when Newtonsoft.Json
        /// serializes the entry.
        /// </summary>
        [JsonProperty(Order = 1)]
        public IList<string> Fields => _fields;

        public WaterfallUsageTrackingEntry(IList<string> symbols, IList<string> fields, UsageTrackingEntryType entryType, IList<string> parameters)
            : base(EPluginType.eWaterfall.GetEnumDescription(), entryType, symbols, parameters)
        {
            _fields = fields;
        }

        public class Builder
        {
            public UsageTrackingEntry GetEntry()
            {
                // The parameter list is rebuilt on every call from the slots' current values.
                List<string> parameters = getParams();
                return new WaterfallUsageTrackingEntry(Symbols.Value, Fields.Value, EntryType.Value, parameters);
            }

            /// <summary>
            /// The call order fixes the parameter order: filters first, then precision, row count
            /// and title; empty slots are skipped, so setting only Precision "2" and Title "Bids"
            /// yields ["Precision=2", "Title=Bids"].
            /// </summary>
            private List<string> getParams()
            {
                List<string> result = new List<string>();
                TypeFilter.AddTo(result);
                PriceFilter.AddTo(result);
                ValueFilter.AddTo(result);
                SizeFilter.AddTo(result);
                BrokerIDFilter.AddTo(result);
                ConditionsFilter.AddTo(result);
                ConditionsLogic.AddTo(result);
                UsePrecision.AddTo(result);
                Precision.AddTo(result);
                NumberOfRows.AddTo(result);
                Title.AddTo(result);
                return result;
            }

            /// <summary>
            /// EntryType starts as NewIceXlRequest, so entries count as new requests unless a
            /// caller sets another type.
            /// </summary>
            public readonly UTValue<UsageTrackingEntryType> EntryType = new UTValue<UsageTrackingEntryType>("EntryType", UsageTrackingEntryType.NewIceXlRequest);
            public readonly UTValue<IList<string>> Symbols = new UTValue<IList<string>>("Symbols");
            public readonly UTValue<IList<string>> Fields = new UTValue<IList<string>>("Fields");
            public readonly UTString UsePrecision = new UTString("UsePrecision");
            public readonly UTString Precision = new UTString("Precision");
            public readonly UTString NumberOfRows = new UTString("NumberOfRows");
            public readonly UTString Title = new UTString("Title");
            public readonly UTString TypeFilter = new UTString("TypeFilter");
            public readonly UTString PriceFilter = new UTString("PriceFilter");
            public readonly UTString ValueFilter = new UTString("ValueFilter");
            public readonly UTString SizeFilter = new UTString("SizeFilter");
            public readonly UTString BrokerIDFilter = new UTString("BrokerIDFilter");
            public readonly UTString ConditionsFilter = new UTString("ConditionsFilter");
            public readonly UTString ConditionsLogic = new UTString("ConditionsLogic");
        }
    }
}
