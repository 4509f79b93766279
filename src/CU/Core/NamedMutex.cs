/*
 * Wraps an operating-system named Mutex so separate processes can serialise work by agreeing on a
 * name. Opening tries an existing mutex first and creates one only if that fails, with a few
 * retries. Locking waits on the mutex once and then counts nested TryLock calls, and only the
 * Release that brings the count to zero releases the OS mutex. A mutex abandoned by its owner
 * counts as acquired. NamedMutexLocker bundles open and lock in its constructor and release in
 * Dispose, for use in using blocks.
 */
using System;
using System.Threading;

namespace CU.Core {
    public class NamedMutex : IDisposable {
        public NamedMutex(string name) {
            myName = name;
        }

        /// <summary>
        /// Releases the OS mutex once no matter how deep the nesting is, then clears the count and
        /// closes the handle.
        /// </summary>
        public void Dispose() {
            if(IsLocked) {
                safeRelease(myMutex);
                myLockedCount = 0;
            }

            if(IsInitialized) {
                myMutex.Dispose();
                myMutex = null;
            }
        }

        public bool RetryOpenOrCreate(int nRetries = 3) {
            // The loop runs nRetries + 1 times, so the default of 3 allows four attempts with no
            // pause between them.
            for(int iTry = 0; iTry <= nRetries; iTry++) {
                if(TryOpenOrCreate()) {
                    return true;
                }
                else {
                    continue;
                }
            }

            return false;
        }

        public bool TryOpenOrCreate() {
            // Opening comes first. The create path passes initiallyOwned false, so neither path
            // takes ownership; that is left to TryLock.
            return TryOpenExisting() || TryCreateNew();
        }

        public bool TryCreateNew() {
            try {
                myMutex = new Mutex(false, myName);
            }
            catch(Exception exc) {
                DebugUtil.ReportException(exc);
                // ignore
            }

            return myMutex != null;
        }

        public bool TryOpenExisting() {
            // On failure TryOpenExisting sets myMutex to null, which IsInitialized then reports.
            return Mutex.TryOpenExisting(myName, out myMutex);
        }

        public bool IsInitialized {
            get {
                return myMutex != null;
            }
        }

        public bool TryLock() {
            // The count is per instance: once this object holds the mutex, further calls return
            // true without waiting, so Release must be called as many times as TryLock succeeded.
            if(myLockedCount > 0) {
                myLockedCount++;
                return true;
            }

            if(safeTryLock(myMutex)) {
                myLockedCount++;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same nesting rule, but the first acquisition waits at most toutMS milliseconds.
        /// </summary>
        public bool TryLock(int toutMS) {
            if(myLockedCount > 0) {
                myLockedCount++;
                return true;
            }

            if(safeTryLock(myMutex, toutMS)) {
                myLockedCount++;
                return true;
            }

            return false;
        }

        public bool Release() {
            if(myLockedCount <= 0) {
                return false;
            }

            // For example, after two successful TryLock calls the first Release only lowers the
            // count to 1, and the second releases the OS mutex.
            int n = --myLockedCount;
            if(n > 0) {
                return true;
            }

            return safeRelease(myMutex);
        }

        public bool IsLocked {
            get {
                return myLockedCount > 0;
            }
        }

        public static NamedMutex OpenOrCreate(string name) {
            var locker = new NamedMutex(name);
            if(!locker.RetryOpenOrCreate()) {
                return null;
            }

            return locker;
        }

        /// <summary>
        /// Returns a locker that already holds the mutex, or null; if locking fails the opened
        /// handle is disposed first, so the caller receives nothing to clean up.
        /// </summary>
        public static NamedMutex TryLock(string name) {
            var locker = OpenOrCreate(name);
            if(locker == null) {
                return null;
            }

            if(!locker.TryLock()) {
                locker.Dispose();
                return null;
            }

            return locker;
        }

        public static NamedMutex TryLock(string name, int toutMs) {
            var locker = OpenOrCreate(name);
            if(locker == null) {
                return null;
            }

            if(!locker.TryLock(toutMs)) {
                locker.Dispose();
                return null;
            }

            return locker;
        }

        /// <summary>
        /// If the mutex was never opened, WaitOne on null throws, and the catch-all turns that into
        /// false.
        /// </summary>
        private static bool safeTryLock(Mutex mutex) {
            try {
                // try blocking forever (almost forever)
                return mutex.WaitOne();
            }
            catch(AbandonedMutexException) {
                // the owner of the mutex did not release it, but the transaction that guarded is finished so it is ok to continue
                return true;
            }
            catch { // not even trying mutex.WaitOne(0, false) because it doesn't work (WaitOne(0) != TryEnter)
                return false;
            }
        }

        private static bool safeTryLock(Mutex mutex, int toutMs) {
            try {
                return mutex.WaitOne(toutMs);
            }
            catch(AbandonedMutexException) {
                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// ReleaseMutex throws when the calling thread does not own the mutex, which is reported as
        /// false, so a lock must be released on the thread that took it.
        /// </summary>
        private static bool safeRelease(Mutex mutex) {
            try {
                mutex.ReleaseMutex();
                return true;
            }
            catch {
                return false;
            }
        }

        string myName;
        Mutex myMutex;
        int myLockedCount;
    }

    public class NamedMutexLocker : IDisposable {
        public NamedMutexLocker(string name) {
            myNamedMutex = new NamedMutex(name);
            // Opening and locking both happen here, and TryLock without a timeout waits until the
            // mutex is free; the caller learns the outcome only through IsLocked.
            myIsInitialized = myNamedMutex.RetryOpenOrCreate();
            myIsLocked = myNamedMutex.TryLock();
        }

        public void Dispose() {
            if(myNamedMutex != null) {
                myNamedMutex.Dispose();
                myNamedMutex = null;
            }

            myIsLocked = false;
        }

        /// <summary>
        /// Reads the live state from the wrapped mutex, so it turns false after Dispose.
        /// </summary>
        public bool IsLocked {
            get {
                return myNamedMutex != null && myNamedMutex.IsLocked;
            }
        }

        NamedMutex myNamedMutex;
        bool myIsInitialized;
        bool myIsLocked;
    }
}
