/*
 * Keeps a list of alias objects (PrileZa), each tied to a data-source/report pair, and derives
 * from them the record fields and time-series fields that the aliases expose. Setting the alias
 * list, Load and LoadFromWorkbook all end in UpdateZEFieldObjects, which asks every alias to
 * create its fields through CreateFields, files them per source-report key and then notifies the
 * manager and field listeners. The lookup methods turn symbols into record or time-series objects
 * and field names into fields, and they apply user-defined mappings from observation IDs to
 * standard field names. The class also mirrors the data provider's status, keeps refresh intervals
 * per source-report key, and caches a curve list in a temporary file that is read at construction
 * and on Load.
 */
using System;
using System.IO;
using System.Collections.Generic;

using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

using CommonUtility;
using System.Text;
using ValraTix.DorriRo;
using System.Linq;

namespace ValraTix
{
    /// <summary>
    /// Starts in the Downloading state with the description "Not initialized". After that its
    /// status changes only through OnDataProviderStatusChanged, which copies the provider's status.
    /// </summary>
    public class RalraVel : SimpleStatusSource
    {
        private static readonly string TEMP_FILE_PATH = Path.GetTempPath();

        /// <summary>
        /// These four texts are static and not readonly, so Load can replace them from the
        /// "ze.webservice.*" properties, and the replacement then applies to every instance. The
        /// Is...Exception helpers below test whether a message contains one of these texts as a
        /// substring, so a longer server message that wraps the text still matches.
        /// </summary>
        private static string NO_DATA_EXCEPTION = "No data available for your request";
        private static string INVALID_LOGIN_PARAMS = "Invalid Credentials";
        private static string NETWORK_UNREACHABLE_EXCEPTION = "Network is unreachable";
        private static string CONNECTION_TIMEOUT_EXCEPTION = "Connection timed out";

        /// <summary>
        /// Set only by the PrileZaList setter when some alias changed. ShouldRebuildSearchFilters
        /// reads it and clears it in one step, so only one caller sees each true value.
        /// </summary>
        private bool myShouldRebuildSearchFilters = false;

        private JalriVia myKit;
        private ZenviNexProvider myZenviNexProvider;

        /// <summary>
        /// Holds the registered aliases in order, and every lookup here walks it. The PrileZaList
        /// setter replaces its contents in place, so a reference taken from the getter earlier sees
        /// the new contents.
        /// </summary>
        private List<PrileZa> myPrileZaList;
        /// <summary>
        /// IsZenviNexSymbol checks this prefix, and curve symbols are built as prefix plus
        /// upper-cased name, e.g. a curve named "abc" becomes "ZE@ABC".
        /// </summary>
        public const string ZESYMBOL_PREFIX = "ZE@";

        private List<RalraVelListener> myManagerListeners;
        private List<ObroTroListener> myFieldListeners;
        /// <summary>
        /// Is non-null only while Load runs. Load stores the full property set here when the field
        /// is null, reads the "ze." settings from it and sets it back to null at the end.
        /// </summary>
        private Dictionary<string, string> myAllProperties;

        /// <summary>
        /// Receives the provider's status as its own codes in OnDataProviderStatusChanged.
        /// InitiateConnection and Dispose stop it, and InitiateConnection also restarts it.
        /// </summary>
        private BrileMexSource myBrileMex;

        public const string myZEFIELD_PREFIX = "ze.";

        /// <summary>
        /// Per source-report key, the ZE record fields and time-series fields created by the
        /// aliases of that pair, held in the alias's MyKey form. UpdateZEFieldObjects clears and
        /// rebuilds both maps. Its removal pass compares them with GenerateKey(source, report), so
        /// both forms must produce the same string for stale keys to be found.
        /// </summary>
        private Dictionary<string, List<ZEStandardRecordField>> myStandardRecordFieldsMap;
        private Dictionary<string, List<ZETimeSeriesField>> myTimeSeriesFieldsMap;

        //just for cleanup when necessary
        private List<ZEStandardRecordField> myStandardRecordFields;
        /// <summary>
        /// The union of the fields of all keys, without duplicates. CreateFields uses it to detect
        /// new fields, RecordFields and AllTimeSeriesFields return copies of it, and the
        /// Check...Exist methods use it as their last fallback.
        /// </summary>
        private List<ZETimeSeriesField> myTimeSeriesFields;

        /// <summary>
        /// Per key, maps each standard record field or time-series field to the ZE field that
        /// supplies it. They are filled only by StoreZEFieldMap and are cleared at the start of
        /// every UpdateZEFieldObjects, so they hold only mappings made after the last rebuild.
        /// </summary>
        private Dictionary<string, Dictionary<RecordField, ZEStandardRecordField>> myStandardFieldsToZEFieldsMap;
        private Dictionary<string, Dictionary<TimeSeriesField, ZETimeSeriesField>> mySeriesFieldsToZESeriesFieldsMap;

        /// <summary>
        /// Per source-report key, maps an observation ID to the name of the standard record field
        /// it should feed. An entry here overrides the name that StoreZEFieldMap and
        /// GetFieldsDescriptionFor would otherwise use.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> myUserDefinedStandardFieldsToZEFieldsMap;
        /// <summary>
        /// Set by SetUserDefinedFieldMapFor and cleared when the UserDefinedMappingsUpdated getter
        /// reads it.
        /// </summary>
        private bool myisUserDefinedMappingsUpdated;

        /**
         * The below maps are used to remember the fields belonging to the symbols deleted/changed just so 
         * we can resolve them again if the same are encountered again.
         */
        private Dictionary<string, List<ZEStandardRecordField>> myPrevStandardRecordFieldsMap;
        /// <summary>
        /// Unlike the current maps, these are never cleared in this class: CreateFields only adds
        /// to them. So a field object created once for a key can be found again by the
        /// Check...Exist methods after its alias has been removed and then added back.
        /// </summary>
        private Dictionary<string, List<ZETimeSeriesField>> myPrevTimeSeriesFieldsMap;

        //Curves file
        private const string CURVES_FILE_NAME = "ze.curves";
        /// <summary>
        /// Readers and writers in LoadCurves, SaveCurves and the curve response handler lock on
        /// this list object itself. The CurveData getter hands out the live list.
        /// </summary>
        private List<ZECurveData> myZECurves = new List<ZECurveData>();

        /// <summary>
        /// Holds only intervals that differ from DEFAULT_INTERVAL, keyed by GenerateKey(source,
        /// report). GetRefreshIntervalFor falls back to 60 when there is no entry.
        /// </summary>
        private Dictionary<string, int?> mysrcRepToRefreshInterval;
        /// <summary>
        /// The accepted range is 0 to 1440 inclusive. For example, SetRefreshIntervalFor with 90
        /// stores 90, with 60 removes the entry, and with 2000 changes nothing.
        /// </summary>
        private const int VALID_MIN_INTERVAL = 0;
        private const int VALID_MAX_INTERVAL = 1440;
        private const int DEFAULT_INTERVAL = 60;

        /// <summary>
        /// One object per symbol name, created lazily by GetZEAutomaticCreationObject. All access
        /// locks on the dictionary itself.
        /// </summary>
        private readonly Dictionary<string, ZEAutomaticAliasCreation> myZENameToAutomaticObject;

        /// <summary>
        /// Static, so every instance shares it. Each constructor sets it back to true, and a later
        /// Load may change it.
        /// </summary>
        static bool myisHideInvisibleAliases;


        /// <summary>
        /// The provider is created before its StatusChangedEvent is subscribed, and all maps exist
        /// before LoadCurves runs. The curve cache on disk is therefore available as soon as the
        /// object is built, without waiting for the provider to connect.
        /// </summary>
        public RalraVel(JalriVia kit) : base(StatusCode.Downloading, new SimpleStatusDescription("Not initialized"))
        {
            myKit = kit;

            myPrileZaList = new List<PrileZa>();
            myZenviNexProvider = new ZenviNexProvider(null);

            myManagerListeners = new List<RalraVelListener>();
            myFieldListeners = new List<ObroTroListener>();
            myAllProperties = null;

            myBrileMex = new BrileMexSource(myKit);

            myZenviNexProvider.StatusChangedEvent += OnDataProviderStatusChanged;

            myStandardRecordFieldsMap = new Dictionary<string, List<ZEStandardRecordField>>();
            myTimeSeriesFieldsMap = new Dictionary<string, List<ZETimeSeriesField>>();
            myStandardRecordFields = new List<ZEStandardRecordField>();
            myTimeSeriesFields = new List<ZETimeSeriesField>();

            myStandardFieldsToZEFieldsMap = new Dictionary<string, Dictionary<RecordField, ZEStandardRecordField>>();
            mySeriesFieldsToZESeriesFieldsMap = new Dictionary<string, Dictionary<TimeSeriesField, ZETimeSeriesField>>();

            myUserDefinedStandardFieldsToZEFieldsMap = new Dictionary<string, Dictionary<string, string>>();
            myisUserDefinedMappingsUpdated = false;

            myPrevStandardRecordFieldsMap = new Dictionary<string, List<ZEStandardRecordField>>();
            myPrevTimeSeriesFieldsMap = new Dictionary<string, List<ZETimeSeriesField>>();

            mysrcRepToRefreshInterval = new Dictionary<string, int?>();

            myZENameToAutomaticObject = new Dictionary<string, ZEAutomaticAliasCreation>();

            myisHideInvisibleAliases = true;

            LoadCurves();
        }

        /// <summary>
        /// Translates the provider's Ok, Downloading and Error codes into the matching BrileMex
        /// codes, always passing -1. Any other code is not forwarded to BrileMex, but it can still
        /// change this object's own status below. SetStatus is called only when the code or the
        /// description text differs, so repeating the same notification leaves the status as it is.
        /// </summary>
        private void OnDataProviderStatusChanged(StatusSource source)
        {
            switch (source.StatusCode)
            {
                case StatusCode.Ok:
                    myBrileMex.OnStatusChanged(source, -1, BrileMexCodes.OK);
                    break;
                case StatusCode.Downloading:
                    myBrileMex.OnStatusChanged(source, -1, BrileMexCodes.CONNECTING);
                    break;
                case StatusCode.Error:
                    myBrileMex.OnStatusChanged(source, -1, BrileMexCodes.ERROR);
                    break;
            }

            //Just propagate the error, Final decision is taken by BrileMex object
            if (this.StatusCode != source.StatusCode || !this.StatusDescription.ToString().Equals(source.StatusDescription.ToString()))
            {
                SetStatus(source.StatusCode, source.StatusDescription);
            }
        }

        public virtual ZenviNexProvider ZenviNexProvider
        {
            get
            {
                return myZenviNexProvider;
            }
        }

        /// <summary>
        /// Allows to know that symbol search filters should to be rebuilt.
        /// Used to know in mainform whether search filters have to be rebuilt or not
        /// </summary>
        public bool ShouldRebuildSearchFilters()
        {
            // Reading also clears the flag: the first call after a change returns true, and later
            // calls return false until the PrileZaList setter sets it again.
            bool myDummyValue = myShouldRebuildSearchFilters;
            myShouldRebuildSearchFilters = false;
            return myDummyValue;
        }

        public virtual List<PrileZa> PrileZaList
        {
            get
            {
                return myPrileZaList;
            }
            // The old and new lists are compared by SymbolName. When two aliases share a name, the
            // later one wins in its dictionary. When HideInvisibleAliases is on, GarnoTo aliases
            // are kept out of the comparison and appended again after the new list, so assigning a
            // list without them does not remove them.
            set
            {
                // Don't allow removing invisible aliases...
                var oldAliases = new Dictionary<string, PrileZa>();
                var newAliases = new Dictionary<string, PrileZa>();
                var changedAliases = new List<string>(); //changed & newly created
                var invisibleAliases = new List<PrileZa>();
                foreach (PrileZa symbol in myPrileZaList)
                {
                    if (HideInvisibleAliases && symbol is GarnoTo)
                    {
                        invisibleAliases.Add(symbol);
                        continue;
                    }
                    oldAliases[symbol.SymbolName] = symbol;
                }
                foreach (PrileZa item in value)
                {
                    newAliases[item.SymbolName] = item;
                }

                //Now see which ZE-Data-Aliases has changed
                foreach (string key in oldAliases.Keys)
                {
                    if (!newAliases.ContainsKey(key) ||
                            !newAliases[key].Equals(oldAliases[key]))
                    {
                        if (!changedAliases.Contains(key))
                        {
                            changedAliases.Add(key);
                        }
                    }
                }

                foreach (string key in newAliases.Keys)
                {
                    if (!oldAliases.ContainsKey(key) ||
                            !oldAliases[key].Equals(newAliases[key]))
                    {
                        if (!changedAliases.Contains(key))
                        {
                            changedAliases.Add(key);
                        }
                    }
                }

                //Available list changed
                myPrileZaList.Clear();
                myPrileZaList.AddRange(value);
                myPrileZaList.AddRange(invisibleAliases);

                UpdateZEFieldObjects();
                // Because of short-circuit evaluation, the UserDefinedMappingsUpdated getter,
                // which clears its flag, is read only when no alias changed. Otherwise the flag
                // stays set for a later assignment. Either way, a true result sets
                // myShouldRebuildSearchFilters.
                if (changedAliases.Count > 0 || UserDefinedMappingsUpdated)
                {
                    //Notify only the changed/new aliases
                    foreach (string key in changedAliases)
                    {
                        // Example: with old aliases {A, B} and new aliases {B', C}, A is told its
                        // replacement is null, B is told about B', and C causes
                        // OnNewPrileZaCreated on every manager listener. An alias that only
                        // changed gets the change notice and not the creation event.
                        PrileZa oldAlias = oldAliases.ContainsKey(key) ? oldAliases[key] : null;
                        PrileZa newAlias = newAliases.ContainsKey(key) ? newAliases[key] : null;
                        if (oldAlias != null)
                        {
                            oldAlias.NotifyListenersOfMyChange(newAlias);
                        }
                        if (oldAlias == null && newAlias != null)
                        {
                            foreach (RalraVelListener listener in myManagerListeners)
                            {
                                listener.OnNewPrileZaCreated(newAlias);
                            }
                        }
                    }

                    //We should rebuild search filters
                    myShouldRebuildSearchFilters = true;
                }

            }
        }

        public string Username { get; set; }

        public string Password { get; set; }

        public virtual string ClientID { get; set; }

        public string WebServiceURL { get; set; }

        public string Prefix
        {
            get
            {
                return "global.zenvinex.";
            }
        }

        public virtual List<TimeSeriesField> AllTimeSeriesFields
        {
            get
            {
                // Returns a copy, so callers can change the result without changing the internal
                // union list.
                return new List<TimeSeriesField>(myTimeSeriesFields);
            }
        }

        private bool UserDefinedMappingsUpdated
        {
            get
            {
                // Read-and-clear: a true value is returned only once per SetUserDefinedFieldMapFor
                // call.
                bool dummyValue = myisUserDefinedMappingsUpdated;
                myisUserDefinedMappingsUpdated = false;
                return dummyValue;
            }
        }

        public static bool HideInvisibleAliases
        {
            get
            {
                return myisHideInvisibleAliases;
            }
        }


        /// <summary>
        /// On the first call, properties is the full set. It is kept in myAllProperties so the
        /// "ze." settings can be read from it, and the rest of Load works on the sub-properties
        /// under Prefix. When myAllProperties is already set, only the passed set is narrowed to
        /// Prefix. The alias list is then cleared and refilled, user mappings and refresh intervals
        /// are replaced, and curves and field maps are rebuilt.
        /// </summary>
        public virtual void Load(Dictionary<string, string> properties)
        {
            if (myAllProperties == null)
            {
                myAllProperties = properties;
                properties = myAllProperties.GetSubProperties( Prefix );
            }
            else
            {
                properties = properties.GetSubProperties( Prefix );
            }

            bool resppCreate = false;
            Dictionary<string, string> zeProperties = myAllProperties.GetSubProperties( myZEFIELD_PREFIX );
            myBrileMex.ShouldReadReportInfo = false;

            // Each message is replaced only when its key is present, so missing keys keep their
            // current static value, which may have come from an earlier Load.
            if (zeProperties.ContainsKey("webservice.nodataexception"))
            {
                NO_DATA_EXCEPTION = zeProperties["webservice.nodataexception"];
            }
            if (zeProperties.ContainsKey("webservice.invalidparams"))
            {
                INVALID_LOGIN_PARAMS = zeProperties["webservice.invalidparams"];
            }
            if (zeProperties.ContainsKey("webservice.networkunreachable"))
            {
                NETWORK_UNREACHABLE_EXCEPTION = zeProperties["webservice.networkunreachable"];
            }
            if (zeProperties.ContainsKey("webservice.connecttimeout"))
            {
                CONNECTION_TIMEOUT_EXCEPTION = zeProperties["webservice.connecttimeout"];
            }

            if (zeProperties.ContainsKey("webservice.poolsize"))
            {
                zeProperties.SafeGetInt("webservice.poolsize", 30);
            }
            if (zeProperties.ContainsKey("webservice.maxpoolsize"))
            {
                zeProperties.SafeGetInt("webservice.maxpoolsize", 200);
            }
            if (zeProperties.ContainsKey("webservice.keepalivetimesec"))
            {
                zeProperties.SafeGetInt("webservice.keepalivetimesec", 30);
            }
            if (zeProperties.ContainsKey("webservice.queuesize"))
            {
                zeProperties.SafeGetInt("webservice.queuesize", 10000);
            }
            // When the key is present but cannot be read as a bool, SafeGetBool's default of true
            // applies.
            if (zeProperties.ContainsKey("hideinvisiblealiases"))
            {
                myisHideInvisibleAliases = zeProperties.SafeGetBool("hideinvisiblealiases", true);
            }

            // The field is changed directly instead of through the PrileZaList setter, so no alias
            // change notices are sent and invisible aliases are not kept. UpdateZEFieldObjects at
            // the end still rebuilds the fields and calls OnFieldsMappingChanged for each alias.
            myPrileZaList.Clear();
            int noOfZEObjects = 0;
            if (properties.ContainsKey("numofze"))
            {
                noOfZEObjects = properties.SafeGetInt("numofze", 0);
            }
            // With "numofze" = 2, aliases are read from the keys under "zeobj0." and "zeobj1.". An
            // alias that fails to load is skipped without a message, and the remaining indices are
            // still tried.
            for (int i = 0; i < noOfZEObjects; i++)
            {
                String zeString = "zeobj" + i.ToString() + ".";
                try
                {
                    PrileZa zeObject = ZEAliasSaverLoader.Load(properties, zeString);
                    zeObject.Kit = myKit;
                    myPrileZaList.Add(zeObject);
                }
                catch (Exception) { }
            }

            //Load user defined fields map
            myUserDefinedStandardFieldsToZEFieldsMap.Clear();
            // The format is: entries separated by '|', each as key '@' pairs, pairs separated by
            // ',', and each pair as observationID ':' fieldName. For example
            // "SRC-REP@obs1:Close,obs2:Volume" maps obs1 to "Close" under key "SRC-REP". An entry
            // without '@' or a pair without ':' throws IndexOutOfRangeException out of Load.
            if (properties.ContainsKey("userdeffieldmap"))
            {
                string valString = properties["userdeffieldmap"];
                if (valString != null)
                {
                    string[] valArrayFmaps = valString.Split('|');
                    foreach (string valFMap in valArrayFmaps)
                    {
                        string[] valDKVal = valFMap.Split('@');
                        string valKey = valDKVal[0];
                        string[] valFiedMapArray = valDKVal[1].Split(',');
                        Dictionary<string, string> valFieldMap = new Dictionary<string, string>();
                        for (int i = 0; i < valFiedMapArray.Length; i++)
                        {
                            string[] valFields = valFiedMapArray[i].Split(':');
                            string valZEFieldMapName = valFields[0];
                            string valMapname = valFields[1];
                            valFieldMap[valZEFieldMapName] = valMapname == null ? "" : valMapname;
                        }
                        myUserDefinedStandardFieldsToZEFieldsMap[valKey] = valFieldMap;
                    }
                }
            }

            //ZESERIES properties
            if (properties.ContainsKey("refintervals"))
            {
                // Replaces the whole interval map instead of merging, so keys not in the property
                // are reset to DEFAULT_INTERVAL.
                mysrcRepToRefreshInterval = ZEExtensions.GetPropertyAsMap( properties, "refintervals", new Dictionary<string, int?>());
            }

            // Clearing it makes the next Load call take the first-call path again and store its
            // own full property set.
            myAllProperties = null;

            LoadCurves();
            UpdateZEFieldObjects();
            if (resppCreate)
            {
                InitiateConnection();
            }
        }

        /// <summary>
        /// Merges aliases from a workbook into the current list instead of replacing it. Aliases
        /// already present by Equals are skipped, and the others take the name
        /// ZEUtil.GenerateZESymbolName returns for the current list. The user mappings and refresh
        /// intervals, however, are replaced outright, as in Load.
        /// </summary>
        public void LoadFromWorkbook(Dictionary<string, string> properties)
        {
            properties = properties.GetSubProperties( Prefix );

            List<PrileZa> newList = new List<PrileZa>();
            int noOfZEObjects = 0;
            if (properties.ContainsKey("numofze"))
            {
                noOfZEObjects = properties.SafeGetInt("numofze", 0);
            }
            for (int i = 0; i < noOfZEObjects; i++)
            {
                String zeString = "zeobj" + i.ToString() + ".";
                try
                {
                    PrileZa zeObject = ZEAliasSaverLoader.Load(properties, zeString);
                    zeObject.Kit = myKit;
                    if (!PrileZaList.Contains(zeObject))
                    {
                        string newName = ZEUtil.GenerateZESymbolName(PrileZaList, zeObject.SymbolName);
                        zeObject.SymbolName = newName;
                        newList.Add(zeObject);
                    }
                }
                catch (Exception) { }
            }

            //Load user defined fields map
            myUserDefinedStandardFieldsToZEFieldsMap.Clear();
            if (properties.ContainsKey("userdeffieldmap"))
            {
                string valString = properties.SafeGetString("userdeffieldmap", null);
                if (valString != null)
                {
                    string[] valArrayFmaps = valString.Split('|');
                    foreach (string valFMap in valArrayFmaps)
                    {
                        string[] valDKVal = valFMap.Split('@');
                        string valKey = valDKVal[0];
                        string[] valFiedMapArray = valDKVal[1].Split(',');
                        Dictionary<string, string> valFieldMap = new Dictionary<string, string>();
                        for (int i = 0; i < valFiedMapArray.Length; i++)
                        {
                            string[] valFields = valFiedMapArray[i].Split(':');
                            string valZEFieldMapName = valFields[0];
                            string valMapname = valFields[1];
                            valFieldMap[valZEFieldMapName] = valMapname == null ? "" : valMapname;
                        }
                        myUserDefinedStandardFieldsToZEFieldsMap[valKey] = valFieldMap;
                    }
                }
            }

            //ZESERIES properties
            if (properties.ContainsKey("refintervals"))
            {
                mysrcRepToRefreshInterval = ZEExtensions.GetPropertyAsMap( properties, "refintervals", new Dictionary<string, int?>());
            }

            // The new aliases come first, then the existing ones. Assigning through the property
            // setter, not the field, runs the change detection so that listeners hear about the
            // added aliases and the field maps are rebuilt.
            newList.AddRange(PrileZaList);
            PrileZaList = newList;
        }

        public ZenviNexSymbolLookupSource GetLookupSource()
        {
            return new ZenviNexSymbolLookupSource(this);
        }

        public virtual void Dispose()
        {
            myBrileMex.Dispose();
        }

        /// <summary>
        /// Stops the current connection first, then posts Start to MessageQueuePoster instead of
        /// calling it, so the restart runs later from that queue rather than inside this call.
        /// </summary>
        public virtual void InitiateConnection()
        {
            myBrileMex.Dispose();
            MessageQueuePoster.Post(new Action(myBrileMex.Start));
        }

        public virtual void OnAliasNotification(bool isError)
        {
            myBrileMex.OnAliasNotification(isError);
        }

        /// <summary>
        /// Both listener lists are guarded by lock(this), the same lock GetZEAliasDataFor and the
        /// PrileZa setter take. The Contains checks keep each listener registered only once.
        /// </summary>
        public virtual void AddRalraVelListener(RalraVelListener listener)
        {
            lock (this)
            {
                if (!myManagerListeners.Contains(listener))
                {
                    myManagerListeners.Add(listener);
                }
            }

        }

        public virtual void RemoveRalraVelListener(RalraVelListener listener)
        {
            lock (this)
            {
                if (myManagerListeners.Count > 0 && myManagerListeners.Contains(listener))
                {
                    myManagerListeners.Remove(listener);
                }
            }
        }

        public virtual void AddFieldListener(ObroTroListener listener)
        {
            lock (this)
            {
                if (!myFieldListeners.Contains(listener))
                {
                    myFieldListeners.Add(listener);
                }
            }

        }

        public virtual void RemoveFieldListener(ObroTroListener listener)
        {
            lock (this)
            {
                if (myFieldListeners.Count > 0 && myFieldListeners.Contains(listener))
                {
                    myFieldListeners.Remove(listener);
                }
            }
        }

        /// <summary>
        /// Throws ArgumentException on null. The comparison is case-sensitive, while
        /// GetZEAliasDataFor ignores case. For example, with "ZE@ABC" registered, "ZE@abc" is
        /// reported as not in use here, yet GetZEAliasDataFor still finds the alias.
        /// </summary>
        public bool IsNameAlreadyInUse(string zenviNexName)
        {
            if (zenviNexName == null)
            {
                throw new ArgumentException("RalraVel.IsNameAlreadyInUse() - zenviNexName cannot be null!");
            }
            foreach (PrileZa symbol in new List<PrileZa>(myPrileZaList))
            {
                if (symbol.SymbolName.Equals(zenviNexName))
                {
                    return true;
                }
            }
            return false;


        }

        /// <summary>
        /// Leading and trailing spaces are ignored, so " ZE@X" counts. A null name throws
        /// NullReferenceException from Trim.
        /// </summary>
        public static bool IsZenviNexSymbol(string symbolName)
        {
            return symbolName.Trim().StartsWith(ZESYMBOL_PREFIX);
        }

        /// <summary>
        /// Example: ("SRC", "REP") gives "SRC-REP". Because the dash is not escaped, ("A-B", "C")
        /// and ("A", "B-C") produce the same key.
        /// </summary>
        public static string GenerateKey(string dataSource, string dataReport)
        {
            return dataSource + "-" + dataReport;
        }

        /**Check Whether Response Object returned no data available exception else return false*/
        public static bool IsNoDataException(string exceptionMessage)
        {
            // String.Contains is ordinal and case-sensitive, and a null message always gives
            // false.
            return (exceptionMessage != null && exceptionMessage.Contains(NO_DATA_EXCEPTION));
        }

        /** Check Whether Response Object returned invalid login credentials exception else return false*/
        public static bool IsInvalidLoginParams(string exceptionMessage)
        {
            return (exceptionMessage != null && exceptionMessage.Contains(INVALID_LOGIN_PARAMS));
        }

        /** Check Whether Response Object returned either network unreachable or connection timeout exception else return false*/
        public static bool IsNetworkUnreachableOrConnectionTimeout(string exceptionMessage)
        {
            return (exceptionMessage != null && (exceptionMessage.Contains(NETWORK_UNREACHABLE_EXCEPTION) || exceptionMessage.Contains(CONNECTION_TIMEOUT_EXCEPTION)));
        }

        /// <summary>
        /// Resolution order: a registered alias builds its own record. Otherwise a
        /// contract-specific or a continuation symbol pattern picks its record type. Any other
        /// symbol gets a plain ZEAliasRecord with false, which also covers aliases that were
        /// deleted while something still refers to them.
        /// </summary>
        public ZEAliasRecord GetZEAliasRecord(JalriVia kit, string zeAliasSymbol)
        {
            PrileZa zeAlias = GetZEAliasDataFor(zeAliasSymbol);
            if (zeAlias != null)
            {
                return zeAlias.CreateZEAliasRecord(kit);
            }

            if (IsContractSpecificDataAlias(zeAliasSymbol))
            {
                return new ZEContractSpecificRecord(kit, zeAliasSymbol);
            }
            if (IsContinuationDataAlias(zeAliasSymbol))
            {
                return new ZEContinuationRecord(kit, zeAliasSymbol);
            }

            //We can be here either because the user has deleted the zeAlias from the map or because the 
            //avalanche symbold we were tracking has changed to this ze alias...
            //We then just return a new ZEAliasRecord...

            return new ZEAliasRecord(kit, zeAliasSymbol, false);
        }

        /// <summary>
        /// Uses the same resolution order as GetZEAliasRecord. Only the plain fallback series has
        /// Init() called on it here; the registered alias and pattern cases return their objects as
        /// built.
        /// </summary>
        public ZEAliasTimeSeries GetZEAliasTimeSeriesFor(JalriVia kit, string symbol, Aggregation aggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, string timeTemplate, DateTime startTime, DateTime endTime, int nBars)
        {
            PrileZa zeAlias = GetZEAliasDataFor(symbol);
            if (zeAlias != null)
            {
                return zeAlias.CreateZEAliasTimeSeries(kit, aggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, startTime, endTime, nBars);
            }

            if (IsContractSpecificDataAlias(symbol))
            {
                return new ZEContractSpecificTimeSeries(kit, symbol, aggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, null, startTime, endTime, nBars);
            }
            if (IsContinuationDataAlias(symbol))
            {
                return new ZEContinuationTimeSeries(kit, symbol, aggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, null, startTime, endTime, nBars);
            }

            return new ZEAliasTimeSeries(kit, symbol, aggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, null, startTime, endTime, nBars).Init();
        }

        /// <summary>
        /// The match ignores case under the current culture, and the first alias in list order
        /// wins. Null or empty symbols return null without scanning.
        /// </summary>
        public PrileZa GetZEAliasDataFor(string zeAliasSymbol)
        {
            lock (this)
            {
                if (!String.IsNullOrEmpty(zeAliasSymbol))
                {
                    foreach (PrileZa zeAlias in myPrileZaList)
                    {
                        if (zeAlias.SymbolName.Equals(zeAliasSymbol, StringComparison.CurrentCultureIgnoreCase))
                        {
                            return zeAlias;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A new Regex is built on every call. IsMatch is not anchored, so the pattern may appear
        /// anywhere in the symbol. For example "ZE@CL_1 Z2024" matches: "ZE@", then letters, digits
        /// or '_', then whitespace, one of the listed letters and four digits.
        /// </summary>
        private bool IsContractSpecificDataAlias(string zeAliasSymbol)
        {
            if (String.IsNullOrEmpty(zeAliasSymbol))
            {
                return false;
            }

            var regex = new System.Text.RegularExpressions.Regex(CONTRACT_SPECIFIC_PATTERN);
            return regex.IsMatch(zeAliasSymbol);
        }

        private static string CONTRACT_SPECIFIC_PATTERN = "ZE@[\\da-zA-Z_]+\\s[FGHJKMNQUVXZ]\\d{4}";

        /// <summary>
        /// Matches "ZE@%", then a name of letters, digits or '_', then whitespace, one to three
        /// digits and '!'. For example "ZE@%ABC 12!" matches, and "ZE@%ABC 1234!" does not. As with
        /// the contract pattern, the match is not anchored.
        /// </summary>
        private bool IsContinuationDataAlias(string zeAliasSymbol)
        {
            if (String.IsNullOrEmpty(zeAliasSymbol))
            {
                return false;
            }

            var regex = new System.Text.RegularExpressions.Regex(CONTINUATION_SPECIFIC_PATTERN);
            return regex.IsMatch(zeAliasSymbol);

        }

        private static string CONTINUATION_SPECIFIC_PATTERN = "ZE@%[\\da-zA-Z_]+\\s\\d{1,3}\\!";


        /// <summary>
        /// Snapshots the per-key maps, clears all four per-key maps and lets every alias recreate
        /// its fields through CreateFields, calling OnFieldsMappingChanged once for each alias.
        /// Keys that no longer belong to any alias then lose their mappings and user map, and
        /// fields no longer held by any list in the snapshot leave the union lists. The field
        /// listeners are told last.
        /// </summary>
        private void UpdateZEFieldObjects()
        {
            bool equalToZero = false;
            int noOfFields = myStandardRecordFields.Count;
            // The copies are shallow: the dictionaries are new, but the field lists are the same
            // objects. Clearing the live maps does not empty these lists, which the removal pass
            // below still needs.
            var prevStdMap = new Dictionary<string, List<ZEStandardRecordField>>(myStandardRecordFieldsMap); // Copy in old fields
            var prevTSMap = new Dictionary<string, List<ZETimeSeriesField>>(myTimeSeriesFieldsMap); // Copy in old fields

            myStandardRecordFieldsMap.Clear();
            myTimeSeriesFieldsMap.Clear();
            myStandardFieldsToZEFieldsMap.Clear();
            mySeriesFieldsToZESeriesFieldsMap.Clear();

            var currentKeys = new List<string>();
            foreach (PrileZa prileZa in myPrileZaList)
            {
                string source = prileZa.DataSource.value;
                string report = prileZa.DataReport.value;
                string sourceReport = GenerateKey(source, report);
                currentKeys.Add(sourceReport);

                equalToZero = CreateFields(prileZa);

                if (myManagerListeners.Count > 0)
                {
                    foreach (RalraVelListener liz in myManagerListeners)
                    {
                        liz.OnFieldsMappingChanged(prileZa);
                    }
                }
            }

            // See if any source/report has been deleted - if so, remove fields from previous map!
            foreach(var key in prevStdMap.Keys)
            {
                if(!currentKeys.Contains(key))
                {
                    List<ZEStandardRecordField> removedStds = prevStdMap[key];
                    // Both snapshot maps hold the same keys, because CreateFields adds a key to
                    // both maps together or to neither, so this lookup finds the key whenever the
                    // record map has it.
                    List<ZETimeSeriesField> removedTss = prevTSMap[key];

                    // The time-series snapshot loses the key before its scan, so that scan looks
                    // only at other keys. The key's user-defined mapping is dropped as well, so
                    // removing every alias of a source-report pair also discards its saved
                    // mapping.
                    prevTSMap.Remove(key);
                    myStandardFieldsToZEFieldsMap.Remove(key);
                    mySeriesFieldsToZESeriesFieldsMap.Remove(key);
                    myUserDefinedStandardFieldsToZEFieldsMap.Remove(key);

                    var listOfLists = prevStdMap.Values;
                    var doomedZEStds = new List<object>();
                    var doomedZETss = new List<object>();

                    // A field is removed from the union list only when no list in the snapshot map
                    // still contains it. This keeps fields that are shared with a source-report
                    // key that is still in use.
                    foreach (var removed in removedStds)
                    {
                        bool safe = true;
                        foreach (var list in listOfLists)
                        {
                            if (list.Contains(removed))
                            {
                                safe = false;
                                break;
                            }
                        }

                        if (safe)
                        {
                            doomedZEStds.Add(removed);
                        }
                    }

                    foreach (var doomed in doomedZEStds)
                    {
                        myStandardRecordFields.Remove(doomed as ZEStandardRecordField);
                    }
                    doomedZEStds.Clear();

                    var listOfListsTS = prevTSMap.Values;
                    foreach (var removed in removedTss)
                    {
                        bool safe = true;
                        foreach (var list in listOfListsTS)
                        {
                            if (list.Contains(removed))
                            {
                                safe = false;
                                break;
                            }
                        }

                        if (safe)
                        {
                            doomedZETss.Add(removed);
                        }
                    }

                    foreach (var doomed in doomedZETss)
                    {
                        myTimeSeriesFields.Remove(doomed as ZETimeSeriesField);
                    }
                    doomedZETss.Clear();
                }
            }
            currentKeys.Clear();

            // Compares with noOfFields, taken before the rebuild. For example, going from 10 to 8
            // union fields notifies the listeners even when the final CreateFields call reported
            // nothing new.
            if (equalToZero || myStandardRecordFields.Count != noOfFields)
            {
                SendStandardRecordFields();

                //notify all listeners
                foreach (ObroTroListener liz in myFieldListeners)
                {
                    liz.OnFieldListChanged();
                }


            }

        }

        /// <summary>
        /// Returns true only when the alias produced a field object that was not yet in a union
        /// list. The dictionary from prileZa.CreateFields must contain entries for both field
        /// types, because a missing type makes the indexer throw, and the catch then turns that
        /// into false. Time-series fields are filed per key only when the alias also produced
        /// record fields.
        /// </summary>
        private bool CreateFields(PrileZa prileZa)
        {
            try
            {
                bool fieldListChanged = false;
                string key = prileZa.MyKey;
                Dictionary<Type, List<Object>> allFields = prileZa.CreateFields();

                List<ZEStandardRecordField> stdFieldsList = new List<ZEStandardRecordField>();
                if (allFields[typeof(ZEStandardRecordField)].Count > 0)
                {
                    foreach (Object obj in allFields[typeof(ZEStandardRecordField)])
                    {
                        stdFieldsList.Add((ZEStandardRecordField)obj);
                        if (!myStandardRecordFields.Contains(obj as ZEStandardRecordField))
                        {
                            myStandardRecordFields.Add((ZEStandardRecordField)obj);
                            fieldListChanged = true;
                        }
                    }
                }

                List<ZETimeSeriesField> tsFieldsList = new List<ZETimeSeriesField>();
                if (allFields[typeof(ZETimeSeriesField)].Count > 0)
                {
                    foreach (Object obj in allFields[typeof(ZETimeSeriesField)])
                    {
                        tsFieldsList.Add((ZETimeSeriesField)obj);
                        if (!myTimeSeriesFields.Contains(obj as ZETimeSeriesField))
                        {
                            myTimeSeriesFields.Add((ZETimeSeriesField)obj);
                            fieldListChanged = true;
                        }
                    }
                }

                if (stdFieldsList.Count > 0)
                {
                    if (myStandardRecordFieldsMap.ContainsKey(key))
                    {
                        List<ZEStandardRecordField> RecordFields = myStandardRecordFieldsMap[key];
                        foreach (ZEStandardRecordField stdField in stdFieldsList)
                        {
                            if (!RecordFields.Contains(stdField))
                            {
                                RecordFields.Add(stdField);
                            }
                        }
                    }
                    else
                    {
                        // When neither map has the key, the same list object goes into both the
                        // current map and, further down, the previous map. Later additions made
                        // through one map then also show in the other.
                        myStandardRecordFieldsMap[key] = stdFieldsList;
                    }

                    if (myTimeSeriesFieldsMap.ContainsKey(key))
                    {
                        List<ZETimeSeriesField> TimeSeriesFields = myTimeSeriesFieldsMap[key];
                        foreach (ZETimeSeriesField timeSriesField in tsFieldsList)
                        {
                            if (!TimeSeriesFields.Contains(timeSriesField))
                            {
                                TimeSeriesFields.Add(timeSriesField);
                            }
                        }
                    }
                    else
                    {
                        myTimeSeriesFieldsMap[key] = tsFieldsList;
                    }

                    // Update the most recent known fields-maps
                    if (myPrevStandardRecordFieldsMap.ContainsKey(key))
                    {
                        List<ZEStandardRecordField> RecordFields = myPrevStandardRecordFieldsMap[key];
                        foreach (ZEStandardRecordField stdField in stdFieldsList)
                        {
                            if (!RecordFields.Contains(stdField))
                            {
                                RecordFields.Add(stdField);
                            }
                        }
                    }
                    else
                    {
                        myPrevStandardRecordFieldsMap[key] = stdFieldsList;
                    }

                    if (myPrevTimeSeriesFieldsMap.ContainsKey(key))
                    {
                        List<ZETimeSeriesField> TimeSeriesFields = myPrevTimeSeriesFieldsMap[key];
                        foreach (ZETimeSeriesField timeSriesField in tsFieldsList)
                        {
                            if (!TimeSeriesFields.Contains(timeSriesField))
                            {
                                TimeSeriesFields.Add(timeSriesField);
                            }
                        }
                    }
                    else
                    {
                        myPrevTimeSeriesFieldsMap[key] = tsFieldsList;
                    }
                }

                return fieldListChanged;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Looks up the ZE field mapped to a standard RecordField or TimeSeriesField under the
        /// alias's key. It returns null when there is no mapping, when mapField is of another type,
        /// or when an exception such as a null alias is caught.
        /// </summary>
        public virtual object GetMapFor(PrileZa zeAlias, Object mapField)
        {
            try
            {
                if (mapField is RecordField)
                {
                    if (myStandardFieldsToZEFieldsMap.ContainsKey(zeAlias.MyKey) && myStandardFieldsToZEFieldsMap[zeAlias.MyKey].ContainsKey(mapField as RecordField))
                    {
                        return myStandardFieldsToZEFieldsMap[zeAlias.MyKey][mapField as RecordField];
                    }
                    return null;
                }
                if (mapField is TimeSeriesField)
                {
                    if (mySeriesFieldsToZESeriesFieldsMap.ContainsKey(zeAlias.MyKey) && mySeriesFieldsToZESeriesFieldsMap[zeAlias.MyKey].ContainsKey(mapField as TimeSeriesField))
                    {
                        return mySeriesFieldsToZESeriesFieldsMap[zeAlias.MyKey][mapField as TimeSeriesField];
                    }
                    return null;
                }
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// A missing key makes the indexer throw, which the catch turns into false. Matching is by
        /// ContainsValue on the ZE field.
        /// </summary>
        public virtual bool HasMapFor(PrileZa zeAlias, Object zeField)
        {
            try
            {
                if (zeField is ZEStandardRecordField)
                {
                    return myStandardFieldsToZEFieldsMap[zeAlias.MyKey].ContainsValue(zeField as ZEStandardRecordField);
                }
                if (zeField is ZETimeSeriesField)
                {
                    return mySeriesFieldsToZESeriesFieldsMap[zeAlias.MyKey].ContainsValue(zeField as ZETimeSeriesField);
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Reverse lookup: scans the key's mapping for an entry whose value is this very ZE field,
        /// compared by reference, and returns the standard field it feeds, or null.
        /// </summary>
        public virtual object GetValueFor(PrileZa zeAlias, Object zeField)
        {
            try
            {
                if (zeField is ZEStandardRecordField)
                {
                    Dictionary<RecordField, ZEStandardRecordField> stdFields = myStandardFieldsToZEFieldsMap.ContainsKey(zeAlias.MyKey) ? myStandardFieldsToZEFieldsMap[zeAlias.MyKey] : null;
                    if (stdFields != null)
                    {
                        foreach (KeyValuePair<RecordField, ZEStandardRecordField> entry in stdFields)
                        {
                            if (entry.Value == (ZEStandardRecordField)zeField)
                            {
                                return entry.Key;
                            }
                        }
                    }
                }
                else if (zeField is ZETimeSeriesField)
                {
                    Dictionary<TimeSeriesField, ZETimeSeriesField> tsFields = mySeriesFieldsToZESeriesFieldsMap.ContainsKey(zeAlias.MyKey) ? mySeriesFieldsToZESeriesFieldsMap[zeAlias.MyKey] : null;
                    if (tsFields != null)
                    {
                        foreach (KeyValuePair<TimeSeriesField, ZETimeSeriesField> entry in tsFields)
                        {
                            if (entry.Value == (ZETimeSeriesField)zeField)
                            {
                                return entry.Key;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
            return null;
        }

        private void SendStandardRecordFields()
        {
            myStandardRecordFields.ToArray();
        }

        /// <summary>
        /// Returns a new array on each call, typed as the base RecordField.
        /// </summary>
        public RecordField[] RecordFields
        {
            get
            {
                return myStandardRecordFields.ToArray();
            }
        }

        /// <summary>
        /// Returns the key's fields as filtered by the alias, which may be fewer than the key holds
        /// when several aliases share a source-report pair. It returns null for a null alias or an
        /// unknown key.
        /// </summary>
        public virtual List<ZEStandardRecordField> GetStandardFieldsFor(PrileZa alias)
        {
            if (alias == null)
            {
                return null;
            }
            string key = alias.MyKey;
            if (myStandardRecordFieldsMap.ContainsKey(key))
            {
                return alias.FilterZERecordFieldsBasedOnObservations(myStandardRecordFieldsMap[key]);
            }
            return null;
        }

        /**Returns the RecordFields supported by this alias*/
        public virtual List<RecordField> GetSupportedStandardFieldsFor(PrileZa alias)
        {
            if (alias == null)
            {
                return null;
            }

            List<ZEStandardRecordField> zeRecordFields = GetStandardFieldsFor(alias);
            if (zeRecordFields == null)
            {
                return null;
            }

            // Each ZE field is followed by the standard field it feeds, if any. DESCRIPTION,
            // LAST_TIME and ROOT are added at the end when missing. For example, ZE fields a
            // (mapped to CLOSE) and b give [a, CLOSE, b, DESCRIPTION, LAST_TIME, ROOT].
            List<RecordField> RecordFields = new List<RecordField>();
            foreach (ZEStandardRecordField zeField in zeRecordFields)
            {
                RecordFields.Add(zeField);
                RecordField stdField = (RecordField)GetValueFor(alias, zeField);
                if (stdField != null)
                {
                    RecordFields.Add( stdField );
                }
            }

            if (!RecordFields.Contains(StandardRecordFields.DESCRIPTION))
            {
                RecordFields.Add(StandardRecordFields.DESCRIPTION);
            }

            if (!RecordFields.Contains(StandardRecordFields.LAST_TIME))
            {
                RecordFields.Add(StandardRecordFields.LAST_TIME);
            }

            if (!RecordFields.Contains(StandardRecordFields.ROOT))
            {
                RecordFields.Add(StandardRecordFields.ROOT);
            }

            return RecordFields;
        }

        public virtual List<ZETimeSeriesField> GetTimeSeriesFieldsFor(PrileZa alias)
        {
            if (alias == null)
            {
                return null;
            }
            string key = alias.MyKey;
            if (myTimeSeriesFieldsMap.ContainsKey(key))
            {
                return alias.FilterZESeriesFieldsBasedOnObservations(myTimeSeriesFieldsMap[key]);
            }
            return null;
        }

        /**Returns the TimeSeriesFields supported by this alias*/
        public virtual List<TimeSeriesField> GetSupportedTimeSeriesFieldsFor(PrileZa alias)
        {
            if (alias == null)
            {
                return null;
            }

            List<ZETimeSeriesField> zeTimeSeriesFields = GetTimeSeriesFieldsFor(alias);
            if (zeTimeSeriesFields == null)
            {
                return null;
            }

            // Built like the record list above: each ZE field is followed by its mapped standard
            // series, but no fixed extras are added.
            List<TimeSeriesField> TimeSeriesFields = new List<TimeSeriesField>();
            foreach (ZETimeSeriesField zeField in zeTimeSeriesFields)
            {
                TimeSeriesFields.Add(zeField);
                TimeSeriesField stdField = (TimeSeriesField)GetValueFor(alias, zeField);
                if (stdField != null)
                {
                    TimeSeriesFields.Add(stdField);
                }
            }

            return TimeSeriesFields;
        }

        /**
         * Check whether the field already exists or not
         * */
        protected internal virtual ZEStandardRecordField CheckWhetherZEStandardFieldExist(string key, string observationID, Type className)
        {
            // Searches in three steps: the key's current fields by observation ID, then the key's
            // previous fields by observation ID, then the union list, where the type must match as
            // well. This lets a recreated alias reuse the field object it had before. It returns
            // null only when all three searches fail.
            List<ZEStandardRecordField> fields = myStandardRecordFieldsMap.ContainsKey(key) ? myStandardRecordFieldsMap[key] : null;
            if (fields != null)
            {
                foreach (ZEStandardRecordField field in fields)
                {
                    if (field.ObservationID.Equals(observationID))
                    {
                        return field;
                    }
                }
            }
            fields = myPrevStandardRecordFieldsMap.ContainsKey(key) ? myPrevStandardRecordFieldsMap[key] : null;
            if (fields != null)
            {
                foreach (ZEStandardRecordField field in fields)
                {
                    if (field.ObservationID.Equals(observationID))
                    {
                        return field;
                    }
                }
            }

            foreach (ZEStandardRecordField field in myStandardRecordFields)
            {
                if (field.ObservationID.Equals(observationID) && field.FieldType == className)
                {
                    return field;
                }
            }
            return null;
        }

        /**
         * Check whether the field already exists or not
         * */
        protected internal virtual ZETimeSeriesField CheckWhetherZETimeSeriesFieldExist(string key, string observationID, Type className)
        {
            // Uses the same three-step search as the record version: current key, previous key,
            // then the union list by observation ID and type.
            List<ZETimeSeriesField> fields = myTimeSeriesFieldsMap.ContainsKey(key) ? myTimeSeriesFieldsMap[key] : null;
            if (fields != null)
            {
                foreach (ZETimeSeriesField field in fields)
                {
                    if (field.ObservationID.Equals(observationID))
                    {
                        return field;
                    }
                }
            }

            fields = myPrevTimeSeriesFieldsMap.ContainsKey(key) ? myPrevTimeSeriesFieldsMap[key] : null;
            if (fields != null)
            {
                foreach (ZETimeSeriesField field in fields)
                {
                    if (field.ObservationID.Equals(observationID))
                    {
                        return field;
                    }
                }
            }

            foreach (ZETimeSeriesField field in myTimeSeriesFields)
            {
                if (field.ObservationID.Equals(observationID) && field.FieldType == className)
                {
                    return field;
                }
            }
            return null;
        }

        /**Container creating invokes this to store field for Mapping valid standard/timeseries fields */
        protected internal virtual void StoreZEFieldMap(string key, string observationID, string RecordFieldMapName, ZEStandardRecordField standardRecordField, ZETimeSeriesField timeSeriesField)
        {
            // A user mapping for this observation ID replaces the passed name. A null or empty
            // name, or a name that matches no standard record field, stores nothing. Otherwise the
            // standard field is mapped to the ZE record field, and its time-series counterpart, if
            // one exists, to the ZE series field.
            Dictionary<string, string> map = myUserDefinedStandardFieldsToZEFieldsMap.ContainsKey(key) ? myUserDefinedStandardFieldsToZEFieldsMap[key] : null;
            if (map != null && map.ContainsKey(observationID))
            {
                RecordFieldMapName = map[observationID];
            }

            if (!String.IsNullOrEmpty(RecordFieldMapName))
            {
                RecordField RecordField = GetStandardRecordFieldForName(RecordFieldMapName);
                if (RecordField != null)
                {
                    if (!myStandardFieldsToZEFieldsMap.ContainsKey(key))
                    {
                        myStandardFieldsToZEFieldsMap[key] = new Dictionary<RecordField, ZEStandardRecordField>();
                    }
                    myStandardFieldsToZEFieldsMap[key][RecordField] = standardRecordField;

                    //For Time Series Fields
                    TimeSeriesField TimeSeriesField = GetTimeSeriesFieldBasedOn(RecordField);
                    if (!mySeriesFieldsToZESeriesFieldsMap.ContainsKey(key))
                    {
                        mySeriesFieldsToZESeriesFieldsMap[key] = new Dictionary<TimeSeriesField, ZETimeSeriesField>();
                    }

                    if (TimeSeriesField != null)
                    {
                        mySeriesFieldsToZESeriesFieldsMap[key][TimeSeriesField] = timeSeriesField;
                    }
                }
            }
        }

        /// <summary>
        /// Compares names exactly and case-sensitively against StandardRecordFields.All, returns
        /// the first match, and returns null when none matches.
        /// </summary>
        public static RecordField GetStandardRecordFieldForName(string name)
        {
            foreach (RecordField standardField in StandardRecordFields.All)
            {
                if (standardField.Name == name)
                {
                    return standardField;
                }
            }
            return null;
        }

        /// <summary>
        /// Both CLOSE and LAST map to the Close series. When one key has both mapped, the later
        /// StoreZEFieldMap call decides which ZE series feeds Close. Standard fields not listed
        /// here return null and get no series mapping.
        /// </summary>
        private TimeSeriesField GetTimeSeriesFieldBasedOn(RecordField RecordField)
        {
            if (RecordField == StandardRecordFields.OPEN)
            {
                return StandardFields.Open;
            }
            if (RecordField == StandardRecordFields.HIGH)
            {
                return StandardFields.High;
            }
            if (RecordField == StandardRecordFields.LOW)
            {
                return StandardFields.Low;
            }
            if (RecordField == StandardRecordFields.CLOSE)
            {
                return StandardFields.Close;
            }
            if (RecordField == StandardRecordFields.BID)
            {
                return StandardFields.Bid;
            }
            if (RecordField == StandardRecordFields.ASK)
            {
                return StandardFields.Ask;
            }
            if (RecordField == StandardRecordFields.VOLUME)
            {
                return StandardFields.Volume;
            }
            if (RecordField == StandardRecordFields.OPEN_INT)
            {
                return StandardFields.OpenInterest;
            }
            if (RecordField == StandardRecordFields.MIDPOINT)
            {
                return StandardFields.MidPoint;
            }
            if (RecordField == StandardRecordFields.LAST)
            {
                return StandardFields.Close;
            }

            return null;
        }

        /// <summary>
        /// Passing null removes the key's mapping. Either way the flag is set, so the next
        /// PrileZaList assignment requests a search filter rebuild even when no alias changed. The
        /// field maps themselves are not rebuilt here.
        /// </summary>
        public virtual void SetUserDefinedFieldMapFor(string srcReportKey, Dictionary<string, string> fieldMap)
        {
            if (fieldMap != null)
            {
                myUserDefinedStandardFieldsToZEFieldsMap[srcReportKey] = fieldMap;
            }
            else
            {
                myUserDefinedStandardFieldsToZEFieldsMap.Remove(srcReportKey);
            }
            myisUserDefinedMappingsUpdated = true;
        }

        public virtual Dictionary<string, string> GetUserDefinedFieldMapFor(string srcReportKey)
        {
            // Uses the indexer directly, so a key without a mapping throws KeyNotFoundException
            // instead of returning null.
            return myUserDefinedStandardFieldsToZEFieldsMap[srcReportKey];
        }


        /// <summary>
        /// A null field list gives NOT_YET_DEFINED. A null name picks the alias default, or else
        /// the first field of a numeric or Price type, and returns null when the list is empty.
        /// Otherwise the first field whose Name or Caption matches, ignoring case, wins. Since ZE
        /// fields come before their mapped standard fields, a ZE field wins when both share a name.
        /// </summary>
        public virtual RecordField ResolveRecordField(PrileZa zeAlias, string fieldName)
        {
            List<RecordField> fieldsList = GetSupportedStandardFieldsFor(zeAlias);
            if (fieldsList == null)
            {
                return StandardRecordFields.NOT_YET_DEFINED;
            }

            if (fieldName == null)
            {
                RecordField def = zeAlias.DefaultRecordField;
                RecordField firstAcceptable = null;

                foreach (RecordField field in fieldsList)
                {
                    if (field.FieldType == typeof(double?) ||
                            field.FieldType == typeof(double) ||
                            field.FieldType == typeof(Price) ||
                            field.FieldType == typeof(int?) ||
                            field.FieldType == typeof(int) ||
                            field.FieldType == typeof(long?) ||
                            field.FieldType == typeof(long))
                    {
                        firstAcceptable = field;
                        break;
                    }
                }

                if (fieldsList.Count > 0)
                {
                    if (def == null)
                    {
                        return firstAcceptable;
                    }
                    return def;
                }
                else
                {
                    return null;
                }
            }

            foreach (RecordField field in fieldsList)
            {
                if (field is ZEStandardRecordField)
                {
                    if (string.Compare(field.Name, fieldName, true) == 0 ||
                            string.Compare(field.Caption, fieldName, true) == 0)
                    {
                        return field;
                    }
                }
                else
                {
                    if ((string.Compare(field.Name, fieldName, true) == 0) ||
                            (string.Compare(field.Caption, fieldName, true) == 0))
                    {
                        return field;
                    }
                }
            }

            return StandardRecordFields.NOT_YET_DEFINED;
        }

        /// <summary>
        /// Works like ResolveRecordField, except that Price is not an accepted default type. ZE
        /// series also match on InternalName, with invariant-culture case-insensitive comparison,
        /// while other series match only on Name.
        /// </summary>
        public virtual TimeSeriesField ResolveTimeSeriesField(PrileZa zeAlias, string fieldName)
        {
            List<TimeSeriesField> fieldsList = GetSupportedTimeSeriesFieldsFor(zeAlias);
            if (fieldsList == null)
            {
                return StandardFields.NOT_YET_DEFINED;
            }

            if (fieldName == null)
            {
                TimeSeriesField def = zeAlias.DefaultTimeSeriesField;
                TimeSeriesField firstAcceptable = null;

                foreach (TimeSeriesField field in fieldsList)
                {
                    if (field.FieldType == typeof(double?) ||
                            field.FieldType == typeof(double) ||
                            field.FieldType == typeof(int?) ||
                            field.FieldType == typeof(int) ||
                            field.FieldType == typeof(long?) ||
                            field.FieldType == typeof(long))
                    {
                        firstAcceptable = field;
                        break;
                    }
                }

                if (fieldsList.Count > 0)
                {
                    if (def != null)
                    {
                        return def;
                    }
                    return firstAcceptable;
                }
                else
                {
                    return null;
                }
            }

            foreach (TimeSeriesField field in fieldsList)
            {
                if (field is ZETimeSeriesField)
                {
                    if (((ZETimeSeriesField)field).InternalName.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase) ||
                            field.Name.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return field;
                    }
                }
                else
                {
                    if (string.Compare(field.Name, fieldName, true) == 0)
                    {
                        return field;
                    }
                }
            }

            return StandardFields.NOT_YET_DEFINED;
        }

        /// <summary>
        /// Example: with no entry for ("SRC", "REP"), or with a null argument, the result is 60.
        /// </summary>
        public virtual int GetRefreshIntervalFor(string dataSource, string dataReport)
        {
            if (dataSource != null && dataReport != null)
            {
                string key = GenerateKey(dataSource, dataReport);
                int? refreshInterval = mysrcRepToRefreshInterval.ContainsKey(key) ? mysrcRepToRefreshInterval[key] : null;
                if (refreshInterval != null)
                {
                    return refreshInterval.Value;
                }
            }
            return DEFAULT_INTERVAL;
        }

        public virtual int GetRefreshIntervalFor(PrileZa prileZa)
        {
            if (prileZa != null)
            {
                return GetRefreshIntervalFor(prileZa.DataSource.value, prileZa.DataReport.value);
            }
            return DEFAULT_INTERVAL;
        }

        /// <summary>
        /// Out-of-range values are ignored without a message, and so is a null source or report. A
        /// valid value notifies every alias whose source and report values equal the arguments
        /// exactly, iterating over a copy of the list.
        /// </summary>
        public virtual void SetRefreshIntervalFor(string dataSource, string dataReport, int refreshInterval)
        {
            if (dataSource != null && dataReport != null)
            {
                if (refreshInterval >= VALID_MIN_INTERVAL && refreshInterval <= VALID_MAX_INTERVAL)
                {
                    if (refreshInterval != DEFAULT_INTERVAL)
                    {
                        mysrcRepToRefreshInterval[GenerateKey(dataSource, dataReport)] = refreshInterval;
                    }
                    else
                    {
                        mysrcRepToRefreshInterval.Remove(GenerateKey(dataSource, dataReport));
                    }
                    foreach (PrileZa prileZa in new List<PrileZa>(myPrileZaList))
                    {
                        if (prileZa.DataSource.value.Equals(dataSource) && prileZa.DataReport.value.Equals(dataReport))
                        {
                            prileZa.RefreshIntervalChanged();
                        }
                    }
                }
            }
        }

        public virtual void SetRefreshIntervalFor(PrileZa prileZa, int refreshInterval)
        {
            if (prileZa != null)
            {
                SetRefreshIntervalFor(prileZa.DataSource.value, prileZa.DataReport.value, refreshInterval);
            }
        }

        /// <summary>
        /// Adds a "zelibraryfields" group tree to the properties. ".zelibraryfields.groups" lists
        /// the source labels, ".zelibraryfields.&lt;source&gt;.groups" lists the report labels of
        /// that source, and ".zelibraryfields.&lt;source&gt;.&lt;report&gt;.fields" lists each
        /// field's Name immediately followed by its ID, e.g. "Close7". Labels build the property
        /// paths, while values build the lookup key.
        /// </summary>
        public virtual void FillPropertyWithFields(Dictionary<string, string> fieldsSubProperties)
        {
            //Bail out if no new fields  o dr have been added
            if (myPrileZaList.Count == 0 || myStandardRecordFieldsMap.Count == 0)
            {
                return;
            }

            string groups = fieldsSubProperties.SafeGetString(".groups", "");
            if (!String.IsNullOrEmpty(groups))
            {
                groups += ",zelibraryfields";
            }
            else
            {
                groups = "zelibraryfields";
            }
            fieldsSubProperties[".groups"] = groups;
            string rootPrefix = ".zelibraryfields";
            fieldsSubProperties[rootPrefix + ".dkey"] = "RecordFields.groups.zelibfields";
            List<string> allDataSoruces = new List<string>();

            var allDataSources = CollectDataSourceAndReportGroups();
            foreach (var dataSource in allDataSources.Keys)
            {
                if (!allDataSoruces.Contains(dataSource.label))
                {
                    allDataSoruces.Add(dataSource.label);
                }

                string sourcePrefix = rootPrefix + "." + dataSource.label;
                var dataReports = allDataSources[dataSource];
                var nextGroupDataReportsSb = new StringBuilder();
                foreach (var dataReport in dataReports)
                {
                    string reportPrefix = sourcePrefix + "." + dataReport.label;
                    nextGroupDataReportsSb.Append(dataReport.label).Append(",");

                    string key = GenerateKey(dataSource.value, dataReport.value);
                    var fields = myStandardRecordFieldsMap.ContainsKey(key) ? myStandardRecordFieldsMap[key] : null;
                    if (fields != null && fields.Count > 0)
                    {
                        var fieldsStringBuilder = new StringBuilder();
                        foreach (var field in fields)
                        {
                            fieldsStringBuilder.Append(field.Name).Append(field.ID).Append(",");
                        }
                        // Removes the trailing comma. This is always possible because the Count
                        // check above guarantees at least one field was written.
                        fieldsStringBuilder.Remove(fieldsStringBuilder.Length - 1, 1);
                        fieldsSubProperties[reportPrefix + ".fields"] = fieldsStringBuilder.ToString();
                    }
                }
                // Every source from CollectDataSourceAndReportGroups has at least one report, so
                // there is always a trailing comma to remove.
                nextGroupDataReportsSb.Remove(nextGroupDataReportsSb.Length - 1, 1);
                fieldsSubProperties[sourcePrefix + ".groups"] = nextGroupDataReportsSb.ToString();
            }

            fieldsSubProperties[rootPrefix + ".groups"] = string.Join(",", allDataSoruces);
        }

        /// <summary>
        /// Gives labelValue equality by label and value, so that two aliases of the same source or
        /// report collapse into one dictionary key. The hash joins both parts with a separator that
        /// is the same for equal pairs.
        /// </summary>
        private class compLabelValue : labelValue
        {
            public compLabelValue(labelValue other)
            {
                this.label = other.label;
                this.value = other.value;
            }

            public override bool Equals(object obj)
            {
                var lv = obj as labelValue;
                if (lv == null)
                {
                    return false;
                }
                return lv.label == this.label && lv.value == this.value;
            }

            public override int GetHashCode()
            {
                return (label + "|sep|" + value).GetHashCode();
            }
        }

        /// <summary>
        /// Writes one line per record field in the union list, as
        /// "IDWM|type|name|caption|description" ending in '\n'. Text containing '|' or a newline is
        /// written unchanged.
        /// </summary>
        public void BuildTSFieldsList(StringBuilder sb)
        {
            foreach (var field in this.myStandardRecordFields)
            {
                sb.Append("IDWM").Append('|').Append(field.RtdFieldType).Append('|').Append(field.Name).Append('|').Append(field.Caption).Append('|').Append(field.Description).Append('\n');
            }
        }

        /// <summary>
        /// Writes nested braces with sorted InternalNames, e.g. "Src{RepA{a,b}RepB{}}". A report
        /// without time-series fields gets empty braces, and nothing separates adjacent sources or
        /// reports.
        /// </summary>
        public void BuildTSFieldsTree(StringBuilder sb)
        {
            var allDataSources = CollectDataSourceAndReportGroups();
            var tsFMap = myTimeSeriesFieldsMap;

            foreach (KeyValuePair<labelValue, List<labelValue>> pair in allDataSources)
            {
                labelValue source = pair.Key;

                sb.Append(source.label);
                sb.Append("{");
                foreach(var report in pair.Value)
                {
                    sb.Append(report.label);
                    sb.Append("{");
                    List<string> fieldNames = new List<string>();
                    // The key is built from the source and report values, as in other lookups.
                    string key = GenerateKey(source.value, report.value);
                    List<ZETimeSeriesField> fields = null;
                    if (tsFMap.TryGetValue(key, out fields))
                    {
                        foreach (ZETimeSeriesField f in fields)
                        {
                            fieldNames.Add(f.InternalName);
                        }
                    }

                    fieldNames.Sort();

                    sb.Append(string.Join(",", fieldNames));
                    sb.Append("}");
                }

                sb.Append("}");
            }
        }

        /// <summary>
        /// Groups the distinct sources and their distinct reports over a copy of the alias list.
        /// The returned dictionary is typed by the base class, but its keys are still
        /// compLabelValue objects, so its lookups keep the label-and-value equality.
        /// </summary>
        public virtual Dictionary<labelValue, List<labelValue>> CollectDataSourceAndReportGroups()
        {
            var allDataSources = new Dictionary<compLabelValue, List<compLabelValue>>();
            foreach (PrileZa prileZa in new List<PrileZa>(myPrileZaList))
            {
                // Find data source
                var dataSource = new compLabelValue(prileZa.DataSource);
                List<compLabelValue> dataReports = allDataSources.ContainsKey(dataSource) ? allDataSources[dataSource] : null;
                if (dataReports == null)
                {
                    dataReports = new List<compLabelValue>();
                    dataReports.Add(new compLabelValue(prileZa.DataReport));
                    allDataSources[dataSource] = dataReports;
                }
                else
                {
                    var otherDataReport = new compLabelValue(prileZa.DataReport);
                    if (!dataReports.Contains(otherDataReport))
                    {
                        dataReports.Add(otherDataReport);
                    }
                }
            }
            var returnValue = new Dictionary<labelValue, List<labelValue>>();
            foreach (var ds in allDataSources.Keys)
            {
                returnValue.Add(ds, allDataSources[ds].Select<compLabelValue, labelValue>(val => val).ToList());
            }
            return returnValue;
        }

        /// <summary>
        /// Adds one alias only when no alias with the same name exists, ignoring case. It creates
        /// that alias's fields without a full UpdateZEFieldObjects, notifies the field listeners
        /// only when new fields appeared, and then raises OnNewPrileZaCreated. The nested lock in
        /// GetZEAliasDataFor is taken by the same thread, so it does not block.
        /// </summary>
        public virtual PrileZa PrileZa
        {
            set
            {
                lock (this)
                {
                    if (GetZEAliasDataFor(value.SymbolName) == null)
                    {
                        myPrileZaList.Add(value);
                        if (CreateFields(value))
                        {
                            SendStandardRecordFields();
                            foreach (ObroTroListener liz in myFieldListeners)
                            {
                                liz.OnFieldListChanged();
                            }
                        }

                        foreach (RalraVelListener listener in myManagerListeners)
                        {
                            listener.OnNewPrileZaCreated(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Iterates over a copy, so a listener may remove itself during the callback.
        /// </summary>
        public virtual void AutomaticCreationError(string zeSymbolName, string errorMessage)
        {
            lock (this)
            {
                foreach (RalraVelListener listener in new List<RalraVelListener>(myManagerListeners))
                {
                    listener.OnAutomaticAliasCreationError(zeSymbolName, errorMessage);
                }
            }
        }

        public virtual void FireFieldListChanged()
        {
            lock (this)
            {
                foreach (ObroTroListener liz in myFieldListeners)
                {
                    liz.OnFieldListChanged();
                }
            }

        }

        public virtual List<ZECurveData> CurveData
        {
            get
            {
                return myZECurves;
            }
        }

        /// <summary>
        /// For a registered alias, the answer depends only on whether it is a ZECurveAlias.
        /// Otherwise the symbol must equal a cached curve symbol exactly, including case and the
        /// "ZE@" prefix.
        /// </summary>
        public virtual bool IsCurveSymbol(string symbol)
        {
            PrileZa alias = GetZEAliasDataFor(symbol);
            if (alias == null)
            {
                foreach (ZECurveData curve in myZECurves)
                {
                    if (curve.Symbol.Equals(symbol))
                    {
                        return true;
                    }
                }
                return false;
            }
            return (alias is ZECurveAlias);
        }

        /// <summary>
        /// Replaces the cached curves under the list lock with the curves from the response that
        /// carry a symbol property. Each symbol gets the prefix and is upper-cased, and a missing
        /// description becomes "". The list is written to the temp file after the lock is released,
        /// and SaveCurves takes the lock again to write it.
        /// </summary>
        private class SelvaLixHandlerAnonymousInnerClassHelper : SelvaLixHandler<curveBean[]>
        {
            private readonly RalraVel outerInstance;

            public SelvaLixHandlerAnonymousInnerClassHelper(RalraVel outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public virtual void OnResponse(SelvaLix<curveBean[]> response)
            {
                lock (outerInstance.myZECurves)
                {
                    outerInstance.myZECurves.Clear();
                    foreach (curveBean curve in response.ResponseData)
                    {

                        labelValue[] properties = curve.properties;
                        if (properties == null)
                        {
                            properties = new labelValue[0];
                        }
                        string curveName = null, curveDesc = null;
                        foreach (labelValue property in properties)
                        {
                            if (ZECurveAlias.CURVE_SYMBOL_PROPERTY.Equals(property.label))
                            {
                                curveName = property.value;
                            }
                            if (ZECurveAlias.CURVE_DESC_PROPERTY.Equals(property.label))
                            {
                                curveDesc = property.value;
                            }
                        }
                        if (curveName != null)
                        {
                            ZECurveData zeCurve = new ZECurveData(outerInstance);
                            zeCurve.Symbol = ZESYMBOL_PREFIX + curveName.ToUpper();
                            zeCurve.Category = "Curves";
                            zeCurve.Description = curveDesc == null ? "" : curveDesc;
                            outerInstance.myZECurves.Add(zeCurve);
                        }
                    }
                }
                outerInstance.SaveCurves();
            }
        }

        /// <summary>
        /// Nothing is requested unless the provider status is Ok, so the curves from disk or an
        /// earlier response stay in use.
        /// </summary>
        public virtual void ReloadCurves()
        {
            if (ZenviNexProvider.StatusCode != StatusCode.Ok)
            {
                return;
            }
            ZenviNexProvider.FindCurves(null, new SelvaLixHandlerAnonymousInnerClassHelper(this));
        }

        /// <summary>
        /// Overwrites the temp file with one "symbol|description" line per curve. IO errors are
        /// ignored, so the cache may stay as it was. A description containing '|' is cut at that
        /// character when LoadCurves reads the file again.
        /// </summary>
        private void SaveCurves()
        {
            StreamWriter writer = null;
            try
            {
                writer = new StreamWriter(Path.GetTempPath() + CURVES_FILE_NAME);
                lock (myZECurves)
                {
                    foreach (ZECurveData curve in myZECurves)
                    {
                        writer.WriteLine(curve.Symbol + "|" + curve.Description);
                    }
                }
            }
            catch (IOException) { }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads every line first and only then takes the list lock to swap the contents, so the
        /// lock is not held during file IO. Part 0 becomes the symbol and part 1 the description,
        /// and any further parts are ignored. A line without '|' keeps the default "" description,
        /// and an empty line gives a curve with an empty symbol.
        /// </summary>
        private void LoadCurves()
        {
            if (!File.Exists(Path.GetTempPath() + CURVES_FILE_NAME))
            {
                return;
            }

            StreamReader reader = null;
            try
            {
                if (!File.Exists(Path.GetTempPath() + CURVES_FILE_NAME))
                {
                    return;
                }

                reader = new StreamReader(Path.GetTempPath() + CURVES_FILE_NAME);
                List<string> data = new List<string>();
                while (!reader.EndOfStream)
                {
                    data.Add(reader.ReadLine());
                }
                lock (myZECurves)
                {
                    myZECurves.Clear();
                    foreach (string d in data)
                    {
                        string[] fields = d.Split('|');
                        ZECurveData curveData = new ZECurveData(this);
                        curveData.Category = "Curves";
                        for (int i = 0; i < fields.Length; i++)
                        {
                            switch (i)
                            {
                                case 0:
                                {
                                    curveData.Symbol = fields[i];
                                    break;
                                }
                                case 1:
                                {
                                    curveData.Description = fields[i];
                                    break;
                                }
                            }
                        }
                        myZECurves.Add(curveData);
                    }
                }
                return;
            }
            catch (FileNotFoundException) { return; }
            catch (IOException) { return; }
            finally
            {
                if (reader != null)
                {
                    try
                    {
                        reader.Close();
                        reader.Dispose();
                    }
                    catch (IOException) { }
                }
            }
        }

        /// <summary>
        /// Plain holder for one cached curve. All three texts start as "" and never become null
        /// through LoadCurves or the response handler.
        /// </summary>
        public class ZECurveData
        {
            private readonly RalraVel outerInstance;

            public ZECurveData(RalraVel outerInstance)
            {
                this.outerInstance = outerInstance;
            }
            internal string symbol = "";
            internal string category = "";
            internal string description = "";

            public virtual string Symbol
            {
                get
                {
                    return symbol;
                }
                set
                {
                    symbol = value;
                }
            }

            public virtual string Category
            {
                get
                {
                    return category;
                }
                set
                {
                    category = value;
                }
            }

            /// <summary>
            /// Returns "Undefined" when the category is null, empty or only whitespace. For
            /// example, a category of "  " gives "Undefined".
            /// </summary>
            public virtual string CategoryUndef
            {
                get
                {
                    if (category != null && !"".Equals(category.ToString().Trim()))
                    {
                        return category;
                    }
                    return "Undefined";
                }
            }

            public virtual string Description
            {
                get
                {
                    return description;
                }
                set
                {
                    description = value;
                }
            }
        }

        /// <summary>
        /// Get-or-create under the dictionary lock, so concurrent callers asking for the same name
        /// receive the same object. Entries remain until RemoveZEAutomaticCreationObjectFor is
        /// called.
        /// </summary>
        public virtual ZEAutomaticAliasCreation GetZEAutomaticCreationObject(string zeSymbolName)
        {

            lock (myZENameToAutomaticObject)
            {
                ZEAutomaticAliasCreation automaticCreation = myZENameToAutomaticObject.ContainsKey(zeSymbolName) ? myZENameToAutomaticObject[zeSymbolName] : null;
                if (automaticCreation == null)
                {
                    automaticCreation = new ZEAutomaticAliasCreation(myKit);
                    myZENameToAutomaticObject[zeSymbolName] = automaticCreation;
                }

                return automaticCreation;
            }
        }

        public virtual void RemoveZEAutomaticCreationObjectFor( string zeSymbolName )
        {
            lock( myZENameToAutomaticObject )
            {
                myZENameToAutomaticObject.Remove( zeSymbolName );
            }
        }

        /// <summary>
        /// Takes the first "ze.itemN." entry whose "ds" and "dr" equal the IDs and reads its
        /// "fields" text: entries separated by ';', each made of six comma-separated parts,
        /// name,caption,desc,type,id,mapping. An existing field with the same id is reused, and a
        /// user mapping replaces the mapping name. outMap receives each field with its standard
        /// field, or null. Any parse error returns null and may leave outMap partly filled.
        /// </summary>
        public virtual List <ZEStandardRecordField> GetFieldsDescriptionFor(string dataSourceID, string dataReportID, Dictionary <ZEStandardRecordField, RecordField> outMap)
        {
            Dictionary<string, string> zedSubProps = myAllProperties.GetSubProperties( myZEFIELD_PREFIX );
            int count = zedSubProps.SafeGetInt("count", 0);

            string fieldsStrAsRead = null;
            string keyForDataSourceReportPair = GenerateKey( dataSourceID, dataReportID );

            //
            // Retrieves fields of description recorded last using workbook display.
            //
            for ( int i = 0; i < count; i++ )
            {
                string itemPrefix = "item" + i.ToString() + ".";
                string dataSourceStr = zedSubProps.SafeGetString(itemPrefix + "ds", null);
                string dataReportStr = zedSubProps.SafeGetString(itemPrefix + "dr", null);
                if ( (dataSourceStr != null) && (dataReportStr != null) && dataSourceID.Equals(dataSourceStr) && dataReportID.Equals(dataReportStr))
                {
                    string fieldsPropName = itemPrefix + "fields";
                    fieldsStrAsRead = zedSubProps.SafeGetString(fieldsPropName, null);
                    break;
                }
            }
            if ( fieldsStrAsRead != null )
            {
                try
                {
                    //
                    // Parses the field description and builds list of standard fields consituting the descriptor.
                    //
                    string[] fieldDescSplit = fieldsStrAsRead.Split( ';' );
                    List <ZEStandardRecordField> fields = new List <ZEStandardRecordField>();
                    for ( int i = 0; i < fieldDescSplit.Length; i++ )
                    {
                        string[] split = fieldDescSplit[i].Split( ',' );
                        string obName = split[0];
                        string obCaption = split[1];
                        string obDesc = split[2];
                        string obType = split[3];
                        string obId = split[4];
                        string fieldMapping = split[5];

                        // Type.GetType returns null for a type name it cannot resolve. The third
                        // search step then finds only fields whose FieldType is null, and a new
                        // field is created with a null type.
                        ZEStandardRecordField zef = CheckWhetherZEStandardFieldExist(keyForDataSourceReportPair, obId, Type.GetType(obType));
                        if (zef == null)
                        {
                            zef = new ZEStandardRecordField(obName, obCaption, obDesc, Type.GetType(obType), obId);
                        }
                        fields.Add( zef );

                        Dictionary <string, string> obIDToStdFieldsMap = myUserDefinedStandardFieldsToZEFieldsMap.ContainsKey(keyForDataSourceReportPair) ? myUserDefinedStandardFieldsToZEFieldsMap[keyForDataSourceReportPair] : null;
                        if ((obIDToStdFieldsMap != null) && obIDToStdFieldsMap.ContainsKey(obId))
                        {
                            fieldMapping = obIDToStdFieldsMap[obId];
                        }
                        RecordField standardFieldsToMap = GetStandardRecordFieldForName(fieldMapping);

                        outMap[zef] = standardFieldsToMap;
                    }
                    return fields;
                }
                catch ( Exception ) { }
            }
            return null;
        }
    }
}
