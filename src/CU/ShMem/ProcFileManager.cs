/*
 * Keeps one FileByID per ID for the whole process, guarded by a lock on the instance, with
 * RefCount counting how many openers share it. Open reuses a mapped file or maps a new one. Close
 * lowers the count and disposes at 0, outside the lock but only after removal, so no other caller
 * can find the file while it is being disposed.
 */
using System.Collections.Generic;

namespace CU.ShMem
{
    internal class ProcFileManager
    {
        #region Singleton
        public static ProcFileManager Instance = new ProcFileManager();
        #endregion

        /// <summary>
        /// The file is created outside the lock, and only the table insert is guarded.
        /// </summary>
        public FileByID Create(uint fileSize)
        {
            var f = FileByID.CreateNew(fileSize);
            if (f != null)
            {
                lock (this)
                {
                    myByID.Add(f.ID, f);
                }
            }
            return f;
        }

        public FileByID Open(uint fileID)
        {
            lock (this)
            {
                FileByID f;
                if (myByID.TryGetValue(fileID, out f))
                {
                    f.RefCount += 1;
                    return f;
                }
                f = FileByID.OpenExisting(fileID);
                if (f == null)
                    return null;

                myByID.Add(fileID, f);
                return f;
            }
        }

        public bool Close(uint fileID)
        {
            FileByID f;
            lock (this)
            {
                if (!myByID.TryGetValue(fileID, out f))
                    return false;

                if ((--f.RefCount) > 0)
                    return true;

                myByID.Remove(fileID);
            }
            f.Dispose();
            return true;
        }

        private Dictionary<uint, FileByID> myByID = new Dictionary<uint, FileByID>();
    }
}
