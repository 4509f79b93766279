/*
 * Serves Excel's real-time-data topics with Excel's calls, marked Controller, on one side and a
 * worker node from WorkerNodeRunner on the other, joined by the request queue myRqQueue and the
 * value cache RtdValueCacheMTX2. On each tick the node timer drains requests, builds or disposes
 * topics, re-sends null values when RtdSettings.ShowEmptyStringInsteadNULL flips, flushes the
 * cache and then notifies Excel. Publisher connection status is followed through
 * PublisherConnectionStatus.IsConnectedChanged, which is subscribed at start and removed at
 * terminate, and is copied into each topic's IsDisconnected on the node. A started manager is also
 * published in the static ActiveInstance, and the main steps are written to trace output.
 */
using CU.Core;
using CU.ShMem;
using XL.Common;
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using ValCacheT = XL.Rtd.RtdValueCacheMTX2;
using System.Diagnostics;



namespace XL.Rtd
{
    // ShMem
    internal class RtdTopicManager_V6 : IRtdTopicManager
    {
        // Controller
        private Excel.IRTDUpdateEvent myCallbackObject;
        // Worker
        private WorkerNodeRunner myNodeRunner = new WorkerNodeRunner();
        private NodeTimer myNodeTimer;
        private RtdUpdateEvent myUpdateEvent = new RtdUpdateEvent();
        private UsageTrackingManager myUsageTrackingManager;
        private bool myPrevShowEmptyInsteadOfNull;
        /// <summary>
        /// Set to this manager after a successful start and back to null at terminate; it is
        /// volatile so that reads on other threads see the latest assignment.
        /// </summary>
        public static volatile RtdTopicManager_V6 ActiveInstance;
        // Controller
        public bool OnServerStart(Excel.IRTDUpdateEvent callbackObject)
        {
            // Subscribed before the node starts; the handler tolerates a node that does not exist
            // yet.
            PublisherConnectionStatus.IsConnectedChanged += OnPublisherConnectionStatusChanged;

            myCallbackObject = callbackObject;
            // Construct and start node thread if the node thread is not running, 
            // not constructed, and not shutting down
            // NodeRunner.StartClient() is invoked only once to construct and
            // initialize the worker node resources and threads
            bool rc = myNodeRunner.StartClient(true);
            if (rc)
            {
                // Init node.
                // Node is always constructed and initialized by ShMemNodeRunner
                // when NodeRunner.StartClient() returns true.
                myNodeRunner.Node.Invoke(nodeOnServerStart);
            }

            myPrevShowEmptyInsteadOfNull = RtdSettings.ShowEmptyStringInsteadNULL;

            // Only a manager whose node started is published as ActiveInstance.
            if (rc) 
            {
                setActiveInstance(this);
            }

            Trace("RtdTopicManager.OnServerStart");

            // Created whether or not the start succeeded; OnServerTerminate stops it after the
            // node.
            myUsageTrackingManager = new UsageTrackingManager();

            return rc;
        }
        // Controller
        public void OnServerTerminate()
        {
            // Unsubscribed before the node is torn down, so status changes raised from here on no
            // longer post work to it.
            PublisherConnectionStatus.IsConnectedChanged -= OnPublisherConnectionStatusChanged;

            Trace("RtdTopicManager.OnServerTerminate");

            // Cleared before teardown, so anyone reading ActiveInstance from now on gets null
            // rather than a manager whose topics are being disposed.
            setActiveInstance(null);

            // Deinit node
            // Node deinitialization resets node-owned data
            myNodeRunner.Node.Invoke(nodeOnServerTerminate);
            // Stop node and destroy all node threads and resources
            // Following invocations of NodeRunner.StartClient() will construct
            // new workers and re-initialize the worker node 
            myNodeRunner.Stop(5000);

            myUsageTrackingManager.Stop();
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
            myActiveTopicIDs.Add(topicID);
            // argsArr supplies the first topic string for the trace message below.
            var argsArr = toStringArray(topicStringArray);
            var topicRq = new TopicRq(topicID, toStringArray(topicStringArray));
            myRqQueue.Enqueue(topicRq);

            getNewValues = true;
            object retvalAStart2 = MissingValue;
            Trace($"RtdTopicManager.OnConnectData: id={topicID}; strArray[0]={argsArr[0]}");
            return retvalAStart2;
        }
        // Controller
        public void OnDisconnectData(int topicID)
        {
            myActiveTopicIDs.Remove(topicID);
            // Value=null means disconnect
            var topicRq = new TopicRq(topicID, null);
            Trace($"RtdTopicManager.OnDisconnectData: id={topicID}");
            myRqQueue.Enqueue(topicRq);
        }
        private static void Trace(string msg)
        {
            System.Diagnostics.Trace.WriteLine(msg);
        }

        private Dictionary<int, string[]> myConnecting = new Dictionary<int, string[]>();
        private HashSet<int> myDisconnecting = new HashSet<int>();
        private Dictionary<int, IRtdTopic> myTopicByID = new Dictionary<int, IRtdTopic>();
        private HashSet<int> myActiveTopicIDs = new HashSet<int>();
        private LockFreeQueue<TopicRq> myRqQueue = new LockFreeQueue<TopicRq>();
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
            FlatHandle valueHandle = topic.GetValueHandle(false);
            // The handle is stored directly; whether Excel hears of it is settled by FlushUpdates
            // on the next tick.
            myValueCache.Update(id, valueHandle);
        }
        // Controller
        public object MissingValue => RtdSettings.MissingValue;

        private void OnPublisherConnectionStatusChanged()
        {
            // The event can be raised off the node, so the work is posted to the node, where
            // myTopicByID lives; the null-conditional chain skips the post when no node exists.
            myNodeRunner
                ?.Node
                ?.Invoke(nodeOnPublisherConnectionStatusChanged);
        }

        private void nodeOnPublisherConnectionStatusChanged()
        {
            // The status is read once and applied to every current topic; topics built later take
            // it in nodeOnConnectData.
            var isDisconnected = PublisherConnectionStatus.IsDisconnected;
            foreach (var topic in myTopicByID.Values)
            {
                topic.IsDisconnected = isDisconnected;
            }
        }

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
            // Cache entries go with the topics, so nothing from them is left for a later start.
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
            // Requests are gathered, connects and disconnects are applied, and then values are
            // flushed, so updates raised while topics are built or disposed go out in the same
            // tick.
            nodeCollectRequests();
            nodeOnConnectData();
            nodeOnDisconnectData();
            nodeEnqueueUpdates();
        }
        private void nodeCollectRequests()
        {
            // Only the last request per ID survives: e.g. a disconnect then a connect of ID 8
            // leaves 8 only in myConnecting, with the newest args.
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
                    // A new topic takes the current publisher status at once, so one connected
                    // during an outage starts flagged as disconnected rather than waiting for the
                    // next status change.
                    topic.IsDisconnected = PublisherConnectionStatus.IsDisconnected;
                    myTopicByID.TryGetValue(id, out IRtdTopic oldTopic);
                    myTopicByID[topic.TopicID] = topic;
                    // The replaced topic is disposed only after the new one holds its slot.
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
                if (myTopicByID.TryGetValue(id, out IRtdTopic existingTopic))
                {
                    myTopicByID.Remove(id);
                    existingTopic.Dispose();
                }
            }
            myDisconnecting.Clear();
        }
        private void nodeEnqueueUpdates()
        {
            // Runs before the flush so that null values re-sent there go out in this tick.
            nodeHandleIfShowEmptyInsteadOfNullChanged();
            if (myValueCache.FlushUpdates())
            {
                updateNotify();
            }
        }
        private void updateNotify()
        {
            try
            {
                // Exceptions from the COM callback are swallowed so the tick completes.
                myCallbackObject?.UpdateNotify();
            }
            catch when (true)
            {
            }
        }
        private void nodeHandleIfShowEmptyInsteadOfNullChanged()
        {
            bool flag = RtdSettings.ShowEmptyStringInsteadNULL;
            // Only a flip of the flag does work; e.g. with false at start and true now, it sends
            // FlatHandle.Null for each topic reporting IsNull, and later ticks that still read
            // true do nothing.
            if (flag == myPrevShowEmptyInsteadOfNull)
                return;
            myPrevShowEmptyInsteadOfNull = flag;
            foreach (var x in myTopicByID.Values)
            {
                if (x.IsNull)
                {
                    myValueCache.Update(x.TopicID, FlatHandle.Null);
                }
            }
        }
        private static int getThreadID() { return AppDomain.GetCurrentThreadId(); }
        public static void DbgWrite(string text)
        {
        }

        private static void setActiveInstance(RtdTopicManager_V6 manager) { ActiveInstance = manager; }
        private static void clearActiveInstance() { setActiveInstance(null); }
    } // class RtdTopicManager_V6
} // namespace XL.Rtd
