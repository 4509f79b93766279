/*
 * Builds real-time historic records from request parameters and caches them under a string key
 * made from those parameters, so identical requests share one record. One factory instance, set by
 * Initialize and read through Instance, keeps the Kit that it hands to the records it builds.
 * Indexed and full historic records sit in two dictionaries on the factory. A cache hit raises the
 * record's ref count, and the two disposal methods remove an entry by key. Time-series records are
 * cached in the shared HistoricTimeRecordCache under a key without the index, and snapshot records
 * are built new on every call.
 */
namespace DalleZo.Avalanche.HistoricRecord {
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using CommonUtility;
  using DORLABEX.Base.TimeSeries;
  using DalleZo.Avalanche.KitSupport;
  using DalleZo.Avalanche.RecordSuite;
  using DalleZo.Avalanche.TimeSeriesSuite;
  using DalleZo.Utility;


  public class HistoricRTDRecordFactory {
    /// <summary>
    /// Null until Initialize runs and again after Deinitialize, so Instance can return null.
    /// </summary>
    static HistoricRTDRecordFactory ourFactory;

    /// <summary>
    /// Replaces any existing instance unconditionally, so records cached in the previous instance's
    /// dictionaries are no longer reachable through Instance.
    /// </summary>
    public static void Initialize(Kit kit) {
      ourFactory = new HistoricRTDRecordFactory(kit);
    }

    public static void InitializeIfNeeded(Kit kit) {
      if (ourFactory == null) {
        Initialize(kit);
      }
    }

    public static void Deinitialize() {
      if (ourFactory != null) {
        ourFactory = null;
      }
    }

    Kit myKit;

    public static HistoricRTDRecordFactory Instance {
      get {
        return ourFactory;
      }
    }

    ///<summary>
    /// map a string descriptor of an historic record to the actual record
    ///</summary>
    readonly Dictionary<string, Record> myHistoricRecordsOld = new Dictionary<string, Record>();
    /// <summary>
    /// Keyed by createHistoricRecordKeyFor output; the indexed overload uses the separate
    /// dictionary above with a shorter key.
    /// </summary>
    readonly Dictionary<string, HistoricRTDRecord> myHistoricRecords = new Dictionary<string, HistoricRTDRecord>();

    private HistoricRTDRecordFactory(Kit kit) {
      myKit = kit;

      initGarbageCollection();
    }

    private void initGarbageCollection() {
    }

    public Record GetHistoricRecordFor(SymbolName symbol, Aggregation ag, EFillOption? fillOpt, DayOfWeekMask dowMask, TimeOfDayRange tr, DateTime forWhen, int index) {

      // The comparison is lifted over the nullable, so a null fillOpt also counts as "not None"
      // and gets the workday mask; only an explicit None keeps a null mask.
      if (ag.AggregationType == AggregationType.Daily && dowMask == null && fillOpt != EFillOption.None) {
        dowMask = DayOfWeekMask.WORKDAYS; //default for daily
      }

      // Example: symbol " ibm ", undefined forWhen, no time range, index 3, null fill option and
      // null mask give "IBM__<ag>_3__". A time range inserts its text plus "U" or "L" and "_" just
      // before the index.
      string hkey = symbol.Decoded.Trim().ToUpper(CultureInfo.InvariantCulture) + "_"
        + (Value.IsDefined(forWhen) ? forWhen.Ticks.ToString() : "") + "_"
        + ag.ToString() + "_"
        + (tr != null ? tr.ToString() + (tr.IsUTC ? "U" : "L") + "_" : "") + index.ToString() + "_"
        + (fillOpt.HasValue ? fillOpt.ToString() : "") + "_"
        + (dowMask != null ? dowMask.ToString_Digits() : "");

      if (myHistoricRecordsOld.ContainsKey(hkey)) {
        var existing = myHistoricRecordsOld[hkey];
        existing.IncrementRefCount();
        return existing;
      }

      // A null fillOpt reaches the record as the enum's default value, but its key slot stays
      // empty, so null and an explicit default value map to different entries.
      HistoricIndexedRTDRecord newHIR = new HistoricIndexedRTDRecord(myKit, symbol, fillOpt.GetValueOrDefault(), dowMask, ag, tr, index, hkey);
      myHistoricRecordsOld.Add(hkey, newHIR);
      return newHIR;
    }

    /// <summary>
    /// Uses -1 as the index, so the non-indexed keys always carry "-1" in that slot.
    /// </summary>
    private string createHistoricRecordKeyFor(SymbolName symbol, Aggregation ag, EFillOption? fillOpt, DayOfWeekMask dowMask, TimeOfDayRange tr, MonthMask monthMask, string timeRefType, TimeRangeSpec timeRange, DateTime forWhen) {
      return createHistoricRecordKeyFor(symbol, ag, fillOpt, dowMask, tr, monthMask, timeRefType, timeRange, forWhen, -1);
    }

    private static string createHistoricRecordKeyFor(SymbolName symbol, Aggregation ag, EFillOption? fillOpt, DayOfWeekMask dowMask, TimeOfDayRange tr, MonthMask monthMask, string timeRefType, TimeRangeSpec timeRange, DateTime forWhen, int index) {
      string hkey = symbol.Decoded.Trim().ToUpper(CultureInfo.InvariantCulture) + "_"
        + (Value.IsDefined(forWhen) ? forWhen.Ticks.ToString() : "") + "_"
        + ag.ToString() + "_"
        + (tr != null ? tr.ToString() + (tr.IsUTC ? "U" : "L") + "_" : "") + index.ToString() + "_"
        + (fillOpt.HasValue ? fillOpt.ToString() : "") + "_"
        + (dowMask != null ? dowMask.ToString_Digits() : "") + "_"
        + (monthMask != null ? monthMask.ToString() : "") + "_"
        + (timeRange != null ? timeRange.ToString() : "") + "_"
        + timeRefType;

      return hkey;
    }

    public Record GetHistoricRecordFor(SymbolName symbol, Aggregation ag, EFillOption? fillOpt, DayOfWeekMask dowMask, TimeOfDayRange tr, MonthMask monthMask, string timeRefType, TimeRangeSpec timeRange, DateTime forWhen) {

      // Same daily default as the indexed overload, applied before the key is built so a defaulted
      // mask and an explicit WORKDAYS mask yield the same key.
      if (ag.AggregationType == AggregationType.Daily && dowMask == null && fillOpt != EFillOption.None) {
        dowMask = DayOfWeekMask.WORKDAYS; //default for daily
      }

      string hkey = createHistoricRecordKeyFor(symbol, ag, fillOpt, dowMask, tr, monthMask, timeRefType, timeRange, forWhen);

      if (myHistoricRecords.ContainsKey(hkey)) {
        var existing = myHistoricRecords[hkey];
        existing.IncrementRefCount();
        return existing;
      }

      HistoricRTDRecord newHRR = new HistoricRTDRecord(myKit, symbol, fillOpt, dowMask, forWhen, ag, tr, monthMask, timeRefType, hkey, timeRange);
      myHistoricRecords.Add(hkey, newHRR);
      return newHRR;
    }

    /// <summary>
    /// Removing the entry makes the next request with this key build a new record instead of
    /// returning the disposed one.
    /// </summary>
    internal void OnHistoricRecordDisposed(string key) {
      myHistoricRecords.Remove(key);
    }

    internal void OnHistoricRecordOldDisposed(string key) {
      myHistoricRecordsOld.Remove(key);
    }

    public Record GetHistoricTimeRecordFor(List<string> symbolsWithFields, Aggregation agg, EFillOption? fillOpt, DayOfWeekMask dowMask, TimeOfDayRange todRange, MonthMask monthMask, string timeRefType, TimelineSpec timeline, TimeRangeSpec timeRange, int? index, bool forceLoadSeriesForCalendar = false, Dictionary<string, HashSet<string>> aggregatedFields = null, bool useDataTable = false) {
      string symbolName = string.Join(";", symbolsWithFields);
      return GetHistoricTimeRecordFor(symbolName, agg, fillOpt, dowMask, todRange, monthMask, timeRefType, timeline, timeRange, index, forceLoadSeriesForCalendar, aggregatedFields, useDataTable);
    }

    public Record GetHistoricTimeRecordFor(string symbolNames, Aggregation agg, EFillOption? fillOpt, DayOfWeekMask dowMask, TimeOfDayRange todRange, MonthMask monthMask, string timeRefType, TimelineSpec timeline, TimeRangeSpec timeRange, int? index, bool forceLoadSeriesForCalendar = false, Dictionary<string, HashSet<string>> aggregatedFields = null, bool useDataTable = false) {

      // Uppercasing happens before splitting and unescaping, and empty pieces are dropped. For
      // example, "ibm; msft;;" gives ["IBM", "MSFT"].
      List<string> symbols = (from x in symbolNames.ToUpperInvariant().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) select StringUtility.UnescapePunctuation(x.Trim())).ToList();

      List<string> aggregatedFieldsList = new List<string>();
      if (aggregatedFields != null) {
        foreach (var symName in symbols) {
          // Lookups use the uppercased symbol, so a key in aggregatedFields matches only if it is
          // in that casing, unless the dictionary's comparer ignores case. Example: "IBM" → {HIGH,
          // LOW} adds "IBM.HIGH,IBM.LOW", in the set's enumeration order.
          if (aggregatedFields.ContainsKey(symName)) {
            aggregatedFieldsList.Add(string.Join(",", aggregatedFields[symName].Select(x => symName + "." + x)));
          }
        }
      }

      // The index is left out of the key, so every index over the same series shares one cached
      // time record. timeline and timeRange are converted without a null check, so both must be
      // non-null.
      string rootKey = string.Join("::", symbols) + "_" + agg.ToString() + "_"
        + (todRange != null ? todRange.ToString() + (todRange.IsUTC ? "U" : "L") + "_" : "")
        + (fillOpt.HasValue ? fillOpt.ToString() : "") + "_"
        + (dowMask != null ? dowMask.ToString_Digits() : "") + "_"
        + (monthMask != null ? monthMask.ToString() : "") + "_"
        + timeline.ToString() + "_"
        + timeRange.ToString() + "_"
        + forceLoadSeriesForCalendar.ToString() + "_"
        + timeRefType + "_"
        + string.Join(",", aggregatedFieldsList) + "_"
        + (useDataTable ? "DT" : "");

      //get or create the cached time series record (it is dependant only on the params before the index), then create an indexed time value point for the index
      if (HistoricTimeRecordCache.Instance.ContainsKey(rootKey)) {
        // An indexed hit returns a new value record over the cached series on every call; the
        // factory itself does not raise the cached record's count here.
        if (index.HasValue) {
          return new HistoricTimeValueRTDRecord(HistoricTimeRecordCache.Instance[rootKey], index.Value);
        } else {
          HistoricTimeRTDRecord hr = HistoricTimeRecordCache.Instance[rootKey];
          hr.IncrementRefCount();
          return hr;
        }
      }

      // The constructor gets the raw symbolNames string, not the parsed list; only the cache key
      // uses the normalized form.
      HistoricTimeRTDRecord newHTRR = new HistoricTimeRTDRecord(myKit, symbolNames, fillOpt, dowMask, agg, todRange, monthMask, timeRefType, timeline, timeRange, forceLoadSeriesForCalendar, aggregatedFields, useDataTable);
      newHTRR.Disposed += new RefCountedDisposed(timeRec_Disposed);
      // The record carries its own cache key, matching the entry added to HistoricTimeRecordCache
      // on the next line.
      newHTRR.CacheKey = rootKey;
      HistoricTimeRecordCache.Instance.Add(rootKey, newHTRR);

      if (index.HasValue) {
        HistoricTimeValueRTDRecord hv = new HistoricTimeValueRTDRecord(newHTRR, index.Value);
        newHTRR.DecrementRefCount(); //otherwise the actual time data rec would be 2 anyway
        return hv;
      } else {
        return newHTRR;
      }
    }

    void timeRec_Disposed(RefCounted historicTimeRec) {
    }

    /// <summary>
    /// Snapshot records are never cached, so each call returns a distinct record even for identical
    /// arguments.
    /// </summary>
    public Record GetHistoricSnapshotRecordFor(List<string> symbolsWithFields, Aggregation agg, EFillOption? fillOpt, DayOfWeekMask dowMask, TimeOfDayRange todRange, MonthMask monthMask, string timeRefType, TimelineSpec timelineSpec, TimeRangeSpec timeRange, string clientID = null, TTimeSeriesReplyBuilder replyBuilder = null, CU.ShMem.TVarRecord infoBuilder = null) {
      return new HistoricSnapshotRTDRecord(myKit, symbolsWithFields, fillOpt, dowMask, agg, todRange, monthMask, timeRefType, timelineSpec, timeRange, clientID, replyBuilder, infoBuilder);
    }
  }
}
