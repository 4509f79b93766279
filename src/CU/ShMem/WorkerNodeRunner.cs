/*
 * Runs a Node on its own worker thread. Start stores the settings, marks the state Starting and
 * launches the thread. The thread creates and initialises the node, moves to Running or Error,
 * then steps the node until the state leaves Running, and finally deinitialises it and returns to
 * Idle. Stop asks the node to disconnect, marks the state Stopping and joins the thread, aborting
 * it after the timeout. State reads go through volatile fields without a lock, while transitions
 * that first test the current state take myStateLock.
 */
using System;
using System.Linq;
using System.Threading;

namespace CU.ShMem
{
    public class WorkerNodeRunner : INodeRunner
    {
        private Thread myThread;
        private INodeSettings mySettings;
        private volatile Node myNode;
        private volatile ENodeRunState myRunState;
        /// <summary>
        /// Keeps Stop's switch to Stopping and the worker's switch from Starting to Running from
        /// overwriting each other.
        /// </summary>
        private readonly object myStateLock = new object();

        public bool StartClient(bool waitToStart = false)
        {
            return Start(NodeSettings.GetClient(), waitToStart);
        }

        public bool StartProvider(DConstructNodeProvider dConstructProvider, bool waitToStart = false, bool isClient = true)
        {
            var settings = NodeSettings.GetProvider(dConstructProvider);
            return Start(settings, waitToStart);
        }

        public WorkerNodeRunner()
        {
            myThread = null;
            mySettings = null;
            myNode = null;
            myRunState = ENodeRunState.Idle;
        }

        public bool Start(INodeSettings settings, bool waitToStart = false)
        {
            // Set before the thread starts, so both the worker's check and WaitToStart see
            // Starting.
            myRunState = ENodeRunState.Starting;
            mySettings = settings;
            if (!initThread())
                return false;
            return waitToStart ? WaitToStart() : true;
        }

        public void Stop(int toutMs)
        {
            if (myNode != null)
            {
                myNode.SendDisconnectRq();
            }
            lock (myStateLock)
            {
                // Idle and Error are kept, so a worker that has already finished is not marked
                // Stopping.
                if (!IsFinished)
                    myRunState = ENodeRunState.Stopping;
            }
            deinitThread(toutMs);
        }

        public void DoEvents()
        {
            // Runs one step on the calling thread, and does nothing until the worker has created
            // the node.
            if (myNode != null)
                myNode.ExecuteStep();
        }

        public bool UsesWaitHandle
        {
            get
            {
                return true;
            }
        }

        public TNodeRunState RunState { get { return (TNodeRunState)myRunState; } }
        public bool IsIdle { get { return myRunState == ENodeRunState.Idle; } }
        public bool IsError { get { return myRunState == ENodeRunState.Error; } }
        public bool IsStarting { get { return myRunState == ENodeRunState.Starting; } }
        public bool IsRunning { get { return myRunState == ENodeRunState.Running; } }
        public bool IsStopping { get { return myRunState == ENodeRunState.Stopping;} }
        public bool IsFinished { get { return myRunState == ENodeRunState.Idle || myRunState == ENodeRunState.Error; } }

        public bool WaitToStart()
        {
            // Polls every millisecond; returns true only when the worker reached Running, and
            // false when it ended in Error or was stopped first.
            while (IsStarting)
                Thread.Sleep(1);
            return IsRunning;
        }

        public Node Node { get { return myNode; } }

        private void threadLoop()
        {
            NodeWaitHandle n = myNode.NodeWaitHandle;
            while (myRunState == ENodeRunState.Running)
            {
                // Reset comes before the step, so a signal raised during the step ends the
                // following 20 ms wait early instead of being lost.
                n.Reset();
                myNode.ExecuteStep();
                n.Wait(20);
            }
        }

        private void threadEntryPoint()
        {
            myNode = new Node();
            if (myNode == null || !myNode.Init(mySettings, this))
            {
                lock (myStateLock)
                    myRunState = ENodeRunState.Error;
                return ;
            }
            lock (myStateLock)
            {
                // Only a state that is still Starting becomes Running. A Stop issued during Init
                // leaves the state at Stopping, so the loop exits at once.
                if (myRunState == ENodeRunState.Starting)
                    myRunState = ENodeRunState.Running;
            }

            threadLoop();

            myNode.Deinit();
            // Set after Deinit, so IsFinished turns true only once the node is torn down.
            myRunState = ENodeRunState.Idle;
        }

        private bool initThread()
        {
            try
            {
                myThread = new Thread(threadEntryPoint);
                myThread.Start();
            }
            catch (Exception)
            {
                myThread = null;
                return false;
            }

            return true;
        }

        private void deinitThread(int toutMs)
        {
            if (myThread != null)
            {
                if (!myThread.Join(toutMs))
                {
                    myThread.Abort();
                }
                myThread = null;
            }
        }
    }
}
