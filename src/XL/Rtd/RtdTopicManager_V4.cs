/*
 * Serves Excel's real-time-data topics by splitting the work between Excel's calls, marked
 * Controller, and a worker node started through WorkerNodeRunner. Connect and disconnect calls
 * mark the topic ID active or inactive and post a TopicRq on myRqQueue. Each node timer tick
 * drains those requests, builds or disposes topics, and moves the values collected by
 * OnUpdateNotify onto myRpQueue before it notifies Excel. OnRefreshData drains myRpQueue and
 * returns the newest value for each active topic. OnServerStart must run first because it starts
 * the node and its timer, and OnServerTerminate stops both.
 */
using CommonUtility;
using CU.Core;
using CU.ShMem;
using XL.Common;
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;



namespace XL.Rtd
{
    // ShMem
    internal class RtdTopicManager_V4 : IRtdTopicManager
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
            // The node timer is set up only after a successful start; a false result goes back to
            // Excel as 0, and no timer is running.
            if (rc)
            {
                // Init node.
                // Node is always constructed and initialized by ShMemNodeRunner
                // when NodeRunner.StartClient() returns true.
                myNodeRunner.Node.Invoke(nodeOnServerStart);
            }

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
            string[] sArr = new string [arr.Length];
            arr.CopyTo(sArr, 0);
            return sArr;
        }
        // Controller
        public object OnConnectData(int topicID, Array topicStringArray, ref bool getNewValues)
        {
            // The ID is marked active here, before the worker builds the topic, so OnRefreshData
            // keeps values for it as soon as they arrive.
            myActiveTopicIDs.Add(topicID);
            TopicRq topicRq = new TopicRq(topicID, toStringArray(topicStringArray));
            myRqQueue.Enqueue(topicRq);

            // Excel shows MissingValue until a refresh delivers the topic's first real value.
            getNewValues = true;
            return MissingValue;
        }
        // Controller
        public void OnDisconnectData(int topicID)
        {
            // Dropping the ID here makes OnRefreshData discard any values the worker queued before
            // it handles this disconnect.
            myActiveTopicIDs.Remove(topicID);
            // Value=null means disconnect
            TopicRq topicRq = new TopicRq(topicID, null);
            myRqQueue.Enqueue(topicRq);
        }

        /// <summary>
        /// Worker-side pending work from one drain of myRqQueue; an ID sits in at most one of
        /// myConnecting and myDisconnecting, whichever matches its last request.
        /// </summary>
        private Dictionary<int, string[]> myConnecting = new Dictionary<int, string[]>();
        private HashSet<int> myDisconnecting = new HashSet<int>();
        private Dictionary<int, object> myUpdatedValues = new Dictionary<int, object>();
        /// <summary>
        /// Worker-side latest value per ID, so several updates to one topic between ticks collapse
        /// to the last one.
        /// </summary>
        private Dictionary<int, object> myNodeUpdatedValues = new Dictionary<int, object>();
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
        struct TopicRp
        {
            public readonly int ID;
            public readonly object Value;

            public TopicRp(int topicID, object value)
            {
                ID = topicID;
                Value = value;
            }
        }
        /// <summary>
        /// Requests travel from Controller to worker on myRqQueue and values travel back on
        /// myRpQueue, so each side keeps its own dictionaries.
        /// </summary>
        private LockFreeQueue<TopicRq> myRqQueue = new LockFreeQueue<TopicRq>();
        private LockFreeQueue<TopicRp> myRpQueue = new LockFreeQueue<TopicRp>();
        // Controller
        public System.Array OnRefreshData(ref int topicCount)
        {
            while (myRpQueue.TryDequeue(out TopicRp rp))
            {
                // Values for topics disconnected since the worker queued them are skipped; for a
                // topic that is still active, a later reply overwrites an earlier one.
                if (myActiveTopicIDs.Contains(rp.ID))
                {
                    myUpdatedValues[rp.ID] = rp.Value;
                }
            }
            int sz = myUpdatedValues.Count;
            // Excel expects a 2-by-n array with the IDs in row 0 and the values in row 1 of the
            // same column; e.g. pending {7: 1.5, 9: "x"} gives the columns (7, 1.5) and (9, "x")
            // and a topicCount of 2.
            object[,] outputValues = new object[2, sz];
            int i = 0;
            foreach(var x in myUpdatedValues)
            {
                outputValues[0, i] = x.Key;
                outputValues[1, i] = x.Value;
                i += 1;
            }
            // Each value is handed out once; a call with no new replies returns a 2-by-0 array and
            // a topicCount of 0.
            myUpdatedValues.Clear();
            topicCount = sz;

            return outputValues;
        }
        // Worker
        public void OnUpdateNotify(IRtdTopic topic)
        {
            // Runs on the worker, so it writes myNodeUpdatedValues directly; the value reaches
            // Excel at the next nodeEnqueueUpdates.
            myNodeUpdatedValues[topic.TopicID] = topic.GetValue();
        }
        // TopicFactory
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
        }
        private void nodeInitTimer()
        {
            myNodeTimer = NodeTimer.StartAutoReset(nodeOnTimer, 500);
        }
        private void nodeDeinitTimer()
        {
            myNodeTimer.Stop();
        }
        /// <summary>
        /// Connects are applied before disconnects and values are published last, so updates raised
        /// while topics are built or disposed during this tick go out in the same tick.
        /// </summary>
        private void nodeOnTimer(NodeTimer timer)
        {
            using var _ = TProfiler.BeginEvent();
            nodeCollectRequests();
            nodeOnConnectData();
            nodeOnDisconnectData();
            nodeEnqueueUpdates();
        }
        private void nodeCollectRequests()
        {
            // Requests fold to the last one per ID: a connect then a disconnect of ID 5 leaves 5
            // only in myDisconnecting, while a disconnect then a connect leaves it only in
            // myConnecting, with the newest args.
            while (myRqQueue.TryDequeue(out TopicRq topicRq))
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
                    // The old topic is disposed only after the new one has taken its slot; a null
                    // from the factory leaves the existing topic in place.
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
            if (myNodeUpdatedValues.Count == 0)
                return;
            CounterCell.IncrementCounter(myNodeUpdatedValues.Count);
            
            foreach (var x in myNodeUpdatedValues)
            {
                TopicRp rp = new TopicRp(x.Key, x.Value);
                myRpQueue.Enqueue(rp);
            }
            myNodeUpdatedValues.Clear();

            // Excel is asked to call RefreshData only on ticks that queued at least one value.
            updateNotify();
        }
        private void updateNotify()
        {
            try
            {
                // Exceptions from the COM callback are swallowed so the tick finishes; the queued
                // values stay in myRpQueue for a later refresh.
                myCallbackObject?.UpdateNotify();
            }
            catch when (true)
            {
            }
        }
        private static int getThreadID() { return AppDomain.GetCurrentThreadId(); }
        public static void DbgWrite(string text)
        {
        }
    } // class RtdTopicManager_V4
} // namespace XL.Rtd
