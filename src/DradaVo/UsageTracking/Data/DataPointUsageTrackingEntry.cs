/*
 * Builds a usage-tracking record for a request on one symbol and one field. Callers set the nested
 * Builder's holders, then call GetEntry. GetEntry turns the optional settings into an ordered
 * parameter list and constructs the entry. The constructor wraps the single symbol in a list for
 * the base record and keeps the field on the entry for serialization.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using DradaVo.UsageTracking.Enum;
using DradaVo.Utility;

namespace DradaVo.UsageTracking.Data
{
  /// <summary>
  /// Represents an DataPoint UsageTracking entry
  /// </summary>
  public class DataPointUsageTrackingEntry : UsageTrackingEntry
  {
    /// <summary>
    /// Passed as the base record's first argument, where the other entry types pass a description
    /// obtained from PluginHelper.GetEnumDescription.
    /// </summary>
    private const string DATAPOINT_WIDGET_NAME = "LorreTorPoint";
    
    private readonly string _field;

    /// <summary>
    /// The used Field in a DataPoint
    /// </summary>
    [JsonProperty(Order = 1)]
    public string Field
    {
      get
      {
        return _field;
      }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="symbol"></param>
    /// <param name="field"></param>
    /// <param name="entryType"></param>
    /// <param name="parameters"></param>
    public DataPointUsageTrackingEntry(string symbol, 
                                       string field,
                                       UsageTrackingEntryType entryType,
                                       IList<string> parameters)

      : base(DATAPOINT_WIDGET_NAME, entryType, new List<string>() { symbol }, parameters)
    {
      // Before this runs, the base call has wrapped symbol in a new one-element list, so a null
      // symbol gives a list holding one null item rather than a null list; the field string is
      // kept as passed.
      _field = field;
    }

    public class Builder
    {
      public readonly UTValue<UsageTrackingEntryType> EntryType = new UTValue<UsageTrackingEntryType>("EntryType", UsageTrackingEntryType.NewIceXlRequest);

      public readonly UTString Symbol = new UTString("Symbol");
      public readonly UTString Field = new UTString("Field");

      public readonly UTString TimeType = new UTString("TimeType");
      public readonly UTString DateTime = new UTString("DateTime");
      public readonly UTString Index = new UTString("Index");
      public readonly UTString Fill = new UTString("Fill");
      public readonly UTString DateType = new UTString("DateType");
      public readonly UTString AggregationString = new UTString("AggregationString");
      public readonly UTString UsePrecision = new UTString("UsePrecision");
      public readonly UTString Precision = new UTString("Precision");
      public readonly UTString ShowNA = new UTString("ShowNA");
      public readonly UTString ShowZero = new UTString("ShowZero");      
      public readonly UTString TimeRangeBars = new UTString("TimeRangeBars");


      public UsageTrackingEntry GetEntry()
      {
        List<string> parameters = getParams();

        return new DataPointUsageTrackingEntry(Symbol.Value, Field.Value, EntryType.Value, parameters);
      }


      /// <summary>
      /// List order follows these calls, not the field declarations; for example, AggregationString
      /// is added before Fill and DateType even though it is declared after them.
      /// </summary>
      private List<string> getParams()
      {
        var parameters = new List<string>();

        TimeType.AddTo(parameters);
        DateTime.AddTo(parameters);
        Index.AddTo(parameters);
        AggregationString.AddTo(parameters);
        Fill.AddTo(parameters);
        DateType.AddTo(parameters);
        UsePrecision.AddTo(parameters);
        Precision.AddTo(parameters);
        ShowNA.AddTo(parameters);
        ShowZero.AddTo(parameters);
        // Every other holder is handed to AddTo whatever its value, but TimeRangeBars is passed
        // only when its value is non-null and non-empty, so an unset value or "" leaves it out of
        // the list entirely.
        if (!string.IsNullOrEmpty(TimeRangeBars.Value))
        {
          TimeRangeBars.AddTo(parameters);
        }

        return parameters;
      }

    }
  }
}
