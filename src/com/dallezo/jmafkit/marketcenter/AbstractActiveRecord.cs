/*
 * Holds the shared state of a live record for one symbol: the symbol, a snapshot flag, a reference
 * count and a per-process id. It owns four simple sources (status, format definition, time zone
 * offset and display names). One inner listener is registered on each of these sources and passes
 * their events on to the record's own listener lists. Subclasses supply the field reads and report
 * progress through Ok, Downloading, Error and Disconnected, which post status changes through
 * MessageQueuePoster. Clone and Dispose share one counter, and teardown runs in OnDispose when the
 * last holder disposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmaf.timebeacon;
using com.dallezo.jmaf;
using DalleZo.Utility;

namespace com.dallezo.jmafkit.marketcenter
{
    public abstract class AbstractActiveRecord : ActiveRecord, IDisposable, StatusSource, LiveFormatDef, TimeZoneOffset, ErgonomicName
    {
        private readonly String mySymbol;
        private readonly Boolean myIsSnapshot;
        /// <summary>
        /// Starts at 1 for the creator. Each Clone adds one and each Dispose subtracts one, and
        /// OnDispose runs at the moment it reaches exactly zero.
        /// </summary>
        private int myRefCounter;
        /// <summary>
        /// Shared by all instances. Each constructor takes the current value as its id and then
        /// increments it, so the first record gets id 0, the next gets 1, and so on.
        /// </summary>
        private static long sCounter;
        private readonly long myId;

        /// <summary>
        /// Field-change listeners, kept free of duplicates by AddActiveRecordListener and notified
        /// through a copy of the list.
        /// </summary>
        private readonly List<ActiveRecordListener> myActiveRecordListeners;

        private readonly StatusSource myStatus;
        private readonly IList<StatusListener> myStatusListeners;

        private readonly SimpleLiveFormatDef myFormatDef;
        private readonly IList<FormatDefinitionUpdateListener> myFormatDefListeners;

        private readonly SimpleTimeZoneOffset myTimeZoneOffset;
        private readonly IList<TimeZoneOffsetListener> myTimeZoneOffsetListeners;

        private readonly SimpleErgonomicName myErgonomicName;
        private readonly IList<ErgonomicNameListener> myErgonomicNameListeners;

        /// <summary>
        /// A single object registered on all four simple sources. Status events are re-sent with
        /// the outer record as their source. The other events pass on the object that the simple
        /// source handed in.
        /// </summary>
        private class InnerListener : StatusListener, FormatDefinitionUpdateListener, TimeZoneOffsetListener, ErgonomicNameListener
        {
            private readonly AbstractActiveRecord outerInstance;

            public InnerListener(AbstractActiveRecord outerInstance)
            {
                this.outerInstance = outerInstance;
            }


            public void OnConnectedToSource(StatusSource source, int sourceStatus)
            {
                // Enumerable.Reverse buffers the list before the first callback, so the most
                // recently added listener hears first and a listener that removes itself does not
                // break the loop.
                foreach (StatusListener listener in outerInstance.myStatusListeners.Reverse())
                {
                    listener.OnConnectedToSource(outerInstance, sourceStatus);
                }
            }

            public void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
            {
                foreach (StatusListener listener in outerInstance.myStatusListeners.Reverse())
                {
                    listener.OnDisconnectedFromSource(outerInstance, sourceStatus);
                }
            }

            public void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
            {
                foreach (StatusListener listener in outerInstance.myStatusListeners.Reverse())
                {
                    listener.OnStatusChanged(outerInstance, oldStatus, newStatus);
                }
            }

            public void OnNewFormatDefinitionReceived(LiveFormatDef formatDef)
            {
                foreach (FormatDefinitionUpdateListener listener in outerInstance.myFormatDefListeners.Reverse())
                {
                    listener.OnNewFormatDefinitionReceived(formatDef);
                }
            }

            public void OnTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset)
            {
                foreach (TimeZoneOffsetListener listener in outerInstance.myTimeZoneOffsetListeners.Reverse())
                {
                    listener.OnTimeZoneOffsetChanged(timeZoneOffset);
                }
            }

            public void OnErgonomicNameChanged(ErgonomicName ergonomicName)
            {
                foreach (ErgonomicNameListener listener in outerInstance.myErgonomicNameListeners.Reverse())
                {
                    listener.OnErgonomicNameChanged(ergonomicName);
                }
            }
        };

        private readonly InnerListener myInnerListener;

        /// <summary>
        /// Each listener list is created before the inner listener is attached to its source,
        /// because the inner listener reads those lists as soon as an event arrives.
        /// </summary>
        protected internal AbstractActiveRecord(String symbol, bool isSnapshot)
        {
            mySymbol = symbol;
            myIsSnapshot = isSnapshot;
            myRefCounter = 1;
            myId = sCounter++;

            myActiveRecordListeners = new List<ActiveRecordListener>();
            myInnerListener = new InnerListener(this);

            myStatusListeners = new List<StatusListener>();
            // The initial status code 1 is the same code that Downloading posts below, so the
            // record counts as downloading from the start.
            myStatus = new SimpleStatusSource(1);
            myStatus.AddStatusListener(myInnerListener);

            myFormatDefListeners = new List<FormatDefinitionUpdateListener>();
            myFormatDef = new SimpleLiveFormatDef(new FormatDefinition(false, 2, 6, 1, 1, 0), 0);
            myFormatDef.AddFormatDefinitionUpdateListener(myInnerListener);

            myTimeZoneOffsetListeners = new List<TimeZoneOffsetListener>();
            myTimeZoneOffset = new SimpleTimeZoneOffset(0);
            myTimeZoneOffset.AddTimeZoneOffsetListener(myInnerListener);

            myErgonomicNameListeners = new List<ErgonomicNameListener>();
            // The symbol serves as both the short and the long name until a name change arrives
            // through the source.
            myErgonomicName = new SimpleErgonomicName(symbol, symbol, 0);
            myErgonomicName.AddErgonomicNameListener(myInnerListener);

            // Posts the "Downloading" description through the message queue, so listeners added
            // right after construction can still receive it.
            Downloading();
        }

        public abstract ActiveField[] Fields { get; }

        public abstract int ReadIntField(ActiveField field);

        public abstract int ReadIntField(ActiveField field, Object context);

        public abstract double ReadDoubleField(ActiveField field);

        public abstract double ReadDoubleField(ActiveField field, Object context);


        public abstract Object ReadField(ActiveField field);

        public abstract Object ReadField(ActiveField field, Object context);

        public abstract Boolean HasValue(ActiveField field);


        protected internal String Symbol
        {
            get
            {
                return mySymbol;
            }
        }


        protected internal bool IsSnapshot
        {
            get
            {
                return myIsSnapshot;
            }
        }


        protected internal long Id
        {
            get
            {
                return myId;
            }
        }


        protected internal int RefCounter
        {
            get
            {
                return myRefCounter;
            }
        }


        protected internal SimpleTimeZoneOffset TimeZoneOffset
        {
            get
            {
                return myTimeZoneOffset;
            }
        }


        /// <summary>
        /// Returns this same instance, not a copy, and only raises the reference count. Every Clone
        /// must be balanced by one Dispose, or OnDispose never runs.
        /// </summary>
        public Object Clone()
        {
            myRefCounter++;
            return this;
        }


        public Boolean AmISnapshotRecord()
        {
            return myIsSnapshot;
        }


        /// <summary>
        /// A listener that is already present is ignored, so it is notified once per change no
        /// matter how often it is added.
        /// </summary>
        public void AddActiveRecordListener(ActiveRecordListener listener)
        {
            if (!myActiveRecordListeners.Contains(listener))
            {
                myActiveRecordListeners.Add(listener);
            }
        }


        public void RemoveActiveRecordListener(ActiveRecordListener listener)
        {
            if (myActiveRecordListeners.Contains(listener))
            {
                myActiveRecordListeners.Remove(listener);
            }
        }


        /// <summary>
        /// Hands the notification to MessageQueuePoster instead of calling listeners on the
        /// caller's stack. The changedFields array is passed along as it is, so callers should not
        /// reuse it afterwards.
        /// </summary>
        protected void NotifyActiveRecordListenersDelayed(ActiveField[] changedFields)
        {
            MessageQueuePoster.Post(new Action<ActiveField[]>(NotifyActiveRecordListeners), changedFields);
        }


        protected void NotifyActiveRecordListeners(ActiveField[] changedFields)
        {
            // Listeners are called on a snapshot, so one that adds or removes listeners during
            // OnFieldsChanged does not change the List being enumerated, which would otherwise
            // throw InvalidOperationException.
            List<ActiveRecordListener> listenerCopy = new List<ActiveRecordListener>(myActiveRecordListeners);
            foreach (ActiveRecordListener listener in listenerCopy)
            {
                listener.OnFieldsChanged(this, changedFields);
            }
        }


        /// <summary>
        /// No global flags are tracked in this base. The query always answers false, and the clear
        /// and refresh methods below do nothing.
        /// </summary>
        public Boolean HasGlobalFlag(ActiveField field, ActiveFieldFlag activeFieldFlag)
        {
            return false;
        }


        public void ClearGlobalFlag(ActiveField field, ActiveFieldFlag activeFieldFlag)
        {
        }


        public void RefreshClearDownFlags(TimeBeaconProvider timeBeacon)
        {
        }


        public long DateOfFiredHighLow
        {
            get
            {
                // Fixed at -1 here; this base tracks no date.
                return -1;
            }
        }


        public void Refresh()
        {
        }


        public Boolean IsExportable(ActiveField field)
        {
            return true;
        }


        public int Status
        {
            get
            {
                return myStatus.Status;
            }
        }


        public StatusDescription StatusDescription
        {
            get
            {
                return myStatus.StatusDescription;
            }
        }


        /// <summary>
        /// A newly added listener is at once told the current status through a posted
        /// OnConnectedToSource. Status is read at posting time, and a duplicate add neither
        /// registers nor notifies again.
        /// </summary>
        public void AddStatusListener(StatusListener statusListener)
        {
            if (!myStatusListeners.Contains(statusListener))
            {
                myStatusListeners.Add(statusListener);

                // and notify the current status
                MessageQueuePoster.Post(new Action<StatusSource, int>(statusListener.OnConnectedToSource), this, Status);
            }
        }


        public void RemoveStatusListener(StatusListener statusListener)
        {
            myStatusListeners.Remove(statusListener);
            // The disconnect notice is posted even when the listener was not in the list, because
            // Remove's result is not checked.
            MessageQueuePoster.Post(new Action<StatusSource, int>(statusListener.OnDisconnectedFromSource), this, Status);
        }


        public FormatDefinition FormatDefinition
        {
            get
            {
                return myFormatDef.FormatDefinition;
            }
        }


        public void AddFormatDefinitionUpdateListener(FormatDefinitionUpdateListener listener)
        {
            if (!myFormatDefListeners.Contains(listener))
            {
                myFormatDefListeners.Add(listener);
            }
        }


        public void RemoveFormatDefinitionUpdateListener(FormatDefinitionUpdateListener listener)
        {
            // The Count check only skips empty lists. List.Remove returns false for a listener
            // that is absent, and no error is raised.
            if (myFormatDefListeners.Count > 0)
            {
                myFormatDefListeners.Remove(listener);
            }
        }


        public int OffsetFromUTCInMinutes
        {
            get
            {
                return myTimeZoneOffset.OffsetFromUTCInMinutes;
            }
        }


        public void AddTimeZoneOffsetListener(TimeZoneOffsetListener listener)
        {
            if (!myTimeZoneOffsetListeners.Contains(listener))
            {
                myTimeZoneOffsetListeners.Add(listener);
            }
        }


        public void RemoveTimeZoneOffsetListener(TimeZoneOffsetListener listener)
        {
            if (myTimeZoneOffsetListeners.Count > 0)
            {
                myTimeZoneOffsetListeners.Remove(listener);
            }
        }


        public String ShortName
        {
            get
            {
                return myErgonomicName.ShortName;
            }
        }


        public String LongName
        {
            get
            {
                return myErgonomicName.LongName;
            }
        }


        public void AddErgonomicNameListener(ErgonomicNameListener listener)
        {
            if (!myErgonomicNameListeners.Contains(listener))
            {
                myErgonomicNameListeners.Add(listener);
            }
        }


        public void RemoveErgonomicNameListener(ErgonomicNameListener listener)
        {
            if (myErgonomicNameListeners.Count > 0)
            {
                myErgonomicNameListeners.Remove(listener);
            }
        }


        /// <summary>
        /// With two holders (the creator plus one Clone), the first Dispose takes the count from 2
        /// to 1 and does nothing more, and the second takes it to 0 and runs OnDispose. Further
        /// calls push the count below zero without running OnDispose again.
        /// </summary>
        public void Dispose()
        {
            if (--myRefCounter == 0)
            {
                OnDispose();
            }
        }

        /// <summary>
        /// Clears every outer list and detaches the inner listener from each source, so later
        /// source events reach no one. An override that skips this base call leaves the inner
        /// listener attached.
        /// </summary>
        protected internal virtual void OnDispose()
        {
            myActiveRecordListeners.Clear();

            myStatusListeners.Clear();
            myStatus.RemoveStatusListener(myInnerListener);

            myFormatDefListeners.Clear();
            myFormatDef.RemoveFormatDefinitionUpdateListener(myInnerListener);

            myTimeZoneOffsetListeners.Clear();
            myTimeZoneOffset.RemoveTimeZoneOffsetListener(myInnerListener);

            myErgonomicNameListeners.Clear();
            myErgonomicName.RemoveErgonomicNameListener(myInnerListener);
        }


        /// <summary>
        /// Status codes used by these helpers are 0 for OK, 1 for Downloading, 2 for an error
        /// carrying the caller's message, and 3 for Disconnected. SetStatus is posted rather than
        /// called, so Status read straight afterwards may still show the previous code.
        /// </summary>
        protected internal void Ok()
        {
            if (myStatus is SimpleStatusSource)
            {
                MessageQueuePoster.Post(new Action<int, StatusDescription>(((SimpleStatusSource)myStatus).SetStatus), 0, new SimpleStatusDescription("OK"));
            }
        }


        protected internal void Downloading()
        {
            if (myStatus is SimpleStatusSource)
            {
                MessageQueuePoster.Post(new Action<int, StatusDescription>(((SimpleStatusSource)myStatus).SetStatus), 1, new SimpleStatusDescription("Downloading"));
            }
        }


        protected internal void Error(String errorMsg)
        {
            if (myStatus is SimpleStatusSource)
            {
                MessageQueuePoster.Post(new Action<int, StatusDescription>(((SimpleStatusSource)myStatus).SetStatus), 2, new SimpleStatusDescription(errorMsg));
            }
        }


        protected internal void Disconnected()
        {
            if (myStatus is SimpleStatusSource)
            {
                MessageQueuePoster.Post(new Action<int, StatusDescription>(((SimpleStatusSource)myStatus).SetStatus), 3, new SimpleStatusDescription("Disconnected"));
            }
        }
    }
}
