using System;
using System.Collections.Generic;
using System.Threading;
using CU.Core.Mem;

namespace CU.ShMem {
    /// <summary>
    /// One thread's block allocator over its shared-memory files. Each file hands out blocks from
    /// its free space front to back, and freed blocks are kept per size for reuse. When no file
    /// has room, a new file at least twice the previous size is created.
    /// </summary>
    internal unsafe class TMultiFileAlloc {
        public TMultiFileAlloc() {
            ThreadID = Thread.CurrentThread.ManagedThreadId;
        }

        public readonly int ThreadID;
        public bool IsMyThread => ThreadID == Thread.CurrentThread.ManagedThreadId;

        public FlatBlock* Alloc(byte sizeIndex) {
            if (sizeIndex > MemSizeUtil.MaxSizeIndex) {
                Core.DebugUtil.Failed($"Invalid allocation size index {sizeIndex}");
                return null;
            }
            if (myActive != null) {
                var blk = myActive.Alloc(sizeIndex);
                if (blk != null) return blk;
            }
            foreach (var file in myFiles.Values) {
                if (file == myActive) continue;
                var blk = file.Alloc(sizeIndex);
                if (blk != null) { myActive = file; return blk; }
            }
            uint needed = MemSizeUtil.CalcSize(sizeIndex) + FileByID.DefaultHeaderSize;
            uint capacity = Math.Max(Math.Max(needed, FileByID.DefaultCapacity), Math.Min(myPrevCapacity * 2, FileByID.MaxCapacity));
            var f = ThreadFileManager.Instance.Create(capacity);
            if (f == null || f.IsNull) {
                Core.DebugUtil.Failed($"Failed ShMem file allocation - capacity {capacity}");
                return null;
            }
            if (myNodeID != 0) f.ForceNodeID(myNodeID);
            myPrevCapacity = f.Capacity;
            myActive = new TFileAlloc(f);
            myFiles.Add((ushort)f.ID, myActive);
            return myActive.Alloc(sizeIndex);
        }

        /// <summary>
        /// False when the block's file is not one of this thread's.
        /// </summary>
        public bool OnFree(FlatBlock* blk) {
            if (blk == null || !myFiles.TryGetValue(blk->FileID, out var file)) return false;
            return file.Free(blk);
        }

        public bool IsOwnedFileID(ushort fileID) => myFiles.ContainsKey(fileID);
        public bool IsOwned(FlatBlock* blk) => blk != null && IsOwnedFileID(blk->FileID);

        /// <summary>
        /// Takes back the blocks released in other processes; returns how many.
        /// </summary>
        public int Collect() {
            int count = 0;
            foreach (var file in myFiles.Values) count += file.Collect();
            return count;
        }

        public void ForceNodeID(ushort nodeID) {
            myNodeID = nodeID;
            foreach (var file in myFiles.Values) file.File.ForceNodeID(nodeID);
        }

        private readonly Dictionary<ushort, TFileAlloc> myFiles = new Dictionary<ushort, TFileAlloc>();
        private TFileAlloc myActive;
        private uint myPrevCapacity;
        private ushort myNodeID;

        /// <summary>
        /// Blocks of one file: [PtrBegin, myNext) is handed out, the rest is free space.
        /// </summary>
        private class TFileAlloc {
            public TFileAlloc(FileByID file) {
                File = file;
                myNext = (byte*)file.PtrBegin;
                myEnd = (byte*)file.PtrEnd;
            }

            public readonly FileByID File;

            public FlatBlock* Alloc(byte sizeIndex) {
                FlatBlock* blk = null;
                var free = getFreeList(sizeIndex, false);
                if (free != null && free.Count > 0) {
                    blk = (FlatBlock*)free.Pop();
                } else {
                    uint size = MemSizeUtil.CalcSize(sizeIndex);
                    if (myNext + size > myEnd) return null;
                    blk = (FlatBlock*)myNext;
                    myNext += size;
                }
                *(ulong*)blk = 0;
                blk->SizeIndex = sizeIndex;
                blk->InUse = true;
                blk->FileID = (ushort)File.ID;
                FlatBlock.RefCountSet(blk, 1);
                return blk;
            }

            public bool Free(FlatBlock* blk) {
                if (!blk->InUse || (byte*)blk < (byte*)File.PtrBegin || (byte*)blk >= myNext) {
                    Core.DebugUtil.Failed("Freeing a block this file does not hold in use");
                    return false;
                }
                blk->InUse = false;
                getFreeList(blk->SizeIndex, true).Push((IntPtr)blk);
                return true;
            }

            /// <summary>
            /// A block released in another process keeps InUse with a zero ref count.
            /// </summary>
            public int Collect() {
                if (File.ExtReleaseCount <= 0) return 0;
                int count = 0;
                for (byte* p = (byte*)File.PtrBegin; p < myNext; p += ((FlatBlock*)p)->GetSize()) {
                    var blk = (FlatBlock*)p;
                    if (blk->InUse && blk->RefCount == 0 && Free(blk)) ++count;
                }
                File.OnExtCollected(count);
                return count;
            }

            private Stack<IntPtr> getFreeList(byte sizeIndex, bool create) {
                if (myFree[sizeIndex] == null && create) myFree[sizeIndex] = new Stack<IntPtr>();
                return myFree[sizeIndex];
            }

            private byte* myNext;
            private readonly byte* myEnd;
            private readonly Stack<IntPtr>[] myFree = new Stack<IntPtr>[MemSizeUtil.MaxSizeIndex + 1];
        }
    }
}
