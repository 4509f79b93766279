using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ninja.WebSockets;
using RenviRio;

namespace EvbeRix
{
    /// <summary>
    /// Handles one text message from a client; the dictionaries are the server's per-client state: logged in,
    /// connection-info progress, and the proxy client of a proxied socket.
    /// </summary>
    public delegate Task WSMessageHandler(WebSocket socket, CancellationToken token, string message,
        Dictionary<WebSocket, bool> authClients, Dictionary<WebSocket, int> samlSenders, Dictionary<WebSocket, WSProxyClient> clients);

    /// <summary>
    /// The local WebSocket server of ELJWebSocketServer: it listens on this machine only, accepts WebSocket
    /// clients and passes each text message they send to the message handler. Dispose stops listening and
    /// closes every client.
    /// </summary>
    public class WSWebServer : IDisposable
    {
        public static readonly Logger logger = LoggerFactory.GetLogger(typeof(WSWebServer));

        /// <summary>Port of the running (non-proxy) server, 0 when none; the proxy server forwards to it.</summary>
        internal static int ourLocalPort;

        private readonly IWebSocketServerFactory myFactory;
        private readonly WSMessageHandler myHandler;
        private readonly IList<string> mySubProtocols;
        private readonly CancellationTokenSource myCancellation = new CancellationTokenSource();
        protected readonly object myLock = new object();
        private TcpListener myListener;
        private int myPort;

        public WSWebServer(IWebSocketServerFactory factory, WSMessageHandler handler, LocalIPProvider ipProvider, IList<string> subProtocols)
        {
            myFactory = factory;
            myHandler = handler;
            IPProvider = ipProvider;
            mySubProtocols = subProtocols ?? new List<string>();
            AuthenticatedClients = new Dictionary<WebSocket, bool>();
            TokensBySocket = new Dictionary<WebSocket, CancellationToken>();
            SamlSenders = new Dictionary<WebSocket, int>();
            ProxyClients = new Dictionary<WebSocket, WSProxyClient>();
        }

        public LocalIPProvider IPProvider { get; private set; }

        public bool IsRunning { get; private set; }

        public Dictionary<WebSocket, bool> AuthenticatedClients { get; private set; }

        public Dictionary<WebSocket, CancellationToken> TokensBySocket { get; private set; }

        public Dictionary<WebSocket, int> SamlSenders { get; private set; }

        public Dictionary<WebSocket, WSProxyClient> ProxyClients { get; private set; }

        /// <summary>
        /// Accepts clients on 127.0.0.1:port until the server is disposed (the pending accept then throws
        /// ObjectDisposedException).
        /// </summary>
        public async Task Listen(int port)
        {
            myListener = new TcpListener(IPAddress.Loopback, port);
            myListener.Start();
            myPort = port;
            IsRunning = true;
            OnListening(port);
            logger.info(GetType().Name + " listening on port " + port);
            try
            {
                while (!myCancellation.IsCancellationRequested)
                {
                    TcpClient client = await myListener.AcceptTcpClientAsync().ConfigureAwait(false);
                    Task.Run(() => ServeClient(client));
                }
            }
            finally
            {
                IsRunning = false;
                OnStopped(port);
            }
        }

        protected virtual void OnListening(int port)
        {
            ourLocalPort = port;
        }

        protected virtual void OnStopped(int port)
        {
            if (ourLocalPort == port)
                ourLocalPort = 0;
        }

        /// <summary>Called once a client's WebSocket is open, before its first message.</summary>
        protected virtual void OnClientConnected(WebSocket socket, CancellationToken token)
        {
        }

        private async Task ServeClient(TcpClient client)
        {
            CancellationToken token = myCancellation.Token;
            WebSocket socket = null;
            try
            {
                using (client)
                {
                    Stream stream = client.GetStream();
                    WebSocketHttpContext context = await myFactory.ReadHttpHeaderFromStreamAsync(stream, token).ConfigureAwait(false);
                    if (!context.IsWebSocketRequest)
                    {
                        logger.warn("Refused a connection that is not a WebSocket request");
                        return;
                    }
                    string subProtocol = context.WebSocketRequestedProtocols.FirstOrDefault(p => mySubProtocols.Contains(p));
                    socket = await myFactory.AcceptWebSocketAsync(context, new WebSocketServerOptions(TimeSpan.FromSeconds(60), subProtocol), token).ConfigureAwait(false);
                    lock (myLock)
                    {
                        AuthenticatedClients[socket] = false;
                        TokensBySocket[socket] = token;
                    }
                    OnClientConnected(socket, token);
                    string message;
                    while ((message = await ReceiveTextAsync(socket, token).ConfigureAwait(false)) != null)
                    {
                        await myHandler(socket, token, message, AuthenticatedClients, SamlSenders, ProxyClients).ConfigureAwait(false);
                    }
                    if (socket.State == WebSocketState.CloseReceived)
                        await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).ConfigureAwait(false);
                }
            }
            catch (Exception ex) when (ex is OperationCanceledException || ex is ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                logger.warn("WebSocket client ended: " + ex.Message);
            }
            finally
            {
                if (socket != null)
                {
                    WSProxyClient proxyClient;
                    lock (myLock)
                    {
                        AuthenticatedClients.Remove(socket);
                        TokensBySocket.Remove(socket);
                        SamlSenders.Remove(socket);
                        ProxyClients.TryGetValue(socket, out proxyClient);
                        ProxyClients.Remove(socket);
                    }
                    proxyClient?.Dispose();
                    socket.Dispose();
                }
            }
        }

        /// <summary>One whole text message, or null once the client closes.</summary>
        internal static async Task<string> ReceiveTextAsync(WebSocket socket, CancellationToken token)
        {
            var buffer = new ArraySegment<byte>(new byte[8192]);
            using (var message = new MemoryStream())
            {
                WebSocketReceiveResult result;
                do
                {
                    result = await socket.ReceiveAsync(buffer, token).ConfigureAwait(false);
                    if (result.MessageType == WebSocketMessageType.Close)
                        return null;
                    message.Write(buffer.Array, buffer.Offset, result.Count);
                }
                while (!result.EndOfMessage);
                return result.MessageType == WebSocketMessageType.Text ? Encoding.UTF8.GetString(message.ToArray()) : "";
            }
        }

        public void Dispose()
        {
            myCancellation.Cancel();
            myListener?.Stop();
            WebSocket[] sockets;
            lock (myLock)
            {
                sockets = TokensBySocket.Keys.ToArray();
            }
            foreach (WebSocket socket in sockets)
            {
                socket.Abort();
            }
        }
    }

    /// <summary>
    /// A WebSocket server whose clients are each paired with a WSProxyClient connected to the running local
    /// WSWebServer: their messages are passed on there, and that server's answers come back to them.
    /// </summary>
    public class WSProxyWebServer : WSWebServer
    {
        public static new readonly Logger logger = LoggerFactory.GetLogger(typeof(WSProxyWebServer));

        public WSProxyWebServer(IWebSocketServerFactory factory, WSMessageHandler handler, LocalIPProvider ipProvider, IList<string> subProtocols)
            : base(factory, handler, ipProvider, subProtocols)
        {
        }

        protected override void OnListening(int port)
        {
        }

        protected override void OnStopped(int port)
        {
        }

        protected override void OnClientConnected(WebSocket socket, CancellationToken token)
        {
            int target = ourLocalPort;
            if (target == 0)
            {
                logger.warn("No local WebSocket server runs, the proxied client gets no answers");
                return;
            }
            var client = new WSProxyClient(socket, new Uri("ws://127.0.0.1:" + target + "/"), token);
            lock (myLock)
            {
                ProxyClients[socket] = client;
            }
        }
    }
}
