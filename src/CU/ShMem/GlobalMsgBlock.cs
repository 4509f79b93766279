using System;

namespace CU.ShMem
{
    /// <summary>
    /// Container of messages within shared memory, to allow sending batches of messages.
    /// We don't have flexible growing buffers so we have to pick effective message counts in advance.
    /// </summary>
    unsafe struct GlobalMsgBlock
    {
        const uint HeaderSize = 16;
        public FlatBlock FlatHeader; 

        /// <summary>
        /// Capacity is fixed by the allocated block size. Batches larger than this need another
        /// block.
        /// </summary>
        int Capacity; // How many messages can it hold
        int Count; // How many messages are available

        #region Custom Members
        public bool IsEmpty => Count == 0;
        public bool IsFull => Count == Capacity;

        bool CanAppend => Count < Capacity;
        bool CanRecv => Count > 0;
        #endregion

        public static bool Verify(GlobalMsgBlock* blk)
        {
            // basic verification
            var count = blk->Count;
            var capacity = blk->Capacity; 

            // A valid block is allocated, still referenced, and holds no more than its capacity.
            if (blk->FlatHeader.InUse && blk->FlatHeader.RefCount > 0 && count <= capacity)
                return true;

            var thrID = Environment.CurrentManagedThreadId;
            var myID = Node.Instance?.ID ?? 0;
            return false;
        }

        static NodeMsg* unsafePtrAt(GlobalMsgBlock* blk, int index)
        {
            // Messages follow a 16-byte header at a 16-byte stride, which matches NodeMsg.Size.
            return (NodeMsg*) ((byte*) blk + HeaderSize + index * NodeMsg.Size);
        }
        public static bool Append(GlobalMsgBlock* blk, NodeMsg msg)
        {
            if (!blk->CanAppend)
                return false;

            *(unsafePtrAt(blk, blk->Count++)) = msg;
            return true;
        }

        public static bool Recv(GlobalMsgBlock* blk, TLocalMsgQueue msgQueue)
        {
            if (!blk->CanRecv)
                return false;

            // Copies every message into the local queue before resetting Count, so the block can
            // be refilled.
            for (int i = 0; i < blk->Count; i++)
                msgQueue.Append(*(unsafePtrAt(blk, i)));

            blk->Count = 0;
            return true;
        }

        public static GlobalMsgBlock* Alloc(uint minMsgCount)
        {
            // HeaderSize is used as the per-message size here, which works because both are 16.
            // The result is rounded up to a size class, so Capacity can be larger than
            // minMsgCount.
            var blkSize = Core.Mem.MemSizeUtil.CalcIndexGE(HeaderSize + minMsgCount*HeaderSize);
            var blk = (GlobalMsgBlock*) Allocator.Alloc(blkSize, FlatType.None);
            if (blk == null)
                return null;

            // The capacity comes from the real block size. For example, a 128-byte block gives
            // (128 - 16) / 16 = 7 messages.
            var maxMsgCount = (blk->FlatHeader.GetSize() - HeaderSize) / HeaderSize;
            blk->Capacity = (int) maxMsgCount;
            blk->Count = 0;
            return blk;
        }
        public static void Release(GlobalMsgBlock* blk)
        {
            Allocator.Release((FlatBlock*) blk);
        }

        public static FlatHandle GetHandle(GlobalMsgBlock* msgBlock, bool addRef)
        {
            return FlatBlock.GetHandle((FlatBlock *) msgBlock, addRef);
        }

        public static GlobalMsgBlock* Peek(FlatHandle blkHandle)
        {
            return (GlobalMsgBlock*) Allocator.GetBlock(blkHandle);
        }
    }
}
