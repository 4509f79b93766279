/*
 * Shares one background thread among many periodic listeners. Each sleep of the resolution
 * advances a virtual clock, marks the listeners that are due and posts a single callback to the
 * message queue, and that callback invokes them. The thread starts when the first listener is
 * added and stops when the last one is removed, which also resets the clock. All listener state is
 * guarded by locking myListeners. InvokeAfter builds one-shot listeners that remove themselves
 * after running.
 */
using RenviRio;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Threading;

namespace com.dallezo.util
{
    public class SynchronizedTimer
    {
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(SynchronizedTimer));

        public static readonly ThreadPriority MIN_PRIORITY = ThreadPriority.Lowest;

        public static readonly ThreadPriority MAX_PRIORITY = ThreadPriority.Highest;

        public static readonly ThreadPriority NORM_PRIORITY = ThreadPriority.Normal;

        /// <summary>
        /// Shared instance with a 50 ms resolution, used when no timer is supplied.
        /// </summary>
        public static readonly SynchronizedTimer DefaultTimer = new SynchronizedTimer(50, NORM_PRIORITY);

        private class TimerThread
        {
            private readonly SynchronizedTimer outerInstance;
            private Thread myThread;

            public TimerThread(SynchronizedTimer aOuterInstance)
            {
                outerInstance = aOuterInstance;
            }

            /// <summary>
            /// Volatile so that Run sees a false written by StopRunning on another thread.
            /// </summary>
            internal volatile bool running;

            public void Start()
            {
                // Set here, not in Run: a stop that comes before the thread runs would be overwritten and never joined.
                running = true;
                myThread = new Thread(new ThreadStart(Run));
                myThread.Priority = outerInstance.myThreadPriority;
                myThread.IsBackground = true;
                myThread.Name = "TimerThread";
                myThread.Start();
            }

            public virtual void StopRunning()
            {
                running = false;
                // The join may wait up to one resolution, because the thread only checks the flag
                // after its sleep.
                myThread.Join();
            }

            public virtual void Run()
            {
                while (running)
                {
                    try
                    {
                        Thread.Sleep(TimeSpan.FromMilliseconds(outerInstance.myResolution));
                    }
                    catch (Exception)
                    { }
                    // Checked again after the sleep, so a stop requested while sleeping produces
                    // no further tick.
                    if (running)
                        outerInstance.OnTimerTick();
                }
            }
        }
        private readonly long myResolution;
        /// <summary>
        /// Virtual clock in milliseconds. It grows by exactly myResolution per tick, not by
        /// measured elapsed time.
        /// </summary>
        private long myLastTimeTick;
        private TimerThread myTimerThread;
        private readonly ThreadPriority myThreadPriority;
        /// <summary>
        /// True while a posted callback has not yet run. This keeps at most one callback in the
        /// queue at a time.
        /// </summary>
        private bool myIsEventInQueue;
        private readonly List<ListenerNode> myListeners = new List<ListenerNode>();
        private readonly MyRunnable myRunnable;

        public SynchronizedTimer(long resolution, ThreadPriority threadPriority)
        {
            myResolution = resolution;
            myThreadPriority = threadPriority;

            myRunnable = new MyRunnable(this);
        }

        public virtual void AddListener(SynchronizedTimerListener l, long howOften)
        {
            lock (myListeners)
            {
                var newList = myListeners.Count == 0;

                // The first due time is counted from the current virtual clock. With resolution
                // 50, clock 0 and howOften 120, the listener is due at 120, so it fires on the
                // tick at clock 150 and is next due at 240.
                ListenerNode landingTarget = new ListenerNode(this, l, howOften, myLastTimeTick + howOften);
                myListeners.Add(landingTarget);

                if (newList)
                {
                    myTimerThread = new TimerThread(this);
                    myTimerThread.Start();
                }
            }
        }

        public virtual void RemoveListener(SynchronizedTimerListener l)
        {
            TimerThread tempTimerThread = null;
            lock (myListeners)
            {
                int listenersSize = myListeners.Count;
                // Only the first node whose target is the same reference is removed. A listener
                // added twice keeps its other node.
                for (int i = 0; i < listenersSize; i++)
                {
                    if (object.ReferenceEquals(myListeners[i].myTarget, l))
                    {
                        myListeners.RemoveAt(i);
                        break;
                    }
                }
                if (myListeners.Count == 0)
                {
                    tempTimerThread = myTimerThread;
                    myTimerThread = null;

                    // Resetting to 0 means the next thread counts due times from zero again.
                    myLastTimeTick = 0;
                }
            }
            // Stopped outside the lock: a tick waiting for it in OnTimerTick would never let the join return.
            tempTimerThread?.StopRunning();
        }

        private class MyRunnable : LanriLia.Runnnable.Runnable
        {
            public MyRunnable(SynchronizedTimer outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            private readonly SynchronizedTimer outerInstance;

            public virtual void Run()
            {
                outerInstance.OnInvokedLater();
            }
        }

        /// <summary>
        /// Runs on the timer thread and only marks due nodes. The listeners themselves run later,
        /// in OnInvokedLater.
        /// </summary>
        private void OnTimerTick()
        {
            lock (myListeners)
            {
                myLastTimeTick += myResolution;

                foreach (var node in myListeners)
                {
                    if (myLastTimeTick >= node.myTimeOfNextTick)
                    {
                        node.markedForUpdate = true;
                        if (!myIsEventInQueue)
                        {
                            myIsEventInQueue = true;
                            MessageQueuePoster.Post(new VoidFunction(myRunnable.Run));
                        }
                        // The due time advances by one interval per tick. A listener whose
                        // interval is shorter than the resolution is therefore due on every tick.
                        node.myTimeOfNextTick += node.myHowOften;
                    }
                }
            }
        }

        /// <summary>
        /// Runs from the posted callback and calls each marked listener while holding the lock.
        /// Monitor locks are re-entrant, so a listener may add or remove listeners from inside its
        /// callback.
        /// </summary>
        private void OnInvokedLater()
        {
            lock (myListeners)
            {
                //A fix for the ConcurrentModificationException
                var newList = new List<ListenerNode>();
                // Iterating a snapshot avoids the InvalidOperationException List throws when it is
                // modified during enumeration.
                newList.AddRange(myListeners);

                foreach (var node in newList)
                {
                    // The Contains check skips nodes that an earlier callback in this pass has
                    // removed.
                    if (node.markedForUpdate && myListeners.Contains(node))
                    {
                        node.markedForUpdate = false;
                        try
                        {
                            node.myTarget.OnTimerTick();
                        }
                        catch (Exception t)
                        {
                            // A throwing listener is logged, and the remaining listeners still
                            // run.
                            logger.error("Error while executing onTimerTick", t);
                        }
                    }
                }
                // Cleared only after the pass, so ticks that arrive during it mark nodes but post
                // nothing new.
                myIsEventInQueue = false;
            }
        }

        private class ListenerNode
        {
            private readonly SynchronizedTimer outerInstance;

            internal SynchronizedTimerListener myTarget;
            internal long myHowOften;
            internal long myTimeOfNextTick;
            internal bool markedForUpdate;

            internal ListenerNode(SynchronizedTimer outerInstance, SynchronizedTimerListener target, long howOften, long timeOfNextTick)
            {
                this.outerInstance = outerInstance;
                myTarget = target;
                myHowOften = howOften;
                myTimeOfNextTick = timeOfNextTick;
            }
        }

        /// <summary>
        /// One-shot listener: it runs whichever of runnable or action it was built with, then
        /// removes itself from the timer.
        /// </summary>
        private class InvokeAfterListener : SynchronizedTimerListener
        {
            private readonly SynchronizedTimer outerInstance;

            internal LanriLia.Runnnable.Runnable runnable;
            internal Action action;

            internal InvokeAfterListener(SynchronizedTimer outerInstance, LanriLia.Runnnable.Runnable runnable)
            {
                this.outerInstance = outerInstance;
                this.runnable = runnable;
            }
            internal InvokeAfterListener(SynchronizedTimer outerInstance, Action action)
            {
                this.outerInstance = outerInstance;
                this.action = action;
            }

            public virtual void OnTimerTick()
            {
                if(runnable != null) runnable.Run();
                if(action != null) action();
                outerInstance.RemoveListener(this);
            }
        }

        /// <summary>
        /// The delay is in milliseconds of virtual clock, and firing happens on the first tick at
        /// or after it. A 120 ms delay at 50 ms resolution fires at 150.
        /// </summary>
        public virtual void InvokeAfter(long delay, LanriLia.Runnnable.Runnable runnable)
        {
            AddListener(new InvokeAfterListener(this, runnable), delay);
        }

        public virtual void InvokeAfter(long delay, Action action)
        {
            AddListener(new InvokeAfterListener(this, action), delay);
        }

        public virtual long MyResolution
        {
            get
            {
                return myResolution;
            }
        }

        /// <summary>
        /// Matches with Equals, whereas RemoveListener matches by reference.
        /// </summary>
        public virtual bool IsAlreadyAdded(SynchronizedTimerListener listener)
        {
            lock (myListeners)
            {
                foreach (var node in myListeners)
                {
                    if (node.myTarget.Equals(listener))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The check and the removal take the lock separately.
        /// </summary>
        public virtual void RemoveListenerIfExists(SynchronizedTimerListener listener)
        {
            if (IsAlreadyAdded(listener))
            {
                RemoveListener(listener);
            }
        }

    }

}
