/*
 * Gives each thread its own table of open shared files, layered on the process-wide
 * ProcFileManager. A thread's first Open or Create of an ID takes one process reference, and later
 * opens only raise the thread's local count. Close lowers that count and releases the process
 * reference when it reaches 0. Find looks only at files this thread already holds, using a
 * one-entry cache of the last hit. The cleanup methods close files by creator node or process, and
 * CleanupInactiveFiles closes a queued process's files only once its countdown has expired.
 */
using CU.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace CU.ShMem
{
    internal class ThreadFileManager
    {
        #region Singleton
        /// <summary>
        /// ThreadStatic gives every thread its own instance, created lazily on first access, so
        /// these tables need no locks as long as only the owning thread calls them.
        /// </summary>
        [ThreadStatic]
        private static ThreadFileManager ourInstance;
        public static ThreadFileManager Instance
        {
            get
            {
                if (ourInstance == null)
                    ourInstance = new ThreadFileManager();
                return ourInstance;
            }
        }
        #endregion

        public ThreadFileManager()
        {
        }

        public FileByID Create(uint fileSize)
        {
            var f = ProcFileManager.Instance.Create(fileSize);
            if (f != null)
            {
                // Dictionary.Add throws if this thread already holds a record for the new ID.
                myByID.Add(f.ID, new Record(f));
            }
            return f;
        }

        public FileByID Find(uint fileID)
        {
            // ID 0 stands for an empty cache, whose file is null.
            if (fileID == myLastFileID)
                return myLastFile;

            Record r;
            if (!myByID.TryGetValue(fileID, out r))
                return null;

            // Only hits are cached; a miss leaves the previous entry in place.
            myLastFile = r.File;
            myLastFileID = fileID;
            return myLastFile;
        }

        public FileByID Open(uint fileID)
        {
            Record r;
            // A repeat open on this thread only raises LocalRefCount, so ProcFileManager holds one
            // reference for this thread's record.
            if (myByID.TryGetValue(fileID, out r))
            {
                r.LocalRefCount += 1;
                return r.File;
            }

            var f = ProcFileManager.Instance.Open(fileID);
            if (f != null)
                myByID.Add(f.ID, new Record(f));
            return f;
        }

        public bool Close(uint fileID)
        {
            Record r;
            if (!myByID.TryGetValue(fileID, out r))
                return false;

            // Each Close undoes one Open or Create, and the process reference is released only
            // when the last one goes.
            if ((--r.LocalRefCount) > 0)
                return true;

            ProcFileManager.Instance.Close(fileID);
            myByID.Remove(fileID);
            // The cache must be cleared as well, or Find would keep returning a file that may
            // already be disposed.
            if (fileID == myLastFileID)
            {
                myLastFile = null;
                myLastFileID = 0;
            }
            return true;
        }

        /// <summary>
        /// Closes each ID once and returns false if any ID was not held by this thread, while still
        /// trying the rest.
        /// </summary>
        public bool Close(IEnumerable<uint> fileIDList)
        {
            bool retv = true;
            foreach(var ID in fileIDList)
            {
                if (!Close(ID))
                    retv = false;
            }
            return retv;
        }

        public bool CloseAllForNodeID(Func<UInt16,bool> cbCloseIf)
        {
            // IDs are gathered first because Close removes entries from myByID, and changing a
            // Dictionary while enumerating its Values throws InvalidOperationException.
            var pendingFileIDList = new List<uint>();
            foreach (var r in myByID.Values)
            {
                // The cast keeps only the low 16 bits of the stored node ID, so 0x10005 reaches
                // the callback as 5.
                if (cbCloseIf((UInt16)r.File.NodeID))
                {
                    pendingFileIDList.Add(r.File.ID);
                }
            }
            // Each listed file loses one local reference, so a file opened twice on this thread
            // stays open.
            return this.Close(pendingFileIDList);
        }

        public bool CloseAllForProcID(Int32 procID)
        {
            var pendingFileIDList = new List<uint>();
            foreach (var r in myByID.Values)
            {
                if (r.File.ProcID == procID)
                {
                    pendingFileIDList.Add(r.File.ID);
                }
            }
            return this.Close(pendingFileIDList);
        }

        public bool CloseAllForProcIDList(IEnumerable<Int32> procIDs)
        {
            bool retv = true;
            foreach (var pid in procIDs)
            {
                if (!CloseAllForProcID(pid))
                    retv = false;
            }
            return retv;
        }

        /// <summary>
        /// Returns the distinct creator process IDs of held files that are not in knownProcIDs; an
        /// empty table yields an empty set.
        /// </summary>
        public HashSet<Int32> SelectUnknownProcID(HashSet<Int32> knownProcIDs)
        {
            HashSet<Int32> retv = new HashSet<Int32>();
            foreach (var r in myByID.Values)
            {
                if (knownProcIDs.Contains(r.File.ProcID))
                    continue;
                retv.Add(r.File.ProcID);
            }
            return retv;
        }

        private class Record
        {
            public FileByID File;
            public int LocalRefCount;
            public Record(FileByID file)
            {
                File = file;
                LocalRefCount = 1;
            }
        }

        #region Inactive Procs
        /// <summary>
        /// Pairs a process ID with a TCountdown built from a 30-second span, which starts when the
        /// record is made.
        /// </summary>
        private class InactiveProcRecord
        {
            private static readonly TimeSpan ourDelayTimeSpan = TimeSpan.FromSeconds(30.0);
            public readonly Int32 ProcID;
            private readonly TCountdown myCountdown;
            public InactiveProcRecord(Int32 procID)
            {
                ProcID = procID;
                myCountdown = new TCountdown(ourDelayTimeSpan);
            }
            public bool IsExpired => myCountdown.IsExpired;
        }

        private class InactiveProcQueue
        {
            private List<InactiveProcRecord> myPending = new List<InactiveProcRecord>();

            public bool Contains(Int32 procID)
            {
                foreach (var r in myPending)
                {
                    if (r.ProcID == procID)
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Duplicates are ignored, so a queued process keeps its first countdown instead of
            /// restarting it on every cleanup pass.
            /// </summary>
            public void Add(Int32 procID)
            {
                if (Contains(procID))
                    return;
                var r = new InactiveProcRecord(procID);
                myPending.Add(r);
            }

            public void RemoveActive(HashSet<Int32> activeProcIDs)
            {
                myPending.RemoveAll(r => activeProcIDs.Contains(r.ProcID));
            }

            /// <summary>
            /// Returns false with a null list when nothing is queued. Otherwise it moves expired
            /// entries into the list, keeps the rest queued, and returns true only if at least one
            /// entry expired.
            /// </summary>
            public bool SelectExpiredList(out List<Int32> expiredList)
            {
                if (myPending.Count == 0)
                {
                    expiredList = null;
                    return false;
                }
                else
                {
                    expiredList = new List<int>();
                    var evolvedList = new List<InactiveProcRecord>();
                    foreach (var r in myPending)
                    {
                        if (r.IsExpired)
                            expiredList.Add(r.ProcID);
                        else
                            evolvedList.Add(r);
                    }
                    myPending = evolvedList;
                    return (expiredList.Count > 0);
                }
            }
        }

        private InactiveProcQueue myInactiveProcQueue = new InactiveProcQueue();

        /// <summary>
        /// Queues unknown creators, then closes files only for those queued for at least 30
        /// seconds. A process ID that becomes active again is taken off the queue.
        /// </summary>
        public bool CleanupInactiveFiles(HashSet<Int32> activeProcIDs)
        {
            // Because revived IDs are dropped first, a process that reappears loses its countdown
            // and starts a new one if it goes missing again.
            myInactiveProcQueue.RemoveActive(activeProcIDs);
            var missingProcIDs = this.SelectUnknownProcID(activeProcIDs);
            foreach (var pk in missingProcIDs)
            {
                myInactiveProcQueue.Add(pk);
            }
            List<int> expiredProcIDs;
            if(!myInactiveProcQueue.SelectExpiredList(out expiredProcIDs))
                return false;

            // A file still held after one Close keeps its creator unknown, so that process is
            // queued again on a later pass; the close results are not passed on.
            this.CloseAllForProcIDList(expiredProcIDs);
            return true;
        }

        #endregion
        private Dictionary<uint, Record> myByID = new Dictionary<uint, Record>();

        private FileByID myLastFile;
        private uint myLastFileID;

        /// <summary>
        /// Uses Find, so it counts a release only for a file this thread already holds and returns
        /// false otherwise, without mapping anything.
        /// </summary>
        public bool OnExtReleased(uint fileID)
        {
            var f = Find(fileID);
            if (f == null)
                return false;
            f.OnExtReleased();
            return true;
        }
    }
}
