/*
 * Lays out a shared-memory block as a 32-byte header followed by 16-byte message slots, allocated
 * and released through FlatBlock. A writer fills slots by raising PreparedCount and publishes them
 * by copying that value into CommitedCount. When the writer moves on, it links a successor through
 * NextBlock and sets IsCompleted, and the reader sets IsConsumed once it has left the block. The
 * volatile fields, and the Volatile.Read/Write on the next-block handle, let the other process see
 * these flags without a lock.
 */
using System.Threading;


namespace CU.ShMem
{
    // Shared memory block holding a chain segment of point-to-point msgs

    struct TPtpMsgBlock
    {
        /// <summary>
        /// Byte offset of slot 0; calcOffset and calcIndex both rely on it.
        /// </summary>
        public const uint HeaderSize = 32;
        /// <summary>
        /// Must agree with the shift by 4 (×16) in calcOffset and calcIndex.
        /// </summary>
        public const uint MsgSize = 16;

        public FlatBlock FlatHeader;
        ulong internalNextBlockULong;
        public ushort SrcNodeID;
        public ushort DstNodeID;
        public ushort Capacity;
        public ushort PreparedCount;
        /// <summary>
        /// Only slots below this count are visible to the reader; PreparedCount may run ahead of it
        /// inside a batch.
        /// </summary>
        public volatile ushort CommitedCount;
        public volatile bool IsCompleted;
        public volatile bool IsConsumed;
        public uint Counter;

        public FlatHandle NextBlock
        {
            // The volatile read pairs with the writer's volatile write, so a reader that has seen
            // IsCompleted also gets the linked handle.
            get { return new FlatHandle(Volatile.Read(ref internalNextBlockULong)); }
            set { Volatile.Write(ref internalNextBlockULong, value.AsULong); }
        }

        public bool IsFull { get { return PreparedCount == Capacity; } }
        public bool NeedsCommit { get { return PreparedCount != CommitedCount; } }

        static uint calcOffset(ushort index)
        {
            // Slot index to byte offset. For example, index 3 gives 32 + (3 << 4) = 80.
            return HeaderSize + ((uint)index << 4);
        }
        static ushort calcIndex(uint offset)
        {
            // Inverse of calcOffset. When applied to a whole block size it gives the number of
            // slots that fit: 128 bytes gives (128 - 32) >> 4 = 6.
            return (ushort)((offset - HeaderSize) >> 4);
        }

        public static unsafe NodeMsg* GetMsgPtr(TPtpMsgBlock* blk, ushort index)
        {
            // An index at or past Capacity yields null, so a writer must check IsFull before it
            // writes.
            if (index >= blk->Capacity)
                return null;
            var offset = calcOffset(index);
            return (NodeMsg*)((byte*)blk + offset);
        }

        public static unsafe TPtpMsgBlock* Alloc(ushort minCapacity, ushort srcNodeID, ushort dstNodeID, uint counter)
        {
            // The requested size passes through MemSizeUtil.CalcIndexGE, so Capacity is recomputed
            // below from the size actually allocated and can exceed minCapacity.
            var pBlock = (TPtpMsgBlock*)FlatBlock.Alloc(Core.Mem.MemSizeUtil.CalcIndexGE(HeaderSize + minCapacity * MsgSize), FlatType.None);
            if (pBlock == null)
                return null;
            pBlock->NextBlock = FlatHandle.Null;
            pBlock->SrcNodeID = srcNodeID;
            pBlock->DstNodeID = dstNodeID;
            // The slot count comes from the real block size, not from minCapacity.
            pBlock->Capacity = calcIndex(pBlock->FlatHeader.GetSize());
            pBlock->CommitedCount = 0;
            pBlock->PreparedCount = 0;
            pBlock->IsCompleted = false;
            pBlock->IsConsumed = false;
            pBlock->Counter = counter;
            return pBlock;
        }

        public static unsafe void Release(TPtpMsgBlock* blk)
        {
            FlatBlock.Release((FlatBlock*)blk);
        }

        public static unsafe FlatHandle GetHandle(TPtpMsgBlock* msgBlock, bool addRef)
        {
            return FlatBlock.GetHandle((FlatBlock*)msgBlock, addRef);
        }

        public static unsafe TPtpMsgBlock* Peek(FlatHandle blkHandle)
        {
            return (TPtpMsgBlock*)Allocator.GetBlock(blkHandle);
        }
    }

}
