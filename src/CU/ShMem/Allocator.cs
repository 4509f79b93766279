/*
 * Routes shared-memory block allocation and reference counting through a per-thread
 * TMultiFileAlloc that is created lazily and cached in a thread-static field. Blocks owned by this
 * thread's allocator have their counts changed in place. For other blocks the change is sent as a
 * handle through Node. When an owned count drops to zero the block goes to OnFree, which lets the
 * local allocator reclaim it first, then asks the owning file's node to free it, and finally tells
 * the file it was released externally. FlatBlock pointers and FlatHandle values are converted
 * through ThreadResolver.
 */
using CU.Core;
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Threading;

namespace CU.ShMem {
    internal unsafe class Allocator {
        /// <summary>
        /// Cached per thread and null until getMultiAlloc runs on this thread; the ownership checks
        /// below test it so they can answer false without creating an allocator.
        /// </summary>
        [ThreadStatic]
        static TMultiFileAlloc ourMultiAlloc = null;
        /// <summary>
        /// Shared by all threads and guarded by a lock on itself; a thread whose ManagedThreadId is
        /// already a key adopts the stored allocator instead of creating a new one.
        /// </summary>
        private static Dictionary<Int32, TMultiFileAlloc> ourMultiAllocByThreadID = new Dictionary<Int32, TMultiFileAlloc>();
        public static FlatBlock* Alloc(byte sizeIndex, FlatType flatType) {
            // A null result from the allocator is returned as is, without the StorageID and UserID
            // stamp.
            FlatBlock* blk = getMultiAlloc().Alloc(sizeIndex);
            FlatBlock.Verify(blk);
            if (blk != null) {
                blk->StorageID = flatType.StorageID;
                blk->UserID = flatType.UserID;
                TAllocMonitor.Instance?.OnAlloc(blk);
            }
            return blk;
        }
        internal static Boolean OnFree(FlatBlock* blk) {
            FlatBlock.Verify(blk);
            TAllocMonitor.Instance?.OnFree(blk);
            // The local allocator gets the first chance; only a block it does not accept falls
            // through to the lookup by FileID.
            if (ourMultiAlloc != null && ourMultiAlloc.OnFree(blk)) {
                return true;
            }
            UInt16 uFileID = blk->FileID;
            FileByID fileByID = ThreadResolver.Instance.FindFile(uFileID);
            // An unknown file is the only case in which OnFree returns false.
            if (fileByID == null) {
                return false;
            }
            if (Node.Exists) {
                ushort toNodeID = (UInt16)fileByID.NodeID;
                FlatHandle h = ThreadResolver.Instance.ResolveFlatHandle(blk);
                // If there is no node, the handle does not resolve, or the send fails, control
                // drops to OnExtReleased.
                if (h.NotNull && Node.Instance.SendExtFreeBlock(toNodeID, h)) {
                    return true;
                }
            }
            fileByID.OnExtReleased();
            return true;
        }
        internal static Boolean OnFree(FlatHandle h) {
            h.Verify();
            return OnFree(ThreadResolver.Instance.ResolveFlatBlock(h));
        }
        public static void AddRef(FlatBlock* blk) {
            if (blk == null) {
                return;
            }
            FlatBlock.Verify(blk);
            // Owned blocks are counted in place; any other block is forwarded as a handle, and
            // with no Node instance the request is dropped.
            if (IsOwned(blk)) {
                unsafeAddRef(blk);
            } else {
                FlatHandle h = ThreadResolver.Instance.ResolveFlatHandle(blk);
                Node.Instance?.SendRemoteAddRef(h);
            }
        }
        public static void AddRef(FlatHandle h) {
            if (h.IsNull) {
                return;
            }
            h.Verify();
            if (IsOwned(h)) {
                unsafeAddRef(h);
            } else {
                Node.Instance?.SendRemoteAddRef(h);
            }
        }
        public static void Release(FlatBlock* blk) {
            if (blk == null) {
                return;
            }
            FlatBlock.Verify(blk);
            if (IsOwned(blk)) {
                unsafeRelease(blk);
            } else {
                FlatHandle h = ThreadResolver.Instance.ResolveFlatHandle(blk);
                Node.Instance?.SendRemoteRelease(h);
            }
        }
        public static void Release(FlatHandle h) {
            if (h.IsNull) {
                return;
            }
            h.Verify();
            if (IsOwned(h)) {
                unsafeRelease(h);
            } else {
                Node.Instance?.SendRemoteRelease(h);
            }
        }
        /// <summary>
        /// Unlike AddRef, this skips Verify and does nothing for handles of files this thread does
        /// not own.
        /// </summary>
        internal static void AddRefIfOwned(FlatHandle h) {
            if (IsOwnedFileID(h.FileID)) {
                unsafeAddRef(h);
            }
        }
        internal static void ReleaseIfOwned(FlatHandle h) {
            if (IsOwnedFileID(h.FileID)) {
                unsafeRelease(h);
            }
        }
        private static void unsafeAddRef(FlatBlock* blk) {
            TAllocMonitor.Instance?.OnAddRef(blk);
            FlatBlock.RefCountIncrement(blk);
        }
        private static void unsafeAddRef(FlatHandle h) {
            unsafeAddRef(ThreadResolver.Instance.ResolveFlatBlock(h));
        }
        /// <summary>
        /// The monitor sees the count before the decrement; the block is freed only when this call
        /// brings the count to zero.
        /// </summary>
        private static void unsafeRelease(FlatBlock* blk) {
            TAllocMonitor.Instance?.OnRelease(blk);
            if (FlatBlock.RefCountDecrement(blk) == 0) {
                OnFree(blk);
            }
        }
        private static void unsafeRelease(FlatHandle h) {
            unsafeRelease(ThreadResolver.Instance.ResolveFlatBlock(h));
        }
        public static FlatBlock* GetBlock(FlatHandle h) {
            return ThreadResolver.Instance.ResolveFlatBlock(h);
        }
        public static FlatBlock* GetBlock(FlatHandle h, Boolean addRef) {
            FlatBlock* blk = ThreadResolver.Instance.ResolveFlatBlock(h);
            if (addRef) {
                AddRef(blk);
            }
            return blk;
        }
        public static FlatHandle GetHandle(FlatBlock* blk) {
            return ThreadResolver.Instance.ResolveFlatHandle(blk);
        }
        public static FlatHandle GetHandle(FlatBlock* blk, Boolean addRef) {
            // The reference is taken before the handle is resolved, so the caller holds one count
            // on the handle it receives.
            if (addRef) {
                AddRef(blk);
            }
            return ThreadResolver.Instance.ResolveFlatHandle(blk);
        }
        public static Boolean IsMyThread => getMultiAlloc().IsMyThread;
        public static Boolean IsOwnedFileID(UInt16 fileID) {
            // Tests the field rather than calling getMultiAlloc, so a thread that has never
            // allocated gets false and no allocator is created; IsMyThread, by contrast, does
            // create one.
            return (ourMultiAlloc != null) ? getMultiAlloc().IsOwnedFileID(fileID) : false;
        }
        public static Boolean IsOwned(FlatBlock* blk) {
            return ourMultiAlloc != null ? getMultiAlloc().IsOwned(blk) : false;
        }
        public static Boolean IsOwned(FlatHandle h) {
            return IsOwnedFileID(h.FileID);
        }
        public static Int32 Collect() {
            return (ourMultiAlloc != null) ? ourMultiAlloc.Collect() : 0;
        }
        internal static void ForceNodeID(ushort nodeID) {
            ourMultiAlloc?.ForceNodeID(nodeID);
        }
        private static TMultiFileAlloc getMultiAlloc() {
            if (ourMultiAlloc == null) {
                Int32 threadID = Thread.CurrentThread.ManagedThreadId;
                // Dictionary is not thread-safe, so the lookup and the insert run under one lock.
                lock (ourMultiAllocByThreadID) {
                    if (ourMultiAllocByThreadID.TryGetValue(threadID, out TMultiFileAlloc maByThread)) {
                        ourMultiAlloc = maByThread;
                    } else {
                        ourMultiAlloc = new TMultiFileAlloc();
                        ourMultiAllocByThreadID.Add(threadID, ourMultiAlloc);
                    }
                }
            }
            return ourMultiAlloc;
        }
    }
}
