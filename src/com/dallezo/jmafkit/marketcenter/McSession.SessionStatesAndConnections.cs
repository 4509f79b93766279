/*
 * Keeps the market-center session's connection lifecycle and its two transports. A state object
 * stands in for the session, and each state is a SessionState answering TerminateSession,
 * Connected and SessionDescription. The wait state's timer leads to CM routing or straight to
 * CommunicationState. Routing results are posted back to the session, and termination ends in
 * SessionTerminatedState. ServerConnection carries a TCP link through a sender thread and a
 * receiver thread, and WebSocketServerConnection carries a WebSocket link. Both queue outgoing
 * packets, send a login packet once connected, and arm a timer that drops the link if the session
 * is still in CommunicationState when the timer fires. Both marshal received blocks and errors
 * onto the message queue thread before they reach the ServerConnectionListener.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using CommonUtility;
using LanriLia.IOHelpers;
using LanriLia.NetworkDataHandlers;
using LanriLia.Runnnable;
using RenviRio;
using DalleZo.Utility;
using fastJSON;
using com.dallezo.jmaf;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.util;
using com.dallezo.util;
using SocketConnectException = com.dallezo.jmaf.session.ConnectionWatcher.ConnectException;


namespace com.dallezo.jmafkit.marketcenter
{
    public partial class McSession : ChartFacetBase, com.dallezo.jmaf.session.Session,
        com.dallezo.jmaf.serverstatus.ServerStatusSession, SessionFacet, ActiveRecordSession,
        SymbolPropertiesSession, com.dallezo.jmaf.timesales.TimeSalesSession, com.dallezo.jmaf.marketdepth.MarketDepthSession,
        com.dallezo.jmaf.symbolinfo.SymbolInfoSession, com.dallezo.jmaf.session.ConnectionManagerSession,
        ActiveRecordMonitorSession, com.dallezo.jmaf.timebeacon.TimeBeaconSession, SynchronizedTimerListener,
        com.dallezo.jmaf.futureschain.FuturesChainSession, com.dallezo.jmaf.mapping.MappingSession,
        com.dallezo.jmaf.symbollists.SymbolListSession, com.dallezo.jmaf.symbolfundamentals.SymbolFundamentalsSession,
        WithAdditionalRecordFieldValuesProviderSupport, com.dallezo.jmaf.tuple.SymbolStatusRecordSession
    {
        #region ServerConnectionListener
        private partial class CommunicationState : ServerConnectionListener, SessionState
        {
            /// <summary>
            /// Listeners hear about the termination first, then the connection is torn down, and
            /// only then is the state replaced. Handlers run during the notification therefore
            /// still see CommunicationState and a live connection object.
            /// </summary>
            public virtual void TerminateSession()
            {
                outerInstance.NotifyListenersConnectionTerminated();
                myServerConnection.Terminate();
                outerInstance.SetSessionState(new SessionTerminatedState(outerInstance));
            }

            /// <summary>
            /// Closes only the socket and sets no quit or terminate flag. The receiver's blocked
            /// read then fails and goes through OnCommunicationError in the normal way. Any
            /// exception from closing is swallowed, so calling this on an already closed connection
            /// has no effect.
            /// </summary>
            public void KillSocket()
            {
                try
                {
                    logger.warn("Killing connection because of inactivity");
                    myServerConnection.CloseSocket();
                }
                catch (Exception)
                {
                } /* don't care */
            }

            public virtual bool Connected
            {
                get
                {
                    return myIsConnected;
                }
            }

            public virtual string SessionDescription
            {
                get
                {
                    // Before a connection object exists there is nothing to describe, so callers
                    // must accept null here.
                    if (myServerConnection == null)
                        return null;
                    return myServerConnection.ConnectionDescription;
                }
            }


            /*
			 * Check to see if we are reconnecting and whether these reasons warrant a retry reconnect.
			 * Terminated conditions:
			 * 		-5	Application Version No Longer Supported
			 * 		-7	Wrong Username or Password
			 * 		-11 Not Entitled
			 * 		-12	Alternate login
			 * 		-103 Application Version No Longer Supported
			 */
            private static int[] ourErrorCodesForPermanentDisconnect = new int[] { -5, -7, -11, -12, -13, -103 };
            /// <summary>
            /// Holds six texts, the same count as ourErrorCodesForPermanentDisconnect has codes.
            /// </summary>
            private static string[] ourErrorMessages = new string[] {
                "Application Version No Longer Supported.",
                "Wrong Username or Password.",
                "Not Entitled.",
                "Alternate login.",
                "Outside End of Day Access Hours.",
                "Application Version No Longer Supported.",
        };
        }
        #endregion
        #region SessionState
        /// <summary>
        /// Idle state between connection attempts. With a delay it arms a one-shot timer that
        /// starts the next attempt. Without one it holds no timer and waits for the state to be
        /// changed from outside.
        /// </summary>
        private class WaitBetweenConnectionsState : SessionState, SynchronizedTimerListener
        {
            private readonly McSession mySession;
            /// <summary>
            /// Null when no delay was given, and also after the timer has fired or the state was
            /// terminated. UnsubscribeTimer relies on this null to stay idempotent.
            /// </summary>
            internal SynchronizedTimer myTimer;

            /// <summary>
            /// The timer ticks at one-second resolution, and the listener is registered with a
            /// delay in milliseconds. For example, seconds = 5 registers a 5000 ms wait.
            /// </summary>
            public WaitBetweenConnectionsState(McSession session, int seconds)
            {
                mySession = session;
                logger.info("Waiting " + seconds + " seconds to reconnect.");
                myTimer = new SynchronizedTimer(1000L, ThreadPriority.Normal);
                myTimer.AddListener(this, seconds * 1000);
            }

            /// <summary>
            /// No timer is created here, so OnTimerTick never runs for this instance and myTimer
            /// stays null.
            /// </summary>
            public WaitBetweenConnectionsState(McSession session)
            {
                mySession = session;
                logger.info("Waiting user action to reconnect.");
            }

            public override string ToString()
            {
                return "WaitingBetweenConnections";
            }

            /// <summary>
            /// The timer is removed before the state changes, so a tick already due cannot start a
            /// new connection after termination.
            /// </summary>
            public virtual void TerminateSession()
            {
                UnsubscribeTimer();
                mySession.SetSessionState(new SessionTerminatedState(mySession));
            }

            public virtual bool Connected
            {
                get
                {
                    return false;
                }
            }

            public virtual string SessionDescription
            {
                get
                {
                    return null;
                }
            }

            /// <summary>
            /// The timer is unsubscribed first, which makes the tick one-shot. The identity check
            /// then skips the reconnect if another state has replaced this one in the meantime.
            /// </summary>
            public virtual void OnTimerTick()
            {
                UnsubscribeTimer();
                if (mySession.mySessionState == this)
                {
                    // myUseCmRouting picks the path. With it set, the next attempt first asks the
                    // routing service for an address and protocols. Otherwise it goes straight to
                    // the communication state.
                    if (mySession.myUseCmRouting)
                        mySession.SetSessionState(new GettingCMRoutingParametersState(mySession));
                    else
                        mySession.SetSessionState(new CommunicationState(mySession));
                }
            }

            /// <summary>
            /// Safe to call more than once: after the first call myTimer is null and nothing
            /// further happens.
            /// </summary>
            internal virtual void UnsubscribeTimer()
            {
                if (myTimer != null)
                {
                    myTimer.RemoveListener(this);
                    myTimer = null;
                }
            }

        }
        /// <summary>
        /// Entering this state starts the routing request at once from the constructor. The
        /// request's success and failure callbacks hand their results back to the session through
        /// the message queue.
        /// </summary>
        private class GettingCMRoutingParametersState : SessionState
        {
            private readonly McSession mySession;

            public GettingCMRoutingParametersState(McSession session)
            {
                mySession = session;
                // Takes the primary and backup login web servers, the credentials and myCbid as
                // they are on the session at the moment the state is constructed.
                new CmRouting(mySession.myLoginWebServer,
                    mySession.myBackupLoginWebServer,
                    mySession.myUsername,
                    mySession.myPassword,
                    mySession.myCbid)
                {
                    OnSuccessfulRoutingResponse = (string address, string protocols) =>
                    {
                        logger.info("CM Routing success: address=" + address + ", protocols=" + protocols);
                        // The callback is posted rather than invoked directly, so
                        // OnCMRoutingReceived runs on the message queue thread that drives the
                        // other session state changes.
                        MessageQueuePoster.Post(new Action<string, string>(mySession.OnCMRoutingReceived), address, protocols);
                    },
                    OnRoutingFailure = (string errorMessage) =>
                    {
                        logger.error("CM Routing failure: " + errorMessage, null);
                        // Failure takes the same route as success, so OnCMRoutingFailed also runs
                        // on the message queue thread.
                        MessageQueuePoster.Post(new Action<string>(mySession.OnCMRoutingFailed), errorMessage);
                    }
                }.InvokeCmRouting();
            }

            public override string ToString()
            {
                return "GettingCMRoutingParametersState";
            }

            public virtual void TerminateSession()
            {
                mySession.SetSessionState(new SessionTerminatedState(mySession));
            }

            public virtual bool Connected
            {
                get
                {
                    return false;
                }
            }

            public virtual string SessionDescription
            {
                get
                {
                    // Returns an empty string, where the other states in this file return null.
                    return "";
                }
            }
        }
        /// <summary>
        /// Final state. Every member is inert, and nothing in this file moves the session out of
        /// it.
        /// </summary>
        private class SessionTerminatedState : SessionState
        {
            private readonly McSession outerInstance;

            public SessionTerminatedState(McSession outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public override string ToString()
            {
                return "SessionTerminated";
            }

            /// <summary>
            /// Terminating again is a no-op, so repeated TerminateSession calls are harmless.
            /// </summary>
            public virtual void TerminateSession()
            {
                // nothing to do
            }

            public virtual bool Connected
            {
                get
                {
                    return false;
                }
            }

            public virtual string SessionDescription
            {
                get
                {
                    return null;
                }
            }

        }
        /// <summary>
        /// State the session is put in after a login refusal. It keeps the server's message for
        /// ToString.
        /// </summary>
        private class UserNotAuthorizedState : SessionState
        {
            private readonly McSession outerInstance;

            /// <summary>
            /// Protected so the subclass PermanentlyTerminatedState can include it in its own
            /// ToString.
            /// </summary>
            protected internal string myServerErrorMessage;
            public UserNotAuthorizedState(McSession outerInstance, string serverErrorMessage)
            {
                this.outerInstance = outerInstance;
                myServerErrorMessage = serverErrorMessage;
            }

            public virtual void TerminateSession()
            {
                // nothing to do
            }

            public override string ToString()
            {
                return "UserNotAuthorized, message = " + myServerErrorMessage;
            }

            public virtual bool Connected
            {
                get
                {
                    return false;
                }
            }

            public virtual string SessionDescription
            {
                get
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Reuses the stored message and the inert behaviour of UserNotAuthorizedState. Only the
        /// ToString label differs, along with its own outerInstance field.
        /// </summary>
        private class PermanentlyTerminatedState : UserNotAuthorizedState
        {
            private readonly McSession outerInstance;

            public PermanentlyTerminatedState(McSession outerInstance, string serverErrorMessage) : base(outerInstance, serverErrorMessage)
            {
                this.outerInstance = outerInstance;
            }

            public override string ToString()
            {
                return "PermanentlyTerminatedState, message = " + myServerErrorMessage;
            }

            /// <summary>
            /// Overrides the base getter with the same null result, so both classes describe
            /// themselves identically.
            /// </summary>
            public override string SessionDescription
            {
                get
                {
                    return null;
                }
            }
        }
        #endregion
        #region ServerConnection

        /// <summary>
        /// TCP transport. The constructor starts a sender thread that opens the socket, posts
        /// OnSocketConnected, and starts the receiver thread before it drains the send queue. Both
        /// threads hand their results to the message queue thread. Terminate stops both threads by
        /// setting the quit flag and closing the socket.
        /// </summary>
        private class ServerConnection : IServerConnection, SynchronizedTimerListener
        {
            private delegate void CommErrorDelegate(Exception exc);
            /// <summary>
            /// Sequential layout keeps the three uint fields in the order they are declared, so the
            /// struct has a fixed layout.
            /// </summary>
            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
            private struct tcp_keepalive
            {
                private uint onoff;
                private uint keepalivetime;
                private uint keepaliveinterval;
            }

            private readonly McSession outerInstance;

            protected internal ServerConnection(McSession outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            /// <summary>
            /// The sender thread starts before the constructor returns, so the connection attempt
            /// is already under way when the caller gets the object. The isIMAF argument is not
            /// stored: myIsIMAF is set to false.
            /// </summary>
            public ServerConnection(McSession outerInstance, ServerConnectionListener serverConnectionListener, string cm, string address, int port, string username, string password,
                long cbid, bool keyIsPassword, bool isIMAF)
            {
                this.outerInstance = outerInstance;
                myConnectionListener = serverConnectionListener;
                myCM = cm;
                // A non-empty ourAddressOverride replaces the given address for every connection
                // created while it is set.
                myAddress = string.IsNullOrEmpty(ourAddressOverride) ? address : ourAddressOverride;
                myPort = port;
                myUsername = username;
                myPassword = password;
                myKeyIsPassword = keyIsPassword;
                myCbid = cbid;
                myIsIMAF = false;
                // Every connection takes the next value of a counter shared by the session class.
                // The id only tags log lines.
                myId = ourServerConnectionIdCount++;
                logger.info("Server connection (S) #" + myId + " created.");
                logger.info("Using address " + myAddress + ":" + myPort);
                mySenderThread = new MySenderThread(this);
                mySenderThread.Start();
            }

            /// <summary>
            /// When called off the message queue thread, PostIfNeeded re-posts this call and the
            /// method returns. The rest of the body therefore runs on the queue thread. Terminate
            /// is posted as a separate item, so it runs after the listener's error handler returns.
            /// </summary>
            protected internal virtual void OnCommunicationError(Exception exc)
            {
                if (MessageQueuePoster.PostIfNeeded<Exception>(OnCommunicationError, exc))
                    return;
                if (myDispatchEvents)
                    myConnectionListener.OnCommunicationError(exc);
                MessageQueuePoster.Post(new Action(Terminate));
            }

            /// <summary>
            /// Runs on the message queue thread, posted by the sender thread after connecting. If
            /// Terminate ran while the connection was being made, the new socket is closed here at
            /// once. Otherwise a 10-second timer is armed before the login packet is queued, so a
            /// login that gets no answer still ends the connection.
            /// </summary>
            protected internal virtual void OnSocketConnected(Socket socket)
            {
                mySocket = socket;
                if (myDispatchEvents)
                    myConnectionListener.OnSocketConnected();
                if (myIsTerminated)
                {
                    TerminateSocketAndThreads();
                    return;
                }
                InitiateTimeout(10);

                // With IgnoreClientIP set, an empty string is sent as the local address in the
                // login packet.
                outerInstance.myLocalAddress = IgnoreClientIP ? "" : IOHelpers.GetInterfaceIP(mySocket);
                SendPacket(FormLoginPacket(outerInstance.myLocalAddress, myUsername, myPassword, myCbid, myKeyIsPassword, myIsIMAF,
                    outerInstance.mySymbolDirectMappingFile, outerInstance.mySymbolReverseMappingFile, outerInstance.myAppName, outerInstance.myAppVer,
                    outerInstance.myAliasNamespace));
            }

            protected internal virtual void OnPacketReceived(byte[] packet)
            {
                if (myDispatchEvents)
                    myConnectionListener.OnPacketReceived(packet);
            }

            /// <summary>
            /// Inflates the block before passing it on. The compressed-bytes total grows only if
            /// decompression succeeds, and the 4 added covers the length prefix. A block that fails
            /// to decompress is logged and dropped, and the connection stays up.
            /// </summary>
            protected internal virtual void OnCompressedPacketBlockReceived(byte[] packets)
            {
                if (myDispatchEvents)
                {
                    try
                    {
                        byte[] decompressed = ZipUtils.decompress(packets);
                        lock (ourStatsLockerIn)
                        {
                            McSession.ourInTotalCompressed += packets.Length + 4;
                        }
                        myConnectionListener.OnPacketBlockReceived(decompressed);

                    }
                    catch (Exception e)
                    {
                        logger.error("Exception during decompression has been thrown " + e, null);
                    }

                }
            }

            /// <summary>
            /// Shifts the last three raw blocks through static fields shared by all connections.
            /// The newest block is in prevpackets.
            /// </summary>
            protected internal virtual void OnPacketBlockReceived(byte[] packets)
            {
                prevprevprevpackets = prevprevpackets;
                prevprevpackets = prevpackets;
                prevpackets = packets;
                if (myDispatchEvents)
                    myConnectionListener.OnPacketBlockReceived(packets);
            }

            /// <summary>
            /// Both flags are set before teardown, so events that arrive late on the message queue
            /// are ignored.
            /// </summary>
            public virtual void Terminate()
            {
                myIsTerminated = true;
                myDispatchEvents = false;
                TerminateSocketAndThreads();
            }

            /// <summary>
            /// The statistics row is chosen by the packet's first byte, so an empty packet would
            /// throw here before anything is queued. Four bytes are counted for the length prefix.
            /// For example, a 20-byte packet with first byte 3 adds 1 to ourOutStats[3,0] and 24 to
            /// ourOutStats[3,1] and ourOutTotal.
            /// </summary>
            public virtual void SendPacket(byte[] packet)
            {
                logger.debug("SendPacket, code = " + Convert.ToString(packet[0]));
                lock (McSession.ourStatsLockerOut)
                {
                    ++McSession.ourOutStats[packet[0], 0];
                    McSession.ourOutStats[packet[0], 1] += (uint)packet.Length + 4;
                    McSession.ourOutTotal += packet.Length + 4;
                }
                // Pulse wakes the sender thread if it is waiting on an empty queue. Adding the
                // packet and pulsing under the same lock means the wakeup cannot be lost between
                // its empty check and its Wait.
                lock (mySendQueueSync)
                {
                    mySendQueue.Add(packet);
                    Monitor.Pulse(mySendQueueSync);
                }
            }

            /// <summary>
            /// The quit flag is set and pulsed under the queue lock, so a sender waiting in
            /// Monitor.Wait wakes and exits. Closing the socket then makes the receiver's blocked
            /// read fail. The receiver sees the quit flag and exits without reporting an error.
            /// </summary>
            protected internal virtual void TerminateSocketAndThreads()
            {
                UnsubscribeTimer();
                lock (mySendQueueSync)
                {
                    mySenderThreadShouldQuit = true;
                    Monitor.Pulse(mySendQueueSync);
                }
                try
                {
                    if (mySocket != null)
                    {
                        logger.info("Socket (S) #" + Convert.ToString(myId) + " closed.");
                        mySocket.Close();
                        mySocket = null;
                    }
                }
                catch (Exception)
                {
                    // ignore
                }
            }

            /// <summary>
            /// Arms a one-shot timeout. For example, seconds = 10 registers a 10000 ms wait on a
            /// timer with one-second resolution.
            /// </summary>
            protected internal virtual void InitiateTimeout(int seconds)
            {
                myTimer = new SynchronizedTimer(1000L, ThreadPriority.Normal);
                myTimer.AddListener(this, seconds * 1000);
            }

            public virtual void TerminateTimeout()
            {
                logger.info("Terminating timeout thread # " + Convert.ToString(myId) + ".");
                UnsubscribeTimer();
            }

            /// <summary>
            /// Unlike TerminateSocketAndThreads, this sets no quit flag. The receiver will
            /// therefore report the resulting read failure as a communication error.
            /// </summary>
            public virtual void CloseSocket()
            {
                if(mySocket != null)
                    mySocket.Close();
            }

            /// <summary>
            /// The timer is removed first, which makes it one-shot. The timeout only fires while
            /// the session is still in CommunicationState; once the session has moved on, the tick
            /// does nothing.
            /// </summary>
            public virtual void OnTimerTick()
            {
                UnsubscribeTimer();
                if (outerInstance.mySessionState is CommunicationState)
                {
                    logger.info(string.Format("Terminating socket (S) #{0} from timeout thread.", myId));
                    OnCommunicationError(new TimeoutException(this, "Disconnect exception from timeout thread."));
                }
            }

            /// <summary>
            /// Locked because the timer thread and the message queue thread can both unsubscribe.
            /// The null check makes a second call a no-op.
            /// </summary>
            internal virtual void UnsubscribeTimer()
            {
                lock (this)
                {
                    if (myTimer != null)
                    {
                        myTimer.RemoveListener(this);
                        myTimer = null;
                    }
                }
            }

            /// <summary>
            /// A separate type, so a timeout can be told apart from socket errors where the
            /// exception reaches the listener.
            /// </summary>
            private class TimeoutException : Exception
            {
                private readonly McSession.ServerConnection outerInstance;

                public TimeoutException(McSession.ServerConnection outerInstance, string message) : base(message)
                {
                    this.outerInstance = outerInstance;
                }
            }

            public virtual string ConnectionDescription
            {
                get
                {
                    return null;
                }
            }

            // Socket reciever
            protected internal class MyReceiverThread
            {
                private readonly McSession.ServerConnection outerInstance;

                /// <summary>
                /// Reads blocks from the socket stream on a dedicated background thread, so reads
                /// never block the message queue thread.
                /// </summary>
                public MyReceiverThread(McSession.ServerConnection outerInstance, NetworkBinaryReader reader)
                {
                    this.outerInstance = outerInstance;
                    myReader = reader;
                }

                public void Start()
                {
                    myThread = new Thread(this.Run);
                    myThread.IsBackground = true;
                    myThread.Name = "SessionReceiver";
                    myThread.Start();
                }

                /// <summary>
                /// Each block begins with a 32-bit size. A set high byte marks a compressed block,
                /// and the low 24 bits give its length. For example, 0x01000010 is a compressed
                /// block of 16 bytes. Sizes above 200000 throw, and the loop ends like any other
                /// read failure.
                /// </summary>
                public virtual void Run()
                {
                    try
                    {
                        while (true)
                        {
                            int packetSize = myReader.ReadInt32();
                            bool isCompressed = (packetSize & 4278190080L) != 0; // 0xff000000
                            if (isCompressed)
                            {
                                packetSize &= 0xffffff;
                            }
                            if (packetSize > 200000)
                                throw new Exception("Received packet block size is too large (" + packetSize + ").");

                            byte[] packet = myReader.ReadBytes(packetSize);

                            // Called on the receiver thread for every block, before the block is
                            // handed to the message queue.
                            outerInstance.outerInstance.PacketReceived();

                            // Decompression and dispatch do not run on this thread. The handler
                            // posted here does them on the message queue thread.
                            MessageQueuePoster.Post(new VoidFunction(new ReceivedPacketHandler(this, isCompressed, packet).Run));
                        }
                    }
                    catch (Exception exc)
                    {
                        // A read that fails after TerminateSocketAndThreads set the quit flag is
                        // expected, and is not reported.
                        if (!outerInstance.mySenderThreadShouldQuit)
                        {
                            outerInstance.OnCommunicationError(exc);
                            logger.warn($"Exception in receiving thread: {exc}");
                        }
                        return;
                    }
                    finally
                    {
                        logger.info($"Receiver thread (S) #{outerInstance.myId} exiting.");
                    }
                }
                /// <summary>
                /// Carries one block and its compression flag to the message queue thread and picks
                /// the matching handler there.
                /// </summary>
                private class ReceivedPacketHandler : Runnable
                {
                    private readonly McSession.ServerConnection.MyReceiverThread outerInstance;

                    private bool isCompressed;
                    private byte[] packet;

                    public ReceivedPacketHandler(McSession.ServerConnection.MyReceiverThread outerInstance, bool isCompressed, byte[] packet)
                    {
                        this.outerInstance = outerInstance;
                        this.isCompressed = isCompressed;
                        this.packet = packet;
                    }

                    public virtual void Run()
                    {
                        if (isCompressed)
                            outerInstance.outerInstance.OnCompressedPacketBlockReceived(packet);
                        else
                            outerInstance.outerInstance.OnPacketBlockReceived(packet);
                    }
                }

                private Thread myThread;
                internal NetworkBinaryReader myReader;
            }

            // Socket sender
            protected internal class MySenderThread
            {
                private readonly McSession.ServerConnection outerInstance;

                public MySenderThread(McSession.ServerConnection outerInstance)
                {
                    this.outerInstance = outerInstance;
                }

                public void Start()
                {
                    myThread = new Thread(this.Run);
                    myThread.IsBackground = true;
                    myThread.Name = "SessionSender";
                    myThread.Start();
                }

                /// <summary>
                /// Drives the whole TCP lifetime. It resolves the address, connects with a
                /// 60-second receive timeout, posts OnSocketConnected, and wraps the socket in a
                /// stream shared by reader and writer. It then starts the receiver and loops
                /// draining the send queue. Any failure is reported through OnCommunicationError
                /// and ends the thread.
                /// </summary>
                public virtual void Run()
                {
                    try
                    {
                        Socket acquiredSocket = null;
                        try
                        {
                            StringBuilder addressStr = new StringBuilder();
                            // A null, empty or "none" CM value (any letter case) means myAddress
                            // is connected to directly.
                            if (outerInstance.myCM == null || "none".Equals(outerInstance.myCM, StringComparison.InvariantCultureIgnoreCase) || "".Equals(outerInstance.myCM))
                            {
                                addressStr = new StringBuilder(outerInstance.myAddress);
                            }
                            else
                            {
                                // Polls once a second until addressStr holds a value, and leaves
                                // the thread if the quit flag is set meanwhile.
                                while (true)
                                {
                                    logger.info("Getting ELJ IP address from CM: cm=" + outerInstance.myCM + "; port=" + outerInstance.myPort + "; username=" + outerInstance.myUsername);
                                    if (addressStr.Length > 0)
                                        break;
                                    if (outerInstance.mySenderThreadShouldQuit)
                                        return;
                                    Thread.Sleep(1000);
                                }
                                logger.info("ELJ IP address: " + addressStr);
                            }
                            acquiredSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                            acquiredSocket.Connect(addressStr.ToString(), outerInstance.myPort);
                            // A read that waits longer than 60000 ms fails. The receiver loop then
                            // ends through OnCommunicationError.
                            acquiredSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 60000); // 60 seconds timeout
                            logger.info("Connected to ELJ at IP address: " + acquiredSocket.RemoteEndPoint.ToString());
                        }
                        catch (Exception e)
                        {
                            // A socket created before a failed Connect is closed here. The failure
                            // is wrapped as a connect exception so it can be told apart from
                            // errors after connection.
                            if (acquiredSocket != null)
                            {
                                try
                                {
                                    acquiredSocket.Close();
                                }
                                catch (Exception)
                                {
                                }
                            }
                            SocketConnectException exc = new SocketConnectException(e);
                            outerInstance.OnCommunicationError(exc);
                            return;
                        }
                        Socket socket = acquiredSocket; // variable definitely assigned, thus can be referenced by a closure
                        MessageQueuePoster.Post(new VoidFunction(() => { outerInstance.OnSocketConnected(socket); }));
                        try
                        {
                            // With ownsSocket set to true, disposing the stream also closes the
                            // socket.
                            mySocketStream = new NetworkStream(acquiredSocket, true);
                            myNetworkReader = new NetworkBinaryReader(mySocketStream);
                            myNetworkWriter = new NetworkBinaryWriter(mySocketStream);
                            outerInstance.myReceiverThread = new MyReceiverThread(outerInstance, myNetworkReader);
                            outerInstance.myReceiverThread.Start();
                        }
                        catch (Exception e)
                        {
                            outerInstance.OnCommunicationError(e);
                            return;
                        }
                        try
                        {
                            // Wait, check and drain all happen under the queue lock. The network
                            // writes run outside it, so SendPacket never waits on I/O. The quit
                            // flag is checked both before and after waiting, so a termination
                            // pulse ends the thread without sending the pending packets.
                            while (true)
                            {
                                List<byte[]> toSend = new List<byte[]>();
                                lock (outerInstance.mySendQueueSync)
                                {
                                    if (outerInstance.mySenderThreadShouldQuit)
                                        return;
                                    if (outerInstance.mySendQueue.Count == 0)
                                    {
                                        Monitor.Wait(outerInstance.mySendQueueSync);
                                    }
                                    if (outerInstance.mySenderThreadShouldQuit)
                                        return;
                                    for (int i = 0; i < outerInstance.mySendQueue.Count; i++)
                                        toSend.Add(outerInstance.mySendQueue[i]);
                                    outerInstance.mySendQueue.Clear();
                                }
                                for (int i = 0; i < toSend.Count; i++)
                                {
                                    byte[] packets = toSend[i];
                                    // When myAuth is set, its ASCII bytes are written ahead of
                                    // every non-empty packet whose first byte is 7, without any
                                    // length prefix of their own.
                                    if (outerInstance.outerInstance.myAuth != null && packets.Length != 0 && packets[0] == 7)
                                    {
                                        myNetworkWriter.Write(Encoding.ASCII.GetBytes(outerInstance.outerInstance.myAuth));
                                    }
                                    // Each packet is written as its length followed by its bytes.
                                    // This framing matches the 4 extra bytes SendPacket counts per
                                    // packet.
                                    myNetworkWriter.Write(packets.Length);
                                    myNetworkWriter.Write(packets);
                                }
                                // Flushed once per drained batch rather than once per packet.
                                myNetworkWriter.Flush();
                            }
                        }
                        catch (Exception e)
                        {
                            outerInstance.OnCommunicationError(e);
                            return;
                        }
                    }
                    finally
                    {
                        logger.info("Sender thread (S) #" + Convert.ToString(outerInstance.myId) + " exiting.");
                    }
                }

                private Thread myThread;
                internal NetworkStream mySocketStream;
                internal NetworkBinaryReader myNetworkReader;
                internal NetworkBinaryWriter myNetworkWriter;
            }

            protected internal MySenderThread mySenderThread;
            protected internal MyReceiverThread myReceiverThread;
            protected internal string myCM;
            protected internal string myAddress;
            protected internal int myPort;
            protected internal string myUsername;
            protected internal string myPassword;
            protected internal bool myIsIMAF;
            protected internal long myCbid;
            protected internal bool myKeyIsPassword = true;

            protected internal List<byte[]> mySendQueue = new List<byte[]>();
            protected internal object mySendQueueSync = new object();

            protected internal Socket mySocket;
            /// <summary>
            /// Written under mySendQueueSync by TerminateSocketAndThreads. The sender reads it
            /// under the same lock, and the receiver reads it after its socket read fails.
            /// </summary>
            protected internal bool mySenderThreadShouldQuit;
            /// <summary>
            /// Volatile because OnSocketConnected reads it on the message queue thread after
            /// Terminate may have set it.
            /// </summary>
            protected internal volatile bool myIsTerminated;
            protected internal ServerConnectionListener myConnectionListener;

            protected internal int myId;

            /// <summary>
            /// Cleared by Terminate. Every event entry point checks it, so nothing reaches the
            /// listener after termination.
            /// </summary>
            protected internal volatile bool myDispatchEvents = true;

            internal SynchronizedTimer myTimer;
            /// <summary>
            /// Static, so all connections share one history of the last three raw blocks received.
            /// </summary>
            private static byte[] prevpackets;
            private static byte[] prevprevpackets;
            private static byte[] prevprevprevpackets;

        }
        #endregion
        #region Web Socket Server Connection
        private partial class WebSocketServerConnection : IServerConnection, SynchronizedTimerListener
        {
            /// <summary>
            /// WebSocket transport with the same session-facing contract as ServerConnection.
            /// Outgoing packets go into a concurrent queue, and teardown cancels myCts, then waits
            /// a bounded time for the sender and receiver tasks before closing the socket.
            /// </summary>
            private readonly McSession mySession;

            /// <summary>
            /// The sender starts before the constructor returns. The isIMAF argument is not stored
            /// (myIsIMAF is set to false), and unlike the TCP class, ourAddressOverride is not
            /// applied here.
            /// </summary>
            public WebSocketServerConnection(McSession mcSession, ServerConnectionListener serverConnectionListener,
                string connectionManager, string address, int port, string username, string password, long cbid,
                bool keyIsPassword, string[] connDefaultProtocols)
            {
                mySession = mcSession;
                myConnectionListener = serverConnectionListener;
                myConnectionManager = connectionManager;
                myAddress = address;
                myPort = port;
                myUsername = username;
                myPassword = password;
                myKeyIsPassword = keyIsPassword;
                myCbid = cbid;
                myIsIMAF = false;
                myConnectionDefaultProtocols = connDefaultProtocols;
                myId = ourServerConnectionIdCount++;
                myCts = new CancellationTokenSource();
                logger.info($"WS Server connection (S) #{myId} created.");
                logger.info("Using address " + myAddress);
                mySender = new MySender(this);
                mySender.Start();
            }

            /// <summary>
            /// The statistics follow the same first-byte indexing and 4-byte allowance as the TCP
            /// class. ConcurrentQueue makes the enqueue safe from any thread without a lock or
            /// pulse.
            /// </summary>
            public virtual void SendPacket(byte[] packet)
            {
                logger.debug($"SendPacket, code = {packet[0]}");
                lock (McSession.ourStatsLockerOut)
                {
                    ++McSession.ourOutStats[packet[0], 0];
                    McSession.ourOutStats[packet[0], 1] += (uint)packet.Length + 4;
                    McSession.ourOutTotal += packet.Length + 4;
                }
                mySendQueue.Enqueue(packet);
            }

            /// <summary>
            /// Because the flags are set first, OnSocketConnected and the event handlers skip their
            /// work if they run during or after teardown.
            /// </summary>
            public virtual void Terminate()
            {
                myIsTerminated = true; // early flags to stop running thread and timeout registrations
                myDispatchEvents = false;
                TerminateWebSocketAndThreads();
            }

            public virtual void TerminateTimeout()
            {
                logger.info("Terminating timeout thread # " + Convert.ToString(myId) + ".");
                UnsubscribeTimer();
            }

            /// <summary>
            /// Cancels myCts, then waits at most 5000 ms for a normal close handshake. A timeout or
            /// a close failure is only logged. The tasks are not waited on and the socket is not
            /// disposed here.
            /// </summary>
            public virtual void CloseSocket()
            {
                myCts?.Cancel();

                using (CancellationTokenSource cts = new CancellationTokenSource())
                {
                    cts.CancelAfter(5000);
                    try
                    {
                        myClientWebSocket?.CloseAsync(WebSocketCloseStatus.NormalClosure,
                            "Closing client websocket connection to the server",
                            cts.Token).Wait();
                    }
                    catch (Exception exc)
                    {
                        logger.warn(
                            $"Ignoring exception while closing client web socket connection for session #{Convert.ToString(myId)}: {exc}");
                    }
                }
            }

            /// <summary>
            /// Listener notification and late teardown are both posted to the message queue, not
            /// run inline. The login timeout is 40 seconds, where the TCP class uses 10.
            /// </summary>
            protected internal virtual void OnSocketConnected(ClientWebSocket webSocket)
            {
                myClientWebSocket = webSocket;
                if (myDispatchEvents)
                    MessageQueuePoster.Post(new Action(myConnectionListener.OnSocketConnected));
                if (myIsTerminated)
                {
                    MessageQueuePoster.Post(new Action(TerminateWebSocketAndThreads));
                    return;
                }

                InitiateTimeout(40);
                // IOHelpers.ExtractSocket obtains the socket under the WebSocket so its local
                // interface address can go into the login packet.
                mySession.myLocalAddress = IgnoreClientIP ? "" : IOHelpers.GetInterfaceIP(IOHelpers.ExtractSocket(myClientWebSocket));
                SendPacket(FormLoginPacket(mySession.myLocalAddress, myUsername, myPassword, myCbid, myKeyIsPassword,
                    myIsIMAF,
                    mySession.mySymbolDirectMappingFile, mySession.mySymbolReverseMappingFile, mySession.myAppName,
                    mySession.myAppVer, mySession.myAliasNamespace));
            }

            protected internal virtual void OnPacketReceived(byte[] packet)
            {
                if (myDispatchEvents)
                    myConnectionListener.OnPacketReceived(packet);
            }

            protected internal virtual void OnCompressedPacketBlockReceived(byte[] packets)
            {
                if (myDispatchEvents)
                {
                    try
                    {
                        byte[] decompressed = ZipUtils.decompress(packets);
                        lock (ourStatsLockerIn)
                        {
                            McSession.ourInTotalCompressed += packets.Length + 4;
                        }
                        myConnectionListener.OnPacketBlockReceived(decompressed);
                    }
                    catch (Exception e)
                    {
                        logger.error("Exception during decompression has been thrown " + e, null);
                    }

                }
            }

            protected internal virtual void OnPacketBlockReceived(byte[] packets)
            {
                if (myDispatchEvents)
                    myConnectionListener.OnPacketBlockReceived(packets);
            }

            /// <summary>
            /// Like the TCP version, it first moves itself onto the message queue thread. It then
            /// calls Terminate directly rather than posting it, so teardown finishes before this
            /// method returns.
            /// </summary>
            protected internal virtual void OnCommunicationError(Exception exc)
            {
                if (MessageQueuePoster.PostIfNeeded<Exception>(OnCommunicationError, exc))
                    return;
                if (myDispatchEvents)
                    myConnectionListener.OnCommunicationError(exc);
                Terminate();
            }

            /// <summary>
            /// Shutdown order: cancel the shared token, wait up to 5000 ms for the sender task and
            /// then up to 5000 ms for the receiver task, then attempt a close handshake with its
            /// own 5000 ms limit. Any of these can time out and is only logged, so teardown can
            /// take about 15 seconds at most. The finally block always disposes and clears myCts
            /// and the socket, so a second call finds nothing left to close.
            /// </summary>
            protected internal virtual void TerminateWebSocketAndThreads()
            {
                UnsubscribeTimer();
                try
                {
                    myCts?.Cancel(); // request tasks cancellation

                    if (mySender != null)
                    {
                        using (CancellationTokenSource cts = new CancellationTokenSource())
                        {
                            cts.CancelAfter(5000);
                            try
                            {
                                // The 5-second token bounds only this wait. When the token fires,
                                // the Wait throws and the exception is logged, and the sender task
                                // may still be running.
                                mySender.senderTask.Wait(cts.Token);
                            }
                            catch (Exception exc)
                            {
                                logger.warn($"Exception while cancelling sender task: {exc}");
                            }
                        }
                        logger.info($"Sender task (S) #{Convert.ToString(myId)} has terminated.");
                    }
                    if (myReceiver != null)
                    {
                        using (CancellationTokenSource cts = new CancellationTokenSource())
                        {
                            cts.CancelAfter(5000);
                            try
                            {
                                myReceiver.receiverTask.Wait(cts.Token);
                            }
                            catch (Exception exc)
                            {
                                logger.warn($"Exception while cancelling receiver task: {exc}");
                            }
                        }
                        logger.info($"Receiver task (S) #{Convert.ToString(myId)} has terminated.");
                    }
                    mySender = null;
                    myReceiver = null;

                    if (myClientWebSocket != null)
                    {
                        using (CancellationTokenSource cts = new CancellationTokenSource())
                        {
                            cts.CancelAfter(5000);
                            try
                            {
                                myClientWebSocket.CloseAsync(WebSocketCloseStatus.NormalClosure,
                                    "Closing client web socket connection to the server",
                                    cts.Token).Wait();
                            }
                            catch (Exception exc)
                            {
                                logger.info(
                                    $"Ignoring exception while closing client web socket connection for session #{Convert.ToString(myId)}: {exc}");
                            }
                        }
                        logger.info($"WebSocket (WS) #{myId} closed.");

                    }
                    return;
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    myCts?.Dispose();
                    myCts = null;
                    myClientWebSocket?.Dispose();
                    myClientWebSocket = null;
                }
            }

            /// <summary>
            /// One-shot timeout registered in milliseconds on a timer that ticks once a second. For
            /// example, 40 gives 40000 ms.
            /// </summary>
            protected internal virtual void InitiateTimeout(int seconds)
            {
                myTimer = new SynchronizedTimer(1000L, ThreadPriority.Normal);
                myTimer.AddListener(this, seconds * 1000);
            }

            #region for timeout timer
            /// <summary>
            /// Unsubscribes first, so the tick fires once. It only reports an error while the
            /// session is still in CommunicationState.
            /// </summary>
            public virtual void OnTimerTick()
            {
                UnsubscribeTimer();
                if (mySession.mySessionState is CommunicationState) // still waiting for authentication accept/decline
                {
                    logger.info($"Terminating socket (S) #{myId} from timeout thread.");
                    OnCommunicationError(new TimeoutException("Disconnect exception from timeout thread."));
                }
            }

            /// <summary>
            /// Locked because the timer thread and the message queue thread can race to
            /// unsubscribe. The null check makes a second call a no-op.
            /// </summary>
            internal virtual void UnsubscribeTimer()
            {
                lock (this)
                {
                    if (myTimer != null)
                    {
                        myTimer.RemoveListener(this);
                        myTimer = null;
                    }
                }
            }
            /// <summary>
            /// A separate type that marks a timeout, so it can be told apart from socket errors in
            /// the listener's error handler.
            /// </summary>
            private class TimeoutException : Exception
            {
                public TimeoutException(string message) : base(message)
                {
                }
            }
            #endregion for timeout timer

            protected internal string myConnectionManager;

            protected internal string myAddress;
            protected internal int myPort;
            protected internal string myUsername;
            protected internal string myPassword;
            protected internal bool myIsIMAF;
            protected internal long myCbid;

            protected internal string[] myConnectionDefaultProtocols;
            protected internal ClientWebSocket myClientWebSocket;


            protected internal volatile bool
                myIsTerminated; // faster to implement then register/remove "already terminated" callback with timeout timer

            protected internal ServerConnectionListener myConnectionListener;
            protected internal int myId;

            public virtual string ConnectionDescription => nameof(WebSocketServerConnection);

            protected internal bool myKeyIsPassword = true;

            #region dispatch-queue, send/receive threads, dispatch events 
            /// <summary>
            /// ConcurrentQueue lets SendPacket run from any thread without sharing a lock with the
            /// sender.
            /// </summary>
            private readonly System.Collections.Concurrent.ConcurrentQueue<byte[]> mySendQueue = new System.Collections.Concurrent.ConcurrentQueue<byte[]>();

            protected internal MySender mySender;
            protected internal MyReceiver myReceiver;
            /// <summary>
            /// Cancelled by both CloseSocket and TerminateWebSocketAndThreads, but disposed and set
            /// to null only by the latter. The null-conditional calls tolerate its absence after
            /// teardown.
            /// </summary>
            private CancellationTokenSource myCts;

            /// <summary>
            /// Volatile because Terminate clears it on one thread while event handlers read it on
            /// another.
            /// </summary>
            protected internal volatile bool myDispatchEvents = true;
            #endregion dispatch-queue, send/receive threads, dispatch events 

            internal SynchronizedTimer myTimer;
        }
        #endregion
    }
}
