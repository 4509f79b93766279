/*
 * Connects to a remote dataset service, loads its dataset definitions, publishes the derived
 * active fields and time-series fields into the shared static StandardActiveFields and
 * StandardFields, and serves dataset lookups from one process-wide instance. Initialize must
 * succeed before the per-symbol cache, token updates and push handling do any work. After that,
 * the push notifier calls HandlePushNotificationEvent with new dataset definitions.
 * NewDatasetsReceived diffs them by name against the current fields and datasets through
 * collectDifference. It updates fields in place, swaps in the new dataset collection, moves
 * per-dataset listeners onto the replacement objects and notifies per-dataset and global
 * listeners.
 */
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter.liberator.data;
using com.dallezo.jmafkit.marketcenter.liberator.data.@event;
using com.dallezo.jmafkit.marketcenter.liberator.data.pushnotiferevent;
using com.dallezo.jmafkit.marketcenter.liberator.objects;
using CommonUtility;
using RenviRio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalleZo.Avalanche;
using LoadActiveFieldsResult = System.ValueTuple<System.Collections.Generic.HashSet<com.dallezo.jmaf.tuple.ActiveField>, System.Collections.Generic.HashSet<com.dallezo.jmaf.tuple.ActiveField>>;

namespace com.dallezo.jmafkit.marketcenter.liberator
{
    /// <summary>
    /// Singleton hub that owns the loader, the push notifier, the current dataset collection and
    /// the listener registries; it registers itself with the notifier as its push handler.
    /// </summary>
    public class LiberatorService : ICQDatasetPushNotifier_IPushNotificationHandler
    {
        /// <summary>
        /// Set true only at the end of a fully successful Initialize; SetToken, CacheDatasetsFor
        /// and IsCloudQuantSymbol rely on it to know that the loader and notifier exist.
        /// </summary>
        private bool myIsInitialized = false;
        private bool myUseSsoToken = true;

        private LiberatorDataLoader myLiberatorLoader = null;
        private ICQDatasetPushNotifier myDatasetPushNotifier = null;
        /// <summary>
        /// Starts as an empty collection so that lookups and ForEach made before Initialize, or
        /// after a failed one, run against no datasets instead of a null reference.
        /// </summary>
        private LiberatorDataSetsCollection myDataSets = LiberatorDataSetsCollection.CreateEmpty();
        /// <summary>
        /// Caches, per symbol, the names of the datasets that cover it; holding names rather than
        /// objects lets GetDatasetsFor resolve them against whatever collection is current after
        /// pushes replace dataset objects.
        /// </summary>
        private Dictionary<string, HashSet<string>> mySymbolToDatasets = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// Per-dataset listeners keyed by the dataset object itself; UpdateCloudQuantDatasets moves
        /// a listener set to the replacement object when a dataset changes and drops it when a
        /// dataset is deleted.
        /// </summary>
        private readonly Dictionary<CloudQuantDataSet, HashSet<ICloudQuantDatasetListener>> myDatasetListeners = new Dictionary<CloudQuantDataSet, HashSet<ICloudQuantDatasetListener>>();
        private readonly HashSet<IGlobalCloudQuantDatasetListener> myGlobalDatasetListeners = new HashSet<IGlobalCloudQuantDatasetListener>();

        public virtual CloudQuantDataSet GetCQDataSetByName(string name)
        {
            return myDataSets.GetCQDataSetByName(name);
        }

        public virtual CloudQuantDataSet GetDataSetBy(string code)
        {
            return myDataSets.GetCQDataSetByCode(code);
        }

        public virtual void ForEach(Action<CloudQuantDataSet> consumer)
        {
            myDataSets.ForEach(consumer);
        }

        public virtual ICQRecordDataLoader RecordDataLoader
        {
            get { return myLiberatorLoader; }
        }

        public virtual ICQDataSetsLoader DataSetsLoader => myLiberatorLoader;

        /// <summary>
        /// The single shared instance comes from the nested holder; the private constructor keeps
        /// other code from creating more.
        /// </summary>
        public static LiberatorService Instance => MyHolder.myInstance;

        /// <summary>
        /// Names are compared case-insensitively, so an entry named "concordance" or "Concordance"
        /// is left out of the list.
        /// </summary>
        public List<string> GetDatasetNames()
            => myDataSets.DataSets.Select(x => x.Name).Where(x => !string.Equals(x, "concordance", StringComparison.OrdinalIgnoreCase)).ToList();

        /// <summary>
        /// The same exclusion is applied to titles, so only a title equal to "concordance" in any
        /// case is dropped, not the title of a dataset with that name.
        /// </summary>
        public List<string> GetDatasetTitles()
            => myDataSets.DataSets.Select(x => x.Title).Where(x => !string.Equals(x, "concordance", StringComparison.OrdinalIgnoreCase)).ToList();

        public static bool Enabled => EnablementsHandler.Instance.AllowConnectPlus;

        public virtual bool Initialized => myIsInitialized;

        /// <summary>
        /// Explicit url, user name and token arguments win over the session properties; when the
        /// feature is disabled the call returns and leaves the current state as it is.
        /// </summary>
        public virtual void Initialize(JavaProperties sessionProps, Session session, string cqurl = null, string cqusername = null, string cqtoken = null)
        {
            if (!Enabled)
                return;

            // With no session nothing can be loaded, so the collection is reset to empty and the
            // service stays uninitialized.
            if (session == null)
            {

                myDataSets = LiberatorDataSetsCollection.CreateEmpty();
                if (sLogger.DebugEnabled)
                    sLogger.debug("LiberatorService.initialized() -> For some reason ICE Launcher session is null, empty data sets are created.");
                return;
            }
            mySession = session;

            // The meta-field layout comes from the session properties and falls back to the
            // built-in JSON default when the property is absent.
            LiberatorDataLoader.SetMetaFields(sessionProps.GetProperty("cloudquant.metafields", "{\"number_of_metadata_fields\":5,\"symbol_column\":\"symbol\",\"dataset_column\": \"dataset\"}"));
            string username = cqusername ?? sessionProps.GetProperty("cloudquant.username", null);
            string token = cqtoken ?? sessionProps.GetProperty("cloudquant.token", null);

            if (sLogger.DebugEnabled)
                sLogger.debug("LiberatorService.initialized() -> Initialization started");
            DateTime start = DateTime.UtcNow;

            try
            {
                string url = cqurl ?? "https://ivy.cloudquant.io";
                // The same pfx property, credentials and url are given to the push notifier below,
                // so both connections authenticate alike.
                myLiberatorLoader = new LiberatorDataLoader(session, url, sessionProps.GetProperty("cloudquant.pfx", null), username, token);

                var dataSets = myLiberatorLoader.LoadDataSetsFromServer();

                // Item1 holds the regular active fields and Item2 the meta ones; only Item1 is
                // published, and Item2 is only logged.
                LoadActiveFieldsResult activeFields = CloudQuantFieldsLoader.LoadActiveFields(dataSets);
                if (sLogger.DebugEnabled)
                {
                    sLogger.debug("LiberatorService.initialize() -> Active fields: " + string.Join(", ", activeFields.Item1));
                    sLogger.debug("LiberatorService.initialize() -> Meta active fields: " + string.Join(", ", activeFields.Item2));
                }
                // The static field registries are filled before the dataset collection is swapped
                // in, so code reading them sees the new fields first.
                StandardActiveFields.CloudQuantFields = activeFields.Item1.ToArray();

                HashSet<TimeSeriesField> timeSeriesFields = CloudQuantFieldsLoader.LoadTimeSeriesFields(dataSets);
                if (sLogger.DebugEnabled)
                    sLogger.debug("LiberatorService.initialize() -> Time series fields: " + string.Join(", ", timeSeriesFields));
                StandardFields.CloudQuantFields = timeSeriesFields;

                myDataSets = LiberatorDataSetsCollection.Create(dataSets);
                if (sLogger.DebugEnabled)
                {
                    foreach (CloudQuantDataSet cDS in myDataSets.DataSets)
                        sLogger.debug(cDS.Name);
                }

                myDatasetPushNotifier = new LiberatorDatasetPushNotifier(mySession, url, sessionProps.GetProperty("cloudquant.pfx", null),
                    username, token, myLiberatorLoader);
                // The handler is registered only after myDataSets is filled, so the first push is
                // diffed against loaded datasets and not against the empty collection.
                myDatasetPushNotifier.StartListening().AddPushNotificationHandler(this);

                // Reached only if every step above succeeded; any exception leaves this false.
                myIsInitialized = true;
            }
            catch (Exception e)
            {
                sLogger.error("LiberatorService.initialize() -> GarnoZo not initialized, error: " + e.Message);
                // On failure the datasets are reset to empty, but static field registries already
                // assigned above keep their new values.
                myDataSets = LiberatorDataSetsCollection.CreateEmpty();
            }
            if (sLogger.DebugEnabled)
                sLogger.debug(string.Format("LiberatorService.initialized() -> Initialization finished in: {0} sec", (DateTime.UtcNow - start).TotalSeconds));
        }

        /// <summary>
        /// Each resource is disposed only if Initialize got far enough to create it.
        /// </summary>
        public virtual void Dispose()
        {
            if (myLiberatorLoader != null)
                myLiberatorLoader.Dispose();
            if (myDatasetPushNotifier != null)
                myDatasetPushNotifier.Dispose();
        }

        public void SetToken(string token)
        {
            // Without initialization the loader or notifier may be null, so the token is silently
            // ignored.
            if (!myIsInitialized)
                return;
            myLiberatorLoader.SsoToken = token;
            myDatasetPushNotifier.SsoToken = token;
        }

        /// <summary>
        /// The input is trimmed and upper-cased first, so " cq@abc " becomes "CQ@ABC" and matches;
        /// a symbol counts only while the feature is enabled and the shared instance is
        /// initialized.
        /// </summary>
        public static bool IsCloudQuantSymbol(string symbol)
        {
            symbol = symbol.Trim().ToUpper();
            return Enabled && Instance.Initialized && (symbol.StartsWith("CQ@") || symbol.StartsWith("CQ^"));
        }

        private static readonly RenviRio.Logger sLogger = LoggerFactory.GetLogger(typeof(LiberatorService));

        /// <summary>
        /// The record is handed this service so it can query datasets; removeFunc is passed through
        /// for the record's own removal handling.
        /// </summary>
        public virtual CloudQuantActiveRecord GetCloudQuantRecord(string symbol, bool isSnapshot, Action<string> removeFunc)
        {
            return new CloudQuantActiveRecord(symbol, isSnapshot, this, removeFunc).Initialize();
        }

        public virtual CloudQuantTimeSeries GetCloudQuantTimeSeries(TimeSeriesParameters parameters, Action<string, TimeSeries> removeFunc)
        {
            return new CloudQuantTimeSeries(parameters, this, removeFunc).Initialize();
        }

        /// <summary>
        /// whenDone always runs exactly once per call: right away when disabled, uninitialized or
        /// already cached, otherwise from the success or failure callback of the asynchronous
        /// request.
        /// </summary>
        public void CacheDatasetsFor(string iceSymbol, Action whenDone)
        {
            if (!Enabled || !Instance.Initialized || mySymbolToDatasets.ContainsKey(iceSymbol))
            {
                whenDone();
                return;
            }

            // The symbol gets no cache entry until a response arrives, so GetDatasetsFor returns
            // an empty set for it until then.
            ICQRecordDataLoader_RecordDataLoaderContext loaderContext = myLiberatorLoader.RequestRecordDatasets(-1, iceSymbol);

            loaderContext.OnSuccess += (dataEvent) =>
            {
                mySymbolToDatasets[iceSymbol] = ((RecordDatasetsEvent)dataEvent).Datasets.Select(ds => ds.Name).ToHashSet();
                whenDone();
            };
            loaderContext.OnFailure += (erroraEvent) =>
            {
                // A failed request caches an empty set, so later calls for the symbol hit the
                // cache and do not send a new request.
                mySymbolToDatasets[iceSymbol] = new HashSet<string>();
                whenDone();
            };
        }

        /// <summary>
        /// Null, blank or uncached symbols yield an empty set; cached names that no longer match a
        /// current dataset resolve to null and are filtered out.
        /// </summary>
        public HashSet<CloudQuantDataSet> GetDatasetsFor(string iceSymbol)
        {
            if (string.IsNullOrWhiteSpace(iceSymbol))
                return new HashSet<CloudQuantDataSet>();

            if (!mySymbolToDatasets.ContainsKey(iceSymbol))
                return new HashSet<CloudQuantDataSet>();

            return mySymbolToDatasets.SafeGet(iceSymbol)
                .Select(ds => GetCQDataSetByName(ds))
                .Where(res => res != null)
                .ToHashSet();
        }

        private void resetSymbolToDatasetsCache()
        {
            mySymbolToDatasets.Clear();
        }

        /// <summary>
        /// Adding the same listener twice for a dataset has no effect.
        /// </summary>
        public virtual void AddDatasetListenerFor(CloudQuantDataSet dataset, ICloudQuantDatasetListener listener)
        {
            if (dataset == null || listener == null) return;
            if (!myDatasetListeners.ContainsKey(dataset))
                myDatasetListeners[dataset] = new HashSet<ICloudQuantDatasetListener>();
            if (myDatasetListeners[dataset].Contains(listener))
                return;
            myDatasetListeners[dataset].Add(listener);
        }

        /// <summary>
        /// An unknown dataset gets an empty listener set created before the membership check, then
        /// the method returns.
        /// </summary>
        public virtual void RemoveDatasetListenerFor(CloudQuantDataSet dataset, ICloudQuantDatasetListener listener)
        {
            if (dataset == null || listener == null) return;
            if (!myDatasetListeners.ContainsKey(dataset))
                myDatasetListeners[dataset] = new HashSet<ICloudQuantDatasetListener>();
            if (!myDatasetListeners[dataset].Contains(listener))
                return;
            myDatasetListeners[dataset].Remove(listener);
        }

        /// <summary>
        /// Returns the dataset that passes the filter and has the latest LastUpdateTime, skipping
        /// entries whose time is DateTime.MinValue; for times 10:00 and 12:00 the 12:00 one wins,
        /// and null comes back when none qualifies or the set is null or empty.
        /// </summary>
        public static CloudQuantDataSet FilterLatestDataset(HashSet<CloudQuantDataSet> cqDatasets, Predicate<CloudQuantDataSet> filter)
        {
            if (cqDatasets == null || cqDatasets.Count == 0) return null;
            CloudQuantDataSet cqLatest = null;
            DateTime latest = DateTime.MinValue;
            foreach (CloudQuantDataSet cq in cqDatasets)
            {
                // The strict greater-than keeps the first dataset seen on equal times, and HashSet
                // enumeration order is not defined.
                if (filter(cq) && cq.LastUpdateTime != DateTime.MinValue && cq.LastUpdateTime > latest)
                {
                    latest = cq.LastUpdateTime;
                    cqLatest = cq;
                }
            }
            return cqLatest;
        }

        public virtual void AddDatasetListener(IGlobalCloudQuantDatasetListener listener)
        {
            if (listener == null || myGlobalDatasetListeners.Contains(listener))
                return;
            myGlobalDatasetListeners.Add(listener);
        }

        public virtual void RemoveDatasetListener(IGlobalCloudQuantDatasetListener listener)
        {
            if (listener == null || !myGlobalDatasetListeners.Contains(listener))
                return;
            myGlobalDatasetListeners.Remove(listener);
        }

        /// <summary>
        /// Writes the dataset menu into a properties tree: the "cloudquant" group is appended to
        /// .groups, and each dataset gets a .dkey holding its title and a .fields list of its
        /// active field names.
        /// </summary>
        private void FillPropertiesWithFields(JavaProperties fieldsSubProperties)
        {
            if (myDataSets.Empty)
                return;

            string groups = fieldsSubProperties.GetProperty(".groups", "");
            // An existing ".groups" value "a,b" becomes "a,b,cloudquant"; an empty one becomes
            // just "cloudquant".
            if (!String.IsNullOrEmpty(groups))
                groups += ",cloudquant";
            else
                groups = "cloudquant";
            fieldsSubProperties.SetProperty(".groups", groups);

            fieldsSubProperties.SetProperty(".cloudquant.dkey", "Data Integration");

            StringBuilder sbGroups = new StringBuilder();
            foreach (CloudQuantDataSet ds in myDataSets.DataSets)
            {
                sbGroups.Append(ds.Name).Append(',');
                string prefix = ".cloudquant." + ds.Name;
                fieldsSubProperties.SetProperty(prefix + ".dkey", ds.Title);
                fieldsSubProperties.SetProperty(prefix + ".fields", String.Join(",", ds.ActiveFields.Select(x => x.Name)));
            }
            // Each name was appended with a trailing comma, so the last character is cut: "X,Y,"
            // becomes "X,Y"; at least one dataset must have been appended for this Substring to be
            // valid.
            fieldsSubProperties.SetProperty(".cloudquant.groups",
                sbGroups.ToString().Substring(0, sbGroups.Length - 1));
        }

        /// <summary>
        /// Static flag raised after every push of new datasets, even when no difference was found.
        /// </summary>
        public static bool InvalidateSymbolLookup = false;

        public void HandlePushNotificationEvent(ICQDatasetPushNotifier_IPushNotificationEvent evt)
        {

            // Only newDatasetsReceived events are handled; any other event type is ignored.
            switch (evt.EventType)
            {
                case ICQDatasetPushNotifier_EventType.newDatasetsReceived:
                    NewDatasetsReceived(((NewDatasetsReceivedEvent)evt).CqDictionary);
                    break;
            }

        }

        private void NewDatasetsReceived(Dictionary<string, object> cqDictionary)
        {
            // Active fields are keyed by Name here, so a renamed field appears as one deletion
            // plus one addition instead of a change.
            var activeFieldsDifference = collectFields(
                new HashSet<ActiveField>(StandardActiveFields.CloudQuantFields),
                CloudQuantFieldsLoader.LoadActiveFields(cqDictionary).Item1,
                // *****************************************************************
                // ActieFields may change name, in order to compare we need to force
                // using Name
                // *****************************************************************
                fld => fld.Name,
                (f1, f2) => AreFieldsEqual(f1, f2));
            // Fields are updated before datasets so that dataset listeners notified later already
            // see the new field definitions.
            if (activeFieldsDifference.somethingChanged)
                UpdateCloudQuantActiveFields(activeFieldsDifference.changedData);
            var tsFieldsDifference = collectFields(
                StandardFields.CloudQuantFields,
                CloudQuantFieldsLoader.LoadTimeSeriesFields(cqDictionary),
                fld => fld.InternalName, (f1, f2) => AreFieldsEqual(f1, f2));
            if (tsFieldsDifference.somethingChanged)
                UpdateCloudQuantTimeSeriesFields(tsFieldsDifference.changedData);
            var differenceDatasets = CollectDatasets(cqDictionary);
            if (differenceDatasets.somethingChanged)
                UpdateCloudQuantDatasets(differenceDatasets.changedData, differenceDatasets.deletedData);
            InvalidateSymbolLookup = true;
        }

        /// <summary>
        /// Builds name-keyed maps from both sets; when two fields share a key the later one in
        /// enumeration order replaces the earlier.
        /// </summary>
        private CollectedDifference<T> collectFields<T>(HashSet<T> previousFields, HashSet<T> newLoadedFields, Func<T, string> getInternalName, Func<T, T, bool> areEqual)
        {
            var prevFieldsMap = new Dictionary<string, T>();
            foreach (var fld in previousFields)
                prevFieldsMap[getInternalName(fld)] = fld;
            var newFieldsMap = new Dictionary<string, T>();
            foreach (var fld in newLoadedFields)
                newFieldsMap[getInternalName(fld)] = fld;
            return collectDifference(prevFieldsMap, newFieldsMap, getInternalName, areEqual);
        }

        /// <summary>
        /// We need just to update existing ActiveFields without registering both old and new ActiveFields
        /// </summary>
        /// <param name="changedFields"></param>
        private void UpdateCloudQuantActiveFields(HashSet<Tuple<ActiveField, ActiveField>> changedFields)
        {
            var resultSet = new HashSet<ActiveField>();
            foreach (var pair in changedFields)
            {
                var oldField = pair.Item1; var newField = pair.Item2;
                if (oldField != null && newField != null)
                {
                    // Update field properties
                    ((StandardActiveField)oldField).Type = newField.Type;
                    ((StandardActiveField)oldField).Description = newField.Description;
                    ((StandardActiveField)oldField).AbbreviatedName = newField.AbbreviatedName;
                    resultSet.Add(oldField);
                }
                else if (oldField != null)
                    resultSet.Add(oldField);
                else if (newField != null)
                    resultSet.Add(newField);
            }
            StandardActiveFields.CloudQuantFields = resultSet.ToArray();
        }
        
        /// <summary>
        /// We need just to update existing TMSeriesFields without registering both old and new TimeSeriesFields
        /// </summary>
        /// <param name="changedFields"></param>
        private void UpdateCloudQuantTimeSeriesFields(HashSet<Tuple<TimeSeriesField, TimeSeriesField>> changedFields)
        {
            var resultSet = new HashSet<TimeSeriesField>();
            foreach (var pair in changedFields)
            {
                var oldField = pair.Item1; var newField = pair.Item2;
                if (oldField != null && newField != null)
                {
                    // Update field properties
                    oldField.FieldClass = newField.FieldClass;
                    resultSet.Add(oldField);
                }
                else if (oldField != null)
                    resultSet.Add(oldField);
                else if (newField != null)
                    resultSet.Add(newField);
            }
            StandardFields.CloudQuantFields = resultSet;
        }

        /// <summary>
        /// Datasets are matched by Name and compared with ==, so a dataset is unchanged only when
        /// the loaded object compares equal to the current one.
        /// </summary>
        private CollectedDifference<CloudQuantDataSet> CollectDatasets(Dictionary<string, object> cqDictionary)
        {
            var oldDataSetMap = new Dictionary<string, CloudQuantDataSet>();
            foreach (var ds in myDataSets.DataSets)
                oldDataSetMap[ds.Name] = ds;
            var loadedDataSetMap = new Dictionary<string, CloudQuantDataSet>();
            foreach (var ds in LiberatorDataSetsCollection.Create(cqDictionary).DataSets)
                loadedDataSetMap[ds.Name] = ds;
            return collectDifference(oldDataSetMap, loadedDataSetMap, ds => ds.Name, (a, b) => a == b);
        }

        /// <summary>
        /// Rebuilds myDataSets from the diff: changed and added datasets take their new objects,
        /// unchanged ones keep the old object, and deleted ones are left out.
        /// </summary>
        private void UpdateCloudQuantDatasets(HashSet<Tuple<CloudQuantDataSet, CloudQuantDataSet>> changedDatasets, HashSet<CloudQuantDataSet> deletedDatasets)
        {
            var resultSet = new HashSet<CloudQuantDataSet>();
            bool hasTsFieldsChanged = false;
            foreach (var pair in changedDatasets)
            {
                var oldDataSet = pair.Item1; var newDataSet = pair.Item2;
                if (oldDataSet != null && newDataSet != null)
                { resultSet.Add(newDataSet); hasTsFieldsChanged = true; }
                else if (oldDataSet != null)
                    resultSet.Add(oldDataSet);
                else if (newDataSet != null)
                { resultSet.Add(newDataSet); hasTsFieldsChanged = true; }
            }
            // The collection is replaced before any listener runs, so callbacks that query the
            // service already see the new datasets.
            myDataSets = LiberatorDataSetsCollection.Create(resultSet);
            // Notify dataset listeners for deleted datasets
            foreach (var dataset in deletedDatasets)
            {
                var listeners = myDatasetListeners.ContainsKey(dataset) ? myDatasetListeners[dataset] : null;
                if (listeners != null)
                {
                    foreach (var listener in listeners)
                        listener.OnDatasetChanged(new DatasetDeletedEvent(dataset));
                    // Listener sets of deleted datasets are removed after notification, so those
                    // listeners get no further events.
                    myDatasetListeners.Remove(dataset);
                }
            }
            // Notify dataset listeners for changed datasets
            foreach (var pair in changedDatasets)
            {
                var oldDataset = pair.Item1; var newDataset = pair.Item2;
                if (oldDataset != null && newDataset != null)
                {
                    var listeners = myDatasetListeners.ContainsKey(oldDataset) ? myDatasetListeners[oldDataset] : null;
                    if (listeners != null)
                    {
                        // The old key is always removed; a non-empty listener set moves to the new
                        // object so later lookups by the replacement dataset find it.
                        myDatasetListeners.Remove(oldDataset);
                        if (listeners.Count > 0)
                        {
                            myDatasetListeners[newDataset] = listeners;
                            foreach (var listener in listeners)
                                listener.OnDatasetChanged(new DatasetUpdatedEvent(oldDataset, newDataset));
                        }
                    }
                }
            }
            // Global listeners are told only when a dataset was changed, added or deleted; a diff
            // made up only of unchanged pairs produces no global call.
            if (hasTsFieldsChanged || deletedDatasets.Count > 0)
                // Notify all global listeners that something changed
                foreach (var listener in myGlobalDatasetListeners)
                    listener.OnDatasetChanged(this, changedDatasets, deletedDatasets);
        }

        /// <summary>
        /// Pairs come back as (old, default) for unchanged, (old, new) for changed and (default,
        /// new) for added, while deleted holds old entries with no name match; for old {A,B,C} and
        /// new {A',B} with A' different from A this gives {(A,A'),(B,default)}, deleted {C} and
        /// somethingChanged true.
        /// </summary>
        private static CollectedDifference<T> collectDifference<T>(IDictionary<string, T> oldFields, Dictionary<string, T> newFields, Func<T, string> getName, Func<T, T, bool> areEqual)
        {
            HashSet<Tuple<T, T>> changedDataSets = new HashSet<Tuple<T, T>>();
            bool hasChanged = false;
            HashSet<T> deletedFields = new HashSet<T>(oldFields.Values);
            foreach (var newField in newFields.Values)
            {
                var name = getName(newField); T oldField = default(T);
                // A new entry with an empty or null name never matches an old one and is reported
                // as added.
                if (!string.IsNullOrEmpty(name))
                {
                    if (oldFields.ContainsKey(name))
                        oldField = oldFields[name];
                }

                if (deletedFields.Contains(oldField))
                    deletedFields.Remove(oldField);
                if (oldField != null)
                {
                    if (areEqual(newField, oldField))
                        changedDataSets.Add(new Tuple<T, T>(oldField, default(T)));
                    else
                    {
                        changedDataSets.Add(new Tuple<T, T>(oldField, newField));
                        hasChanged = true;
                    }
                }
                else
                {
                    changedDataSets.Add(new Tuple<T, T>(default(T), newField));
                    hasChanged = true;
                }
            }
            // A shrinking map counts as a change even when no pair changed, which covers diffs
            // that only delete entries.
            return new CollectedDifference<T>(hasChanged || newFields.Count < oldFields.Count, changedDataSets, deletedFields);
        }

        /// <summary>
        /// Same reference counts as equal; otherwise the runtime types must match and type, name,
        /// abbreviated name, display name and description must all be equal.
        /// </summary>
        private static bool AreFieldsEqual(ActiveField f1, ActiveField f2)
        {
            if (f1 == f2) return true;
            if (f2 == null || f1.GetType() != f2.GetType()) return false;
            return f1.Type == f2.Type && f1.Name == f2.Name && f1.AbbreviatedName == f2.AbbreviatedName &&
                f1.DisplayName == f2.DisplayName && f1.Description == f2.Description;
        }

        /// <summary>
        /// Time-series fields are equal when field class, internal name and name all match.
        /// </summary>
        private static bool AreFieldsEqual(TimeSeriesField f1, TimeSeriesField f2)
        {
            if (f1 == f2) return true;
            if (f2 == null || f1.GetType() != f2.GetType()) return false;
            return f1.FieldClass == f2.FieldClass && f1.InternalName == f2.InternalName && f1.Name == f2.Name;
        }

        /// <summary>
        /// Result of a diff: whether anything changed, the matched or added pairs, and the old
        /// entries left unmatched.
        /// </summary>
        private class CollectedDifference<T>
        {
            public readonly bool somethingChanged;
            public readonly HashSet<Tuple<T, T>> changedData;
            public readonly HashSet<T> deletedData;

            public CollectedDifference(bool somethingChanged, HashSet<Tuple<T, T>> changedData, HashSet<T> deletedData)
            {
                this.somethingChanged = somethingChanged;
                this.changedData = changedData;
                this.deletedData = deletedData;
            }
        }

        private Session mySession = null;

        public enum CloudQuantDatasetEventType
        {
            datasetDeleted,
            datasetUpdated
        }

        public interface ICloudQuantDatasetEvent
        {
            CloudQuantDatasetEventType EventType { get; }
        }

        public interface ICloudQuantDatasetListener
        {
            void OnDatasetChanged(ICloudQuantDatasetEvent evt);
        }

        public interface IGlobalCloudQuantDatasetListener
        {
            void OnDatasetChanged(LiberatorService service, HashSet<Tuple<CloudQuantDataSet, CloudQuantDataSet>> changedDatasets, HashSet<CloudQuantDataSet> deletedDatasets);
        }

        /// <summary>
        /// Holds the shared instance, created when the holder's static field is initialized.
        /// </summary>
        private class MyHolder
        {
            public static LiberatorService myInstance = new LiberatorService();
        }

        private LiberatorService()
        {
        }
    }
}
