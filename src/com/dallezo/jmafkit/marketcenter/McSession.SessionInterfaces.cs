/*
 * Configures the market-center session and exposes its connection and data surface.
 * SetAdditionalParameters reads the provider properties, pushes them into many static parsers and
 * time-series settings, and builds and registers the extra field value providers: expired futures,
 * CCS, dependent data, FactSet and an optional CloudQuant one. Connection properties parse
 * endpoints, choose a connection type and call Reconnect, which moves the session to a fresh
 * CommunicationState depending on its current state. Records, status records and option chains are
 * cached in per-session dictionaries keyed by the trimmed, upper-cased symbol, and a cache hit
 * calls Clone on the stored object before handing it out. Quote correction and delta calculation
 * are forwarded to the current state only while it is a CommunicationState.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Text;
using com.dallezo.jmaf;
using com.dallezo.jmaf.dataaggregator;
using com.dallezo.jmaf.options;
using com.dallezo.jmaf.serverstatus;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.symbolfundamentals;
using com.dallezo.jmaf.symbollists;
using com.dallezo.jmaf.tuple;
using com.dallezo.livecharts;
using com.dallezo.livecharts.tick;
using com.dallezo.livecharts.utils;
using StandardFields = com.dallezo.jmaf.charts.StandardFields;
using com.dallezo.util;
using CommonUtility;
using RenviRio;
using Logger = RenviRio.Logger;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Utility;
using com.dallezo.marketcenter.factset;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using com.dallezo.jmafkit.marketcenter.liberator;
using CU.Core;
using LanriLia.CommonUtils;
using com.dallezo.jmafkit.marketcenter.liberator.data;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.timebeacon;
using com.dallezo.jmaf.futureschain;
using com.dallezo.jmaf.mapping;
using com.dallezo.jmafkit.util;


namespace com.dallezo.jmafkit.marketcenter
{
    public partial class McSession : ChartFacetBase, Session, ServerStatusSession, SessionFacet, ActiveRecordSession
        , SymbolPropertiesSession, TimeSalesSession, MarketDepthSession
        , SymbolInfoSession, ConnectionManagerSession, ActiveRecordMonitorSession
        , TimeBeaconSession, SynchronizedTimerListener, FuturesChainSession, MappingSession, SymbolListSession, SymbolFundamentalsSession, WithAdditionalRecordFieldValuesProviderSupport, SymbolStatusRecordSession
    {
        #region JMAF interfaces
        #region Session

        /// <summary>
        /// Applies additional configuration to the session and initializes the field definitions
        /// and additional value providers.
        /// </summary>
        /// <param name="props">Properties from sessionfacet.ini configuration file for current provider</param>
        /// <param name="sessionParams">Session parameters (connection parameters, etc)</param>
        /// <param name="loginParams">Login parameters (password, etc)</param>
        public void SetAdditionalParameters(JavaProperties props, Dictionary<string, string> sessionParams, Dictionary<string, string> loginParams)
        {
            // The auth key is always overwritten, even with null when "auth.key" is absent,
            // whereas app name and version keep their previous values unless the property is
            // non-empty.
            myAuth = props.GetProperty("auth.key", null);
            string name = props.GetProperty("app.name", null);
            if (!string.IsNullOrEmpty(name))
            {
                myAppName = name;
            }
            string ver = props.GetProperty("app.ver", null);
            if (!string.IsNullOrEmpty(ver))
            {
                myAppVer = ver;
            }
            // Both login web servers come from the login parameters rather than the properties,
            // with an empty string passed as the default for a missing entry.
            myLoginWebServer =  loginParams.SafeGetString("webserver","");
            myBackupLoginWebServer = loginParams.SafeGetString("backupwebserver", "");
            // The encryption flag defaults to on and is read only to be logged in this method.
            bool msRspEncryption = props.SafeGetBool("fsml_rsp_encryption", true);
            logger.info("FSML response encryption is " + (msRspEncryption ? "on" : "off"));
            // Only these six exchange-mapping keys are copied. The map is cleared first so that
            // keys dropped from the configuration do not survive a second call, and absent keys
            // are simply not added.
            var mappingPropNames = new[] { "map.exchid.t", "map.exchid.v", "map.exchid.a", "map.exchid.c", "map.exchid.p", "map.exchid.o" };
            myMappingProperties.Clear();
            foreach (var propName in mappingPropNames)
            {
                var val = props.GetProperty(propName, null);
                if (val != null)
                {
                    myMappingProperties.Add(propName, val);
                }
            }
            // An empty or missing "brokeridenum" leaves the broker id mapping untouched.
            var brokerIdEnum = props.GetProperty("brokeridenum", "");
            if (!string.IsNullOrEmpty(brokerIdEnum))
            {
                BrokerUtils.InitBrokerIdEnumMapping(brokerIdEnum);
            }
            // These boolean switches accept only the text "true" in any letter case; values such
            // as "1" or "yes" leave them false.
            myPreferingSymbolListProviderForLiveContracts = "true".Equals(props.GetProperty("preferfuturechainsfromelj", "false"), StringComparison.InvariantCultureIgnoreCase);
            myUseTcWebChains = "true".Equals(props.GetProperty("usetcwebchains", "false"), StringComparison.InvariantCultureIgnoreCase);
            myLtdExchanges = props.GetProperty("global.tcwebchains.ltdexchanges", "");
            FuturesChainProvider.Initialize(props);
            myUseClientSideContinuations = "true".Equals(props.GetProperty("useclientsidecontinuations", "false"), StringComparison.InvariantCultureIgnoreCase);
            // protocolNum is touched only when the key exists, and its current value is passed as
            // the default to the read.
            if (props.ContainsKey("elj.protocolnum"))
            {
                protocolNum = props.SafeGetInt("elj.protocolnum", protocolNum);
            }
            SpreadSymbolParser.Enabled = CommonUtils.ParseBoolean(props.GetProperty("spreadsymbolparser.enable", null), false);
            mySymbolDirectMappingFile = props.GetProperty("symbolmapping.direct", mySymbolDirectMappingFile);
            mySymbolReverseMappingFile = props.GetProperty("symbolmapping.reverse", mySymbolReverseMappingFile);

            // The LRT field table is initialized before ProcessCustomFormats and InitCCSProvider
            // run further down, because both read fields or type conversions from LRTFieldsParser.
            LRTFieldsParser.Init(props.GetProperty("lrt.fields", ""));

            StandardFields.Init(props);

            McTimeSeries.InitializeStaticFields();
            // Volume shift logic is enabled for both time-series classes only when
            // "chart.volumeshiftlogic" equals "true" ignoring case. Every other path resets it to
            // false and gives both classes empty exchange sets, so a repeated call never keeps
            // settings from an earlier one.
            if (props.ContainsKey("chart.volumeshiftlogic") && string.Compare(props["chart.volumeshiftlogic"],"true", true) == 0)
            {
                McTimeSeries.UseVolumeShiftLogic = true;
                McFlexTimeSeries.UseVolumeShiftLogic = true;

                if (props.ContainsKey("chart.exchnocumulativevolume"))
                {
                    // The comma-separated exchange list drops empty entries, so "A,,B" yields {A,
                    // B}; in this branch one HashSet instance is shared by both classes.
                    McTimeSeries.VOINoCumVolumeUpdate = McFlexTimeSeries.VOINoCumVolumeUpdate = new HashSet<string>(props["chart.exchnocumulativevolume"].Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries));
                }
                else
                {
                    McTimeSeries.VOINoCumVolumeUpdate = new HashSet<string>();
                    McFlexTimeSeries.VOINoCumVolumeUpdate = new HashSet<string>();
                }
            }
            else
            {
                McTimeSeries.UseVolumeShiftLogic = false;
                McFlexTimeSeries.UseVolumeShiftLogic = false;
                McTimeSeries.VOINoCumVolumeUpdate = new HashSet<string>();
                McFlexTimeSeries.VOINoCumVolumeUpdate = new HashSet<string>();
            }

            // These chart settings are read on every call with defaults true, true and 0, plus the
            // set built from "chart.rollover.exchanges".
            McTimeSeries.ourFixForLastBarUpdate = props.SafeGetBool("chart.fixforbarcreation", true);
            McTimeSeries.ourShiftBarToCurrentTradingDay = props.SafeGetBool("chart.shiftbartocurrenttradingday", true);
            McFlexTimeSeries.ourRolloverDelay = props.SafeGetInt("chart.rollover.delay", 0);
            McFlexTimeSeries.ourExchangesWithDelayedRollover = props.GetPropertyAsSet("chart.rollover.exchanges");

            McActiveRecord.Init(props);

            FlexDictionaryManager.Instance.Initialize(this, props);

            // The built-in pattern is used when no future-option regex is configured.
            McActiveRecord.SetFutureOptionRegexPattern(props.SafeGetString("expiredfutsymbolprovider.futureoptionregrex",
                    @"^[\w\.]{1,}\s[cfghjkmnquvxzCFGHJKMNQUVXZ0-9]{1,5}[cpCP]{1,1}[nN]?[0-9\.]{1,}(-\w{1,})?$"));
            // Each provider below is created and registered only while its field is still null.
            // Calling this method again reapplies the static settings but does not register a
            // second provider.
            if (myExpFuturesValueProvider == null)
            {
                myExpFuturesValueProvider = new ExpiredFutureSymbolValueProvider(this, props.SafeGetString("expiredfutsymbolprovider.fields", "Currency,Unit,Exchange,Category,Basecode"));
                RegisterProvider(myExpFuturesValueProvider);
            }
            #region CCS

            if (myCCSProvider == null)
            {
                // InitCCSProvider returns null when no CCS fields are configured. Nothing is
                // registered then, but FieldOverrideMapper is still initialized.
                myCCSProvider = InitCCSProvider(props, sessionParams, loginParams);
                if (myCCSProvider != null)
                {
                    RegisterProvider(myCCSProvider);
                }
                FieldOverrideMapper.InitInstance(props);
            }
            #endregion
            #region DepData
            if (myDepDataProvider == null)
            {
                myDepDataProvider = new DependentDataProvider(props);
                if (myDepDataProvider != null)
                {
                    RegisterProvider(myDepDataProvider);
                }
            }
            #endregion
            #region FactSet
            if (myFactSetProvider == null)
            {
                // The reserved FactSet field is added before registration, and the provider's full
                // field list is then published to StandardActiveFields.FactSetFields.
                myFactSetProvider = new com.dallezo.marketcenter.factset.FactSetProvider(props);
                if (myFactSetProvider != null)
                {
                    myFactSetProvider.AddProvidedField(StandardActiveFields.RESERVED_FACTSET);
                    RegisterProvider(myFactSetProvider);
                    StandardActiveFields.FactSetFields = myFactSetProvider.AllFields;
                }
            }
            #endregion

            if (myAliasInfoManager == null)
            {
                myAliasInfoManager = new McAliasInfoManager(this);
            }

            // Tick condition filters are rebuilt from the properties, with an empty string passed
            // when a key is missing.
            WeatherCondition.CreateConditions(props.GetProperty("chart.tickconditionfilter.percentcomplete", ""));
            WeatherCondition.SetDefaultTruePercentComplete(props.GetProperty("chart.weather.truepercentcomplete", ""));

            // Custom formats are applied before field exclusion and before the convertible-flag
            // changes.
            string formats = props.GetProperty("fieldsformat", "");
            if (formats != "")
            {
                ProcessCustomFormats(formats);
            }
            StandardActiveFields.ExcludeFields(props);
            StandardActiveFields.ChangeConvertableFlags(props);

            McCIDMapping.Init(props);
            
            EljMarketDepthInfo.Init(props);

            // The CloudQuant link starts only when the Liberator service is enabled and the URL,
            // user name and token are all non-empty; its value provider is registered right after
            // StartLiberator.
            if (LiberatorService.Enabled && !string.IsNullOrEmpty(props.SafeGetString("CQURL", "")) &&
                !string.IsNullOrEmpty(props.SafeGetString("CQUsername", "")) &&
                !string.IsNullOrEmpty(props.SafeGetString("CQToken", "")))
            {
                StartLiberator(props, props.SafeGetString("CQURL", ""), props.SafeGetString("CQUsername", ""),  props.SafeGetString("CQToken", ""));
                myCQProvider = new CloudQuantSymbolValueProvider(this);
                RegisterProvider(myCQProvider);
            }
        }

        /// <summary>
        /// Builds the CCS value provider. If StandardActiveFields.CCSFields is already populated, a
        /// provider is built directly from it and the configuration string is not parsed again.
        /// Otherwise fields are parsed from "ccs.fields.v2" and their defaults applied. The list is
        /// then published to StandardActiveFields.CCSFields and a provider built from it, or null
        /// is returned when no field parsed.
        /// </summary>
        private CCSProvider InitCCSProvider(JavaProperties props, Dictionary<string, string> sessionParams, Dictionary<string, string> loginParams)
        {
            var postponedInitCCSFields = new List<ActiveField>();
            string fields = props.GetProperty("ccs.fields.v2", "");
            // The tuning values default to a timeout of 5000, an exception timeout quota range of
            // 10 to 50, a time to live of 1200000 and 20 cycles skipped between symbol deletions.
            // They are passed unchanged to CCSProvider on both construction paths.
            long ccsTimeout = props.SafeGetLong("ccs.timeout", 5000);
            int ccsExceptTimeoutQuotMin = props.SafeGetInt("ccs.except-timeout-quot-min", 10);
            int ccsExceptTimeoutQuotMax = props.SafeGetInt("ccs.except-timeout-quot-max", 50);
            long ccsTimeToLive = props.SafeGetLong("ccs.timetolive", 1200000);
            int ccsCyclesToSkipBetweenSymbolDeletions =
                    props.SafeGetInt("ccs.cyclestoskipbetweensymboldeletions", 20);

            if(StandardActiveFields.CCSFields != null && StandardActiveFields.CCSFields.Length > 0)
            {
                var _ccsProvider = new CCSProvider(sessionParams, loginParams, StandardActiveFields.CCSFields,
                    ccsTimeout, ccsExceptTimeoutQuotMin, ccsExceptTimeoutQuotMax, ccsTimeToLive, ccsCyclesToSkipBetweenSymbolDeletions);
                
                return _ccsProvider;
            }
            // Entries are separated by ';' and each holds comma-separated parts: source name, JMAF
            // name, caption, alternate caption, ordinal, Java type, character width and an
            // optional format string.
            foreach (string field in fields.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string trimField = field.Trim();
                if (!string.IsNullOrWhiteSpace(trimField))
                {
                    var parts = trimField.Split(',');

                    var fieldName = parts[0];
                    var jmafFieldName = parts[1];
                    // A '*' in a caption becomes " /", so "Bid*Ask" is shown as "Bid /Ask". An
                    // empty alternate caption falls back to the main caption.
                    var jmafFieldCaption = parts[2].Replace("*", " /");
                    var jmafFieldCaptionEJUJ = parts[3].Replace("*", " /");
					if (string.IsNullOrWhiteSpace(jmafFieldCaptionEJUJ))
					{
						jmafFieldCaptionEJUJ = jmafFieldCaption;
					}
                    // The ordinal, type conversion and width are parsed before the try block, so
                    // only failures while constructing the field itself are logged and skipped.
                    var fieldOrdinal = Convert.ToInt32(parts[4]);
                    var javaFieldType = LRTFieldsParser.ConvertJavaTypeToNetType(parts[5]);
                    var charWidth = Convert.ToInt32(parts[6]);
                    var formatString = parts.Length > 7 ? parts[7] : "";

                    try
                    {
                        // Type.GetType receives the .NET type name that LRTFieldsParser produced
                        // from the Java type in part 5.
                        ActiveField field1 = new CCSField(fieldOrdinal, fieldName, jmafFieldName, jmafFieldCaption, jmafFieldCaptionEJUJ, Type.GetType(javaFieldType), charWidth, formatString);

                        postponedInitCCSFields.Add(field1);
                    }
                    catch (Exception)
                    {
                        logger.warn("Invalid typs in CCS field " + fieldName + ": " + javaFieldType + " (" + parts[5] + ")");
                    }
                }
            }

            // Default entries have the form "ordinal,value". Only the value "empty", in any case,
            // has an effect: it sets an empty-string default on the first parsed field with that
            // ordinal that supports defaults. Other values are ignored.
            foreach (var ccsFieldDefaults in props.GetProperty("ccs.fields.defaults", "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string trimField = ccsFieldDefaults.Trim();
                if (!string.IsNullOrWhiteSpace(trimField))
                {
                    var parts = trimField.Split(',');
                    var fieldOrdinal = Convert.ToInt32(parts[0]);
                    var defaultValue = parts[1];
                    if ("empty".Equals(defaultValue, StringComparison.InvariantCultureIgnoreCase))
                    {
                        foreach (var field in postponedInitCCSFields)
                        {
                            if (field is WithDefaultValue && field.Ordinal == fieldOrdinal)
                            {
                                ((WithDefaultValue)field).DefaultValue = "";
                                break;
                            }
                        }
                    }
                }
            }
            // The reserved CCS field is appended last, and the list is stored in
            // StandardActiveFields.CCSFields so that a later call takes the early-return path
            // above.
            if (postponedInitCCSFields.Count > 0)
            {
                postponedInitCCSFields.Add(StandardActiveFields.RESERVED_CCS);
                StandardActiveFields.CCSFields = postponedInitCCSFields.ToArray();

                var ccsProvider = new CCSProvider(sessionParams, loginParams, postponedInitCCSFields.ToArray(),
                    ccsTimeout, ccsExceptTimeoutQuotMin, ccsExceptTimeoutQuotMax, ccsTimeToLive, ccsCyclesToSkipBetweenSymbolDeletions);

                return ccsProvider;
            }
            return null;
        }

        /// <summary>
        /// Applies field display formats from "fieldsformat", given as ';'-separated "name,kind"
        /// entries. Kinds shortdate, datetime and numbertotime map to the format types Date,
        /// DateTime? and DateTime. Other kinds are ignored, and a later entry for the same name
        /// replaces an earlier one.
        /// </summary>
        private void ProcessCustomFormats(string formats)
        {
            var pairs = formats.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, string> types = new Dictionary<string, string>();
            foreach (string pair in pairs)
            {
                // Empty pieces are removed, so "Last,,datetime" still splits into two parts and is
                // accepted, while "Last" alone or an entry with three parts is skipped.
                var data = pair.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (data.Length == 2 && data[1] == "shortdate")
                {
                    types[data[0]] = data[1];
                }
                else if (data.Length == 2 && data[1] == "datetime")
                {
                    types[data[0]] = data[1];
                }
                else if (data.Length == 2 && data[1] == "numbertotime")
                {
                    types[data[0]] = data[1];
                }
            }
            foreach (string name in types.Keys)
            {
                // Names unknown to StandardActiveFields are skipped; known fields are cast to
                // StandardActiveField so their format type can be set.
                ActiveField field = StandardActiveFields.GetActiveFieldForName(name);
                if (field != null)
                {
                    if (types[name] == "shortdate")
                    {
                        ((StandardActiveField)field).FormatType = typeof(Date);
                    }
                    else if (types[name] == "datetime")
                    {
                        ((StandardActiveField)field).FormatType = typeof(DateTime?);
                    }
                    else if(types[name] == "numbertotime")
                    {
                        ((StandardActiveField)field).FormatType = typeof(DateTime);
                    }
                }
            }
            // LRT fields of every supported record type get the same treatment. An unlisted LRT
            // field whose type is DateTime gets the DateTime? format.
            foreach (int st in LRTFieldsParser.GetSupportedLrts())
            {
                foreach (ActiveField field in LRTFieldsParser.GetAllFields(st))
                {
                    if (types.ContainsKey(field.Name))
                    {
                        if (types[field.Name] == "shortdate")
                        {
                            ((StandardActiveField)field).FormatType = typeof(Date);
                        }
                        else if (types[field.Name] == "datetime")
                        {
                            ((StandardActiveField)field).FormatType = typeof(DateTime?);
                        }
                        else if (types[field.Name] == "numbertotime")
                        {
                            ((StandardActiveField)field).FormatType = typeof(DateTime);
                        }
                    }
                    else if(field.Type == typeof(DateTime))
                    {
                        ((StandardActiveField)field).FormatType = typeof(DateTime?);
                    }
                }
            }
        }

        /// <summary>
        /// myAliasInfoManager is created in SetAdditionalParameters, so that must have run before
        /// aliases are requested; the callback receives the result dictionary.
        /// </summary>
        public void RequestAliasesFor(IEnumerable<string> symbols, bool forRoots, Action<Dictionary<string, string>> callback)
        {
            myAliasInfoManager.RequestAliasesFor(symbols, forRoots, callback);
        }

        /// <summary>
        /// Only a CommunicationState corrects the snapshot; in any other state the values are left
        /// as they are.
        /// </summary>
        internal virtual void CorrectPricesAndIntsInQuotesSnapshot(Dictionary<ActiveField, object> values, string basecode)
        {
            if (mySessionState is CommunicationState)
            {
                ((CommunicationState)mySessionState).CorrectPricesAndIntsInQuotesSnapshot(values, basecode);
            }
        }

        internal virtual void CalculateDeltaFields(Dictionary<ActiveField, object> values, HashSet<ActiveField> deltaValuesV)
        {
            // Delta fields are computed by the communication state from a list copy of the set; in
            // other states nothing is calculated.
            if (mySessionState is CommunicationState)
            {
                ((CommunicationState)mySessionState).CalculateDeltaFields(values, deltaValuesV.ToList());
            }
        }

        internal virtual void CalculateAdditionalFields(Dictionary<ActiveField, object> values, HashSet<ActiveField> deltaValuesV)
        {
            // Forwards to the overridable hook below, whose body is empty in this class.
            CalculateAdditionalFieldsInternal(values, deltaValuesV);
        }
        protected internal virtual void CalculateAdditionalFieldsInternal(Dictionary<ActiveField, object> values, HashSet<ActiveField> deltaValuesV)
        {
        }


        public virtual ConnectionWatcher ConnectionWatcher
        {
            get
            {
                return connectionWatcher;
            }
        }

        public virtual bool Connected
        {
            get
            {
                return mySessionState.Connected;
            }
        }

        public virtual void AddServerStatusListener(ServerStatusListener listener)
        {
            // A listener must be non-null and is added at most once.
            Param.Check(listener != null);
            if (!myServerStatusListeners.Contains(listener))
            {
                myServerStatusListeners.Add(listener);
            }
        }

        public virtual void RemoveServerStatusListener(ServerStatusListener listener)
        {
            Param.Check(listener != null);
            myServerStatusListeners.Remove(listener);
        }

        /// <summary>
        /// Gets the FSML server's address that the session is currently communicating with.
        /// </summary>
        public virtual string ServerAddress
        {
            get
            {
                // For the current connection type, the connection-manager value is returned when
                // it is set and is neither empty nor "none" in any case; otherwise the plain
                // address of that type is returned. For example, a myHTTPCM of "NONE" yields
                // myHTTPAddress. Any type outside the four named ones uses the default pair.
                if (myCurrentConnectionType == CONNECTION_TYPE_HTTP)
                {
                    return null != myHTTPCM && !"none".Equals(myHTTPCM, StringComparison.InvariantCultureIgnoreCase) && !"".Equals(myHTTPCM) ? myHTTPCM : myHTTPAddress;
                }
                else if (myCurrentConnectionType == CONNECTION_TYPE_ALT)
                {
                    return null != myAltCM && !"none".Equals(myAltCM, StringComparison.InvariantCultureIgnoreCase) && !"".Equals(myAltCM) ? myAltCM : myAltAddress;
                }
                else if (myCurrentConnectionType == CONNECTION_TYPE_SSL)
                {
                    return null != mySSLCM && !"none".Equals(mySSLCM, StringComparison.InvariantCultureIgnoreCase) && !"".Equals(mySSLCM) ? mySSLCM : mySSLAddress;
                }
                else if (myCurrentConnectionType == CONNECTION_TYPE_BCAST)
                {
                    return null != myBCastCM && !"none".Equals(myBCastCM, StringComparison.InvariantCultureIgnoreCase) && !"".Equals(myBCastCM) ? myBCastCM : myBCastAddress;
                }
                else
                {
                    return null != myCM && !"none".Equals(myCM, StringComparison.InvariantCultureIgnoreCase) && !"".Equals(myCM) ? myCM : myAddress;
                }
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets the port of the FSML server that the session is currently communicating with.
        /// </summary>
        public virtual int ServerPort
        {
            get
            {
                // The port follows the same type selection as ServerAddress, but ports have no
                // connection-manager override.
                if (myCurrentConnectionType == CONNECTION_TYPE_HTTP)
                {
                    return myHTTPPort;
                }
                else if (myCurrentConnectionType == CONNECTION_TYPE_ALT)
                {
                    return myAltPort;
                }
                else if (myCurrentConnectionType == CONNECTION_TYPE_SSL)
                {
                    return mySSLPort;
                }
                else if (myCurrentConnectionType == CONNECTION_TYPE_BCAST)
                {
                    return myBCastPort;
                }
                else
                {
                    return myPort;
                }
            }
        }

        public virtual string LoginName
        {
            get
            {
                return myUsername;
            }
        }

        public virtual string ServerPortDescription
        {
            get
            {
                // A description from an active CommunicationState wins. Otherwise a text is built
                // from the connection type, such as "HTTP port 80" or "bcast 7000".
                string stateDesc = null;
                if (mySessionState is CommunicationState)
                {
                    stateDesc = mySessionState.SessionDescription;
                }
                if (stateDesc != null)
                {
                    return stateDesc;
                }
                if (myCurrentConnectionType == CONNECTION_TYPE_HTTP)
                {
                    return "HTTP port " + myHTTPPort;
                }
                else if (myCurrentConnectionType == CONNECTION_TYPE_ALT)
                {
                    return "port " + myAltPort;
                }
                else if (myCurrentConnectionType == CONNECTION_TYPE_SSL)
                {
                    return "port " + mySSLPort;
                }
                else if (myCurrentConnectionType == CONNECTION_TYPE_BCAST)
                {
                    return "bcast " + myBCastPort;
                }
                else
                {
                    return "port " + myPort;
                }
            }
        }

        /// <summary>
        /// Returns the description the X-IP that was recieved in the login response
        /// </summary>
        public virtual string LocalAddress
        {
            get
            {
                return myLocalAddress;
            }
        }

        /// <summary>
        /// Gets the connection type used to connect to the server.
        /// Can be one of the following:
        ///  {@link #CONNECTION_TYPE_DEFAULT}
        ///  {@link #CONNECTION_TYPE_ALT}
        ///  {@link #CONNECTION_TYPE_HTTP}
        ///  {@link #CONNECTION_TYPE_SSL}
        ///  {@link #CONNECTION_TYPE_BCAST}
        /// </summary>
        public virtual int ConnectionType
        {
            get
            {
                // When the requested type is stored as negative, the current concrete type c is
                // reported as -(c + 2), so c = 1 reads back as -3. The setter decodes values below
                // CONNECTION_TYPE_AUTO with |value + 2|, which turns -3 back into 1.
                if (myConnectionType < 0)
                {
                    return -1 * (myCurrentConnectionType + 2);
                }
                else
                {
                    return myCurrentConnectionType;
                }
            }

            set
            {
                // Setting the same type again is ignored unless the initial connection was
                // stopped. In that case the flag is cleared and the session reconnects.
                if (myConnectionType == value && !myStopInitialConnection)
                {
                    return;
                }
                myStopInitialConnection = false;

                // A type whose address is empty is replaced by CONNECTION_TYPE_AUTO before
                // decoding.
                if ((CONNECTION_TYPE_DEFAULT == value && "".Equals(myAddress)) || (CONNECTION_TYPE_ALT == value && "".Equals(myAltAddress)) || (CONNECTION_TYPE_SSL == value && "".Equals(mySSLAddress)) || (CONNECTION_TYPE_BCAST == value && "".Equals(myBCastAddress)) || (CONNECTION_TYPE_HTTP == value && "".Equals(myHTTPAddress)))
                {
                    value = CONNECTION_TYPE_AUTO;
                }
                // The current and initial types are both set to the decoded type, never below 0.
                // myConnectionType keeps the requested value clamped to at least
                // CONNECTION_TYPE_AUTO, and Reconnect then applies the change.
                myCurrentConnectionType = (value < CONNECTION_TYPE_AUTO) ? Math.Abs(value + 2) : Math.Max(0, value);
                myInitialConnectionType = myCurrentConnectionType;
                myConnectionType = Math.Max(CONNECTION_TYPE_AUTO, value);

                Reconnect();
            }
        }

        public virtual string ConnectionParameters
        {
            set
            {
                // The parameters are first parsed into a SessionInfoBean. Only when it carries no
                // URL for any of the five types is the string reread as positional parameters.
                SessionInfoBean sib = CreateSessionInfoBean(value);
                bool simpleConnectionString = false;

                if (string.IsNullOrEmpty(sib.ConnDefaultUrl) && string.IsNullOrEmpty(sib.ConnAltUrl) &&
                    string.IsNullOrEmpty(sib.ConnHttpUrl) && string.IsNullOrEmpty(sib.ConnSSLUrl) &&
                    string.IsNullOrEmpty(sib.ConnBCastUrl))
                {
                    object[] parameters = GetSessionParameters(value);

                    // The positional form needs at least nine entries. It reads the address and
                    // port, the alternate address and port, and the HTTP address and port from
                    // entries 0 to 5, and the key from entry 8. SSL, broadcast and
                    // connection-manager fields keep their previous values on this path.
                    if (parameters.Length >= (8 + 1))
                    {
                        myAddress = (string)parameters[0];
                        myPort = (int)parameters[1];
                        myAltAddress = (string)parameters[2];
                        myAltPort = (int)parameters[3];
                        myHTTPAddress = (string)parameters[4];
                        myHTTPPort = (int)parameters[5];
                        myPassword = (string)parameters[8];
                        myKeyIsPassword = false;
                        simpleConnectionString = true;
                    }
                }

                if (!simpleConnectionString)
                {
                    // Otherwise every endpoint, connection-manager value and the key come from the
                    // bean, including empty ones, which AvailableConnectionTypes then treats as
                    // unavailable.
                    myAddress = sib.ConnDefaultUrl;
                    myPort = sib.ConnDefaultPort;
                    myCM = sib.ConnDefaultCM;
                    myAltAddress = sib.ConnAltUrl;
                    myAltPort = sib.ConnAltPort;
                    myAltCM = sib.ConnAltCM;
                    myHTTPAddress = sib.ConnHttpUrl;
                    myHTTPPort = sib.ConnHttpPort;
                    myHTTPCM = sib.ConnHttpCM;
                    mySSLAddress = sib.ConnSSLUrl;
                    mySSLPort = sib.ConnSSLPort;
                    mySSLCM = sib.ConnSSLCM;
                    myBCastAddress = sib.ConnBCastUrl;
                    myBCastPort = sib.ConnBCastPort;
                    myBCastCM = sib.ConnBCastCM;
                    myPassword = sib.Key;
                    myKeyIsPassword = false;
                }
                // On both paths the session reconnects with the new endpoints.
                Reconnect();
            }
        }

        /// <summary>
        /// In a waiting state, the wait timer fires at once. A permanently terminated session, and
        /// any other state except UserNotAuthorizedState, starts a new CommunicationState. A
        /// session in UserNotAuthorizedState is left as it is.
        /// </summary>
        public virtual void Reconnect()
        {
            //if already in session wait...reconnect
            if (this.mySessionState is WaitBetweenConnectionsState)
            {
                ((WaitBetweenConnectionsState)mySessionState).OnTimerTick();
            }
            else if (this.mySessionState is CommunicationState)
            {
                // The running communication is terminated before the new state is installed.
                mySessionState.TerminateSession();
                SetSessionState(new CommunicationState(this));
            }
            else if (this.mySessionState is PermanentlyTerminatedState) //reconnect from permanently terminated state initiates reconnect
            {
                SetSessionState(new CommunicationState(this));
            }
            else if (!(this.mySessionState is UserNotAuthorizedState) && !(this.mySessionState is PermanentlyTerminatedState))
            {
                SetSessionState(new CommunicationState(this));
            }
        }

        /// <summary>
        /// Gets the set of available FSML server connection types for this login.
        /// </summary>
        /// <seealso cref="#CONNECTION_TYPE_DEFAULT"/>
        /// <seealso cref="#CONNECTION_TYPE_ALT"/>
        /// <seealso cref="#CONNECTION_TYPE_HTTP"/>
        /// <seealso cref="#CONNECTION_TYPE_SSL"/>
        public virtual HashSet<int> AvailableConnectionTypes
        {
            get
            {
                // A connection type counts as available when its address is not the empty string;
                // each read builds a new set.
                HashSet<int> set = new HashSet<int>();
                if (!"".Equals(myAddress))
                {
                    set.Add(CONNECTION_TYPE_DEFAULT);
                }
                if (!"".Equals(myAltAddress))
                {
                    set.Add(CONNECTION_TYPE_ALT);
                }
                if (!"".Equals(myHTTPAddress))
                {
                    set.Add(CONNECTION_TYPE_HTTP);
                }
                if (!"".Equals(mySSLAddress))
                {
                    set.Add(CONNECTION_TYPE_SSL);
                }
                if (!"".Equals(myBCastAddress))
                {
                    set.Add(CONNECTION_TYPE_BCAST);
                }
                return set;
            }
        }
        #endregion

        #region OptionChainSession

        public virtual OptionChain GetOptionChainFor(RawSymbolName symbol, byte type)
        {
            // Chains are cached by the trimmed, upper-cased symbol plus ":" and the type, so " ibm
            // " with type 1 gives the key "IBM:1".
            string key = symbol.ToString().Trim().ToUpperInvariant() + ":" + type;
            if (myOptionChains.ContainsKey(key))
            {
                McOptionChain chain = myOptionChains[key];
                // Clone's return value is not used; the cached instance itself is returned to
                // every caller.
                chain.Clone();
                return chain;
            }
            else
            {
                McOptionChain chain = new McOptionChain(this, symbol, type);
                myOptionChains.Add(key, chain);
                return chain;
            }
        }
        #endregion

        #region SymbolListSession
        public virtual SymbolListProvider GetSymbolListsProvider(string symbol, int symbolListType)
        {
            // The symbol is normalized, but a new provider is built on each call without caching.
            symbol = symbol.Trim().ToUpperInvariant();
            return new McSymbolListProvider(this, symbol, symbolListType);
        }

        #endregion

        #region ActiveRecordSession

        public virtual ActiveRecordMonitor ActiveRecordMonitor
        {
            get
            {
                return myRecordMonitor;
            }
        }

        public virtual ActiveRecord GetActiveRecordFor(RawSymbolName symbol)
        {
            // Spread detection is enabled, and a missing record is created.
            return GetActiveRecord(symbol, false, true);
        }

        public virtual ActiveRecord GetActiveRecord(RawSymbolName symbol, bool onlyIfAlreadyExists, bool checkSpread)
        {
            string key = symbol.ToString();

            key = key.Trim().ToUpperInvariant();
            // Keys are normalized the same way as for option chains: trimmed and upper-cased.
            bool isAggregateSymbol = DataAggregatorSymbolUtils.IsDataAggregatorSymbol(key);
            // A cached record is cloned and the same instance returned, whatever
            // onlyIfAlreadyExists and checkSpread are.
            if (myActiveRecords.ContainsKey(key))
            {
                ActiveRecord record = myActiveRecords[key];
                record.Clone();
                return record;
            }
            // With onlyIfAlreadyExists true and no cached record, null is returned.
            if (!onlyIfAlreadyExists)
            {
                ActiveRecord record;

                // The record kind is chosen in this order: data-aggregator symbol, then CloudQuant
                // symbol, then spread symbol (only when checkSpread is true). Anything else
                // becomes a plain McActiveRecord with its category prefilled.
                if (isAggregateSymbol)
                {
                    record = new McAggRecord(this, key, myRecordMonitor);
                }
                else if (LiberatorService.IsCloudQuantSymbol(key))
                {
                    // The CloudQuant record is handed RemoveActiveRecordFromRegistry as its
                    // callback.
                    record = LiberatorService.Instance.GetCloudQuantRecord(key, false, 
                        RemoveActiveRecordFromRegistry);
                }
                else if (checkSpread && SpreadSymbolParser.Instance.IsSpreadSymbol(key))
                {
                    record = new McSpreadRecord(this, key);
                }
                else
                {
                    record = new McActiveRecord(this, key, myRecordMonitor, false);
                    InitRecord(key, (McActiveRecord) record);
                }
                // The record is stored in the cache before PostInit is called on records that
                // support post-initialization.
                myActiveRecords[key] = record;
                if (record is WithPostInitialization)
                {
                    ((WithPostInitialization) record).PostInit();
                }
                return record;
            }
            return null;
        }

        public SymbolStatusRecord GetSymbolStatusRecordFor(RawSymbolName symbol)
        {
            string key = symbol.ToString();
            key = key.Trim().ToUpperInvariant();
            // Status records use the same normalized key and the same clone-on-hit caching.
            if (mySymbolStatusRecords.ContainsKey(key))
            {
                McSymbolStatusRecord record = mySymbolStatusRecords[key];
                record.Clone();
                return record;
            }
            else
            {
                // A new status record wraps the active record looked up under the same key in
                // myActiveRecords, and each creation is logged with the new record count.
                ActiveRecord activeRecord = myActiveRecords[key];
                McSymbolStatusRecord symbolStatusRecord = new McSymbolStatusRecord(this, key, activeRecord);
                mySymbolStatusRecords[key] = symbolStatusRecord;
                
                logger.debug("McSymbolStatusRecord created for " + key +", number of records: " + mySymbolStatusRecords.Count);
                return symbolStatusRecord;
            }
        }

        public virtual string PrintRecords()
        {
            // Each cached record becomes one line holding its key, SYMBOL field, REF_COUNT and
            // runtime type.
            StringBuilder desc = new StringBuilder("session:\n");
            foreach (KeyValuePair<string, ActiveRecord> entry in myActiveRecords)
            {
                desc.Append("[").Append(entry.Key).Append(" , ").Append(entry.Value.ReadField(StandardActiveFields.SYMBOL));
                desc.Append(" , refCount=").Append(entry.Value.ReadIntField(StandardActiveFields.REF_COUNT));
                desc.Append(" , ").Append(entry.Value.GetType()).Append("]");
                desc.Append("\n");
            }
            desc.Append("\n");
            return desc.ToString();
        }
        #endregion
        #endregion

        #region util methods for inner classes

        private void InitRecord(string symbol, McActiveRecord record)
        {
            // int.MinValue serves as the "no category" result, so only a real category is written
            // into the record's CATEGORY field.
            int category = CheckSymbolCategory(symbol, false, int.MinValue);
            if (category != int.MinValue)
            {
                object value = category;
                record.InsertField(new KeyValuePair<ActiveField, object>(StandardActiveFields.CATEGORY, value));
            }
        }
        #endregion
    }
}
