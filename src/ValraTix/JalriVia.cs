/*
 * Serves records, symbol information and time series for symbols carrying the "ZE@" prefix, and
 * adds it when a symbol lacks it. Connection settings and an optional workspace dictionary live on
 * the kit, while data comes from a RalraVel manager that Connect rebuilds and whose status events
 * drive the connection status fields and event. Records and series are cached in three
 * dictionaries keyed by symbol and request parameters. A repeated request raises the cached
 * object's reference count, and the Dispose callbacks drop its entry. Aliases can be exported to,
 * and imported from, a text file split by a delimiter line.
 */
using RenviRio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using static DalleZo.Avalanche.TimeSeriesSuite.Aggregation;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using DalleZo.Utility.NetworkProxies;
using CommonUtility;

namespace ValraTix {
   /// <summary>
   /// Several facet members return fixed values or ignore their setters, so those settings cannot
   /// be changed through this kit.
   /// </summary>
   public class JalriVia : IDisposable, RecordFacet, SymbolInfoFacet, TimeSeriesFacet, Kit, KitParametersFacet, IConnectionStatus, ObroTroListener {

      protected internal static readonly RenviRio.Logger logger = LoggerFactory.GetLogger(typeof(JalriVia));

      /// <summary>
      /// When set, the workspace is loaded into each new manager by Connect. It must also be
      /// non-null for a parameter change to trigger a reconnect.
      /// </summary>
      private Dictionary<string, string> myWorkspace;

      private RalraVel myRalraVel;

      /// <summary>
      /// Read only by the KitParameters setter, where it decides whether changed settings
      /// reconnect.
      /// </summary>
      private bool myAutoConnect = true;
      /// <summary>
      /// The status starts as Connecting, while both strings read "Not Connected". This stays so
      /// until the first manager status event or Dispose.
      /// </summary>
      private EConnectionStatus myConnectionStatus = EConnectionStatus.Connecting;
      private string myConnectionStatusString = "Not Connected";
      private string myConnectionStatusDescription = "Not Connected";

      [Obsolete]
      public JalriVia(KitParameters par, NetworkProxyHandler networkProxy)
         : this((JalriViaParameters) par, networkProxy) {
      }

      [Obsolete]
      public JalriVia(KitParameters par)
         : this((JalriViaParameters) par) {
      }

      [Obsolete]
      public JalriVia(JalriViaParameters par, NetworkProxyHandler networkProxy)
         : this(par.ServerAddress, par.ClientID, par.Username, par.Password, networkProxy) {
      }

      [Obsolete]
      public JalriVia(JalriViaParameters par)
         : this(par.ServerAddress, par.ClientID, par.Username, par.Password, null) {
      }

      /// <summary>
      /// The workspace is assigned to the field after the chained constructor has run, so the
      /// parameter setter inside it still sees a null workspace and does not connect.
      /// </summary>
      public JalriVia(string serverAddress, string clientID, string username, string password, Dictionary<string, string> workspace, NetworkProxyHandler networkProxy = null)
         : this(serverAddress, clientID, username, password, networkProxy) {
         myWorkspace = workspace;
      }

      /// <summary>
      /// If any argument is null or empty, the kit is left with no address or credentials and no
      /// parameters. Otherwise the KitParameters setter stores them, and because all four fields
      /// start null, the change check always passes.
      /// </summary>
      public JalriVia(string serverAddress, string clientID, string username, string password, NetworkProxyHandler networkProxy = null) {
         if (string.IsNullOrEmpty(serverAddress) || string.IsNullOrEmpty(clientID) || string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password)) {
            return;
         }
         KitParameters = new JalriViaParameters(serverAddress, clientID, username, password);
      }

      public string KitPrefix {
         get {
            return "ZE";
         }
      }

      public bool AutoConnect {
         get {
            return myAutoConnect;
         }
         set {
            myAutoConnect = value;
         }
      }

      /// <summary>
      /// The setter does not consult AutoConnect. With no manager yet it connects, which loads the
      /// workspace. Otherwise it reloads the workspace into the existing manager without
      /// reconnecting. Either way FieldsChanged is then raised.
      /// </summary>
      public Dictionary<string, string> Workspace {
         get {
            return myWorkspace;
         }
         set {
            myWorkspace = value;
            if (myRalraVel == null) {
               DisconnectAndReconnect();
            }
            else {
               myRalraVel.LoadFromWorkbook(myWorkspace);
            }
            OnFieldListChanged();
         }
      }
      public KitParameters KitParameters {
         get {
            // A new parameters object is built on every read, so changing the returned object does
            // not affect the kit.
            return CreateKitParameters();
         }
         // A SimpleKitParameters keeps the current address and client ID and replaces only the
         // credentials. Any other type that is not JalriViaParameters leaves simplePar null, and
         // reading it throws.
         set {
            Param.NotNull(value);
            JalriViaParameters par = value as JalriViaParameters;
            SimpleKitParameters simplePar = value as SimpleKitParameters;
            if (par == null) {
               par = new JalriViaParameters(myAddress, myClientID, simplePar.Username, simplePar.Password);
            }

            // Nothing happens unless some value differs, so assigning the current parameters again
            // does not reconnect.
            if (myAddress != par.ServerAddress ||
                myClientID != par.ClientID ||
                myUsername != par.Username ||
                myPassword != par.Password) {
               myAddress = par.ServerAddress;
               myClientID = par.ClientID;
               // Address and client ID are always overwritten, but a null username or password
               // keeps the stored one. For example, a SimpleKitParameters with a new username and
               // a null password updates only the username.
               if (par.Username != null) myUsername = par.Username;
               if (par.Password != null) myPassword = par.Password;
               if (myAutoConnect && myWorkspace != null) {
                  DisconnectAndReconnect();
               }
            }
         }
      }


      /// <summary>
      /// A manager created here gets no address, credentials, field listener or connection start.
      /// Only Connect sets those up, but a later Connect replaces this manager.
      /// </summary>
      public RalraVel RalraVel {
         get {
            if (myRalraVel == null) {
               myRalraVel = new RalraVel(this);
               myRalraVel.StatusChangedEvent += new StatusChanged(OnRalraVelStatusChanged);
            }
            return myRalraVel;
         }
      }

      /// <summary>
      /// Ok maps to Connected and Downloading to Connecting. Every other code maps to
      /// NotConnected. The description always mirrors the status string.
      /// </summary>
      private void OnRalraVelStatusChanged(StatusSource source) {
         if (source.StatusCode == StatusCode.Ok) {
            myConnectionStatus = EConnectionStatus.Connected;
            myConnectionStatusString = "Connected";
         }
         else if (source.StatusCode == StatusCode.Downloading) {
            myConnectionStatus = EConnectionStatus.Connecting;
            myConnectionStatusString = "Connecting";
         }
         else {
            myConnectionStatus = EConnectionStatus.NotConnected;
            myConnectionStatusString = "Not Connected";
         }
         myConnectionStatusDescription = myConnectionStatusString;
         // Raised on every status event, even when the status is unchanged, and after the fields
         // are updated, so handlers read the new values.
         ConnectionStatusChanged?.Invoke(this, myConnectionStatus);
      }

      /// <summary>
      /// These four settings feed Connect and CreateKitParameters, and change only through the
      /// KitParameters setter.
      /// </summary>
      private string myAddress;
      private string myClientID;
      private string myUsername;
      private string myPassword;

      JalriViaParameters CreateKitParameters() {
         return new JalriViaParameters(myAddress, myClientID, myUsername, myPassword);
      }

      /// <summary>
      /// Builds a new data manager on each call, releasing any previous one first.
      /// </summary>
      public void Connect() {
         if (myRalraVel != null) {
            myRalraVel.RemoveFieldListener(this);
            myRalraVel.StatusChangedEvent -= new StatusChanged(OnRalraVelStatusChanged);
            myRalraVel.Dispose();
            myRalraVel = null;
         }
         // The status handler is attached before any settings are applied, so status changes
         // raised during loading or connecting reach this kit.
         myRalraVel = new RalraVel(this);
         myRalraVel.StatusChangedEvent += new StatusChanged(OnRalraVelStatusChanged);
         myRalraVel.WebServiceURL = myAddress;
         myRalraVel.Username = myUsername;
         myRalraVel.Password = myPassword;
         myRalraVel.ClientID = myClientID;
         if (myWorkspace != null) {
            myRalraVel.Load(myWorkspace);
            logger.info("Loaded workspace, defined " + myRalraVel.PrileZaList.Count().ToString() + " aliases, " + myRalraVel.RecordFields.Length.ToString() + " fields.");
         }
         myRalraVel.AddFieldListener(this);
         // The connection is started last, so the address, credentials, workspace and field
         // listener are all in place before it begins.
         myRalraVel.InitiateConnection();
      }

      /// <summary>
      /// Connect removes the listener and status handler before Dispose, so the old manager cannot
      /// call back into this kit after it has been dropped.
      /// </summary>
      void DisconnectAndReconnect() {
         logger.trace("JalriVia: DisconnectAndReconnect()");

         Connect();
      }

      /// <summary>
      /// Status fields are reset directly and ConnectionStatusChanged is not raised. The caches are
      /// left as they are, and a later Connect builds a new manager.
      /// </summary>
      public void Dispose() {
         if (myRalraVel != null) {
            myRalraVel.RemoveFieldListener(this);
            myRalraVel.Dispose();
            myRalraVel = null;
         }
         myConnectionStatus = EConnectionStatus.NotConnected;
         myConnectionStatusDescription = myConnectionStatusString = "Not Connected";
      }

      /// <summary>
      /// Keys are "#sy#" or "#sn#" followed by the prefixed symbol, so the snapshot and live record
      /// for one symbol are cached separately.
      /// </summary>
      private Dictionary<string, ZEAliasRecord> myRecords = new Dictionary<string, ZEAliasRecord>();

      /// <summary>
      /// Holds both live series and forward curves. A forward-curve key adds a date, so it differs
      /// from the live key for the same symbol and aggregation.
      /// </summary>
      private Dictionary<string, ZEAliasTimeSeries> myTimeSeries = new Dictionary<string, ZEAliasTimeSeries>();
      /// <summary>
      /// History series, keyed by symbol, aggregation, start and end ticks and bar count.
      /// </summary>
      private Dictionary<string, ZEAliasTimeSeries> myHistTimeSeries = new Dictionary<string, ZEAliasTimeSeries>();

      public Record GetRecordFor(SymbolName symbol) {
         return GetRecordFor(symbol, false);
      }

      /// <summary>
      /// For example, symbol "ABC" with isSnapshot true becomes "ZE@ABC" and the cache key
      /// "#sy#ZE@ABC". A hit returns the same object and raises its reference count. A miss stores
      /// the new record under that key, which OnRecordDisposed later uses to remove it.
      /// </summary>
      public Record GetRecordFor(SymbolName symbol, bool isSnapshot) {
         if (!symbol.Decoded.StartsWith("ZE@")) {
            symbol = new SymbolName("ZE@" + symbol.Decoded);
         }
         ZEAliasRecord result = null;
         var key = "#s" + (isSnapshot ? "y#" : "n#") + symbol.Decoded;
         if (myRecords.ContainsKey(key)) {
            result = myRecords[key];
            result.IncrementRefCount();
         }
         else {
            // Throws if the kit has not connected yet, because myRalraVel is still null at
            // that point.
            result = myRalraVel.GetZEAliasRecord(this, symbol.Decoded);
            result.Key = key;
            myRecords[key] = result;
         }
         return result;
      }


      /// <summary>
      /// Removal uses the key stored on the record, and an unknown key is only logged, so a second
      /// dispose callback does no harm.
      /// </summary>
      internal void OnRecordDisposed(ZEAliasRecord rec) {
         if (myRecords.ContainsKey(rec.Key)) {
            myRecords.Remove(rec.Key);
         }
         else {
            logger.info("Removing nonexisting record " + rec.ToString());
         }
      }

      /// <summary>
      /// Removes keys from myTimeSeries or myHistTimeSeries.
      /// </summary>
      internal void OnTimeSeriesDisposed(ZEAliasTimeSeries ts) {
         // The live and forward-curve cache is checked before the history cache, and the entry is
         // removed from whichever holds the key.
         if (myTimeSeries.ContainsKey(ts.Key)) {
            myTimeSeries.Remove(ts.Key);
         }
         else if (myHistTimeSeries.ContainsKey(ts.Key)) {
            myHistTimeSeries.Remove(ts.Key);
         }
         else {
            logger.info("Removing nonexisting time series " + ts.ToString());
         }
      }

      /// <summary>
      /// Always reports false, and assigned values are ignored.
      /// </summary>
      public bool ThrottleRecordUpdates {
         get { return false; }
         set { }
      }

      public RecordField[] GetFields() {
         // Throws while no manager exists, because the field is read without a null check.
         return myRalraVel.RecordFields;
      }

      public event Action FieldsChanged;
      /// <summary>
      /// Public, so field-list changes can be announced from outside as well as by the Workspace
      /// setter.
      /// </summary>
      public void OnFieldListChanged() {
         if (FieldsChanged != null) {
            FieldsChanged();
         }
      }

      public LiveFormatDef GetFormatDefFor(SymbolName s) {
         // The same fixed format definition is returned for every symbol.
         return new SimpleLiveFormatDef(new FormatDefinition(PriceFormatType.Standard, 6, 1, 1, 0), StatusCode.Ok);
      }

      public ErgonomicName GetErgonomicNameFor(SymbolName s, bool isSnapshot) {
         // This goes through GetRecordFor, so each call creates or references a cached record and
         // raises its count. The result is null when that record does not implement ErgonomicName.
         ErgonomicName result = GetRecordFor(s, isSnapshot) as ErgonomicName;
         return result;
      }
      public ErgonomicName GetErgonomicNameFor(SymbolName s) {
         return GetErgonomicNameFor(s, false);
      }

      public TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s) {
         return GetTimeZoneOffsetFor(s, false);
      }

      public LiveFormatDef GetFormatDefFor(SymbolName s, bool isSnapshot) {
         return new SimpleLiveFormatDef(new FormatDefinition(PriceFormatType.Standard, 6, 1, 1, 0), StatusCode.Ok);
      }

      public TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s, bool isSnapshot) {
         // Every symbol gets a zero offset, whatever the snapshot flag.
         return new SimpleTimeZoneOffset(0);
      }

      public bool IsQuotesOnlySymbol(SymbolName s) {
         return false;
      }

      public void RequestAliasesFor(IEnumerable<string> symbols, bool forRoots, Action<Dictionary<string, string>> callback) {
         // No aliases are resolved. The callback always receives an empty dictionary and is posted
         // through MessageQueuePoster rather than called directly.
         MessageQueuePoster.Post(callback, new Dictionary<string, string>());
      }

      public TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties) {
         if (!symbol.Decoded.StartsWith("ZE@")) {
            symbol = new SymbolName("ZE@" + symbol.Decoded);
         }
         // Weekly and monthly requests are rebuilt from the default Weekly or Monthly aggregation,
         // keeping only EndTime, so different settings of these kinds share one cache key. Other
         // aggregation types pass through unchanged.
         switch (timeSeriesProperties.Aggregation.AggregationType) {
            case AggregationType.Weekly:
               timeSeriesProperties = new SimpleTimeSeriesProperties(Weekly, timeSeriesProperties.EndTime);
               break;
            case AggregationType.Monthly:
               timeSeriesProperties = new SimpleTimeSeriesProperties(Monthly, timeSeriesProperties.EndTime);
               break;
         }
         ZEAliasTimeSeries result = null;
         // For example, "ABC" with a weekly aggregation gives "ZE@ABC:" followed by that
         // aggregation's text.
         var key = symbol.Decoded + ":" + timeSeriesProperties.Aggregation.ToString();
         if (myTimeSeries.ContainsKey(key)) {
            result = myTimeSeries[key];
            result.IncrementRefCount();
         }
         else {
            // The live request passes DateTime.MinValue for both ends and -1 bars, unlike the
            // history call, which passes the caller's range and count.
            result = myRalraVel.GetZEAliasTimeSeriesFor(this, symbol.Decoded, timeSeriesProperties.Aggregation, true, true, false, true, 0, true, null, DateTime.MinValue, DateTime.MinValue, -1);
            result.Key = key;
            myTimeSeries[key] = result;
         }
         return result;
      }

      public ServerDataRange GetDataRangeFor(SymbolName symbol, Aggregation ag) {
         // No data range is reported for any symbol.
         return null;
      }

      public string GetMultiTimeRefList() {
         return "";
      }

      public string GetAdditionalFieldsForSymbol(string symbol, string exchange) {
         return "";
      }

      public string GetTickFieldsForSymbol(string symbol, string exchange) {
         return "";
      }

      public TimeSeries GetForwardCurveFor(SymbolName symbol, DateTime forDate, TimeSeriesProperties timeSeriesProperties) {
         if (!symbol.Decoded.StartsWith("ZE@")) {
            symbol = new SymbolName("ZE@" + symbol.Decoded);
         }
         switch (timeSeriesProperties.Aggregation.AggregationType) {
            case AggregationType.Weekly:
               timeSeriesProperties = new SimpleTimeSeriesProperties(Weekly, timeSeriesProperties.EndTime);
               break;
            case AggregationType.Monthly:
               timeSeriesProperties = new SimpleTimeSeriesProperties(Monthly, timeSeriesProperties.EndTime);
               break;
         }
         ZEAliasTimeSeries result = null;
         // The date comes from ToInvariantShortDateString, so requests for two times on the same
         // day share one curve.
         var key = symbol.Decoded + ":" + timeSeriesProperties.Aggregation.ToString() + ":" + forDate.ToInvariantShortDateString();
         if (myTimeSeries.ContainsKey(key)) {
            result = myTimeSeries[key];
            result.IncrementRefCount();
         }
         else {
            // Uses the RalraVel property, which creates a manager if none exists, whereas the
            // other getters use the field directly.
            result = new ZEForwardCurveTimeSeries(
               this,
               symbol.Decoded,
               RalraVel.GetZEAliasDataFor(symbol.Decoded),
               timeSeriesProperties,
               new AbsoluteAtDate(forDate)
            ).Init();
            result.Key = key;
            myTimeSeries[key] = result;
         }
         return result;
      }

      public HistoryTimeSeries GetHistoryTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties, DateTime startTime, DateTime endTime, int nBars) {
         if (!symbol.Decoded.StartsWith("ZE@")) {
            symbol = new SymbolName("ZE@" + symbol.Decoded);
         }
         switch (timeSeriesProperties.Aggregation.AggregationType) {
            case AggregationType.Weekly:
               timeSeriesProperties = new SimpleTimeSeriesProperties(Weekly, timeSeriesProperties.EndTime);
               break;
            case AggregationType.Monthly:
               timeSeriesProperties = new SimpleTimeSeriesProperties(Monthly, timeSeriesProperties.EndTime);
               break;
         }
         ZEAliasTimeSeries result = null;
         // Every range input is part of the key, so the same symbol and range with a different bar
         // count gets a separate series.
         var key = symbol.Decoded + ":" + timeSeriesProperties.Aggregation.ToString() + ":" +
            startTime.Ticks.ToString() + ":" +
            endTime.Ticks.ToString() + ":" + nBars.ToString();
         if (myHistTimeSeries.ContainsKey(key)) {
            result = myHistTimeSeries[key];
            result.IncrementRefCount();
         }
         else {
            result = myRalraVel.GetZEAliasTimeSeriesFor(this, symbol.Decoded, timeSeriesProperties.Aggregation, true, true, false, true, 0, true, null, startTime, endTime, nBars);
            result.Key = key;
            myHistTimeSeries[key] = result;
         }
         return result;
      }

      public bool ThrottleTimeSeriesUpdates {
         get { return false; }
         set { }
      }

      public int TimeSeriesUpdatesPerSecond {
         // Always reports 10, and assigned values are ignored.
         get { return 10; }
         set { }
      }

      public bool GaplessIntraday {
         get { return false; }
         set { }
      }
      public bool UseCloseOnlyForDailyBars {
         get { return false; }
         set { }
      }

      public bool FixSettleRange {
         get { return false; }
         set { }
      }

      /// <summary>
      /// Read-only here; credentials change only through the KitParameters setter.
      /// </summary>
      public string Username {
         get {
            return myUsername;
         }
      }

      public string Password {
         get {
            return myPassword;
         }
      }

      // Like the other data-source kits' facets, these queries are not served by the ZE kit.
      public KitParametersEditor GetEditor(KitParameters kitParameters) => throw new NotImplementedException();
      public KitParametersTester GetParametersTester() => throw new NotImplementedException();
      public CurrencyCode GetCurrency(SymbolName s) => throw new NotImplementedException();
      public Record GetHistoricRecordFor(SymbolName symbol, DateTime forWhen, Aggregation ag, bool exactTime) => throw new NotImplementedException();
      public Record GetHistoricBidAskRecordFor(SymbolName symbol, Aggregation ag, DateTime forWhen, int index, bool fillForward) => throw new NotImplementedException();
      public TimeSeriesField GetDefaultFieldFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties) => throw new NotImplementedException();
      public TimeSeriesField[] GetFieldsFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties) => throw new NotImplementedException();
      public SessionTimes GetSessionTimes(SymbolName symbol, int nSession) => throw new NotImplementedException();
      public EConnectionStatus ConnectionStatus {
         get {
            return myConnectionStatus;
         }
      }

      public string ConnectionStatusString {
         get {
            return myConnectionStatusString;
         }
      }

      public string ConnectionStatusDescription {
         get {
            return myConnectionStatusDescription;
         }
      }

      public event ConnectionStatusChangedEvent ConnectionStatusChanged;


      /// <summary>
      /// Written before each exported alias. Import matches it ignoring case and uses it to split
      /// the file into blocks.
      /// </summary>
      static string M_DELIMITER = "<<<*** ZE DATA ***>>>";

      public void ExportToFile(string filePath) {
         TextWriter tw = new StreamWriter(filePath);
         // The alias list is copied before the loop, so the export iterates over a snapshot rather
         // than the manager's own list.
         foreach (var alias in new List<PrileZa>(myRalraVel.PrileZaList)) {
            tw.WriteLine(M_DELIMITER);
            Dictionary<string, string> p = new Dictionary<string, string>();
            // Each alias is saved with the "ze." prefix, which import passes back to
            // ZEAliasSaverLoader.Load.
            ZEAliasSaverLoader.Save(alias, p, "ze.");
            string serialized = p.Serialize();
            tw.WriteLine(serialized);
         }
         tw.Close();
         tw.Dispose();
      }
      /// <summary>
      /// Lines before the first delimiter are skipped, and each later delimiter closes the block
      /// before it. For example, "x, D, a, D, b", where D is the delimiter, gives the blocks
      /// "a\r\n" and "b\r\n". Each block is loaded as an alias, renamed to a unique symbol and
      /// bound to this kit.
      /// </summary>
      public int ImportAliasesFromFile(string filePath, bool clearExisting) {
         TextReader tr = new StreamReader(filePath);
         StringBuilder sb = new StringBuilder();
         string line;
         var aliasStrings = new List<string>();
         var isStarted = false;
         while ((line = tr.ReadLine()) != null) {
            if (string.Compare(line, M_DELIMITER, true) == 0) {
               if (isStarted) {
                  aliasStrings.Add(sb.ToString());
                  sb.Clear();
               }
               isStarted = true;
            }
            else {
               if (isStarted) {
                  // Lines are joined with "\r\n", whatever line ending the file used.
                  sb.Append(line).Append("\r\n");
               }
            }
         }
         // The last block has no closing delimiter, so it is added here, but only when it has
         // content.
         if (sb.Length > 0) {
            aliasStrings.Add(sb.ToString());
         }
         var list = new List<PrileZa>();
         foreach (var s in aliasStrings) {
            using (Stream ms = s.ToStream()) {
               PrileZa alias = ZEAliasSaverLoader.Load(new Dictionary<string, string>().Load(ms, false), "ze.");
               // Names are made unique against the aliases already imported from this file and,
               // when they are added to the existing list, against that list too.
               var name = ZEUtil.GenerateZESymbolName(clearExisting ? list : myRalraVel.PrileZaList.Concat(list).ToList(), alias.SymbolName);
               alias.SymbolName = name;
               alias.Kit = this;
               list.Add(alias);
            }
         }

         tr.Close();
         tr.Dispose();

         if (clearExisting) {
            // The old list object is cleared and then replaced by the imported aliases.
            myRalraVel.PrileZaList.Clear();
            myRalraVel.PrileZaList = list;
         }
         else {
            // Hidden invisible aliases are left out, as the setter re-adds them itself.
            myRalraVel.PrileZaList = myRalraVel.PrileZaList.Where(a => !(RalraVel.HideInvisibleAliases && a is GarnoTo)).Concat(list).ToList();
         }

         // Returns only the number of aliases read from the file, not the size of the resulting
         // list.
         return list.Count;
      }
   }
}
