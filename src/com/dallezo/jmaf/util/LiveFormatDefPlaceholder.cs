/*
 * Wraps a LiveFormatDef that can be supplied or swapped after the wrapper has been handed to other
 * objects. It relays the inner object's format updates to its own listeners and mirrors the inner
 * status through its SimpleStatusSource base. A private MyListener subscribes to the inner object
 * and turns each update into NotifyListenersOfChange and each status callback into SetStatus.
 * Clone and Dispose count references on the wrapper, and when the count reaches zero the inner
 * object is detached and disposed.
 */
using CommonUtility;
using System;

namespace com.dallezo.jmaf.util
{
    /// <summary>
    /// This class provides a LiveFormatDef that can be set after it was passed to other objects.
    /// </summary>
    public class LiveFormatDefPlaceholder : SimpleStatusSource, LiveFormatDef
    {
        // Reference counted.
        private int myReferenceCount = 1;

        // List of FormatDefinitionUpdateListener.
        private com.dallezo.util.FastVector myListeners = new com.dallezo.util.FastVector();

        // The object returned by accessors.
        private LiveFormatDef myInnerObject;

        // Self-listener
        private MyListener myListenerImpl;

        /// <summary>
        /// Creates an empty placeholder.
        /// </summary>
        public LiveFormatDefPlaceholder()
            : base(0, GetDescriptionFor(0))
        {
            // The relay is created before any inner object exists, so the LiveFormatDef setter can
            // subscribe it later.
            myListenerImpl = new MyListener(this);
        }

        /// <summary>
        /// Creates a placeholder initialized to the given def.
        /// </summary>
        /// <param name="formatDef"></param>
        public LiveFormatDefPlaceholder(LiveFormatDef formatDef)
            : base(0, GetDescriptionFor(0))
        {
            myListenerImpl = new MyListener(this);

            // Param.Check requires a non-null def; from the two subscriptions below onward, the
            // inner object's callbacks reach this wrapper.
            Param.Check(formatDef != null);

            myInnerObject = formatDef;
            myInnerObject.AddFormatDefinitionUpdateListener(myListenerImpl);
            myInnerObject.AddStatusListener(myListenerImpl);
        }

        /// <summary>
        /// The setter takes ownership: the previous inner object is unsubscribed and disposed
        /// before it is replaced. Assigning null only clears it, and listeners are notified only
        /// when a non-null value is installed.
        /// </summary>
        public virtual LiveFormatDef LiveFormatDef
        {
            get { return myInnerObject; }
            set
            {
                // Remove self as listener to the old object.
                if (myInnerObject != null)
                {
                    myInnerObject.RemoveFormatDefinitionUpdateListener(myListenerImpl);
                    myInnerObject.RemoveStatusListener(myListenerImpl);
                    myInnerObject.Dispose();
                    myInnerObject = null;
                }

                if (value != null)
                {
                    myInnerObject = value;
                    myInnerObject.AddFormatDefinitionUpdateListener(myListenerImpl);
                    myInnerObject.AddStatusListener(myListenerImpl);

                    NotifyListenersOfChange();
                }
            }
        }

        public virtual FormatDefinition FormatDefinition
        {
            // Reads through to the current inner object, so one must be set.
            get { return myInnerObject.FormatDefinition; }
        }

        // Listener functions.

        private class MyListener : FormatDefinitionUpdateListener, StatusListener
        {
            private readonly LiveFormatDefPlaceholder outerInstance;

            public MyListener(LiveFormatDefPlaceholder outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public virtual void OnNewFormatDefinitionReceived(LiveFormatDef f)
            {
                outerInstance.NotifyListenersOfChange();
            }

            public virtual void OnConnectedToSource(StatusSource source, int sourceStatus)
            {
                // A connect copies the inner object's status. A disconnect resets the wrapper to
                // OK rather than to the inner status.
                outerInstance.SetStatus(sourceStatus, source.StatusDescription);
            }

            public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
            {
                outerInstance.SetStatus(LiveObject_Fields.OK, source.StatusDescription);
            }

            public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
            {
                outerInstance.SetStatus(newStatus, source.StatusDescription);
            }
        }

        // End Listener functions.

        public virtual void AddFormatDefinitionUpdateListener(FormatDefinitionUpdateListener listener)
        {
            Param.Check(listener != null);
            myListeners.AddElement(listener);
        }

        public virtual void RemoveFormatDefinitionUpdateListener(FormatDefinitionUpdateListener listener)
        {
            Param.Check(listener != null);
            // Param.Check requires the listener to be registered already.
            Param.Check(myListeners.Contains(listener));
            myListeners.RemoveElement(listener);
        }

        public virtual object Clone()
        {
            // Hands out this same instance and raises the count, so each Clone needs a matching
            // Dispose.
            ++myReferenceCount;
            return this;
        }

        public virtual void Dispose()
        {
            --myReferenceCount;

            // The inner object is released only when the count reaches zero; afterwards the
            // wrapper holds neither an inner object nor a listener list.
            if (myReferenceCount == 0 && myInnerObject != null)
            {
                myInnerObject.RemoveFormatDefinitionUpdateListener(myListenerImpl);
                myInnerObject.RemoveStatusListener(myListenerImpl);
                myInnerObject.Dispose();
                myInnerObject = null;
                myListeners = null;
            }
        }

        public virtual bool DbgIsDisposed()
        {
            return (myReferenceCount == 0);
        }

        private void NotifyListenersOfChange()
        {
            // The count is read once before the loop. The wrapper, not the inner object, is
            // passed, so listeners see one source across swaps.
            for (int i = 0, n = myListeners.Size; i < n; ++i)
            {
                ((FormatDefinitionUpdateListener)myListeners.Get(i)).OnNewFormatDefinitionReceived(this);
            }
        }
    }
}
