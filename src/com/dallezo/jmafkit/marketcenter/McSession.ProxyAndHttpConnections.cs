/*
 * Carries a market-data session's binary packets over three kinds of connection: a WebSocket
 * client, a TCP socket reached through an HTTP CONNECT tunnel on the system proxy or directly, and
 * HTTP POST requests. On the WebSocket side, MySender connects, starts MyReceiver, and then drains
 * the send queue, giving each message a 4-byte big-endian length prefix. MyReceiver rebuilds whole
 * messages, checks the prefix and its compressed flag, and posts the payload to the message queue.
 * MySSLSenderThread tries the proxy tunnel first, asks the user for credentials through a dialog
 * when the proxy answers 407, and falls back to a direct connect. It then posts OnSocketConnected,
 * which sends the login packet, and writes queued packets in batches. HTTPServerConnection keeps
 * queued packets unsignalled until ServerAddress supplies the POST URL.
 */
#pragma warning disable 168
#pragma warning disable 219
namespace com.dallezo.jmafkit.marketcenter
{
	using LanriLia.IOHelpers;
	using LanriLia.NetworkDataHandlers;
	using LanriLia.Runnnable;
	using DalleZo.Utility;
	using System.Collections.Generic;
	using System;
	using System.IO;
	using System.Net;
	using System.Net.Sockets;
	using System.Net.WebSockets;
	using System.Text;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Windows.Forms;
	using com.dallezo.jmaf;
	using com.dallezo.jmaf.session;
	using com.dallezo.jmaf.serverstatus;
	using com.dallezo.jmaf.tuple;
	using com.dallezo.jmaf.timesales;
	using com.dallezo.jmaf.marketdepth;
	using com.dallezo.jmaf.symbolinfo;
	using com.dallezo.jmaf.timebeacon;
	using com.dallezo.jmaf.futureschain;
	using com.dallezo.jmaf.mapping;
	using com.dallezo.jmaf.symbollists;
	using com.dallezo.jmaf.symbolfundamentals;
	using com.dallezo.jmafkit.util;
	using com.dallezo.util;

	public partial class McSession : ChartFacetBase, Session, ServerStatusSession, SessionFacet, ActiveRecordSession, SymbolPropertiesSession, TimeSalesSession, MarketDepthSession, SymbolInfoSession, ConnectionManagerSession, ActiveRecordMonitorSession, TimeBeaconSession, SynchronizedTimerListener, FuturesChainSession, MappingSession, SymbolListSession, SymbolFundamentalsSession, WithAdditionalRecordFieldValuesProviderSupport, SymbolStatusRecordSession
    {
        #region WebSocketServerConnection
        private partial class WebSocketServerConnection : IServerConnection, SynchronizedTimerListener
        {
            /// <summary>
            /// Runs the connect-then-send task for a WebSocket connection. It also creates the
            /// receiver, so receiving starts only after a successful connect.
            /// </summary>
            protected internal class MySender
            {
                /// <summary>
                /// Set by Start and null until Start is called. The task finishes when Run's send
                /// loop ends, not when Start returns.
                /// </summary>
                public Task senderTask;
                private readonly WebSocketServerConnection myServerConnection;

                public MySender(WebSocketServerConnection webSocketServerConnection)
                {
                    this.myServerConnection = webSocketServerConnection;
                }

                public void Start()
                {
                    // The async lambda runs Run on the thread pool, so Start returns at once and
                    // connect errors show up only through OnCommunicationError.
                    senderTask = Task.Run(() => Run());
                }

                /// <summary>
                /// Connects, hands the socket over, starts MyReceiver, then sends until
                /// cancellation or until the socket is no longer Open. A connect failure is wrapped
                /// as ConnectException before it is reported. The finally block logs the exit on
                /// every path, early returns included.
                /// </summary>
                public async Task Run()
                {
                    // The connect failure is recorded here and handled after the try, where the
                    // close-then-report sequence runs. An errCode of 1 means the connect failed.
                    Exception errEx = null;
                    int errCode = 0;
                    try
                    {
                        var webSocket = (System.Net.WebSockets.ClientWebSocket)null;
                        try
                        {
                            string url = myServerConnection.myAddress;
                            webSocket = new System.Net.WebSockets.ClientWebSocket();
                            // Every configured subprotocol is offered in the handshake. Options
                            // must be set before ConnectAsync, because ClientWebSocket rejects
                            // option changes once it has started connecting.
                            foreach (string proto in myServerConnection.myConnectionDefaultProtocols)
                            {
                                webSocket.Options.AddSubProtocol(proto);
                            }
                            // ConnectAsync observes myCts. Cancelling during the connect goes to
                            // the OperationCanceledException branch, which disposes the socket and
                            // exits without reporting an error.
                            await webSocket.ConnectAsync(new Uri(url), myServerConnection.myCts.Token);
                            logger.info("Connected to ELJ at IP address: " + LanriLia.IOHelpers.IOHelpers.GetRemoteEndPoint(webSocket));
                        }
                        catch (OperationCanceledException)
                        {
                            // webSocket is already constructed here, because only ConnectAsync,
                            // which runs after construction, observes the token.
                            webSocket.Dispose();
                            return;
                        }
                        catch (Exception e)
                        {
                            errEx = e;
                            errCode = 1;
                        }
                        // If cancellation has not been requested, a normal close is tried first.
                        // If that close throws, its exception is reported as-is and the original
                        // connect error is dropped. Otherwise the connect error is wrapped and
                        // reported.
                        if (errCode == 1)
                        {
                            Exception ex = errEx;
                            if (webSocket != null)
                            {
                                try
                                {
                                    if (myServerConnection.myCts != null && !myServerConnection.myCts.IsCancellationRequested)
                                    {
                                        await webSocket.CloseAsync(System.Net.WebSockets.WebSocketCloseStatus.NormalClosure,
                                            "Connecting to ELJ failed!",
                                            myServerConnection.myCts.Token);
                                    }
                                }
                                catch (Exception e)
                                {
                                    myServerConnection.OnCommunicationError(e);
                                    webSocket.Dispose();
                                    return;
                                }
                            }
                            // The wrapping makes the reported error carry the ConnectException
                            // type, which sets a failed connect apart from a failure on an
                            // established link.
                            ex = new ConnectionWatcher.ConnectException(ex);
                            myServerConnection.OnCommunicationError(ex);
                            webSocket.Dispose();
                            return;
                        }
                        // The send loop below and MyReceiver read
                        // myServerConnection.myClientWebSocket, not the local variable. Whenever
                        // that field is not Open, both loops exit at once.
                        myServerConnection.OnSocketConnected(webSocket);
                        try
                        {
                            // A failure to start the receiver is reported, and the sender ends
                            // without sending anything.
                            myServerConnection.myReceiver = new MyReceiver(myServerConnection);
                            myServerConnection.myReceiver.Start();
                        }
                        catch (Exception e)
                        {
                            myServerConnection.OnCommunicationError(e);
                            return;
                        }
                        try
                        {          
                            // Cancellation and a socket that has left the Open state are both
                            // normal exits, and neither is reported as an error.
                            while (!myServerConnection.myCts.IsCancellationRequested)
                            {
                                if (myServerConnection.myClientWebSocket?.State != System.Net.WebSockets.WebSocketState.Open) { break; }
                                byte[] message;
                                // The queue is polled, not waited on. When it is empty the loop
                                // sleeps 10 ms, so a newly queued message can wait about that long
                                // plus scheduling time before it is sent.
                                if (myServerConnection.mySendQueue.TryDequeue(out message))
                                {
                                    // Frame layout is a 4-byte big-endian length followed by the
                                    // payload. HostToNetworkOrder swaps the bytes on little-endian
                                    // hosts, so GetBytes yields network order. For example, a
                                    // 300-byte message gets the prefix 00 00 01 2C and is sent as
                                    // one 304-byte binary message marked as its end.
                                    byte[] encBuff = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(message.Length));
                                    var p = new byte[4 + message.Length];
                                    Array.Copy(encBuff, p, 4);
                                    Array.Copy(message, 0, p, 4, message.Length);
                                    await myServerConnection.myClientWebSocket.SendAsync(new ArraySegment<byte>(p), System.Net.WebSockets.WebSocketMessageType.Binary, true,
                                        myServerConnection.myCts.Token);
                                }
                                else
                                {
                                    // Task.Delay has no token, so a cancellation during the sleep
                                    // is noticed at the next loop check.
                                    await Task.Delay(10);
                                }
                            }
                            return;
                        }
                        catch (OperationCanceledException)
                        {
                            // SendAsync observes myCts, so a shutdown during a send ends here
                            // quietly.
                            return;
                        }
                        catch (Exception e)
                        {
                            // Any other send error is reported and ends the sender. The receiver
                            // keeps running until its own exit condition is met.
                            myServerConnection.OnCommunicationError(e);
                            return;
                        }
                    }
                    finally
                    {
                        // Runs on every exit path, including the early returns after a failed
                        // connect.
                        logger.info("Sender task (S) #" + Convert.ToString(myServerConnection.myId) + " exiting.");
                    }
                }
            }

            /// <summary>
            /// Reads whole WebSocket messages, checks their length prefix and posts the payload to
            /// the message queue, where it is processed outside this task.
            /// </summary>
            protected internal class MyReceiver
            {
                public Task receiverTask;
                private readonly WebSocketServerConnection myServerConnection;

                public MyReceiver(WebSocketServerConnection webSocketServerConnection)
                {
                    this.myServerConnection = webSocketServerConnection;
                }

                public void Start()
                {
                    receiverTask = Task.Run(() => Run());
                }

                public async Task Run()
                {
                    // A 128 KiB buffer is reused for every read. A message larger than the buffer
                    // arrives over several ReceiveAsync calls and is collected in the
                    // MemoryStream.
                    var buffer = new byte[1024 * 128];
                    try
                    {
                        // If myClientWebSocket is null, the null-conditional gives null, which is
                        // not Open, so the loop ends.
                        while (!myServerConnection.myCts.IsCancellationRequested
                               && myServerConnection.myClientWebSocket?.State == System.Net.WebSockets.WebSocketState.Open)
                        {
                            // A fresh stream for each message keeps the fragments of one message
                            // from mixing with the next.
                            using (var ms = new MemoryStream())
                            {
                                System.Net.WebSockets.WebSocketReceiveResult result;
                                do
                                {
                                    result = await myServerConnection.myClientWebSocket.ReceiveAsync(new ArraySegment<byte>(buffer),
                                        myServerConnection.myCts.Token);
                                    // Only binary fragments are kept. Text messages are read to
                                    // their end and then dropped.
                                    if (result.MessageType == System.Net.WebSockets.WebSocketMessageType.Binary)
                                    {
                                        ms.Write(buffer, 0, result.Count);
                                    }
                                }
                                while (!result.EndOfMessage);
                                
                                
                                // When the server closes, the close handshake is answered unless
                                // shutdown has already started, and receiving stops. The sender's
                                // loop exits once the state is no longer Open.
                                if (result.MessageType == System.Net.WebSockets.WebSocketMessageType.Close)
                                {
                                    if (myServerConnection.myCts != null && !myServerConnection.myCts.IsCancellationRequested)
                                    {
                                        await myServerConnection.myClientWebSocket.CloseAsync(
                                            System.Net.WebSockets.WebSocketCloseStatus.NormalClosure, "Closing web socket connection",
                                            myServerConnection.myCts.Token);
                                    }
                                    return;
                                }

                                if (result.MessageType == System.Net.WebSockets.WebSocketMessageType.Binary)
                                {
                                    var outBuffer = ms.ToArray();
                                    // A message shorter than the 4-byte prefix throws. The catch
                                    // below reports it, unless cancellation is in progress, and
                                    // the receiver ends.
                                    if (outBuffer.Length < 4)
                                        throw new Exception("Received packet block size is too small!");
                                    // The top byte of the prefix is the compressed flag and the
                                    // low 24 bits are the payload length. For example, bytes 01 00
                                    // 00 64 give a compressed 100-byte payload. An uncompressed
                                    // payload can therefore be at most 0xFFFFFF (16,777,215)
                                    // bytes, or it would be read as compressed.
                                    var blockSize = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(outBuffer, 0));
                                    var isCompressed = ((blockSize & 0xff000000) != 0);
                                    if (isCompressed) { blockSize &= 0x00ffffff; }
                                    // Counted once for each prefixed binary message, before the
                                    // size check, so a block that later fails the check is still
                                    // counted.
                                    myServerConnection.mySession.PacketReceived();
                                    byte[] data = new byte[outBuffer.Length - 4];
                                    Array.Copy(outBuffer, 4, data, 0, data.Length);
                                    // The payload length must match the prefix exactly. A mismatch
                                    // throws and ends the receiver after the error is reported.
                                    if (data.Length != blockSize)
                                        throw new Exception(string.Format(
                                            "Received packet block size ({0}) is different than expected ({1})!",
                                            data.Length, blockSize));
                                    // Posting moves block processing off the receive task. The
                                    // flag decides whether the compressed or the plain handler
                                    // gets the payload without its prefix.
                                    if (isCompressed)
                                        MessageQueuePoster.Post(new Action<byte[]>(myServerConnection.OnCompressedPacketBlockReceived), data);
                                    else
                                        MessageQueuePoster.Post(new Action<byte[]>(myServerConnection.OnPacketBlockReceived), data);
                                }
                            }
                        }
                        return;
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }
                    catch (Exception e)
                    {
                        // Errors raised after cancellation are expected during shutdown and are
                        // neither reported nor logged.
                        if (myServerConnection.myCts != null && !myServerConnection.myCts.IsCancellationRequested)
                        {
                            myServerConnection.OnCommunicationError(e);
                            logger.warn(string.Format("Exception in receiving thread: {0}", e));
                        }
                        return;
                    }
                    finally
                    {
                        logger.info("Receiver task (S) #" + Convert.ToString(myServerConnection.myId) + " exiting.");
                    }
                }
            }
        }
        #endregion WebSocketServerConnection

        #region SSLProxyServerConnection
        /// <summary>
        /// A ServerConnection over a plain TCP socket that is reached through an HTTP CONNECT
        /// tunnel on the system proxy or, failing that, directly.
        /// </summary>
        private class SSLProxyServerConnection : ServerConnection
        {
            private readonly McSession outerInstance;

            protected internal SSLProxyServerConnection(McSession outerInstance) : base(outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public SSLProxyServerConnection(McSession outerInstance, ServerConnectionListener serverConnectionListener, string cm, string address, int port, string username, string password, long cbid, bool keyIsPassword, bool isIMAF) : base(outerInstance)
            {
                this.outerInstance = outerInstance;
                myConnectionListener = serverConnectionListener;
                myCM = cm;
                // When ourAddressOverride is non-empty, it replaces the given address for every
                // connection built by this constructor.
                myAddress = (string.IsNullOrEmpty(ourAddressOverride)) ? address : ourAddressOverride;
                myPort = port;
                myUsername = username;
                myPassword = password;
                myCbid = cbid;
                myKeyIsPassword = keyIsPassword;
                myIsIMAF = false;
                // Each connection takes the next value of the shared counter as its id. The id
                // appears only in log lines.
                myId = ourServerConnectionIdCount++;
                logger.info("(Proxy) Server connection (S) #" + Convert.ToString(myId) + " created.");
                logger.info("Using address " + myAddress + ":" + myPort.ToString());
                // The constructor starts the sender thread at once, and that thread does the whole
                // connect sequence, so connecting begins as soon as the object exists.
                mySenderThread = new MySSLSenderThread(this);
                mySenderThread.Start();
            }

            /// <summary>
            /// Runs on the message queue, posted by RunnableAnonymousInnerClassHelper. The socket
            /// is stored before the terminate check so that TerminateSocketAndThreads can close it
            /// if Terminate ran while the connect was in progress.
            /// </summary>
            protected internal override void OnSocketConnected(Socket socket)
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
                // With IgnoreClientIP set, the login carries an empty local address instead of the
                // interface IP.
                outerInstance.myLocalAddress = IgnoreClientIP ? "" :  LanriLia.IOHelpers.IOHelpers.GetInterfaceIP(mySocket);
                logger.info("Got Interface IP: " + outerInstance.myLocalAddress);
                // The login packet is the first packet this connection queues once the socket is
                // up.
                SendPacket(FormLoginPacket(outerInstance.myLocalAddress, myUsername, myPassword, myCbid, myKeyIsPassword, myIsIMAF, outerInstance.mySymbolDirectMappingFile,
                    outerInstance.mySymbolReverseMappingFile, outerInstance.myAppName, outerInstance.myAppVer,
                    outerInstance.myAliasNamespace));
            }

            /// <summary>
            /// Asks the default WebRequest proxy which proxy it would use for a fixed https URL.
            /// Returns null when there is no proxy, when the URL bypasses the proxy, or on any
            /// error. As a side effect it can store Basic proxy credentials in ourCredentials,
            /// which the CONNECT handshake then uses.
            /// </summary>
            internal virtual Uri SSLProxyAddress
            {
                get
                {
                    try
                    {
                        logger.info("Getting Proxy address");

                        var target = new Uri("https://www.verisign.com/");
                        var webrequest = (HttpWebRequest) WebRequest.Create(target);
                        if (webrequest.Proxy == null)
                        {
                            logger.info("No Proxy");
                        }
                        else if (webrequest.Proxy.GetProxy(webrequest.RequestUri) != webrequest.RequestUri)
                        {
                                var proxyAddress = webrequest.Proxy.GetProxy(webrequest.RequestUri);
                                logger.info("Using proxy at " + proxyAddress.Host + ":" + proxyAddress.Port.ToString());

                                if (webrequest.Proxy.Credentials != null)
                                {
                                    // Only Basic credentials are asked for. When found, they
                                    // prefill ourCredentials, so the first CONNECT attempt can
                                    // authenticate without prompting.
                                    var credentials = webrequest.Proxy.Credentials.GetCredential(new Uri("https://www.verisign.com/"), "Basic");
                                    if (credentials != null)
                                    {
                                        logger.info("Found Basic credentials for user " + (credentials.UserName ?? "<null>"));
                                        ourCredentials = new Tuple<string, string>(credentials.UserName, credentials.Password);
                                    }
                                }
                                return proxyAddress;
                        }
                    }
                    catch (Exception e)
                    {
                        logger.error("", e);
                    }
                    return null;
                }
            }

            /// <summary>
            /// Sends an HTTP/1.0 CONNECT request on the given socket and reads the reply headers up
            /// to the blank line. Throws IOException unless the status line contains "200
            /// connection established". The stream does not own the socket (ownsSocket is false),
            /// so disposing it leaves the tunnel open for the sender.
            /// </summary>
            internal virtual void DoTunnelHandshake(Socket tunnel, string host, int port, string userName, string password)
            {
                logger.info("Do Tunnel Handshake");
                var s = new NetworkStream(tunnel, false);
                var reader = new NetworkBinaryReader(s);
                var writer = new NetworkBinaryWriter(s);
                logger.info("Do Tunnel Handshake 1");
                // For host h and port 443 the request line is "CONNECT h:443 HTTP/1.0".
                var connectCmd = "CONNECT " + host + ":" + port.ToString() + " HTTP/1.0\r\n";
                // The auth header is added only for a non-blank user name and a non-null password.
                // Its value is Base64 of "user:password"; for example "u:p" encodes to "dTpw".
                if (!string.IsNullOrWhiteSpace(userName) && password != null)
                {
                    var encodedAuth = Convert.ToBase64String(Encoding.ASCII.GetBytes(userName + ":" + password));
                    connectCmd += "Proxy-authorization: Basic " + encodedAuth + "\r\n";
                }
                connectCmd += "Host: " + host + " \r\nProxy-Connection: Keep-Alive\r\nPragma: No-Cache\r\n\r\n";
                var buf = new byte[0];
                try
                {
                    buf = Encoding.ASCII.GetBytes(connectCmd);
                }
                catch
                {
                }

                writer.Write(buf);
                writer.Flush();
                logger.info("Do Tunnel Handshake 2");
                var response = new byte[200];
                var idx = 0;
                var rcnt = 0;
                var isEndOfLine = false;
                // rcnt counts consecutive '\n' bytes, ignoring '\r', and two in a row mark the end
                // of the headers. Only the first line, at most 200 bytes, is kept. For example,
                // "HTTP/1.0 200 Connection established\r\n\r\n" leaves head as "HTTP/1.0 200
                // Connection established".
                while (rcnt < 2)
                {
                    var b = reader.ReadByte();
                    if (b == '\n')
                    {
                        isEndOfLine = true;
                        ++rcnt;
                    }
                    else if (b != '\r')
                    {
                        rcnt = 0;
                        if (!isEndOfLine && idx < response.Length)
                            response[idx++] = (byte) b;
                    }
                }
                var head = "";
                try
                {
                    head = Encoding.ASCII.GetString(response, 0, idx);
                    logger.info("Do Tunnel Handshake 3: " + head);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceError(string.Format("[Error]: {0}", e));
                }
                // The check ignores case. A 407 status line ends up in this IOException's message,
                // which is how MySSLSenderThread.Run spots a credentials request.
                if (head.ToLower().IndexOf("200 connection established") == -1)
                    throw new IOException("Unable to tunnel through proxy server. Proxy returns \"" + head + "\"");
                reader.Dispose();
                writer.Dispose();
                s.Dispose();
            }

            #region MyCredentialsNotifier

            /// <summary>
            /// Posted to the message queue so the modal dialog runs on that queue's thread. It
            /// hands the result to the waiting sender, or null if the user did not press OK.
            /// </summary>
            private class MyCredentialsNotifier : Runnable
            {
                private readonly SSLProxyServerConnection outerInstance;

                internal MySSLSenderThread mySender;

                internal MyCredentialsNotifier(SSLProxyServerConnection outerInstance, MySSLSenderThread sender)
                {
                    this.outerInstance = outerInstance;
                    mySender = sender;
                }

                public virtual void Run()
                {
                    // Any result other than OK, such as closing the window, passes null, which
                    // makes the sender give up on the proxy.
                    using (var dialog = new ProxyCredentialsDialog())
                    {
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            mySender.NotifyCredentialsAcquired(new Tuple<string, string>(dialog.Username, dialog.Password));
                        }
                        else
                        {
                            mySender.NotifyCredentialsAcquired(null);
                        }
                    }
                }
            }

            #endregion

            #region ProxyCredentialsDialog

            /// <summary>
            /// A minimal modal form for proxy credentials. It is TopMost and centred on screen.
            /// Only the OK button sets DialogResult.OK, and there is no cancel button, so closing
            /// the window is the only way to decline.
            /// </summary>
            protected class ProxyCredentialsDialog : Form
            {
                private System.ComponentModel.IContainer components;
                private Label label1;
                private Label label2;
                private TextBox txtUsername;
                private TextBox txtPassword;
                private Button btnOk;

                public ProxyCredentialsDialog()
                {
                    InitializeComponent();
                }

                /// <summary>
                /// Read after ShowDialog returns and before the using block disposes the form.
                /// </summary>
                public string Username
                {
                    get
                    {
                        return txtUsername.Text;
                    }
                }

                public string Password
                {
                    get
                    {
                        return txtPassword.Text;
                    }
                }

                protected override void Dispose(bool disposing)
                {
                    if (disposing && (components != null))
                    {
                        components.Dispose();
                    }
                    base.Dispose(disposing);
                }

                /// <summary>
                /// Designer-style layout. The password box masks input with '*', and the OK button
                /// closes the form with DialogResult.OK.
                /// </summary>
                private void InitializeComponent()
                {
                    label1 = new Label();
                    label2 = new Label();
                    txtUsername = new TextBox();
                    txtPassword = new TextBox();
                    btnOk = new Button();
                    SuspendLayout();
                    // 
                    // label1
                    // 
                    label1.AutoSize = true;
                    label1.Location = new System.Drawing.Point(37, 18);
                    label1.Name = "label1";
                    label1.Size = new System.Drawing.Size(59, 13);
                    label1.TabIndex = 0;
                    label1.Text = "Username:";
                    // 
                    // label2
                    // 
                    label2.AutoSize = true;
                    label2.Location = new System.Drawing.Point(37, 43);
                    label2.Name = "label2";
                    label2.Size = new System.Drawing.Size(57, 13);
                    label2.TabIndex = 1;
                    label2.Text = "Password:";
                    // 
                    // txtUsername
                    // 
                    txtUsername.Location = new System.Drawing.Point(122, 15);
                    txtUsername.Name = "txtUsername";
                    txtUsername.Size = new System.Drawing.Size(123, 21);
                    txtUsername.TabIndex = 2;
                    // 
                    // txtPassword
                    // 
                    txtPassword.Location = new System.Drawing.Point(122, 43);
                    txtPassword.Name = "txtPassword";
                    txtPassword.PasswordChar = '*';
                    txtPassword.Size = new System.Drawing.Size(123, 21);
                    txtPassword.TabIndex = 3;
                    // 
                    // btnOk
                    // 
                    btnOk.DialogResult = DialogResult.OK;
                    btnOk.Location = new System.Drawing.Point(202, 80);
                    btnOk.Name = "btnOk";
                    btnOk.Size = new System.Drawing.Size(75, 23);
                    btnOk.TabIndex = 4;
                    btnOk.Text = "OK";
                    btnOk.UseVisualStyleBackColor = true;
                    // 
                    // ProxyCredentialsDialog
                    // 
                    AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                    AutoScaleMode = AutoScaleMode.Font;
                    ClientSize = new System.Drawing.Size(289, 115);
                    Controls.Add(btnOk);
                    Controls.Add(txtPassword);
                    Controls.Add(txtUsername);
                    Controls.Add(label2);
                    Controls.Add(label1);
                    Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                        System.Drawing.GraphicsUnit.Point, ((byte) (0)));
                    FormBorderStyle = FormBorderStyle.FixedDialog;
                    MaximizeBox = false;
                    MinimizeBox = false;
                    Name = "ProxyCredentialsDialog";
                    ShowIcon = false;
                    StartPosition = FormStartPosition.CenterScreen;
                    Text = "Please Specify Proxy Credentials";
                    TopMost = true;
                    ResumeLayout(false);
                    PerformLayout();
                }
            }

            #endregion

            #region MySSLSenderThread

            /// <summary>
            /// Does the whole connect sequence (proxy tunnel, credentials prompt, direct fallback)
            /// on its own thread, then runs the batched send loop.
            /// </summary>
            protected internal class MySSLSenderThread : MySenderThread
            {
                private readonly SSLProxyServerConnection outerInstance;

                public MySSLSenderThread(SSLProxyServerConnection outerInstance) : base(outerInstance)
                {
                    this.outerInstance = outerInstance;
                }

                /// <summary>
                /// Both wrap the socket stream. The reader is handed to MyReceiverThread, and the
                /// writer is used only by the send loop in Run.
                /// </summary>
                internal NetworkBinaryWriter myWriter;
                internal NetworkBinaryReader myReader;

                /// <summary>
                /// Called from the dialog's thread. ourCredentials is set before the pulse, so the
                /// woken Run sees the result. The lock on this is the same monitor that Run waits
                /// on.
                /// </summary>
                public virtual void NotifyCredentialsAcquired(Tuple<string, string> credentials)
                {
                    ourCredentials = credentials;
                    lock (this)
                    {
                        Monitor.Pulse(this);
                    }
                }

                /// <summary>
                /// Order of work: find the proxy, then tunnel with credential retries, or connect
                /// directly. Then post OnSocketConnected, set up the streams and receiver, and loop
                /// sending batches. A failure at any stage is reported and ends the thread.
                /// </summary>
                public override void Run()
                {
                    try
                    {
                        var acquiredSocket = (Socket) null;
                        // The address is held in a StringBuilder that is never changed. It is only
                        // read back as a string.
                        var myAddressStr = new StringBuilder(outerInstance.myAddress);
                        try
                        {
                            logger.info("** Trying 443 proxy connection");
                            var proxyAddress = outerInstance.SSLProxyAddress;
                            if (proxyAddress != null)
                            {
                                logger.info("** Found Proxy Settings");

                                // Each pass opens a new socket to the proxy and tries the tunnel.
                                // Success breaks out of the loop. A 407 prompts for credentials
                                // and tries again. Any other failure throws ProxyException, which
                                // leads to the direct fallback. The loop repeats for as long as
                                // the proxy keeps answering 407 and the user keeps supplying
                                // credentials.
                                while (true)
                                {
                                    acquiredSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                                    acquiredSocket.Connect(proxyAddress.Host, proxyAddress.Port);

                                    // Sends that block longer than 60 seconds fail with an
                                    // exception.
                                    acquiredSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 60000);
                                    try
                                    {
                                        outerInstance.DoTunnelHandshake(acquiredSocket, myAddressStr.ToString(), outerInstance.myPort,
                                            ourCredentials == null ? null : ourCredentials.Item1, ourCredentials == null ? null : ourCredentials.Item2);

                                        logger.info("** Handshake finished");
                                        logger.info("** 443 proxy connection established");
                                        break;
                                    }
                                    catch (Exception e)
                                    {
                                        // A credentials request is recognised only by "407"
                                        // appearing in the exception text, which includes the
                                        // proxy's status line.
                                        if (e.ToString().IndexOf("407") != -1)
                                        {
                                            logger.info("** Proxy Credentials requested");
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
                                            // Cleared before posting, so a null after waking means
                                            // the user declined.
                                            ourCredentials = null;
                                            // The lock is held from before the Post until Wait
                                            // releases it. NotifyCredentialsAcquired has to take
                                            // the same lock before it can pulse, so its pulse
                                            // cannot arrive before Wait starts and be lost.
                                            lock (this)
                                            {
                                                MessageQueuePoster.Post(new Action(new MyCredentialsNotifier(outerInstance, this).Run));
                                                try
                                                {
                                                    Monitor.Wait(this);
                                                }
                                                catch (Exception)
                                                {
                                                }
                                            }
                                            // A declined prompt throws, which leads to the outer
                                            // catch and the direct connection attempt.
                                            if (ourCredentials == null)
                                            {
                                                throw new Exception("No Proxy credentials");
                                            }
                                        }
                                        else
                                        {
                                            throw new ProxyException("Proxy exception");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                throw new ProxyException("No Proxy");
                            }
                        }
                        catch (Exception e)
                        {
                            // Every proxy failure, including having no proxy at all, falls back to
                            // a direct connection to the same address and port.
                            logger.error("** 443 proxy connection failed", e);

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
                            try
                            {
                                logger.info("** Trying 443 direct connection");
                                acquiredSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                                acquiredSocket.Connect(myAddressStr.ToString(), outerInstance.myPort);
                                acquiredSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 60000);
                                logger.info("** 443 direct connection established to address " + acquiredSocket.RemoteEndPoint.ToString());
                            }
                            catch (Exception e1)
                            {
                                logger.error("** 443 direct connection failed", null);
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
                                // If the direct attempt fails too, the error is reported and the
                                // thread ends without ever starting a receiver.
                                outerInstance.OnCommunicationError(e1);
                                return;
                            }
                        }
                        // The socket is captured for the posted call. OnSocketConnected runs later
                        // on the message queue, concurrently with the stream and receiver setup
                        // below.
                        var threadSocket = acquiredSocket;
                        MessageQueuePoster.Post(new Action(new RunnableAnonymousInnerClassHelper(this, threadSocket).Run));
                        try
                        {
                            mySocketStream = new NetworkStream(acquiredSocket);
                            myReader = new NetworkBinaryReader(mySocketStream);
                            myWriter = new NetworkBinaryWriter(mySocketStream);
                            outerInstance.myReceiverThread = new MyReceiverThread(outerInstance, myReader);
                            outerInstance.myReceiverThread.Start();
                        }
                        catch (Exception e)
                        {
                            outerInstance.OnCommunicationError(e);
                            return;
                        }
                        // Under mySendQueueSync the loop waits while the queue is empty, then
                        // copies and clears the queue. The writes happen outside the lock, so
                        // producers are not blocked by network I/O. The quit flag is checked both
                        // before and after the wait, so the pulse from TerminateSocketAndThreads
                        // ends the loop.
                        try
                        {
                            while (true)
                            {
                                List<byte[]> messagesToSend = new List<byte[]>();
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
                                    for (var ptr = 0; ptr < outerInstance.mySendQueue.Count; ptr++)
                                    {
                                        messagesToSend.Add(outerInstance.mySendQueue[ptr]);
                                    }
                                    outerInstance.mySendQueue.Clear();
                                }
                                for (var i = 0; i < messagesToSend.Count; i++)
                                {
                                    var packetToSend = messagesToSend[i];
                                    // Empty packets are skipped before packetToSend[0] is read.
                                    if (packetToSend.Length == 0)
                                        continue;
                                    // When the session's myAuth is set, it is written ahead of the
                                    // length of each packet whose first byte is 7.
                                    if (outerInstance.outerInstance.myAuth != null && packetToSend[0] == 7)
                                    {
                                        myWriter.Write(outerInstance.outerInstance.myAuth);
                                    }
                                    myWriter.Write(packetToSend.Length);
                                    myWriter.Write(packetToSend);
                                }
                                // The stream is flushed once per batch, not once per packet.
                                myWriter.Flush();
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

                #region ProxyException

                /// <summary>
                /// Marks proxy failures. It is caught by the same outer catch as every other error,
                /// which leads to the direct connection attempt.
                /// </summary>
                private class ProxyException : Exception
                {
                    public ProxyException(string message) : base(message)
                    {
                    }
                }

                #endregion

                /// <summary>
                /// Carries the connected socket into OnSocketConnected when the call is posted to
                /// the message queue.
                /// </summary>
                private class RunnableAnonymousInnerClassHelper : Runnable
                {
                    private readonly MySSLSenderThread outerInstance;

                    private System.Net.Sockets.Socket acquiredSocket;

                    public RunnableAnonymousInnerClassHelper(MySSLSenderThread outerInstance, System.Net.Sockets.Socket acquiredSocket)
                    {
                        this.outerInstance = outerInstance;
                        this.acquiredSocket = acquiredSocket;
                    }

                    public virtual void Run()
                    {
                        outerInstance.outerInstance.OnSocketConnected(acquiredSocket);
                    }
                }
            }

            #endregion
        }
        #endregion SSLProxyServerConnection

        #region HTTPServerConnection
        private partial class HTTPServerConnection : ServerConnection
        {
            private readonly McSession outerInstance;
            /// <summary>
            /// Until this is true, SendPacket queues packets without pulsing. ServerAddress sets it
            /// and sends the pulse once the URL is known.
            /// </summary>
            internal bool myServerURLReceived = false;
            private MySenderThread mySenderThread;
            private MyReceiverThread myReceiverThread;
            internal string myURL;

            private NetworkBinaryReader myReader;

            /// <summary>
            /// Unlike the socket connection, the address here is used as given, with no override.
            /// The sender thread starts immediately.
            /// </summary>
            public HTTPServerConnection(McSession outerInstance, ServerConnectionListener serverConnectionListener, string address, int port, string username, string password, long cbid, bool isIMAF) : base(outerInstance)
            {
                this.outerInstance = outerInstance;
                myConnectionListener = serverConnectionListener;
                myAddress = address;
                myPort = port;
                myUsername = username;
                myPassword = password;
                myCbid = cbid;
                myIsIMAF = false;
                myId = ourServerConnectionIdCount++;
                logger.info("HTTP Server connection #" + Convert.ToString(myId) + " created.");
                mySenderThread = new MySenderThread(this);
                mySenderThread.Start();
            }

            /// <summary>
            /// The flags are set before teardown so that a later OnHTTPConnected skips dispatching
            /// its event and only tears down again.
            /// </summary>
            public override void Terminate()
            {
                myIsTerminated = true;
                myDispatchEvents = false;
                TerminateSocketAndThreads();
            }

            /// <summary>
            /// Adds the packet under mySendQueueSync and wakes the sender only once the server URL
            /// has been received.
            /// </summary>
            public override void SendPacket(byte[] packet)
            {
                logger.debug("Send Packet over HTTP, code = " + Convert.ToString(packet[0]));
                lock (mySendQueueSync)
                {
                    mySendQueue.Add(packet);
                    if (myServerURLReceived)
                    {
                        Monitor.Pulse(mySendQueueSync);
                    }
                }
            }

            /// <summary>
            /// The login here carries a null local address and keyIsPassword false, unlike the
            /// socket connection's login.
            /// </summary>
            protected internal virtual void OnHTTPConnected(NetworkBinaryReader reader)
            {
                myReader = reader;
                if (myDispatchEvents)
                    myConnectionListener.OnSocketConnected();
                if (myIsTerminated)
                {
                    TerminateSocketAndThreads();
                    return;
                }

                SendPacket(FormLoginPacket(null, myUsername, myPassword, myCbid, false, myIsIMAF, outerInstance.mySymbolDirectMappingFile,
                    outerInstance.mySymbolReverseMappingFile, outerInstance.myAppName, outerInstance.myAppVer,
                    outerInstance.myAliasNamespace));
            }

            /// <summary>
            /// Sets the quit flag and pulses under the lock, so a sender blocked in Wait wakes and
            /// exits. It then closes the reader. Exceptions during the close are ignored, since
            /// this is teardown.
            /// </summary>
            protected internal override void TerminateSocketAndThreads()
            {
                lock (mySendQueueSync)
                {
                    mySenderThreadShouldQuit = true;
                    Monitor.Pulse(mySendQueueSync);
                }

                try
                {
                    if (myReader != null)
                    {
                        logger.info("HTTP Server Connection #" + Convert.ToString(myId) + " closed.");
                        myReader.Close();
                        myReader = null;
                    }
                }
                catch (Exception)
                {
                }
            }

            public string ServerAddress
            {
                set
                {
                    if (value != null && !"".Equals(value))
                    {
                        try
                        {
                            var url = "http://" + value + (myPort != 80 ? ":" + myPort.ToString() : "") + "/MESData.dll?REQ";
                            myURL = url;
                            // The URL is stored before the flag is raised, and the pulse wakes a
                            // sender waiting for it.
                            myServerURLReceived = true;
                            lock (mySendQueueSync)
                            {
                                Monitor.Pulse(mySendQueueSync);
                            }
                        }
                        catch (Exception e)
                        {
                            logger.error("", e);
                        }
                    }
                }
            }

            /// <summary>
            /// Each call is one POST, and lock(this) lets only one request be built at a time. The
            /// body is the fixed "*DBC*" line, the password line, and then the length and bytes
            /// when a packet is given. A null packet sends only the two header lines. The response
            /// stream is returned, and closing it is left to the caller.
            /// </summary>
            internal virtual Stream SendPacketOverHttp(byte[] packet)
            {
                lock (this)
                {
                    var req = WebRequest.Create(myURL);
                    req.Method = "POST";
                    var writer = new NetworkBinaryWriter(req.GetRequestStream());
                    writer.Write(System.Text.Encoding.ASCII.GetBytes("*DBC*\r\n"));
                    writer.Write(System.Text.Encoding.ASCII.GetBytes(myPassword + "\r\n"));
                    if (packet != null)
                    {
                        writer.Write(packet.Length);
                        writer.Write(packet);
                    }
                    writer.Flush();
                    writer.Close();

                    return req.GetResponse().GetResponseStream();
                }
            }

            /// <summary>
            /// The setter changes myURL directly, without raising myServerURLReceived or pulsing
            /// the sender, unlike ServerAddress.
            /// </summary>
            internal string URL
            {
                get
                {
                    return myURL;
                }
                set
                {
                    myURL = value;
                }
            }

            #region MySenderThread

            private partial class MySenderThread
            {


                private System.Threading.Thread myThread;

                private readonly HTTPServerConnection outerInstance;

                public MySenderThread(HTTPServerConnection outerInstance)
                {
                    this.outerInstance = outerInstance;
                }

                public void Start()
                {
                    // The thread is a background thread, so it does not keep the process alive.
                    // Its Run method is not part of this class body.
                    myThread = new System.Threading.Thread(new ThreadStart(Run));
                    myThread.IsBackground = true;
                    myThread.Name = "HTTPSender";
                    myThread.Start();
                }
            }

            #endregion
        }
        #endregion HTTPServerConnection
    }
}
