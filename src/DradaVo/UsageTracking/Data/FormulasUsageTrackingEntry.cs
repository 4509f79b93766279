/*
 * Builds a usage-tracking record for a formula request: a list of formulas applied to a list of
 * symbols, with many display, time-range and filter options. Callers set the nested Builder's
 * holders, then call GetEntry. GetEntry assembles the options into an ordered parameter list and
 * constructs the entry. The entry passes the plugin description, entry type, symbols and
 * parameters to the base record and keeps the formulas list itself.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using DradaVo.UsageTracking.Enum;
using DradaVo.Utility;

namespace DradaVo.UsageTracking.Data
{
  /// <summary>
  /// Represents an Formulas UsageTracking entry
  /// </summary>
  public class FormulasUsageTrackingEntry : UsageTrackingEntry
  {
    /// <summary>
    /// Stored by reference, so changes the caller makes to the list later are visible through
    /// Formulas.
    /// </summary>
    private readonly IList<string> _formulas;

    /// <summary>
    /// Get the Formulas values
    /// </summary>
    [JsonProperty(Order = 1)]
    public IList<string> Formulas
    {
      get
      {
        return _formulas;
      }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="formulas"></param>
    /// <param name="entryType"></param>
    /// <param name="symbols"></param>
    /// <param name="parameters"></param>
    public FormulasUsageTrackingEntry(IList<string> formulas,
                                            UsageTrackingEntryType entryType,
                                            IList<string> symbols,
                                            IList<string> parameters)

      : base(PluginHelper.GetEnumDescription(EPluginType.eFormula), entryType, symbols, parameters)
    {
      // This constructor's argument order differs from the other entry types: formulas come first,
      // entry type second and symbols third, so positional calls must follow this signature rather
      // than the symbols-first pattern.
      _formulas = formulas;
    }

    /// <summary>
    /// The holders are public fields the caller assigns before GetEntry; EntryType is the only one
    /// constructed with a value besides its name, NewIceXlRequest.
    /// </summary>
    public class Builder
    {
      public readonly UTValue<UsageTrackingEntryType> EntryType = new UTValue<UsageTrackingEntryType>("EntryType", UsageTrackingEntryType.NewIceXlRequest);
      public readonly UTValue<IList<string>> Formulas = new UTValue<IList<string>>("Formulas");
      /// <summary>
      /// This holder is constructed with the name "Symbol" even though the field and the entry
      /// carry a list of symbols; the string is what the holder carries, not the C# field name.
      /// </summary>
      public readonly UTValue<IList<string>> Symbols = new UTValue<IList<string>>("Symbol");

      public readonly UTString Sort = new UTString("Sort");
      public readonly UTString Plot = new UTString("Plot"); 
      public readonly UTString ShowSymbolDescriptions = new UTString("ShowSymbolDescriptions"); 
      public readonly UTString MergeSymbolHeaders = new UTString("MergeSymbolHeaders"); 
      public readonly UTString ShowDeliveries = new UTString("ShowDeliveries"); 
      public readonly UTString UseReference = new UTString("UseReference"); 
      public readonly UTString ShowSymbols = new UTString("ShowSymbols"); 
      public readonly UTString UsePrecision = new UTString("UsePrecision");
      public readonly UTString Precision = new UTString("Precision");
      public readonly UTString Title = new UTString("Title");
      public readonly UTString OutputCells = new UTString("OutputCells");
      public readonly UTString ClearArray = new UTString("ClearArray");
      public readonly UTString Fill = new UTString("Fill");
      public readonly UTString TimelineMerge = new UTString("TimelineMerge");
      public readonly UTString Snapshot = new UTString("Snapshot");      
      public readonly UTString DateType = new UTString("DateType");
      public readonly UTString TimeRangeFrom = new UTString("TimeRangeFrom");
      public readonly UTString TimeRangeTo = new UTString("TimeRangeTo");
      public readonly UTString AggregationString = new UTString("AggregationString");
      public readonly UTString Seasonality = new UTString("Seasonality");
      public readonly UTString MonthsFilter = new UTString("MonthsFilter");
      public readonly UTString DaysFilter = new UTString("DaysFilter");
      public readonly UTString TimeOfDayFilter = new UTString("TimeOfDayFilter");
      public readonly UTString AutomaticRefresh = new UTString("AutomaticRefresh");
      public readonly UTString TimeRangeBars = new UTString("TimeRangeBars");


      /// <summary>
      /// Each call builds a new parameter list and a new entry from the holders' current values, so
      /// one builder can produce several entries as its values change.
      /// </summary>
      public UsageTrackingEntry GetEntry()
      {
        var parameters = getParams();

        return new FormulasUsageTrackingEntry(Formulas.Value, EntryType.Value, Symbols.Value, parameters);
      }

      /// <summary>
      /// Values enter the list in the order of these calls, which here matches the holders'
      /// declaration order; inserting a new option in the middle shifts the position of every
      /// option after it.
      /// </summary>
      private List<string> getParams()
      {
        var parameters = new List<string>();

        Sort.AddTo(parameters);                      
        Plot.AddTo(parameters);                     
        ShowSymbolDescriptions.AddTo(parameters);        
        MergeSymbolHeaders.AddTo(parameters);        
        ShowDeliveries.AddTo(parameters);            
        UseReference.AddTo(parameters);              
        ShowSymbols.AddTo(parameters);               
        UsePrecision.AddTo(parameters);              
        Precision.AddTo(parameters);                 
        Title.AddTo(parameters);                     
        OutputCells.AddTo(parameters);               
        ClearArray.AddTo(parameters);                
        Fill.AddTo(parameters);                      
        TimelineMerge.AddTo(parameters);             
        Snapshot.AddTo(parameters);                  
        DateType.AddTo(parameters);                  
        TimeRangeFrom.AddTo(parameters);             
        TimeRangeTo.AddTo(parameters);               
        AggregationString.AddTo(parameters);         
        Seasonality.AddTo(parameters);               
        MonthsFilter.AddTo(parameters);              
        DaysFilter.AddTo(parameters);                
        TimeOfDayFilter.AddTo(parameters);           
        AutomaticRefresh.AddTo(parameters);  
        // TimeRangeBars alone is conditional: with a null or empty value it is never passed to
        // AddTo and contributes nothing, while every holder above is passed to AddTo
        // unconditionally.
        if (!string.IsNullOrEmpty(TimeRangeBars.Value))
        {
          TimeRangeBars.AddTo(parameters);
        }

        return parameters;
      }

    }
  }
}
