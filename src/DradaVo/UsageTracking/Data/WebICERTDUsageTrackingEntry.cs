/*
 * Builds a WebICERTD usage-tracking entry holding only symbols and fields, with a fixed entry type
 * and source; the Builder collects both lists and GetEntry passes them on.
 */
using Newtonsoft.Json;
using DradaVo.UsageTracking.Enum;
using DradaVo.Utility;
using System.Collections.Generic;

namespace DradaVo.UsageTracking.Data
{
    public class WebICERTDUsageTrackingEntry : UsageTrackingEntry
    {
        private const string DEFAULT_SOURCE = "WELSALIO";

        private readonly IList<string> _fields;
        [JsonProperty(Order = 1)]
        public IList<string> Fields => _fields;

        /// <summary>
        /// The entry type is always NewIceXlRequest and the source always DEFAULT_SOURCE here, and
        /// both trailing base arguments are null.
        /// </summary>
        public WebICERTDUsageTrackingEntry(IList<string> symbols, IList<string> fields)
            : base(EPluginType.eWebICERTD.GetEnumDescription(), UsageTrackingEntryType.NewIceXlRequest, DEFAULT_SOURCE, symbols, null, null)
        {
            _fields = fields;
        }

        public class Builder
        {
            public UsageTrackingEntry GetEntry()
            {
                // Unset slots pass null lists to the constructor.
                return new WebICERTDUsageTrackingEntry(Symbols.Value, Fields.Value);
            }

            public readonly UTValue<UsageTrackingEntryType> EntryType = new UTValue<UsageTrackingEntryType>("EntryType", UsageTrackingEntryType.NewIceXlRequest);
            public readonly UTValue<List<string>> Symbols = new UTValue<List<string>>("Symbols");
            public readonly UTValue<List<string>> Fields = new UTValue<List<string>>("Fields");
        }
    }
}
