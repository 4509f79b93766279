/*
 * Records a quote-table request as a usage-tracking entry. The entry keeps its field list and
 * gives the plugin name, type, symbols and parameters to the base class. The nested Builder holds
 * the symbol and field lists plus display options. GetEntry turns the display options into an
 * ordered parameter list and passes the two lists straight to the constructor.
 */
using Newtonsoft.Json;
using DradaVo.UsageTracking.Enum;
using System.Collections.Generic;
using DradaVo.Utility;

namespace DradaVo.UsageTracking.Data
{
    public class QuoteTableUsageTrackingEntry : UsageTrackingEntry
    {
        private readonly IList<string> _fields;

        [JsonProperty(Order = 1)]
        public IList<string> Fields => _fields;

        public QuoteTableUsageTrackingEntry(IList<string> symbols, IList<string> fields, UsageTrackingEntryType entryType, IList<string> parameters)
            : base(PluginHelper.GetEnumDescription(EPluginType.eQuote), entryType, symbols, parameters)
        {
            _fields = fields;
        }
        
        public class Builder
        {
            public readonly UTValue<UsageTrackingEntryType> EntryType = new UTValue<UsageTrackingEntryType>("EntryType", UsageTrackingEntryType.NewIceXlRequest);

            /// <summary>
            /// These slots hold List&lt;string&gt;, which converts to the constructor's
            /// IList&lt;string&gt; parameters without a copy. The entry therefore shares the very
            /// lists the builder holds.
            /// </summary>
            public readonly UTValue<List<string>> Symbols = new UTValue<List<string>>("Symbols", null);
            public readonly UTValue<List<string>> Fields = new UTValue<List<string>>("Fields", null);
            public readonly UTString Title = new UTString("Title", null);
            /// <summary>
            /// The field is named IsSnapshot, but it is created with the label "Snapshot", as in
            /// the other builders.
            /// </summary>
            public readonly UTString IsSnapshot = new UTString("Snapshot", null);
            public readonly UTString Plot = new UTString("Plot", null);
            public readonly UTString UseReference = new UTString("UseReference", null);
            public readonly UTString OutputCells = new UTString("OutputCells", null);
            public readonly UTString ClearArray = new UTString("ClearArray", null);
            public readonly UTString UsePrecision = new UTString("UsePrecision", null);
            public readonly UTString Precision = new UTString("Precision", null);
            public readonly UTString ShowNA = new UTString("ShowNA", null);
            public readonly UTString ShowZero = new UTString("ShowZero", null);

            public UsageTrackingEntry GetEntry()
            {
                var parameters = getParams();
                return new QuoteTableUsageTrackingEntry(Symbols.Value, Fields.Value, EntryType.Value, parameters);
            }

            /// <summary>
            /// The ten option slots go to AddTo in this fixed order, starting with Title, so
            /// parameter positions follow these calls. Symbols and Fields never enter this list.
            /// </summary>
            private List<string> getParams()
            {
                var res = new List<string>();

                Title.AddTo(res);
                IsSnapshot.AddTo(res);
                Plot.AddTo(res);
                UseReference.AddTo(res);
                OutputCells.AddTo(res);
                ClearArray.AddTo(res);
                UsePrecision.AddTo(res);
                Precision.AddTo(res);
                ShowNA.AddTo(res);
                ShowZero.AddTo(res);
                
                return res;
            }
        }
    }
}
