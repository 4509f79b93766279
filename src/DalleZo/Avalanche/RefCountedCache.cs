/*
 * Keeps reference-counted elements keyed by string and, when TwoPassRelease is set, releases them
 * in two passes once nothing but the cache holds them. Add takes an extra reference and starts a
 * BackgroundWorker loop that posts doGarbageCollector through MessageQueuePoster every
 * GarbageCollectorDelay milliseconds. Each pass first releases elements parked in unusedElements,
 * then parks active elements whose RefCount is 1. The indexer and Find move a parked element back
 * into the active set, so a lookup between passes saves it. The loop stops itself once both sets
 * are empty, and the next Add starts a new one.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using CommonUtility;
using DalleZo.Utility;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche {
    public class
        RefCountedCache<T> : Cache<T>, IDisposable where T : RefCountedStatusSource {
        private delegate void GarbageCollectDelegate();
        /// <summary>
        /// Null when no loop is running; ensureGarbageCollection creates one only then, and
        /// waitForGarbageCollectorThreadToFinish sets it back to null.
        /// </summary>
        private BackgroundWorker garbageCollectorThread;
        /// <summary>
        /// Set when a pass is posted and cleared when it ends, so the loop does not post another
        /// pass before the last one has run.
        /// </summary>
        private bool waitingForCollectionToFinish;
        private bool shutdownGarbageCollector;
        private bool garbageCollectorThreadFinished;

        /// <summary>
        /// Elements whose only reference was the cache's at the last pass; they are released on the
        /// next pass unless a lookup reintroduces them.
        /// </summary>
        private Dictionary<string, T> unusedElements = new Dictionary<string, T>();
        private object elementsLock = new object();

        protected RefCountedCache(bool twoPassRelease = false) {
            TwoPassRelease = twoPassRelease;
            // Default pause between passes, in milliseconds.
            GarbageCollectorDelay = 5000;
            shutdownGarbageCollector = false;
            garbageCollectorThreadFinished = false;
        }

        private void createGarbageCollectorThread() {
            CommonUtility.Logger.Log.Debug("Creating garbage collector thread for class " + typeof(T));
            shutdownGarbageCollector = false;
            garbageCollectorThreadFinished = false;
            garbageCollectorThread = new BackgroundWorker();
            garbageCollectorThread.DoWork += new DoWorkEventHandler(garbageCollectorThread_DoWork);
            garbageCollectorThread.RunWorkerAsync();
        }

        private void garbageCollectorThread_DoWork(object sender, DoWorkEventArgs e) {
            // Starting from now means the first pass is posted one full delay after the loop
            // starts, e.g. about 5 s with the default, checked every 100 ms.
            DateTime nextTime = DateTime.Now;
            while (!shutdownGarbageCollector) {
                if (!waitingForCollectionToFinish) {
                    if ((DateTime.Now - nextTime).TotalMilliseconds >= GarbageCollectorDelay) {
                        waitingForCollectionToFinish = true;
                        // The pass runs wherever MessageQueuePoster dispatches it, not on this
                        // worker.
                        MessageQueuePoster.Post(new GarbageCollectDelegate(doGarbageCollector));
                        nextTime = DateTime.Now;
                    }
                }

                Thread.Sleep(100);
            }
            CommonUtility.Logger.Log.Debug("Exiting garbage collector thread for class " + typeof(T));
            // Lets waitForGarbageCollectorThreadToFinish see that the loop has exited.
            garbageCollectorThreadFinished = true;
        }

        private void doGarbageCollector() {
            lock (elementsLock) {
                try {
                    // We go through twice.  The first time we only delete things
                    // on the Unused list.  The second time we add new items
                    // to be deleted on the next pass.
                    foreach (string key in unusedElements.Keys) {
                        T element = unusedElements[key];
                        CommonUtility.Logger.Log.Debug("Deleting element for key " + key);
                        // This drops the reference taken in Add. Example with delay 5000: an
                        // element whose outside holders let go before the pass at 5 s has RefCount
                        // 1 and is parked then; the pass near 10 s decrements and drops it.
                        element.DecrementRefCount();
                    }
                    unusedElements.Clear();
                    foreach (string key in elements.Keys) {
                        T element = elements[key];
                        if (element.RefCount == 1) {
                            // We have a key that's only holding a reference to it,
                            // lets remove it now.
                            CommonUtility.Logger.Log.Debug("Moving to unused for key " + key);
                            unusedElements.Add(key, element);
                        }
                    }
                    // Removal runs in its own loop because a dictionary cannot be changed while
                    // its Keys are being enumerated.
                    foreach (string key in unusedElements.Keys) {
                        CommonUtility.Logger.Log.Debug("Removing from active elements for key " + key);
                        elements.Remove(key);
                    }
                } finally {
                    // Cleared in finally so a throwing pass does not stop the loop from posting
                    // again.
                    waitingForCollectionToFinish = false;
                }
                if (elements.Count == 0 && unusedElements.Count == 0) {
                    // We've got nothing left in the cache, shutdown the garbage
                    // collector for now.
                    shutdownGarbageCollector = true;
                }
            }
        }

        public bool TwoPassRelease {
            get; private set;
        }

        public int GarbageCollectorDelay {
            get; set;
        }

        /// <summary>
        /// Without TwoPassRelease no reference is taken and no loop is started, so elements stay
        /// until Clear.
        /// </summary>
        public override void Add(string key, T element) {
            base.Add(key, element);
            if (TwoPassRelease) {
                element.IncrementRefCount();
                ensureGarbageCollection();
            }
        }

        /// <summary>
        /// Keeps to one loop: a loop that is shutting down is awaited, and a new one starts only
        /// when the field is null.
        /// </summary>
        private void ensureGarbageCollection() {
            if (shutdownGarbageCollector) {
                // Wait for the previous garbage collector to finish if necessary.
                waitForGarbageCollectorThreadToFinish();
            }
            if (garbageCollectorThread == null) {
                shutdownGarbageCollector = false;
                garbageCollectorThreadFinished = false;
                createGarbageCollectorThread();
            }
        }

        public override bool ContainsKey(string key) {
            // Parked elements still count as present; unlike the indexer and Find, these checks do
            // not reintroduce them.
            return base.ContainsKey(key) || unusedElements.ContainsKey(key);
        }

        public override bool ContainsValue(T value) {
            return base.ContainsValue(value) || unusedElements.ContainsValue(value);
        }

        public override T Find(EvaluateCacheItem evaluateFunc) {
            lock (elementsLock) {
                T element = base.Find(evaluateFunc);
                if (element != null) {
                    return element;
                }
                KeyValuePair<string, T> unusedKVP = (from item in unusedElements where evaluateFunc(item.Value) == true select item).FirstOrDefault();
                // FirstOrDefault yields a pair with a null key when nothing matches, so a null or
                // empty key is taken as no match.
                if (!string.IsNullOrEmpty(unusedKVP.Key)) {
                    // We found a matching unused element.  Reintroduce it
                    // to the behind-the-scenes cache.
                    element = reintroduceElement(unusedKVP.Key);
                }
                return element;
            }
        }

        /// <summary>
        /// Moves the element back without changing its ref count, so the reference taken in Add
        /// carries over.
        /// </summary>
        private T reintroduceElement(string key) {
            CommonUtility.Logger.Log.Debug("Reintroducing element for key " + key);
            T element = unusedElements[key];
            unusedElements.Remove(key);
            elements.Add(key, element);
            return element;
        }

        // little override to look up regardless if ItemSnapshot object is alive or not.
        // allows us to free up memory (if and when) when cache objects don't look for ItemSnapShot anymore.
        // but preserves quick lookup
        public override T this[string index] {
            get {
                lock (elementsLock) {
                    if (base.ContainsKey(index)) {
                        return base[index];
                    } else {
                        // Returned as null when the key is in neither set.
                        T element = default(T);
                        if (unusedElements.ContainsKey(index)) {
                            // reintroduce element in cache
                            element = reintroduceElement(index);
                        }
                        return element;
                    }
                }
            }
        }

        /// <summary>
        /// Stops the loop and waits for it first so no pass runs during the clear; with
        /// TwoPassRelease it then returns the reference Add took from every active and parked
        /// element.
        /// </summary>
        public override void Clear() {
            lock (elementsLock) {
                shutdownGarbageCollector = true;
                waitForGarbageCollectorThreadToFinish();
                if (TwoPassRelease) {
                    foreach (KeyValuePair<string, T> kvp in elements) {
                        kvp.Value.DecrementRefCount();
                    }
                    foreach (KeyValuePair<string, T> kvp in unusedElements) {
                        kvp.Value.DecrementRefCount();
                    }
                }
                base.Clear();
                unusedElements.Clear();
            }
        }

        /// <summary>
        /// Stops the loop and waits for it but leaves the elements in place.
        /// </summary>
        public void Dispose() {
            shutdownGarbageCollector = true;
            waitForGarbageCollectorThreadToFinish();
        }

        private void waitForGarbageCollectorThreadToFinish() {
            // Sleeps in 1 ms steps until the loop reports it has exited, returning at once when no
            // loop exists; clearing the field afterwards lets the next Add start a fresh loop.
            while (!garbageCollectorThreadFinished && garbageCollectorThread != null) {
                Thread.Sleep(1);
            }
            garbageCollectorThread = null;
        }
    }
}
