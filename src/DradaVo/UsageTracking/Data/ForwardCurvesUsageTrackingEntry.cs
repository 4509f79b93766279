/*
 * Records a forward-curve request as a usage-tracking entry. The caller fills the named slots of
 * the nested Builder, then calls GetEntry. GetEntry gathers the option slots into an ordered
 * parameter list and passes that list to the entry constructor, together with the formulas,
 * symbols and entry type. The entry keeps the formulas itself and hands the plugin description,
 * type, symbols and parameters to the base class. The slots can be set in any order, but they must
 * all be set before GetEntry, because it reads each slot once.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DradaVo.UsageTracking.Enum;
using DradaVo.Utility;

namespace DradaVo.UsageTracking.Data
{
    public class ForwardCurvesUsageTrackingEntry : UsageTrackingEntry
    {
        /// <summary>
        /// The constructor assigns the caller's list without copying it, so later changes to that
        /// list show up in Formulas, and a null argument stays null.
        /// </summary>
        private readonly IList<string> _formulas;

        /// <summary>
        /// Order = 1 makes Json.NET write Formulas after any members that carry no explicit Order.
        /// </summary>
        [JsonProperty(Order = 1)]
        public IList<string> Formulas => _formulas;

        /// <summary>
        /// The plugin name always comes from the description of EPluginType.eForwardCurve, so every
        /// entry of this class reports the same plugin whatever the builder held.
        /// </summary>
        public ForwardCurvesUsageTrackingEntry(IList<string> formulas, UsageTrackingEntryType entryType, IList<string> symbols, IList<string> parameters)
            : base(PluginHelper.GetEnumDescription(EPluginType.eForwardCurve), entryType, symbols, parameters)
        {
            _formulas = formulas;
        }

        public class Builder
        {
            /// <summary>
            /// Starts as NewIceXlRequest, so an entry built without setting EntryType is recorded
            /// as that type.
            /// </summary>
            public readonly UTValue<UsageTrackingEntryType> EntryType = new UTValue<UsageTrackingEntryType>("EntryType", UsageTrackingEntryType.NewIceXlRequest);

            /// <summary>
            /// Formulas and Symbols start null and go straight to the constructor, never through
            /// the parameter list.
            /// </summary>
            public readonly UTValue<IList<string>> Formulas = new UTValue<IList<string>>("Formulas", null);
            public readonly UTValue<IList<string>> Symbols = new UTValue<IList<string>>("Symbols", null);

            /// <summary>
            /// Each option slot is created with a label and a null value. getParams decides which
            /// slots reach AddTo and in what order.
            /// </summary>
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
            public readonly UTString FCContractNumber = new UTString("FCContractNumber", null);
            public readonly UTString FCContractRolling = new UTString("FCContractRolling", null);
            public readonly UTString FCContractMonthsFilter = new UTString("FCContractMonthsFilter", null);

            /// <summary>
            /// Builds the parameter list before the entry. The return type is the base class, so
            /// callers get the entry without depending on this concrete type.
            /// </summary>
            public UsageTrackingEntry GetEntry()
            {
                var parameters = getParams();
                return new ForwardCurvesUsageTrackingEntry(Formulas.Value, EntryType.Value, Symbols.Value, parameters);
                
            }

            /// <summary>
            /// Calls AddTo on the option slots in a fixed order, so each parameter's position in
            /// the result follows these calls. For example, if only Plot and Title are set,
            /// whatever Plot contributes comes before whatever Title contributes.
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
                // TimeRangeBars is the only guarded slot. It reaches AddTo only when its value is
                // neither null nor empty, so an unset or empty value adds nothing from this step.
                if (!string.IsNullOrEmpty(TimeRangeBars.Value))
                {
                    TimeRangeBars.AddTo(res);
                }

                // The FCContract slots come last, after the guarded step, so their order relative
                // to each other stays the same whether or not TimeRangeBars was added.
                FCContractNumber.AddTo(res);
                FCContractRolling.AddTo(res);
                FCContractMonthsFilter.AddTo(res);

                return res;
            }
        }
    }
}
