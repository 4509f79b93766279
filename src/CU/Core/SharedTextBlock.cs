/*
 * Shares one text value through a named MemFile and guards every read and write with a
 * NamedMutexLocker taken on a companion name. With inProc the names carry the current process ID,
 * otherwise a Global prefix. For a name "log" in process 1234 that gives "1234.log.SM" for the
 * memory block and "1234.log.MT" for the mutex. A newly created block starts with empty text.
 */
using System;
using System.Diagnostics;

namespace CU.Core {
    // string is readable only between processes, process restart wipes it out
    public class SharedTextBlock : IDisposable {
        public SharedTextBlock(string name, int capacity, bool inProc) {
            Init(name, capacity, inProc);
        }

        public virtual void Dispose() {
            Deinit();
        }

        public bool Init(string name, int capacity, bool inProc) {
            string postfix = (inProc) ? (CurrentProcessID.ToString() + "." + name) : "Global." + name;
            myMemFileName = postfix + ".SM";
            myMutexName = postfix + ".MT";

            // The mutex is held while the old block is closed and the new one opened, so no other
            // holder of the same name sees a half-initialised block; Init returns false only when
            // the lock cannot be taken.
            using(var locker = getLocker()) {
                if(!locker.IsLocked) {
                    return false;
                }
                deinitMemFile();
                initMemFile(capacity);
                return true;
            }
        }

        public void Deinit() {
            using(var locker = getLocker()) {
                deinitMemFile();
            }
        }

        public bool IsInitialized {
            get {
                return myMemFile != null && myMemFile.IsValid;
            }
        }

        public string GetText(bool clearText) {
            using(var locker = getLocker()) {
                if(!locker.IsLocked) {
                    return null;
                }

                var text = readText();
                // Reading and clearing happen under the same lock, so text appended by others
                // cannot slip in between the two steps and be lost; clearing through SetText also
                // bumps the change counter.
                if(clearText) {
                    myMemFile.SetText(string.Empty);
                }

                return text;
            }
        }

        public bool SetText(string text) {
            if(!IsInitialized) {
                return false;
            }

            using(var locker = getLocker()) {
                if(!locker.IsLocked) {
                    return false;
                }

                if(!myMemFile.SetText(text)) {
                    return false;
                }
            }

            return true;
        }

        public bool AppendText(string text) {
            if(!IsInitialized) {
                return false;
            }

            using(var locker = getLocker()) {
                if(!locker.IsLocked) {
                    return false;
                }

                // Reading, concatenating and writing back under one lock keeps concurrent appends
                // from overwriting each other.
                var newText = readText() + text;
                if(!myMemFile.SetText(newText)) {
                    return false;
                }
            }

            return true;
        }

        string getInitialText() {
            return string.Empty;
        }

        NamedMutexLocker getLocker() {
            return new NamedMutexLocker(myMutexName);
        }

        bool initMemFile(int capacity) {
            myMemFile = new MemFile(myMemFileName, capacity, getInitialText);
            if(!myMemFile.IsValid) {
                deinitMemFile();
                return false;
            }

            return true;
        }

        void deinitMemFile() {
            if(myMemFile != null) {
                myMemFile.Dispose();
                myMemFile = null;
            }
        }

        string readText() {
            if(IsInitialized) {
                return myMemFile.GetText();
            }

            return null;
        }

        /// <summary>
        /// Evaluated only in Init, so the names keep the ID of the process that called Init.
        /// </summary>
        static int CurrentProcessID {
            get {
                var currentProcess = Process.GetCurrentProcess();
                return currentProcess.Id;
            }
        }

        string myMemFileName;
        string myMutexName;
        MemFile myMemFile;
    }
}
