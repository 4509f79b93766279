using System;
using System.Collections.Generic;

namespace CU.ShMem
{
    /// <summary>
    /// Auxiliary class for resolving Handles to Blocks and vice versa.
    /// Keeps a list of mapped FileBy ID's for the calling thread.
    /// Note: Since all Chunk, Blocks, Handles... are flat structures withno direct pointers
    /// all operations pertain to exactly one thread.
    /// </summary>
    internal class ThreadResolver
    {
        #region Singleton
        /// <summary>
        /// One resolver per thread, because its file map is not locked.
        /// </summary>
        [ThreadStatic]
        private static ThreadResolver ourInstance;
        public static ThreadResolver Instance
        {
            get { return getInstance(); }
        }
        private static ThreadResolver getInstance()
        {
            if (ourInstance == null)
                ourInstance = new ThreadResolver();
            return ourInstance as ThreadResolver;
        }
        #endregion

        /// <summary>
        /// Holds one reference per file from ThreadFileManager.Open. It is released only by
        /// DropAllFiles.
        /// </summary>
        Dictionary<UInt32, FileByID> myFiles = new Dictionary<UInt32, FileByID>();

        /// <summary>
        /// Look up an already locally mapped file. Return null if not found
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public FileByID FindFile(UInt32 fileID)
        {
            // Does not map the file, so the result is null on a thread that has not resolved the
            // file yet.
            if (!myFiles.ContainsKey(fileID))
                return null;

            return myFiles[fileID];
        }

        /// <summary>
        /// Either return an already mapped file or map a new one.
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public FileByID ResolveFile(UInt32 fileID)
        {
            if (myFiles.ContainsKey(fileID))
                return myFiles[fileID];

            var f = ThreadFileManager.Instance.Open(fileID);
            if (f != null)
                myFiles[fileID] = f;
            return f;
        }

        /// <summary>
        /// Returns 0 when the file is not mapped on this thread, not the real node ID.
        /// </summary>
        public UInt32 ResolveNodeID(UInt32 fileID)
        {
            var f = FindFile(fileID);
            if (f == null)
                return 0;
            return f.NodeID;
        }

        /// <summary>
        /// Flush map - clears out all mapped file IDs.
        /// </summary>
        public void DropAllFiles()
        {
            // Closes each file once, matching the single Open made in ResolveFile.
            ThreadFileManager.Instance.Close(myFiles.Keys);
            myFiles.Clear();
        }

        public Int32 Count => myFiles.Count;
        /// <summary>
        /// A block pointer equal to BasePtr is rejected because offset 0 is the file header. The
        /// result carries the block's own file ID and user ID.
        /// </summary>
        public unsafe FlatHandle ResolveFlatHandle(FlatBlock* blk)
        {
            if (blk == null)
                return FlatHandle.Null;
            var f = this.ResolveFile(blk->FileID);
            if (f == null)
                return FlatHandle.Null;
            // Pointers at or beyond PtrEnd are rejected because they lie past the mapped capacity.
            if (((void*)blk) <= f.BasePtr || ((void*)blk) >= f.PtrEnd)
                return FlatHandle.Null;   // Out of Range

            // Example: a block 0x100 bytes past BasePtr gives offset 0x100. The value fits in 32
            // bits because capacity is at most 1 GiB.
            var offset = (UInt32)(((byte*)blk - (byte*)f.BasePtr));
            FlatHandle h = new FlatHandle(blk->FileID, offset, blk->UserID);
            return h;
        }
        public unsafe FlatBlock* ResolveFlatBlock(FlatHandle h)
        {
            if (h.IsNull)
                return null;
            var f = this.ResolveFile(h.FileID);
            if (f == null)
                return null;
            // Checks only the start offset against capacity, so a block that begins inside the
            // file may still run past its end.
            if (h.Offset >= f.Capacity)
                return null;
            return ((FlatBlock*)((byte*)f.BasePtr + (h.Offset)));
        }

        /// <summary>
        /// A null handle counts as valid. Otherwise the file must be mappable and the offset must
        /// be below capacity.
        /// </summary>
        public bool Verify(FlatHandle h)
        {
            if (h.IsNull)
                return true;

            var f = this.ResolveFile(h.FileID);
            if (f == null)
                return false;

            if (h.Offset >= f.Capacity)
            {
                return false;
            }
            return true;
        }

        public unsafe bool Verify(FlatBlock* blk)
        {
            if (blk == null)
                return true;

            // Reads InUse through the pointer before any range check, so blk must already point to
            // readable memory.
            if (!blk->InUse)
                return false;

            var f = this.ResolveFile(blk->FileID);
            if (f == null)
                return false;

            if (((void*)blk) <= f.BasePtr || ((void*)blk) >= f.PtrEnd)
                return false;   // Out of Range

            var size = FlatBlock.GetSize(blk);
            var blkEnd = ((byte*)blk + size);
            // Catches a block whose size would run past the end of the file, or whose pointer
            // wraps below the base.
            if ((void*)blkEnd < f.BasePtr || (void*)blkEnd > f.PtrEnd)
                return false; // Wrap arround

            return true;
        }

        /// <summary>
        /// Useed for various debug-bin checksums (memclr, etc.)
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public unsafe void* ResolveBasePtr(UInt32 fileID)
        {
            // File ID 0 is treated as "no file" and is never mapped.
            if (fileID == 0)
                return null;
            var f = this.ResolveFile(fileID);
            if (f == null)
                return null;
            return f.BasePtr;
        }
    }
}
