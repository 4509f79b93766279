/*
 * Builds a market-data kit either from login credentials handed over with a login handler or
 * around an already open session, and catalogues the time-series fields offered by Flex exchanges
 * and CQ datasets. Each constructor copies its connection options into fields, picks the init,
 * login and session parameter dictionaries, loads the init values into the session's initial
 * properties and only then initialises the unit manager from those properties. InitializeFlex and
 * InitializeCQ walk every exchange or dataset field, resolve special and mapped fields to concrete
 * fields, add field infos through AppendFieldInfo, hand the resolved fields to the time-series
 * iterator and finally rebuild the combined field lists. GetFlexTimeSeriesFields walks the same
 * Flex tree lazily and yields infos instead of storing them. UseNewProtocol is static, so any
 * instance that sets it changes it for all.
 */
namespace EvbeRix
{
    using RenviRio;
    using CommonUtility;
    using DalleZo.Avalanche;
    using DalleZo.Avalanche.KitSupport;
    using DalleZo.Avalanche.RecordSuite;
    using DalleZo.Avalanche.TimeSeriesSuite;
    using DalleZo.Utility;
    using DORLABEX.Base.TimeSeries;

    using com.dallezo.jmaf.tuple;
    using com.dallezo.jmaf.serverstatus;
    using com.dallezo.jmaf.charts;

    using TimeSeriesField = com.dallezo.jmaf.charts.TimeSeriesField;
    using SpecialTimeSeriesField = com.dallezo.jmaf.charts.SpecialTimeSeriesField;
    using Aggregation = com.dallezo.jmaf.charts.Aggregation;

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Permissions;

    using Microsoft.Win32;
    using System.ComponentModel;


    public partial class ELJKit : Kit, IDisposable, RecordFacet, SymbolInfoFacet, TimeSeriesFacet, IConnectionStatus, IOptionChainFacet, TimeAndSalesFacet, IFuturesChainFacet,
        DalleZo.Avalanche.Forex.ForexAndUnitConversionFacet, DalleZo.Avalanche.MarketDepth.MarketDepthFacet, AdditionalTimeAndSalesProvider, ISymbolsListFacet, InterestRatesFacet
    {

        /// <summary>
        /// Replaced by InitializeFlex with the configured suffix list, then widened with the
        /// suffixes of every exchange whose isDefaultFieldRegex returns true.
        /// </summary>
        private HashSet<string> myCheckExchangeSuffixes = new HashSet<string>();
        private List<ELJTSFieldInfo> myTSFieldInfos = new List<ELJTSFieldInfo>();
        /// <summary>
        /// Assigned a fresh list by each InitializeFlex call; stays empty if the Flex dictionary
        /// has no exchanges.
        /// </summary>
        private List<ELJTSFieldInfo> myFlexTSFieldInfos = new List<ELJTSFieldInfo>();
        /// <summary>
        /// Assigned a fresh list by each InitializeCQ call; stays empty if the CQ service reports
        /// no datasets.
        /// </summary>
        private List<ELJTSFieldInfo> myCQTSFieldInfos = new List<ELJTSFieldInfo>();
        private List<ELJTSFieldInfo> myAllTSFieldInfos = new List<ELJTSFieldInfo>();
        private List<ELJTSFieldInfo> myUnadjustedTSFieldInfos = new List<ELJTSFieldInfo>();
        private List<ELJTSFieldInfo> myBidAskFieldInfos = new List<ELJTSFieldInfo>();
        private List<ELJTSFieldInfo> myBidAskTimeFieldInfos = new List<ELJTSFieldInfo>();
        private List<ELJTSFieldInfo> myLastTimeFieldInfos = new List<ELJTSFieldInfo>();
        private List<ELJTSFieldInfo> myBidAskFieldInfosIntradayOnly = new List<ELJTSFieldInfo>();
        private Dictionary<string, ELJTSFieldInfo> myAllTSFieldsByName = new Dictionary<string, ELJTSFieldInfo>();
        /// <summary>
        /// Readonly, so only constructors can change it: it stays true for the credential overload
        /// taking an int connection type and for the handler-only overload, and is set false by the
        /// overload taking CQ settings and by the session-wrapping overload.
        /// </summary>
        private readonly bool myAutoHeartbeating = true;

        private Dictionary<string, Record> myHistoricRecords = new Dictionary<string, Record>();
        private Dictionary<string, Record> myRecords = new Dictionary<string, Record>();
        private Dictionary<string, Record> mySnapshots = new Dictionary<string, Record>();
        private Dictionary<string, ELJTimeSeries> myTimeSeries = new Dictionary<string, ELJTimeSeries>();
        private Dictionary<string, ELJTimeAndSalesSeries> myTimeAndSalesSeries = new Dictionary<string, ELJTimeAndSalesSeries>();
        private Dictionary<string, ELJHistoricTimeSeries> myHistoryTimeSeries = new Dictionary<string, ELJHistoricTimeSeries>();
        private Dictionary<string, ELJNativeOptionChain> myOptionChains = new Dictionary<string, ELJNativeOptionChain>();

        /// <summary>
        /// Shown until a connection changes it; the session-wrapping constructor sets the status
        /// enum but leaves this text as is.
        /// </summary>
        private string myConnectionStatusDescription = "Not Connected";

        private Dictionary<string, IFuturesChain> myFuturesChains = new Dictionary<string, IFuturesChain>();

        private Dictionary<string, string> myExchangeToCurrencyMap = new Dictionary<string, string>();
        private List<string> myInterestRateCurrencyIDs = new List<string>();
        private Dictionary<string, InterestRate> myCurrencyToInterestRateMap = new Dictionary<string, InterestRate>();

        /// <summary>
        /// Derives the CQ dataset from the text after the last dash of the symbol and lists its
        /// time-series fields; every failure path returns an empty list after a warning, never
        /// null.
        /// </summary>
        private List<ITimeSeriesFieldInfo> GetTimeSeriesFieldsForCQSymbol(string symbol, bool forTick = false)
        {
            var fieldsInfo = new List<ITimeSeriesFieldInfo>();
            // Rejects symbols with no dash, a dash at index 0, or a dash as the last character:
            // "ABC-" and "-XYZ" both give an empty list, while "ABC-xyz" gives dashIndex 3 and
            // suffix "XYZ".
            int dashIndex = symbol.LastIndexOf('-');
            if (dashIndex <= 0 || dashIndex == symbol.Length - 1)
            {
                logger.warn("Suffix is not present within symbol name " + symbol);
                return fieldsInfo;
            }

            // Upper-cased with the invariant culture, so "abc-cq" and "ABC-CQ" look up the same
            // dataset.
            string suffix = symbol.Substring(dashIndex + 1).ToUpperInvariant();
            var cqDataSet = com.dallezo.jmafkit.marketcenter.liberator.LiberatorService.Instance.GetDataSetBy(suffix);
            if (cqDataSet == null)
            {
                logger.warn("Invalid symbol suffix which resulted in non-existing CQ dataset");
                return fieldsInfo;
            }

            // Drops fields named in ourCQMetaTSFields, converts the rest, removes those with no
            // converted counterpart, and collapses duplicates that arise when several dataset
            // fields convert to the same field; forTick is passed straight to the dataset.
            var tsFields = cqDataSet.GetTimeSeriesFields(forTick)
                .Where(x => !ourCQMetaTSFields.Contains(x.Name))
                .Select(x => ELJTimeSeriesIterator.TSFieldFromELJField(x))
                .Where(y => y != null)
                .Distinct()
                .ToList();

            foreach (var field in tsFields)
            {
                // Only double and Price count as numeric, and that result fills both numeric flags
                // of the info.
                bool isNumeric = field.FieldType == typeof(double) || field.FieldType == typeof(Price);
                // The display name fills all three name slots, and the aggregation string "TIDWM"
                // offers tick, intraday, daily, weekly and monthly for every CQ field regardless
                // of the dataset.
                fieldsInfo.Add(new ELJTSFieldInfo(field.DisplayName, field.DisplayName, field.DisplayName, field.FieldType, null, field.Name, suffix, null, isNumeric, isNumeric, "TIDWM", "", false, "", ""));
            }
            return fieldsInfo;
        }

        public string KitPrefix
        {
            get { return "EJ"; }
        }

        /// <summary>
        /// Casting ConnectionType to int, with a null session string, selects the int-typed
        /// overload below rather than the enum-typed one.
        /// </summary>
        public ELJKit(ELJKitParameters par,
                      ZephyrLoginHandler zephyrLoginHandler,
                      bool skipRetrying = false)
            : this(par.ServerAddress, par.Username, par.Password, par.SSOToken, zephyrLoginHandler, (int)par.ConnectionType, null, par.UseNewProtocol, skipRetrying) { }


        /// <summary>
        /// The login handler must be non-null because its properties are read unguarded.
        /// </summary>
        public ELJKit(string serverAddress, string username, string password, string ssoToken,
                      ZephyrLoginHandler zephyrLoginHandler, int connType = 0,
                      string sessionString = null, bool useNewProtocol = false, bool skipRetrying = false)
        {
            myZephyrLoginHandler = zephyrLoginHandler;

            mySkipRetryingConnection = skipRetrying;
            mySessionEventsListener = new SessionEventsListener(this);
            myUsername = username;
            myPassword = password;
            mySSOToken = ssoToken;
            myAddress = serverAddress;
            myConnType = (EServerConnectionType)connType;
            UseNewProtocol = useNewProtocol;
            myIsConnectFlex = zephyrLoginHandler.IsConnectFlex;

            // Uses the handler's init dictionary when it already exists or when CheckInitParams
            // returns zero or more; otherwise falls back to an empty dictionary.
            if ((zephyrLoginHandler.InitParameters != null) || (zephyrLoginHandler.CheckInitParams() >= 0))
            {
                InitParams = zephyrLoginHandler.InitParameters;
            }
            else
            {
                InitParams = new Dictionary<string, string>();
            }

            LoginParameters = zephyrLoginHandler.LoginParameters;
            SessionParameters = zephyrLoginHandler.SessionParameters;
            // The initial properties must be built from InitParams before the unit manager is
            // initialised from them in the next steps.
            SessionProperties.InitialProperties = new JavaProperties(InitParams);
            GetUnitConversion();
            myUnitManager.InitializeLRTUnits(SessionProperties.InitialProperties);

            // A new parameter object is built from the raw arguments, so the one passed to the
            // parameter-object overload is not itself kept.
            KitParameters = new ELJKitParameters(serverAddress, username, password, ssoToken, (EServerConnectionType)connType, sessionString, useNewProtocol);
        }

        /// <summary>
        /// Leaves every field at its declared initial value; the handler argument is not stored.
        /// </summary>
        public ELJKit(ZephyrLoginHandler zephyrLoginHandler)
        {
        }


        /// <summary>
        /// Differs from the int overload by taking the enum directly, switching auto heartbeating
        /// off, accepting optional CQ URL, user and token, and setting no KitParameters or session
        /// string.
        /// </summary>
        public ELJKit(string serverAddress, string username, string password, string ssoToken,
                      ZephyrLoginHandler zephyrLoginHandler, EServerConnectionType connType = default(EServerConnectionType),
                      bool useNewProtocol = false, bool skipRetrying = false, string cqURL = null, string cqUsername = null, string cqToken = null)
        {
            myAutoHeartbeating = false;
            mySkipRetryingConnection = skipRetrying;
            mySessionEventsListener = new SessionEventsListener(this);
            myUsername = username;
            myPassword = password;
            mySSOToken = ssoToken;
            myAddress = serverAddress;
            myConnType = connType;
            UseNewProtocol = useNewProtocol;
            myIsConnectFlex = zephyrLoginHandler.IsConnectFlex;
            myCQURL = cqURL;
            myCQUsername = cqUsername;
            myCQToken = cqToken;
            myZephyrLoginHandler = zephyrLoginHandler;

            if ((zephyrLoginHandler.InitParameters != null) || (zephyrLoginHandler.CheckInitParams() >= 0))
            {
                InitParams = zephyrLoginHandler.InitParameters;
                // The CQ entries are written only when all three values are non-empty and only on
                // the branch that uses the handler's dictionary; since InitParams refers to that
                // same dictionary object, the handler's dictionary gains these keys too.
                if (!string.IsNullOrEmpty(myCQURL) && !string.IsNullOrEmpty(myCQUsername) && !string.IsNullOrEmpty(myCQToken))
                {
                    InitParams["CQURL"] = myCQURL;
                    InitParams["CQUsername"] = myCQUsername;
                    InitParams["CQToken"] = myCQToken;
                }
            }
            else
            {
                InitParams = new Dictionary<string, string>();
            }

            LoginParameters = zephyrLoginHandler.LoginParameters;
            SessionParameters = zephyrLoginHandler.SessionParameters;
            // Built after the CQ keys are added, so the initial properties carry them.
            SessionProperties.InitialProperties = new JavaProperties(InitParams);
            GetUnitConversion();
            myUnitManager.InitializeLRTUnits(SessionProperties.InitialProperties);
        }

        /// <summary>
        /// Wraps a session created elsewhere: retrying is switched off, auto heartbeating is off,
        /// and the three parameter dictionaries are kept exactly as passed.
        /// </summary>
        public ELJKit(com.dallezo.jmafkit.marketcenter.McSession session, Dictionary<string, string> initParams,
            Dictionary<string, string> loginParams, Dictionary<string, string> sessionParams)
        {
            myAutoHeartbeating = false;
            mySkipRetryingConnection = true;
            mySessionEventsListener = new SessionEventsListener(this);
            mySession = session;
            InitParams = initParams;
            LoginParameters = loginParams;
            SessionParameters = sessionParams;

            if (mySessionEventsListener == null)
            {
                mySessionEventsListener = new SessionEventsListener(this);
            }


            // Registers the listener both with the session's server status and with the active
            // field definitions so events from either reach this kit.
            mySession.AddServerStatusListener(mySessionEventsListener);
            StandardActiveFields.AddActiveFieldDefinitionListener(mySessionEventsListener);

            // The starting status follows the session at construction time: Connected if it is
            // already connected, otherwise Connecting.
            if (mySession.Connected)
            {
                myConnectionStatus = EConnectionStatus.Connected;
            }
            else
            {
                myConnectionStatus = EConnectionStatus.Connecting;
            }

            SessionProperties.InitialProperties = new JavaProperties(initParams);
            GetUnitConversion();
            myUnitManager.InitializeLRTUnits(SessionProperties.InitialProperties);
        }

        public string SessionString
        {
            get { return mySessionString; }
        }

        /// <summary>
        /// Static, so setting it from any constructor switches the protocol for every kit; the
        /// setter updates both series classes but the getter reads only McTimeSeries.
        /// </summary>
        public static bool UseNewProtocol
        {
            set
            {
                com.dallezo.jmafkit.marketcenter.McTimeSeries.UseNewProtocol = value;
                com.dallezo.jmafkit.marketcenter.McIntervalTimeSeries.UseNewProtocol = value;
            }

            get
            {
                return com.dallezo.jmafkit.marketcenter.McTimeSeries.UseNewProtocol;
            }
        }

        /// <summary>
        /// The token is kept even with no session, and is forwarded to the session only if one
        /// exists.
        /// </summary>
        public void ChangeCQToken(string token)
        {
            myCQToken = token;
            if (mySession != null)
            {
                mySession.ChangeCQToken(token);
            }
        }

        public bool IsConnectFlex
        {
            get { return myIsConnectFlex; }
        }

        public string NotExpiringRoots { get; private set; }

        /// <summary>
        /// Maps a field's CLR type to a short type code, for example Price, double, TVolatility,
        /// TGreek and TCurrency all give "F", DateTime and DateOrDateTime give "T", DateTime? gives
        /// "DT", and any unlisted type gives "?".
        /// </summary>
        private static string GetRtdFieldType(Type type)
        {
            if (type == typeof(Price)) return "F";
            if (type == typeof(double)) return "F";
            if (type == typeof(int)) return "I32";
            if (type == typeof(long)) return "I64";
            if (type == typeof(Date)) return "D";
            if (type == typeof(DateTime)) return "T";
            if (type == typeof(DateTime?)) return "DT";
            if (type == typeof(DateOrDateTime)) return "T";
            if (type == typeof(bool)) return "B";
            if (type == typeof(string)) return "S";
            if (type == typeof(InstrumentType)) return "S";
            if (type == typeof(SymbolName)) return "S";
            if (type == typeof(char)) return "S";
            if (type == typeof(TVolatility)) return "F";
            if (type == typeof(TGreek)) return "F";
            if (type == typeof(TCurrency)) return "F";
            return "?";
        }

        /// <summary>
        /// Without a session, falls back to the last user name McSession recorded.
        /// </summary>
        public string GetUsername()
        {
            if (mySession != null)
            {
                return mySession.Username;
            }
            else
            {
                return com.dallezo.jmafkit.marketcenter.McSession.LastUsedUsername;
            }
        }

        /// <summary>
        /// Returns an empty string, not null, when there is no session.
        /// </summary>
        public string GetLocalIP()
        {
            if (mySession != null)
            {
                return mySession.LocalAddress;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Adds one field info per converted field, merging into an equal existing entry instead of
        /// adding a duplicate.
        /// </summary>
        private void AppendFieldInfo(List<ELJTSFieldInfo> fieldInfos, TimeSeriesField etsfield, TimeSeriesField etsparent, string excsuffixes, string aggs, string exchgName, bool isDefault = false)
        {
            //Providing 'moreIdentitySuffixes' RegEx for Non-Expiring Suffixes in case of Argus
            if (exchgName == "ARGUS")
            {
                // For these three exchange names the caller's suffix list is replaced by a fixed
                // pattern constant.
                excsuffixes = ARGUSFCREGEX;
            }

            if (exchgName == "PLATTS")
            {
                excsuffixes = PFRREGEX;
            }

            if (exchgName == "PLATTS_PFRM")
            {
                excsuffixes = PRMREGEX;
            }

            // Either conversion may yield null; a null field skips the mapped branch and a null
            // parent falls back to the raw parent's name.
            var tsfield = ELJTimeSeriesIterator.TSFieldFromELJField(etsfield);
            var tsparent = ELJTimeSeriesIterator.TSFieldFromELJField(etsparent);

            ELJTSFieldInfo tsfieldinfo;
            if (tsfield != null && ourTSToRMapping.ContainsKey(tsfield))
            {
                // Parent name is resolved in order: raw parent name if it has no converted form,
                // its mapped record field name if the converted parent is mapped, else the
                // converted parent's own name.
                string plparent = tsparent == null ? etsparent.Name : (ourTSToRMapping.ContainsKey(tsparent) ? ourTSToRMapping[tsparent].Name : tsparent.Name);
                tsfieldinfo = new ELJTSFieldInfo(ourTSToRMapping[tsfield], plparent, excsuffixes, aggs, exchgName, null, isDefault);
            }
            else
            {
                tsfieldinfo = new ELJTSFieldInfo(etsfield, etsparent.Name, excsuffixes, aggs, exchgName, null, isDefault);
            }

            // IndexOf uses the info's equality, so when the same field arrives from two exchanges
            // the second call merges its targets into the first entry and the list length stays
            // the same.
            var index = fieldInfos.IndexOf(tsfieldinfo);
            if (index < 0)
            {
                fieldInfos.Add(tsfieldinfo);
            }
            else
            {
                fieldInfos[index].MergeTargets(tsfieldinfo.Targets);
            }
        }

        /// <summary>
        /// Record-field overload: always appends, with no equality check and no exchange-specific
        /// suffix override.
        /// </summary>
        private void AppendFieldInfo(List<ELJTSFieldInfo> fieldInfos, RecordField rfield, string parentName, string excSuffixes, string aggs, string exchgName)
        {
            fieldInfos.Add(new ELJTSFieldInfo(rfield, parentName, excSuffixes, aggs, exchgName));
        }

        public void InitializeFlex()
        {
            // Without the init parameter the list "ARG;PFR;CRIT;WASD;PFT" is used; empty entries
            // from doubled or trailing semicolons are dropped.
            string connectCheckExchSuffixes = InitParams.SafeGetString("fsxl.checkexchangeforsuffixes", "ARG;PFR;CRIT;WASD;PFT");
            myCheckExchangeSuffixes = new HashSet<string>(connectCheckExchSuffixes.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            var fieldInfos = new List<ELJTSFieldInfo>();
            var processed = new HashSet<TimeSeriesField>();

            // With no exchanges only an empty list is stored and the iterator's Flex fields are
            // left as they were.
            if ((com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager.Instance.Exchanges != null) && (com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager.Instance.Exchanges.Count > 0))
            {
                foreach (com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexExchange exchange in com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager.Instance.Exchanges)
                {
                    if (exchange.isDefaultFieldRegex())
                    {
                        myCheckExchangeSuffixes.UnionWith(exchange.Suffixes);
                    }

                    // Builds the aggregation code from availability, for example an exchange open
                    // to intraday and daily only gives "ID".
                    string aggs = "";
                    if (exchange.IsAvailableFor(Aggregation.INTRADAY)) aggs += 'I';
                    if (exchange.IsAvailableFor(Aggregation.DAILY)) aggs += 'D';
                    if (exchange.IsAvailableFor(Aggregation.WEEKLY)) aggs += 'W';
                    if (exchange.IsAvailableFor(Aggregation.MONTHLY)) aggs += 'M';
                    if (exchange.IsAvailableFor(Aggregation.TICK)) aggs += 'T';

                    TimeSeriesField[] exchangeFields = exchange.GetTimeSeriesFields(true);

                    string excsuffixes = string.Join(",", exchange.Suffixes);

                    //Agg for ARGUS and PLATTS_PFRM are decided based on its corresponding Suffixes, if not we skip from FI
                    var skipAppendingFieldInfo = (string.IsNullOrWhiteSpace(excsuffixes) && exchange.Name != "ARGUS" && exchange.Name != "PLATTS_PFRM");

                    foreach (var fld in exchangeFields)
                    {
                        if (fld.MappedToField != null)
                        {
                            // A special field mapped to CLOSE contributes each child, resolved to
                            // its mapped field when it has one and acting as its own parent,
                            // followed by one extra entry for the LAST record field.
                            if ((fld.MappedToField.Name.ToUpper() == "CLOSE") && fld.IsSpecialField)
                            {
                                foreach (TimeSeriesField child in ((SpecialTimeSeriesField)fld).Children)
                                {
                                    TimeSeriesField f = child.MappedToField ?? child;
                                    if (!skipAppendingFieldInfo) AppendFieldInfo(fieldInfos, f, f, excsuffixes, aggs, exchange.Name, f == exchange.GetDefaultChildField());
                                    processed.Add(f);
                                }
                                if (!skipAppendingFieldInfo) AppendFieldInfo(fieldInfos, StandardRecordFields.LAST, StandardRecordFields.LAST.Name, excsuffixes, aggs, exchange.Name);
                            }
                            else if (fld.IsSpecialField && ((SpecialTimeSeriesField)fld).DefaultChildField.MappedToField != null)
                            {
                                TimeSeriesField child = ((SpecialTimeSeriesField)fld).DefaultChildField.MappedToField;
                                if (!skipAppendingFieldInfo) AppendFieldInfo(fieldInfos, child, child, excsuffixes, aggs, exchange.Name, child == exchange.GetDefaultChildField());
                                processed.Add(child);
                            }
                            else
                            {
                                // A plain mapped field contributes the field it maps to, not
                                // itself.
                                TimeSeriesField child = fld.MappedToField;
                                if (!skipAppendingFieldInfo) AppendFieldInfo(fieldInfos, child, child, excsuffixes, aggs, exchange.Name, child == exchange.GetDefaultChildField());
                                processed.Add(child);
                            }
                        }
                        else if (fld.IsSpecialField)
                        {
                            // An unmapped special field contributes its mapped default child if
                            // there is one; otherwise the special field itself is marked processed
                            // and each child is added with the special field as parent.
                            if (((SpecialTimeSeriesField)fld).DefaultChildField.MappedToField != null)
                            {
                                TimeSeriesField child = ((SpecialTimeSeriesField)fld).DefaultChildField.MappedToField;
                                if (!skipAppendingFieldInfo) AppendFieldInfo(fieldInfos, child, child, excsuffixes, aggs, exchange.Name, child == exchange.GetDefaultChildField());
                                processed.Add(child);
                            }
                            else
                            {
                                processed.Add(fld);
                                foreach (TimeSeriesField child in ((SpecialTimeSeriesField)fld).Children)
                                {
                                    if (!skipAppendingFieldInfo) AppendFieldInfo(fieldInfos, child, fld, excsuffixes, aggs, exchange.Name, child == exchange.GetDefaultChildField());
                                    processed.Add(child);
                                }
                            }
                        }
                        else
                        {
                            // A plain unmapped field stands for itself; in every branch the
                            // default flag is set only when the field equals the exchange's
                            // default child field.
                            if (!skipAppendingFieldInfo) AppendFieldInfo(fieldInfos, fld, fld, excsuffixes, aggs, exchange.Name, fld == exchange.GetDefaultChildField());
                            processed.Add(fld);
                        }
                    }
                }

                // The iterator receives every resolved field, including those from exchanges that
                // produced no infos.
                myFlexTSFieldInfos = fieldInfos;
                GetUnitConversion();
                ELJTimeSeriesIterator.SetFlexFields(myUnitManager, processed.ToArray());
            }
            else
            {
                myFlexTSFieldInfos = fieldInfos;
            }
            // Runs on both branches so the combined lists always reflect the latest Flex list.
            BuildTimeSeriesFieldInfos();
        }

        /// <summary>
        /// Builds CQ field infos the same way as the unmapped Flex branches, but with the dataset
        /// code as suffix and a fixed "IDWM" aggregation.
        /// </summary>
        public void InitializeCQ()
        {
            var fieldInfos = new List<ELJTSFieldInfo>();
            var processed = new HashSet<TimeSeriesField>();
            if (com.dallezo.jmafkit.marketcenter.liberator.LiberatorService.Instance.GetDatasetNames().Count > 0)
            {
                foreach (string name in com.dallezo.jmafkit.marketcenter.liberator.LiberatorService.Instance.GetDatasetNames())
                {
                    var cqDataSet = com.dallezo.jmafkit.marketcenter.liberator.LiberatorService.Instance.GetCQDataSetByName(name);
                    var cqFields = cqDataSet.GetTimeSeriesFields(true);
                    var suffix = cqDataSet.Code;
                    foreach (var field in cqFields)
                    {
                        if (field.IsSpecialField)
                        {
                            if (((SpecialTimeSeriesField)field).DefaultChildField.MappedToField != null)
                            {
                                TimeSeriesField child = ((SpecialTimeSeriesField)field).DefaultChildField.MappedToField;
                                // Special-field entries are labelled with the dataset Title, while
                                // plain fields below use the dataset Name.
                                AppendFieldInfo(fieldInfos, child, child, suffix, "IDWM", cqDataSet.Title);
                                processed.Add(child);
                            }
                            else
                            {
                                processed.Add(field);
                                foreach (TimeSeriesField child in ((SpecialTimeSeriesField)field).Children)
                                {
                                    AppendFieldInfo(fieldInfos, child, field, suffix, "IDWM", cqDataSet.Title);
                                    processed.Add(child);
                                }
                            }
                        }
                        else
                        {
                            AppendFieldInfo(fieldInfos, field, field, suffix, "IDWM", cqDataSet.Name);
                            processed.Add(field);
                        }
                    }
                }

                // As with Flex, the iterator is updated only when datasets exist; an empty result
                // otherwise just clears the CQ list.
                myCQTSFieldInfos = fieldInfos;
                GetUnitConversion();
                ELJTimeSeriesIterator.SetCQFields(myUnitManager, processed.ToArray());
            }
            else
            {
                myCQTSFieldInfos = fieldInfos;
            }
            // Rebuilt on both branches so the combined lists pick up the new CQ list.
            BuildTimeSeriesFieldInfos();
        }

        /// <summary>
        /// Lazy iterator that repeats InitializeFlex's branching on every enumeration but yields
        /// infos instead of storing them: there is no merging of duplicates, aggregation is always
        /// "IDWM", no fields are recorded as processed, and an empty sequence results when there
        /// are no exchanges.
        /// </summary>
        public IEnumerable<ELJFieldInfo> GetFlexTimeSeriesFields()
        {
            if ((com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager.Instance.Exchanges != null) && (com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager.Instance.Exchanges.Count > 0))
            {
                foreach (com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexExchange exchange in com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager.Instance.Exchanges)
                {
                    TimeSeriesField[] exchangeFields = exchange.GetTimeSeriesFields(true);

                    string excsuffixes = string.Join(",", exchange.Suffixes);

                    //Agg for ARGUS and PLATTS_PFRM are decided based on its corresponding Suffixes, if not we skip from FI
                    var skipAppendingFieldInfo = (string.IsNullOrWhiteSpace(excsuffixes) && exchange.Name != "ARGUS" && exchange.Name != "PLATTS_PFRM");

                    foreach (var fld in exchangeFields)
                    {
                        if (fld.MappedToField != null)
                        {
                            if ((fld.MappedToField.Name.ToUpper() == "CLOSE") && fld.IsSpecialField)
                            {
                                foreach (TimeSeriesField child in ((SpecialTimeSeriesField)fld).Children)
                                {
                                    TimeSeriesField f = child.MappedToField ?? child;
                                    if (!skipAppendingFieldInfo) yield return GetFieldInfo(f, f, excsuffixes, "IDWM", exchange.Name);
                                }
                                // Unlike the other yields, the LAST entry is produced without an
                                // exchange name.
                                if (!skipAppendingFieldInfo) yield return GetFieldInfo(StandardRecordFields.LAST, StandardRecordFields.LAST.Name, excsuffixes, "IDWM");
                            }
                            else if (fld.IsSpecialField && ((SpecialTimeSeriesField)fld).DefaultChildField.MappedToField != null)
                            {
                                TimeSeriesField child = ((SpecialTimeSeriesField)fld).DefaultChildField.MappedToField;
                                if (!skipAppendingFieldInfo) yield return GetFieldInfo(child, child, excsuffixes, "IDWM", exchange.Name);
                            }
                            else
                            {
                                TimeSeriesField child = fld.MappedToField;
                                if (!skipAppendingFieldInfo) yield return GetFieldInfo(child, child, excsuffixes, "IDWM", exchange.Name);
                            }
                        }
                        else if (fld.IsSpecialField)
                        {
                            if (((SpecialTimeSeriesField)fld).DefaultChildField.MappedToField != null)
                            {
                                TimeSeriesField child = ((SpecialTimeSeriesField)fld).DefaultChildField.MappedToField;
                                if (!skipAppendingFieldInfo) yield return GetFieldInfo(child, child, excsuffixes, "IDWM", exchange.Name);
                            }
                            else
                            {
                                foreach (TimeSeriesField child in ((SpecialTimeSeriesField)fld).Children)
                                {
                                    if (!skipAppendingFieldInfo) yield return GetFieldInfo(child, fld, excsuffixes, "IDWM", exchange.Name);
                                }
                            }
                        }
                        else
                        {
                            if (!skipAppendingFieldInfo) yield return GetFieldInfo(fld, fld, excsuffixes, "IDWM", exchange.Name);
                        }
                    }
                }
            }

        }
    }
}
