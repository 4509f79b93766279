/*
 * Runs one messaging node per thread over shared memory and handles its startup, message routing
 * and shutdown. Init takes a node ID from the global store and creates parts according to the
 * settings: an outgoing connector for clients, a provider and acceptor for providers. It then sets
 * up the global receiver, the node record, the wait handle, the callback queue and a one-second
 * ticker, and binds the node to the calling thread. Work is pulled, not pushed: DoEvents or
 * ExecuteStep call ExecuteSingle, which refills an action queue from received messages, expired
 * timers and posted callbacks, then runs one action at a time. Messages are dispatched by type to
 * allocator, connection and service-manager handlers, and Deinit tears the same parts down.
 */
using System;
using System.Collections.Generic;

using Log = CU.Logger.Log;
using static CU.Core.TProfiler;

namespace CU.ShMem
{
    public class Node :
        IPtpConnectorListener,
        IPtpAcceptorListener
    {
        /// <summary>
        /// Fires an optional callback when its countdown has expired, but only when polled through
        /// TickIfNeeded; it has no thread of its own, so if polling stalls, ticks come late.
        /// </summary>
        private class CommonTicker
        {
            private readonly CU.Core.TCountdown myCountdown;
            private readonly Action myOnTick;

            /// <summary>
            /// Incremented after the callback runs, so inside the callback it equals the number of
            /// earlier ticks: the first tick sees 0.
            /// </summary>
            private int myTickCounter;
            private int myTickPeriod;

            public CommonTicker(int periodMS = 1000, Action onTick = null)
            {
                myCountdown = new CU.Core.TCountdown(periodMS);
                myOnTick = onTick;
                myTickCounter = 0;
                myTickPeriod = periodMS;
            }

            public int TickCount
            {
                get { return myTickCounter; }
            }

            public int TickPeriod
            {
                get { return myTickPeriod; }
            }

            /// <summary>
            /// Returns false and does nothing while the countdown is running. The countdown
            /// restarts before the callback runs, so the next period is measured from the moment of
            /// expiry, not from the end of the callback.
            /// </summary>
            public bool TickIfNeeded()
            {
                if(!myCountdown.IsExpired)
                    return false;

                myCountdown.Restart();
                myOnTick?.Invoke();
                myTickCounter++;
                return true;
            }
        }

        /// <summary>
        /// Holds the work collected by collectActions. ExecuteSingle refills it only when it is
        /// empty, so a collected batch is fully drained before any new messages are read.
        /// </summary>
        private TNodeActionQueue myActionQueue = new TNodeActionQueue();
        /// <summary>
        /// Staging queue for messages received from every source and for messages a node sends to
        /// itself; collectActions moves its contents into the action queue.
        /// </summary>
        private TLocalMsgQueue myLocalMsgQueue = new TLocalMsgQueue();
        private NodeTimerList myTimerList = NodeTimerList.Instance;
        /// <summary>
        /// Created in uncheckedInit and set to null by Deinit; ExecuteSingle treats null as "not
        /// ready" and runs nothing.
        /// </summary>
        private CommonTicker myCommonTicker;
        private INodeSettings mySettings;
        private INodeRunner myRunner;
        private TActiveProvider myActiveProvider;
        private TPtpAcceptor myAcceptor;
        private TInProcMsgQueue myInProcMsgQueue;
        private TCallbackQueue myCallbackQueue;
        /// <summary>
        /// Reset at the start of collectMsgs and set by each Invoke overload, so a thread waiting
        /// on it wakes when callbacks are posted.
        /// </summary>
        private NodeWaitHandle myWaitHandle;
        private GlobalMsgReceiver myGlobalReceiver;
        private TPtpConnector myActiveConnection;
        /// <summary>
        /// Points at this node's record as stored by GlobalStore.AddNode; it is used to create the
        /// wait handle, to read the owning thread ID and to set the provider flag later.
        /// </summary>
        private unsafe NodeInfo* myInfo;
        /// <summary>
        /// Zero means the node is not initialized: IsInitialized tests it, a zero from
        /// GetNextNodeID is treated as failure, and uncheckedDeinit writes zero back.
        /// </summary>
        private UInt16 myID;
        private NodeTimer myInternalTimer;
        private ProcStore myProcStore;

        /// <summary>
        /// Each thread sees its own value, so one thread holds at most one attached node; it is set
        /// as the last step of a successful init, and uncheckedInit fails while it is set.
        /// </summary>
        [ThreadStatic]
        private static Node ourInstance;

        /// <summary>
        /// Per-thread text of the latest init failure; successful steps clear it, and Deinit leaves
        /// it untouched, so it still explains a failed Init afterwards.
        /// </summary>
        [ThreadStatic]
        private static String ourLastError;

        public Node()
        {
        }

        public static Node Instance => ourInstance;
        public static Boolean Exists => ourInstance != null;
        public static String LastError
        {
            get => ourLastError;
        }

        /// <summary>
        /// Does nothing when the calling thread has no node. It polls the ticker first, then hands
        /// control to the runner if one was supplied to Init; otherwise it drains all pending work
        /// through ExecuteStep.
        /// </summary>
        public static void DoEvents()
        {
            ourInstance?.myCommonTicker.TickIfNeeded();
            
            var runner = ourInstance?.myRunner;
            if(runner != null) {
                runner.DoEvents();
                return;
            } else {
                ourInstance?.ExecuteStep();
            }
        }

        /// <summary>
        /// Lets a caller refresh the provider heartbeat between ticks, for example during long work
        /// on the node's thread.
        /// </summary>
        public static void KeepProviderAlive()
        {
            ourInstance?.updateActiveProviderHeartBeat();
        }

        public Boolean IsInitialized
        {
            get { return myID != 0; }
        }

        public UInt16 ID
        {
            get { return myID; }
        }

        public Boolean IsMyID(UInt16 id)
        {
            return id == myID;
        }

        public NodeWaitHandle NodeWaitHandle
        {
            get { return myWaitHandle; }
        }

        /// <summary>
        /// Returns false without touching LastError if the node is already initialized. A null
        /// settings argument means client settings. On any failed step, Deinit undoes whatever was
        /// built, and LastError keeps the message from the step that failed.
        /// </summary>
        public Boolean Init(INodeSettings settings = null, INodeRunner runner = null)
        {
            Log.Write("Node.Init Begin");

            if(IsInitialized) {
                return false;
            }
                
            // Default is now a client
            if(settings == null) {
                settings = NodeSettings.GetClient();
            }

            if(!uncheckedInit( settings, runner)) {
                Deinit();
                return false;
            }

            // Gives the allocator this node's ID; Deinit resets it to 0.
            Allocator.ForceNodeID(myID);

            Log.Write(String.Format("Node[{0}].Init Success", myID));

            clearError();
            return true;
        }

        /// <summary>
        /// Raises the stopping event first so subscribers act while the node is still up;
        /// svcCleanup then flushes pending work before the parts are disposed. Every deinit helper
        /// returns early on null, so this also runs on the partially built node left by a failed
        /// Init.
        /// </summary>
        public void Deinit()
        {
            Log.Write(String.Format("Node[{0}].Deinit", myID));
            NodeEvents.Instance.FireNodeRunnerStopping();
            svcCleanup();
            uncheckedDeinit();
            Allocator.ForceNodeID(0);
        }

        /// <summary>
        /// Returns false before Init, after Deinit, when nothing can be collected, or when
        /// ExecuteOne reports false. Collection happens only when the queue is empty, and
        /// FlatPtr.AutoReleaseAll runs after each action that succeeds.
        /// </summary>
        public Boolean ExecuteSingle()
        {
            if(myCommonTicker == null || myCallbackQueue == null)
                return false;

            myCommonTicker.TickIfNeeded();

            if(myActionQueue.IsEmpty && !collectActions())
                return false;

            if(!myActionQueue.ExecuteOne())
                return false;

            FlatPtr.AutoReleaseAll();
            return true;
        }
        
        /// <summary>
        /// Loops until ExecuteSingle returns false. Because an empty queue is refilled, messages
        /// that arrive while actions run are handled in the same call, so the count covers every
        /// action run, not just the first batch.
        /// </summary>
        public Int32 ExecuteStep()
        {
            using(BeginEvent("Node.ExecuteStep")) {
                Int32 stepCount = 0;
                while(ExecuteSingle())
                    stepCount++;

                return stepCount;
            }
        }

        /// <summary>
        /// Tells both service managers to shut down, then runs ExecuteStep so the work they queue
        /// still runs while the connections exist, and only then stops the provider.
        /// </summary>
        private void svcCleanup()
        {
            NodeSvcLinkManager.Instance?.OnDeinit();
            NodeSvcManager.Instance?.OnDeinit();
            ExecuteStep();
            myActiveProvider?.Stop();
        }

        /// <summary>
        /// The message waits in the local queue until the next collectActions; this method reports
        /// success unconditionally.
        /// </summary>
        private Boolean sendToThisNode(NodeMsg msg)
        {
            myLocalMsgQueue.Append(msg);
            return true;
        }

        /// <summary>
        /// Returns false when no connected sender exists for the target, without queueing the
        /// message.
        /// </summary>
        private Boolean sendToPtp(UInt16 dstNodeID, NodeMsg msg)
        {
            var sender = findSender(dstNodeID);
            if(sender == null)
                return false;

            return sender.Send(msg);
        }

        /// <summary>
        /// A message to this node's own ID skips shared memory and goes straight to the local
        /// queue.
        /// </summary>
        public Boolean SendToPtp(UInt16 dstNodeID, NodeMsg msg)
        {
            if(IsMyID(dstNodeID))
                return sendToThisNode(msg);

            return sendToPtp(dstNodeID, msg);
        }

        public Boolean SendToGlobal(UInt16 dstNodeID, NodeMsg msg)
        {
            return GlobalMsgSender.SendTo(dstNodeID, msg);
        }

        /// <summary>
        /// Checks the outgoing connection first, and uses it only if it is connected and its peer
        /// is the target. Otherwise it looks for an accepted connection to that node whose sender
        /// is initialized, and returns null if neither matches.
        /// </summary>
        private IPtpSender findSender(UInt16 dstNodeID)
        {
            var result = myActiveConnection;
            if(result != null) {
                if(result.IsConnected) {
                    if(result.OtherNodeID == dstNodeID)
                        return result;
                }
            }

            if(myAcceptor != null) {
                var p2p = myAcceptor.Find(dstNodeID);
                if(p2p != null) {
                    if(p2p.IsSenderInitialized)
                        return p2p;
                }
            }

            return null;
        }

        public Boolean SendExtFreeBlock(UInt16 dstNodeID, FlatHandle h)
        {
            var msg = new NodeMsg(ENodeMsgType.FreeBlockRq, ID, h);
            return SendToPtp(dstNodeID, msg);
        }

        /// <summary>
        /// Finds the node that owns the block's file. Zero means no owner is known, so the call
        /// fails; when this node is the owner, the reference is added at once rather than by
        /// message.
        /// </summary>
        public Boolean SendRemoteAddRef(FlatHandle h)
        {
            var dstNodeID = (UInt16)ThreadResolver.Instance.ResolveNodeID(h.FileID);
            if(dstNodeID == (UInt16)0)
                return false;

            if(dstNodeID == ID) {
                Allocator.AddRef(h);
                return true;
            }

            var msg = new NodeMsg(ENodeMsgType.RemoteAddRefRq, ID, h);
            return SendToPtp(dstNodeID, msg);
        }

        /// <summary>
        /// Has no check for this node being the owner: in that case SendToPtp puts the request on
        /// the local queue, and the release happens later through onRemoteReleaseRq.
        /// </summary>
        public Boolean SendRemoteRelease(FlatHandle h)
        {
            var dstNodeID = (UInt16)ThreadResolver.Instance.ResolveNodeID(h.FileID);
            if(dstNodeID == (UInt16)0)
                return false;

            var msg = new NodeMsg(ENodeMsgType.RemoteReleaseRq, ID, h);
            return SendToPtp(dstNodeID, msg);
        }

        /// <summary>
        /// Works only on the outgoing connection, so a node without one returns false; the two
        /// methods that follow behave the same way.
        /// </summary>
        public Boolean SendRefreshXLWorkbook(String selection)
        {
            var sender = MsgSender;
            if(sender == null)
                return false;

            return ShMem.NodeMsgExt.SendRefreshXLWorkbookRq(sender, selection);
        }

        public Boolean SendRefreshXLWorksheet(String selection)
        {
            var sender = MsgSender;
            if(sender == null)
                return false;

            return ShMem.NodeMsgExt.SendRefreshXLWorksheetRq(sender, selection);
        }

        public Boolean SendRefreshXLSelection(String selection)
        {
            var sender = MsgSender;
            if(sender == null)
                return false;

            return ShMem.NodeMsgExt.SendRefreshXLSelectionRq(sender, selection);
        }

        /// <summary>
        /// Also true when no callback queue exists yet, so work from a node that is not initialized
        /// is not run directly.
        /// </summary>
        public Boolean InvokeRequired
        {
            get
            {
                return myCallbackQueue == null || !myCallbackQueue.IsMyThread;
            }
        }

        /// <summary>
        /// Before Init or after Deinit both targets are null and the callback is silently
        /// discarded; otherwise setting the wait handle wakes a waiting node thread so it collects
        /// the callback.
        /// </summary>
        public void Invoke(ICallback cb)
        {
            myCallbackQueue?.Append(cb);
            myWaitHandle?.Set();
        }

        public void Invoke(IEnumerable<ICallback> cbs)
        {
            myCallbackQueue?.AppendRange(cbs);
            myWaitHandle?.Set();
        }

        public void Invoke(TCallback0.DCallback cb)
        {
            myCallbackQueue?.Append(cb);
            myWaitHandle?.Set();
        }

        public void Invoke<T>(TCallback1<T>.DCallback cb, T arg)
        {
            myCallbackQueue?.Append<T>(cb, arg);
            myWaitHandle?.Set();
        }

        public void Invoke<T1, T2>(TCallback2<T1, T2>.DCallback cb, T1 arg1, T2 arg2)
        {
            myCallbackQueue?.Append<T1, T2>(cb, arg1, arg2);
            myWaitHandle?.Set();
        }

        public void Invoke<T1, T2, T3>(TCallback3<T1, T2, T3>.DCallback cb, T1 arg1, T2 arg2, T3 arg3)
        {
            myCallbackQueue?.Append(new TCallback3<T1, T2, T3>(cb, arg1, arg2, arg3));
            myWaitHandle?.Set();
        }

        public void Invoke(Delegate cb, Object[] args)
        {
            myCallbackQueue?.Append(new TDynamicCallback(cb, args));
            myWaitHandle?.Set();
        }

        public INodeSettings Settings => mySettings;
        public INodeRunner Runner => myRunner;
        public INodeProvider Provider => myActiveProvider?.Provider;

        /// <summary>
        /// The outgoing connector; null when the settings are not for a client.
        /// </summary>
        public IPtpSender MsgSender => myActiveConnection;

        public Boolean IsProvider => myActiveProvider != null;
        public Boolean IsActiveProvider => IsProvider && myActiveProvider.IsActive;

        public Boolean ActivateProviderIfNeeded()
        {
            return IsProvider && myActiveProvider.ActivateIfNeeded();
        }

        public Boolean IsClient => true;
        /// <summary>
        /// True while the connector exists but its handshake has not finished; IsClientConnected is
        /// the complement once it exists.
        /// </summary>
        public Boolean IsClientConnecting => myActiveConnection != null && !myActiveConnection.IsInitialized;
        public Boolean IsClientConnected => myActiveConnection != null && myActiveConnection.IsInitialized;

        /// <summary>
        /// Turns an already initialized node into a provider at run time; see
        /// delayedConstructProvider.
        /// </summary>
        public Boolean ConstructProvider(DConstructNodeProvider dConstructProvider)
        {
            return delayedConstructProvider(dConstructProvider);
        }

        /// <summary>
        /// Called when the outgoing connection completes; the service manager is told before
        /// Connection subscribers run.
        /// </summary>
        void IPtpConnectorListener.OnConnected(IPtpSender src)
        {
            Log.Write(String.Format("OnConnected: thisNodeID:{0}; otherNodeID:{1}", myID, src.OtherNodeID));
            
		    NodeSvcManager.Instance.OnConnected(src);
            NodeEvents.Instance.FireConnection();
        }

        /// <summary>
        /// Logs an extra line when the peer's ID equals this node's own ID, then tells the service
        /// manager and raises Connection.
        /// </summary>
        void IPtpConnectorListener.OnDisconnected(IPtpSender src)
        {
            if(myID == src.OtherNodeID) {
                Log.Write(String.Format("OnSelfDisconnected thisNodeID={0}", myID));
            }
            Log.Write(String.Format("OnDisconnected: thisNodeID:{0}; otherNodeID:{1}", myID, src.OtherNodeID));
		    NodeSvcManager.Instance.OnDisconnected();
		    NodeEvents.Instance.FireConnection();
        }

        /// <summary>
        /// Acceptor side: a peer connected to this provider, and the link manager is told about it.
        /// </summary>
        void IPtpAcceptorListener.OnClientConnected(TPtpAcceptor source, TPtpConnection conn)
        {
            Log.Write(String.Format("OnClientConnected: thisNodeID:{0}; otherNodeID:{1}", myID, conn.OtherNodeID));
            NodeSvcLinkManager.Instance.OnClientConnected(conn);
        }

        void IPtpAcceptorListener.OnClientDisconnected(TPtpAcceptor source, TPtpConnection conn)
        {
            Log.Write(String.Format("OnClientDisconnected: thisNodeID:{0}; otherNodeID:{1}", myID, conn.OtherNodeID));
            NodeSvcLinkManager.Instance.OnClientDisconnected(conn);
        }

        /// <summary>
        /// Does nothing when this node has no outgoing connection.
        /// </summary>
        public void SendDisconnectRq()
        {
            var conn = myActiveConnection;
            if(conn == null)
                return;

            ShMem.NodeMsgExt.SendDisconnectRq(conn);
        }

        private Int32 executeCallbacks()
        {
            return myCallbackQueue.Execute();
        }

        private Int32 executeLocal()
        {
            return myLocalMsgQueue.Dispatch(new DNodeMsgDispatch(dispatch));
        }

        private Int32 executeTimers()
        {
            return myTimerList.ExecuteExpired();
        }

        /// <summary>
        /// Routes each message by its type to one handler; types not listed are ignored.
        /// </summary>
        private void dispatch(NodeMsg msg)
        {
            switch((ENodeMsgType)msg.MsgType)
            {
            case ENodeMsgType.FreeBlockRq:  onMsgFreeBlockRq(msg); break;
            case ENodeMsgType.RemoteAddRefRq: onRemoteAddRefRq(msg); break;
            case ENodeMsgType.RemoteReleaseRq: onRemoteReleaseRq(msg); break;
            case ENodeMsgType.PingRq:       onMsgPingRq(msg); break;
            case ENodeMsgType.PingRp :      onMsgPingRp(msg); break;
            case ENodeMsgType.ConnectRq:    onMsgConnectRq(msg); break;
            case ENodeMsgType.ConnectRp:    onMsgConnectRp(msg); break;
            case ENodeMsgType.DisconnectRq: onMsgDisconnect(msg); break;
            case ENodeMsgType.LinkRq:       onMsgLinkRq(msg); break;
            case ENodeMsgType.Update:       onMsgUpdate(msg); break;
            case ENodeMsgType.UpdateSimpleValue: onMsgUpdateSimpleValue(msg); break;
            case ENodeMsgType.Info:         onMsgInfo(msg); break;
            case ENodeMsgType.LinkRp:       onMsgLinkRp(msg); break;
            case ENodeMsgType.UnlinkRq:     onMsgUnlinkRq(msg); break;
            case ENodeMsgType.RefreshRq:    onMsgRefresh(msg); break;
            case ENodeMsgType.RefreshXLWorkbookRq: onMsgRefreshXLWorkbook(msg); break;
            case ENodeMsgType.RefreshXLWorksheetRq: onMsgRefreshXLWorksheet(msg); break;
            case ENodeMsgType.RefreshXLSelectionRq: onMsgRefreshXLSelection(msg); break;
            }
        }

        /// <summary>
        /// The block handle is taken from Item2 of the decoded request.
        /// </summary>
        private void onMsgFreeBlockRq(NodeMsg msg)
        {
            Allocator.OnFree(NodeMsgExt.ReadFreeBlockRq(msg).Item2);
        }

        private void onRemoteAddRefRq(NodeMsg msg)
        {
            Allocator.AddRefIfOwned(msg.FlatHandle);
        }

        private void onRemoteReleaseRq(NodeMsg msg)
        {
            Allocator.ReleaseIfOwned(msg.FlatHandle);
        }

        /// <summary>
        /// Replies to the node ID carried in the request, using this node's ID as the source.
        /// </summary>
        private void onMsgPingRq(NodeMsg msg)
        {
            var pingRq = NodeMsgExt.ReadPingRq(msg);
            Log.Write(String.Format("PingRq from {0}", pingRq.Item2));
            NodeMsgExt.SendPingRp(pingRq.Item2, ID);
        }

        private void onMsgPingRp(NodeMsg msg)
        {
            var pingRp = NodeMsgExt.ReadPingRp(msg);
            Log.Write(String.Format("PingRp from {0}", pingRp.Item2));
        }

        /// <summary>
        /// A node without an acceptor cannot take connections, so it declines the request directly,
        /// addressed to the requesting node ID from Item2.
        /// </summary>
        private void onMsgConnectRq(NodeMsg msg)
        {
            if(myAcceptor == null) {
                var connectRq = NodeMsgExt.ReadConnectRq(msg);
                TPtpConnection.Decline(myID, connectRq.Item2);
                return;
            }

            myAcceptor.OnMsgConnectRq(msg);
        }

        private void onMsgConnectRp(NodeMsg msg)
        {
            if(myActiveConnection != null)
                myActiveConnection.OnMsgConnectRp(msg);
        }

        /// <summary>
        /// The acceptor gets the first chance; if it reports that it handled the message, the
        /// outgoing connection is not told.
        /// </summary>
        private void onMsgDisconnect(NodeMsg msg)
        {
            // try to send to accepted connection
            if(myAcceptor != null) {
                if(myAcceptor.OnMsgDisconnect(msg))
                    return;
            }

            // try to send to active connection
            if(myActiveConnection != null)
                myActiveConnection.OnMsgDisconnect(msg);
        }

        /// <summary>
        /// Finds the accepted connection of the requesting node (Item2) and registers a link for it
        /// with the request's Item4 and Item3.
        /// </summary>
        private void onMsgLinkRq(NodeMsg msg)
        {
            var linkRq = NodeMsgExt.ReadLinkRq(msg);

            IPtpSender svcSender = myAcceptor.Find(linkRq.Item2);
            NodeSvcLinkManager.Instance.Add(svcSender, linkRq.Item4, linkRq.Item3);
        }

        private void onMsgLinkRp(NodeMsg msg)
        {
            NodeSvcManager.Instance.OnMsgLinkRp(msg);
        }

        private void onMsgUpdate(NodeMsg msg)
        {
            NodeSvcManager.Instance.OnMsgUpdate(msg);
        }

        private void onMsgUpdateSimpleValue(NodeMsg msg)
        {
            NodeSvcManager.Instance.OnMsgUpdateSimpleValue(msg);
        }

        private void onMsgInfo(NodeMsg msg)
        {
            NodeSvcManager.Instance.OnMsgInfo(msg);
        }

        private void onMsgUnlinkRq(NodeMsg msg)
        {
            var unlinkRq = NodeMsgExt.ReadUnlinkRq(msg);
            NodeSvcLinkManager.Instance.Remove(unlinkRq.Item2);
        }

        private void onMsgRefresh(NodeMsg msg)
        {
            var refreshRq = NodeMsgExt.ReadRefreshRq(msg);
            NodeSvcLinkManager.Instance.Refresh(refreshRq.Item2);
        }

        private void onMsgRefreshXLWorkbook(NodeMsg msg)
        {
            var workbookRq = NodeMsgExt.ReadRefreshXLWorkbookRq(msg);
            NodeSvcLinkManager.Instance.RefreshXLWorkbook(workbookRq.Item2);
        }

        private void onMsgRefreshXLWorksheet(NodeMsg msg)
        {
            var worksheetRq = NodeMsgExt.ReadRefreshXLWorksheetRq(msg);
            NodeSvcLinkManager.Instance.RefreshXLWorksheet(worksheetRq.Item2);
        }

        private void onMsgRefreshXLSelection(NodeMsg msg)
        {
            var selectionRq = NodeMsgExt.ReadRefreshXLSelectionRq(msg);
            NodeSvcLinkManager.Instance.RefreshXLSelection(selectionRq.Item2);
        }

        /// <summary>
        /// Wraps dispatch as a callback so that messages run one at a time through the same queue
        /// as timers and posted callbacks.
        /// </summary>
        private void addToActionQueue(NodeMsg msg)
        {
            ICallback cb = new TCallback1<NodeMsg>(new TCallback1<NodeMsg>.DCallback(dispatch), msg);
            myActionQueue.Add(cb);
        }

        /// <summary>
        /// The timer ID becomes the callback's single argument.
        /// </summary>
        private void addToActionQueue(DNodeTimerCallback timerCallback, UInt64 timerID)
        {
            ICallback cb = new TDynamicCallback(timerCallback, new Object[] { timerID });
            myActionQueue.Add(cb);
        }

        // Adds actions to the myActionQueue.
        private Boolean collectActions()
        {
            // Messages go first, then expired timers, then posted callbacks, so within one batch
            // they run in that order. collectMsgs reports a non-empty local queue, so messages a
            // node sent to itself are included even when nothing new was received.
            if(collectMsgs()) {
                myLocalMsgQueue.Dispatch(new DNodeMsgDispatch(addToActionQueue));
            }
                        
            myTimerList.CollectExpired(addToActionQueue);

            while(true) {
                var cb = myCallbackQueue.GetNext();
                if(cb == null)
                    break;

                myActionQueue.Add(cb);
            }

            return !myActionQueue.IsEmpty;
        }

        // Adds LocalMessages to the myLocalMsgQueue
        private Boolean collectMsgs()
        {
            Int32 msgCount = 0;

            myWaitHandle.Reset();

            if(myGlobalReceiver.Recv(myLocalMsgQueue))
                msgCount++;
            
            if(myAcceptor != null) {
                if(myAcceptor.Recv(myLocalMsgQueue))
                    msgCount++;
            }

            if(myActiveConnection != null) {
                if(myActiveConnection.Recv(myLocalMsgQueue))
                    msgCount++;
            }

            if(myInProcMsgQueue.Recv(myLocalMsgQueue))
                msgCount++;

            if(msgCount > 0) {
                Log.Write(String.Format("collectMsgs[{0}] => {1}", ID, msgCount));
            }

            return myLocalMsgQueue.NotEmpty;
        }

        /// <summary>
        /// The order of steps matters. The ID comes first because the other parts take it, and the
        /// global receiver comes before the node record because the record stores its message block
        /// handle. The wait handle is built from that record, inside the same GlobalLocker scope.
        /// The callback queue is bound to the thread ID in the record, the current managed thread,
        /// so InvokeRequired is false only on this thread. The thread instance is set last, so a
        /// failure leaves none.
        /// </summary>
        private unsafe Boolean uncheckedInit(INodeSettings settings, INodeRunner runner)
        {
            if(ourInstance != null) {
                setError("Node already attached to thread");
                return false;
            }

            if(settings == null) {
                setError("Node settings not specified");
                return false;
            }

            mySettings = settings;
            myRunner = runner;
            myID = (UInt16)GlobalStore.GetNextNodeID();
            
            if(myID == 0) {
                setError("Error getting node ID");
                return false;
            }

            if(!initActiveConnection()) {
                setError("Error initializing active connection");
                return false;
            }

            if(!initProvider()) {
                setError("Error initializing provider");
                return false;
            }

            if(!initAcceptor()) {                
                setError("Error initializing acceptor");
                return false;
            }

            if(!initGlobalReceiver(myID, settings.GlobalQueueSize)) {
                setError("Error initializing global receiver");
                return false;
            }

            if(!initProcStore()) {
                setError("Error initializing ProcStore");
                return false;
            }

            using(new GlobalLocker()) {
                if(!initNodeInfo(myID, mySettings, myGlobalReceiver.MsgBlockHandle)) {
                    setError("Error initializing node info");
                    return false;
                }

                var isManual = true;
            
                if(!initEvent(myInfo, isManual)) {
                    setError("Error initializing node event");
                    return false;
                }
            }

            clearError();

            // Created only after the wait handle exists, because it takes that handle.
            myInProcMsgQueue = new TInProcMsgQueue(myWaitHandle);
            
            initCallbackQueue(myInfo->ThreadID);
            initInternalTimer();

            ourInstance = this;
            if(mySettings.IsProvider)
                SharedNode.Provider.Set(this);
            if(mySettings.IsGUI)
                SharedNode.GUI.Set(this);
            NodeEvents.Instance.FireInit();

            return true;
        }

        /// <summary>
        /// Each helper returns early when its part is null, so a repeated call does nothing more.
        /// Init listeners are notified only if this node was the thread's instance, and by then
        /// Node.Instance already reads null.
        /// </summary>
        private void uncheckedDeinit()
        {
            deinitProvider();
            deinitAcceptor();
            deinitActiveConnection();
            deinitInternalTimer();
            
            deinitProvider();
            deinitNodeInfo();
            deinitEvent();

            myInProcMsgQueue = null;
            deinitProcStore();
            deinitGlobalReceiver();
            deinitCallbackQueue();

            myID = (UInt16)0;
            mySettings = null;

            if(ourInstance == this) {
                ourInstance = null;
                NodeEvents.Instance.FireInit();
            }
        }

        private Boolean initGlobalReceiver(UInt16 nodeID, UInt32 minMsgCount)
        {
            // The settings' GlobalQueueSize is passed as the minimum message count; success
            // depends on the receiver's own IsInitialized.
            myGlobalReceiver = new GlobalMsgReceiver(nodeID, minMsgCount);
            return myGlobalReceiver != null && myGlobalReceiver.IsInitialized;
        }

        private void deinitGlobalReceiver()
        {
            if(myGlobalReceiver == null)
                return;

            myGlobalReceiver.Dispose();
            myGlobalReceiver = null;
        }

        private unsafe Boolean initEvent(NodeInfo* nodeInfo, Boolean useWaitHandle)
        {
            myWaitHandle = NodeWaitHandle.CreateNew(nodeInfo, useWaitHandle);
            return myWaitHandle != null;
        }

        private void deinitEvent()
        {
            if(myWaitHandle == null)
                return;

            myWaitHandle.Dispose();
            myWaitHandle = null;
        }

        /// <summary>
        /// The record is filled from the current managed thread, process and tick count, then
        /// stored through AddNode. Later writes go through the returned pointer, not through this
        /// local copy.
        /// </summary>
        private unsafe Boolean initNodeInfo(UInt16 nodeID, INodeSettings settings, FlatHandle globalMsgQueue)
        {
            var nodeInfo = new NodeInfo();

            nodeInfo.ID = nodeID;
            nodeInfo.IsClient = true;
            nodeInfo.IsProvider = settings.IsProvider;
            nodeInfo.ThreadID = Environment.CurrentManagedThreadId;
            nodeInfo.ProcID = SystemUtil.CurrentProcessID;
            nodeInfo.LastTickCount = Environment.TickCount;
            nodeInfo.MsgQueue = globalMsgQueue;
            
            myInfo = GlobalStore.AddNode(nodeInfo);
            return myInfo != null;
        }

        private unsafe void deinitNodeInfo()
        {
            if(myInfo == null)
                return;

            GlobalStore.RemoveNode(myID);
            myInfo = null;
        }

        /// <summary>
        /// Only provider settings build a provider; it is created through the settings and
        /// registered with the link manager.
        /// </summary>
        private Boolean initProvider()
        {
            if(!mySettings.IsProvider)
                return true;

            var provider = mySettings.ConstructProvider();
            myActiveProvider = new TActiveProvider(myID, provider, true);
            NodeSvcLinkManager.Instance.SetProvider(myActiveProvider.Provider);
            return true;
        }

        private void deinitProvider()
        {
            if(myActiveProvider == null)
                return;

            NodeSvcLinkManager.Instance.ClearProvider();
            myActiveProvider.Stop();
            myActiveProvider.Dispose();
            myActiveProvider = null;
        }

        /// <summary>
        /// Only providers accept connections, so other nodes keep a null acceptor, which
        /// onMsgConnectRq relies on to decline.
        /// </summary>
        private Boolean initAcceptor()
        {
            if(!mySettings.IsProvider)
                return true;

            myAcceptor = new TPtpAcceptor(myID, this);
            return myAcceptor != null;
        }

        private void deinitAcceptor()
        {
            if(myAcceptor == null)
                return;

            myAcceptor.Dispose();
            myAcceptor = null;
        }
        
        /// <summary>
        /// Does at run time what initProvider and initAcceptor do at Init, and also marks the
        /// stored node record as a provider, so it needs a node that is already initialized. A null
        /// delegate yields a null provider. Init is raised again so listeners can read the new
        /// state.
        /// </summary>
        private unsafe Boolean delayedConstructProvider(DConstructNodeProvider dConstructNodeProvider)
        {
            var nodeProvider = dConstructNodeProvider?.Invoke();
            
            myActiveProvider = new TActiveProvider(myID, nodeProvider, true);
            NodeSvcLinkManager.Instance.SetProvider(myActiveProvider.Provider);

            myAcceptor = new TPtpAcceptor(myID, this);
                        
            myInfo->IsProvider = true;
            NodeEvents.Instance.FireInit();
            return true;
        }

        private Boolean initCallbackQueue(Int32 threadID)
        {
            myCallbackQueue = new TCallbackQueue(threadID);
            return myCallbackQueue != null;
        }

        private void deinitCallbackQueue()
        {
            myCallbackQueue = null;
        }

        /// <summary>
        /// Only client settings create the outgoing connector.
        /// </summary>
        private Boolean initActiveConnection()
        {
            if(!mySettings.IsClient)
                return true;

            myActiveConnection = new TPtpConnector(myID, this);
            return myActiveConnection != null;
        }

        private void deinitActiveConnection()
        {
            // The peer is sent a disconnect request before the connector is disposed.
            if(myActiveConnection == null)
                return;

            ShMem.NodeMsgExt.SendDisconnectRq(myActiveConnection);
            myActiveConnection.Dispose();
            myActiveConnection = null;
        }

        private Boolean initInternalTimer()
        {
            // A 1000 ms period, whose callback is onCommonTick.
            myCommonTicker = new CommonTicker(1000, onCommonTick);
            return true;
        }

        private void deinitInternalTimer()
        {
            myCommonTicker = null;
        }

        private Boolean initProcStore()
        {
            // Any earlier store is disposed first, so calling this again replaces the store rather
            // than leaking it.
            deinitProcStore();
            myProcStore = new ProcStore();
            return myProcStore.IsInitialized;
        }

        private void deinitProcStore()
        {
            if(myProcStore == null)
                return;

            myProcStore.Dispose();
            myProcStore = null;
        }

        /// <summary>
        /// Runs on the node's thread whenever the ticker fires during polling. Expired timers run
        /// here directly rather than through the action queue, then the service managers, the
        /// shared connection flag and the heartbeat are updated.
        /// </summary>
        private void onCommonTick()
        {
            executeTimers();

            // Periodically call event handlers for accepted connections.
            NodeSvcLinkManager.WeakInstance?.OnCommonNodeTimer();
            NodeSvcManager.WeakInstance?.OnCommonNodeTimer();

            // Update publisher state
            PublisherConnectionStatus.IsConnected = IsClientConnected;

            // Update active provider heartbeat
            updateActiveProviderHeartBeat();

            // The tick count is zero-based, so cleanup runs on the 1st, 11th, 21st tick and so on,
            // roughly every ten seconds with the 1000 ms period.
            if(myCommonTicker.TickCount % 10 == 0) {
                if(IsActiveProvider) {
                    CleanupInactiveNodes();
                }

                CleanupInactiveFiles();
            }
        }

        private void updateActiveProviderHeartBeat()
        {
            myActiveProvider?.UpdateHeartBeatIfNeeded();
        }

        /// <summary>
        /// Builds a disconnect request that appears to come from the given node, with an empty
        /// handle, and handles it as if it had been received.
        /// </summary>
        private void forceDisconnect(UInt16 nodeID)
        {
            var disconnectRq = new NodeMsg(ENodeMsgType.DisconnectRq, nodeID, new FlatHandle());
            onMsgDisconnect(disconnectRq);
        }

        /// <summary>
        /// Nodes are removed from the global store first, then each is disconnected locally; only
        /// an active provider calls this.
        /// </summary>
        private void CleanupInactiveNodes()
        {
            GlobalStore.GetInactive(out var inactiveThreadIDs, out var inactiveNodeIDs);

            if(inactiveNodeIDs.Count > 0) {
                GlobalStore.RemoveNodesIn(inactiveNodeIDs);

                foreach(var nodeID in inactiveNodeIDs) {
                    forceDisconnect(nodeID);
                }
            }
        }

        /// <summary>
        /// Passes the thread IDs of active nodes to ThreadFileManager for its file cleanup.
        /// </summary>
        private void CleanupInactiveFiles()
        {
            GlobalStore.GetActive(out var activeThreadIDs, out var activeNodeIDs);
            ThreadFileManager.Instance.CleanupInactiveFiles(activeThreadIDs);
        }

        private void clearError()
        {
            ourLastError = null;
        }

        private void setError(String errorText)
        {
            ourLastError = errorText;
        }
    }
}
