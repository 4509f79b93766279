/*
 * Builds point-to-point channels between two nodes from chains of TPtpMsgBlock. TPtpSender writes
 * into its active block. When that block is full, the sender links a new block from it, marks it
 * completed, and later frees it once the reader has flagged it consumed. TPtpReceiver follows that
 * chain from a handle and copies committed messages into a TLocalMsgQueue. TPtpConnection pairs
 * one sender with one receiver. The handshake works as follows: the connecting side sends
 * ConnectRq with its block handle, the accepting side answers with ConnectRp carrying its own, and
 * DisconnectRq tears the pair down. TPtpConnector drives the client side from a timer that follows
 * the active provider, and TPtpAcceptor keeps the server's connections keyed by node ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using CU.Logger;


namespace CU.ShMem
{
    // Facade

    class TPtpSender: IPtpSender, IDisposable
    {

        /// <summary>
        /// Minimum slots per block; the allocated block may hold more.
        /// </summary>
        public const ushort DefaultCapacity = 100;


        public unsafe TPtpSender(ushort thisNodeID, ushort otherNodeID, ushort capacity = DefaultCapacity)
        {
            myActiveBlock = null;
            myPrevBlocks = new List<FlatPtr>();
            myOtherNodeWaitHandle = NodeWaitHandle.OpenExisting(otherNodeID);
            myCapacity = capacity;
            myBeginSendCounter = 0;
            myThisNodeID = thisNodeID;
            myOtherNodeID = otherNodeID;
            myBlockCounter = 0;
            // The first block is allocated here. If that fails, myActiveBlock stays null and
            // IsInitialized is false.
            initNextBlock();
        }
        public void Dispose()
        {
            if (myOtherNodeWaitHandle != null)
            {
                myOtherNodeWaitHandle.Dispose();
                myOtherNodeWaitHandle = null;
            }
            releaseAllBlocks();
        }

        public ushort ThisNodeID { get { return myThisNodeID; } }
        public ushort OtherNodeID { get { return myOtherNodeID; } }

        public unsafe bool IsInitialized { get { return myActiveBlock != null && myOtherNodeWaitHandle != null; } }
        
        public unsafe FlatHandle GetBlockHandle(bool addRef) { return TPtpMsgBlock.GetHandle(myActiveBlock, addRef); }

        /// <summary>
        /// Calls nest: each BeginSend must be matched by one CommitSend before messages are
        /// published.
        /// </summary>
        public bool BeginSend() { ++myBeginSendCounter; return true; }

        /// <summary>
        /// Example: BeginSend, BeginSend, three Sends, CommitSend (counter drops to 1, nothing is
        /// published), then CommitSend again (counter reaches 0, CommitedCount becomes 3, the peer
        /// is signalled). An unmatched call returns false.
        /// </summary>
        public unsafe bool CommitSend()
        {
            if (myBeginSendCounter <= 0)
                return false;
            --myBeginSendCounter;
            if (myBeginSendCounter > 0)
                return true;
            if (myActiveBlock->NeedsCommit)
                commitChanges(true, false);
            return true;
        }

        public unsafe bool Send(NodeMsg msg)
        {
            // This check is what keeps GetMsgPtr below Capacity; otherwise it would return null
            // for the write below.
            if (myActiveBlock->IsFull && !initNextBlock())
                return false;
            *TPtpMsgBlock.GetMsgPtr(myActiveBlock, myActiveBlock->PreparedCount) = msg;
            ++myActiveBlock->PreparedCount;
            // Outside a batch, each message is published and the peer is woken immediately.
            if (myBeginSendCounter == 0)
                commitChanges(true, false);
            return true;
        }


        unsafe TPtpMsgBlock* myActiveBlock;
        /// <summary>
        /// Completed blocks, oldest first, kept until the reader marks them consumed.
        /// </summary>
        List<FlatPtr> myPrevBlocks;

        NodeWaitHandle? myOtherNodeWaitHandle;

        ushort myCapacity;
        short myBeginSendCounter;

        ushort myThisNodeID;
        ushort myOtherNodeID;

        /// <summary>
        /// Stored in each new block's Counter field and increased by one for every block.
        /// </summary>
        uint myBlockCounter;


        // Block management

        unsafe bool initNextBlock()
        {
            // Frees blocks the reader has finished with before the new allocation is made.
            releaseConsumedBlocks();
            var next = TPtpMsgBlock.Alloc(myCapacity, myThisNodeID, myOtherNodeID, myBlockCounter++);
            if (next == null)
                return false;
            if (myActiveBlock != null)
            {
                // The next-block handle is written, and pending slots committed, before
                // IsCompleted is set. A reader that sees IsCompleted therefore finds every message
                // of the old block published and the link already in place, even in the middle of
                // a batch.
                myActiveBlock->NextBlock = TPtpMsgBlock.GetHandle(next, false);
                if (myActiveBlock->NeedsCommit)
                    myActiveBlock->CommitedCount = myActiveBlock->PreparedCount;
                myActiveBlock->IsCompleted = true;
                var ptr = new FlatPtr((FlatBlock*)myActiveBlock);
                myPrevBlocks.Add(ptr);
            }
            myActiveBlock = next;
            return myActiveBlock != null;
        }

        unsafe void releaseConsumedBlocks()
        {
            var removedCount = 0;
            // Stops at the first unconsumed block, so only a consumed prefix of the chain is
            // freed. This matches a reader that leaves blocks in chain order.
            for (var i=0; i< myPrevBlocks.Count; i++)
            {
                var pBlock = (TPtpMsgBlock*)myPrevBlocks[i].BlockPtr;
                if (!pBlock->IsConsumed)
                    break;
                TPtpMsgBlock.Release(pBlock);
                removedCount++;
            }
            if (removedCount > 0)
                myPrevBlocks.RemoveRange(0, removedCount);
        }

        unsafe void releaseAllBlocks()
        {
            if (myActiveBlock != null)
            {
                TPtpMsgBlock.Release(myActiveBlock);
                myActiveBlock = null;
            }
            foreach (var ptr in myPrevBlocks)
                FlatBlock.Release(ptr.BlockPtr);
            myPrevBlocks.Clear();
        }

        /// <summary>
        /// The peer's wait handle is set whenever either flag is requested.
        /// </summary>
        unsafe void commitChanges(bool updateCount, bool forceCompleted)
        {
            if (updateCount)
                myActiveBlock->CommitedCount = myActiveBlock->PreparedCount;
            if (forceCompleted)
                myActiveBlock->IsCompleted = true;
            if ((updateCount | forceCompleted) == true)
                myOtherNodeWaitHandle?.Set();
            
        }
    }
    
    /// <summary>
    /// Reads one sender's block chain. It tracks how many slots of the current block it has already
    /// copied in myConsumedCount.
    /// </summary>
    class TPtpReceiver: IDisposable
    {
        public unsafe TPtpReceiver(FlatHandle hMsgBlock)
        {
            myMsgBlock = null;
            initNextBlock(hMsgBlock);
        }
        public void Dispose()
        {
            deinitCurrentBlock();
        }
        public unsafe bool IsInitialized { get { return myMsgBlock != null; } }
        public bool IsCurrentMsgBlock(FlatHandle hMsgBlock)
        {
            return FlatHandle.IsEqual(myMsgBlockHandle, hMsgBlock);
        }
        public unsafe bool Recv(TLocalMsgQueue msgQueue)
        {
            if (myMsgBlock == null)
                return false;
            try
            {
                var count = recvChain(msgQueue);
                if (count > 0)
                    Log.Write("TPtpReceiver:Recv", count.ToString());
                // Returns true only if at least one message was copied.
                return count != 0;
            }
            catch(Exception e)
            {
                Log.Write("Exception caught:");
                Log.Write(e);
                // After an exception the pointer is dropped without marking the block consumed,
                // and every later Recv returns false.
                myMsgBlock = null;
                return false;
            }
        }

        unsafe TPtpMsgBlock* myMsgBlock = null;
        FlatHandle myMsgBlockHandle = FlatHandle.Null;

        ushort myConsumedCount = 0;

        /// <summary>
        /// Drains the current block, then moves on while the writer has completed it. The extra
        /// read before switching picks up messages committed just before IsCompleted was set.
        /// Example: block A has 5 unread and is completed, and block B has 2. The first read takes
        /// 5, the second takes 0, the receiver switches to B and takes 2, and the loop repeats if B
        /// is also completed.
        /// </summary>
        unsafe uint recvChain(TLocalMsgQueue msgQueue)
        {
            var count = recvSingle(msgQueue);
            while (myMsgBlock->IsCompleted)
            {
                count += recvSingle(msgQueue);
                var next = myMsgBlock->NextBlock;
                // If the next handle does not resolve, myMsgBlock is left null and the receiver
                // stops, keeping what it has already counted.
                if (!initNextBlock(next))
                    return count;
                count += recvSingle(msgQueue);
            }
            return count;
        }
        unsafe uint recvSingle(TLocalMsgQueue msgQueue)
        {
            ushort nextCount;
            ushort capacity;
            // Reading the header is guarded. On failure the block is dropped and 0 is returned.
            try { nextCount = myMsgBlock->CommitedCount; capacity = myMsgBlock->Capacity; }
            catch { nextCount = 0; myConsumedCount = 0; myMsgBlock = null; return 0; }
            var prevCount = myConsumedCount;
            if (nextCount == prevCount)
                return 0;
            // A count lower than what was consumed is treated as a reset. Reading resumes from
            // slot 0 only once the count has dropped to exactly 0. For example, with 7 consumed
            // and a committed count now 0, reading restarts from the first slot.
            if (nextCount < prevCount) // Writer initialized a new round
            {
                if (nextCount == 0)
                    myConsumedCount = 0;
                return 0;
            }
            // A committed count beyond Capacity is ignored, so the copied range never leaves the
            // block.
            if (nextCount > capacity)
                return 0;
            var pMsgs = TPtpMsgBlock.GetMsgPtr(myMsgBlock, prevCount);
            var count = (uint)nextCount - prevCount;
            var msgs = new TRange<NodeMsg>(pMsgs, count);
            try
            { msgQueue.Append(msgs); }
            catch (Exception ex) { Log.Write(ex); }
            myConsumedCount = nextCount;
            return count;
        }


        unsafe bool initNextBlock(FlatHandle hMsgBlock)
        {
            // Leaving a block marks it consumed, which lets the sender free it on its next
            // allocation.
            deinitCurrentBlock();
            myMsgBlockHandle = hMsgBlock;
            myMsgBlock = (TPtpMsgBlock*)Allocator.GetBlock(hMsgBlock);
            if (myMsgBlock == null)
                return false;
            myConsumedCount = 0;
            return true;
        }
        unsafe void deinitCurrentBlock()
        {
            myMsgBlockHandle = FlatHandle.Null;
            if (myMsgBlock != null)
            {
                myMsgBlock->IsConsumed = true;
                myMsgBlock = null;
            }
        }
    }

    class TPtpConnection : IPtpSender, IDisposable
    {

        /// <summary>
        /// Only the sending half exists after this call. The receiver is attached later by
        /// FinalizeConnect, when the peer's ConnectRp brings its block handle.
        /// </summary>
        public static TPtpConnection? BeginConnect(ushort thisNodeID, ushort otherNodeID)
        {
            TPtpConnection conn = new(thisNodeID, otherNodeID);
            if (!conn.IsSenderInitialized)
            {
                conn.Dispose();
                return null;
            }
            var blockHandle = conn.GetSenderBlockHandle(false);
            if (!NodeMsgExt.SendConnectRq(otherNodeID, thisNodeID, blockHandle))
            {
                conn.Dispose();
                return null;
            }
            return conn;
        }
        public bool FinalizeConnect(FlatHandle otherBlkHandle)
        {
            return IsSenderInitialized && InitReceiver(otherBlkHandle);
        }
        /// <summary>
        /// Both halves must be ready before ConnectRp is sent. On any failure a DisconnectRq tells
        /// the requester to drop its half.
        /// </summary>
        public static TPtpConnection? Accept(ushort thisNodeID, ushort otherNodeID, FlatHandle otherBlkHandle)
        {
            TPtpConnection conn = new(thisNodeID, otherNodeID);
            if (conn.IsSenderInitialized && conn.InitReceiver(otherBlkHandle))
            {
                NodeMsgExt.SendConnectRp(otherNodeID, thisNodeID, conn.GetSenderBlockHandle(false));
                return conn;
            }
            NodeMsgExt.SendDisconnectRq(otherNodeID, thisNodeID);
            conn.Dispose();
            return null;
        }
        public static void Decline(ushort thisNodeID, ushort otherNodeID)
        {
            NodeMsgExt.SendDisconnectRq(otherNodeID, thisNodeID); // Simply send DisconnectRq as we did not establish a connection so far
        }


        /// <summary>
        /// Private; instances come only from BeginConnect or Accept.
        /// </summary>
        private TPtpConnection(ushort thisNodeID, ushort otherNodeID)
        {
            mySender = new TPtpSender(thisNodeID, otherNodeID);
            myReceiver = null;
        }
        public void Dispose()
        {
            if (mySender != null)
            {
                mySender.Dispose();
                mySender = null;
            }
            DeinitReceiver();
        }

        public ushort ThisNodeID { get { return mySender is not null ? mySender.ThisNodeID : (ushort)0; } }
        public ushort OtherNodeID{ get { return mySender is not null ? mySender.OtherNodeID : (ushort)0; } }

        /// <summary>
        /// A connection is identified by the peer's node ID.
        /// </summary>
        public ushort ID { get { return OtherNodeID; } }

        public bool BeginSend()
        {
            return IsSenderInitialized && mySender!.BeginSend();
        }
        public bool CommitSend()
        {
            return IsSenderInitialized && mySender!.CommitSend();
        }
        public bool Send(NodeMsg msg)
        {
            return IsSenderInitialized && mySender!.Send(msg);
        }

        public bool Recv(TLocalMsgQueue msgQueue)
        {
            return IsReceiverInitialized && myReceiver!.Recv(msgQueue);
        }


        public bool IsInitialized { get { return IsSenderInitialized && IsReceiverInitialized; } }
        public bool IsSenderInitialized { get { return mySender != null && mySender.IsInitialized; } }
        public bool IsReceiverInitialized { get { return myReceiver != null && myReceiver.IsInitialized; } }


        private TPtpSender   ? mySender;
        private TPtpReceiver? myReceiver;

        private FlatHandle GetSenderBlockHandle(bool addRef)
        {
            return mySender!.GetBlockHandle(addRef);
        }
        /// <summary>
        /// The same handle keeps the current receiver and its read position. A different handle
        /// replaces the receiver, which marks the old block consumed.
        /// </summary>
        private bool InitReceiver(FlatHandle hMsgBlock)
        {
            if (IsReceiverInitialized)
            {
                if (myReceiver!.IsCurrentMsgBlock(hMsgBlock))
                    return true;
                DeinitReceiver();
            }
            myReceiver = new TPtpReceiver(hMsgBlock);
            return IsReceiverInitialized;
        }
        private void DeinitReceiver()
        {
            if (myReceiver != null)
            {
                myReceiver.Dispose();
                myReceiver = null;
            }
        }
    }


    class TPtpConnector: IPtpSender, IDisposable
    {
        public TPtpConnector(ushort thisNodeID, IPtpConnectorListener? listener)
        {
            myThisNodeID = thisNodeID;
            myListener = listener;
            myInner = null;
            myOtherNodeID = 0;
            // Starts a repeating timer that calls onTimer; connections are started and changed
            // from there.
            myTimer = NodeTimer.StartAutoReset(onTimer, 1000, true);
        }
        public void Dispose()
        {
            disconnect();
            if (myTimer != null)
            {
                myTimer.Dispose();
                myTimer = null;
            }
            myListener = null;
            if (myInner != null)
            {
                myInner.Dispose();
                myInner = null;
            }
        }

        public bool IsInitialized { get { return myInner is not null && myInner.IsInitialized; } }

        public ushort ThisNodeID { get { return myThisNodeID; } }
        public ushort OtherNodeID { get { return myOtherNodeID; } }

        public bool IsIdle { get { return myInner is null; } }
        public bool IsConnecting { get { return myInner is not null && myInner.IsSenderInitialized && !myInner.IsReceiverInitialized; } }
        public bool IsConnected { get { return myInner is not null && myInner.IsSenderInitialized && myInner.IsReceiverInitialized; } }

        /// <summary>
        /// A ConnectRp is honoured only from the node currently being connected to. Any other
        /// ConnectRp, or a failed finalize, is answered with DisconnectRq so the sender can release
        /// its half.
        /// </summary>
        public void OnMsgConnectRp(NodeMsg msg)
        {
            var (res, msgOtherNodeID, msgBlockHandle) = NodeMsgExt.ReadConnectRp(msg);
            if (myInner is null || myInner.OtherNodeID != msgOtherNodeID)
            {
                sendDisconnectRq(msgOtherNodeID);
                return;
            }
            if (!myInner.FinalizeConnect(msgBlockHandle))
            {
                sendDisconnectRq(msgOtherNodeID);
                return;
            }
            myListener?.OnConnected(myInner);
        }
        /// <summary>
        /// The peer asked to disconnect, so the connection is dropped without sending a
        /// DisconnectRq back. The listener receives the inner connection.
        /// </summary>
        public void OnMsgDisconnect(NodeMsg msg)
        {
            var (res, msgOtherNodeID) = NodeMsgExt.ReadDisconnectRq(msg);
            if (myInner is not null && myInner.OtherNodeID == msgOtherNodeID)
            {
                myListener?.OnDisconnected(myInner);
                dropConnection();
            }
        }

        public bool BeginSend()
        {
            return myInner is not null && myInner.BeginSend();
        }
        public bool CommitSend()
        {
            return myInner is not null && myInner.CommitSend();
        }
        public bool Send(NodeMsg msg)
        {
            return myInner is not null && myInner.Send(msg);
        }
        public bool Recv(TLocalMsgQueue msgQueue)
        {
            return myInner is not null && myInner.Recv(msgQueue);
        }


        private ushort myThisNodeID;
        private IPtpConnectorListener? myListener;
        private TPtpConnection? myInner;
        private ushort myOtherNodeID;
        private NodeTimer? myTimer;

        /// <summary>
        /// Follows the active provider. For example, if the connector is linked to node 5 and the
        /// provider becomes 7, it disconnects from 5 and starts connecting to 7. A provider of 0
        /// only disconnects, and an unchanged provider does nothing.
        /// </summary>
        private void onTimer(NodeTimer src)
        {
            var activeNodeID = GlobalStore.GetActiveProvider();
            var curOtherNodeID = myOtherNodeID;
            if (activeNodeID == curOtherNodeID)
                return;
            if (curOtherNodeID != 0)
                disconnect();
            if (activeNodeID != 0)
                beginConnect(activeNodeID);
        }

        /// <summary>
        /// Calling this again with the current node ID keeps the existing connection attempt.
        /// </summary>
        private bool beginConnect(ushort otherNodeID)
        {
            if (otherNodeID == 0)
                return false;
            if (otherNodeID != myOtherNodeID)
            {
                disconnect();
                myOtherNodeID = otherNodeID;
                myInner = TPtpConnection.BeginConnect(myThisNodeID, myOtherNodeID);
                // If the handshake could not start, the connector goes back to idle with no target
                // node.
                if (myInner is null)
                    myOtherNodeID = 0;
            }
            return myInner is not null;
        }
        
        private bool sendDisconnectRq(ushort dstNodeID)
        {
            return NodeMsgExt.SendDisconnectRq(dstNodeID, myThisNodeID);
        }
     
        private void dropConnection()
        {
            if (myInner is not null)
            {
                myInner.Dispose();
                myInner = null;
                myOtherNodeID = 0;
            }
        }
        /// <summary>
        /// Once the receiver is attached, the DisconnectRq goes through the connection's overload;
        /// otherwise it is sent by node ID. Unlike OnMsgDisconnect, the listener receives the
        /// connector itself.
        /// </summary>
        private void disconnect()
        {
            if (myInner is null)
                return;
            if (myInner.IsReceiverInitialized)
                NodeMsgExt.SendDisconnectRq(myInner);
            else
                sendDisconnectRq(myOtherNodeID);
            myListener?.OnDisconnected(this);
            dropConnection();
        }
    }



    /// <summary>
    /// Server side of the handshake: one TPtpConnection per client node ID, created when a
    /// ConnectRq arrives and removed when a DisconnectRq arrives.
    /// </summary>
    class TPtpAcceptor : IDisposable, IEnumerable<TPtpConnection>
    {
        public TPtpAcceptor(ushort thisNodeID, IPtpAcceptorListener listener)
        {
            myThisNodeID = thisNodeID;
            myListener = listener;
        }
        public void Dispose()
        {
            RemoveAll();
            myListener = null;
            myThisNodeID = 0;
        }

        public void OnMsgConnectRq(NodeMsg msg)
        {
            var (res, nodeID, blkHandle) = NodeMsgExt.ReadConnectRq(msg);
            // When Accept fails it returns null, and it has already sent the DisconnectRq, so
            // nothing is stored.
            var conn = TPtpConnection.Accept(myThisNodeID, nodeID, blkHandle);
            if (conn != null)
            {
                myConns[nodeID] = conn;
                myListener.OnClientConnected(this, conn);
            }
        }
        public bool OnMsgDisconnect(NodeMsg msg)
        {
            var (res, nodeID) = NodeMsgExt.ReadDisconnectRq(msg);
            return Remove(nodeID);
        }

        public bool Contains(ushort nodeID) { return myConns.ContainsKey(nodeID); }

        public TPtpConnection? Find(ushort nodeID)
        {
            myConns.TryGetValue(nodeID, out var result);
            return result;
        }

        /// <summary>
        /// Every connection is polled, even after one has returned messages.
        /// </summary>
        public bool Recv(TLocalMsgQueue msgQueue)
        {
            var result = false;
            foreach(var conn in myConns.Values)
                if (conn.Recv(msgQueue))
                    result = true;
            return result;
        }


        IPtpAcceptorListener myListener;
        ushort myThisNodeID;

        Dictionary<ushort, TPtpConnection> myConns = new Dictionary<ushort, TPtpConnection>();

        /// <summary>
        /// The listener is told before Dispose, so it can still use the connection; the connection
        /// goes even if the listener throws (a kept one reads the next client's reused block).
        /// </summary>
        bool Remove(ushort nodeID)
        {
            var p = Find(nodeID);
            if (p == null)
                return false;
            try { myListener.OnClientDisconnected(this, p); }
            finally
            {
                p.Dispose();
                myConns.Remove(nodeID);
            }
            return true;
        }
        /// <summary>
        /// Unlike Remove, this does not notify the listener.
        /// </summary>
        void RemoveAll()
        {
            foreach (var conn in myConns.Values)
                conn.Dispose();
            myConns.Clear();
        }

     
        /// <summary>
        /// The enumerator runs over the live dictionary, so adding or removing connections while
        /// enumerating throws InvalidOperationException.
        /// </summary>
        IEnumerator<TPtpConnection> IEnumerable<TPtpConnection>.GetEnumerator()
        {
            return myConns.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return myConns.Values.GetEnumerator();
        }
    }

}
