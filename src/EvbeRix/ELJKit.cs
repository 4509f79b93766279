/*
 * This part of the kit keeps static references to facets that other kits register, creates a
 * futures resolver on first use, holds connection and session state, and describes the data fields
 * available for a symbol, exchange or dataset. The three setters write to static fields, so every
 * ELJKit instance sees whichever facets were registered last, and the matching properties only
 * read them back. The field-description methods query the FlexDictionaryManager singleton for an
 * exchange's time-series fields, flatten composite fields into plain ones, and convert them with
 * ELJTimeSeriesIterator.TSFieldFromELJField. The results come back either as newline-terminated,
 * pipe-delimited text lines or as a list of ELJTSFieldInfo objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using CommonUtility;
using DORLABEX.IDAPI.Interfaces;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.MarketDepth;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using com.dallezo.jmaf.session;
using com.dallezo.livecharts.runtime;

namespace EvbeRix {

  public partial class ELJKit : Kit, IDisposable, RecordFacet, SymbolInfoFacet, TimeSeriesFacet, IConnectionStatus, IOptionChainFacet,
    TimeAndSalesFacet, IFuturesChainFacet, ForexAndUnitConversionFacet, MarketDepthFacet, AdditionalTimeAndSalesProvider, ISymbolsListFacet, InterestRatesFacet {
    public event Action OnResetConnectionNeeded;

    // recognition
    private ELJFuturesResolver myResolver;
    /// <summary>
    /// Builds the resolver on first access: RootsToIgnore takes the NotExpiringRoots value read at
    /// that moment, and Initialize runs before the instance is stored for reuse, so later reads
    /// skip both steps.
    /// </summary>
    private ELJFuturesResolver Resolver {
      get {
        if (myResolver == null) {
          myResolver = new ELJFuturesResolver(this) {
            RootsToIgnore = NotExpiringRoots,
          };
          myResolver.Initialize();
        }
        return myResolver;
      }
    }
    public Kit ParentKit { get; set; }

    /// <summary>
    /// These facet fields are static, so one registration serves every kit instance and a later
    /// call to the same setter replaces it for all of them.
    /// </summary>
    private static RecordFacet ourRecognitionRecordFacet;
    private static TimeSeriesFacet ourRecognitionTimeSeriesFacet;
    private static TimeAndSalesFacet ourRecognitionTimeAndSalesFacet;
    private static RecordFacet ourWELSALIORecordFacet;

    private static IIDAPIDataSource ourIDAPIDataSource;
    private static RecordFacet ourIDAPIRecordFacet;
    private static TimeSeriesFacet ourIDAPITimeSeriesFacet;

    /// <summary>
    /// Always stores the record facet, even when it is null. InitializeRecognition runs only if the
    /// facet also implements the time-series facet, the time-and-sales facet, or both, so a plain
    /// record facet is stored without triggering it.
    /// </summary>
    public void SetRecognitionKitInterfaces(RecordFacet recFacet) {
      ourRecognitionRecordFacet = recFacet;
      bool handled = false;
      // Each check is separate, so one object that implements both interfaces fills both static
      // fields.
      if (recFacet is TimeSeriesFacet) {
        ourRecognitionTimeSeriesFacet = recFacet as TimeSeriesFacet;
        handled = true;
      }
      if (recFacet is TimeAndSalesFacet) {
        ourRecognitionTimeAndSalesFacet = recFacet as TimeAndSalesFacet;
        handled = true;
      }
      if (handled) {
        InitializeRecognition();
      }
    }

    /// <summary>
    /// When the enablement flag is off, this returns before storing anything, so any facet stored
    /// earlier stays in place.
    /// </summary>
    public void SetWELSALIOKitInterface(RecordFacet recFacet) {
      if (!DalleZo.Avalanche.EnablementsHandler.Instance.AllowWebICE) {
        return;
      }
      ourWELSALIORecordFacet = recFacet;
    }

    /// <summary>
    /// The time-series facet and the data source are always replaced, but the record facet changes
    /// only when the new time-series facet also implements RecordFacet; otherwise the earlier value
    /// is kept.
    /// </summary>
    public void SetIDAPIKitInterfaces(TimeSeriesFacet tsFacet, IIDAPIDataSource dataSource) {
      ourIDAPITimeSeriesFacet = tsFacet;
      ourIDAPIDataSource = dataSource;
      if (tsFacet is RecordFacet) {
        ourIDAPIRecordFacet = tsFacet as RecordFacet;
      }
    }

    public RecordFacet RecognitionRecordFacet {
      get { return ourRecognitionRecordFacet; }
    }
    public TimeSeriesFacet RecognitionTimeSeriesFacet {
      get { return ourRecognitionTimeSeriesFacet; }
    }
    public RecordFacet WELSALIORecordFacet {
      get { return ourWELSALIORecordFacet; }
    }
    public RecordFacet IDAPIRecordFacet {
      get { return ourIDAPIRecordFacet; }
    }
    public TimeSeriesFacet IDAPITimeSeriesFacet {
      get { return ourIDAPITimeSeriesFacet; }
    }
    public IIDAPIDataSource IDAPIDataSource {
      get { return ourIDAPIDataSource; }
    }

    // CloudQuant interface
    private String myCQURL;
    private String myCQUsername;
    private String myCQToken;
    /// <summary>
    /// Marked volatile so that a write on one thread is visible to reads on other threads without
    /// extra locking.
    /// </summary>
    private volatile ZephyrLoginHandler myZephyrLoginHandler;

    private SessionEventsListener mySessionEventsListener;
    private bool myAutoDisconnect;

    private SymbolCountTracker mySymbolCountTracker;
    private SessionStatistics mySessionStatistics;

    private Timer myReconnTimer;

    private bool amIDisposed = false;

    private com.dallezo.jmafkit.marketcenter.McSession mySession;
    private string mySessionString;

    private string myAddress;
    private CommonUtility.EServerConnectionType myConnType;
    private int myPort;
    private string myUsername;
    private string myPassword;
    private string mySSOToken;
    private bool myUseSessionString;
    private bool mySkipRetryingConnection;
    private bool myIsConnectFlex;
    private Dictionary<string, string> myLoginParameters;
    private Dictionary<string, string> mySessionParameters;

    private bool myFixSettleRange;
    private bool myGaplessIntraday;
    private bool myUseCloseOnlyForDailyBars;

    private ELJForexManager myForexManager;
    private MELVORIXUnitManager myUnitManager;

    private CommonUtility.EConnectionStatus myConnectionStatus;
    /// <summary>
    /// Volatile for the same cross-thread visibility as the login handler field.
    /// </summary>
    private volatile bool myIsConnectionTerminated;

    private bool myAreInterestRatesReady;
    private string myDefaultCurrency;


    /// <summary>
    /// Rebuilds the field infos and then raises FieldsChanged, so subscribers read the rebuilt
    /// collection; with no subscribers the null-conditional call does nothing.
    /// </summary>
    public void RefreshFieldCollection() {
      OnFieldsChanged();
    }

    private void OnFieldsChanged() {
      BuildTimeSeriesFieldInfos();
      FieldsChanged?.Invoke();
    }

    /// <summary>
    /// Lists exchanges with more than one time-series reference field, then lists again with a "*"
    /// prefix those among them that also have an "interval start-end" reference field (matched
    /// ignoring case). For example, if A and B qualify and only B has that field, the result is
    /// "A|B|*B"; if no exchange has it, the result ends with a trailing "|".
    /// </summary>
    public string GetMultiTimeRefList() {
      com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager fdm = com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager.Instance;
      var exchangeNames = new HashSet<string>();
      var additionalExchanges = new HashSet<string>();

      foreach (var exchange in fdm.Exchanges) {
        if (exchange.AllTimeSeriesReferenceFields.Length > 1) {
          exchangeNames.Add(exchange.Name);
          if (exchange.AllTimeSeriesReferenceFields.Where(x => x.Name.Equals("interval start-end", StringComparison.InvariantCultureIgnoreCase)).ToList().Count > 0)
            additionalExchanges.Add("*" + exchange.Name);
        }
      }
      return String.Join("|", exchangeNames) + "|" + String.Join("|", additionalExchanges);
    }

    /// <summary>
    /// Writes one line per flexible field, "IDWM|F|name|name|name" followed by a newline, using the
    /// display name in all three columns. The type column is 'F' in both branches of the
    /// conditional. With no fields, it returns an empty string.
    /// </summary>
    public string GetAdditionalFieldsForSymbol(string symbol, string exchange) {
      com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager fdm = com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager.Instance;
      var fields = FindFlexFieldsForSymbol(symbol, exchange);

      System.Text.StringBuilder builder = new System.Text.StringBuilder();
      if (fields.Count > 0) {
        foreach (var field in fields) {
          string linePart = $"IDWM|{((field.FieldType == typeof(double)) ? 'F' : 'F')}|{field.DisplayName}|{field.DisplayName}|{field.DisplayName}" + '\n';
          builder.Append(linePart);
        }
      }
      return builder.ToString();
    }

    /// <summary>
    /// symbol must not be null, because it is trimmed and upper-cased before the lookup. When no
    /// exchange matches, an empty list is returned.
    /// </summary>
    public List<TimeSeriesField> FindFlexFieldsForSymbol(string symbol, string exchange) {
      com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager fdm = com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager.Instance;
      var exch = fdm.GetExchangeFor(symbol.Trim().ToUpperInvariant(), exchange);
      List<TimeSeriesField> rv = new List<TimeSeriesField>();
      if (exch != null) {
        var cqFields = exch.GetTimeSeriesFields(true);
        var cqFldsI = new List<com.dallezo.jmaf.charts.TimeSeriesField>();

        for (var i = 0; i < cqFields.Length; i++) {
          // Fields mapped to close are expanded into their children when they are special fields;
          // otherwise they become the standard close field.
          if (cqFields[i].MappedToField == com.dallezo.jmaf.charts.StandardFields.close) {
            if (cqFields[i].IsSpecialField) {
              foreach (com.dallezo.jmaf.charts.TimeSeriesField child in ((com.dallezo.jmaf.charts.SpecialTimeSeriesField)cqFields[i]).Children) {
                cqFldsI.Add(child.MappedToField != null ? child.MappedToField : child);
              }
            } else {
              cqFldsI.Add(com.dallezo.jmaf.charts.StandardFields.close);
            }
          } else if ((cqFields[i] is com.dallezo.jmaf.charts.FlexibleTimeSeriesField) && (!exch.Name.EndsWith("AggKPLR"))) {
            foreach (com.dallezo.jmaf.charts.TimeSeriesField child in ((com.dallezo.jmaf.charts.FlexibleTimeSeriesField)cqFields[i]).Children) {
              cqFldsI.Add(child.MappedToField != null ? child.MappedToField : child);
            }
          } else if (cqFields[i].IsSpecialField) {
            if (cqFields[i].MappedToField != null) {
              cqFldsI.Add(cqFields[i].MappedToField);
            }
            else if (((com.dallezo.jmaf.charts.SpecialTimeSeriesField)cqFields[i]).DefaultChildField.MappedToField != null) {
              cqFldsI.Add(((com.dallezo.jmaf.charts.SpecialTimeSeriesField)cqFields[i]).DefaultChildField.MappedToField);
            }
            else {
              foreach (com.dallezo.jmaf.charts.TimeSeriesField child in ((com.dallezo.jmaf.charts.SpecialTimeSeriesField)cqFields[i]).Children) {
                cqFldsI.Add(child.MappedToField != null ? child.MappedToField : child);
              }
            }
          } else {
            cqFldsI.Add(cqFields[i].MappedToField != null ? cqFields[i].MappedToField : cqFields[i]);
          }
        }
        com.dallezo.jmaf.charts.TimeSeriesField symbolField = fdm.GetTimeSeriesFieldFor("symbol");
        // For the exchange named here, a symbol starting with "%" makes sure the symbol field is
        // in the list. For any symbol that does not start with "%", the symbol field is removed. A
        // "%" symbol on another exchange leaves the list unchanged.
        if (exch.Name.ToUpperInvariant() == "CME" && !String.IsNullOrWhiteSpace(symbol) && symbol.StartsWith("%")) {
          if (symbolField != null && !cqFldsI.Contains(symbolField))
            cqFldsI.Add(symbolField);
        } else if (!symbol.StartsWith("%") && symbolField != null && cqFldsI.Contains(symbolField)) {
          cqFldsI.Remove(symbolField);
        }
        com.dallezo.jmaf.charts.TimeSeriesField interVal = fdm.GetTimeSeriesFieldFor("interval_type");
        if (interVal != null && cqFldsI.Contains(interVal)) {
          cqFldsI.Remove(interVal);
        }
        // Fields with no equivalent convert to null and are dropped. Fields that belong to daily
        // aggregation are then removed, leaving only the fields beyond the daily set.
        var egFsI = new List<TimeSeriesField>(cqFldsI.Select(x => ELJTimeSeriesIterator.TSFieldFromELJField(x)).Where(y => y != null));
        var dailyFields = ELJTimeSeriesUtils.GetFieldsFor(Aggregation.Daily);
        foreach (var fieldToRemove in dailyFields) {
          if (egFsI.Contains(fieldToRemove)) {
            egFsI.Remove(fieldToRemove);
          }
        }
        rv.AddRange(egFsI);
      }
      return rv;
    }

    /// <summary>
    /// Selects the exchange in one of three ways: the "$FACTSET_FIELDS$" sentinel uses a category
    /// lookup at tick aggregation, a blank exchange uses the plain symbol lookup, and a named
    /// exchange uses the tick-aggregation lookup for that exchange.
    /// </summary>
    public string GetTickFieldsForSymbol(string symbol, string exchange) {
      com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager fdm = com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager.Instance;
      
      com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexExchange exch;
      if (symbol == "$FACTSET_FIELDS$") {
        exch = fdm.GetExchangeForCategory(symbol, com.dallezo.jmaf.charts.Aggregation.TICK, 1);
      } else {
        if (String.IsNullOrWhiteSpace(exchange)) {
          exch = fdm.GetExchangeFor(symbol.Trim().ToUpperInvariant(), exchange);
        } else {
          exch = fdm.GetExchangeFor(symbol.Trim().ToUpperInvariant(), com.dallezo.jmaf.charts.Aggregation.TICK, exchange);
        }
      }
      var addTFields = new HashSet<com.dallezo.jmaf.charts.TimeSeriesField>();
      System.Text.StringBuilder builder = new System.Text.StringBuilder();
      List<TimeSeriesField> wanted = new List<TimeSeriesField>();
      bool isFactSet = false;
      // Maps field names to paths, ignoring case. It is filled only for exchanges whose name
      // starts with the prefix checked below, and it supplies the sixth column of each output
      // line.
      Dictionary<string, string> factSetXMLPaths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

      if (exch != null) {
        var cqFields = exch.GetTimeSeriesFields(true);
        if (exch.Name.StartsWith("FactSet", StringComparison.InvariantCultureIgnoreCase)) {
          isFactSet = true;
          assignFactSetPaths(cqFields, factSetXMLPaths);
        }
        var sFields = new List<com.dallezo.jmaf.charts.TimeSeriesField>();
        for (var i = 0; i < cqFields.Length; i++) {
          // Unlike FindFlexFieldsForSymbol, this skips the symbol field, adds flexible children
          // without mapping them, and adds an unmapped special field itself instead of its
          // children.
          if (!cqFields[i].InternalName.Equals("symbol", StringComparison.InvariantCultureIgnoreCase)) {
            if (cqFields[i].MappedToField == com.dallezo.jmaf.charts.StandardFields.close) {
              sFields.Add(com.dallezo.jmaf.charts.StandardFields.close);
            } else if ((cqFields[i] is com.dallezo.jmaf.charts.FlexibleTimeSeriesField) && (!exch.Name.EndsWith("AggKPLR"))) {
              foreach (com.dallezo.jmaf.charts.TimeSeriesField child in ((com.dallezo.jmaf.charts.FlexibleTimeSeriesField)cqFields[i]).Children) {
                sFields.Add(child);
              }
            } else if (cqFields[i].IsSpecialField) {
              if (cqFields[i].MappedToField != null) {
                sFields.Add(cqFields[i].MappedToField);
              }
              else if (((com.dallezo.jmaf.charts.SpecialTimeSeriesField)cqFields[i]).DefaultChildField.MappedToField != null) {
                sFields.Add(((com.dallezo.jmaf.charts.SpecialTimeSeriesField)cqFields[i]).DefaultChildField.MappedToField);
              } else {
                sFields.Add(cqFields[i]);
              }
            } else {
              sFields.Add(cqFields[i].MappedToField != null ? cqFields[i].MappedToField : cqFields[i]);
            }
            // Extra standard tick fields named by the exchange's hybrid information go into a
            // HashSet, so a field requested by several source fields is appended only once.
            if (exch.HasFlexHybridAdditionalInfo()) {
              var fhai = exch.FlexHybridAdditionalInfo;
              if (fhai.HasStandardTickFieldsToAdd(cqFields[i])) {
                addTFields.UnionWith(fhai.GetStandardTickFieldsToAdd(cqFields[i]));
              }
            }
          }
        }
        if (addTFields.Count > 0)
          sFields.AddRange(addTFields);
        wanted = new List<TimeSeriesField>(sFields.Select(x => ELJTimeSeriesIterator.TSFieldFromELJField(x)).Where(y => y != null));
        // Bar-only values (open, high, low, settlement and open interest) are removed because tick
        // lines do not carry them.
        wanted.RemoveAll(x => x == StandardFields.Open || x == StandardFields.High || 
          x == StandardFields.Low || x == StandardFields.Settlement || x == StandardFields.OpenInterest);
      }
      // If nothing usable was found, or the exchange has the prefix checked above, close, volume,
      // ask and bid are appended so the caller always gets at least these four tick fields.
      if ((wanted.Count == 0) | isFactSet) {
        wanted.Add(StandardFields.Close);
        wanted.Add(StandardFields.Volume);
        wanted.Add(StandardFields.Ask);
        wanted.Add(StandardFields.Bid);
      }
      foreach (var field in wanted) {
        // Writes six pipe-separated columns: "T", the RTD type, the display name three times, and
        // the path if one exists. Any '|' in the path becomes '\', so "a|b" is written as "a\b"
        // and the column count stays fixed.
        string linePart = $"T|{GetRtdFieldType(field.FieldType)}|{field.DisplayName}|{field.DisplayName}|{field.DisplayName}|{(factSetXMLPaths.ContainsKey(field.Name) ? factSetXMLPaths[field.Name].Replace('|', '\\') : "")}" + '\n';
        builder.Append(linePart);
      }

      // Recognition fields are added only when a recognition time-and-sales facet is registered,
      // the recognition field map is non-empty, and the list already contains both close and
      // volume.
      if (ourRecognitionTimeAndSalesFacet != null && ourRecognitionRecordFieldsMap != null && 
        ourRecognitionRecordFieldsMap.Count > 0 && wanted.Contains(DalleZo.Avalanche.TimeSeriesSuite.StandardFields.Close) &&
        wanted.Contains(DalleZo.Avalanche.TimeSeriesSuite.StandardFields.Volume)) {
        // The six keys are checked in a fixed order: bid, ask and trade, then their sizes. Missing
        // keys are skipped, and the lines use each field's caption with five columns and no path.
        List<RecordField> wantedIMFields = new List<RecordField>();
        if (ourRecognitionRecordFieldsMap.ContainsKey("im bid")) {
          wantedIMFields.Add(ourRecognitionRecordFieldsMap["im bid"]);
        }
        if (ourRecognitionRecordFieldsMap.ContainsKey("im ask")) {
          wantedIMFields.Add(ourRecognitionRecordFieldsMap["im ask"]);
        }
        if (ourRecognitionRecordFieldsMap.ContainsKey("im trade")) {
          wantedIMFields.Add(ourRecognitionRecordFieldsMap["im trade"]);
        }
        if (ourRecognitionRecordFieldsMap.ContainsKey("im bid size")) {
          wantedIMFields.Add(ourRecognitionRecordFieldsMap["im bid size"]);
        }
        if (ourRecognitionRecordFieldsMap.ContainsKey("im ask size")) {
          wantedIMFields.Add(ourRecognitionRecordFieldsMap["im ask size"]);
        }
        if (ourRecognitionRecordFieldsMap.ContainsKey("im trade size")) {
          wantedIMFields.Add(ourRecognitionRecordFieldsMap["im trade size"]);
        }
        foreach (var field in wantedIMFields) {
          string linePart = $"T|{((field.FieldType == typeof(double)) ? 'F' : 'F')}|{field.Caption}|{field.Caption}|{field.Caption}" + '\n';
          builder.Append(linePart);
        }
      }
      return builder.ToString();
    }

    /// <summary>
    /// Dataset names that the liberator service does not recognize are skipped, and datasets must
    /// not be null because it is enumerated directly.
    /// </summary>
    public List<DORLABEX.Base.TimeSeries.ITimeSeriesFieldInfo> GetCQTickFieldsForDatasets(string[] datasets) {
      List<DORLABEX.Base.TimeSeries.ITimeSeriesFieldInfo> rv = new List<DORLABEX.Base.TimeSeries.ITimeSeriesFieldInfo>();
      foreach (string dSetName in datasets) {
        var dSet = com.dallezo.jmafkit.marketcenter.liberator.LiberatorService.Instance.GetCQDataSetByName(dSetName);
        if (dSet != null) {
          var cqFields = dSet.GetTimeSeriesFields(true);
          // Meta field names are excluded, fields that cannot be converted are dropped, and
          // Distinct removes repeats within a single dataset.
          List<TimeSeriesField> theFieldsToUse = new List<TimeSeriesField>(cqFields.Where(x => !ourCQMetaTSFields.Contains(x.Name))
            .Select(x => ELJTimeSeriesIterator.TSFieldFromELJField(x)).Where(y => y != null).Distinct());
          foreach (var field in theFieldsToUse) {
            rv.Add(new ELJTSFieldInfo(
              field.DisplayName,
              field.DisplayName,
              field.DisplayName,
              field.FieldType,
              null,
              field.DisplayName,
              "_CQL_",
              null,
              field.FieldType == typeof(double) || field.FieldType == typeof(DalleZo.Avalanche.Price),
              field.FieldType == typeof(double) || field.FieldType == typeof(DalleZo.Avalanche.Price),
              "TIDWM",
              "",
              false,
              "",
              ""
              ));
          }
        }
      }
      // Keeps only names that occur exactly once across all datasets, ignoring case, so a name
      // shared by two datasets is removed completely rather than kept once. For example, if A has
      // Bid and Ask and B has Bid, only Ask remains.
      rv = rv.Where(fi => rv.Select(x => x.Name).Count(n => n.Equals(fi.Name, StringComparison.OrdinalIgnoreCase)) == 1).ToList();
      return rv;
    }
  }
}
