/*
 * Tracks handles sent from one owned file. A FlatHandleRCMap_SingleFile keeps a send count for
 * each handle, and one block reference is held for each counted handle. Handles become block
 * pointers by adding their offset to the file's base pointer, and pointers become handles by
 * subtracting it.
 */
using System;
using CU.Core;

namespace CU.ShMem {
    public unsafe class FlatHandleManager_SingleOwnedFile {
        FlatHandleRCMap_SingleFile myRCMap;
        FileByID myFile;

        public FlatHandleManager_SingleOwnedFile(UInt16 fileID) {
            myRCMap = new FlatHandleRCMap_SingleFile(fileID);
            myFile = ThreadFileManager.Instance.Find(fileID);
        }
        public UInt16 FileID => myRCMap.FileID;

        public void OnSent(FlatHandle h) {
            if (h.IsNull) {
                return;
            }
            // Handles whose FileID is not this manager's file are ignored.
            if (!DebugUtil.Verify(h.FileID == FileID, "Wrong FileID")) {
                return;
            }
            var refCount = myRCMap.IncrementRefCount(h);
            // Only the first send, when the count becomes 1, takes a block reference, so a handle
            // sent five times holds one reference on its block.
            if (refCount == 1) {
                addRef(h);
            }
        }

        public void OnReleased(FlatHandle h) {
            if (h.IsNull) {
                return;
            }
        }

        private void addRef(FlatHandle h) {
            FlatBlock* blk = resolveFlatBlock(h);            
            if (blk != null) {
                FlatBlock.RefCountIncrement(blk);
            }
        }

        private void release(FlatHandle h) {
            FlatBlock* blk = resolveFlatBlock(h);
            if (blk != null && FlatBlock.RefCountDecrement(blk) == 0) {
                Allocator.OnFree(blk);
            }
        }

        private FlatBlock* resolveFlatBlock(FlatHandle h) {
            byte* basePtr = getBasePtr();
            // If no file was found at construction, every resolve yields null.
            return (basePtr != null) ? (FlatBlock*)((byte*)basePtr + h.Offset) : null;
        }

        private FlatHandle resolveHandle(FlatBlock* blk) {
            if (blk == null) {
                return FlatHandle.Null;
            }
            byte* basePtr = getBasePtr();
            byte* endPtr = getEndPtr();
            // Valid pointers lie in [base, end); a block 64 bytes past base becomes offset 64, and
            // anything outside becomes FlatHandle.Null.
            if ((basePtr > (byte*)blk) || ((byte*)blk>= endPtr)) {
                return FlatHandle.Null;
            } else {
                UInt32 offset = (UInt32)(((byte*)blk - (byte*)basePtr) / sizeof(Byte));
                return new FlatHandle(FileID, offset);
            }
        }

        private byte* getBasePtr() => (myFile != null) ? (byte*)myFile.BasePtr : null;
        private byte* getEndPtr() => (myFile != null) ? (byte*)myFile.PtrEnd : null;
    }
}
