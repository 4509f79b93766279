/*
 * Topic manager that runs all topic work on one worker node. Each Excel-facing call stores its
 * input in a shared field, resets an event, invokes a node method, and blocks until that method
 * sets the event. Topics live in a dictionary that only node methods touch. Update notices from
 * topics go through RtdUpdateEvent, which throttles callbacks to Excel. Because connect and
 * refresh data sit in single shared fields, the calls rely on being made one at a time.
 */
using CU.ShMem;
using System;
using System.Collections.Generic;
using System.Threading;

namespace XL.Rtd
{
    class RtdTopicManager_V1 : IRtdTopicManager
    {
        private ManualResetEvent mySyncHandle = new ManualResetEvent(false);
        private WorkerNodeRunner myNodeRunner = new WorkerNodeRunner();

        private Dictionary<int, IRtdTopic> myTopicByID = new Dictionary<int, IRtdTopic>();

        private RtdUpdateEvent myUpdateEvent = new RtdUpdateEvent();

        public bool OnServerStart(Microsoft.Office.Interop.Excel.IRTDUpdateEvent callbackObject)
        {
            myUpdateEvent.OnServerStart(callbackObject);

            return myNodeRunner.StartClient(true);
        }

        public void OnServerTerminate()
        {
            myUpdateEvent.OnServerTerminate();

            mySyncHandle.Reset();
            myNodeRunner.Node.Invoke(nodeOnServerTerminate);
            // Waits up to 5 s for the node to dispose the topics, then stops the runner with the
            // same limit.
            mySyncHandle.WaitOne(5000);

            myNodeRunner.Stop(5000);
        }

        private void nodeOnServerTerminate()
        {
            foreach (var topic in myTopicByID.Values)
            {
                topic.Dispose();
            }

            myTopicByID.Clear();

            mySyncHandle.Set();
        }

        private TConnectData myConnectData = new TConnectData();

        public object OnConnectData(int topicID, Array topicStringArray, ref bool getNewValues)
        {
            // Input is copied into the shared TConnectData before the node reads it; after the
            // wait, Get reads the result back and clears it.
            myConnectData.Set(topicID, topicStringArray, getNewValues);

            mySyncHandle.Reset();
            myNodeRunner.Node.Invoke(nodeOnConnectData);
            mySyncHandle.WaitOne(5000);

            return myConnectData.Get(ref getNewValues);
        }

        private void nodeOnConnectData()
        {
            var topic = RtdTopicFactory.Construct(this, myConnectData.TopicID, myConnectData.Args);

            if (topic != null)
            {
                // Dictionary.Add throws if the topic ID is already present.
                myTopicByID.Add(topic.TopicID, topic);
                myConnectData.GetNewValues = true;
                myConnectData.Value = topic.GetValue();
            }
            else
            {
                // When the factory returns no topic, Excel gets a null value and getNewValues
                // false.
                myConnectData.Clear();
            }

            mySyncHandle.Set();
        }

        public void OnDisconnectData(int topicID)
        {
            mySyncHandle.Reset();
            myNodeRunner.Node.Invoke(nodeOnDisconnectData, topicID);
            // Waits with no time limit, unlike connect and terminate.
            mySyncHandle.WaitOne();
        }

        private void nodeOnDisconnectData(int topicID)
        {
            IRtdTopic topic;

            if (!myTopicByID.TryGetValue(topicID, out topic))
            {
                mySyncHandle.Set();
                return;
            }

            myTopicByID.Remove(topicID);

            topic.Dispose();

            mySyncHandle.Set();
        }

        private TRefreshData myRefreshData = new TRefreshData();

        public Array OnRefreshData(ref int topicCount)
        {
            // Clears leftover entries; the node then collects only dirty topics, and reading each
            // value clears its dirty flag.
            myRefreshData.Clear();

            mySyncHandle.Reset();
            myNodeRunner.Node.Invoke(nodeOnRefreshData);
            mySyncHandle.WaitOne();

            return myRefreshData.GetData(ref topicCount);
        }

        private void nodeOnRefreshData()
        {
            foreach (var topic in myTopicByID.Values)
            {
                if (topic.IsDirty)
                {
                    myRefreshData.Add(topic.TopicID, topic.GetValue());
                }
            }

            mySyncHandle.Set();
        }

        public void OnUpdateNotify(IRtdTopic topic)
        {
            myUpdateEvent.OnUpdateNotify();
        }

        public object MissingValue => RtdSettings.MissingValue;

        private static int getThreadID()
        {
            return AppDomain.GetCurrentThreadId();
        }

        public static void DbgWrite(string text)
        {
        }
    }
}
