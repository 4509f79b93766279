/*
 * Holds two in-process queues. TInProcMsgQueue is a lock-protected buffer for producers in the
 * same process. It signals a NodeWaitHandle when it goes from empty to non-empty, and its Recv
 * moves everything into a TLocalMsgQueue. TLocalMsgQueue has no locking and must be used from one
 * thread at a time. It walks its list with a read index and dispatches messages in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CU.Logger;

namespace CU.ShMem
{
    class TInProcMsgQueue
    {
        List<NodeMsg> myList = new ();
        NodeWaitHandle myWaitHandle;
        public TInProcMsgQueue(NodeWaitHandle waitHandle)
        {
            myWaitHandle = waitHandle;
        }
        public void Append(NodeMsg msg)
        {
            lock (this)
            {
                // Emptiness is captured before adding so the wait handle is set only for the first
                // message of a burst.
                var wasEmpty = IsEmpty;
                myList.Add(msg);
                if (wasEmpty)
                    myWaitHandle.Set();
            }
        }
        public unsafe void Append(TRange<NodeMsg> range)
        {
            lock (this)
            {
                var wasEmpty = IsEmpty;
                for (var p = range.PtrBegin; p < range.PtrEnd; p++)
                    myList.Add(*p);
                if (wasEmpty)
                    myWaitHandle.Set();
            }
        }
        public bool Recv(TLocalMsgQueue queue)
        {
            lock (this)
            {
                if (myList.Count == 0)
                    return false;
                // The whole list is moved in one step, and TLocalMsgQueue.Append drops any None
                // entries on the way.
                queue.Append(myList);
                myList.Clear();
                return true;
            }
        }
        public bool IsEmpty { get { return myList.Count == 0; } }
    }

    class TLocalMsgQueue
    {
        List<NodeMsg> myList = new List<NodeMsg>();
        int myNextIndex = 0;
        public int PendingCount { get { return myList.Count - myNextIndex; } }
        public bool IsEmpty { get { return PendingCount == 0; } }
        public bool NotEmpty { get { return PendingCount > 0; } }
        public void Append(NodeMsg msg)
        {
            // Filtering out None means a None returned from Get can only mean the queue is empty.
            if (!msg.IsNone)
                myList.Add(msg);
        }
        public void Append(TRange<NodeMsg> msgs)
        {
            for (uint i = 0; i < msgs.Count; i++)
                Append(msgs[i]);
        }
        public void Append(IEnumerable<NodeMsg> msgs)
        {
            foreach (var msg in msgs)
                Append(msg);
        }
        /// <summary>
        /// Messages are read by index rather than removed from the front. The list is cleared once
        /// fully read. For example, with two messages, the first Get returns item 0 and moves the
        /// index to 1. The second returns item 1, the index reaches the count of 2, and the list
        /// and index reset.
        /// </summary>
        public NodeMsg Get()
        {
            if (myList.Count == 0)
                return NodeMsg.None;
            var result = myList[myNextIndex];
            if (++myNextIndex == myList.Count)
            {
                myList.Clear();
                myNextIndex = 0;
            }
            return result;
        }
        public bool DispatchSingle(DNodeMsgDispatch dDispatch)
        {
            var msg = Get();
            if (msg.IsNone)
                return false;
            dDispatch(msg);
            return true;
        }
        /// <summary>
        /// Messages the handler appends while dispatching are dispatched in the same call, because
        /// the loop runs until Get returns None.
        /// </summary>
        public int Dispatch(DNodeMsgDispatch dDispatch)
        {
            int count = 0;
            while (DispatchSingle(dDispatch))
                count++;
            return count;
        }
    }
     
}
