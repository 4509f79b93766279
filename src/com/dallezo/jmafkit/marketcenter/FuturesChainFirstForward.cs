/*
 * Tracks which contract the first forward of a futures chain currently resolves to and how many
 * days it has left to expiry. The constructor builds the forward symbol from the root and opens a
 * record for it with GetActiveRecordFor(..., true). Every field change on a held record runs
 * updateValues, which reads the resolved symbol and DTE from the preferred record. When DTE
 * becomes 0, a second record is opened with false, and it is dropped again when DTE moves off 0. A
 * circular six-hour timer refreshes the first record while the second is absent, and Changed is
 * raised only when the resolved symbol string differs.
 */
using System;
using com.dallezo.jmaf;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using DalleZo.Utility;

namespace com.dallezo.jmafkit.marketcenter
{
    class FuturesChainFirstForward : IDisposable, ActiveRecordListener
    {
        private McSession mySession;
        private String myRoot;
        /// <summary>
        /// Built once in the constructor, e.g. root "es-x" gives "ES 1!-X"; it is empty when the
        /// root has no bare part, and that keeps both records from opening.
        /// </summary>
        private String myForwardSN;
        private String myResolvedSN;
        /// <summary>
        /// Compared with each fresh read in updateValues to detect a DTE change; -1 means no record
        /// has reported yet.
        /// </summary>
        private int myDTE;

        private CommonTimer myTimer;

        /// <summary>
        /// Opened in the constructor and held for the object's lifetime; the timer refreshes it.
        /// </summary>
        private ActiveRecord mySnapshotRecord;
        /// <summary>
        /// Held only while the last DTE read is 0; while present, getRecord reads from it instead
        /// of the first record.
        /// </summary>
        private ActiveRecord myRealTimeRecord;

        public FuturesChainFirstForward(McSession session, String root)
        {
            mySession = session;
            myRoot = root;
            myForwardSN = FuturesChainRoot.GetForwardFor(root, 1);
            myResolvedSN = String.Empty;
            myDTE = -1; // We start with non-existing DTE

            mySnapshotRecord = null;
            myRealTimeRecord = null;

            myTimer = null;

            // Only the first record and the timer start here; the second record is opened later
            // from updateValues, after a field change.
            initAll();
        }

        public void Dispose()
        {
            deinitAll();
        }


        public String ResolvedSN
        {
            get
            {
                return myResolvedSN;
            }
        }

        public int ResolvedDTE
        {
            get
            {
                return myDTE;
            }
        }

        // To be notified on changes
        public event VoidFunction Changed;

        private void initAll()
        {
            initSnapshotRecord();
            initTimer();

        }

        private void deinitAll()
        {
            // Stopping the timer before releasing the records keeps myTimerHandler from touching a
            // record that is being released.
            deinitTimer();
            deinitRealTimeRecord();
            deinitSnapshotRecord();
        }

        private void initTimer()
        {
            // The null guard makes a repeated call harmless instead of starting a second timer.
            if (myTimer == null)
            {
                // Every 6 hours
                myTimer = new CommonTimer(6 * 3600000);
                myTimer.Circular = true;
                myTimer.Tick += myTimerHandler;
                myTimer.Start();
            }
        }

        private void deinitTimer()
        {
            if (myTimer != null)
            {
                myTimer.Stop();
                myTimer.Tick -= myTimerHandler;
                myTimer.Dispose();
                myTimer = null;
            }
        }

       // Start only if ForwardSN is set
        private void initSnapshotRecord()
        {
            // Releasing any earlier record first means a repeat call replaces the record and its
            // listener instead of leaving the old one subscribed.
            deinitSnapshotRecord();

            // No session - nothing to request
            if (mySession == null)
            {
                return;
            }

            // No forward - no reason to start
            if (String.IsNullOrEmpty(myForwardSN))
            {
                return;
            }


            mySnapshotRecord = mySession.GetActiveRecordFor(new RawSymbolName(myForwardSN), true);
            if (mySnapshotRecord != null)
            {
                mySnapshotRecord.AddActiveRecordListener(this);
            }
        }

        private void deinitSnapshotRecord()
        {
            if (mySnapshotRecord != null)
            {
                mySnapshotRecord.RemoveActiveRecordListener(this);
                mySnapshotRecord.Dispose();
                mySnapshotRecord = null;
            }
        }

        // Start only if ForwardSN is set
        private void initRealTimeRecord()
        {
            // Releasing first means a repeat call from updateValues never leaves two subscriptions
            // to the second record.
            deinitRealTimeRecord();

            // No session - nothing to request
            if (mySession == null)
            {
                return;
            }

            // No forward - no reason to start
            if (String.IsNullOrEmpty(myForwardSN))
            {
                return;
            }


            myRealTimeRecord = mySession.GetActiveRecordFor(new RawSymbolName(myForwardSN), false);
            if (myRealTimeRecord != null)
            {
                myRealTimeRecord.AddActiveRecordListener(this);
            }
        }

        private void deinitRealTimeRecord()
        {
            if (myRealTimeRecord != null)
            {
                myRealTimeRecord.RemoveActiveRecordListener(this);
                myRealTimeRecord.Dispose();
                myRealTimeRecord = null;
            }
        }


        private ActiveRecord getRecord()
        {
            // Favor the real-time
            return myRealTimeRecord != null ? myRealTimeRecord : mySnapshotRecord;
        }

        private String readResolvedSN()
        {
            ActiveRecord record = getRecord();

            // With no record open the result is empty, which equals the starting myResolvedSN, so
            // no Changed is raised.
            return record != null ?
                (String) record.ReadField(StandardActiveFields.ForwardRetSym) :
                String.Empty;
        }

        private int readDTE()
        {
            ActiveRecord record = getRecord();

            // -1 matches the constructor's starting value.
            return record != null ? (int) record.ReadField(StandardActiveFields.DTE) : -1;
        }

        private void updateValues()
        {
            bool realTimeChange;

            // Both values are read before the record set changes, so on the call that opens the
            // second record they still come from the first record.
            int iDTE = readDTE();
            String sSN = readResolvedSN();

            realTimeChange = (iDTE != myDTE);

            if (realTimeChange)
            {
                // Example: the first record reports DTE 0 while myDTE is -1, so the second record
                // opens; a later read of 3 releases it, and reads fall back to the first record.
                if (iDTE == 0)
                {
                    // We have to open real-time
                    initRealTimeRecord();

                }
                else
                {
                    // Not the expiration day - drop real-time
                    deinitRealTimeRecord();
                }
            }

            // A DTE change on its own never raises Changed; only the symbol comparison below does.
            myDTE = iDTE;

            // Now check for the simple change
            if (sSN == myResolvedSN)
            {
                return;  // nothing has changed
            }

            myResolvedSN = sSN;

            fireChanged();

        }

        private void fireChanged()
        {
            // Changed is null while no handler is attached.
            if (Changed != null)
            {
                Changed();
            }
        }

        private void myTimerHandler(object sender, EventArgs e)
        {
            // if we have a real-time record - then no re-request
            if (myRealTimeRecord != null)
            {
                return;
            }

            // We ned to request a new version of snapshot record
            if (mySnapshotRecord != null)
            {
                mySnapshotRecord.Refresh();
            }
        }

        /// <summary>
        /// Any change on either record re-reads both values, whichever fields changed.
        /// </summary>
        void ActiveRecordListener.OnFieldsChanged(ActiveRecord record, ActiveField[] changedFields)
        {
            // Oh, we could be smarter - but why bother!
            updateValues();
        }
        
    }
}
