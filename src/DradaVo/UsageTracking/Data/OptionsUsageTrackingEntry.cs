/*
 * Records an options-chain request for one underlying symbol as a usage-tracking entry. The entry
 * keeps the expiry date and two field lists itself. It gives the plugin name, type, a one-symbol
 * list and the parameters to the base class. The nested Builder collects named slots. GetEntry
 * routes the symbol, expiry and field lists to the constructor, and sends the remaining display
 * and pricing options through getParams into an ordered parameter list.
 */
using Newtonsoft.Json;
using DradaVo.UsageTracking.Enum;
using System.Collections.Generic;
using DradaVo.Utility;

namespace DradaVo.UsageTracking.Data
{
    public class OptionsUsageTrackingEntry : UsageTrackingEntry
    {
        private readonly string _selectedExpiryDate;
        /// <summary>
        /// Holds the constructor's underlierFields argument. The builder fills it from its
        /// UnderlyingFields slot, and the JSON writes it as UnderlineFields, so all three names
        /// refer to the same list.
        /// </summary>
        private readonly IList<string> _underlineFields;
        private readonly IList<string> _optionsFields;

        /// <summary>
        /// With Ignore, SelectedExpiryDate is left out of the JSON when null. The two field lists
        /// below carry no such setting.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, Order = 1)]
        public string SelectedExpiryDate => _selectedExpiryDate;

        [JsonProperty(Order = 1)]
        public IList<string> UnderlineFields => _underlineFields;

        [JsonProperty(Order = 1)]
        public IList<string> OptionsFields => _optionsFields;

        /// <summary>
        /// The symbol is wrapped in a new one-item list, so a null symbol gives a list holding one
        /// null rather than an empty list.
        /// </summary>
        public OptionsUsageTrackingEntry(string symbol, string selectedExpiryDate, IList<string> underlierFields, IList<string> optionsFields, UsageTrackingEntryType entryType, IList<string> parameters)
            : base(PluginHelper.GetEnumDescription(EPluginType.eOptions), entryType, new List<string> { symbol }, parameters)
        {
            _selectedExpiryDate = selectedExpiryDate;
            _underlineFields = underlierFields;
            _optionsFields = optionsFields;
        }

        public class Builder
        {
            public readonly UTValue<UsageTrackingEntryType> EntryType = new UTValue<UsageTrackingEntryType>("EntryType", UsageTrackingEntryType.NewIceXlRequest);

            public readonly UTString Symbol = new UTString("Symbol", null);
            public readonly UTString SelectedExpiryDate = new UTString("SelectedExpiryDate", null);
            /// <summary>
            /// UnderlyingFields and OptionFields are passed in that order to match the
            /// constructor's underlierFields and optionsFields parameters. Swapping them would swap
            /// the two lists in the JSON with no error.
            /// </summary>
            public readonly UTValue<IList<string>> UnderlyingFields = new UTValue<IList<string>>("UnderlyingFields", null);
            public readonly UTValue<IList<string>> OptionFields = new UTValue<IList<string>>("OptionFields", null);
            public readonly UTString UsePrecision = new UTString("UsePrecision", null);
            public readonly UTString Precision = new UTString("Precision", null);
            public readonly UTString NumberOfDisplayedOptions = new UTString("NumberOfDisplayedOptions", null);
            public readonly UTString UseDefaultBSParameters = new UTString("UseDefaultBSParameters", null);
            public readonly UTString InterestRate = new UTString("InterestRate", null);
            public readonly UTString DividendRate = new UTString("DividendRate", null);
            public readonly UTString OptionPriceField = new UTString("OptionPriceField", null);
            public readonly UTString UnderlyingPriceField = new UTString("UnderlyingPriceField", null);
            public readonly UTString OptionType = new UTString("OptionType", null);
            public readonly UTString ShowNA = new UTString("ShowNA", null);

            public UsageTrackingEntry GetEntry()
            {
                var parameters = getParams();
                return new OptionsUsageTrackingEntry(Symbol.Value, SelectedExpiryDate.Value, UnderlyingFields.Value, OptionFields.Value, EntryType.Value, parameters);
            }

            /// <summary>
            /// Passes the ten option slots to AddTo in a fixed order, so the order of the returned
            /// parameters follows these calls. Symbol, SelectedExpiryDate and the two field lists
            /// never enter this list.
            /// </summary>
            private List<string> getParams()
            {
                var res = new List<string>();

                UsePrecision.AddTo(res);
                Precision.AddTo(res);
                NumberOfDisplayedOptions.AddTo(res);
                UseDefaultBSParameters.AddTo(res);
                InterestRate.AddTo(res);
                DividendRate.AddTo(res);
                OptionPriceField.AddTo(res);
                UnderlyingPriceField.AddTo(res);
                OptionType.AddTo(res);
                ShowNA.AddTo(res);
                
                return res;
            }
        }
    }
}
