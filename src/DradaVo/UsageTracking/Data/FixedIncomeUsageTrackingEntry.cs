/*
 * Builds a usage-tracking record for a fixed income request over several identifiers and fields.
 * The nested Builder holds named values, and GetEntry collects its option holders into an ordered
 * parameter list before constructing the entry. The entry hands the plugin description, entry
 * type, identifiers and parameters to the base record and keeps the fields list itself.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using DradaVo.UsageTracking.Enum;
using DradaVo.Utility;

namespace DradaVo.UsageTracking.Data
{
  /// <summary>
  /// Represents an FixedIncome UsageTracking entry
  /// </summary>
  public class FixedIncomeUsageTrackingEntry : UsageTrackingEntry
  {
    /// <summary>
    /// Holds the caller's list reference unchanged, so a null list stays null here and in Fields.
    /// </summary>
    private readonly IList<string> _fields;

    /// <summary>
    /// Get the Fields used in FixedIncome
    /// </summary>
    [JsonProperty(Order = 1)]
    public IList<string> Fields
    {
      get
      {
        return _fields;
      }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="identifiers"></param>
    /// <param name="fields"></param>
    /// <param name="entryType"></param>
    /// <param name="parameters"></param>
    public FixedIncomeUsageTrackingEntry(IList<string> identifiers,
                                            IList<string> fields,
                                            UsageTrackingEntryType entryType,
                                            IList<string> parameters)

      : base(PluginHelper.GetEnumDescription(EPluginType.ePRD), entryType, identifiers, parameters)
    {
      _fields = fields;
    }

    public class Builder
    {
      public readonly UTValue<UsageTrackingEntryType> EntryType = new UTValue<UsageTrackingEntryType>("EntryType", UsageTrackingEntryType.NewIceXlRequest);
      /// <summary>
      /// These holders are typed List&lt;string&gt; while the constructor takes
      /// IList&lt;string&gt;, so the builder accepts only concrete List instances for identifiers
      /// and fields.
      /// </summary>
      public readonly UTValue<List<string>> Identifiers = new UTValue<List<string>>("Identifiers");
      public readonly UTValue<List<string>> Fields = new UTValue<List<string>>("Fields");

      public readonly UTString Title = new UTString("Title");
      public readonly UTString IsSnapshot = new UTString("Snapshot");
      public readonly UTString Plot = new UTString("Plot");
      public readonly UTString UseReference = new UTString("UseReference");
      public readonly UTString OutputCells = new UTString("OutputCells");
      public readonly UTString ClearArray = new UTString("ClearArray");
      public readonly UTString UsePrecision = new UTString("UsePrecision");
      public readonly UTString Precision = new UTString("Precision");
      public readonly UTString ShowNA = new UTString("ShowNA");
      public readonly UTString ShowZero = new UTString("ShowZero");

      public UsageTrackingEntry GetEntry()
      {
        var parameters = getParams();

        // Identifiers fill the base record's symbol-list position, and nothing checks that
        // identifiers or fields are set or non-empty before construction.
        return new FixedIncomeUsageTrackingEntry(Identifiers.Value, Fields.Value, EntryType.Value, parameters);
      }

      /// <summary>
      /// The order of these calls fixes the parameter order: title, snapshot, plot, reference,
      /// output cells, clear array, then the precision and display flags; every holder here is
      /// passed to AddTo regardless of its value.
      /// </summary>
      private List<string> getParams()
      {
        var parameters = new List<string>();

        Title.AddTo(parameters);
        IsSnapshot.AddTo(parameters);
        Plot.AddTo(parameters);
        UseReference.AddTo(parameters);
        OutputCells.AddTo(parameters);
        ClearArray.AddTo(parameters);
        UsePrecision.AddTo(parameters);
        Precision.AddTo(parameters);
        ShowNA.AddTo(parameters);
        ShowZero.AddTo(parameters);
        return parameters;
      }

    }
  }
}
