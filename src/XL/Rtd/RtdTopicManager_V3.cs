/*
 * Topic manager that decouples Excel's calls from topic work. ConnectData and DisconnectData only
 * queue topic IDs under a spin lock and return at once. A 500 ms timer on the worker node applies
 * those queues, creating or disposing topics, and moves pending values into the set that
 * RefreshData hands back. Topics report changes through OnUpdateNotify, which reads their value at
 * once and stores it in a separately locked dictionary, so topic threads don't take the spin lock.
 * When a merge leaves values waiting, the tick calls Excel's UpdateNotify, and RefreshData drains
 * those values into a two-row array.
 */
using CU.ShMem;
using System;
using System.Collections.Generic;
using System.Threading;

namespace XL.Rtd
{
    class RtdTopicManager_V3 : IRtdTopicManager
    {
        WorkerNodeRunner myNodeRunner = new WorkerNodeRunner();

        RtdUpdateEvent myUpdateEvent = new RtdUpdateEvent();

        /// <summary>
        /// Pending work keyed by topic ID. Connect and disconnect for the same ID remove each
        /// other's queued entry, so the later call wins and the two sets never share an ID.
        /// </summary>
        Dictionary<int, string[]> myConnecting = new Dictionary<int, string[]>();
        HashSet<int> myDisconnecting = new HashSet<int>();
        /// <summary>
        /// Values waiting for Excel's next RefreshData, guarded by the spin lock.
        /// </summary>
        Dictionary<int, object> myUpdatedValues = new Dictionary<int, object>();

        /// <summary>
        /// Filled by topics under a plain lock and merged into myUpdatedValues on each timer tick.
        /// </summary>
        Dictionary<int, object>  myLockFreeUpdatedValues = new Dictionary<int, object>();

        private Microsoft.Office.Interop.Excel.IRTDUpdateEvent myCallbackObject;

        Dictionary<int, IRtdTopic> myTopicByID = new Dictionary<int, IRtdTopic>();

        NodeTimer myNodeTimer;

        TSpinLock mySpinLock = new TSpinLock();



        public bool OnServerStart(Microsoft.Office.Interop.Excel.IRTDUpdateEvent callbackObject)
        {
            myCallbackObject = callbackObject;
            var res = myNodeRunner.StartClient(true);

            if (res)
            {
                // The timer is started on the node, and only after the runner started
                // successfully.
                myNodeRunner.Node.Invoke(nodeOnServerStart);
            }

            return res;
        }

        public void OnServerTerminate()
        {
            myNodeRunner.Node.Invoke(nodeOnServerTerminate);
            myNodeRunner.Stop(5000);
        }

        private static string[] toStringArray(Array arr)
        {
            string[] arrT = new string[arr.Length];

            arr.CopyTo(arrT, 0);

            return arrT;
        }

        public object OnConnectData(int topicID, Array topicStringArray, ref bool getNewValues)
        {
            using (mySpinLock.GetLocker())
            {
                if (myDisconnecting.Contains(topicID))
                {
                    myDisconnecting.Remove(topicID);
                }

                // Add throws if the same ID is already waiting to connect.
                myConnecting.Add(topicID, toStringArray(topicStringArray));

                // The cell gets an empty string now; any real value arrives later through
                // RefreshData.
                getNewValues = true;

                return string.Empty;
            }
        }

        public void OnDisconnectData(int topicID)
        {
            using (mySpinLock.GetLocker())
            {
                if (myConnecting.ContainsKey(topicID))
                {
                    myConnecting.Remove(topicID);
                }

                myDisconnecting.Add(topicID);
            }
        }

        public Array OnRefreshData(ref int topicCount)
        {
            using (mySpinLock.GetLocker())
            {
                // Values for IDs queued to disconnect are dropped before the array is built.
                if (myDisconnecting.Count > 0 && myUpdatedValues.Count > 0)
                {
                    foreach (var idToDisconnect in myDisconnecting)
                    {
                        if (myUpdatedValues.ContainsKey(idToDisconnect))
                        {
                            myUpdatedValues.Remove(idToDisconnect);
                        }
                    }
                }

                int count = myUpdatedValues.Count;

                // Row 0 holds topic IDs and row 1 their values, one column per topic. For example,
                // pending {7: 1.5, 9: "x"} gives [[7, 9], [1.5, "x"]] and topicCount 2.
                object[,] data = new object[2, count];

                int i = 0;

                foreach (var kp in myUpdatedValues)
                {
                    data[0, i] = kp.Key;
                    data[1, i] = kp.Value;

                    i++;
                }

                myUpdatedValues.Clear();

                topicCount = count;

                return data;
            }
        }

        public void OnUpdateNotify(IRtdTopic topic)
        {
            // The value is read on the notifying thread before the lock is taken, and a later
            // notice for the same ID overwrites it until the next merge.
            var value = topic.GetValue();
            lock (myLockFreeUpdatedValues)
            {
                myLockFreeUpdatedValues[topic.TopicID] = value;
            }
        }

        public object MissingValue => RtdSettings.MissingValue;

        /// <summary>
        /// Wraps SpinLock so a nested acquire on the owning thread is skipped instead of entering
        /// twice; only the locker that actually entered releases.
        /// </summary>
        private class TSpinLock
        {
            SpinLock mySpinLock;

            public TSpinLock()
            {
                mySpinLock = new SpinLock();
            }

            /// <summary>
            /// Waits for the lock; if the current thread already holds it, false is returned and
            /// the work runs under the outer lock.
            /// </summary>
            public bool Lock()
            {
                bool res = false;

                if (!mySpinLock.IsHeldByCurrentThread)
                {
                    mySpinLock.Enter(ref res);
                }

                return res;
            }

            public void Unlock()
            {
                mySpinLock.Exit();
            }

            public IDisposable GetLocker()
            {
                return new TLocker(this);
            }

            /// <summary>
            /// Scope object for using blocks, releasing only if its own Lock call acquired the
            /// lock.
            /// </summary>
            private class TLocker : IDisposable
            {
                TSpinLock mySpinLock;
                bool myIsLocked;

                public TLocker(TSpinLock spinLock)
                {
                    mySpinLock = spinLock;
                    myIsLocked = spinLock.Lock();
                }

                public void Dispose()
                {
                    if (myIsLocked)
                    {
                        mySpinLock.Unlock();
                        myIsLocked = false;
                    }
                }
            }
        }





        private void nodeOnServerStart()
        {
            nodeInitTimer();
        }

        private void nodeOnServerTerminate()
        {
            nodeDeinitTimer();

            foreach (var topic in myTopicByID.Values)
            {
                topic.Dispose();
            }

            myTopicByID.Clear();
        }

        private void nodeInitTimer()
        {
            // Runs nodeOnTimer every 500 ms.
            myNodeTimer = NodeTimer.StartAutoReset(nodeOnTimer, 500, false);
        }

        private void nodeDeinitTimer()
        {
            myNodeTimer.Stop();
        }

        /// <summary>
        /// All queue work and the merge happen in one spin-lock hold, so Excel's connect,
        /// disconnect and refresh calls wait for the whole tick.
        /// </summary>
        private void nodeOnTimer(NodeTimer timer)
        {
            using (mySpinLock.GetLocker())
            {
                nodeOnConnectData();
                nodeOnDisconnectData();
                nodeMergeUpdates();
            }
        }

        private void nodeOnConnectData()
        {
            if (myConnecting.Count == 0)
            {
                return;
            }

            foreach (var kp in myConnecting)
            {
                var topicID = kp.Key;
                var topicStringArray = kp.Value;

                var topic = RtdTopicFactory.Construct(this, topicID, topicStringArray);

                // A null topic from the factory leaves no entry, and the queue is still cleared
                // afterwards.
                if (topic != null)
                {
                    IRtdTopic oldTopic;

                    // An existing topic with the same ID is replaced and is disposed only after
                    // the new one is stored.
                    myTopicByID.TryGetValue(topicID, out oldTopic);
                    myTopicByID[topic.TopicID] = topic;

                    if (oldTopic != null)
                    {
                        oldTopic.Dispose();
                    }
                }
            }

            myConnecting.Clear();
        }

        private void nodeOnDisconnectData()
        {
            if (myDisconnecting.Count == 0)
            {
                return;
            }

            // IDs with no live topic are ignored.
            foreach (var topicID in myDisconnecting)
            {
                IRtdTopic topic;

                if (myTopicByID.TryGetValue(topicID, out topic))
                {
                    myTopicByID.Remove(topicID);

                    topic.Dispose();
                }
            }

            myDisconnecting.Clear();
        }

        private void nodeMergeUpdates()
        {
            // The plain lock is held only while copying, and each copied value overwrites an older
            // pending one for the same ID.
            lock (myLockFreeUpdatedValues)
            {
                if (myLockFreeUpdatedValues.Count == 0)
                {
                    return;
                }

                foreach (var kp in myLockFreeUpdatedValues)
                {
                    myUpdatedValues[kp.Key] = kp.Value;
                }

                myLockFreeUpdatedValues.Clear();
            }

            // Notifies Excel whenever values are waiting, including ones from earlier ticks that
            // RefreshData hasn't drained yet.
            if (myUpdatedValues.Count > 0)
            {
                updateNotify();
            }
        }

        private void updateNotify()
        {
            // Called while the tick already holds the lock; the call then runs under the tick's
            // lock.
            using (mySpinLock.GetLocker())
            {
                try
                {
                    // Exceptions from the Excel callback are swallowed, so the tick carries on.
                    myCallbackObject?.UpdateNotify();
                }
                catch
                {
                }
            }
        }


        private static int getThreadID()
        {
            return AppDomain.GetCurrentThreadId();
        }

        public static void DbgWrite(string text)
        {
        }
    }
}
