/*
 * Wraps one shared-memory file, named after a numeric ID, whose first 64 bytes hold a Header that
 * every process mapping the file reads and writes in place. CreateNew takes a fresh ID from
 * GlobalStore, maps a file of normalized capacity and fills in the header. OpenExisting maps just
 * the minimum size, checks the stored ID, then remaps to the capacity the creator recorded. Both
 * paths go through the private constructor, which points myHeader at the start of the mapping, and
 * both report to TAllocMonitor when one exists. After Dispose the header pointer is null, so the
 * header accessors return 0.
 */
using CU.Core;
using System;
using System.Threading;

namespace CU.ShMem
{
    public class FileByID
    {
        #region Version
        public const Int32 BuildVersion = 1;
        #endregion

        #region Sizes
        /// <summary>
        /// Capacity bounds in bytes are 4 KiB minimum and 1 GiB maximum, and normalizeCapacity
        /// clamps each requested size into this range.
        /// </summary>
        public const uint MinCapacity = 4 * 1024;
        public const uint DefaultCapacity = 1 * 1024  * 1024; // 1k x 1k
        public const uint MaxCapacity = 1 * 1024 * 1024 * 1024; // 1G

        /// <summary>
        /// Matches the Header struct: sixteen 4-byte fields take 16 × 4 = 64 = 0x40 bytes, so the
        /// payload starts right after it.
        /// </summary>
        public const uint DefaultHeaderSize = 0x40;
        #endregion

        #region File Name
        public static string GetNameFor(uint id)
        {
            return StdName.FileByID(id);
        }
        #endregion

        #region Create/Open/Close
        /// <summary>
        /// Returns null without mapping anything when GlobalStore hands out ID 0, and null when the
        /// named file cannot be created; a returned object has RefCount 1 and WasCreated true.
        /// </summary>
        public static FileByID CreateNew(uint capacity = DefaultCapacity)
        {
            var id = GlobalStore.GetNextFileID();
            if (id == 0) return null;

            var capacityN = normalizeCapacity(capacity);

            var f = FileByName.CreateNew(GetNameFor(id), capacityN);
            if (f == null)
                return null;

            var retv = new FileByID(f, true);
            // The header is written only after the mapping exists; its Capacity is the value
            // FileByName reports, not the requested one.
            retv.initNewHeader(id);

            TAllocMonitor.Instance?.OnNewFile(retv);
            return retv;
        }

        public static FileByID OpenExisting(uint id)
        {
            // Maps only the 4 KiB minimum first, which is enough to read the header;
            // initExistingHeader then remaps to the capacity stored there.
            var f = FileByName.OpenExisting(GetNameFor(id), MinCapacity);
            if (f == null)
                return null;

            var retv = new FileByID(f, false);
            // A failed check disposes the partial mapping, so nothing stays mapped when null is
            // returned.
            if (!retv.initExistingHeader(id))
            {
                retv.Dispose();
                return null;
            }
            TAllocMonitor.Instance?.OnOpenFile(retv);
            return retv;

        }

        public static bool Exists(uint id)
        {
            return FileByName.Exists(GetNameFor(id));
        }

        /// <summary>
        /// The monitor is told before the header is cleared, so it still sees a live header;
        /// afterwards IsNull is true.
        /// </summary>
        public void Dispose()
        {
            TAllocMonitor.Instance?.OnCloseFile(this);
            deinitHeader();
            if (myFileByName != null)
            {
                myFileByName.Dispose();
                myFileByName = null;
            }
        }

        FileByName myFileByName;
        #endregion

        #region Header Access
        /// <summary>
        /// Points at the first byte of the mapping and is null after Dispose; every header accessor
        /// below checks it and falls back to 0.
        /// </summary>
        private unsafe Header* myHeader;

        public unsafe bool IsNull => myHeader == null;
        public unsafe bool NotNull => myHeader != null;
        public unsafe uint Capacity => (NotNull) ? myHeader->Capacity : 0;
        public unsafe uint Version => (NotNull) ? myHeader->Version : 0;
        public unsafe uint HeaderSize => (NotNull) ? myHeader->HeaderSize : 0;
        public unsafe uint ID => (NotNull) ? myHeader->ID : 0;
        public unsafe Int32 ThreadID => (NotNull) ? myHeader->ThreadID : 0;
        public unsafe Int32 ProcID => (NotNull) ? myHeader->ProcID : 0;
        public unsafe uint NodeID => (NotNull) ? myHeader->NodeID : 0;
        public unsafe Int32 CreationTickCount => (NotNull) ? myHeader->CreationTickCount : 0;
        /// <summary>
        /// Writes straight into the mapped header, so the new value is seen through every mapping
        /// of this file; does nothing once disposed.
        /// </summary>
        public unsafe void ForceNodeID(uint nodeID)
        {
            if (NotNull)
                myHeader->NodeID = nodeID;
        }
        /// <summary>
        /// The header address is also the start of the file, so offsets measured from it include
        /// the 64-byte header.
        /// </summary>
        public unsafe void* BasePtr => myHeader;
        /// <summary>
        /// Starts at 1 in the constructor; ProcFileManager raises and lowers it under its lock and
        /// disposes the file when it reaches 0.
        /// </summary>
        public int RefCount;
        public readonly bool WasCreated;
        #endregion

        #region Construct
        private unsafe FileByID(FileByName fileByName, bool wasCreated)
        {
            myFileByName = fileByName;
            myHeader = (Header*)fileByName.Ptr;
            RefCount = 1;
            WasCreated = wasCreated;
        }
        /// <summary>
        /// Records capacity, layout version and header size, then the creating thread, process and
        /// node (0 when no Node exists) and the creation tick; the release counter and reserved
        /// slots start at 0.
        /// </summary>
        private unsafe void initNewHeader(UInt32 id)
        {
            myHeader->Capacity = myFileByName.Capacity;
            myHeader->Version = BuildVersion;
            myHeader->HeaderSize = DefaultHeaderSize;

            myHeader->ID = id;
            myHeader->ThreadID = SystemUtil.CurrentThreadID;
            myHeader->ProcID = SystemUtil.CurrentProcessID;
            myHeader->NodeID = (uint)(Node.Exists ? Node.Instance.ID : 0);

            myHeader->CreationTickCount = Environment.TickCount;
            myHeader->ExtReleaseCount = 0;

            myHeader->Reserved0 = 0;
            myHeader->Reserved1 = 0;
            myHeader->Reserved2 = 0;
            myHeader->Reserved3 = 0;
            myHeader->Reserved4 = 0;
            myHeader->Reserved5 = 0;
            myHeader->Reserved6 = 0;
        }

        private unsafe bool initExistingHeader(uint id)
        {
            // Rejects a mapping whose stored ID differs from the requested one.
            if (myHeader->ID != id)
                return false;

            if (myHeader->Capacity != myFileByName.Capacity)
            {
                // Reopen may move the mapping, so myHeader is reloaded from Ptr instead of keeping
                // the old address.
                if (!myFileByName.Reopen(myHeader->Capacity))
                    return false;
                myHeader = (Header*)myFileByName.Ptr;
            }

            return true;
        }

        private unsafe void deinitHeader()
        {
            myHeader = null;
        }

        /// <summary>
        /// Takes the MemSizeUtil size for the index that CalcIndexGE gives, then clamps it: any
        /// result up to 4096 becomes 4096, and any result of 1 GiB or more becomes 1 GiB.
        /// </summary>
        private static uint normalizeCapacity(uint capacity)
        {
            var index = Core.Mem.MemSizeUtil.CalcIndexGE(capacity);
            var size = Core.Mem.MemSizeUtil.CalcSize(index);
            if (size <= MinCapacity)
                return MinCapacity;
            else if (size >= MaxCapacity)
                return MaxCapacity;
            else
                return size;
        }
        #endregion

        #region Header
        /// <summary>
        /// Field order fixes each offset in the shared file, so reordering or resizing fields
        /// breaks compatibility with files that already exist.
        /// </summary>
        private struct Header
        {
            public UInt32 Capacity;
            public UInt32 Version;
            public UInt32 HeaderSize;
            public UInt32 ID;
            public UInt32 NodeID;
            public Int32 ThreadID;
            public Int32 ProcID;
            public Int32 CreationTickCount;
            public Int32 ExtReleaseCount;
            public Int32 Reserved0;
            public Int32 Reserved1;
            public Int32 Reserved2;
            public Int32 Reserved3;
            public Int32 Reserved4;
            public Int32 Reserved5;
            public Int32 Reserved6;

            /// <summary>
            /// Called through a pointer, so Interlocked acts on the counter in mapped memory, and
            /// concurrent callers sharing the file do not lose counts.
            /// </summary>
            public void OnExtReleased()
            {
                Interlocked.Increment(ref ExtReleaseCount);
            }
            public void OnCollected(int count)
            {
                Interlocked.Add(ref ExtReleaseCount, -count);
            }
        }
        #endregion

        #region Access Ptr
        /// <summary>
        /// The offset is in bytes from the header start; PtrBegin and PtrEnd bound the payload
        /// between HeaderSize and Capacity.
        /// </summary>
        public unsafe void* PtrAt(uint offset)
        {
            return PtrUtil.VoidPtrAt(myHeader , offset);
        }

        public unsafe void* PtrBegin => PtrAt(HeaderSize);
        public unsafe void* PtrEnd => PtrAt(Capacity);
        #endregion

        #region Debug
        public bool VerifyNotNull()
        {
            if (IsNull)
                return false;
            return true;
        }
        #endregion

        #region Statistics
        /// <summary>
        /// Net count: each OnExtReleased adds 1 and each OnExtCollected subtracts blkCount, so 5
        /// releases followed by collecting 3 blocks leaves 2.
        /// </summary>
        public unsafe Int32 ExtReleaseCount => (NotNull) ? myHeader->ExtReleaseCount : 0;
        public unsafe void OnExtReleased()
        {
            if (!VerifyNotNull())
                return;

            myHeader->OnExtReleased();
        }

        /// <summary>
        /// Both counter updates are skipped silently once the file is disposed.
        /// </summary>
        public unsafe void OnExtCollected(int blkCount)
        {
            if (!VerifyNotNull())
                return;

            myHeader->OnCollected(blkCount);
        }
        #endregion

    }
}
