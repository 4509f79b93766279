/*
 * Records a symbol-search request as a usage entry. A caller sets the Builder's fields one at a
 * time, then calls GetEntry, which gathers the string settings into a parameter list and passes it
 * to the entry constructor together with the symbol and field lists. The constructor hands the
 * symbols and parameters to the base entry with the Recognition description and keeps the field
 * list itself.
 */
using Newtonsoft.Json;
using DradaVo.UsageTracking.Enum;
using System.Collections.Generic;
using DradaVo.Utility;

namespace DradaVo.UsageTracking.Data
{
    /// <summary>
    /// Symbol search entry: its structure matches the quote table entry, but it is tagged with the
    /// Recognition plugin description.
    /// </summary>
    public class RecognitionUsageTrackingEntry : UsageTrackingEntry
    {
        private readonly IList<string> _fields;

        [JsonProperty(Order = 1)]
        public IList<string> Fields => _fields;
        
        public RecognitionUsageTrackingEntry(IList<string> symbols, IList<string> fields, UsageTrackingEntryType entryType, IList<string> parameters)
            : base(PluginHelper.GetEnumDescription(EPluginType.eRecognition), entryType, symbols, parameters)
        {
            // The list is stored by reference, so a caller that changes the same list afterwards
            // changes what this entry serializes.
            _fields = fields;
        }

        public class Builder
        {
            public readonly UTValue<UsageTrackingEntryType> EntryType = new UTValue<UsageTrackingEntryType>("EntryType", UsageTrackingEntryType.NewIceXlRequest);

            /// <summary>
            /// Symbols and Fields default to null and go straight to the constructor instead of
            /// into the parameter list.
            /// </summary>
            public readonly UTValue<List<string>> Symbols = new UTValue<List<string>>("Symbols", null);
            public readonly UTValue<List<string>> Fields = new UTValue<List<string>>("Fields", null);
            public readonly UTString Title = new UTString("Title", null);
            public readonly UTString UsePrecision = new UTString("UsePrecision", null);
            public readonly UTString Precision = new UTString("Precision", null);
            public readonly UTString NumberOfRows = new UTString("NumberOfRows", null);
            public readonly UTString OutputCells = new UTString("OutputCells", null);
            public readonly UTString ClearArray = new UTString("ClearArray", null);
            public readonly UTString TypeFilter = new UTString("TypeFilter", null);
            
            public UsageTrackingEntry GetEntry()
            {
                // Each call builds a new parameter list from the field values as they are at that
                // moment, so calling GetEntry twice gives two separate entries.
                var parameters = getParams();
                return new RecognitionUsageTrackingEntry(Symbols.Value, Fields.Value, EntryType.Value, parameters);
            }

            /// <summary>
            /// The order is fixed: title, then precision, row count, output cells, clear array and
            /// the type filter.
            /// </summary>
            private List<string> getParams()
            {
                var res = new List<string>();

                Title.AddTo(res);
                UsePrecision.AddTo(res);
                Precision.AddTo(res);
                NumberOfRows.AddTo(res);
                OutputCells.AddTo(res);
                ClearArray.AddTo(res);
                TypeFilter.AddTo(res);

                return res;
            }
        }
    }
}
