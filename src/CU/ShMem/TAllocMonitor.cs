/*
 * Receives file, allocation, reference-count and free events and formats each as a log line. The
 * line shows the block's file ID, offset and reference count, and whether this thread owns it.
 * Instance returns null, so callers that reach it through ?. skip every hook. Counts are read
 * before the change and shown as the expected transition, such as 2->3 for an add or 2->1 for a
 * release.
 */
using CU.Logger;
using System;
using System.Collections.Generic;

namespace CU.ShMem {
    internal unsafe class TAllocMonitor {
        private const string ourLogFile = @"C:\temp\BlockMonitor.txt";
        [ThreadStatic]
        private static TAllocMonitor ourInstance;
        public void OnNewFile(FileByID fileByID) {
            LogWrite($"OnNewFile {fileByID.ID}");
        }
        public void OnOpenFile(FileByID fileByID) {
            LogWrite($"OnOpenFile {fileByID.ID}");
        }
        public void OnCloseFile(FileByID fileByID) {
            LogWrite($"OnCloseFile {fileByID.ID}");
        }
        public void OnKnownBlock(FlatBlock* blk, string name) {
            // Known blocks are also registered with DebugAlloc before the line is written.
            DebugAlloc.AddBlock(blk);
            LogWrite($"OnKnownBlock {name}: {blkString(blk)} [{blkRefCount(blk)}] - {strOwnership(blk)}");
        }
        public void OnAlloc(FlatBlock* blk) {
            if (blk == null) {
                LogWrite("Allocation failed");
            }
            if (blk->FileID == 0) {
                LogWrite("Allocated block's FileID == 0");
            }
            if (!Allocator.IsOwned(blk)) {
                LogWrite("Allocated block not owned");
            }
            LogWrite($"OnAlloc: {blkString(blk)} [{blkRefCount(blk)}]");
        }
        public void OnAddRef(FlatBlock* blk) {
            LogWrite($"OnAddRef: {blkString(blk)} [{blkRefCountUp(blk)}] - {strOwnership(blk)}");
        }
        public void OnAddRef(FlatHandle h) {
            var blk = ThreadResolver.Instance.ResolveFlatBlock(h);
            OnAddRef(blk);
        }
        public void OnRelease(FlatBlock* blk) {
            // Releasing a local block whose count is already zero is tagged as an error, because
            // the count would go from 0 to -1.
            string sz = (blk != null && isLocal(blk) && blk->RefCount == 0) ? " Error" : "";
            LogWrite($"OnRelease{sz}: {blkString(blk)} [{blkRefCountDown(blk)}] - {strOwnership(blk)}");
        }
        public void OnRelease(FlatHandle h) {
            var blk = ThreadResolver.Instance.ResolveFlatBlock(h);
            OnRelease(blk);
        }
        public void OnFree(FlatBlock* blk) {
            // Freeing a local block that still has references is tagged as an error.
            string sz = (blk != null && isLocal(blk) && blk->RefCount != 0) ? " Error" : "";
            LogWrite($"OnFree{sz}: {blkString(blk)} [{blkRefCount(blk)}] - {strOwnership(blk)}");
        }
        public void OnFree(FlatHandle h) {
            var blk = ThreadResolver.Instance.ResolveFlatBlock(h);
            OnFree(blk);
        }
        private static String blkString(FlatBlock* blk) {
            var h = ThreadResolver.Instance.ResolveFlatHandle(blk);
            return $"{h.FileID}:{h.Offset}";
        }
        private static String blkRefCount(FlatBlock* blk) {
            int rc = (blk != null) ? blk->RefCount : 0;
            return $"{rc}";
        }
        private static String blkRefCountUp(FlatBlock* blk) {
            int rc = (blk != null) ? blk->RefCount : 0;
            // A null block reads as count 0, so its add shows as 0->1.
            return $"{rc}->{rc + 1}";
        }
        private static String blkRefCountDown(FlatBlock* blk) {
            int rc = (blk != null) ? blk->RefCount : 0;
            return $"{rc}->{rc - 1}";
        }
        private static String blkRefCountDelta(FlatBlock* blk, short delta) {
            int rc = (blk != null) ? blk->RefCount : 0;
            return $"{rc}->{rc + delta}";
        }
        private static String strOwnership(FlatBlock* blk) {
            // Ownership comes from this thread's allocator; a null block is reported as Null.
            return (blk != null) ? (isLocal(blk) ? "Local" : "External") : "Null";
        }
        private static Boolean isLocal(FlatBlock* blk) {
            return blk == null || Allocator.IsOwned(blk);
        }
        private static void LogWrite(string text) {
        }
        private static void LogWriteStackTrace() {
        }
        private Dictionary<Int64, Boolean> myDict = new Dictionary<Int64, Boolean>();
        private TAllocMonitor() {
        }
        private static TAllocMonitor getInstance() {
            if (ourInstance == null) {
                ourInstance = new TAllocMonitor();
            }
            return ourInstance;
        }
        public static TAllocMonitor Instance => null;
    }
}
