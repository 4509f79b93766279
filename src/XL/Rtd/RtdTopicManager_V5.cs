/*
 * Serves Excel's real-time-data topics with Excel's calls, marked Controller, on one side and a
 * worker node from WorkerNodeRunner on the other. Connects and disconnects post TopicRq items on
 * myRqQueue, and each tick of the node timer drains that queue to build or dispose topics. Topic
 * values pass through a shared RtdValueCacheMTX: OnUpdateNotify writes into it, each tick flushes
 * it and notifies Excel when something was flushed, and OnRefreshData reads Excel's array from it.
 * Ticks also watch RtdSettings.ShowEmptyStringInsteadNULL and re-send null topic values when that
 * setting changes.
 */
using CU.Core;
using CU.ShMem;
using XL.Common;
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using ValCacheT = XL.Rtd.RtdValueCacheMTX;



namespace XL.Rtd
{
    // ShMem
    internal class RtdTopicManager_V5 : IRtdTopicManager
    {
        // Controller
        private Excel.IRTDUpdateEvent myCallbackObject;
        // Worker
        private WorkerNodeRunner myNodeRunner = new WorkerNodeRunner();
        private NodeTimer myNodeTimer;
        private RtdUpdateEvent myUpdateEvent = new RtdUpdateEvent();
        // Controller
        public bool OnServerStart(Excel.IRTDUpdateEvent callbackObject)
        {
            myCallbackObject = callbackObject;
            // Construct and start node thread if the node thread is not running, 
            // not constructed, and not shutting down
            // NodeRunner.StartClient() is invoked only once to construct and
            // initialize the worker node resources and threads
            bool rc = myNodeRunner.StartClient(true);
            // The timer starts only when the node start succeeded.
            if (rc)
            {
                // Init node.
                // Node is always constructed and initialized by ShMemNodeRunner
                // when NodeRunner.StartClient() returns true.
                myNodeRunner.Node.Invoke(nodeOnServerStart);
            }

            // Baseline for nodeHandleIfShowEmptyInsteadOfNullChanged, which re-sends null values
            // only once the setting differs from this value.
            myPrevShowEmptyInsteadOfNull = RtdSettings.ShowEmptyStringInsteadNULL;

            return rc;
        }
        // Controller
        public void OnServerTerminate()
        {
            // Deinit node
            // Node deinitialization resets node-owned data
            myNodeRunner.Node.Invoke(nodeOnServerTerminate);
            // Stop node and destroy all node threads and resources
            // Following invocations of NodeRunner.StartClient() will construct
            // new workers and re-initialize the worker node 
            myNodeRunner.Stop(5000);
        }

        private static string[] toStringArray(Array arr)
        {
            string[] sArr = new string[arr.Length];
            arr.CopyTo(sArr, 0);
            return sArr;
        }
        // Controller
        public object OnConnectData(int topicID, Array topicStringArray, ref bool getNewValues)
        {
            // The ID is marked active as soon as Excel connects, ahead of the worker building the
            // topic.
            myActiveTopicIDs.Add(topicID);
            var topicRq = new TopicRq(topicID, toStringArray(topicStringArray));
            myRqQueue.Enqueue(topicRq);

            getNewValues = true;
            // The placeholder stays in the cell until a refresh returns the topic's first value.
            return MissingValue;
        }
        // Controller
        public void OnDisconnectData(int topicID)
        {
            myActiveTopicIDs.Remove(topicID);
            // Value=null means disconnect
            var topicRq = new TopicRq(topicID, null);
            myRqQueue.Enqueue(topicRq);
        }

        /// <summary>
        /// Worker-side pending requests; an ID is in at most one of these two sets, decided by its
        /// last request.
        /// </summary>
        private Dictionary<int, string[]> myConnecting = new Dictionary<int, string[]>();
        private HashSet<int> myDisconnecting = new HashSet<int>();
        private Dictionary<int, IRtdTopic> myTopicByID = new Dictionary<int, IRtdTopic>();
        private HashSet<int> myActiveTopicIDs = new HashSet<int>();
        struct TopicRq
        {
            public readonly int ID;
            public readonly string[] Args;

            public TopicRq(int topicID, string[] topicArgs)
            {
                ID = topicID;
                Args = topicArgs;
            }

            public bool IsConnect => (Args != null);
            public bool IsDisconnect => (Args == null);
        }
        private LockFreeQueue<TopicRq> myRqQueue = new LockFreeQueue<TopicRq>();
        /// <summary>
        /// Carries values from the worker to Excel: the worker calls Update and FlushUpdates, and
        /// OnRefreshData calls GetRefreshData.
        /// </summary>
        private ValCacheT myValueCache = new ValCacheT();
        // Controller
        public System.Array OnRefreshData(ref int topicCount)
        {
            return myValueCache.GetRefreshData(ref topicCount);
        }
        // Worker
        public void OnUpdateNotify(IRtdTopic topic)
        {
            int id = topic.TopicID;
            // The topic's value handle is wrapped in a FlatPtr, the form this cache's Update
            // takes.
            FlatHandle valueHandle = topic.GetValueHandle(false);
            FlatPtr val = new FlatPtr(valueHandle);
            myValueCache.Update(id, val);
        }
        // Controller
        public object MissingValue => RtdSettings.MissingValue;

        private void initComApp()
        {
            XLLink.AutoInit();
        }
        private void deinitComApp()
        {
            XLLink.AutoDeinit();
        }
        private void nodeOnServerStart()
        {
            nodeInitTimer();
        }
        private void nodeOnServerTerminate()
        {
            nodeDeinitTimer();

            // dispose remaining topics
            foreach (var x in myTopicByID.Values)
            {
                x.Dispose();
            }
            myTopicByID.Clear();
            // The cache is cleared along with the topics, so entries for disposed topics are
            // dropped with them.
            myValueCache.Clear();
        }
        private void nodeInitTimer()
        {
            myNodeTimer = NodeTimer.StartAutoReset(nodeOnTimer, 500);
        }
        private void nodeDeinitTimer()
        {
            myNodeTimer.Stop();
        }
        private void nodeOnTimer(NodeTimer timer)
        {
            // Each tick gathers requests, connects, disconnects and then flushes values, so values
            // raised while topics are built or disposed are flushed in the same tick.
            nodeCollectRequests();
            nodeOnConnectData();
            nodeOnDisconnectData();
            nodeEnqueueUpdates();
        }
        private void nodeCollectRequests()
        {
            // Only the last request per ID survives the drain; e.g. a connect then a disconnect of
            // ID 3 leaves 3 only in myDisconnecting.
            while (myRqQueue.TryDequeue(out var topicRq))
            {
                if (topicRq.IsConnect)
                {
                    myConnecting[topicRq.ID] = topicRq.Args;
                    myDisconnecting.Remove(topicRq.ID);
                }
                else
                {
                    myConnecting.Remove(topicRq.ID);
                    myDisconnecting.Add(topicRq.ID);
                }
            }
        }
        private void nodeOnConnectData()
        {
            if (myConnecting.Count == 0)
                return;
            foreach (var x in myConnecting)
            {
                var id = x.Key;
                var args = x.Value;
                var topic = RtdTopicFactory.Construct(this, id, args);
                if (topic != null)
                {
                    // The replaced topic is disposed after the new one is in the map; a null from
                    // the factory changes nothing.
                    myTopicByID.TryGetValue(id, out IRtdTopic oldTopic);
                    myTopicByID[topic.TopicID] = topic;
                    oldTopic?.Dispose();
                }
            }
            myConnecting.Clear();
        }
        private void nodeOnDisconnectData()
        {
            if (myDisconnecting.Count == 0)
                return;
            foreach (var id in myDisconnecting)
            {
                // IDs without a topic are skipped.
                if (myTopicByID.TryGetValue(id, out IRtdTopic existingTopic))
                {
                    myTopicByID.Remove(id);
                    existingTopic.Dispose();
                }
            }
            myDisconnecting.Clear();
        }
        private bool myPrevShowEmptyInsteadOfNull;
        private void nodeEnqueueUpdates()
        {
            // Runs before the flush so that null values re-sent here reach Excel in the same tick.
            nodeHandleIfShowEmptyInsteadOfNullChanged();
            // Excel is notified only when FlushUpdates reports true, so ticks with nothing flushed
            // make no COM call.
            if (myValueCache.FlushUpdates())
            {
                updateNotify();
            }
        }
        private void updateNotify()
        {
            try
            {
                // Exceptions from the COM callback are swallowed so the timer tick completes.
                myCallbackObject?.UpdateNotify();
            }
            catch when (true)
            {
            }
        }
        private void nodeHandleIfShowEmptyInsteadOfNullChanged()
        {
            bool flag = RtdSettings.ShowEmptyStringInsteadNULL;
            // Work happens only when the flag flips; e.g. with false at start and true now, it
            // sends FlatPtr.Null for each topic whose IsNull is true, and later ticks that still
            // read true do nothing.
            if (flag == myPrevShowEmptyInsteadOfNull)
                return;
            myPrevShowEmptyInsteadOfNull = flag;
            foreach (var x in myTopicByID.Values)
            {
                if (x.IsNull)
                {
                    myValueCache.Update(x.TopicID, FlatPtr.Null);
                }
            }
        }
        private static int getThreadID() { return AppDomain.GetCurrentThreadId(); }
        public static void DbgWrite(string text)
        {
        }
    } // class RtdTopicManager_V5
} // namespace XL.Rtd
