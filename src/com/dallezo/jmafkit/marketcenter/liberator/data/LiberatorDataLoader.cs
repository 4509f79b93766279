/*
 * Loads dataset catalogues, symbol lists, records and bar series from a remote query service and
 * hands them to callers through per-request context objects. LoadDataSetsFromServer and
 * LoadSymbolsFor block on their own GarnoZo client. Each Request* method instead parks a context
 * in a pending map under its Key, so identical pending requests share it, and sends the query
 * through a scheduler and a thread pool. The returned query id then maps to the contexts and a row
 * handler. RealThreadWork polls replies and routes them to the batch, catalogue, error and end
 * callbacks, which post to the message queue and drop the mapping once the handler reports
 * completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Apache.Arrow;
using CommonUtility;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using com.dallezo.jmafkit.marketcenter.liberator.data;
using com.dallezo.jmafkit.marketcenter.liberator.data.@event;
using com.dallezo.jmafkit.marketcenter.liberator.objects;
using com.dallezo.jmafkit.marketcenter.requestscheduler;
using com.dallezo.jmafkit.marketcenter.requestscheduler.implementations;
using LanriLia.CommonUtils;
using RenviRio;
using DalleZo.Utility;
using Microsoft.CSharp.RuntimeBinder;
using fastJSON;
using GarnoZo;

namespace com.dallezo.jmafkit.marketcenter.liberator.data
{
    /// <summary>
    /// Request methods return a context at once. Replies are handled inside closures posted with
    /// MessageQueuePoster, and the success or failure events of the context are raised there.
    /// </summary>
    public class LiberatorDataLoader : DefaultLiberatorHolder, ICQDataSetsLoader, ICQRecordDataLoader, ICQCommunicationEventSource
    {
        private static readonly Logger sLogger = LoggerFactory.GetLogger(typeof(LiberatorDataLoader));

        /// <summary>
        /// Base for all request contexts. It holds the caller-visible id and the success and
        /// failure events. Key is what the pending map deduplicates on, so two contexts with equal
        /// keys count as one request.
        /// </summary>
        private abstract class DefaultDataLoaderContext : ICQRecordDataLoader_RecordDataLoaderContext
        {
            internal readonly string myClientDataId;
            internal readonly HashSet<ICQRecordDataLoader_SuccessHandler> mySuccessHandlers;
            internal readonly HashSet<ICQRecordDataLoader_FailureHandler> myFailureHandler;
            protected internal DefaultDataLoaderContext(string clientDataId)
            {
                myClientDataId = clientDataId;
                mySuccessHandlers = new HashSet<ICQRecordDataLoader_SuccessHandler>();
                myFailureHandler = new HashSet<ICQRecordDataLoader_FailureHandler>();
            }
            public string ClientDataId { get { return myClientDataId; } }
            public abstract string Key { get; }
            public event Action<ICQRecordDataLoader_IEvent> OnSuccess;
            public event Action<ICQRecordDataLoader_IEvent> OnFailure;
            /// <summary>
            /// Raising an event with no subscribers does nothing, and the event object is not kept,
            /// so a reply delivered before the caller subscribes is lost to that caller.
            /// </summary>
            public void InvokeSuccess(ICQRecordDataLoader_IEvent dataEvent) { OnSuccess?.Invoke(dataEvent); }
            public void InvokeFailure(ICQRecordDataLoader_IEvent errorEvent) { OnFailure?.Invoke(errorEvent); }
        }

        /// <summary>
        /// Context for a one-symbol request. The helper that re-keys contexts by symbol casts
        /// record and datasets contexts to this type to read mySymbol.
        /// </summary>
        private class InnerRecordDataLoaderContext : DefaultDataLoaderContext
        {
            internal readonly string mySymbol;
            internal readonly string myDataSetName;
            public InnerRecordDataLoaderContext(string symbol, string dataSetName, string clientDataId) : base(clientDataId)
            {
                mySymbol = symbol;
                myDataSetName = dataSetName;
            }
            public virtual string Symbol { get { return mySymbol; } }
            public virtual string DatasetName { get { return myDataSetName; } }
            public override string Key => GenerateKey(myDataSetName, mySymbol);
            public static string GenerateKey(string datasetName, string symbol) { return $"{datasetName}@@@{symbol}"; }
        }

        /// <summary>
        /// Context for the catalogue request. Its constant Key means that all catalogue requests
        /// pending at the same time share one context.
        /// </summary>
        private class InnerDatasetsContext : DefaultDataLoaderContext
        {
            public InnerDatasetsContext(string clientDataId) : base(clientDataId)
            {
            }
            public override string Key => "<<<DATASETS_REQUEST>>>";
        }

        private class InnerSeriesDataLoaderContext : InnerRecordDataLoaderContext
        {
            internal readonly Aggregation myAggregation;
            internal readonly int myInterval;
            internal readonly DateTime myFromDate;
            internal readonly int myNumBars;
            internal readonly HashSet<TimeSeriesField> myTickFields;
            /// <summary>
            /// Running total of rows received for this request, advanced only by AreAllBarsRead.
            /// </summary>
            internal int myCurrentReadBars;
            public InnerSeriesDataLoaderContext(long clientDataId, string symbol, string datasetName, Aggregation aggregation, int interval, DateTime fromDate,
                int numBars, HashSet<TimeSeriesField> tickFields) : base(symbol, datasetName, Convert.ToString(clientDataId))
            {
                myAggregation = aggregation;
                myInterval = interval;
                myFromDate = fromDate;
                myNumBars = numBars;
                myTickFields = tickFields;
                myCurrentReadBars = 0;
            }
            public override string Key => GenerateKey(DatasetName, Symbol, myAggregation, myInterval, myFromDate, myNumBars, myTickFields);
            public static string GenerateKey(string datasetName, string symbol, Aggregation agg, int interval, DateTime fromDate, int numBars, HashSet<TimeSeriesField> tickFields)
            {
                // Tick field names are sorted, so two sets holding the same fields in any order
                // give the same key; e.g. {B, A} and {A, B} both give "A,B".
                string tickFieldsString = string.Join(",", tickFields.Select(fld => fld.InternalName).OrderBy(x => x));
                // Aggregation and interval are joined without a separator, and fromDate uses
                // DateTime's default formatting for the current culture.
                return $"{datasetName}@@@{symbol}@@@{agg.Serialize()}{interval}@@@{fromDate}@@@{numBars}@@@{tickFieldsString}";
            }
            public virtual Aggregation Aggregation { get { return myAggregation; } }
            public virtual int Interval { get { return myInterval; } }
            /// <summary>
            /// Returns a copy, so callers cannot change the set that the key was built from.
            /// </summary>
            public virtual HashSet<TimeSeriesField> TickFields { get { return new HashSet<TimeSeriesField>(myTickFields); } }
            /// <summary>
            /// Adds this batch's row count to the total and tells whether numBars has been reached;
            /// e.g. with numBars 500, batches of 300 and then 200 give false and then true. Calling
            /// with 0 only checks the total.
            /// </summary>
            public virtual bool AreAllBarsRead(int currentNumbOfBars)
            {
                myCurrentReadBars += currentNumbOfBars;
                return myCurrentReadBars >= myNumBars;
            }
        }

        /// <summary>
        /// Synthetic keys that ParseRecordBatch adds to each row dictionary to carry the row's
        /// symbol and dataset, whatever the configured column names are. ConvertBatchToActiveFields
        /// strips them before mapping columns to fields.
        /// </summary>
        private const string sMetaSymbolKey = "__cq__meta__symbol__meta__cq__";
        private const string sMetaDatasetKey = "__cq__meta__dataset__meta__cq__";
        /// <summary>
        /// Column holding each bar's epoch timestamp, read as a long by ConvertBatchToBarData.
        /// </summary>
        private const string sMetaDateTimeColumn = "muts";
        /// <summary>
        /// Defaults that SetMetaFields can replace. They are static, so a change affects every
        /// loader instance. sNumberOfMetadataFields limits how many leading columns
        /// ParseRecordBatch searches for the dataset column.
        /// </summary>
        private static int sNumberOfMetadataFields = 5;
        private static string sMetaSymbolColumn = "symbol";
        private static string sMetaDatasetColumn = "dataset";

        /// <summary>
        /// Contexts whose request is created but not yet sent, keyed by context Key. Every access
        /// locks the dictionary itself.
        /// </summary>
        private readonly Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext> myRecordRequestsContextQueue;
        /// <summary>
        /// Contexts of sent queries, keyed by query id string and then by context Key. Locking this
        /// dictionary also guards myQueryIdToRecordDataHandlers, so both are always changed
        /// together.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext>> myQueryIdToContexts;
        /// <summary>
        /// Row handler per query id. It takes the query id, the contexts and the rows, and returns
        /// true when the query is finished and its entries can be removed.
        /// </summary>
        private readonly Dictionary<string, Func<string, Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext>, List<Dictionary<string, object>>, bool>> myQueryIdToRecordDataHandlers;
        /// <summary>
        /// Listeners told about the disconnect and the reconnect around a rebuild of the client.
        /// </summary>
        private readonly HashSet<ICQCommunicationEventSource_ICommunicationEventListener> myCommunicationListeners;
        private readonly IRequestScheduler myRecordScheduler;
        private readonly LiberatorThreadPool myThreadPool;
        /// <summary>
        /// Both maps start empty. The asynchronous client myLiberator comes from the base class,
        /// while the blocking loaders create their own clients.
        /// </summary>
        public LiberatorDataLoader(Session session, string cloudQuantUrl, string pfx, string username, string token) :
            base(session, "LiberatorDataLoader", 1000, sLogger, cloudQuantUrl, pfx, username, token)
        {
            myRecordRequestsContextQueue = new Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext>();
            myQueryIdToContexts = new Dictionary<string, Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext>>();
            myQueryIdToRecordDataHandlers = new Dictionary<string, Func<string, Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext>, List<Dictionary<string, object>>, bool>>();
            myCommunicationListeners = new HashSet<ICQCommunicationEventSource_ICommunicationEventListener>();
            myRecordScheduler = new TimerBasedRequestScheduler();
            myThreadPool = new LiberatorThreadPool(1000);
        }

        /// <summary>
        /// Fetches the full dataset catalogue with a blocking call on a new client, apart from
        /// myLiberator and the dispatch thread. Throws when the reply is not a string-keyed
        /// dictionary.
        /// </summary>
        public Dictionary<string, object> LoadDataSetsFromServer()
        {
            var datasets = new GarnoZo.GarnoZo(myCloudQuantUrl, myCloudQuantPFX, myCloudQuantUsername, myCloudQuantToken, true).DatasetsBlocking(new Dictionary<string, object>
            {
                { "entitled", true },
                { "schema", true },
                { "details", true }
            });
            if (!(datasets is Dictionary<string, object> datasetsDictionary))
            {
                throw new Exception("CQ Datasets not loaded, bad format");
            }

            return datasetsDictionary;
        }
        /// <summary>
        /// Returns one field map per distinct symbol and dataset pair from the concordance dataset,
        /// blocking until all batches arrive.
        /// </summary>
        public List<Dictionary<ActiveField, object>> LoadSymbolsFor(HashSet<string> dataSets, bool fetchAllDatasets)
        {
            const string lineColumnName = "symbol";
            const string datasetColumnName = "dataset";

            List<RecordBatch> allSymbolsBatches;
            // Builds a quoted list for the where clause and doubles single quotes: {"a", "b'c"}
            // gives "'a','b''c'". A null name becomes '' because concatenating null leaves only
            // the quotes.
            string dataSetsString = string.Join(",", dataSets.Select(x => "'" + x?.Replace("'", "''") + "'"));
            // An empty set with fetchAllDatasets false returns an empty list without running any
            // query.
            if (dataSetsString.Length == 0 && !fetchAllDatasets)
            {
                return new List<Dictionary<ActiveField, object>>();
            }

            bool compress = false;
            // With more than 20 datasets, or when all are wanted, the query has no where clause
            // and returns the whole concordance, so the result is not limited to the requested
            // datasets.
            if (dataSets.Count > 20 || fetchAllDatasets)
            {
                compress = true;
            }

            var liberator = new GarnoZo.GarnoZo(myCloudQuantUrl, myCloudQuantPFX, myCloudQuantUsername, myCloudQuantToken, true);
            if (compress)
            {
                allSymbolsBatches = liberator.QueryBlocking(new Dictionary<string, object>{
                        { "entitled", true},
                        { "name", "concordance"},
                        { "distinct", new List<string> { lineColumnName, datasetColumnName } },
                        { "compress", true }
                    });
            }
            else
            {
                allSymbolsBatches = liberator.QueryBlocking(new Dictionary<string, object>{
                        { "entitled", true},
                        { "name", "concordance"},
                        { "distinct", new List<string> { lineColumnName,datasetColumnName} },
                        { "where", $"{datasetColumnName} in ({dataSetsString})" },
                        { "compress", true}
                });
            }
            // Empty id, used only in log text during conversion, since the blocking query gives no
            // query id here.
            var onGetAllSymbolsResponseQueryId = "";
            // Columns are mapped through the concordance dataset's definition. If that name is not
            // known, ConvertBatchToActiveFields returns an empty map for each row.
            CloudQuantDataSet cqDataset = LiberatorService.Instance.GetCQDataSetByName("concordance");
            var onGetAllSymbolsResponseResult = new List<Dictionary<ActiveField, object>>();
            foreach (var batch in allSymbolsBatches)
            {
                // Null batches in the result are skipped.
                if (batch == null)
                {
                    continue;
                }

                for (int i = 0, len = batch.Length; i < len; i++)
                {
                    Dictionary<string, object> recordData = ParseRecordBatch(batch, i);
                    // Each row adds one map, even when none of its columns matches a field.
                    onGetAllSymbolsResponseResult.Add(ConvertBatchToActiveFields(onGetAllSymbolsResponseQueryId.ToString(), cqDataset, recordData, i));
                }
            }

            if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.onGetAllSymbolsResponse() -> Response received -> queryId: {onGetAllSymbolsResponseQueryId}, result: {onGetAllSymbolsResponseResult.Count}, in thread: {Thread.CurrentThread.Name}"); }

            return onGetAllSymbolsResponseResult;
        }
        /// <summary>
        /// Asks for the dataset catalogue asynchronously and returns a context whose OnSuccess
        /// receives a CQDatasetsEvent. If a catalogue request is still pending, its context is
        /// returned and no new request is scheduled.
        /// </summary>
        public virtual ICQRecordDataLoader_RecordDataLoaderContext RequestDatasets(long clientDataId)
        {
            CheckAndStartLiberatorDispatchThread();

            var recordDatasetsRequest = new CQRecordRequestData(clientDataId, "<<<DATASETS_REQUEST>>>", new[] { "" });
            ICQRecordDataLoader_RecordDataLoaderContext context = new InnerDatasetsContext(recordDatasetsRequest.UniqueId);
            // The lookup and the insert run under one lock, so two threads cannot both schedule
            // the same key.
            lock (myRecordRequestsContextQueue)
            {
                ICQRecordDataLoader_RecordDataLoaderContext previousContext = myRecordRequestsContextQueue.SafeGet(context.Key);
                if (previousContext != null)
                {
                    if (sLogger.DebugEnabled)
                    {
                        sLogger.debug($"LiberatorDataLoader.requestDatasets() -> Reusing previous request -> clientDataId: {previousContext.ClientDataId}, thread: {Thread.CurrentThread.Name}, dataSet: <<<DATASETS_REQUEST>>>");
                    }

                    return previousContext;
                }

                myRecordRequestsContextQueue[context.Key] = context;
                if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.requestDatasets() -> Preparing request -> clientDataId: {recordDatasetsRequest.UniqueId}, thread: {Thread.CurrentThread.Name}, dataSet: <<<DATASETS_REQUEST>>>"); }
            }

            // ApplyRequest queues the request with the timer-based scheduler, and the callback
            // later gets the request data back. The send itself then runs on the loader's thread
            // pool under the request's UniqueId.
            myRecordScheduler.ApplyRequest(recordDatasetsRequest).InvokeLater(iData =>
            {
                myThreadPool.QueueUserWorkItem(recordDatasetsRequest.UniqueId, state =>
                {
                    try
                    {
                        var request = (CQRecordRequestData)iData;
                        // The non-blocking form returns a query id at once, and the catalogue
                        // later reaches RealThreadWork as a dictionary.
                        var datasetsId = (Guid)myLiberator.Datasets(new Dictionary<string, object>
                        {
                            { "entitled", true },
                            { "schema", true },
                            { "details", true }
                        });

                        // From here on, a new catalogue request is scheduled instead of joining
                        // this one.
                        lock (myRecordRequestsContextQueue) { myRecordRequestsContextQueue.Remove(context.Key); }

                        var contexts = new Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext>();
                        contexts[context.Key] = context;

                        lock (myQueryIdToContexts)
                        {
                            myQueryIdToContexts[datasetsId.ToString()] = contexts;
                            // OnDatasetsResponse raises success and removes both entries itself.
                            // This handler runs only if a batch or an end marker for the id is
                            // handled first; its true result then drops the mapping, and
                            // OnDatasetsResponse afterwards finds no contexts.
                            myQueryIdToRecordDataHandlers[datasetsId.ToString()] = (queryId, recordContexts, recordsData) => { return true; };
                        }

                        if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.requestDatasets() -> Sending request -> datasetsId: {datasetsId}, thread: {Thread.CurrentThread.Name}, dataSet: {request.DatasetName}, clientDataIds: {string.Join(",", request.AllUniqueIds)}"); }
                    }
                    catch (Exception e) { RecreateLiberatorInstance(); }
                });
            });
            // Callers subscribe to the returned context's events. Nothing is raised before the
            // scheduled send has run and a reply has been polled.
            return context;
        }
        /// <summary>
        /// Listeners get OnDisconnected and OnConnected around each rebuild of the client.
        /// </summary>
        public void AddCommunicationEventListener(ICQCommunicationEventSource_ICommunicationEventListener listener)
        {
            myCommunicationListeners.Add(listener);
        }
        public void RemoveCommunicationEventListener(ICQCommunicationEventSource_ICommunicationEventListener listener)
        {
            myCommunicationListeners.Remove(listener);
        }
        /// <summary>
        /// Requests the record of one symbol in one dataset. OnSuccess later receives a
        /// RawRecordDataEvent, whose field map is empty when the reply has no row for the symbol.
        /// </summary>
        public ICQRecordDataLoader_RecordDataLoaderContext RequestRecordData(long clientDataId, string symbol, string dataSetName)
        {
            CheckAndStartLiberatorDispatchThread();

            var recordRequestData = new CQRecordRequestData(clientDataId, dataSetName, new[] { symbol });
            ICQRecordDataLoader_RecordDataLoaderContext context = new InnerRecordDataLoaderContext(symbol, dataSetName, recordRequestData.UniqueId);
            lock (myRecordRequestsContextQueue)
            {
                ICQRecordDataLoader_RecordDataLoaderContext previousContext = myRecordRequestsContextQueue.SafeGet(context.Key);
                if (previousContext != null)
                {
                    if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.requestRecordData() -> Reusing previous request -> clientDataId: {previousContext.ClientDataId}, thread: {Thread.CurrentThread.Name}, dataSet: {dataSetName}, sym: {symbol}"); }
                    return previousContext;
                }

                myRecordRequestsContextQueue[context.Key] = context;
                if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.requestRecordData() -> Preparing request -> clientDataId: {recordRequestData.UniqueId}, thread: {Thread.CurrentThread.Name}, dataSet: {dataSetName}, sym: {symbol}"); }
            }

            myRecordScheduler.ApplyRequest(recordRequestData).InvokeLater(iData =>
            {
                myThreadPool.QueueUserWorkItem(recordRequestData.UniqueId, state =>
                {
                    try
                    {
                        var request = (CQRecordRequestData)iData;
                        var requestedSymbols = request.Symbols;
                        // The query id returned here ties later replies to the contexts registered
                        // below.
                        var queryId = (Guid)myLiberator.Query(new Dictionary<string, object>
                        {
                            { "entitled", true },
                            { "symbols", requestedSymbols },
                            { "name", request.DatasetName },
                            { "compress", false }
                        });

                        // Built fresh for each query, so each query id owns its own context map.
                        var contexts = new Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext>();

                        // Every symbol the scheduled request carries is looked up. A symbol whose
                        // key is no longer pending adds no context.
                        lock (myRecordRequestsContextQueue)
                        {
                            foreach (var actualSymbol in requestedSymbols)
                            {
                                var key = InnerRecordDataLoaderContext.GenerateKey(request.DatasetName, actualSymbol);
                                var actualContext = myRecordRequestsContextQueue.SafeGet(key);
                                myRecordRequestsContextQueue.Remove(key);

                                if (actualContext != null)
                                {
                                    contexts[key] = actualContext;
                                }
                            }
                        }

                        lock (myQueryIdToContexts)
                        {
                            myQueryIdToContexts[queryId.ToString()] = contexts;
                            // Rows for this query go to ProcessRecordData.
                            myQueryIdToRecordDataHandlers[queryId.ToString()] = ProcessRecordData;
                        }

                        if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.requestRecordData() -> Sending request -> queryId: {queryId}, thread: {Thread.CurrentThread.Name}, dataSet: {request.DatasetName}, symbols: {string.Join(", ", request.Symbols)}, clientDataIds: {string.Join(",", request.AllUniqueIds)}"); }
                    }
                    catch (Exception e) { RecreateLiberatorInstance(); }
                });
            });
            return context;
        }
        /// <summary>
        /// Finds which datasets carry a symbol by querying distinct symbol and dataset pairs from
        /// the concordance dataset. OnSuccess gets a RecordDatasetsEvent, or OnFailure gets an
        /// ErrorDataEvent when no known dataset is found. The key is "concordance@@@" plus the
        /// symbol, the same form RequestRecordData uses.
        /// </summary>
        public ICQRecordDataLoader_RecordDataLoaderContext RequestRecordDatasets(long clientDataId, string symbol)
        {
            CheckAndStartLiberatorDispatchThread();

            var recordDatasetsRequest = new CQRecordRequestData(clientDataId, "concordance", new[] { symbol });
            ICQRecordDataLoader_RecordDataLoaderContext context = new InnerRecordDataLoaderContext(symbol, recordDatasetsRequest.DatasetName, recordDatasetsRequest.UniqueId);
            lock (myRecordRequestsContextQueue)
            {
                ICQRecordDataLoader_RecordDataLoaderContext previousContext = myRecordRequestsContextQueue.SafeGet(context.Key);
                if (previousContext != null)
                {
                    if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.requestRecordDatasets() -> Reusing previous request -> clientDataId: {previousContext.ClientDataId}, thread: {Thread.CurrentThread.Name}, dataSet: {recordDatasetsRequest.DatasetName}, sym: {symbol}"); }
                    return previousContext;
                }

                myRecordRequestsContextQueue[context.Key] = context;
                if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.requestRecordDatasets() -> Preparing request -> clientDataId: {clientDataId}, thread: {Thread.CurrentThread.Name}, dataSet: {recordDatasetsRequest.DatasetName}, sym: {symbol}"); }
            }

            myRecordScheduler.ApplyRequest(recordDatasetsRequest).InvokeLater(iData =>
            {
                myThreadPool.QueueUserWorkItem(recordDatasetsRequest.UniqueId, state =>
                {
                    try
                    {
                        var request = (CQRecordRequestData)iData;
                        var requestedSymbols = request.Symbols;
                        var queryId = (Guid)myLiberator.Query(new Dictionary<string, object>
                        {
                            { "entitled", true},
                            { "symbols", requestedSymbols},
                            { "name", request.DatasetName},
                            { "compress", false },
                            { "distinct", new List<string> {"symbol", "dataset"} }
                        });

                        var contexts = new Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext>();

                        lock (myRecordRequestsContextQueue)
                        {
                            foreach (var actualSymbol in requestedSymbols)
                            {
                                var key = InnerRecordDataLoaderContext.GenerateKey(request.DatasetName, actualSymbol);
                                var actualContext = myRecordRequestsContextQueue.SafeGet(key);
                                myRecordRequestsContextQueue.Remove(key);

                                if (actualContext != null)
                                {
                                    contexts[key] = actualContext;
                                }
                            }
                        }

                        lock (myQueryIdToContexts)
                        {
                            myQueryIdToContexts[queryId.ToString()] = contexts;
                            myQueryIdToRecordDataHandlers[queryId.ToString()] = ProcessRecordDatasets;
                        }

                        if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.requestRecordDatasets() -> Sending request -> queryId: {queryId}, thread: {Thread.CurrentThread.Name}, dataSet: {request.DatasetName}, symbols: {string.Join(",", request.Symbols)}, clientDataIds: {string.Join(",", request.AllUniqueIds)}"); }
                    }
                    catch (Exception e) { RecreateLiberatorInstance(); }
                });
            });
            return context;
        }
        /// <summary>
        /// Requests up to numBars rows for one symbol: raw ticks when the aggregation is TICK,
        /// resampled bars otherwise. OnSuccess may fire several times with a SeriesDataEvent, and
        /// the last one is flagged complete.
        /// </summary>
        public ICQRecordDataLoader_RecordDataLoaderContext RequestSeriesData(long clientDataId, string symbol, string datasetName, Aggregation aggregation, int interval, DateTime fromDate, int numBars, HashSet<TimeSeriesField> tickFields)
        {
            CheckAndStartLiberatorDispatchThread();

            var seriesReqData = new CQSeriesRequestData(clientDataId, symbol, datasetName, aggregation, interval, fromDate, numBars, tickFields);
            // The key covers every request parameter, so only fully identical pending series
            // requests are merged.
            ICQRecordDataLoader_RecordDataLoaderContext context = new InnerSeriesDataLoaderContext(clientDataId, symbol, datasetName, aggregation, interval, fromDate, numBars, tickFields);
            lock (myRecordRequestsContextQueue)
            {
                ICQRecordDataLoader_RecordDataLoaderContext previousContext = myRecordRequestsContextQueue.SafeGet(context.Key);
                if (previousContext != null)
                {
                    if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.requestSeriesData() -> Reusing previous request -> clientDataId: {previousContext.ClientDataId}, thread: {Thread.CurrentThread.Name}, dataSet: {datasetName}, sym: {symbol}, agg: {aggregation.Serialize()}{interval}, from: {fromDate}, numBars: {numBars}, fields: {String.Join(",", tickFields)}"); }
                    return previousContext;
                }

                myRecordRequestsContextQueue[context.Key] = context;
                if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.requestSeriesData() -> Preparing request -> clientDataId: {clientDataId}, thread: {Thread.CurrentThread.Name}, dataSet: {datasetName}, sym: {symbol}, agg: {aggregation.Serialize()}{interval}, from: {fromDate}, numBars: {numBars}, fields: {String.Join(",", tickFields)}"); }
            }

            myRecordScheduler.ApplyRequest(seriesReqData).InvokeLater(iData =>
            {
                myThreadPool.QueueUserWorkItem(seriesReqData.UniqueId, state =>
                {
                    try
                    {
                        var request = (CQSeriesRequestData)iData;
                        // The tick and aggregation senders differ only in their query arguments.
                        // Both return the query id as text.
                        string queryId = request.Aggregation == Aggregation.TICK ? SendTickRequest(request) : sendAggregationRequest(request);

                        // Rebuilding the key from the scheduled request data finds the context
                        // that was parked above.
                        var key = InnerSeriesDataLoaderContext.GenerateKey(request.DatasetName, request.Symbol, request.Aggregation, request.IntraInterval, request.FromDate, request.NumBars, request.TickFields);
                        ICQRecordDataLoader_RecordDataLoaderContext actualContext;
                        lock (myRecordRequestsContextQueue)
                        {
                            actualContext = myRecordRequestsContextQueue.SafeGet(key);
                            // The context leaves the pending map, so an identical request made
                            // after this point starts a new query.
                            myRecordRequestsContextQueue.Remove(key);
                        }

                        var contexts = new Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext>();
                        // One context per series query; ProcessSeriesData reads only the first.
                        contexts[key] = actualContext;

                        lock (myQueryIdToContexts)
                        {
                            myQueryIdToContexts[queryId.ToString()] = contexts;
                            myQueryIdToRecordDataHandlers[queryId.ToString()] = ProcessSeriesData;
                        }

                        if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.requestSeriesData() -> Sending request -> queryId: {queryId}, thread: {Thread.CurrentThread.Name}, dataSet: {request.DatasetName}, symbol: {request.Symbol}, agg: {request.Aggregation.ToString() + request.IntraInterval}, clientDataIds: {string.Join(",", request.AllUniqueIds)}"); }
                    }
                    catch (Exception e) { RecreateLiberatorInstance(); }
                });
            });
            return context;
        }
        /// <summary>
        /// Pending and in-flight contexts are dropped without raising any event, and all listeners
        /// are forgotten.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            lock (myRecordRequestsContextQueue) { myRecordRequestsContextQueue.Clear(); }
            lock (myQueryIdToContexts)
            {
                myQueryIdToContexts.Clear();
                myQueryIdToRecordDataHandlers.Clear();
            }
            myCommunicationListeners.Clear();
            myRecordScheduler.Dispose();
        }
        /// <summary>
        /// Drains the replies received by myLiberator and dispatches each by payload type. A
        /// dictionary is an error when it has an "exception" key and a catalogue otherwise. An
        /// Arrow RecordBatch is one batch of rows. A null payload with completed set marks the end
        /// of a query. Other combinations, such as a null payload before completion, are ignored.
        /// </summary>
        protected internal override void RealThreadWork()
        {
            foreach (var (completed, remoteId, workItemRef) in myLiberator.GetReceivedData())
            {
                if (workItemRef is Dictionary<string, object>)
                {
                    var error = workItemRef as Dictionary<string, object>;
                    if (error.ContainsKey("exception"))
                    {
                        sLogger.warn($"Got exception for request {remoteId}: {error["type"]}");
                        // Each traceback entry is logged key by key; null entries are skipped.
                        if (error.ContainsKey("traceback") && error["traceback"] is ArrayList)
                        {
                            foreach (var gru in (error["traceback"] as ArrayList))
                            {
                                if (gru != null)
                                {
                                    foreach (KeyValuePair<string, object> ss in (Dictionary<string, object>)gru)
                                    {
                                        sLogger.warn(ss.Key + ": " + ss.Value.ToString());
                                    }
                                }
                            }
                        }
                        // With a traceback present, the message is "Received: " plus the error
                        // type; otherwise it is the type alone.
                        this.OnErrorResponse(remoteId.ToString(), error.ContainsKey("traceback") ? $"Received: {error["type"]}" : error["type"].ToString());
                        continue;
                    }

                    this.OnDatasetsResponse(remoteId.ToString(), (Dictionary<string, object>) workItemRef);
                    continue;
                }

                if (workItemRef is RecordBatch)
                {
                    this.OnBatchResponse(remoteId.ToString(), workItemRef as RecordBatch);
                    continue;
                }

                if (workItemRef == null && completed)
                {
                    this.OnResponseFinalized(remoteId.ToString());
                    continue;
                }

            }
        }
        /// <summary>
        /// Tries to read the inner exception's message as JSON with "id" and "value". When an id is
        /// found, the error goes to that query's contexts and false is returned. Otherwise,
        /// including when there is no inner exception or parsing throws, it returns true.
        /// </summary>
        protected internal override bool ExceptionCaught(Exception e)
        {
            try
            {
                var valueErrorDict = JSON.Instance.Parse(e.InnerException.Message) as Dictionary<string, object>;
                var queryId = CommonUtility.JSONUtility.GetString(valueErrorDict, "id", "<<<NO_QUERY_ID>>>");
                var errorMessage = CommonUtility.JSONUtility.GetString(valueErrorDict, "value", "<<<NO_EXCEPTION_MESSAGE>>>");
                if (!queryId.Equals("<<<NO_QUERY_ID>>>", StringComparison.OrdinalIgnoreCase))
                {
                    OnErrorResponse(queryId, errorMessage);
                    return false;
                }
            }
            catch
            {
                return true;
            }
            return true;
        }
        /// <summary>
        /// Runs before the client is rebuilt and calls OnDisconnected on each listener.
        /// </summary>
        protected internal override void PreLiberatorInstanceRecreation()
        {
            NotifyDisconnectedFromCloudQuant();
        }
        /// <summary>
        /// Query ids of the old client are dropped, so both maps are cleared and their contexts get
        /// no further event. Listeners then hear about the reconnect.
        /// </summary>
        protected internal override void PostLiberatorInstanceRecreation()
        {
            lock (myRecordRequestsContextQueue)
            {
                myRecordRequestsContextQueue.Clear();
            }
            lock (myQueryIdToContexts)
            {
                myQueryIdToContexts.Clear();
                myQueryIdToRecordDataHandlers.Clear();
            }
            NotifyConnectedToCloudQuant();
        }
        /// <summary>
        /// DateTime.MaxValue as fromDate means now. The query asks for up to NumBars rows of the
        /// requested columns as of that time, with full history.
        /// </summary>
        private string SendTickRequest(CQSeriesRequestData srd)
        {
            DateTime fromDate = srd.FromDate == DateTime.MaxValue ? DateTime.UtcNow : srd.FromDate;
            CloudQuantDataSet cqDataset = LiberatorService.Instance.GetCQDataSetByName(srd.DatasetName);
            var queryId = (Guid)myLiberator.Query(new Dictionary<string, object>
            {
                { "symbols", new List<string>{srd.Symbol}},
                { "name", srd.DatasetName},
                { "fields", srd.TickFields.Select(fld => cqDataset.GetCQColumnNameFromTimeSeriesField(fld)).ToList()},
                { "as_of", fromDate.ToEpoch()},
                { "record_limit", srd.NumBars},
                { "compress", false },
                { "full_history", true }
            });
            return queryId.ToString();
        }
        /// <summary>
        /// Builds a resampling query. The resample rule comes from the aggregation and interval.
        /// The aggregate map, keyed by dataset name, asks for the first and last timestamps plus
        /// each field's aggregate list.
        /// </summary>
        private string sendAggregationRequest(CQSeriesRequestData srd)
        {
            DateTime fromDate = srd.FromDate == DateTime.MaxValue ? DateTime.UtcNow : srd.FromDate;
            CloudQuantDataSet cqDataset = LiberatorService.Instance.GetCQDataSetByName(srd.DatasetName);

            Dictionary<string, object> aggregates = new Dictionary<string, object>();
            aggregates.Add(cqDataset.Name, new List<object> { "last_timestamp", "first_timestamp", TickFieldsToSuperQAggregate(srd.TickFields, cqDataset) });

            var requestedArguments = new Dictionary<string, object>
            {
                { "name", new List<string>{srd.DatasetName}},
                { "symbols", new List<string>{srd.Symbol}},
                { "superq_fill_forward", false},
                { "superq_resample_rule", AggregationToCQParameter(srd.Aggregation, srd.IntraInterval) },
                { "superq_aggregates", aggregates },
                { "record_limit", srd.NumBars },
                { "compress", false },
                { "full_history", true }
            };
            // DateTime.MinValue means no as_of limit; MaxValue was already turned into now above.
            if (fromDate != DateTime.MinValue)
            {
                requestedArguments["as_of"] = fromDate.ToEpoch();
            }

            var queryId = (Guid)myLiberator.Query(requestedArguments);
            return queryId.ToString();
        }
        /// <summary>
        /// Maps each field's column name to its aggregate list. Fields with no list are left out,
        /// so the map can be empty.
        /// </summary>
        private static Dictionary<string, object> TickFieldsToSuperQAggregate(HashSet<TimeSeriesField> tickFields, CloudQuantDataSet cqDataset)
        {
            Dictionary<string, object> res = new Dictionary<string, object>();
            foreach (TimeSeriesField field in tickFields)
            {
                if (cqDataset.GetTimeSeriesFieldAggregateList(field) != null)
                {
                    res[cqDataset.GetCQColumnNameFromTimeSeriesField(field)] = cqDataset.GetTimeSeriesFieldAggregateList(field);
                }
            }
            return res;
        }
        /// <summary>
        /// Translates the aggregation into a resample rule string; e.g. INTRADAY with interval 5
        /// gives "5T", and DAILY gives "D". Any aggregation not listed falls back to "D".
        /// </summary>
        private static string AggregationToCQParameter(Aggregation agg, int interval)
        {
            // The D format of an int is plain decimal, so 15 gives "15T".
            if (agg == Aggregation.INTRADAY) return string.Format("{0:D}T", interval);
            if (agg == Aggregation.DAILY) return "D";
            if (agg == Aggregation.WEEKLY) return "7D";
            if (agg == Aggregation.MONTHLY) return "MS";
            if (agg == Aggregation.QUARTERLY) return "QS";
            if (agg == Aggregation.YEARLY) return "AS";
            return "D";
        }
        /// <summary>
        /// Parses the batch on the polling thread, then looks up the contexts and the handler
        /// inside a posted closure. A true result from the handler removes both entries, so later
        /// replies for the id are ignored.
        /// </summary>
        private void OnBatchResponse(string queryId, RecordBatch batch)
        {
            if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.onBatchResponse() -> Response received -> queryId {queryId}, in thread: {Thread.CurrentThread.Name}, batchSize: {batch.Length}"); }
            var result = ProcessBatch(batch);

            MessageQueuePoster.Post(() =>
            {
                Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext> contexts;
                lock (myQueryIdToContexts) { contexts = myQueryIdToContexts.SafeGet(queryId); }

                if (contexts != null)
                {
                    dynamic handler;
                    // The handler is written under the same lock as the contexts, so it is found
                    // whenever the contexts are.
                    lock (myQueryIdToContexts) { handler = myQueryIdToRecordDataHandlers.SafeGet(queryId); }
                    if (handler(queryId, contexts, result))
                    {
                        lock (myQueryIdToContexts)
                        {
                            myQueryIdToContexts.Remove(queryId);
                            myQueryIdToRecordDataHandlers.Remove(queryId);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Returns one dictionary per row, in row order.
        /// </summary>
        private List<Dictionary<string, object>> ProcessBatch(RecordBatch batch)
        {
            var result = new List<Dictionary<string, object>>();
            for (int i = 0, len = batch.Length; i < len; i++)
            {
                result.Add(ParseRecordBatch(batch, i));
            }
            return result;
        }
        /// <summary>
        /// Reads the value at the given row from every column into a name-to-value map. It also
        /// copies the symbol and dataset columns under the synthetic meta keys.
        /// </summary>
        private Dictionary<string, object> ParseRecordBatch(RecordBatch batch, int index)
        {
            var result = new Dictionary<string, object>();
            var symbolFound = false;
            var datasetFound = false;
            var numberOfMetadataFoundSoFar = 0;
            var schema = batch.Schema;
            var arrays = batch.Arrays.ToList();

            for (int i = 0; i < batch.ColumnCount; i++)
            {
                var field = schema.GetFieldByIndex(i);
               var col = batch.Column(i);
                string name = field.Name;
                var value = DataFrameUtils.GetValue(arrays[i], field.DataType.TypeId, index);

                // Only the first column whose name equals sMetaSymbolColumn is copied to the meta
                // key.
                if (!symbolFound && name.Equals(sMetaSymbolColumn))
                {
                    result[sMetaSymbolKey] = value.ToString();
                    symbolFound = true;
                }

                // The counter advances on every column before the other checks run, so the dataset
                // column is recognised only among the first sNumberOfMetadataFields columns. With
                // the default of 5, a dataset column at index 5 or later is kept under its own
                // name but gets no meta key.
                if (numberOfMetadataFoundSoFar++ < sNumberOfMetadataFields && !datasetFound && name.Equals(sMetaDatasetColumn))
                {
                    result[sMetaDatasetKey] = value.ToString();
                    datasetFound = true;
                }

                // Every column is also stored under its own name, so the symbol and the dataset
                // each appear twice.
                result[name] = value;
            }
            return result;
        }
        /// <summary>
        /// Delivers the catalogue to every context registered for the id as a CQDatasetsEvent. The
        /// mapping is removed first, so a second catalogue reply finds nothing.
        /// </summary>
        private void OnDatasetsResponse(string queryId, Dictionary<string, object> datasets)
        {
            if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.onDatasetResponse() -> Response received -> queryId {queryId}, in thread: {Thread.CurrentThread.Name}"); }
            MessageQueuePoster.Post(() =>
            {
                Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext> contexts;
                lock (myQueryIdToContexts) { contexts = myQueryIdToContexts.SafeGet(queryId); }

                if (contexts != null)
                {
                    Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext> actual;
                    lock (myQueryIdToContexts)
                    {
                        actual = myQueryIdToContexts[queryId];
                        myQueryIdToContexts.Remove(queryId);
                        myQueryIdToRecordDataHandlers.Remove(queryId);
                    }

                    foreach (var context in actual.Values)
                    {
                        context.InvokeSuccess(new CQDatasetsEvent(context.ClientDataId, datasets));
                    }
                }
            });
        }
        /// <summary>
        /// Marks the end of a query. The handler runs once more with no rows, which lets the
        /// handlers settle requests that received fewer rows than expected, or none.
        /// </summary>
        private void OnResponseFinalized(string queryId)
        {
            if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.onResponseFinalized() -> End response received -> queryId {queryId}, in thread: {Thread.CurrentThread.Name}"); }
            MessageQueuePoster.Post(() =>
            {
                Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext> contexts;
                lock (myQueryIdToContexts) { contexts = myQueryIdToContexts.SafeGet(queryId); }


                if (contexts != null)
                {
                    dynamic handler;
                    lock (myQueryIdToContexts) { handler = myQueryIdToRecordDataHandlers.SafeGet(queryId); }
                    if (handler(queryId, contexts, new List<Dictionary<string, object>>()))
                    {
                        lock (myQueryIdToContexts)
                        {
                            myQueryIdToContexts.Remove(queryId);
                            myQueryIdToRecordDataHandlers.Remove(queryId);
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Raises an ErrorDataEvent with the message on every context of the query and removes the
        /// query's entries, so later replies for the id are ignored.
        /// </summary>
        private void OnErrorResponse(string queryId, string errorMessage)
        {
            if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.onErrorResponse() -> Error Response received -> queryId {queryId}, errorMsg: {errorMessage}, in thread: {Thread.CurrentThread.Name}"); }
            MessageQueuePoster.Post(() =>
            {
                Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext> contexts;
                lock (myQueryIdToContexts) { contexts = myQueryIdToContexts.SafeGet(queryId); }

                if (contexts != null)
                {
                    foreach (var kvRequestToContext in contexts)
                    {
                        ICQRecordDataLoader_RecordDataLoaderContext context = kvRequestToContext.Value;
                        context.InvokeFailure(new ErrorDataEvent(context.ClientDataId, errorMessage));
                        lock (myQueryIdToContexts)
                        {
                            myQueryIdToContexts.Remove(queryId);
                            myQueryIdToRecordDataHandlers.Remove(queryId);
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Handler for record queries. Each row is matched through its symbol meta key to a waiting
        /// context. Only the first row per symbol is delivered, after which the symbol leaves the
        /// map.
        /// </summary>
        private bool ProcessRecordData(string queryId, Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext> recordContexts, List<Dictionary<string, object>> recordsData)
        {
            Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext> symbolToContexts = CloudQuantSymbolsToContexts(recordContexts);
            CloudQuantDataSet cqDataset = null;
            var index = 0;
            foreach (var columnNameObjectMap in recordsData)
            {
                var symbol = columnNameObjectMap.SafeGet(sMetaSymbolKey)?.ToString();
                // Rows without a symbol meta value, or whose symbol no longer waits, are skipped.
                if (string.IsNullOrEmpty(symbol))
                {
                    continue;
                }

                ICQRecordDataLoader_RecordDataLoaderContext context = symbolToContexts.SafeGet(symbol);
                if (context == null)
                {
                    continue;
                }

                if (cqDataset == null)
                {
                    // The dataset is resolved once, from the key of the first matched context (the
                    // part before "@@@"), and is used for all rows, because every context of one
                    // record query was keyed with the same dataset name.
                    cqDataset = LiberatorService.Instance.GetCQDataSetByName(context.Key.Split(new[] { "@@@" }, StringSplitOptions.None)[0]);
                }
                context.InvokeSuccess(new RawRecordDataEvent(context.ClientDataId, ConvertBatchToActiveFields(queryId, cqDataset, columnNameObjectMap, index++)));
                symbolToContexts.Remove(symbol);
            }

            // Symbols without a row get a success event with an empty field map rather than a
            // failure. Every remaining entry is then removed, so the map ends empty, the method
            // returns true, and the query finishes at its first batch or end marker.
            var usedContexts = new HashSet<string>();
            foreach (var symbolAndContext in symbolToContexts)
            {
                var context = symbolAndContext.Value;
                context.InvokeSuccess(new RawRecordDataEvent(context.ClientDataId, new Dictionary<ActiveField, object>()));
                usedContexts.Add(symbolAndContext.Key);
            }

            foreach (var usedContext in usedContexts)
            {
                symbolToContexts.Remove(usedContext);
            }

            return symbolToContexts.Count == 0;
        }
        /// <summary>
        /// Turns a row keyed by column name into values keyed by the dataset's active fields.
        /// Columns with no field are skipped and logged at debug level. The meta keys are removed
        /// from the caller's dictionary itself.
        /// </summary>
        private Dictionary<ActiveField, object> ConvertBatchToActiveFields(string queryId, CloudQuantDataSet dataset, Dictionary<string, object> recData, int index)
        {
            Dictionary<ActiveField, object> locBatch = new Dictionary<ActiveField, object>();
            if (dataset == null)
            {
                return locBatch;
            }

            recData.Remove(sMetaSymbolKey);
            recData.Remove(sMetaDatasetKey);
            foreach (string name in recData.Keys)
            {
                ActiveField @field = dataset.GetActiveFieldFromCQColumnName(name);
                if (@field == null)
                {
                    if (sLogger.DebugEnabled) { sLogger.debug($"LiberatorDataLoader.convertBatchToActiveFields(batch) -> Column {name} does not have active field for queryId: {queryId}"); }
                }
                else
                {
                    try
                    {
                        object value = recData[name];
                        if (value == null)
                        {
                            // A null cell becomes the undefined value for the field's type.
                            locBatch[@field] = Price.GetUndefinedFor(@field.Type);
                        }
                        else if (@field.Type == typeof(int))
                        {
                            // Unsigned inputs are first cast to their own type, because unboxing
                            // needs the exact boxed type: a boxed uint cannot be unboxed straight
                            // to int.
                            locBatch[@field] = value is int ? (int)value : (int)(uint)value;
                        }
                        else if (@field.Type == typeof(long))
                        {
                            locBatch[@field] = value is long ? (long)value : value is ulong ? (long)(ulong)value : (long)(uint)value;
                        }
                        else if (@field.Type == typeof(double))
                        {
                            // Only a boxed double works here. Another boxed numeric type throws,
                            // is logged below, and the field is left out.
                            locBatch[@field] = (double)value;
                        }
                        else if (@field.Type == typeof(string))
                        {
                            locBatch[@field] = value.ToString();
                        }
                        else
                        {
                            sLogger.warn($"LiberatorDataLoader.convertBatchToActiveFields() -> Field {@field} of unknown type: {@field.Type.Name} for queryId: {queryId}");
                        }
                    }
                    catch (Exception e)
                    {
                        sLogger.warn($"LiberatorDataLoader.convertBatchToActiveFields() -> Exception for field {@field} and queryId: {queryId}, with error message: {e.Message}");
                    }
                }
            }

            return locBatch;
        }
        /// <summary>
        /// Re-keys contexts by symbol. Every context must be an InnerRecordDataLoaderContext, which
        /// holds for record and datasets queries.
        /// </summary>
        private Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext> CloudQuantSymbolsToContexts(Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext> recordContexts)
        {
            var result = new Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext>();
            foreach (var context in recordContexts.Values)
            {
                result[((InnerRecordDataLoaderContext)context).mySymbol] = context;
            }
            return result;
        }
        /// <summary>
        /// Handler for symbol-to-dataset lookups. Each context gets one event: success with the
        /// datasets found for its symbol, or failure when none is found. True is returned, so the
        /// query ends. If the end marker arrives with no batch before it, the rows are empty and
        /// every context fails.
        /// </summary>
        private bool ProcessRecordDatasets(string queryId, Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext> recordContexts, List<Dictionary<string, object>> recordsData)
        {
            Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext> symbolToContexts = CloudQuantSymbolsToContexts(recordContexts);
            foreach (var symbolToContext in symbolToContexts)
            {
                var symbol = symbolToContext.Key;
                var context = symbolToContext.Value;
                var cqDatasets = FindCloudQuantDataSet(symbol, recordsData);
                if (cqDatasets.Count == 0)
                {
                    context.InvokeFailure(new ErrorDataEvent(context.ClientDataId, "Datasets were not found for symbol: " + symbol));
                }
                else
                {
                    context.InvokeSuccess(new RecordDatasetsEvent(context.ClientDataId, cqDatasets));
                }
            }
            return true;
        }
        /// <summary>
        /// Keeps rows whose symbol meta value equals the symbol, ignoring case, and whose dataset
        /// meta value is not empty, then resolves each dataset name. Names that resolve to null are
        /// dropped, and duplicates collapse in the set.
        /// </summary>
        private HashSet<CloudQuantDataSet> FindCloudQuantDataSet(string symbol, List<Dictionary<string, object>> recordsData)
        {
            LiberatorService libService = LiberatorService.Instance;

            var foundDatasets = recordsData.Select(columnNameObjectMap =>
            {
                var sym = (string)columnNameObjectMap[sMetaSymbolKey];
                if (!sym.Equals(symbol, StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }

                var datasetFromConcordance = (string)columnNameObjectMap[sMetaDatasetKey];
                if (string.IsNullOrEmpty(datasetFromConcordance))
                {
                    return null;
                }

                return libService.GetCQDataSetByName(datasetFromConcordance);
            })
            .Where(x => x != null)
            .ToHashSet();
            return foundDatasets;
        }
        /// <summary>
        /// Handler for series queries. It is called per batch and once more with no rows at the
        /// end. It returns true, which ends the query, on failure or when the running row count
        /// reaches numBars.
        /// </summary>
        private bool ProcessSeriesData(string queryId, Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext> recordContexts, List<Dictionary<string, object>> recordsData)
        {
            // Only the first context is used; RequestSeriesData registers exactly one per query.
            var seriesContext = (InnerSeriesDataLoaderContext)recordContexts.Values.First();
            CloudQuantDataSet dataset = LiberatorService.Instance.GetCQDataSetByName(seriesContext.DatasetName);
            HashSet<TimeSeriesField> requestedFields = seriesContext.TickFields;
            // A missing dataset definition or an empty field set fails at once, and no rows are
            // converted.
            if (dataset == null || requestedFields.Count == 0)
            {
                seriesContext.InvokeFailure(new ErrorDataEvent(seriesContext.ClientDataId, $"Series request failed for dataset name: {seriesContext.DatasetName} and requested tick fields: {requestedFields}"));
                return true;
            }
            // Empty rows come from the end marker. If the total has not reached numBars (e.g. 300
            // of 500 rows, or none), OnFailure gets a NoDataResponseEvent. Otherwise, as with
            // numBars 0, OnSuccess gets a complete event with no bars.
            if (recordsData.Count == 0)
            {
                if (!seriesContext.AreAllBarsRead(0))
                {
                    seriesContext.InvokeFailure(new NoDataResponseEvent(seriesContext.ClientDataId, requestedFields));
                }
                else
                {
                    seriesContext.InvokeSuccess(new SeriesDataEvent(seriesContext.ClientDataId, requestedFields, new List<GenericBarData>(), true));
                }
                return true;
            }
            // Bars whose values are all null are dropped, but the raw row count advances the
            // total, so an event may carry fewer bars than rows read.
            var batch = recordsData.Select(recData => ConvertBatchToBarData(queryId, dataset, requestedFields, seriesContext.Aggregation, seriesContext.Interval, recData)).Where(bar => !bar.HasAllNullValues()).ToList();
            bool isReadComplete = seriesContext.AreAllBarsRead(recordsData.Count);
            sLogger.debug($"LiberatorDataLoader.ProcessSeriesData() -> Read bars for queryId: {queryId}, bars requested: {seriesContext.myNumBars}, bars read: {seriesContext.myCurrentReadBars}, isComplete: {isReadComplete}");
            seriesContext.InvokeSuccess(new SeriesDataEvent(seriesContext.ClientDataId, requestedFields, batch, isReadComplete));
            return isReadComplete;
        }
        /// <summary>
        /// Builds one bar from one row. The time comes from the epoch column, and each requested
        /// field is read from a column whose name depends on the aggregation.
        /// </summary>
        private GenericBarData ConvertBatchToBarData(string queryId, CloudQuantDataSet dataset, HashSet<TimeSeriesField> requestedFields, Aggregation agg, int interval, Dictionary<string, object> recData)
        {
            // muts column may not be returned when we request only close value.
            if (!recData.ContainsKey(sMetaDateTimeColumn))
            {
                // Such a row becomes a bar stamped with the current time and holding no field
                // values.
                return new GenericBarData(DateTime.UtcNow);
            }

            var barMuts = (long)recData[sMetaDateTimeColumn];
            DateTime barTime = ExtractBarTime(barMuts, agg, interval, dataset.TimeZoneInfo);
            string datasetName = dataset.Name;
            var barData = new Dictionary<TimeSeriesField, object>();
            foreach (TimeSeriesField field in requestedFields)
            {
                string colName = dataset.GetCQColumnNameFromTimeSeriesField(field);
                // Tick rows are not resampled, so their columns keep their plain names.
                if (agg == Aggregation.TICK)
                {
                    StoreValueFor(field, recData, colName, queryId, barData);
                    continue;
                }

                // Resampled columns are named dataset_column plus a suffix; e.g. dataset "d" and
                // column "px" give "d_px_first", "d_px_high", "d_px_low" and "d_px" for a range
                // field.
                var prefixed = datasetName + "_" + colName;
                var fieldAggregation = dataset.GetTimeSeriesFieldAggregationType(field);
                // A range special field fills its four children in order from the first, high, low
                // and plain columns, so Children must hold at least four fields.
                if (fieldAggregation == FlexEnum.AggregationType.RANGE && field.IsSpecialField)
                {
                    TimeSeriesField[] fields = ((SpecialTimeSeriesField)field).Children;
                    StoreValueFor(fields[0], recData, $"{prefixed}_first", queryId, barData);
                    StoreValueFor(fields[1], recData, $"{prefixed}_high", queryId, barData);
                    StoreValueFor(fields[2], recData, $"{prefixed}_low", queryId, barData);
                    StoreValueFor(fields[3], recData, $"{prefixed}", queryId, barData);
                }
                else if (field.IsSpecialChildField)
                {
                    SpecialChildTimeSeriesField scts = (SpecialChildTimeSeriesField)field;
                    if (scts.ChildType == SpecialChildTimeSeriesField.EType.M_OPEN)
                    {
                        StoreValueFor(scts, recData, $"{prefixed}_first", queryId, barData);
                    }

                    if (scts.ChildType == SpecialChildTimeSeriesField.EType.M_HIGH)
                    {
                        StoreValueFor(scts, recData, $"{prefixed}_high", queryId, barData);
                    }

                    if (scts.ChildType == SpecialChildTimeSeriesField.EType.M_LOW)
                    {
                        StoreValueFor(scts, recData, $"{prefixed}_low", queryId, barData);
                    }

                    if (scts.ChildType == SpecialChildTimeSeriesField.EType.M_CLOSE)
                    {
                        StoreValueFor(scts, recData, $"{prefixed}", queryId, barData);
                    }
                }
                else if (fieldAggregation == FlexEnum.AggregationType.CUMULATIVE)
                {
                    StoreValueFor(field, recData, $"{prefixed}_sum", queryId, barData);
                }
                else if (fieldAggregation == FlexEnum.AggregationType.AVERAGE)
                {
                    StoreValueFor(field, recData, $"{prefixed}_mean", queryId, barData);
                }
                else if (recData.ContainsKey(prefixed))
                {
                    StoreValueFor(field, recData, prefixed, queryId, barData);
                }
                else
                {
                    StoreValueFor(field, recData, colName, queryId, barData);
                }
            }
            return new GenericBarData(barTime, barData);
        }
        /// <summary>
        /// Converts the epoch value to the bar's time. For daily and longer bars with a time zone,
        /// the value first becomes that zone's calendar date. The code then steps back one period
        /// and snaps to the period start, so the stamp marks where the bar begins rather than where
        /// it ends.
        /// </summary>
        private DateTime ExtractBarTime(long muts, Aggregation aggregation, int interval, TimeZoneInfo tzi)
        {
            DateTime actualTime = muts.FromEpoch();
            if (Aggregation.IsDailyAndLarger(aggregation) && tzi != null)
            {
                actualTime = TimeZoneInfo.ConvertTimeFromUtc(actualTime, tzi).Date;
            }

            if (aggregation == Aggregation.TICK)
            {
                // Ticks keep their own time, cut to whole seconds.
                actualTime = actualTime.TruncatedToSecondPrecision();
                return actualTime;
            }

            if (aggregation == Aggregation.INTRADAY)
            {
                // Intraday bars step back one interval of minutes and drop the seconds; e.g.
                // interval 5 and 10:05:30 give 10:00.
                actualTime -= TimeSpan.FromSeconds(interval * 60);
                actualTime = actualTime.TruncatedToMinutePrecision();
                return actualTime;
            }

            if (aggregation == Aggregation.DAILY)
            {
                // Daily bars step back one day. Without zone info, the UTC time of day is kept.
                actualTime = actualTime.AddDays(-1);
            }
            else if (aggregation == Aggregation.WEEKLY)
            {
                actualTime = actualTime.AddDays(-7);
            }
            else if (aggregation == Aggregation.MONTHLY)
            {
                actualTime = actualTime.AddMonths(-1);
            }
            else if (aggregation == Aggregation.QUARTERLY)
            {
                actualTime = actualTime.AddMonths(-3);
            }
            else if (aggregation == Aggregation.YEARLY)
            {
                actualTime = actualTime.AddMonths(-12);
            }

            // Weekly, monthly, quarterly and yearly dates are then aligned; e.g. a monthly stamp
            // on the 1st becomes the 1st of the previous month.
            actualTime = MoveDateToAppropriatePeriod(actualTime, aggregation);
            return actualTime;
        }
        /// <summary>
        /// Aligns a date to its period: weekly to the next Friday as DateUtils computes it, monthly
        /// and yearly to the first day of the month or year, and quarterly to the first day of the
        /// month that GetQuarterlyMonth returns. Other aggregations pass through unchanged. Derived
        /// classes may override it.
        /// </summary>
        protected internal virtual DateTime MoveDateToAppropriatePeriod(DateTime date, Aggregation aggregation)
        {
            if (aggregation == Aggregation.WEEKLY)
            {
                return DateUtils.GetNextFriday(date);
            }

            if (aggregation == Aggregation.MONTHLY)
            {
                return new DateTime(date.Year, date.Month, 1);
            }

            if (aggregation == Aggregation.QUARTERLY)
            {
                return new DateTime(date.Year, DateUtils.GetQuarterlyMonth(date.Month), 1);
            }

            if (aggregation == Aggregation.YEARLY)
            {
                return new DateTime(date.Year, 1, 1);
            }
            return date;
        }
        /// <summary>
        /// Copies one column into the bar under the given field, converting it to the field's
        /// class. A missing column throws inside the try, so it is only logged and the field stays
        /// absent. A null cell is stored as null.
        /// </summary>
        private void StoreValueFor(TimeSeriesField field, Dictionary<string, object> recData, string cqColumnName, string queryId, Dictionary<TimeSeriesField, object> barData)
        {
            try
            {
                var valueObject = recData[cqColumnName];
                if (valueObject == null)
                {
                    barData[field] = valueObject;
                    return;
                }

                if (field.FieldClass == typeof(int))
                {
                    // Needs a boxed int; any other type throws and is logged.
                    barData[field] = (int)valueObject;
                }
                else if (field.FieldClass == typeof(long))
                {
                    // Accepts a boxed long, ulong or uint. Any other type, e.g. a boxed int,
                    // stores long.MinValue.
                    barData[field] = (valueObject is long) ? (long)valueObject : (valueObject is ulong) ? (long)(ulong)valueObject : (valueObject is uint) ? (uint)valueObject : long.MinValue;
                }
                else if (field.FieldClass == typeof(double))
                {
                    barData[field] = (double)valueObject;
                }
                else if (field.FieldClass == typeof(string))
                {
                    barData[field] = valueObject.ToString();
                }
                else
                {
                    sLogger.warn($"LiberatorDataLoader.storeValueFor() -> Field {field} of unknown type: {field.FieldClass.Name} for queryId: {queryId}");
                }
            }
            catch (Exception e)
            {
                sLogger.warn($"LiberatorDataLoader.storeValueFor() -> Exception for field {field} and queryId: {queryId}, with error message: {e.Message}");
            }
        }
        /// <summary>
        /// Calls OnDisconnected on each registered listener before the client is rebuilt.
        /// </summary>
        private void NotifyDisconnectedFromCloudQuant()
        {
            foreach (var listener in myCommunicationListeners)
            {
                listener.OnDisconnected();
            }
        }
        /// <summary>
        /// Calls OnConnected on each registered listener once both maps have been cleared after a
        /// rebuild.
        /// </summary>
        private void NotifyConnectedToCloudQuant()
        {
            foreach (var listener in myCommunicationListeners)
            {
                listener.OnConnected();
            }
        }
        /// <summary>
        /// Reads the symbol column, the dataset column and the metadata column count from a JSON
        /// config, with "symbol", "dataset" and 5 as defaults for missing keys. If anything throws,
        /// all three go back to those defaults. The values are static and apply to rows parsed
        /// afterwards.
        /// </summary>
        public static void SetMetaFields(string metaFieldsConfig)
        {
            try
            {
                var metaFieldsConfigJson = JSON.Instance.Parse(metaFieldsConfig) as Dictionary<string, object>;
                sMetaSymbolColumn = CommonUtility.JSONUtility.GetString(metaFieldsConfigJson, "symbol_column", "symbol");
                sMetaDatasetColumn = CommonUtility.JSONUtility.GetString(metaFieldsConfigJson, "dataset_column", "dataset");
                sNumberOfMetadataFields = CommonUtility.JSONUtility.OptInt(metaFieldsConfigJson, "number_of_metadata_fields", 5);

            }
            catch (Exception e)
            {
                sMetaSymbolColumn = "symbol";
                sMetaDatasetColumn = "dataset";
                sNumberOfMetadataFields = 5;
            }
        }
    }
}
