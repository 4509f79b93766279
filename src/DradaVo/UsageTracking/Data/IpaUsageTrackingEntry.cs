/*
 * Records an IPA request as a usage-tracking entry with a fixed source string. The base class
 * keeps the symbol list, and this class keeps the fields and header input fields. The nested
 * Builder holds named slots. GetEntry turns only the Snapshot and Title slots into the parameter
 * list and passes everything else straight to the constructor.
 */
using Newtonsoft.Json;
using DradaVo.UsageTracking.Enum;
using System.Collections.Generic;
using DradaVo.Utility;

namespace DradaVo.UsageTracking.Data
{
    public class IpaUsageTrackingEntry : UsageTrackingEntry
    {
        private readonly IList<string> _fields;
        private readonly IList<string> _headerInputFields;
        /// <summary>
        /// This fixed source goes to the base constructor, so every IPA entry reports the same
        /// source whatever the builder's values.
        /// </summary>
        private const string IPA_SOURCE = "BondEdge";

        [JsonProperty(Order = 1)]
        public IList<string> Fields => _fields;

        /// <summary>
        /// Written after any members without an explicit Order, alongside Fields. Neither list is
        /// passed through the parameter list.
        /// </summary>
        [JsonProperty(Order = 1)]
        public IList<string> HeaderInputFields => _headerInputFields;

        public IpaUsageTrackingEntry(IList<string> symbols, IList<string> fields, IList<string> headerInputFields, UsageTrackingEntryType entryType, IList<string> parameters)
            : base(PluginHelper.GetEnumDescription(EPluginType.eIPA), entryType, IPA_SOURCE, symbols, parameters)
        {
            _fields = fields;
            _headerInputFields = headerInputFields;
        }

        public class Builder
        {
            public readonly UTValue<UsageTrackingEntryType> EntryType = new UTValue<UsageTrackingEntryType>("EntryType", UsageTrackingEntryType.NewIceXlRequest);

            public readonly UTValue<IList<string>> Symbols = new UTValue<IList<string>>("Symbols", null);
            public readonly UTValue<IList<string>> Fields = new UTValue<IList<string>>("Fields", null);
            public readonly UTValue<IList<string>> HeaderInputFields = new UTValue<IList<string>>("HeaderInputFields", null);
            /// <summary>
            /// The field is named IsSnapshot, but it is created with the label "Snapshot".
            /// </summary>
            public readonly UTString IsSnapshot = new UTString("Snapshot", null);
            public readonly UTString Title = new UTString("Title", null);

            public UsageTrackingEntry GetEntry()
            {
                var parameters = getParams();
                return new IpaUsageTrackingEntry(Symbols.Value, Fields.Value, HeaderInputFields.Value, EntryType.Value, parameters);
            }

            /// <summary>
            /// Only Snapshot and then Title reach AddTo. Symbols, fields and header input fields
            /// bypass the parameter list.
            /// </summary>
            private List<string> getParams()
            {
                var res = new List<string>();

                IsSnapshot.AddTo(res);
                Title.AddTo(res);

                return res;
            }
        }
    }
}
