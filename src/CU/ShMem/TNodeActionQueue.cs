/*
 * Holds a FIFO of callbacks; ExecuteOne runs them in order until one returns true. Callbacks that
 * return false are dropped. One that throws has already been dequeued, is logged, and ends the
 * call with false.
 */
using System;
using System.Collections.Generic;
using CU.Logger;

namespace CU.ShMem {

internal class TNodeActionQueue {
    public void Add(ICallback cb) { myQueue.Enqueue(cb); }
    public bool IsEmpty { get { return myQueue.Count == 0; } }
    public bool ExecuteOne() {
        for (; ; ) {
            if (IsEmpty) { return false; }
            var cb = myQueue.Peek(); myQueue.Dequeue();
            try { if (cb.Execute()) { return true; } }
            catch (Exception ex) { ((NamedLogger)DefaultLogger.Instance).LogException(ex); return false; }
        }
    }

    private Queue<ICallback> myQueue = new Queue<ICallback>();
}

} // namespace
