/*
 * Wraps an RtdClientCLR connection in a background worker thread that connects, answers heartbeats
 * and turns each received message into a .NET event, and exposes lock-guarded send methods for
 * subscriber, publisher and monitor use. The worker connects with a 1000 ms timeout, waits up to
 * 1000 ms for data, then drains the queued messages by testing the message type and dispatching to
 * a proc method, which reads the message and calls an overridable On method. Each On method calls
 * a fire method, which uses Control.Invoke to run on a Windows Forms control's thread when a
 * control is set and invoke is required, and otherwise raises the event directly on the worker
 * thread. The send methods and the disconnect path share myLockingObject and the
 * myIsClientConnected flag, so a send made while disconnected returns false without touching the
 * client. The DEBUG define keeps the Debug.WriteLine call in the message loop compiled in for this
 * file.
 */
#define DEBUG

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

using RtdLibCLR;
using RtdLibCLR_Interfaces;

namespace RtdLibCLR
{

    public partial class RtdActiveClientCLR: IRtdActiveClientCLR, IRtdActiveSubscriberCLR, IRtdActivePublisherCLR, IRtdActiveMonitorCLR
    {
        /// <summary>
        /// Creates the client and starts the worker at once, so connection attempts begin before
        /// the constructor returns. Events go to the control that SetDefaultEventInvokeControl held
        /// at construction time, or run on the worker thread if it held none. The final true is
        /// passed to RtdClientCLR as given.
        /// </summary>
        public RtdActiveClientCLR (
            [MarshalAs(UnmanagedType.U1)] bool isFSXL,
            string sid, string name,
            [MarshalAs(UnmanagedType.U1)] bool isPublisher)
        {
            myClient = new RtdClientCLR(isFSXL, sid, name, isPublisher, true);
            // The static default is copied once here, so a later SetDefaultEventInvokeControl call
            // does not change where this instance raises its events.
            myEventInvokeControl= ourDefaultEventInvokeControl;
            // Assigned before the worker starts because the worker's disconnect path locks on this
            // object.
            myLockingObject= new Object();

            // Must stay the last step: the worker reads myClient, myEventInvokeControl and
            // myLockingObject, so all three have to be assigned before the thread starts.
            startWorkerThread();
        }
        /// <summary>
        /// Same as the first constructor, but events are routed through the given control instead
        /// of the static default; passing null makes every event run on the worker thread.
        /// </summary>
        public RtdActiveClientCLR (
            [MarshalAs(UnmanagedType.U1)] bool isFSXL,
            string sid, string name,
            [MarshalAs(UnmanagedType.U1)] bool isPublisher,
            System.Windows.Forms.Control eventInvokeControl)
        {
            myClient = new RtdClientCLR(isFSXL, sid, name, isPublisher, true);
            myEventInvokeControl= eventInvokeControl;
            myLockingObject= new Object();

            startWorkerThread();
        }

        /// <summary>
        /// Releases the client and worker, then suppresses finalization; KeepAlive keeps this
        /// instance reachable until the release has finished.
        /// </summary>
        public void Dispose ()
        {
            Dispose(true);
                    GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Only the disposing path releases anything; a call with false does nothing in this class.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing) {
            releaseUnmanagedResources();
            }
        }

        /// <summary>
        /// Stops the worker first, joining it for up to 5000 ms and aborting it after that, so the
        /// worker is no longer running when the client is disconnected. The client is disconnected
        /// with the reason "Disposing" and then disposed and set to null only when the connected
        /// flag is set.
        /// </summary>
        private void releaseUnmanagedResources ()
        {
            stopWorkerThread(5000);
            if (myIsClientConnected) {
            myClient.Disconnect("Disposing");
            myIsClientConnected= false;
            if (myClient != null) {
            (myClient as IDisposable).Dispose();
            myClient= null;
            }
            }
        }

        // IRtdActiveMonitorCLR
        public bool IsConnected {
            // Returns the flag that checkConnection sets on the worker and that procDisconnectRq
            // or disposal clears; the getter itself does not take myLockingObject.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return myIsClientConnected; }
        }

        /// <summary>
        /// Under the lock, reads the client version and the two-part server version. When
        /// disconnected, all three outputs are -1 and the result is false, so a caller can tell an
        /// unknown version from a real one.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetVersionInfo (out int clientVersion,
            out int serverVersionHigh,  out int serverVersionLow)
        {
            bool rc;

            // Taken before the try, released in finally, so the lock is freed even when a client
            // call throws, and the exception still reaches the caller.
            Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            clientVersion= myClient.GetClientVersion();
            serverVersionHigh= myClient.GetServerVersionHigh();
            serverVersionLow= myClient.GetServerVersionLow();
            rc= true;
            } else {
            clientVersion= -1;
            serverVersionHigh= -1;
            serverVersionLow= -1;
            rc= false;
            }
            }
            finally {
            Monitor.Exit(myLockingObject);
            }

            // Keeps this object reachable up to this point, so it cannot be collected while the
            // call is still using its fields.
            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// Every Send method follows this pattern: take myLockingObject, call myClient only while
        /// connected, and otherwise return false without touching the client. The lock stops a send
        /// from overlapping the Disconnect call in procDisconnectRq, and the client's own result is
        /// passed back unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendSubscribeRq (uint subsHandle,
            string subsTopic)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            // The handle is chosen by the caller and later identifies this subscription in
            // EvValue, EvStatus and EvError.
            rc= myClient.SendSubscribeRq(subsHandle, subsTopic);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }
        
        /// <summary>
        /// Sends an unsubscribe request for one handle; returns false while disconnected.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendUnsubscribeRq (uint subsHandle)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.SendUnsubscribeRq(subsHandle);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// A single request covering every subscription of this client; returns false while
        /// disconnected.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendUnsubscribeAllRq ()
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.SendUnsubscribeAllRq();
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// The handle array is passed to the client as given; returns false while disconnected.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendRefreshRq (uint[] subsHandleArray)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.SendRefreshRq(subsHandleArray);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// Refresh request for a single handle, the one-element form of SendRefreshRq.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendRefreshOneRq (uint subsHandle)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
	    rc= myClient.SendRefreshOneRq(subsHandle);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// Refresh request with no handle list; returns false while disconnected.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendRefreshAllRq ()
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.SendRefreshAllRq();
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// Each value type has its own overload, so the matching client overload is picked at
        /// compile time. For example, SendValue(h, 5) binds to the int version, SendValue(h, 5L) to
        /// the long version and SendValue(h, 5.0) to the double version.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue (uint subsHandle, DateTime value)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
	    rc= myClient.SendValue(subsHandle,
		value);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue (uint subsHandle, String value)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.SendValue(subsHandle,
		value);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// The bool is marshaled as one byte (U1), the same as every other bool parameter and
        /// result in this class.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue (uint subsHandle,
            [MarshalAs(UnmanagedType.U1)] bool value)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.SendValue(subsHandle,
		value);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue (uint subsHandle, double value)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.SendValue(subsHandle,
		value);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue (uint subsHandle, long value)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.SendValue(subsHandle,
		value);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue (uint subsHandle, int value)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.SendValue(subsHandle,
		value);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// Catch-all overload. It is chosen only when the static type matches none of the typed
        /// overloads, for example a value held in an object variable.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue (uint subsHandle, object value)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.SendValue(subsHandle,
		value);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// Sends a status text for a subscription handle; subscribers receive it as EvStatus.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendStatus (uint subsHandle, String statusText)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.SendStatus(subsHandle,
		statusText);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// Sends an error text for a subscription handle; subscribers receive it as EvError.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendError (uint subsHandle, String errorText)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.SendError(subsHandle,
		errorText);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// The only virtual Send method, so a subclass can replace or wrap it; it uses the same
        /// lock and connection check as the others.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SendSetDefaultPublisherRq (string publisherID)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.SendSetDefaultPublisherRq(publisherID);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// The six flags choose which lists the server should report, as a snapshot and/or as
        /// updates, and are forwarded to the client in the same order.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendMonitorRq (
            [MarshalAs(UnmanagedType.U1)] bool topicListSnapshot,
            [MarshalAs(UnmanagedType.U1)] bool topicListUpdates,
            [MarshalAs(UnmanagedType.U1)] bool valueListSnapshot,
            [MarshalAs(UnmanagedType.U1)] bool valueListUpdates,
            [MarshalAs(UnmanagedType.U1)] bool clientListSnapshot,
            [MarshalAs(UnmanagedType.U1)] bool clientListUpdates)
        {
	    bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.SendMonitorRq(
		topicListSnapshot, topicListUpdates,
		valueListSnapshot, valueListUpdates,
		clientListSnapshot, clientListUpdates);
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// Sends a request to clear the monitor settings; returns false while disconnected.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ClearMonitorRq ()
        {
            bool rc;

	    Monitor.Enter(myLockingObject);
            try {
            if (IsConnected) {
            rc= myClient.ClearMonitorRq();
            } else {
            rc= false;
            }
 	    } finally { Monitor.Exit(myLockingObject); }

            GC.KeepAlive(this);
            return rc;
        }

        // IRtdActiveSubscriberCLR (also for monitors)
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvConnected EvConnected;

        /// <summary>
        /// Like EvConnected, the event's add and remove accessors are Synchronized, so they lock
        /// this instance while the handler list changes.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvDisconnected EvDisconnected;

        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvValue EvValue;

        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvStatus EvStatus;

        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvError EvError;

        /// <summary>
        /// Each raise method copies the event field into a local before the null test. A handler
        /// removed on another thread between the test and the call therefore cannot cause a
        /// NullReferenceException. Raise methods run on whichever thread calls them; the fire
        /// methods choose that thread.
        /// </summary>
        protected virtual void raise_EvConnected(
            IRtdActiveClientCLR value0)
        {
            RtdEvConnected value= EvConnected;
            if (value != null)
            value(value0);
        }

        /// <summary>
        /// The reason is the text received with the server's disconnect request.
        /// </summary>
        protected virtual void raise_EvDisconnected(
            IRtdActiveClientCLR value0,
            string value1)
        {
            RtdEvDisconnected value= EvDisconnected;
            if (value != null)
            value(value0, value1);
        }

        /// <summary>
        /// value1 is the subscription handle the caller passed to SendSubscribeRq.
        /// </summary>
        protected virtual void raise_EvValue(
            IRtdActiveSubscriberCLR value0,
            uint value1,
            IVariantCLR value2)
        {
            RtdEvValue value= EvValue;
            if (value != null)
            value(value0, value1, value2);
        }

        /// <summary>
        /// Same shape as raise_EvError, but the text is a status rather than an error.
        /// </summary>
        protected virtual void raise_EvStatus(
            IRtdActiveSubscriberCLR value0,
            uint value1,
            string value2)
        {
            RtdEvStatus value= EvStatus;
            if (value != null)
            value(value0, value1, value2);
        }

        protected virtual void raise_EvError(
            IRtdActiveSubscriberCLR value0,
            uint value1,
            string value2)
        {
            RtdEvError value= EvError;
            if (value != null)
            value(value0, value1, value2);
        }

        /// <summary>
        /// Runs one worker pass. When the client is connected, or connects now, it waits up to 1000
        /// ms for incoming data and drains whatever is queued. When it is not connected, it sleeps
        /// 1000 ms, so while the server is down a pass takes roughly 1000 ms for Connect plus 1000
        /// ms of sleep.
        /// </summary>
        private void workerThreadStep ()
        {
            if (checkConnection() == true) {
            if (myClient.WaitReadyToRecv(1000) == true) {
            workerThreadProcMessages();
            }
            }
            else {
            Module1.SleepMs(1000);
            }

            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool checkConnection ()
        {
            if (!myIsClientConnected && myClient.Connect(1000) == true) {
            myIsClientConnected= true;
            OnConnected();
            }

            return myIsClientConnected;
        }

        /// <summary>
        /// Reads the disconnect request, then clears the flag and disconnects under the lock, so no
        /// Send method runs against a client that is being disconnected. EvDisconnected is raised
        /// after the lock is released, so the lock is not held while a handler runs, possibly on
        /// the UI thread. With the flag cleared, checkConnection attempts a new connection on a
        /// later pass.
        /// </summary>
        private void procDisconnectRq ()
        {
            bool isDisconnectRequested;
            string reason= null;

            isDisconnectRequested= myClient.RecvDisconnectRq(out reason);

            if (isDisconnectRequested == true) {
            Monitor.Enter(myLockingObject);
            try {
            myIsClientConnected= false;
            myClient.Disconnect(reason);
            }
            finally {
            Monitor.Exit(myLockingObject);
            }

            OnDisconnected(reason);
            }
        }

        /// <summary>
        /// Heartbeats are answered here on the worker thread by echoing the received serial number,
        /// and no event is raised. When RecvHeartbeatRq returns false, no reply is sent.
        /// </summary>
        private void procHeartbeatRq ()
        {
            uint sn;

            if (myClient.RecvHeartbeatRq(out sn) == true) {
            myClient.SendHeartbeat(sn);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Each proc method reads the current message with its matching Recv call and calls the On
        /// method only when the read succeeds, so a failed read raises no event.
        /// </summary>
        private void procValue ()
        {
            uint subsHandle;
            bool rc;
            RtdVariantCLR value= null;

            rc= myClient.RecvValue(out subsHandle, out value);

            if (rc == true) {
            OnValue(subsHandle, value);
            }
        }

        /// <summary>
        /// Reads a status message and its subscription handle, then passes them to OnStatus.
        /// </summary>
        private void procStatus ()
        {
            uint subsHandle;
            string statusText= null;
            bool rc;

            rc= myClient.RecvStatus(out subsHandle, out statusText);

            if (rc == true) {
            OnStatus(subsHandle, statusText);
            }
        }

        /// <summary>
        /// Reads an error message and its subscription handle, then passes them to OnError.
        /// </summary>
        private void procError ()
        {
            uint subsHandle;
            string errorText= null;
            bool rc;

            rc= myClient.RecvError(out subsHandle, out errorText);

            if (rc == true) {
            OnError(subsHandle, errorText);
            }
        }

        /// <summary>
        /// Publisher side: a subscriber's request arrives as a handle and a topic, and the
        /// publisher is expected to answer with SendValue, SendStatus or SendError on that handle.
        /// </summary>
        private void procSubscribeRq ()
        {
            uint subsHandle;
            string topic= null;
            bool rc;

            rc= myClient.RecvSubscribeRq(out subsHandle, out topic);

            if (rc == true) {
            OnSubscribeRq(subsHandle, topic);
            }
        }

        /// <summary>
        /// Publisher side: a single subscription handle to drop.
        /// </summary>
        private void procUnsubscribeRq ()
        {
            uint subsHandle;
            bool rc;

            rc= myClient.RecvUnsubscribeRq(out subsHandle);

            if (rc == true) {
            OnUnsubscribeRq(subsHandle);
            }
        }

        /// <summary>
        /// Publisher side: carries no data, only the fact that all subscriptions are to be dropped.
        /// </summary>
        private void procUnsubscribeAllRq ()
        {
            bool rc;

            rc= myClient.RecvUnsubscribeAllRq();

            if (rc == true) {
            OnUnsubscribeAllRq();
            }
        }

        /// <summary>
        /// Publisher side: the handle array is read from the message and handed to OnRefreshRq.
        /// </summary>
        private void procRefreshRq ()
        {
            uint[] subsHandleArray= null;
            bool rc;

            rc= myClient.RecvRefreshRq(out subsHandleArray);

            if (rc == true) {
            OnRefreshRq(subsHandleArray);
            }
        }

        /// <summary>
        /// Monitor side: the reply carries the current topic and client counts.
        /// </summary>
        private void procMonitorRp ()
        {
            uint topicCount, clientCount;
            bool rc;

            rc= myClient.RecvMonitorRp(out topicCount, out clientCount);

            if (rc == true) {
            OnMonitorRp(topicCount, clientCount);
            }
        }

        /// <summary>
        /// Monitor side: a topic handle and its topic name.
        /// </summary>
        private void procTopicInsert ()
        {
            uint topicHandle;
            string topic= null;
            bool rc;

            rc= myClient.RecvTopicInsert(out topicHandle, out topic);

            if (rc == true) {
            OnTopicInsert(topicHandle, topic);
            }
        }

        /// <summary>
        /// Monitor side: only the handle of the removed topic.
        /// </summary>
        private void procTopicRemove ()
        {
            uint topicHandle;
            bool rc;

            rc= myClient.RecvTopicRemove(out topicHandle);

            if (rc == true) {
            OnTopicRemove(topicHandle);
            }
        }

        /// <summary>
        /// Monitor side: the latest value for a topic, using the topic handle rather than a
        /// subscription handle.
        /// </summary>
        private void procTopicValue ()
        {
            uint topicHandle;
            RtdVariantCLR value= null;
            bool rc;

            rc= myClient.RecvTopicValue(out topicHandle, out value);

            if (rc == true) {
            OnTopicValue(topicHandle, value);
            }
        }

        /// <summary>
        /// Connection handles are ushort, unlike the uint subscription and topic handles; the two
        /// flags tell whether the client connected as publisher and/or subscriber.
        /// </summary>
        private void procClientConnect ()
        {
            ushort connHandle;
            bool isPublisher, isSubscriber;
            string clientID=null, clientName=null;
            bool rc;

            rc= myClient.RecvClientConnect(out connHandle,
                out isPublisher, out isSubscriber,
                out clientID, out clientName);

            if (rc == true) {
            OnClientConnect(connHandle, isPublisher, isSubscriber,
                clientID, clientName);
            }
        }

        /// <summary>
        /// Monitor side: the handle of the client that left and its disconnect reason.
        /// </summary>
        private void procClientDisconnect ()
        {
            ushort connHandle;
            string reason=null;
            bool rc;

            rc= myClient.RecvClientDisconnect(out connHandle,
                out reason);

            if (rc == true) {
            OnClientDisconnect(connHandle, reason);
            }
        }

        /// <summary>
        /// Message types that no test in workerThreadProcMessages matches are passed to Skip and
        /// produce no event.
        /// </summary>
        private void procOtherMsg ()
        {
            myClient.Skip();

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Drains messages while CanRecv is true, testing the message type in a fixed order, and
        /// the first match handles the message. Event handlers run inside this loop, either
        /// directly or through Control.Invoke, which passes a handler's exception back to the
        /// caller. Any exception therefore ends this drain and is only written to Debug output.
        /// </summary>
        private void workerThreadProcMessages ()
        {
            try {
            while (myClient.CanRecv() == true) {
            // A disconnect request ends the drain with break, because the client has just been
            // disconnected and is not read again in this pass.
            if (myClient.IsDisconnectRq()) {
            procDisconnectRq();
            break;
            }
            else if (myClient.IsHeartbeatRq()) {
            procHeartbeatRq();
            }
            else if (myClient.IsValue()) {
            procValue();
            }
            else if (myClient.IsStatus()) {
            procStatus();
            }
            else if (myClient.IsError()) {
            procError();
            }
            else if (myClient.IsSubscribeRq()) {
            procSubscribeRq();
            }
            else if (myClient.IsUnsubscribeRq()) {
            procUnsubscribeRq();
            }
            else if (myClient.IsUnsubscribeAllRq()) {
            procUnsubscribeAllRq();
            }
            else if (myClient.IsRefreshRq()) {
            procRefreshRq();
            }
            else if (myClient.IsMonitorRp()) {
            procMonitorRp();
            }
            else if (myClient.IsTopicInsert()) {
            procTopicInsert();
            }
            else if (myClient.IsTopicRemove()) {
            procTopicRemove();
            }
            else if (myClient.IsTopicValue()) {
            procTopicValue();
            }
            else if (myClient.IsClientConnect()) {
            procClientConnect();
            }
            else if (myClient.IsClientDisconnect()) {
            procClientDisconnect();
            }
            else {
            // Fallback for any type not tested above.
            procOtherMsg();
            }
            }
            }
            catch (Exception ex) {
            System.Diagnostics.Debug.WriteLine(ex.Message);
            }

            GC.KeepAlive(this);
        }

        // event raisers
        [return: MarshalAs(UnmanagedType.U1)]
        private bool isEventInvokeRequired ()
        {
	    bool rc;
            System.Windows.Forms.Control c= myEventInvokeControl;
            if (c != null)
            rc= c.InvokeRequired;
            else
            rc= false;

            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// Every fire method follows this pattern. When invoke is required, it wraps itself in the
        /// event's delegate type and calls Control.Invoke, which runs the same method on the
        /// control's thread; there InvokeRequired is false, so the second call goes to the raise
        /// method. Invoke is synchronous, so the worker waits until the handlers return and reads
        /// no further messages in the meantime.
        /// </summary>
        private void fireEvConnected (
            IRtdActiveClientCLR source)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvConnected d= new
                RtdEvConnected(fireEvConnected);
            myEventInvokeControl.Invoke(d, new object[] {
                source
                });
            }
            else {
            raise_EvConnected(
                source);
            }
        }

        /// <summary>
        /// Same pattern as fireEvConnected. Arguments are packed into the object array in delegate
        /// parameter order, because Invoke matches them by position.
        /// </summary>
        private void fireEvDisconnected (
            IRtdActiveClientCLR source,
            string reason)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvDisconnected d= new
                RtdEvDisconnected(fireEvDisconnected);
            myEventInvokeControl.Invoke(d, new object[] {
                source, reason
                });
            }
            else {
            raise_EvDisconnected(
                source, reason);
            }
        }

        /// <summary>
        /// Example trace: a value for handle 7 arrives, procValue calls OnValue, which calls this
        /// method on the worker thread. InvokeRequired is true, so Invoke reruns it on the UI
        /// thread, where it calls raise_EvValue(this, 7, value).
        /// </summary>
        private void fireEvValue (
            IRtdActiveSubscriberCLR source,
            uint subsHandle,
            IVariantCLR value)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvValue d= new
                RtdEvValue(fireEvValue);
            myEventInvokeControl.Invoke(d, new object[] {
                source, subsHandle, value
                });
            }
            else {
            raise_EvValue(
                source, subsHandle, value);
            }
        }

        /// <summary>
        /// Same marshaling as fireEvValue, carrying the status text instead of a value.
        /// </summary>
        private void fireEvStatus (
            IRtdActiveSubscriberCLR source,
            uint subsHandle,
            string statusText)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvStatus d= new
                RtdEvStatus(fireEvStatus);
            myEventInvokeControl.Invoke(d, new object[] {
                source, subsHandle, statusText
                });
            }
            else {
            raise_EvStatus(
                source, subsHandle, statusText);
            }
        }

        /// <summary>
        /// Same marshaling as fireEvStatus, for error texts.
        /// </summary>
        private void fireEvError (
            IRtdActiveSubscriberCLR source,
            uint subsHandle,
            string errorText)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvError d= new
                RtdEvError(fireEvError);
            myEventInvokeControl.Invoke(d, new object[] {
                source, subsHandle, errorText
                });
            }
            else {
            raise_EvError(
                source, subsHandle, errorText);
            }
        }

        /// <summary>
        /// Publisher events, raised when the server forwards subscribers' requests; add and remove
        /// are Synchronized like the subscriber events.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvSubscribeRq EvSubscribeRq;

        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvUnsubscribeRq EvUnsubscribeRq;

        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvRefreshRq EvRefreshRq;

        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvUnsubscribeAllRq EvUnsubscribeAllRq;

        /// <summary>
        /// Same copy-then-test pattern as the subscriber raise methods, typed through the publisher
        /// interface.
        /// </summary>
        protected virtual void raise_EvSubscribeRq(
            IRtdActivePublisherCLR value0,
            uint value1, string value2)
        {
            RtdEvSubscribeRq value= EvSubscribeRq;
            if (value != null)
            value(value0, value1, value2);
        }

        protected virtual void raise_EvUnsubscribeRq(
            IRtdActivePublisherCLR value0,
            uint value1)
        {
            RtdEvUnsubscribeRq value= EvUnsubscribeRq;
            if (value != null)
            value(value0, value1);
        }

        /// <summary>
        /// The handle array reaches handlers exactly as procRefreshRq received it.
        /// </summary>
        protected virtual void raise_EvRefreshRq(
            IRtdActivePublisherCLR value0,
            uint[] value1)
        {
            RtdEvRefreshRq value= EvRefreshRq;
            if (value != null)
            value(value0, value1);
        }

        protected virtual void raise_EvUnsubscribeAllRq(
            IRtdActivePublisherCLR value0)
        {
            RtdEvUnsubscribeAllRq value= EvUnsubscribeAllRq;
            if (value != null)
            value(value0);
        }

        /// <summary>
        /// Publisher request events use the same marshaling pattern as the subscriber events.
        /// </summary>
        private void fireEvSubscribeRq (
            IRtdActivePublisherCLR source,
            uint subsHandle, string topic)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvSubscribeRq d= new
                RtdEvSubscribeRq(fireEvSubscribeRq);
            myEventInvokeControl.Invoke(d, new object[] {
                source, subsHandle, topic
                });
            }
            else {
            raise_EvSubscribeRq(
                source, subsHandle, topic);
            }
        }

        private void fireEvUnsubscribeRq (
            IRtdActivePublisherCLR source,
            uint subsHandle)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvUnsubscribeRq d= new
                RtdEvUnsubscribeRq(fireEvUnsubscribeRq);
            myEventInvokeControl.Invoke(d, new object[] {
                source, subsHandle
                });
            }
            else {
            raise_EvUnsubscribeRq(
                source, subsHandle);
            }
        }

        private void fireEvUnsubscribeAllRq (
            IRtdActivePublisherCLR source)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvUnsubscribeAllRq d= new
                RtdEvUnsubscribeAllRq(fireEvUnsubscribeAllRq);
            myEventInvokeControl.Invoke(d, new object[] {
                source
                });
            }
            else {
            raise_EvUnsubscribeAllRq(
                source);
            }
        }

        /// <summary>
        /// The array is placed in the object array as one element, so Invoke passes it as a single
        /// argument.
        /// </summary>
        private void fireEvRefreshRq (
            IRtdActivePublisherCLR source,
            uint[] subsHandleArray)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvRefreshRq d= new
                RtdEvRefreshRq(fireEvRefreshRq);
            myEventInvokeControl.Invoke(d, new object[] {
                source, subsHandleArray
                });
            }
            else {
            raise_EvRefreshRq(
                source, subsHandleArray);
            }
        }

        /// <summary>
        /// Monitor events, raised from monitor replies and topic and client notifications; add and
        /// remove are Synchronized like the others.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvMonitorRp EvMonitorRp;

        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvTopicInsert EvTopicInsert;

        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvTopicRemove EvTopicRemove;

        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvTopicValue EvTopicValue;

        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvClientConnect EvClientConnect;

        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public virtual event RtdEvClientDisconnect EvClientDisconnect;

        protected virtual void raise_EvMonitorRp(
            IRtdActiveMonitorCLR value0,
            uint value1, uint value2)
        {
            // Copy-then-test, as in the other raise methods.
            RtdEvMonitorRp value= EvMonitorRp;
            if (value != null)
            value(value0, value1, value2);
        }

        protected virtual void raise_EvTopicInsert(
            IRtdActiveMonitorCLR value0,
            uint value1, string value2)
        {
            RtdEvTopicInsert value= EvTopicInsert;
            if (value != null)
            value(value0, value1, value2);
        }

        protected virtual void raise_EvTopicRemove(
            IRtdActiveMonitorCLR value0,
            uint value1)
        {
            RtdEvTopicRemove value= EvTopicRemove;
            if (value != null)
            value(value0, value1);
        }

        protected virtual void raise_EvTopicValue(
            IRtdActiveMonitorCLR value0,
            uint value1,
            IVariantCLR value2)
        {
            RtdEvTopicValue value= EvTopicValue;
            if (value != null)
            value(value0, value1, value2);
        }

        /// <summary>
        /// Six parameters: source, connection handle, the publisher and subscriber flags, client ID
        /// and client name.
        /// </summary>
        protected virtual void raise_EvClientConnect(
            IRtdActiveMonitorCLR value0,
            ushort value1,
            [MarshalAs(UnmanagedType.U1)] bool value2,
            [MarshalAs(UnmanagedType.U1)] bool value3,
            string value4,
            string value5)
        {
            RtdEvClientConnect value= EvClientConnect;
            if (value != null)
            value(value0, value1, value2, value3, value4, value5);
        }

        protected virtual void raise_EvClientDisconnect(
            IRtdActiveMonitorCLR value0,
            ushort value1,
            string value2)
        {
            RtdEvClientDisconnect value= EvClientDisconnect;
            if (value != null)
            value(value0, value1, value2);
        }

        /// <summary>
        /// The On methods are the overridable hooks between the proc methods and the fire methods.
        /// An override that does not call the base method suppresses the event. Overrides run on
        /// the worker thread, because marshaling to the UI thread happens only inside the fire
        /// methods.
        /// </summary>
        protected virtual void OnConnected ()
        {
            fireEvConnected(this);
        }

        protected virtual void OnDisconnected (string reason)
        {
            fireEvDisconnected(this, reason);
        }

        /// <summary>
        /// Passes this as the source, seen by handlers through the subscriber interface; the
        /// RtdVariantCLR is handed on as IVariantCLR.
        /// </summary>
        protected virtual void OnValue (uint subsHandle,
                RtdVariantCLR value)
        {
            fireEvValue(this, subsHandle, value);
        }

        protected virtual void OnStatus (uint subsHandle, string statusText)
        {
            fireEvStatus(this, subsHandle, statusText);
        }

        protected virtual void OnError (uint subsHandle, string errorText)
        {
            fireEvError(this, subsHandle, errorText);
        }

        /// <summary>
        /// Publisher hook: the source is this, typed as IRtdActivePublisherCLR.
        /// </summary>
        protected virtual void OnSubscribeRq (uint subsHandle, string topic)
        {
            fireEvSubscribeRq(this, subsHandle, topic);
        }

        protected virtual void OnUnsubscribeRq (uint subsHandle)
        {
            fireEvUnsubscribeRq(this, subsHandle);
        }

        protected virtual void OnUnsubscribeAllRq ()
        {
            fireEvUnsubscribeAllRq(this);
        }

        protected virtual void OnRefreshRq (uint[] subsHandleArray)
        {
            fireEvRefreshRq(this, subsHandleArray);
        }

        /// <summary>
        /// Monitor hook: the source is this, typed as IRtdActiveMonitorCLR.
        /// </summary>
        protected virtual void OnMonitorRp (uint topicCount, uint clientCount)
        {
            fireEvMonitorRp(this, topicCount, clientCount);
        }

        protected virtual void OnTopicInsert (uint topicHandle, string topic)
        {
            fireEvTopicInsert(this, topicHandle, topic);
        }

        protected virtual void OnTopicRemove (uint topicHandle)
        {
            fireEvTopicRemove(this, topicHandle);
        }

        protected virtual void OnTopicValue (uint topicHandle,
                RtdVariantCLR value)
        {
            fireEvTopicValue(this, topicHandle, value);
        }

        /// <summary>
        /// The bools keep the U1 marshaling used by the matching event delegate.
        /// </summary>
        protected virtual void OnClientConnect (ushort connHandle,
                [MarshalAs(UnmanagedType.U1)]bool isPublisher,
                [MarshalAs(UnmanagedType.U1)]bool isSubscriber,
                string clientID, string clientName)
        {
            fireEvClientConnect(this, connHandle,
                isPublisher, isSubscriber, clientID, clientName);
        }

        protected virtual void OnClientDisconnect (ushort connHandle,
                string reason)
        {
            fireEvClientDisconnect(this, connHandle, reason);
        }

        /// <summary>
        /// Monitor events use the same marshaling pattern: Invoke when required, otherwise raise
        /// directly.
        /// </summary>
        private void fireEvMonitorRp (
            IRtdActiveMonitorCLR source,
            uint topicCount, uint clientCount)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvMonitorRp d= new
                RtdEvMonitorRp(fireEvMonitorRp);
            myEventInvokeControl.Invoke(d, new object[] {
                source, topicCount, clientCount
                });
            }
            else {
            raise_EvMonitorRp(
                source, topicCount, clientCount);
            }
        }

        private void fireEvTopicInsert (
            IRtdActiveMonitorCLR source,
            uint topicHandle, string topic)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvTopicInsert d= new
                RtdEvTopicInsert(fireEvTopicInsert);
            myEventInvokeControl.Invoke(d, new object[] {
                source, topicHandle, topic
                });
            }
            else {
            raise_EvTopicInsert(
                source, topicHandle, topic);
            }
        }

        private void fireEvTopicRemove (
            IRtdActiveMonitorCLR source,
            uint topicHandle)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvTopicRemove d= new
                RtdEvTopicRemove(fireEvTopicRemove);
            myEventInvokeControl.Invoke(d, new object[] {
                source, topicHandle
                });
            }
            else {
            raise_EvTopicRemove(
                source, topicHandle);
            }
        }

        private void fireEvTopicValue (
            IRtdActiveMonitorCLR source,
            uint topicHandle,
            IVariantCLR value)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvTopicValue d= new
                RtdEvTopicValue(fireEvTopicValue);
            myEventInvokeControl.Invoke(d, new object[] {
                source, topicHandle, value
                });
            }
            else {
            raise_EvTopicValue(
                source, topicHandle, value);
            }
        }

        /// <summary>
        /// The six values are boxed into the object array in the delegate's parameter order; the
        /// ushort and bools come back unboxed on the UI thread.
        /// </summary>
        private void fireEvClientConnect (
            IRtdActiveMonitorCLR source,
            ushort connHandle,
            [MarshalAs(UnmanagedType.U1)] bool isPublisher,
            [MarshalAs(UnmanagedType.U1)] bool isSubscriber,
            string clientID, string clientName)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvClientConnect d= new
                RtdEvClientConnect(fireEvClientConnect);
            myEventInvokeControl.Invoke(d, new object[] {
                source, connHandle, isPublisher, isSubscriber,
                clientID, clientName
                });
            }
            else {
            raise_EvClientConnect(
                source, connHandle,
                isPublisher, isSubscriber,
                clientID, clientName);
            }
        }

        /// <summary>
        /// Last fire method, with the same pattern as the others.
        /// </summary>
        private void fireEvClientDisconnect (
            IRtdActiveMonitorCLR source,
            ushort connHandle, string reason)
        {
            if (isEventInvokeRequired() == true) {
            RtdEvClientDisconnect d= new
                RtdEvClientDisconnect(fireEvClientDisconnect);
            myEventInvokeControl.Invoke(d, new object[] {
                source, connHandle, reason
                });
            }
            else {
            raise_EvClientDisconnect(
                source, connHandle, reason);
            }
        }

        // thread helpers
        private void startWorkerThread ()
        {
            // Cleared before the thread starts, so a new worker does not see a stop request left
            // over from an earlier run.
            myWorkerThreadStopRequested= false;
            myWorkerThread= new Thread(workerThreadLoop);
            // A background thread does not keep the process alive, so an undisposed instance does
            // not block application exit.
            myWorkerThread.IsBackground= true;
            // The name makes the worker easy to identify in a debugger's thread list.
            myWorkerThread.Name= "RtdWorker";
            myWorkerThread.Start();

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Sets the stop flag, waits up to toutMs for the thread to finish, and aborts it if it is
        /// still running after that. The field is then cleared, so a second call finds null and
        /// does nothing.
        /// </summary>
        private void stopWorkerThread (int toutMs)
        {
            Thread workerThread= myWorkerThread;
            if (workerThread != null) {
            myWorkerThreadStopRequested= true;
            if (!workerThread.Join(toutMs)) {
            myWorkerThread.Abort();
            }
            myWorkerThread= null;
            }
        }

        // helpers
        public static void SetDefaultEventInvokeControl (System.Windows.Forms.Control c)
        {
            // Only instances created after this call pick up the control, because each constructor
            // copies the default once.
            ourDefaultEventInvokeControl= c;
        }

        // threads
        private System.Threading.Thread myWorkerThread;
        /// <summary>
        /// Set by stopWorkerThread on the disposing thread and cleared by startWorkerThread.
        /// </summary>
        private bool myWorkerThreadStopRequested;
        /// <summary>
        /// Static, so the same default control is shared by every instance created after it is set.
        /// </summary>
        private static System.Windows.Forms.Control ourDefaultEventInvokeControl= null;

        // members
        private RtdClientCLR myClient;
        /// <summary>
        /// Set by the worker in checkConnection, and cleared under the lock by procDisconnectRq or
        /// during disposal; the Send methods test it under the lock.
        /// </summary>
        private bool myIsClientConnected;

        /// <summary>
        /// Null means events are raised on the worker thread.
        /// </summary>
        private System.Windows.Forms.Control myEventInvokeControl;
        /// <summary>
        /// Serializes the Send methods, GetVersionInfo and the disconnect path on myClient; the
        /// worker's Recv calls and heartbeat replies do not take it.
        /// </summary>
        private object myLockingObject;
    }

}
