/*
 * Runs JSON-over-HTTP POST requests through a libcurl multi handle that the class drives itself.
 * Curl reports which sockets it wants watched and when its timer is due, and Run turns that into
 * Socket.Select calls and socket actions. _doit turns each request dictionary into an easy handle
 * plus a Context, stored under the raw easy pointer in _safeByUnsafe. Response bytes collect in
 * that Context, and Generate turns each received line into an Arrow record batch, a raw string,
 * parsed JSON or a status tuple. All curl work stays on the constructing thread; in non-blocking
 * multi mode, other threads park their dictionary in myXferDict and send its id as a loopback UDP
 * datagram, which Run picks up.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;
using System.Collections.Concurrent;
using CurlWrapper;
using static CurlWrapper.CurlNative;
using CurlWrapper.Enums;
using CurlWrapper.SafeHandles;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Linq;
using fastJSON;
using Apache.Arrow;
using Apache.Arrow.Ipc;

namespace GarnoZo
{
    /// <summary>
    /// Owns one curl multi handle, the socket-interest table that curl's callbacks keep up to date,
    /// and a loopback UDP socket for handoffs; every instance is tied to the thread that
    /// constructed it.
    /// </summary>
    public class Liberator : IDisposable
    {
        /// <summary>
        /// Turns an absolute deadline in microseconds since the Unix epoch into the microseconds
        /// left from now, clamped at zero, so a deadline already passed gives 0 rather than a
        /// negative value.
        /// </summary>
        public static int TimeoutMicros(long timeoutMuts)
        {
            long r = timeoutMuts - GetMuts();
            if (r < 0)
            {
                r = 0;
            }
            return (int)r;
        }
        static RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(Liberator));
        private static readonly DateTimeOffset UnixEpoch =
                new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);
        /// <summary>
        /// Microseconds since the Unix epoch in UTC: a tick is 100 ns, so dividing ticks by 10
        /// gives microseconds. Every deadline in this class, _timeoutMuts included, uses this
        /// scale.
        /// </summary>
        static public long GetMuts()
        {
            return (DateTimeOffset.UtcNow - UnixEpoch).Ticks / 10;
        }

        /// <summary>
        /// Captured in the constructor; Dispose, listener, Generate and the direct paths of Query
        /// and Datasets throw when the current managed thread id differs.
        /// </summary>
        int _creatingThreadId;

        /// <summary>
        /// Result of libcurl's global initialisation; written only by InitializeCurl and not read
        /// elsewhere in this class.
        /// </summary>
        private static CURLcode _global;

        /// <summary>
        /// Performs libcurl's process-wide initialisation and throws if it reports anything but OK;
        /// it belongs before any handle is created and pairs with DisposeCurl.
        /// </summary>
        public static void InitializeCurl()
        {
            if ((_global = CurlNative.Init(CURLglobal.ALL)) != CURLcode.OK)
            {
                throw new Exception("Could not initialize libcurl.");
            };
            logger.info("Started up libcurl");
        }
        public static void DisposeCurl()
        {
            logger.info("Shutting down libcurl");
            CurlNative.Cleanup();
        }

        bool _disposed = false;
        /// <summary>
        /// True makes Generate wait on sockets and stop once Run reports idle; false makes it poll
        /// once per pass, serve the handoff socket and yield status tuples until Shutdown.
        /// </summary>
        bool _blocking = true;
        SafeMultiHandle _multi;
        /// <summary>
        /// Maps the native easy pointer to its request Context; CheckMultiInfo finds finished
        /// transfers through it and Generate reads their buffered lines from it.
        /// </summary>
        Dictionary<IntPtr, Context> _safeByUnsafe;
        /// <summary>
        /// Defaults applied by _doit to any request dictionary lacking its own user or token; the
        /// base url prefixes every request path and is also parsed there for host and port.
        /// </summary>
        string _default_user;
        string _default_token;
        string _default_base_url;
        /// <summary>
        /// In-memory client certificate (sent as P12) and CA bundle, set on every easy handle
        /// created by _doit.
        /// </summary>
        CurlBlobManager _default_pfx;
        CurlBlobManager _default_ca;
        /// <summary>
        /// Shared by Dispose and the finalizer: releases the multi handle and closes the handoff
        /// socket.
        /// </summary>
        protected virtual void Cleanup()
        {
            _multi.Dispose();
            _threadSocket.Close();
        }

        /// <summary>
        /// The thread check runs before the disposed check, so even a repeated Dispose from another
        /// thread throws. Suppressing finalization after Cleanup keeps ~Liberator from running
        /// Cleanup a second time.
        /// </summary>
        public void Dispose()
        {
            if (Thread.CurrentThread.ManagedThreadId != _creatingThreadId)
            {
                throw new Exception("All Liberator methods must be called from constructing thread. In blocking=false mode, an exception is made for Query and Datasets calls in multi=true mode.");
            }
            if (_disposed)
            {
                return;
            }

            Cleanup();

            GC.SuppressFinalize(this);

            _disposed = true;
        }
        /// <summary>
        /// Runs Cleanup only when Dispose never completed.
        /// </summary>
        ~Liberator()
        {
            if (_disposed)
            {
                return;
            }

            Cleanup();
        }


        /// <summary>
        /// These fields keep the delegates passed to native curl reachable for as long as the
        /// instance lives; a delegate held only by native code could be collected by the garbage
        /// collector while curl still calls it.
        /// </summary>
        Multi.SocketCallback _watchThisSocket;
        Multi.TimerCallback _pokeCurlInTheFuture;
        Easy.SocketOptionHandler _socketOptionHandler;
        Easy.CloseSocketHandler _closeSocketHandler;
        Easy.OpenSocketHandler _openSocketHandler;
        /// <summary>
        /// For each curl socket handle: whether curl wants read readiness, whether it wants write
        /// readiness, and the managed Socket used in Select. OpenSocketHandler adds entries,
        /// WatchThisSocket updates the flags and CloseSocketHandler removes entries.
        /// </summary>
        Dictionary<IntPtr, (bool, bool, Socket)> _socketState = new Dictionary<IntPtr, (bool, bool, Socket)>();
        /// <summary>
        /// Absolute curl timer deadline in microseconds. Now plus 1,000,000,000 µs (1000 seconds)
        /// stands for no pending timer; it is used at start, when curl cancels its timer, and after
        /// each timeout action in Run.
        /// </summary>
        long _timeoutMuts = GetMuts() + 1000000000;
        /// <summary>
        /// Receive buffer size for handoff datagrams in Run; those datagrams carry only a small
        /// JSON object with an id or the shutdown flag.
        /// </summary>
        readonly int _maxChunkSize = 1400; // Typical MTU payload: 1500 - 20 (IP) - 8 (UDP)

        /// <summary>
        /// Inflates a zlib-wrapped buffer by skipping its two-byte header and four-byte Adler-32
        /// trailer and passing the raw deflate data in between to DeflateStream. For example, a
        /// 106-byte input decodes bytes 2 through 101, which is 100 bytes. Inputs shorter than 6
        /// bytes make the MemoryStream constructor throw.
        /// </summary>
        static byte[] Decompress(byte[] bytes)
        {
            using (var ms = new MemoryStream(bytes, 2, bytes.Length - 6))
            using (var to = new MemoryStream(bytes.Length * 2))
            using (var ds = new System.IO.Compression.DeflateStream(ms, System.IO.Compression.CompressionMode.Decompress))
            {
                ds.CopyTo(to);
                return to.ToArray();
            }
        }


        /// <summary>
        /// Curl's socket callback records what curl wants to wait for on sockfd. Each call replaces
        /// both flags rather than adding to them, so IN after INOUT leaves only read interest.
        /// REMOVE clears both flags but keeps the entry, and CloseSocketHandler drops the entry
        /// when curl closes the socket. The callback returns 0 to curl.
        /// </summary>
        public int WatchThisSocket(IntPtr easy, IntPtr sockfd, CURLpoll what, IntPtr userp, IntPtr socketp)
        {
            // Sockets opened through OpenSocketHandler are already in the table; any other handle
            // gets an entry holding a newly created Socket object. A REMOVE for a handle not in
            // the table fails at the indexer lookup below with a KeyNotFoundException.
            if (what != CURLpoll.REMOVE && !_socketState.ContainsKey(sockfd))
            {
                _socketState.Add(sockfd, (false, false,
                    new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)));
            }
            (var wantRead, var wantWrite, var handle) = _socketState[sockfd];

            wantRead = wantWrite = false;

            switch (what)
            {
                case CURLpoll.REMOVE:
                    break;
                case CURLpoll.IN:
                    wantRead = true;
                    break;
                case CURLpoll.INOUT: // Keep going, why not
                    wantWrite = true;
                    wantRead = true;
                    break;
                case CURLpoll.OUT:
                    wantWrite = true;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("what");
            }

            _socketState[sockfd] = (wantRead, wantWrite, handle);

            return 0;
        }
        /// <summary>
        /// Curl's timer callback converts the requested delay in milliseconds into the absolute
        /// microsecond deadline that Run checks. For example, timeoutMs = 250 gives now + 250,000
        /// µs, and 0 makes the deadline due on the next Run. A negative value, which curl uses to
        /// cancel the timer, resets the deadline to the far-off no-timer value.
        /// </summary>
        private int PokeCurlInTheFuture(IntPtr multiHandle, int timeoutMs, IntPtr userp)
        {
            _timeoutMuts = GetMuts() + (timeoutMs * 1000);
            if (timeoutMs < 0)
            {
                _timeoutMuts = GetMuts() + 1000000000;
            }

            return 0;
        }

        /// <summary>
        /// Drains curl's queue of finished transfers after each socket action. For each one it
        /// detaches and disposes the easy handle and frees its header and resolve lists. It then
        /// appends the bytes in partialLine as a final line, so Generate still sees data after the
        /// last newline (an empty final line when there is none), and marks the Context completed
        /// so Generate removes it later. A message other than DONE, or an easy pointer not in
        /// _safeByUnsafe, throws.
        /// </summary>
        void CheckMultiInfo()
        {
            IntPtr message;
            int pending = 0;
            while ((message = Multi.InfoRead(_multi, ref pending)) != IntPtr.Zero)
            {

                var m = (Multi.CURLMsg)Marshal.PtrToStructure(message, typeof(Multi.CURLMsg));

                if (m.msg != CURLMSG.DONE)
                {
                    throw new Exception(String.Format("Unexpected curl_multi_info_read result message: {0}.", m.msg));
                }

                var context = _safeByUnsafe[m.easy_handle];
                Multi.RemoveHandle(_multi, context.easy);
                Slist.FreeAll(context.headers);
                Slist.FreeAll(context.resolve);
                context.easy.Dispose();
                context.lines.Add(context.partialLine.ToArray());
                context.completed = true;

            }
        }

        // Called by CURL
        public IntPtr OpenSocketHandler(IntPtr clientp, Easy.CurlSockType purpose, ref Easy.CurlSockaddr address)
        {
            // Curl's open-socket callback opens and connects the TCP socket itself instead of
            // letting curl do so; any other address family gets IntPtr.Zero.
            if (address.family != 2) // We just want our own support for IPv4
            {
                return IntPtr.Zero;

            }
            if (address.addr.sa_data.Length < 6) // We should have at least port + IP
            {
                return IntPtr.Zero;
            }
            // sa_data holds the port in network byte order, followed by the four IPv4 octets. For
            // example, bytes 0x01 and 0xBB give (1 << 8) | 187 = 443.
            ushort PortBE = (ushort)(address.addr.sa_data[0] << 8 | address.addr.sa_data[1]);
            byte[] ipBytes = new byte[4]; // Extract IPv4 bytes
            System.Array.Copy(address.addr.sa_data, 2, ipBytes, 0, 4);
            IPAddress ip = new System.Net.IPAddress(ipBytes);


            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // The connect is blocking, so the connection exists before curl sees the socket, and
            // SocketOptionHandler then tells curl not to connect it again. WouldBlock and
            // InProgress are tolerated; any other socket error closes the socket and returns
            // IntPtr.Zero.
            s.Blocking = true;
            try
            {
                s.Connect(ip, PortBE);
            }
            catch (SocketException e)
            {
                if (e.SocketErrorCode != SocketError.WouldBlock
                    && e.SocketErrorCode != SocketError.InProgress)
                {
                    logger.warn("Socket connection error: " + e.Message);
                    s.Close();
                    return IntPtr.Zero;
                }
            }

            // Registered with no read or write interest; curl sets interest later through
            // WatchThisSocket, using the same handle value as the key.
            _socketState.Add(s.Handle, (false, false, s)); // Curl wants to assign an activity for this socket
            // Switched to non-blocking after the connect, since curl's multi interface performs
            // its reads and writes on non-blocking sockets.
            s.Blocking = false;
            return s.Handle;
        }
        public int SocketOptionHandler(IntPtr clientp, IntPtr curlfd, Easy.CurlSockType purpose)
        {
            // Makes curl skip its own connect step for sockets handed over by OpenSocketHandler.
            return 2; // CURL_SOCKOPT_ALREADY_CONNECTED
        }
        /// <summary>
        /// Curl's close-socket callback closes the managed Socket and forgets its interest flags.
        /// An unknown handle only logs a warning, and 0 is returned in both cases.
        /// </summary>
        public int CloseSocketHandler(IntPtr clientp, IntPtr item)
        {
            if (!_socketState.ContainsKey(item))
            {
                logger.warn(String.Format("CloseSocketHandler not found for {0} {1}", clientp, item)); // Ya not supposed to happen
                return 0;
            }

            (_, _, var socket) = _socketState[item];
            socket.Close();
            _socketState.Remove(item);
            return 0;
        }
        /// <summary>
        /// Handoff table for requests made from other threads in non-blocking multi mode. Query and
        /// Datasets store the dictionary under its id, and Run takes it out on the constructing
        /// thread; it is concurrent because the writers and the reader run on different threads.
        /// </summary>
        readonly ConcurrentDictionary<Guid, Dictionary<string, dynamic>> myXferDict = new ConcurrentDictionary<Guid, Dictionary<string, dynamic>>();
        /// <summary>
        /// Stream overload: copies the certificate and CA streams fully into memory, and with ca
        /// null no CA blob is set on requests. Binding the UDP socket to port 0 lets the OS pick a
        /// free loopback port, which is kept in _threadPort for senders. Only the multi-level
        /// socket and timer callbacks are installed here; the easy-level socket callbacks are
        /// attached per request in _doit.
        /// </summary>
        public Liberator(bool blocking = true,
                        Stream pfx = null,
                        Stream ca = null,
                        string base_url = null,
                        string user = null,
                        string token = null)
        {
            // we create a UDP listener used by background threads to reach this, the main thread
            _threadSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            _threadSocket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            var ep = _threadSocket.LocalEndPoint as IPEndPoint;
            _threadPort = ep.Port;
            _creatingThreadId = Thread.CurrentThread.ManagedThreadId;
            _default_user = user;
            _default_token = token;
            _default_base_url = base_url;
            if (pfx != null)
            {
                MemoryStream pfx_stream = new MemoryStream();
                pfx.CopyTo(pfx_stream);

                _default_pfx = new CurlBlobManager(pfx_stream.ToArray());
            }
            if (ca != null)
            {
                MemoryStream ca_stream = new MemoryStream();
                ca.CopyTo(ca_stream);

                _default_ca = new CurlBlobManager(ca_stream.ToArray());
            }


            _watchThisSocket = WatchThisSocket;
            _pokeCurlInTheFuture = PokeCurlInTheFuture;
            _socketOptionHandler = SocketOptionHandler;
            _closeSocketHandler = CloseSocketHandler;
            _openSocketHandler = OpenSocketHandler;
            _blocking = blocking;
            _multi = Multi.Init();
            if (_multi.IsInvalid)
            {
                throw new Exception("Could not init curl_multi handle.");
            }
            Multi.SetOpt(_multi,
                CURLMoption.SOCKETFUNCTION,
                _watchThisSocket);
            Multi.SetOpt(_multi,
                CURLMoption.TIMERFUNCTION,
                _pokeCurlInTheFuture);
            Multi.SetOpt(_multi,
                CURLMoption.PIPELINING,
                2);
            _safeByUnsafe = new Dictionary<IntPtr, Context>();
        }
        /// <summary>
        /// Byte-array overload: same setup as the Stream overload, except that with ca null it
        /// loads the embedded resource Liberator.cacert.pem, so every request made through an
        /// instance built this way carries a CA blob.
        /// </summary>
        public Liberator(bool blocking = true,
                        byte[] pfx = null,
                        byte[] ca = null,
                        string base_url = null,
                        string user = null,
                        string token = null)
        {
            // we create a UDP listener used by background threads to reach this, the main thread
            _threadSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            _threadSocket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            var ep = _threadSocket.LocalEndPoint as IPEndPoint;
            _threadPort = ep.Port;
            _creatingThreadId = Thread.CurrentThread.ManagedThreadId;
            _default_user = user;
            _default_token = token;
            _default_base_url = base_url;
            if (pfx != null)
            {
                _default_pfx = new CurlBlobManager(pfx);
            }
            if (ca != null)
            {
                _default_ca = new CurlBlobManager(ca);
            }
            else
            {
                // If that resource is absent, the returned stream is null and CopyTo throws, so
                // the constructor fails.
                using (Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Liberator.cacert.pem"))
                {
                    MemoryStream resource_stream = new MemoryStream();
                    stream.CopyTo(resource_stream);

                    _default_ca = new CurlBlobManager(resource_stream.ToArray());
                }
            }

            _watchThisSocket = WatchThisSocket;
            _pokeCurlInTheFuture = PokeCurlInTheFuture;
            _socketOptionHandler = SocketOptionHandler;
            _closeSocketHandler = CloseSocketHandler;
            _openSocketHandler = OpenSocketHandler;
            _blocking = blocking;
            _multi = Multi.Init();
            if (_multi.IsInvalid)
            {
                throw new Exception("Could not init curl_multi handle.");
            }
            Multi.SetOpt(_multi,
                CURLMoption.SOCKETFUNCTION,
                _watchThisSocket);
            Multi.SetOpt(_multi,
                CURLMoption.TIMERFUNCTION,
                _pokeCurlInTheFuture);
            Multi.SetOpt(_multi,
                CURLMoption.PIPELINING,
                2);
            _safeByUnsafe = new Dictionary<IntPtr, Context>();
        }
        /// <summary>
        /// Only requests built after this call see the new values, and any request dictionary that
        /// already holds user or token keeps its own.
        /// </summary>
        public void SetAuth(string username, string token)
        {
            _default_user = username;
            _default_token = token;
        }

        /// <summary>
        /// Stamps the caller's own dictionary with client_multi, client_raw, a fresh client_id and
        /// the query path. Blocking mode, or a non-multi call, runs _doit at once and must be on
        /// the constructing thread. A non-blocking multi call from another thread is deferred to
        /// the constructing thread and returns a Result holding only the id; its output later
        /// appears in Generate tuples tagged with that id.
        /// </summary>
        public Result Query(Dictionary<string, dynamic> dict, bool multi=false, bool raw=false)
        {

            Guid myId = Guid.NewGuid();
            dict["client_multi"] = multi;
            dict["client_raw"] = raw;
            dict["client_id"] = myId.ToString();
            dict["client_path"] = "/liberator/query";

            if (_blocking || multi==false) {
                if (Thread.CurrentThread.ManagedThreadId != _creatingThreadId)
                {
                    throw new Exception("All Liberator methods must be called from constructing thread. In blocking=false mode, an exception is made for Query and Datasets calls in multi=true mode.");
                }
                return _doit(dict);
            }
            // otherwise, we're not blocking yet using multi mode, so the request needs to go to the main thread
            if (Thread.CurrentThread.ManagedThreadId != _creatingThreadId) // not allowed to touch any Liberator structures directly
            {
                #pragma warning disable CS0612 // convert any stream parms to GCHandles
                // Each TextWriter is replaced by the hex form of a Normal GCHandle pointer; Run
                // parses the hex back and restores the writer from the handle before calling
                // _doit.
                if (dict.ContainsKey("debug_stream"))
                {
                    IntPtr handlePtr = GCHandle.ToIntPtr(GCHandle.Alloc((System.IO.TextWriter)dict["debug_stream"], GCHandleType.Normal));
                    dict["debug_stream"] = handlePtr.ToString("X");
                }
                if (dict.ContainsKey("warning_stream"))
                {
                    IntPtr handlePtr = GCHandle.ToIntPtr(GCHandle.Alloc((System.IO.TextWriter)dict["warning_stream"], GCHandleType.Normal));
                    dict["warning_stream"] = handlePtr.ToString("X");
                }
                #pragma warning restore
                // The dictionary must be in myXferDict before the datagram is sent, because Run
                // looks up the id as soon as it reads the datagram and skips ids it cannot find.
                myXferDict[myId] = dict;
                var marshal = new Dictionary<string, dynamic>();
                marshal["id"] = myId.ToString();
                string jMarshal = JSON.Instance.ToJSON(marshal);
                logger.trace("sending " + jMarshal);
                byte[] passback = Encoding.UTF8.GetBytes(jMarshal);
                // Each call opens its own UDP socket connected to the loopback port bound in the
                // constructor; the datagram carries only the id.
                var client = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                client.Connect(new IPEndPoint(IPAddress.Loopback, _threadPort));
                client.Send(passback);
                return new Result(myId);
            }
            // A non-blocking multi call made on the constructing thread needs no handoff and
            // registers its transfer directly.
            return _doit(dict);
        }
        /// <summary>
        /// Same dispatch as Query, for the datasets path; a null dictionary becomes an empty one,
        /// so a call with no arguments works.
        /// </summary>
        public Result Datasets(Dictionary<string, dynamic> dict=null, bool multi=false, bool raw=false)
        {
            if (dict == null)
                dict = new Dictionary<string, dynamic>();

            Guid myId = Guid.NewGuid();
            dict["client_multi"] = multi;
            dict["client_raw"] = raw;
            dict["client_id"] = myId.ToString();
            dict["client_path"] = "/liberator/datasets";


            if (_blocking || multi == false)
            {
                if (Thread.CurrentThread.ManagedThreadId != _creatingThreadId)
                {
                    throw new Exception("All Liberator methods must be called from constructing thread. In blocking=false mode, an exception is made for Query and Datasets calls in multi=true mode.");
                }

                return _doit(dict);
            }
            // otherwise, we're not blocking yet using multi mode, so the request needs to go to the main thread
            if (Thread.CurrentThread.ManagedThreadId != _creatingThreadId) // not allowed to touch any Liberator structures directly
            {
                #pragma warning disable CS0612 // convert any stream parms to GCHandles
                // Same GCHandle encoding, and the same order of storing in myXferDict before
                // sending, as in Query.
                if (dict.ContainsKey("debug_stream"))
                {
                    IntPtr handlePtr = GCHandle.ToIntPtr(GCHandle.Alloc((System.IO.TextWriter)dict["debug_stream"], GCHandleType.Normal));
                    dict["debug_stream"] = handlePtr.ToString("X");
                }
                if (dict.ContainsKey("warning_stream"))
                {
                    IntPtr handlePtr = GCHandle.ToIntPtr(GCHandle.Alloc((System.IO.TextWriter)dict["warning_stream"], GCHandleType.Normal));
                    dict["warning_stream"] = handlePtr.ToString("X");
                }
                #pragma warning restore
                myXferDict[myId] = dict;
                var marshal = new Dictionary<string, dynamic>();
                marshal["id"] = myId.ToString();
                var jMarshal = JSON.Instance.ToJSON(marshal);
                var passback = Encoding.UTF8.GetBytes(jMarshal);
                var client = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                client.Connect(new IPEndPoint(IPAddress.Loopback, _threadPort));
                client.Send(passback);
                return new Result(myId);
            }
            return _doit(dict);
        }
        /// <summary>
        /// Turns a request dictionary into a registered curl transfer. It fills in system and
        /// default credentials, plus, for queries, compress (default true) and json_xfer (true only
        /// when stats is a string); it then consumes the client_* keys. A non-multi call finishes
        /// within this method, returning a lazy Generate sequence, a raw string or a parsed
        /// dictionary. A multi call returns only the id, and its output comes through Generate.
        /// </summary>
        public Result _doit(Dictionary<string, dynamic> dict)
        {
            // Datasets requests only get system and credentials; compress and json_xfer stay unset
            // unless the caller supplied them, so compress below is false by default for them.
            if (dict.ContainsKey("client_path") && dict["client_path"] == "/liberator/datasets")
            {
                if (dict == null)
                    dict = new Dictionary<string, dynamic>();
                dict["system"] = "API";
                if (_default_user != null && !dict.ContainsKey("user"))
                    dict["user"] = _default_user;
                if (_default_token != null && !dict.ContainsKey("token"))
                    dict["token"] = _default_token;
            }
            else
            {
                dict["system"] = "API";
                if (_default_user != null && !dict.ContainsKey("user"))
                    dict["user"] = _default_user;
                if (_default_token != null && !dict.ContainsKey("token"))
                    dict["token"] = _default_token;
                if (!dict.ContainsKey("compress"))
                    dict["compress"] = true;
                if (!dict.ContainsKey("json_xfer"))
                    if (dict.ContainsKey("stats") && dict["stats"] is string)
                        dict["json_xfer"] = true;
                    else
                        dict["json_xfer"] = false;
            }

            var args = dict;
            bool multi = false;
            bool raw = false;
            Guid my_id;
            if (args.ContainsKey("client_multi"))
                #pragma warning disable CS0612
                multi = args["client_multi"];
                #pragma warning restore
            args.Remove("client_multi");
            if (args.ContainsKey("client_raw"))
                #pragma warning disable CS0612
                raw = args["client_raw"];
                #pragma warning restore
            args.Remove("client_raw");
            // Guid.Parse throws on a malformed id and the indexer throws when client_id or
            // client_path is absent; Query and Datasets always set both.
            my_id = Guid.Parse(args["client_id"]);
            args.Remove("client_id");
            // Plain string concatenation: a base url B gives B followed by /liberator/query, and a
            // null base leaves only the path.
            string path = _default_base_url + args["client_path"];
            args.Remove("client_path");

            // Non-multi requests are finished inside this call by iterating Generate, and a
            // non-blocking Generate only stops on a shutdown message, so they need blocking mode.
            if (!multi && !_blocking)
                throw new Exception("the default non-multi mode requires blocking mode");

            // This is read after the defaults above, so a query is marked compressed unless the
            // caller set compress to false.
            bool compress = args.ContainsKey("compress") && args["compress"];
            #pragma warning disable CS0612
            TextWriter warning_writer = args.ContainsKey("warning_stream") ? args["warning_stream"] : null;
            #pragma warning restore
            #pragma warning disable CS0612
            TextWriter debug_writer = args.ContainsKey("debug_stream") ? args["debug_stream"] : null;
            #pragma warning restore

            // jFire is the request body: a copy of args without warning_stream and abort, with
            // debug_stream reduced to a bool saying whether a writer was given. A string as_of is
            // turned into a long (for example "42" becomes 42), and back_to defaults to null
            // whenever as_of is present. The writers themselves stay local, in the Context.
            var jFire = new Dictionary<string, dynamic>(args);
            jFire.Remove("warning_stream");
            if (jFire.ContainsKey("debug_stream"))
                jFire["debug_stream"] = !(bool)(jFire["debug_stream"] == null);
            if (jFire.ContainsKey("abort"))
                jFire.Remove("abort");
            if (jFire.ContainsKey("as_of"))
            {
                if (jFire["as_of"] is string)
                    jFire["as_of"] = Int64.Parse(jFire["as_of"]);
                if (!jFire.ContainsKey("back_to"))
                    jFire["back_to"] = null;
            }
            string jFire_string = Newtonsoft.Json.JsonConvert.SerializeObject(jFire);
            var jLog = new Dictionary<string, dynamic>(jFire);
            // Only the logged copy hides the token; jFire still sends it.
            if (jLog.ContainsKey("token"))
                jLog["token"] = "***";
            logger.trace(Newtonsoft.Json.JsonConvert.SerializeObject(jLog));
            SafeEasyHandle easy = Easy.Init();
            Easy.SetOpt(easy, CURLoption.URL, path);
            Easy.SetOpt(easy, CURLoption.POSTFIELDSIZE, Encoding.ASCII.GetByteCount(jFire_string));
            // COPYPOSTFIELDS makes curl keep its own copy of the body, so jFire_string does not
            // have to outlive this call.
            Easy.SetOpt(easy, CURLoption.COPYPOSTFIELDS, jFire_string);
            // The header list is stored in the Context so CheckMultiInfo can free it when the
            // transfer ends.
            var headers = Slist.Append(SafeSlistHandle.Null, "Content-Type: application/json");
            Easy.SetOpt(easy, CURLoption.HTTPHEADER, headers.DangerousGetHandle());

            Uri uri;
            // Parse the URL
            try
            {
                // The base url is parsed again here because name resolution is done in managed
                // code rather than left to curl.
                uri = new Uri(_default_base_url);
            }
            catch (UriFormatException ex)
            {
                throw new ArgumentException("Invalid LIBERATOR_BASE_URL format.", ex);
            }

            string hostname = uri.Host;
            int port = uri.Port;

            // Resolve the hostname to IP addresses
            IPAddress[] ipAddresses;
            try
            {
                ipAddresses = Dns.GetHostAddresses(hostname);
            }
            catch (SocketException ex)
            {
                throw new InvalidOperationException($"Failed to resolve hostname '{hostname}'.", ex);
            }

            if (ipAddresses.Length == 0)
            {
                throw new InvalidOperationException($"No IP addresses found for hostname '{hostname}'.");
            }

            // Use the first IPv4 address
            IPAddress ip = ipAddresses.FirstOrDefault(addr => addr.AddressFamily == AddressFamily.InterNetwork);
            if (ip == null)
            {
                throw new InvalidOperationException($"No IPv4 address found for hostname '{hostname}'.");
            }

            // The RESOLVE entry host:port:address pins curl to the first IPv4 address found. For
            // example, host h on port 443 becomes "h:443:" followed by that address, which matches
            // OpenSocketHandler accepting only IPv4.
            var resolveList = Slist.Append(SafeSlistHandle.Null, $"{hostname}:{port}:{ip}");
            Easy.SetOpt(easy, CURLoption.RESOLVE, resolveList.DangerousGetHandle());

            // for_datasets is derived from the path suffix and decides how Generate interprets
            // every line of this transfer.
            Context context = new Context
            {
                headers = headers,
                easy = easy,
                id = my_id,
                resolve = resolveList,
                multi = multi,
                raw = raw,
                compress = compress,
                for_datasets = path.EndsWith("/datasets"),
                debug_stream = debug_writer,
                warning_stream = warning_writer
            };


            // A query with json_xfer is only supported on the non-multi path, which joins all of
            // its lines into one JSON document. The for_datasets test comes first, so datasets
            // requests never read json_xfer here.
            if (multi && !context.for_datasets && dict["json_xfer"])
            {
                throw new Exception("don't schedule Query with json_xfer=true for multi mode");
            }
            // dataHandler belongs to the Context, which stays reachable through _safeByUnsafe for
            // as long as curl can call it.
            Easy.SetOpt(easy, CURLoption.WRITEFUNCTION, context.dataHandler);
            Easy.SetOpt(easy, CURLoption.OPENSOCKETFUNCTION, _openSocketHandler);
            Easy.SetOpt(easy, CURLoption.CLOSESOCKETFUNCTION, _closeSocketHandler);
            Easy.SetOpt(easy, CURLoption.SOCKOPTFUNCTION, _socketOptionHandler);

            // The client certificate is passed from memory in PKCS#12 form.
            if (_default_pfx != null)
            {
                Easy.SetOpt(easy, CURLoption.SSLCERT_BLOB, _default_pfx.BlobPtr);
                Easy.SetOpt(easy, CURLoption.SSLCERTTYPE, "P12");
            }
            // PIPEWAIT lets the transfer wait for an existing connection it can share instead of
            // opening a new one.
            Easy.SetOpt(easy, CURLoption.PIPEWAIT, 1);
            Easy.SetOpt(easy, CURLoption.HTTP_VERSION, 5);


            if (_default_ca != null)
            {
                Easy.SetOpt(easy, CURLoption.CAINFO_BLOB, _default_ca.BlobPtr);
            }


            #pragma warning restore
            // Keyed by the native pointer, because that is what curl reports in
            // CURLMsg.easy_handle when the transfer finishes.
            _safeByUnsafe[easy.DangerousGetHandle()] = context;


            // AddHandle starts no data transfer on its own; the transfer moves forward only as Run
            // feeds socket and timeout actions to curl.
            Multi.AddHandle(_multi, easy);
            if (multi == false)
            {
                // A binary query returns an unstarted Generate sequence, so its transfer only
                // progresses while the caller enumerates it, one record batch per batch line.
                if (!context.for_datasets && !dict["json_xfer"])
                {
                    return new Result(Generate(false, false));
                }

                string outputString = "";
                // Forcing multi and raw makes Generate yield (completed, id, line text, ...)
                // tuples; in blocking mode the loop ends once Run reports nothing left to watch.
                foreach (var elt in Generate(true, true))
                {
                    (bool _, Guid? id, dynamic lineOrObj, Dictionary<IntPtr, (bool, bool, Socket)> __, long _) = elt;
                    // A line from any other transfer means a multi request is also in flight, and
                    // this loop would swallow its output, so it throws instead.
                    if (id != context.id)
                    {
                        throw new Exception("don't call non-multi queries while multi queries are pending");
                    }
                    outputString += lineOrObj + '\n';
                }
                if (raw)
                {
                    return new Result(outputString);
                }
                Dictionary<string, dynamic> response_dict;
                try
                {
                    // A parse failure becomes a dictionary with exception and type keys rather
                    // than being thrown, the same shape Generate produces for unparsable lines.
                    response_dict = JSON.Instance.Parse(outputString) as Dictionary<string, dynamic>;
                }
                catch (Exception ex)
                {
                    logger.warn("Error parsing json: " + outputString);
                    response_dict = new Dictionary<string, dynamic>
                {
                    { "exception", ex.Message },
                    { "type", "Error parsing response" }
                };
                }
                return new Result(response_dict);


            }
            // Multi requests return at once with their id; their lines reach callers through
            // Generate tuples.
            return new Result(context.id);
        }

        /// <summary>
        /// Callable from any thread. Run only notices the datagram while it listens on the handoff
        /// socket, which happens in non-blocking Generate, and there it makes Generate end.
        /// </summary>
        public void Shutdown()
        {
            var client = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            client.Connect(new IPEndPoint(IPAddress.Loopback, _threadPort));
            Dictionary<string, dynamic> marshal = new Dictionary<string, dynamic>();
            marshal["shutdown"] = true;
            string jMarshal = JSON.Instance.ToJSON(marshal);
            logger.trace("sending " + jMarshal);
            byte[] passback = Encoding.UTF8.GetBytes(jMarshal);
            client.Send(passback);
        }

        readonly Socket _threadSocket;
        readonly int _threadPort;
        /// <summary>
        /// Gives code on the constructing thread the loopback UDP socket on which handoff datagrams
        /// arrive.
        /// </summary>
        public Socket listener()
        {
            if (Thread.CurrentThread.ManagedThreadId != _creatingThreadId)
            {
                throw new Exception("All Liberator methods must be called from constructing thread. In blocking=false mode, an exception is made for Query and Datasets calls in multi=true mode.");
            }
            return _threadSocket;
        }

        // Must be called from main thread
        private int Run(bool wait, bool thread_listener=false)
        {

            // One step of the event loop. It returns 0 when no socket is watched and the curl
            // deadline is not yet due, -1 on a shutdown datagram, and 1 otherwise. thread_listener
            // adds the handoff socket to the read set.
            List<Socket> wantRead = new List<Socket>();
            List<Socket> wantWrite = new List<Socket>();
            HashSet<Socket> allSockets = new HashSet<Socket>();
            if (thread_listener)
            {
                wantRead.Add(_threadSocket);
                allSockets.Add(_threadSocket);
            }
            foreach ((var r, var w, var s) in _socketState.Values)
            {
                if (r)
                {
                    wantRead.Add(s);
                    allSockets.Add(s);
                }
                if (w)
                {
                    wantWrite.Add(s);
                    allSockets.Add(s);
                }
            }

            // This early return can never happen when thread_listener is set, because the handoff
            // socket is always in the read set, so non-blocking Generate never receives 0.
            if (wantRead.Count == 0 && wantWrite.Count == 0 && _timeoutMuts > GetMuts())
            {
                return 0;
            }

            if (wantRead.Count != 0 || wantWrite.Count != 0)
            {
                // With wait, Select blocks until the curl deadline: a deadline 300,000 µs away
                // becomes a 300000 timeout, and even the 1,000,000,000 no-timer value fits in an
                // int. Without wait it only polls. Select prunes both lists down to the sockets
                // that are ready.
                long timeoutMicros = wait ? _timeoutMuts - GetMuts() : 0;
                if (timeoutMicros < 0)
                {
                    timeoutMicros = 0;
                }
                Socket.Select(wantRead, wantWrite, null, (int)(timeoutMicros));
            }

            // The condition reads as (nothing ready) or (deadline passed). In either case the
            // deadline is reset before curl's timeout action runs, so curl's timer callback during
            // SocketAction can set a fresh one. When the deadline has passed, ready sockets wait
            // for the next Run, where Select reports them again because readiness persists.
            if (wantRead.Count == 0 && wantWrite.Count == 0 || GetMuts() > _timeoutMuts)
            {
                _timeoutMuts = GetMuts() + 1000000000;
                int running;
                Multi.SocketAction(_multi, SafeSocketHandle.Invalid, 0, out running);
                CheckMultiInfo();
            }
            else
            {
                // Each ready socket gets one socket action carrying IN, OUT or both, and
                // CheckMultiInfo runs after each one so finished transfers are marked promptly.
                foreach (Socket socket in allSockets)
                {
                    CURLcselect flags = 0;
                    if (wantRead.Contains(socket))
                    {
                        flags |= CURLcselect.IN;
                    }
                    if (wantWrite.Contains(socket))
                    {
                        flags |= CURLcselect.OUT;
                    }

                    if (flags != 0)
                    {
                        if (socket != _threadSocket)
                        {
                            int running;
                            Multi.SocketAction(_multi, (SafeSocketHandle)socket.Handle, flags, out running);
                            CheckMultiInfo();
                        }
                        else
                        {
                            byte[] buffer = new byte[_maxChunkSize];
                            int bytesReceived;
                            string msg;
                            Dictionary<string, dynamic> marshalled;
                            Guid my_id;
                            do
                            {
                                // Datagrams are read until one names an id still held in
                                // myXferDict. A shutdown datagram returns -1 at once, leaving any
                                // requests still waiting in the table.
                                bytesReceived = _threadSocket.Receive(buffer);
                                msg = Encoding.UTF8.GetString(buffer, 0, bytesReceived);
                                logger.trace("Run msg " + msg);
                                marshalled = (Dictionary<string, dynamic>)JSON.Instance.Parse(msg);
                                if (marshalled.ContainsKey("shutdown"))
                                {
                                    return -1;
                                }
                                my_id = Guid.Parse(marshalled["id"].ToString());
                            } while (!myXferDict.ContainsKey(my_id));
                            var dict = myXferDict[my_id];

                            logger.trace($"Run id: {my_id}");
                            myXferDict.TryRemove(my_id, out var _);
                            if (dict.ContainsKey("debug_stream"))
                            {
                                // Reverses the encoding done in Query and Datasets: the hex string
                                // becomes a GCHandle pointer, and the writer is taken from the
                                // handle's Target.
                                IntPtr handlePtr = new IntPtr(Convert.ToInt64(dict["debug_stream"], 16));
                                GCHandle handle = GCHandle.FromIntPtr(handlePtr);
                                dict["debug_stream"] = (TextWriter)handle.Target;
                            }
                            if (dict.ContainsKey("warning_stream"))
                            {
                                IntPtr handlePtr = new IntPtr(Convert.ToInt64(dict["warning_stream"], 16));
                                GCHandle handle = GCHandle.FromIntPtr(handlePtr);
                                dict["warning_stream"] = (TextWriter)handle.Target;
                            }

                            // _doit registers the deferred transfer on this thread; its Result is
                            // discarded because the requesting thread already holds the id.
                            _doit(dict);
                        }
                    }
                }
            }

            return 1;
        }

        // Must be called from main thread
        private int RunOnce()
        {
            // Blocking step: waits up to the curl deadline and does not listen on the handoff
            // socket.
            return Run(true, false);
        }
        private int RunNoWait()
        {
            // Non-blocking step: polls without waiting and also serves handoff datagrams.
            return Run(false, true);
        }

        //Must be called from main thread
        public IEnumerable<DynamicWrapper> Generate(bool force_multi=false, bool force_raw=false)
        {
            // Each pass runs one Run step, then turns every line buffered in each Context into
            // output items; in multi mode these are (completion flag, id, payload, socket-state
            // map, deadline) tuples. Blocking mode stops after the pass in which Run returns 0;
            // non-blocking mode keeps looping until a shutdown datagram.
            if (Thread.CurrentThread.ManagedThreadId != _creatingThreadId)
            {
                logger.warn(String.Format("Generate thread {0}, _creatingThreadId {1}", Thread.CurrentThread.ManagedThreadId, _creatingThreadId));
                throw new Exception("All Liberator methods must be called from constructing thread. In blocking=false mode, an exception is made for Query and Datasets calls in multi=true mode.");
            }
            while (true)
            {
                long timeoutMicros;
                if (!_blocking)
                {
                    timeoutMicros = 0;
                }
                else
                {
                    timeoutMicros = _timeoutMuts - GetMuts();
                }
                int rv = _blocking ? RunOnce() : RunNoWait();
                if (-1 == rv && !_blocking) {
                    yield break;
                }
                // Completed contexts are collected and removed after the loop, since a Dictionary
                // cannot change while it is enumerated; their remaining lines are still emitted in
                // this pass.
                List<IntPtr> keysToRemove = new List<IntPtr>();
                long yieldCount = 0;
                foreach (var kvp in _safeByUnsafe)
                {
                    Context context = kvp.Value;

                    if (context.completed)
                    {
                        keysToRemove.Add(kvp.Key);
                    }

                    for (int i = 0; i < context.lines.Count; i++)
                    {
                        // Only the last line buffered in this pass can carry the context's
                        // completed flag.
                        bool is_last_line_i = i == context.lines.Count -1;
                        string f = Encoding.UTF8.GetString(context.lines[i]);



                        RecordBatch recordBatch = null;


                        // Non-raw query responses are treated as a JSON array with one element per
                        // line, so opening and closing brackets and blank lines hold no data.
                        if (! context.raw && !force_raw && ! context.for_datasets)
                        {
                            char[] jsonSep = { ',', ' ', '\r', '\n' };
                            if (f == "" || f[0] == '[' || f[0] == ']') // no need to parse [, ], or possibly-blank (bc trailing , and \r\n)
                            {
                                // In non-blocking mode a skipped line that is the last in this
                                // pass still yields a tuple with a null payload, so a final "]"
                                // line passes on the completion status.
                                if (_blocking == true || is_last_line_i == false)
                                {
                                    continue;
                                }
                                yield return new DynamicWrapper((context.completed, context.id, (object)null, new Dictionary<IntPtr, (bool, bool, Socket)>(), 0));
                                yieldCount++;
                                continue;
                            }

                            Dictionary<string, dynamic> marshalled = new Dictionary<string, dynamic>();
                            try
                            {
                                // Trailing commas, spaces and line breaks are trimmed first; for
                                // example, {"log":"x"}, followed by CR LF parses as {"log":"x"}.
                                marshalled = JSON.Instance.Parse(f.TrimEnd(jsonSep)) as Dictionary<string, dynamic>;
                            }
                            catch (Exception ex)
                            {
                                marshalled = new Dictionary<string, dynamic>();
                                marshalled["exception"] = ex.Message;
                                // A line containing <html> gets " *" appended to its type, marking
                                // that the response was HTML rather than JSON.
                                marshalled["type"] = "Error parsing response" + (f.Contains("<html>") ? " *" : "");
                                logger.warn("Error parsing response: " + f);
                            }
                            if (marshalled.ContainsKey("batch"))
                            {
                                // batch holds a base64 Arrow IPC stream, zlib-deflated when
                                // compress was set; only the first record batch of each line is
                                // read.
                                var arrowBytesB64 = marshalled["batch"];
                                var arrowBytes = Convert.FromBase64String(arrowBytesB64.ToString());
                                var reader = new ArrowStreamReader(context.compress? Decompress(arrowBytes) : arrowBytes);
                                recordBatch = reader.ReadNextRecordBatch();
                            }
                            else
                            {
                                if (marshalled.ContainsKey("exception"))
                                {
                                    // Builds a brace-wrapped text of every key except exception,
                                    // with values from ToString and nulls as <null>; for example,
                                    // {exception: X, type: T} becomes {"type":T}.
                                    string everythingElse = "{";
                                    bool firstTime = true;
                                    foreach (var kvp2 in marshalled)
                                    {
                                        if (kvp2.Key == "exception")
                                        {
                                            continue;
                                        }
                                        if (! firstTime)
                                        {
                                            everythingElse += ", ";
                                        }
                                        everythingElse += "\"" + kvp2.Key + "\":" + (kvp2.Value == null? "<null>" : kvp2.Value.ToString());
                                        firstTime = false;
                                    }
                                    everythingElse += "}";

                                    // Non-blocking mode hands the parsed error dictionary to the
                                    // caller as the payload; blocking mode throws with the text
                                    // built above.
                                    if (_blocking == false)
                                    {
                                        bool more = is_last_line_i ? context.completed : false;
                                        yield return new DynamicWrapper((more, context.id, (context.raw | force_raw) ? (object)everythingElse : marshalled, new Dictionary<IntPtr, (bool, bool, Socket)>(), 0));
                                        continue;
                                    }
                                    throw new Exception(everythingElse);
                                }
                                // log text goes to the debug writer and warning text to the
                                // warning writer; a line with both only writes log, and without
                                // the matching writer the text is dropped.
                                if (marshalled.ContainsKey("log") && context.debug_stream != null)
                                {
                                    context.debug_stream.Write(marshalled["log"].ToString());
                                }
                                else if (marshalled.ContainsKey("warning") && context.warning_stream != null)
                                {
                                    context.warning_stream.Write(marshalled["warning"].ToString());
                                }
                                if (_blocking == true || is_last_line_i == false)
                                {
                                    continue;
                                }
                                // This status tuple holds the same _socketState dictionary object
                                // and the current deadline, unlike the other tuples, which hold an
                                // empty map and 0.
                                yield return new DynamicWrapper((is_last_line_i? context.completed : false, context.id, (object)null, _socketState, _timeoutMuts));
                                yieldCount++;
                                continue;
                            }
                        }
                        // In multi output, a non-raw datasets line is only parsed as JSON when it
                        // is the last line of this pass; earlier lines yield recordBatch, which is
                        // always null for datasets.
                        if (context.multi || force_multi)
                        {
                            // can't turn every single line to b64 - would double our space
                            if (is_last_line_i)
                            {
                                dynamic jsonObject = null;
                                // A blank line or invalid JSON leaves the payload null; invalid
                                // JSON is also logged.
                                if (!context.raw && !force_raw && context.for_datasets && !String.IsNullOrWhiteSpace(f))
                                {
                                    try
                                    {
                                        jsonObject = JSON.Instance.Parse(f);
                                    }
                                    catch
                                    {
                                        logger.warn("Received invalid json: " + f);
                                        jsonObject = null;
                                    }
                                }
                                yield return new DynamicWrapper((context.completed, context.id, (context.raw | force_raw) ? f : (context.for_datasets? jsonObject : recordBatch), new Dictionary<IntPtr, (bool, bool, Socket)>(), 0));
                            }
                            else
                            {
                                yield return new DynamicWrapper((false, context.id, (context.raw | force_raw) ? (object)f : recordBatch, new Dictionary<IntPtr, (bool, bool, Socket)>(), 0));
                            }
                        }
                        else if (context.raw | force_raw)
                        {
                            // Single-request mode yields bare items: the line text in raw mode,
                            // otherwise the record batch, which is null for datasets lines.
                            yield return new DynamicWrapper(f);
                        }
                        else
                        {
                            yield return new DynamicWrapper(recordBatch);
                        }
                        yieldCount++;
                    }
                    // Clearing after each pass keeps a line from being emitted twice.
                    context.lines.Clear();

                }
                foreach (var key in keysToRemove)
                {
                    _safeByUnsafe.Remove(key);
                }
                if (!_blocking)
                {
                    // When a pass produced nothing, a tuple with a null id still returns control
                    // to the non-blocking caller, together with the socket interests and the curl
                    // deadline.
                    if (yieldCount == 0)
                    {
                        yield return new DynamicWrapper((false, (Guid?)null, (object)null, _socketState, _timeoutMuts));
                    }
                }
                else if (rv == 0)
                {
                    // Lines gathered during the pass in which Run reported idle have already been
                    // emitted before the loop stops.
                    break;
                }
            }
            yield break;
        }
    }
}
