/*
 * Records a market-depth request for one symbol as a usage-tracking entry. The nested Builder
 * holds the symbol, fields, depth type and display options. GetEntry builds the parameter list
 * from the display options and passes the rest to the constructor. The constructor wraps the
 * single symbol in a one-item list for the base class and keeps the fields and depth type itself.
 */
using Newtonsoft.Json;
using DradaVo.UsageTracking.Enum;
using System.Collections.Generic;
using DradaVo.Utility;

namespace DradaVo.UsageTracking.Data
{
    public class MarketDepthUsageTrackingEntry : UsageTrackingEntry
    {
        private readonly IList<string> _fields;
        private readonly string _mdType;

        [JsonProperty(Order = 1)]
        public IList<string> Fields => _fields;

        /// <summary>
        /// NullValueHandling.Ignore drops MDType from the JSON when it is null, which is the case
        /// when the builder's MDType slot is never set.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, Order = 1)]
        public string MDType => _mdType;

        /// <summary>
        /// A null symbol still produces a list with one null item rather than an empty list, so the
        /// base class always receives exactly one symbol entry.
        /// </summary>
        public MarketDepthUsageTrackingEntry(string symbol, IList<string> fields, string mdType, UsageTrackingEntryType entryType, IList<string> parameters)
            : base(PluginHelper.GetEnumDescription(EPluginType.eMarketDepth), entryType, new List<string> { symbol }, parameters)
        {
            _fields = fields;
            _mdType = mdType;
        }

        public class Builder
        {
            public readonly UTValue<UsageTrackingEntryType> EntryType = new UTValue<UsageTrackingEntryType>("EntryType", UsageTrackingEntryType.NewIceXlRequest);

            public readonly UTString Symbol = new UTString("Symbol", null);
            public readonly UTValue<IList<string>> Fields = new UTValue<IList<string>>("Fields", null);
            public readonly UTString MDType = new UTString("MDType", null);
            public readonly UTString UsePrecision = new UTString("UsePrecision", null);
            public readonly UTString Precision = new UTString("Precision", null);
            public readonly UTString NumberOfRows = new UTString("NumberOfRows", null);

            public UsageTrackingEntry GetEntry()
            {
                var parameters = getParams();
                return new MarketDepthUsageTrackingEntry(Symbol.Value, Fields.Value, MDType.Value, EntryType.Value, parameters);
            }

            /// <summary>
            /// Symbol, Fields and MDType go to the constructor instead, so only UsePrecision,
            /// Precision and NumberOfRows reach AddTo, in that order.
            /// </summary>
            private List<string> getParams()
            {
                var res = new List<string>();

                UsePrecision.AddTo(res);
                Precision.AddTo(res);
                NumberOfRows.AddTo(res);

                return res;
            }
        }
    }
}
