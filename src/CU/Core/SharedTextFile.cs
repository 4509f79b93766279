/*
 * Keeps a text value shared through a named MemFile and mirrored to a disk file through DataFile,
 * and caches the last text and change count it read. When the memory block is first created, its
 * text comes from the disk file, or from the default-text callback if the read returns null.
 * Readers compare their cached count with the block's counter and take the mutex to reread only
 * when the two differ. SetText writes memory and disk under the mutex and refreshes the cache.
 */
using System;

namespace CU.Core {
    // text file; readable between processes and persists a process restart
    public class SharedTextFile : IDisposable {
        public SharedTextFile(string name, int capacity, Func<string> cbDefaultText, bool createOnDiskIfMissing) {
            Init(name, capacity, cbDefaultText, createOnDiskIfMissing);
        }

        public virtual void Dispose() {
            Deinit();
        }

        public bool Init(string name, int capacity, Func<string> cbDefaultText, bool createOnDiskIfMissing) {
            myFileName = name;
            myMemFileName = name + ".SM";
            myMutexName = name + ".MT";
            myCBDefaultText = cbDefaultText;

            using(var locker = getLocker()) {
                if(!locker.IsLocked) {
                    return false;
                }

                deinitMemFile();
                initMemFile(capacity);

                // Loads the cache right after opening so later IsChanged checks have a baseline
                // count.
                if(!readText()) {
                    return false;
                }

                // Only when no file exists yet is the current text written out, whether it came
                // from disk or from the callback, and that write's result becomes Init's result.
                if(createOnDiskIfMissing) {
                    if(!DataFile.FileExists(myFileName)) {
                        return DataFile.Write(myFileName, myLastText);
                    }
                }
            }

            return true;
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

        public bool IsChanged {
            get {
                // The counter is read without taking the mutex, as a cheap check before the locked
                // reread.
                return IsInitialized ? (myLastTextChangeCount != myMemFile.GetChangeCount()) : false;
            }
        }

        public int GetChangeCount() {
            // When the cached count already matches, it is returned with no locking; a failed lock
            // or reread returns 0.
            if(!IsChanged) {
                return myLastTextChangeCount;
            }
            
            using(var locker = getLocker()) {
                if(!locker.IsLocked) {
                    return 0;
                }

                if(!readText()) {
                    return 0;
                }
            }

            return myLastTextChangeCount;
        }

        public string GetText() {
            // Same shortcut as GetChangeCount; null signals that the lock or the reread failed.
            if(!IsChanged) {
                return myLastText;
            }
            
            using(var locker = getLocker()) {
                if(!locker.IsLocked) {
                    return null;
                }

                if(!readText()) {
                    return null;
                }
            }

            return myLastText;
        }

        public bool SetText(string text) {
            if(!IsInitialized) {
                return false;
            }

            using(var locker = getLocker()) {
                if(!locker.IsLocked) {
                    return false;
                }

                // Memory is updated before disk. If the disk write then fails, false is returned
                // and the cache keeps the old text, so the changed counter makes the next GetText
                // reread the new text from memory.
                if(!myMemFile.SetText(text)) {
                    return false;
                }

                if(!DataFile.Write(myFileName, text)) {
                    return false;
                }

                myLastText = text;
                myLastTextChangeCount = myMemFile.GetChangeCount();
            }

            return true;
        }

        public bool ExistsOnDisk() {
            return DataFile.FileExists(myFileName);
        }

        string getInitialText() {
            // Called only when MemFile creates the block; a null read from disk falls back to the
            // callback.
            var initText = DataFile.Read(myFileName);
            if(initText == null) {
                initText = myCBDefaultText();
            }

            return initText;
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

        bool readText() {
            if(IsInitialized) {
                myLastText = myMemFile.GetText();
                myLastTextChangeCount = myMemFile.GetChangeCount();
                return true;
            }

            // When uninitialised, the cache is cleared and the count set to -1, below the block
            // counter's starting value of 0.
            myLastText = null;
            myLastTextChangeCount = -1;
            return false;
        }

        string myFileName;
        string myMemFileName;
        string myMutexName;
        MemFile myMemFile;
        Func<string> myCBDefaultText;
        string myLastText;
        int myLastTextChangeCount;
    }
}
