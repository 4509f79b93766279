using System;
using System.Collections.Generic;
using System.Threading;

namespace CU.ShMem
{
    /// <summary>A service that can handle asynchronous waiting</summary>
    public class TWaitableCallback : ICallback
    {
        ICallback myInner;
        ManualResetEvent myWaitHandle = new ManualResetEvent(false);

        public TWaitableCallback(ICallback innerCallback)
        {
            myInner = innerCallback;
        }


        #region The waiting logic

        [ThreadStatic] static ManualResetEvent thrDefaultWaitHandle;

        public static bool Reset()
        {
            return getWaitHandle().Reset();
        }

        public static bool Set()
        {
            return getWaitHandle().Set();
        }

        public bool Wait(int toutMs)
        {
            return myWaitHandle.WaitOne(toutMs);
        }
        #endregion

        #region ICallback implementation
        public bool Execute()
        {
            lock (this)
            {
                if (myInner.Execute())
                    myWaitHandle.Set();
                else
                    return false;
            }

            return true;
        }
        public bool Cancel()
        {
            lock (this)
            {
                return myInner.Cancel();
            }
        }
        #endregion
        #region thread static helper methods
        private static ManualResetEvent getWaitHandle()
        {
            if (thrDefaultWaitHandle == null)
                thrDefaultWaitHandle = new ManualResetEvent(false);
            return thrDefaultWaitHandle;
        }
        #endregion

    }

    /// <summary>An encapsulation of a callback function (with max 0 arguments)</summary>
    public class TCallback0 : ICallback
    {
        public delegate void DCallback();

        DCallback myCallback;

        public TCallback0(DCallback cb)
        {
            myCallback = cb;
        }

        #region ICallback implementation
        public bool Execute()
        {
            if (myCallback == null)
                return false;
            myCallback();
            return true;
        }

        public bool Cancel()
        {
            if (myCallback == null)
                return false;

            myCallback = null;
            return true;

        }
        #endregion
    }


    /// <summary>An encapsulation of a callback function (with max 1 argument)</summary>
    public class TCallback1<T> : ICallback
    {
        public delegate void DCallback(T arg);

        DCallback myCallback;
        T myArg;

        public TCallback1(DCallback cb, T arg)
        {
            myCallback = cb;
            myArg = arg;
        }

        public TCallback1(Action<T> a, T arg)
        {
            myCallback = a.Invoke;
            myArg = arg;
        }

        #region ICallback implementation
        public bool Execute()
        {
            if (myCallback == null)
                return false;
            myCallback(myArg);
            return true;
        }

        public bool Cancel()
        {
            if (myCallback == null)
                return false;

            myCallback = null;
            return true;

        }
        #endregion
    }


    /// <summary>An encapsulation of a callback function (with max 2 arguments)</summary>
    public class TCallback2<T1,T2> : ICallback
    {
        public delegate void DCallback(T1 arg1, T2 arg2);

        DCallback myCallback;
        T1 myArg1;
        T2 myArg2;


        public TCallback2(DCallback cb, T1 arg1, T2 arg2)
        {
            myCallback = cb;
            myArg1 = arg1;
            myArg2 = arg2;
        }

        public TCallback2(Action<T1,T2> a, T1 arg1, T2 arg2)
        {
            myCallback = a.Invoke;
            myArg1 = arg1;
            myArg2 = arg2;
        }

        #region ICallback implementation
        public bool Execute()
        {
            if (myCallback == null)
                return false;
            myCallback(myArg1,myArg2);
            return true;
        }

        public bool Cancel()
        {
            if (myCallback == null)
                return false;

            myCallback = null;
            return true;

        }
        #endregion
    }

    public class TCallback3<T1, T2, T3> : ICallback
    {
        public delegate void DCallback(T1 arg1, T2 arg2, T3 arg3);

        DCallback myCallback;
        T1 myArg1;
        T2 myArg2;
        T3 myArg3;


        public TCallback3(DCallback cb, T1 arg1, T2 arg2, T3 arg3)
        {
            myCallback = cb;
            myArg1 = arg1;
            myArg2 = arg2;
            myArg3 = arg3;
        }

        public TCallback3(Action<T1, T2,T3> a, T1 arg1, T2 arg2, T3 arg3)
        {
            myCallback = a.Invoke;
            myArg1 = arg1;
            myArg2 = arg2;
            myArg3 = arg3;
        }

        #region ICallback implementation
        public bool Execute()
        {
            if (myCallback == null)
                return false;
            myCallback(myArg1, myArg2, myArg3);
            return true;
        }

        public bool Cancel()
        {
            if (myCallback == null)
                return false;

            myCallback = null;
            return true;

        }
        #endregion
    }

    /// <summary>An encapsulation of a callback function (with arbitrarily many object arguments)</summary>
    public class TDynamicCallback : ICallback
    {

        Delegate myCallback;
        object[] myArgs;

        public TDynamicCallback(Delegate cb, object[] args)
        {
            myCallback = cb;
            myArgs = args;
        }

        #region ICallback implementation
        public bool Execute()
        {
            if (myCallback == null)
                return false;
            myCallback.DynamicInvoke(myArgs);
            return true;
        }



        public bool Cancel()
        {
            if (myCallback == null)
                return false;

            myCallback = null;
            return true;

        }
        #endregion
    }

    public class TCallbackQueue
    {
        List<ICallback> myPending = new List<ICallback>();
        List<ICallback> myInProc = new List<ICallback>();
        int myNextIndex = 0;

        int myThreadID;

        public TCallbackQueue()
        {
            myThreadID = Environment.CurrentManagedThreadId;
        }

        public TCallbackQueue(int threadID)
        {
            myThreadID = threadID;
        }

        public bool IsMyThread { get { return myThreadID == Environment.CurrentManagedThreadId; } }

        public void Append(ICallback cb)
        {
            lock (this)
                myPending.Add(cb);
        }

        public void Append(TCallback0.DCallback cb)
        {
            Append(new TCallback0(cb));
        }
        public void Append<T>(TCallback1<T>.DCallback cb, T arg)
        {
            Append(new TCallback1<T>(cb, arg));
        }

        public void Append<T1,T2>(TCallback2<T1,T2>.DCallback cb, T1 arg1, T2 arg2)
        {
            Append(new TCallback2<T1,T2>(cb, arg1, arg2));
        }

        public void Append<T1, T2, T3>(TCallback3<T1, T2, T3>.DCallback cb, T1 arg1, T2 arg2, T3 arg3)
        {
            Append(new TCallback3<T1, T2, T3>(cb, arg1, arg2, arg3));
        }

        public void Append(Delegate cb, object[] args)
        {
            Append(new TDynamicCallback(cb, args));
        }



        /// <summary>Alternative way to append a bunch of ICallback objects</summary>
        public void AppendRange(IEnumerable<ICallback> cbs)
        {
            lock (this)
            {
                foreach (var cb in cbs)
                    myPending.Add(cb);
            }
        }

        /// <summary>Alternative way to append the entire contents of another TCallbackQueue</summary>
        public void AppendRange(TCallbackQueue queue)
        {
            ICallback[] items;
            lock (queue)
                items = queue.myPending.ToArray();
            AppendRange(items);
        }

        /// <summary>Get the next pending callback, or null of there are no pending callbacks</summary>
        public ICallback GetNext()
        {
            // try to get it from what we already have in the in-proc list
            var inProcNext = getInProcNext();
            if (inProcNext != null)
                return inProcNext;

            // try to fetch more pending callback and place them in the in-proc list
            if (!copyPending())
                return null; // if there were no pending callbacks we are surely done

            // continue working with the in-proc list 
            return getInProcNext();
        }

        /// <summary>Get the list of pending callbacks and clear the pending list</summary>
        public ICallback[] GetPendingList()
        {
            lock (this)
            {
                var result = myPending.ToArray();
                myPending.Clear();
                return result;
            }
        }

        /// <summary>Execute a single pending callback immediately</summary>
        public bool ExecuteSingle()
        {
            if (!verifyIsMyThread())
                return false;
            var cb = GetNext();
            if (cb == null)
                return false;

            cb.Execute();
            return true;
        }

        /// <summary>Execute all pending callbacks immediately, possibly adding more pending list (or return now, if this is not the owner thread</summary>
        public int Execute()
        {
            if (!verifyIsMyThread())
                return 0;
            int count = 0;
            for (; ; )
            {
                ICallback cb = GetNext();
                if (cb == null)
                    break;
                cb.Execute();
                count++;
            }
            return count;
        }

        #region Internal Helper Methods


        private bool verifyIsMyThread()
        {
            if (IsMyThread)
                return true;
#if DEBUG
            // when debugging we require that Execute be called by the appropriate thread. If breach this condition, the other thread won't be able to enqueue callbacks
            throw new Exception("TCallbackContainer.Execute must be called on the right thread.");
#else
            return false;
#endif
        }

        private ICallback getInProcNext()
        {
            if (myInProc.Count == 0)
                return null;
            var result = myInProc[myNextIndex];
            if (++myNextIndex >= myInProc.Count)
            {
                myInProc.Clear();
                myNextIndex = 0;
            }
            return result;
        }
        private bool copyPending()
        {
            lock(this)
            {
                if (myPending.Count == 0)
                    return false;

                myInProc.AddRange(myPending);
                myPending.Clear();
                return true;
            }
        }
        #endregion
    }
}
