/*
 * Opens or creates named shared-memory files, sized from a record or a raw capacity, and wraps
 * each one in a MemShare that disposes the file when it is disposed or finalized. Each entry point
 * turns an EMemShareType into a name. It then either creates the file under a named mutex and runs
 * a construct callback on its range, or opens it and, for records, links the record to the
 * existing range. OpenOrCreate tries open, then create, then open again. The static holders at the
 * end lazily keep one record and one share per global scope, per process or per thread until
 * Deinit.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace CU.Core.Mem
{
    public class MemShare : IMemShare, IDisposable
    {
        /// <summary>
        /// Set to null once disposed; Dispose and the finalizer both check it, so the file is
        /// disposed at most once.
        /// </summary>
        private MemFileByName myFile;

        /// <summary>
        /// Every shared name starts with this prefix; process and thread names extend the global
        /// name with a suffix and an id.
        /// </summary>
        private const string FileNamePrefix = @"Local\CUShare";
        private const string GlobalFileName = FileNamePrefix + ".Global";

        /// <summary>
        /// A new file is filled by the record's ConstructOrThrow while the create mutex is held;
        /// the result is null when either the lock or the file cannot be obtained.
        /// </summary>
        public static IMemShare CreateNew(EMemShareType memShareType, IMemAlignedRecord record)
        {
            return CreateNew(memShareType, (uint) record.Capacity, record.ConstructOrThrow);
        }

        /// <summary>
        /// The record is linked only when an existing file was found; otherwise null comes back and
        /// the record stays unlinked.
        /// </summary>
        public static IMemShare OpenExisting(EMemShareType memShareType, IMemAlignedRecord record)
        {
            var share = OpenExisting(memShareType, (uint) record.Capacity);
            if (share != null)
            {
                record.LinkOrThrow(share.MemRange);
            }
            return share;
        }

        public static IMemShare OpenOrCreate(EMemShareType memShareType, IMemAlignedRecord record)
        {
            var file = OpenOrCreateFile(memShareType, (uint) record.Capacity, record.ConstructOrThrow);
            var share = ConstructMemShare(file);
            // Only a file whose WasCreated is false gets LinkOrThrow; a created file was already
            // filled by ConstructOrThrow inside CreateNewFile. A null file gives a null share.
            if (file != null && !file.WasCreated)
            {
                record.LinkOrThrow(share.MemRange);
            }
            return share;
        }

        public static IMemShare CreateNew(EMemShareType memShareType, uint capacity, Action<MemRange> dConstruct)
        {
            var mem = CreateNewFile(memShareType, capacity, dConstruct);
            return ConstructMemShare(mem);
        }

        public static IMemShare OpenExisting(EMemShareType memShareType, uint capacity)
        {
            var file = OpenExistingFile(memShareType, capacity);
            return ConstructMemShare(file);
        }

        public static IMemShare OpenOrCreate(EMemShareType memShareType, uint capacity, Action<MemRange> dConstruct)
        {
            var file = OpenOrCreateFile(memShareType, capacity, dConstruct);
            return ConstructMemShare(file);
        }

        private static IMemShare ConstructMemShare(MemFileByName file)
        {
            return file == null ? null : new MemShare(file);
        }

        private MemShare(MemFileByName file)
        {
            myFile = file;
        }

        ~MemShare()
        {
            if (myFile != null)
            {
                myFile.Dispose();
                myFile = null; //paranoia
            }
        }

        /// <summary>
        /// Explicit implementation, so it is reached through an IDisposable reference rather than
        /// directly on MemShare.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (myFile != null)
            {
                myFile.Dispose();
                myFile = null;
            }
        }

        /// <summary>
        /// Valid only before disposal; afterwards myFile is null and this access throws.
        /// </summary>
        MemRange IMemShare.MemRange => myFile.MemRange;

        #region ThreadName

        private static string GetProcessFileName(int procID) => GlobalFileName + ".Proc." + procID;
        private static int CurrentProcessID => Process.GetCurrentProcess().Id;

        private static string GetCurrentProcessFileName() => GetProcessFileName(CurrentProcessID);

        /// <summary>
        /// Uses the managed thread id, e.g. thread 5 gives the global name plus ".Thr.5".
        /// </summary>
        private static string GetThreadFileName(int threadID) => GlobalFileName + ".Thr." + threadID;
        private static int CurrentThreadID => Thread.CurrentThread.ManagedThreadId;

        private static string GetCurrentThreadFileName() => GetThreadFileName(CurrentThreadID);

        private static string GetFileName(EMemShareType memShareType)
        {
            switch (memShareType)
            {
                case EMemShareType.Global:
                    return GlobalFileName;

                case EMemShareType.Process:
                    return GetCurrentProcessFileName();

                case EMemShareType.Thread:
                    return GetCurrentThreadFileName();

                default:
                    DebugUtil.Failed($"Unknowm memShareType value {memShareType}");
                    return null;
            }
        }

        #endregion

        #region FileOperations

        /// <summary>
        /// The mutex name is the file name plus ".MT", so each scope and id has its own create
        /// lock.
        /// </summary>
        private static string GetMutexName(EMemShareType memShareType) => GetFileName(memShareType) + ".MT";

        private static MemFileByName CreateNewFile(
            EMemShareType memShareType,
            uint capacity,
            Action<MemRange> dConstruct)
        {
            var fileName = GetFileName(memShareType);

            // When TryLock gives null, nothing is created and null is returned.
            using (var mutex = NamedMutex.TryLock(GetMutexName(memShareType)))
            {
                if (mutex == null)
                {
                    return null;
                }

                var file = MemFileByName.CreateNew(fileName, capacity);
                if (file == null)
                {
                    return null;
                }

                // The construct callback runs before the using block releases the mutex, so the
                // file contents are built while the lock is held.
                dConstruct?.Invoke(file.MemRange);
                return file;
            }
        }

        private static MemFileByName OpenExistingFile(EMemShareType memShareType, uint capacity)
        {
            var fileName = GetFileName(memShareType);
            return MemFileByName.OpenExisting(fileName, capacity);
        }

        private static MemFileByName OpenOrCreateFile(
            EMemShareType memShareType,
            uint capacity,
            Action<MemRange> dConstruct)
        {
            // If creation yields null, either because the lock was not taken or because the file
            // was not created, a second open picks up a file that another caller has just created.
            var file = OpenExistingFile(memShareType, capacity);
            if (file == null)
            {
                file = CreateNewFile(memShareType, capacity, dConstruct);
            }
            if (file == null)
            {
                file = OpenExistingFile(memShareType, capacity);
            }
            return file;
        }

        #endregion
    }

    /// <summary>
    /// Keeps one record and one global share, created on the first read of Record.
    /// </summary>
    public static class GlobalMemShare<TRecord> where TRecord : IMemAlignedRecord
    {
        private static TRecord ourRecord;
        private static IMemShare ourShare;

        public static TRecord Record => getRecord();
        /// <summary>
        /// False until Record has been read once, and false again after Deinit.
        /// </summary>
        public static bool IsInitialized => ourShare != null;

        /// <summary>
        /// Clears the record as well, so the next Record access builds a fresh record and opens or
        /// recreates the share.
        /// </summary>
        public static void Deinit()
        {
            ourRecord = default(TRecord);
            if (ourShare != null)
            {
                ourShare.Dispose();
                ourShare = null;
            }
        }

        private static TRecord getRecord()
        {
            initShare();
            return ourRecord;
        }

        private static void initShare()
        {
            // The record must exist before the share, because OpenOrCreate reads its Capacity and
            // either constructs or links it.
            if (ourRecord == null)
            {
                ourRecord = TConstructor<TRecord>.Construct();
            }
            if (ourShare == null)
            {
                ourShare = MemShare.OpenOrCreate(EMemShareType.Global, ourRecord);
            }
        }
    }

    /// <summary>
    /// Same lazy pattern as GlobalMemShare, but the share name carries the current process id.
    /// </summary>
    public static class ProcessMemShare<TRecord> where TRecord : IMemAlignedRecord
    {
        private static TRecord ourRecord;
        private static IMemShare ourShare;

        public static TRecord Record => getRecord();
        public static bool IsInitialized => ourShare != null;

        public static void Deinit()
        {
            ourRecord = default(TRecord);
            if (ourShare != null)
            {
                ourShare.Dispose();
                ourShare = null;
            }
        }

        private static TRecord getRecord()
        {
            initShare();
            return ourRecord;
        }

        private static void initShare()
        {
            if (ourRecord == null)
            {
                ourRecord = TConstructor<TRecord>.Construct();
            }
            if (ourShare == null)
            {
                ourShare = MemShare.OpenOrCreate(EMemShareType.Process, ourRecord);
            }
        }
    }

    /// <summary>
    /// ThreadStatic fields give each thread its own record and share, named with that thread's
    /// managed id; Deinit affects only the calling thread.
    /// </summary>
    public static class ThreadMemShare<TRecord> where TRecord : IMemAlignedRecord
    {
        [ThreadStatic] private static TRecord ourRecord;
        [ThreadStatic] private static IMemShare ourShare;

        public static TRecord Record => getRecord();
        public static bool IsInitialized => ourShare != null;

        public static void Deinit()
        {
            ourRecord = default(TRecord);
            if (ourShare != null)
            {
                ourShare.Dispose();
                ourShare = null;
            }
        }

        private static TRecord getRecord()
        {
            initShare();
            return ourRecord;
        }

        private static void initShare()
        {
            if (ourRecord == null)
            {
                ourRecord = TConstructor<TRecord>.Construct();
            }
            if (ourShare == null)
            {
                ourShare = MemShare.OpenOrCreate(EMemShareType.Thread, ourRecord);
            }
        }
    }
}
