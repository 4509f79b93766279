// Part of the servers' stand-ins (stubs/Servers): the HTTP listener the HTTP stand-ins share, on loopback at a
// port of its own choosing; each request's body is read (gunzipped when sent with Content-Encoding gzip) and handed
// to the stand-in's Handle.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace StandIns
{
    public abstract class HttpStandIn : IStandIn
    {
        private HttpListener _listener;

        protected HttpStandIn(StandInData data) { Data = data; }

        protected StandInData Data { get; }

        /// <summary>http://127.0.0.1:port/ once started.</summary>
        public string Address { get; private set; }

        public void Start()
        {
            var port = FreePort();
            Address = $"http://127.0.0.1:{port}/";
            _listener = new HttpListener();
            _listener.Prefixes.Add(Address);
            _listener.Start();
            Task.Run(Loop);
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                string body;
                var input = context.Request.InputStream;
                if (string.Equals(context.Request.Headers["Content-Encoding"], "gzip", StringComparison.OrdinalIgnoreCase))
                    input = new GZipStream(input, CompressionMode.Decompress);
                using (var reader = new StreamReader(input, context.Request.ContentEncoding ?? Encoding.UTF8))
                    body = reader.ReadToEnd();
                Handle(context, body);
            }
            catch (Exception ex)
            {
                try { Reply(context, 500, "text/plain", ex.Message); } catch (Exception) { }
            }
        }

        /// <summary>Answers one request; <paramref name="body"/> is its body as text.</summary>
        protected abstract void Handle(HttpListenerContext context, string body);

        protected static void Reply(HttpListenerContext context, int status, string contentType, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text ?? "");
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }

        public virtual void Dispose()
        {
            try { _listener?.Stop(); _listener?.Close(); } catch (ObjectDisposedException) { }
        }
    }
}
