/*
 * Builds a usage-tracking record for a CScreen request. Callers fill the nested Builder's named
 * holders, then call GetEntry. GetEntry gathers the string options into an ordered parameter list
 * and passes the symbols, fields, entry type and that list to the entry's constructor. The
 * constructor forwards everything except the fields to the base record and keeps the fields list
 * on the entry for serialization.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using DradaVo.UsageTracking.Enum;
using DradaVo.Utility;

namespace DradaVo.UsageTracking.Data
{
  /// <summary>
  /// Represents an CScreen UsageTracking entry
  /// </summary>
  public class CScreenUsageTrackingEntry : UsageTrackingEntry
  {
    /// <summary>
    /// Unlike the DataPoint, FixedIncome and Formulas entries, this one calls the six-argument base
    /// constructor, passing this constant third and null last.
    /// </summary>
    private const string CSCREEN_SOURCE = "CScreen";
    
    private readonly IList<string> _fields;

    /// <summary>
    /// Get the Fields used in this CScreen
    /// </summary>
    [JsonProperty (Order = 1)]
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
    /// <param name="symbols"></param>
    /// <param name="fields"></param>
    /// <param name="entryType"></param>
    /// <param name="parameters"></param>
    public CScreenUsageTrackingEntry(IList<string> symbols, 
                                    IList<string> fields,
                                    UsageTrackingEntryType entryType,
                                    IList<string> parameters)

      : base(PluginHelper.GetEnumDescription(EPluginType.eCScreen), entryType, CSCREEN_SOURCE, symbols, parameters, null)
    {
      // Stores the caller's list reference as given, so later changes to that list show in Fields;
      // a null fields argument stays null.
      _fields = fields;
    }

    /// <summary>
    /// Each public field is a named holder the caller sets before calling GetEntry, and every
    /// GetEntry call builds a new parameter list and a new entry from the holders' current values.
    /// </summary>
    public class Builder
    {
      /// <summary>
      /// Constructed with NewIceXlRequest as a second argument, unlike the Symbols and Fields
      /// holders, which get only a name.
      /// </summary>
      public readonly UTValue<UsageTrackingEntryType> EntryType = new UTValue<UsageTrackingEntryType>("EntryType", UsageTrackingEntryType.NewIceXlRequest);

      public readonly UTValue<IList<string>> Symbols = new UTValue<IList<string>>("Symbols");
      public readonly UTValue<IList<string>> Fields = new UTValue<IList<string>>("Fields");


      public readonly UTString IsSnapshot = new UTString("Snapshot");
      public readonly UTString Title = new UTString("Title");

      public readonly UTString UnderlyingFilterList = new UTString("UnderlyingFilterList");
      public readonly UTString StrategyFilterList = new UTString("StrategyFilterList");
      public readonly UTString SortOrderList = new UTString("SortOrderList");


      public UsageTrackingEntry GetEntry()
      {
        List<string> parameters = getParams();

        return new CScreenUsageTrackingEntry(Symbols.Value, Fields.Value, EntryType.Value, parameters);
      }

      /// <summary>
      /// Parameters appear in the order of the AddTo calls below: snapshot, title, underlying
      /// filter, strategy filter, sort order; reordering these lines changes the list the entry
      /// receives.
      /// </summary>
      private List<string> getParams()
      {
        var parameters = new List<string>();

        IsSnapshot.AddTo(parameters);
        Title.AddTo(parameters);
        UnderlyingFilterList.AddTo(parameters);
        StrategyFilterList.AddTo(parameters);
        SortOrderList.AddTo(parameters);
        return parameters;
      }

    }
  }
}
