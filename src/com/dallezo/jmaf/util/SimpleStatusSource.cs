/*
 * Holds one of four status codes plus a description and pushes changes to registered
 * StatusListeners. The reported source is either this object or another StatusSource given to the
 * constructor, so a wrapper can report status on behalf of something else. Adding a listener tells
 * it the current state at once, and removing one tells it the state at departure. SetStatus
 * notifies only when the code actually changes.
 */
using CommonUtility;
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.util
{
    /// <summary>
    /// An implementation of StatusSource that can change status values dynamically,
    /// and calls the StatusListener methods for any listeners that have been registered.
    /// </summary>
    public class SimpleStatusSource : StatusSource
    {
        //-- Constructor(s) ---------------------------

        public static StatusDescription GetDescriptionFor(int status)
        {
            // Maps each status code to a resource-style key; any unrecognised code gets the same
            // key as NOT_OK.
            switch (status)
            {
                case LiveObject_Fields.OK:
                    return new SimpleStatusDescription("common.ok");

                case LiveObject_Fields.NOT_OK:
                    return new SimpleStatusDescription("common.error");

                case LiveObject_Fields.UNINITIALIZED:
                    return new SimpleStatusDescription("common.downloading");

                case LiveObject_Fields.NOT_CONNECTED:
                    return new SimpleStatusDescription("common.disconnected");

                default:
                    return new SimpleStatusDescription("common.error");
            }
        }

        public SimpleStatusSource(int status)
            : this(status, GetDescriptionFor(status))
        {
        }
        public SimpleStatusSource(int status, StatusDescription statusDescription)
        {
            // Param.Check limits status to the four LiveObject codes and requires a description.
            Param.Check(status == LiveObject_Fields.OK ||
                status == LiveObject_Fields.NOT_OK ||
                status == LiveObject_Fields.UNINITIALIZED ||
                status == LiveObject_Fields.NOT_CONNECTED);
            Param.Check(statusDescription != null);

            // With no separate source, callbacks name this object.
            mySource = this;
            myStatus = status;
            myDescription = statusDescription;
        }

        public SimpleStatusSource(StatusSource source, int status)
            : this(source, status, GetDescriptionFor(status))
        {
        }

        public SimpleStatusSource(StatusSource source, int status, StatusDescription statusDescription)
        {
            // The given source, not this object, is passed to every listener callback.
            Param.Check(source != null);
            Param.Check(status == LiveObject_Fields.OK ||
                status == LiveObject_Fields.NOT_OK ||
                status == LiveObject_Fields.UNINITIALIZED ||
                status == LiveObject_Fields.NOT_CONNECTED);
            Param.Check(statusDescription != null);

            mySource = source;
            myStatus = status;
            myDescription = statusDescription;
        }

        //-- StatusSource methods --
        private List<StatusListener> myListeners = new List<StatusListener>();
        public virtual void AddStatusListener(StatusListener listener)
        {
            Param.Check(listener != null);

            if (listener != null )
            {
                // A duplicate registration is ignored, but every call, duplicates included, sends
                // OnConnectedToSource with the current status.
                if (!myListeners.Contains(listener))
                {
                    myListeners.Add(listener);
                }

                // Send a notification to the new listener about the initial state.
                listener.OnConnectedToSource(mySource, myStatus);
            }
        }

        public virtual void RemoveStatusListener(StatusListener listener)
        {
            if ( listener != null )
            {
                myListeners.Remove(listener);

                // OnDisconnectedFromSource is sent even if the listener was never registered.
                listener.OnDisconnectedFromSource(mySource, myStatus);
            }
        }

        //-- StatusSource methods ---

        /// <summary> Method mutator for the Status property.
        /// </summary>
        public virtual int Status
        {
            get
            {
                return (myStatus);
            }
            set
            {
                // Uses the stock description for the code.
                SetStatus(value, GetDescriptionFor(value));
            }

        }

        /// <summary> Method to set the status & description together and update listeners.
        /// </summary>
        public virtual void SetStatus(int newStatus, StatusDescription statusDescription)
        {
            Param.Check(newStatus == LiveObject_Fields.OK ||
                newStatus == LiveObject_Fields.NOT_OK ||
                newStatus == LiveObject_Fields.UNINITIALIZED ||
                newStatus == LiveObject_Fields.NOT_CONNECTED);
            Param.Check(statusDescription != null);

            // A call with the current status changes nothing, not even the description.
            if (myStatus != newStatus)
            {
                int oldStatus = myStatus;
                myStatus = newStatus;
                myDescription = statusDescription;

                // Iterates over a copy so listeners can add or remove themselves during the
                // callback. An exception from one listener is discarded and the remaining
                // listeners still run.
                foreach (StatusListener l in new List<StatusListener>(myListeners))
                {
                    try
                    {
                        l.OnStatusChanged(mySource, oldStatus, myStatus);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary> Accessor for the status description.
        /// </summary>
        public virtual StatusDescription StatusDescription
        {
            get
            {
                return (myDescription);
            }
            set
            {
                // This setter skips the null check and sends no notification.
                myDescription = value;
            }

        }


        //-- Private members -----------------------------////

        //The current LiveObject status, e.g. LiveObject_Fields.OK.
        private int myStatus;

        //The source for this status info.
        private StatusSource mySource;

        //The actual description.
        private StatusDescription myDescription;
    }
}
