/*
 * Polls a notification feed for dataset changes and, after a batching delay, reloads the dataset
 * list and hands it to the registered handlers. Each RealThreadWork run queries the
 * alerts/datasets-notify stream with a GarnoZo client and walks the returned Arrow record batches.
 * It keeps a high-water mark of (muts, _seq) so a replayed change row is not acted on twice.
 * Changed names collect in myChangedDatasets, and the first one added to an empty set registers
 * this object with the shared SynchronizedTimer. OnTimerTick clears the set and posts one
 * RequestDatasets call, and the result is fanned out to handlers through MessageQueuePoster. A
 * reconnect re-issues a request that never completed.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.session;
using com.dallezo.jmafkit.marketcenter.liberator.data.@event;
using com.dallezo.jmafkit.marketcenter.liberator.data.pushnotiferevent;
using com.dallezo.util;
using RenviRio;
using DalleZo.Utility;

namespace com.dallezo.jmafkit.marketcenter.liberator.data
{
    public class LiberatorDatasetPushNotifier : DefaultLiberatorHolder, ICQDatasetPushNotifier,
        SynchronizedTimerListener
    {
        /// <summary>
        /// If this loader also implements ICQCommunicationEventSource, its connect and disconnect
        /// events are forwarded here.
        /// </summary>
        private readonly ICQDataSetsLoader myDatasetsLoader;

        private readonly HashSet<ICQDatasetPushNotifier_IPushNotificationHandler> myHandlers;

        /// <summary>
        /// Holds the names seen changed since the last tick. It is also the lock object that guards
        /// the batch and the decisions to start and stop the timer.
        /// </summary>
        private readonly HashSet<string> myChangedDatasets;
        /// <summary>
        /// True from the moment a load is posted until its OnSuccess handler runs. OnConnected
        /// reads it to retry a load that was cut off by a disconnect.
        /// </summary>
        private bool myDatasetsInProgress;


        /// <summary>
        /// Always this object. It is kept in a field so that StartTimer and StopTimer pass the same
        /// listener to the shared timer.
        /// </summary>
        private readonly SynchronizedTimerListener myTimerListener;

        private readonly MyCommunicationEventListener myCommunicationEventListener;

        /// <summary>
        /// myAsOf holds the last query horizon in milliseconds since the Unix epoch. myMuts and
        /// mySeq hold the highest accepted (muts, _seq) pair. All three start at -1 before the
        /// first run.
        /// </summary>
        private long myAsOf = -1;
        private long myMuts = -1;
        private long mySeq = -1;
        
        private static readonly Logger sLogger = LoggerFactory.GetLogger(typeof(LiberatorDatasetPushNotifier));

        
        public LiberatorDatasetPushNotifier(
            Session session,
            string cloudQuantUrl,
            string pfx,
            string username,
            string token,
            ICQDataSetsLoader datasetsLoader)
            : base(session, "LiberatorPushNotification", 10000, sLogger, cloudQuantUrl, pfx, username, token)
        {
            myDatasetsLoader = datasetsLoader;
            myHandlers = new HashSet<ICQDatasetPushNotifier_IPushNotificationHandler>();
            myChangedDatasets = new HashSet<string>();
            myDatasetsInProgress = false;
            myTimerListener = this;

            // The listener is created in both branches but registered only when the loader can
            // report connection changes. Dispose unregisters it under the same test.
            if (myDatasetsLoader is ICQCommunicationEventSource source)
            {
                myCommunicationEventListener = new MyCommunicationEventListener(this);
                source.AddCommunicationEventListener(myCommunicationEventListener);
            }
            else
            {
                myCommunicationEventListener = new MyCommunicationEventListener(this);
            }
        }

        /// <summary>
        /// Disposes the base first, then drops the handlers and pending change names, takes this
        /// object off the shared timer and unregisters the connection listener.
        /// </summary>
        public override void Dispose()
        {
            sLogger.info("LiberatorDatasetPushNotifier.dispose() -> liberator push notification server stopped and disposed");
            base.Dispose();
            myHandlers.Clear();
            myChangedDatasets.Clear();
            StopTimer();

            if (myDatasetsLoader is ICQCommunicationEventSource source)
            {
                source.RemoveCommunicationEventListener(myCommunicationEventListener);
            }
        }

        public ICQDatasetPushNotifier StartListening()
        {
            sLogger.info(
                "LiberatorDatasetPushNotifier.startListening() -> liberator push notification server started");
            CheckAndStartLiberatorDispatchThread();
            return this;
        }

        /// <summary>
        /// Handlers are kept in a HashSet, so adding the same handler twice stores it only once.
        /// </summary>
        public void AddPushNotificationHandler(ICQDatasetPushNotifier_IPushNotificationHandler handler)
        {
            sLogger.info($"LiberatorDatasetPushNotifier.onNotificationReceived() -> attaching handlers: {handler}");
            myHandlers.Add(handler);
        }

        protected internal override void RealThreadWork()
        {
            // Saved before myAsOf is overwritten. It is -1 only on the first run, and that run
            // records the high-water mark without raising any change events.
            long lastAsOf = myAsOf;
            Dictionary<string, object> query = new Dictionary<string, object>
            {
                {"name", "alerts"},
                {"symbol", "datasets-notify"}
            };

            //mange asOf
            if (myAsOf > 0)
            {
                // On later runs, back_to is set to the last accepted muts and as_of is the new
                // millisecond horizon multiplied by 1000.
                myAsOf = GenerateFutureAsOf();
                query["back_to"] = myMuts;
                query["as_of"] = myAsOf * 1000;
            }
            else
            {
                // On the first run only the horizon is set, so the query carries no back_to or
                // as_of key.
                myAsOf = GenerateFutureAsOf();
                if (sLogger.TraceEnabled)
                    sLogger.trace($"LiberatorDatasetPushNotifier.realThreadWork() -> started time: {DateTime.UtcNow} asOf: {(new DateTime(1970, 1, 1) + TimeSpan.FromMilliseconds(myAsOf))}\n");
            }

            GarnoZo.GarnoZo myGarnoZo =
                new GarnoZo.GarnoZo(myCloudQuantUrl, myCloudQuantPFX, myCloudQuantUsername,
                    myCloudQuantToken,true);

            IList<Apache.Arrow.RecordBatch> myBatches = myGarnoZo.QueryBlocking(query);


            foreach (Apache.Arrow.RecordBatch batch in myBatches)
            {
                // Row 0 of the converted array holds the column names and the later rows hold
                // values, which is why the row loop starts at 1.
                object[,] values = GarnoZo.DataFrameUtils.RecordBatchToArray(batch);

                // These are the defaults for a row that lacks a column. A row with no muts column
                // keeps -1, and it can pass the check below only while myMuts is still -1.
                long rowMuts = -1;
                long rowSeq = -1;
                string rowMessage = "";

                for (int r = 1; r < values.GetLength(0); r++)
                {
                    for (int c = 0; c < batch.ColumnCount; c++)
                    {
                        string column = (values[0, c] as string);
                        object value = values[r, c];
                        switch (column)
                        {
                            // muts is unboxed directly as long. _seq is unboxed as ulong and then
                            // converted, so a _seq value stored as any other type throws
                            // InvalidCastException.
                            case "muts":
                                rowMuts = (long) value;
                                break;
                            case "_seq":
                                rowSeq = (long) (ulong) value;
                                break;
                            case "message":
                                rowMessage = value.ToString();
                                break;
                        }
                    }
                    if (sLogger.TraceEnabled)
                        sLogger.trace($"realTimeWork() -> current changes -> muts: {rowMuts}, seq: {rowSeq}, dataset: {rowMessage}\n");

                    //pros: don't let it get changed twice, low  cost
                    if (rowMuts > myMuts || (rowMuts == myMuts && rowSeq > mySeq))
                    {
                        // The check is lexicographic. With the mark at (100, 5), a row (100, 6) or
                        // (101, 0) is accepted and raises the mark, while (100, 5) or (99, 9) is
                        // skipped.
                        myMuts = rowMuts;
                        mySeq = rowSeq;

                        //do not trigger any event when we load this for the first time
                        //we do this because we don't want automatically connect to all datasets that were created/modified
                        //at the time this liberator is created.
                        if (lastAsOf > 0)
                            DatasetChangeDetected(rowMessage);
                    }
                    //cons: at the same position, and could have at list tow records one there ( not a big issue since creation should not be done very often)
                }
            }
        }

        /// <summary>
        /// Nothing needs saving or restoring around a liberator instance recreation, so both hooks
        /// are empty.
        /// </summary>
        protected internal override void PreLiberatorInstanceRecreation()
        {
        }

        protected internal override void PostLiberatorInstanceRecreation()
        {
        }

        /// <summary>
        /// Returns now plus 30 days as whole milliseconds since the Unix epoch. For example, a
        /// current time of 1,000,000,000,000 ms gives 1,002,592,000,000, because 30 days is
        /// 2,592,000,000 ms.
        /// </summary>
        private long GenerateFutureAsOf()
        {
            DateTime toReturn = DateTime.UtcNow;
		    toReturn = toReturn.AddDays(30);
		    return (long) (toReturn - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        /// <summary>
        /// Only the step from an empty to a non-empty batch starts the timer, so a burst of changes
        /// before the tick leads to a single load. A name that repeats is stored once.
        /// </summary>
        private void DatasetChangeDetected(string dataset)
        {
            sLogger.info(
                $"LiberatorDatasetPushNotifier.datasetChangeDetected() -> change detected -> dataset: ({dataset}) changed at: ({DateTime.UtcNow}), muts: ({myMuts}), seq: ({mySeq}), prevChanges: {myChangedDatasets}\n");
            lock (myChangedDatasets)
            {
                if (myChangedDatasets.Count == 0)
                {
                    StartTimer();
                }

                myChangedDatasets.Add(dataset);
            }
        }

        private void StartTimer()
        {
            SynchronizedTimer.DefaultTimer.AddListener(myTimerListener, 5000);
        }

        private void StopTimer()
        {
            SynchronizedTimer.DefaultTimer.RemoveListenerIfExists(myTimerListener);
        }

        /// <summary>
        /// The timer is stopped and the batch cleared under the lock, so a change that arrives
        /// afterwards starts a fresh batch and timer. The load itself is requested outside the
        /// lock. The names are only logged, because RequestDatasets takes just a client data ID and
        /// no dataset names.
        /// </summary>
        public void OnTimerTick()
        {
            lock (myChangedDatasets)
            {
                StopTimer();
                sLogger.info(
                    "LiberatorDatasetPushNotifier.OnTimerTick() -> requesting datasets, changedDatasets: " +
                    String.Join(",", myChangedDatasets) + "\n");
                myChangedDatasets.Clear();
            }

            RequestsDatasets();
        }

        /// <summary>
        /// The load is started as a queued message. Its result is posted as a second message rather
        /// than delivered to the handlers inside the OnSuccess callback.
        /// </summary>
        private void RequestsDatasets()
        {
            sLogger.info("LiberatorDatasetPushNotifier.requestsDatasets() -> requesting datasets\n");
            MessageQueuePoster.Post((Action) (() =>
                {
                    // Set before the load starts, so a disconnect during the load leaves it true
                    // and OnConnected knows to retry.
                    myDatasetsInProgress = true;
                    myDatasetsLoader.RequestDatasets(AICQRecordDataLoader.GenerateClientDataId()).OnSuccess +=
                        dataEvent =>
                        {
                            myDatasetsInProgress = false;
                            // The success event must be a CQDatasetsEvent; any other type throws
                            // InvalidCastException here.
                            ICQDatasetPushNotifier_IPushNotificationEvent
                                evt = new NewDatasetsReceivedEvent(
                                    ((CQDatasetsEvent) dataEvent).Datasets());
                            MessageQueuePoster.Post(() =>
                            {
                                foreach (ICQDatasetPushNotifier_IPushNotificationHandler handler in myHandlers)
                                {
                                    handler.HandlePushNotificationEvent(evt);
                                }
                            });
                        };
                }
            ));
        }

        private void OnDisconnected()
        {
            if (sLogger.DebugEnabled)
                sLogger.debug($"LiberatorDatasetPushNotifier.onDisconnected() -> record: {this}");
        }

        private void OnConnected()
        {
            if (sLogger.DebugEnabled)
                sLogger.debug($"LiberatorDatasetPushNotifier.onConnected() -> record: {this}");
            // A load whose OnSuccess never ran is requested again once the connection is back.
            if (myDatasetsInProgress)
                RequestsDatasets();
        }

        /// <summary>
        /// Forwards the loader's connection events to the owning notifier's private OnConnected and
        /// OnDisconnected methods.
        /// </summary>
        private class MyCommunicationEventListener : ICQCommunicationEventSource_ICommunicationEventListener
        {
            private readonly LiberatorDatasetPushNotifier myNotifier;

            public MyCommunicationEventListener(LiberatorDatasetPushNotifier notifier)
            {
                myNotifier = notifier;
            }

            public void OnDisconnected()
            {
                myNotifier?.OnDisconnected();
            }

            public void OnConnected()
            {
                myNotifier?.OnConnected();
            }
        }
    }

}
