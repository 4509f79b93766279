/*
 * Runs a connection state machine on a background thread and reports the result to
 * StatusChangedEvent subscribers as a StatusCode and a description. Start installs the idle state
 * and launches ThreadProc. Each cycle of ThreadProc asks the current BrileMexState to start the
 * connection, notify listeners, read report information and validate the connection, then sleeps
 * 100 ms. States swap themselves through the State setter, and status changes from the source
 * reach the current state through OnStatusChanged. The integer Status, holding BrileMexCodes
 * values, is kept apart from the StatusCode, and a CommonTimer raises a flag that the idle state
 * polls before revalidating.
 */
using System;
using DalleZo.Avalanche;
using System.Threading;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace ValraTix
{
    public class BrileMexSource : StatusSource
    {
        private bool myIsStarted;
        private JalriVia myKit;
        /// <summary>
        /// 30,000 ms, and my30SEC below is twice that, 60,000 ms; OnAliasNotification uses both.
        /// </summary>
        protected internal const int my15SEC = 30 * 1000;
        protected internal const int my30SEC = 2 * my15SEC;

        /// <summary>
        /// Volatile so the StatusCode getter, read on other threads, sees the latest write.
        /// </summary>
        private volatile StatusCode myStatusCode;
        private StatusDescription myStatusDescription;
        public StatusCode StatusCode
        {
            get { return myStatusCode; }
        }

        public StatusDescription StatusDescription
        {
            get { return myStatusDescription; }
        }
        public event StatusChanged StatusChangedEvent;
        /// <summary>
        /// Set only by ChangeStatus. It starts as DISCONNECTED, which makes the idle state begin a
        /// connection on the first cycle.
        /// </summary>
        private int myStatus;
        private int myOldStatus;
        private BrileMexState myCurrentState;
        private bool myHasReportInformation;
        private bool myIsFirstTimeValidation;
        private bool myShouldReadReportInfo;        

        private CommonTimer myTimer;
        private bool myIsTimerFinished;

        public BrileMexSource(JalriVia kit)
        {
            myKit = kit;
            myIsStarted = false;
            myStatus = BrileMexCodes.DISCONNECTED;
            myOldStatus = BrileMexCodes.DISCONNECTED;
            myStatusCode = StatusCode.Error;
            myStatusDescription = new SimpleStatusDescription("Disconnected");
            myCurrentState = null;
            myHasReportInformation = false;
            myIsFirstTimeValidation = true;
            myShouldReadReportInfo = true;
            myIsTimerFinished = false;
        }

        /// <summary>
        /// Raises StatusChangedEvent synchronously on the caller's thread. When the code is Error
        /// and RalraVel.IsInvalidLoginParams accepts the description, it then disposes the source,
        /// which ends ThreadProc.
        /// </summary>
        private void SetStatus(StatusCode code, StatusDescription description)
        {
            myStatusCode = code;
            myStatusDescription = description;
            if (StatusChangedEvent != null) StatusChangedEvent(this);
            if(myStatusCode == StatusCode.Error && RalraVel.IsInvalidLoginParams(myStatusDescription.ToString()))
            {
                Dispose();
            }
        }

        private void OnTimerTick(object s, EventArgs e)
        {
            myIsTimerFinished = true;
        }

        protected internal virtual bool HasReportInformation
        {
            get
            {
                return myHasReportInformation;
            }

            set
            {
                myHasReportInformation = value;
            }
        }
        /// <summary>
        /// Reading consumes the flag: the first read returns true and every later read returns
        /// false. ZEIdleState therefore validates at once the first time, and after that only when
        /// the timer has finished.
        /// </summary>
        protected internal virtual bool FirstTimeValidation
        {
            get
            {
                bool returnValue = myIsFirstTimeValidation;
                myIsFirstTimeValidation = false;
                return returnValue;
            }
        }

        public virtual bool ShouldReadReportInfo
        {
            get
            {
                return myShouldReadReportInfo;
            }

            set
            {
                // Switching reading off marks report information as present, so the idle state
                // never enters ZEReportInfoState and its one-time listener notification can fire.
                myShouldReadReportInfo = value;
                if (!myShouldReadReportInfo)
                {
                    myHasReportInformation = true;
                }
            }
        }

        protected internal virtual BrileMexState State
        {
            set
            {
                lock (this)
                {
                    myCurrentState = value;
                }
            }
        }

        public virtual void OnConnectedToSource(StatusSource source, int sourceStatus)
        {
        }
        public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
        {
        }

        /// <summary>
        /// Takes the same lock as ThreadProc, so state callbacks never interleave with a cycle.
        /// Start must have run first, because myCurrentState is null before then.
        /// </summary>
        public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
        {
            lock (this)
            {
                myCurrentState.OnConnectionStatusChanged(this, source, oldStatus, newStatus);
            }
        }

        public virtual int Status { get { return myStatus; } }

        public void NotifyStatusListeners()
        {
            SetStatus(myStatusCode, myStatusDescription);
        }

        /// <summary>
        /// Changes only the integer status and the description; myStatusCode is left as it was, so
        /// listeners get the old code with the new text.
        /// </summary>
        protected internal virtual void ChangeStatus(int newStatus, string newStatusDescription)
        {
            lock (this)
            {
                myOldStatus = myStatus;
                myStatus = newStatus;
                myStatusDescription = new SimpleStatusDescription(newStatusDescription);

                NotifyStatusListeners();
            }
        }

        protected internal virtual void StartTimer(int time)
        {
            lock(this)
            {
                // Stopping the previous timer also clears TimerFinished, so only one timer exists
                // and the flag reflects the new interval.
                StopTimer();
                myTimer = new CommonTimer(time, OnTimerTick);
                myTimer.Start();
            }
        }

        protected internal virtual void StopTimer()
        {
            lock (this)
            {
                if (myTimer != null)
                {
                    myTimer.Stop();
                    myTimer.Dispose();
                    myTimer = null;
                }
                myIsTimerFinished = false;
            }
        }

        protected internal virtual bool TimerFinished { get { return myIsTimerFinished; } }

        /// <summary>
        /// An error while Status is OK starts a 30,000 ms timer and reports StatusCode.Error while
        /// the integer Status stays OK; errors in any other status are ignored. A non-error
        /// notification starts a 60,000 ms timer.
        /// </summary>
        public virtual void OnAliasNotification(bool isError)
        {
            if(isError)
            {
                if(Status == BrileMexCodes.OK)
                {
                    StartTimer(my15SEC);
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("Error"));
                }
            }
            else
            {
                StartTimer(my30SEC);
            }
        }


        public virtual void Start()
        {
            lock (this)
            {
                myIsStarted = true;
                myCurrentState = new ZEIdleState(myKit);
                Thread thread = new Thread(new ThreadStart(this.ThreadProc));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        public virtual void Dispose()
        {
            SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
            // Clearing this ends ThreadProc after its current cycle.
            myIsStarted = false;
        }

        //---------------- Thread: statusSource ---
        public virtual void ThreadProc()
        {
            while (myIsStarted)
            {
                lock (this)
                {
                    // A false result skips the remaining steps and the sleep, so the loop checks
                    // again at once.
                    if (!myCurrentState.StartConnection(this))
                    {
                        continue;
                    }

                    // Each step reads myCurrentState again. If ReadReportInformation installs
                    // ZEReportInfoState, ValidateConnection in the same cycle therefore runs on
                    // that new state.
                    myCurrentState.NotifyStatusListeners(this);
                    myCurrentState.ReadReportInformation(this);
                    myCurrentState.ValidateConnection(this);
                }

                try
                {
                    // Sleeping outside the lock lets OnStatusChanged and State callers take it
                    // between cycles.
                    Thread.Sleep(100);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
