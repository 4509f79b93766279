/*
 * GlobalMsgReceiver owns one GlobalMsgBlock for a node and, while holding the GlobalLocker, drains
 * it into a TLocalMsgQueue. GlobalMsgSender is used only through its static methods. Each call
 * takes the same lock and builds a short-lived instance. That instance finds the destination in
 * GlobalStore, peeks the node's message block by handle, and appends to it. The node's named event
 * is signalled only when the block was empty before the append, so a waiting node is woken on the
 * transition to non-empty rather than on every message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CU.ShMem
{
    // -----------------------------------------------------------------------
    // Receiver on global message block -----------------------------------
    // -----------------------------------------------------------------------

    class GlobalMsgReceiver: IDisposable
    {
        /// <summary>
        /// The result of Init is discarded, so callers must test IsInitialized after construction.
        /// </summary>
        public GlobalMsgReceiver(ushort nodeID, uint minMsgCount)
        {
            Init(nodeID, minMsgCount);
        }
        public void Dispose()
        {
            Deinit();
        }
        public unsafe bool IsInitialized { get { return myMsgBlock != null; } }
        /// <summary>
        /// addRef is false, so taking the handle does not add a reference to the block.
        /// </summary>
        public unsafe FlatHandle MsgBlockHandle { get { return GlobalMsgBlock.GetHandle(myMsgBlock, false); } }
        // From global msgblock to local queue
        public unsafe bool Recv(TLocalMsgQueue msgQueue)
        {
            if (!IsInitialized)
                return false;
            // Senders append under the same GlobalLocker, so receiving and appending on one block
            // never overlap.
            using (new GlobalLocker())
                return GlobalMsgBlock.Recv(myMsgBlock, msgQueue);
        }


        ushort myNodeID = 0;

        /// <summary>
        /// If a block is already held for the same node ID, it is kept as is and minMsgCount is not
        /// checked again. A different ID releases the old block first.
        /// </summary>
        unsafe bool Init(ushort nodeID, uint minMsgCount)
        {
            if (IsInitialized)
            {
                if (myNodeID == nodeID)
                    return true;
                Deinit();
            }
            myNodeID = nodeID;
            if (initMsgBlock(minMsgCount))
                return true;
            // After a failed allocation, Deinit also resets myNodeID to 0, leaving the receiver
            // uninitialized.
            Deinit();
            return false;
        }
        void Deinit()
        {
            deinitMsgBlock();
            myNodeID = 0;
        }

       
        // ### Block ###

        unsafe GlobalMsgBlock* myMsgBlock = null;
        unsafe bool initMsgBlock(uint minMsgCount)
        {
            if (myMsgBlock != null)
                return true;
            myMsgBlock = GlobalMsgBlock.Alloc(minMsgCount);
            // Registers the block with the optional allocation monitor under a label.
            TAllocMonitor.Instance?.OnKnownBlock((FlatBlock*)myMsgBlock, "GlobalMsgBlock");
            return myMsgBlock != null;
        }
        unsafe void deinitMsgBlock()
        {
            if (myMsgBlock == null)
                return;
            GlobalMsgBlock.Release(myMsgBlock);
            myMsgBlock = null;
        }
    }

    // -----------------------------------------------------------------------
    // Sender of direct (untracked) individual msgs -------------------------
    // -----------------------------------------------------------------------

    class GlobalMsgSender: IDisposable
    {
        /// <summary>
        /// Returns false when the node is not found in GlobalStore or when Append refuses the
        /// message.
        /// </summary>
        public static bool SendTo(ushort dstNodeID, NodeMsg msg)
        {
            using (new GlobalLocker())
                return sendToUnlocked(dstNodeID, msg);
        }
        public static int SendTo(ushort dstNodeID, IEnumerable<NodeMsg> msgs)
        {
            using (new GlobalLocker())
                return sendToUnlocked(dstNodeID, msgs);
        }
        /// <summary>
        /// The node count is read once, under the lock, before the loop starts. Deleted nodes are
        /// skipped, and the result counts only the nodes that accepted the message.
        /// </summary>
        public static unsafe uint Broadcast(NodeMsg msg)
        {
            uint result = 0;
            using (new GlobalLocker())
                for (uint i = 0, count = GlobalStore.UnlockedNodeCount; i < count; i++)
                {
                    var p = GlobalStore.UnlockedNodeAt(i);
                    if (!p->IsDeleted && sendToUnlocked(p->ID, msg))
                        result += 1;
                }
            return result;
        }

        static unsafe bool sendToUnlocked(ushort dstNodeID, NodeMsg msg)
        {
            // The using declaration disposes the sender at the end of the method, which closes the
            // event handle and drops the block pointer.
            using var sender = new GlobalMsgSender(dstNodeID);
            if (!sender.IsInitialized)
                return false;
            // Emptiness is captured before the append so the event is set only on the empty to
            // non-empty transition.
            var isEmpty = sender.myMsgBlock->IsEmpty;
            var appended = GlobalMsgBlock.Append(sender.myMsgBlock, msg);
            if (appended && isEmpty && sender.initEvent(dstNodeID))
                sender.myEvent.Set();
            return appended;
        }
        static unsafe int sendToUnlocked(ushort dstNodeID, IEnumerable<NodeMsg> msgs)
        {
            var countTotal = 0;
            using var sender = new GlobalMsgSender(dstNodeID);
            if (!sender.IsInitialized)
                return 0;
            var isEmpty = sender.myMsgBlock->IsEmpty;
            foreach (var msg in msgs)
            {
                // Sending stops at the first refused message and the remaining messages are not
                // attempted. The return value tells the caller how many went through.
                if (!GlobalMsgBlock.Append(sender.myMsgBlock, msg))
                    break;
                countTotal++;
            }
            if (isEmpty && countTotal > 0 && sender.initEvent(dstNodeID))
                sender.myEvent.Set();
            return countTotal;
        }



        /// <summary>
        /// The constructor is private, so instances exist only inside the static send methods and
        /// only while the lock is held.
        /// </summary>
        unsafe GlobalMsgSender(ushort dstNodeID)
        {
            Init(dstNodeID);
        }
        void IDisposable.Dispose()
        {
            Deinit();
        }

        public unsafe bool IsInitialized { get { return myMsgBlock != null; } }

        ushort myNodeID = 0;
        EventWaitHandle? myEvent = null;
        

        unsafe bool Init(ushort nodeID)
        {
            if (IsInitialized)
            {
                if (myNodeID == nodeID)
                    return true;
                Deinit();
            }
            var nodeInfo = GlobalStore.FindNode(nodeID);
            if (nodeInfo == null)
                return false;
            // The node's MsgQueue field holds the handle of the block that the receiving node
            // published.
            if (initMsgBlock(nodeInfo->MsgQueue))
                return true;
            Deinit();
            return false;
        }
        unsafe void Deinit()
        {
            deinitEvent();
            deinitMsgBlock();
        }

        
        // ### Block ###

        unsafe GlobalMsgBlock* myMsgBlock = null;
      
        unsafe bool initMsgBlock(FlatHandle hMsgBlock)
        {
            if (myMsgBlock == null)
            {
                myMsgBlock = GlobalMsgBlock.Peek(hMsgBlock);
                if (myMsgBlock == null)
                    return false;
            }
            GlobalMsgBlock.Verify(myMsgBlock);
            return true;
        }
        unsafe void deinitMsgBlock()
        {
            if (myMsgBlock == null)
                return;
            GlobalMsgBlock.Verify(myMsgBlock);
            // Only the pointer is dropped. Unlike GlobalMsgReceiver, this class never calls
            // Release on a block it obtained by Peek.
            myMsgBlock = null;
        }

    
        // ### Event ###

        bool initEvent(ushort nodeID)
        {
            // Creating or opening the named event can throw. In that case this returns false and
            // the message stays appended without a wake-up.
            try
            {
                if (myEvent is not null)
                    return true;
                // A manual-reset event stays signalled until the waiting side resets it.
                myEvent = new EventWaitHandle(false, EventResetMode.ManualReset, StdName.NodeEvent(nodeID));
                return true;
            }
            catch { return false; }
        }
        void deinitEvent()
        {
            if (myEvent is not null)
                myEvent.Dispose();
            myEvent = null;
        }
    }
}
