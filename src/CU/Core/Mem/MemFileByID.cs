/*
 * Tracks open memory files at two levels. MemFileProcManager is a process-wide map from file ID to
 * MemFileByID, guarded by a lock; Open adds a reference or opens the file, and Close releases one,
 * dropping the entry once the file reports that it is released. MemFileThreadManager is a
 * per-thread instance that keeps one record per file, so the process manager is called once per
 * record instead of on every access. A record stays alive while it holds a Lock or while its
 * 30-second countdown, restarted on each resolve, runs; CloseUnused closes records that have
 * neither. A one-entry cache speeds up repeated resolves of the same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace CU.Core.Mem
{
    internal class MemFileProcManager
	{
        public static MemFileProcManager Instance = new MemFileProcManager();

        private readonly Dictionary<ushort, MemFileByID> myByID = new Dictionary<ushort, MemFileByID>();

		public MemFileByID Create(uint minCapacity)
        {
            MemFileByID memFile = MemFileByID.CreateNew(minCapacity);
			if (memFile != null)
			{
				lock (this)
				{
					// Dictionary.Add throws if an entry with this ID is already present.
					myByID.Add(memFile.ID, memFile);
				}
			}
			return memFile;
        }

		public MemFileByID Open(ushort fileID)
        {
			lock (this)
			{
				if (myByID.TryGetValue(fileID, out MemFileByID rec))
				{
					// A file the process already knows gets another reference, which a later Close
					// gives back.
					rec.AddRef();
					return rec;
				}

				// A file that is not tracked yet is opened here; null means OpenExisting could not
				// open that ID.
				rec = MemFileByID.OpenExisting(fileID);
				if (rec == null)
					return null;

				myByID.Add(fileID, rec);
				return rec;
			}
        }

		public bool Close(ushort fileID)
        {
			lock (this)
			{
				if (!myByID.TryGetValue(fileID, out MemFileByID file))
					return false;

				// Each Close drops one reference, and the entry leaves the map only once the file
				// reports that it is released.
				file.Release();
				if (file.IsReleased)
					myByID.Remove(fileID);
				return true;
			}
        }

		public MemFileByID Find(ushort fileID)
		{
			lock (this)
			{
				if (!myByID.TryGetValue(fileID, out MemFileByID f))
					return null;
				return f;
			}
		}
	}

	internal class MemFileThreadRecord
	{
        public MemFileByID File;

        /// <summary>
        /// Touch restarts the countdown; once it expires, an unlocked record counts as unused.
        /// </summary>
        private TCountdown myCountdown;

		private int myLockCount;

		private const int CountdownPeriodMS = 30000;

		public MemFileThreadRecord(MemFileByID file)
        {
            File = file;
			myCountdown = new TCountdown(CountdownPeriodMS);
			myLockCount = 0;
        }

		public void Lock()
		{
			myLockCount++;
		}

		public void Unlock()
		{
			myLockCount--;
		}

		public bool IsLocked => myLockCount > 0;

		public void Touch() => myCountdown.Restart();

		public bool InUse => IsLocked || !myCountdown.IsExpired;
	}

	internal class MemFileThreadManager
	{
		/// <summary>
		/// Remembers the file this thread resolved last. ID 0 marks it as empty, so resolving ID 0
		/// against an empty cache gives null and falls through to the dictionary.
		/// </summary>
		class TLruResolver
        {
			private ushort myFileID;
			private MemFileThreadRecord myRecord;

			public void Set(ushort fileID, MemFileThreadRecord record)
            {
				myFileID = fileID;
				myRecord = record;
            }

			public void Clear(ushort fileID)
            {
				if (fileID == myFileID)
				{
					myFileID = 0;
					myRecord = null;
				}
            }

			public bool IsLRU(ushort fileID)
            {
				return fileID == myFileID;
            }

			public MemFileThreadRecord ResolveRecord(ushort fileID)
            {
				return myFileID != fileID ? null : myRecord;
            }
        }
        /// <summary>
        /// ThreadStatic gives each thread its own lazily created manager, so the dictionaries below
        /// are used without a lock.
        /// </summary>
        [ThreadStatic] private static MemFileThreadManager ourInstance;

		public static MemFileThreadManager Instance
        {
			get
			{
				if (ourInstance == null)
				{
					ourInstance = new MemFileThreadManager();
				}

				return ourInstance;
			}
        }

		private readonly Dictionary<ushort, MemFileThreadRecord> myByID = new Dictionary<ushort, MemFileThreadRecord>();
        private readonly TLruResolver myLruResolver = new TLruResolver();

		public MemFileByID Create(uint minCapacity)
        {
            MemFileByID file = MemFileProcManager.Instance.Create(minCapacity);
			if (file != null)
			{
                MemFileThreadRecord rec = new MemFileThreadRecord(file);
                // A created file starts with one lock for this thread and stays until a matching
                // Unlock.
                rec.Lock();
                myByID.Add(file.ID, rec);
			}
			return file;
        }

		public MemFileByID Lock(ushort fileID)
		{
            if (myByID.TryGetValue(fileID, out MemFileThreadRecord rec))
            {
                rec.Lock();
                return rec.File;
            }


            MemFileByID file = MemFileProcManager.Instance.Open(fileID);
			if (file != null)
			{
                rec = new MemFileThreadRecord(file);
                rec.Lock();
                myByID.Add(file.ID, rec);
			}
			return file;
		}

		public bool Unlock(ushort fileID)
        {
            if (!myByID.TryGetValue(fileID, out MemFileThreadRecord rec))
                return false;

            rec.Unlock();

			if (rec.IsLocked)
				return true;

            // The LRU cache is cleared too, so ResolveRecord cannot return this record
            // after it has left the dictionary.
            myLruResolver.Clear(fileID);
            myByID.Remove(fileID);
            // Each thread record makes one process Close, matching the one Open or Create that
            // made it.
            MemFileProcManager.Instance.Close(fileID);

			return true;
        }

        private MemFileThreadRecord ResolveRecord(ushort fileID)
        {
			// Optimization: most common case is the prior file is being resolved again

            var rec = myLruResolver.ResolveRecord(fileID);
			if (rec != null)
            {
				rec.Touch();
				return rec;
            }

			// Frequent case: MemFileThreadRecord is locked on prior call
			// Less common case: thread-cached MemFileByID accessed after release; must be re-established

            if (myByID.TryGetValue(fileID, out rec))
            {
                myLruResolver.Set(fileID, rec);
                rec.Touch();
                return rec;
            }

            /*
             * Infrequent case: MemFileThreadRecord not locked
             * 
             * The process-shared MemFileProcManager locks and retrieves a managed MemFile object for the resolved file-index fileID
             * If not managed, open and track the file for sharing
             * 
             */

            MemFileByID memFile = MemFileProcManager.Instance.Open(fileID);
            if (memFile == null)
                return null;

			// Records made here are not locked; they depend on the countdown and are closed by
			// CloseUnused once it expires.
			rec = new MemFileThreadRecord(memFile);
            myByID.Add(memFile.ID, rec);
            myLruResolver.Set(fileID, rec);
            return rec;
        }

        public MemFileByID ResolveFile(ushort fileID)
        {
	        return ResolveRecord(fileID)?.File;
        }

        public unsafe void* ResolvePtr(ushort fileID, uint offset)
        {
            MemFileByID file = ResolveFile(fileID);
            if (file == null)
                return null;

	        return file.SafePtrAt(offset);
        }

        public unsafe uint OffsetOf(ushort fileID, void* ptr)
        {
            MemFileByID file = ResolveFile(fileID);
            if (file == null)
                return 0;

	        // Returns 0 when the file cannot be resolved.
	        return file.OffsetOf(ptr);
        }


          

        public unsafe uint SafeOffsetOf(ushort fileID, void* ptr)
        {
            MemFileByID file = ResolveFile(fileID);
            if (file == null)
            {
                DebugUtil.Failed($"File {fileID} not resolved");
                return 0;
            }

	        return file.SafeOffsetOf(ptr);
        }

        public void CloseUnused()
        {
            // The IDs are collected first because a Dictionary cannot be changed while it is being
            // enumerated.
            var ids = new List<ushort>();
            foreach (var kv in myByID)
            {
                if (kv.Value.InUse)
                    continue;
                ids.Add(kv.Key);
            }
            foreach (var fileID in ids)
            {
                myLruResolver.Clear(fileID);
                myByID.Remove(fileID);
                MemFileProcManager.Instance.Close(fileID);
            }

        }


    }

}
