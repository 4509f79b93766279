// Stand-in for the Ninja.WebSockets library, which no registry serves: the server side that ELJWebSocketServer's
// web servers use. It reads the client's HTTP upgrade request, answers it (RFC 6455 handshake) and hands the
// stream to the WebSocket of the System.Net.WebSockets.WebSocketProtocol package.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Ninja.WebSockets
{
    public interface IWebSocketServerFactory
    {
        Task<WebSocketHttpContext> ReadHttpHeaderFromStreamAsync(Stream stream, CancellationToken token = default(CancellationToken));

        Task<WebSocket> AcceptWebSocketAsync(WebSocketHttpContext context, WebSocketServerOptions options, CancellationToken token = default(CancellationToken));
    }

    /// <summary>What the client's opening HTTP request said.</summary>
    public class WebSocketHttpContext
    {
        public WebSocketHttpContext(bool isWebSocketRequest, IList<string> webSocketRequestedProtocols, string httpHeader, string path, Stream stream)
        {
            IsWebSocketRequest = isWebSocketRequest;
            WebSocketRequestedProtocols = webSocketRequestedProtocols;
            HttpHeader = httpHeader;
            Path = path;
            Stream = stream;
        }

        public bool IsWebSocketRequest { get; private set; }

        public IList<string> WebSocketRequestedProtocols { get; private set; }

        public string HttpHeader { get; private set; }

        public string Path { get; private set; }

        public Stream Stream { get; private set; }
    }

    public class WebSocketServerOptions
    {
        public WebSocketServerOptions()
        {
            KeepAliveInterval = TimeSpan.FromSeconds(60);
        }

        public WebSocketServerOptions(TimeSpan keepAliveInterval, string subProtocol)
        {
            KeepAliveInterval = keepAliveInterval;
            SubProtocol = subProtocol;
        }

        /// <summary>How often the server pings an idle client; zero turns pings off.</summary>
        public TimeSpan KeepAliveInterval { get; set; }

        /// <summary>The sub-protocol the server agrees to, one of those the client asked for; null for none.</summary>
        public string SubProtocol { get; set; }
    }

    public class WebSocketServerFactory : IWebSocketServerFactory
    {
        private const string MagicGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
        private const int MaxHeaderBytes = 16 * 1024;

        /// <summary>Reads the request up to the blank line that ends its header.</summary>
        public async Task<WebSocketHttpContext> ReadHttpHeaderFromStreamAsync(Stream stream, CancellationToken token = default(CancellationToken))
        {
            var header = new List<byte>();
            var one = new byte[1];
            while (!EndsWithBlankLine(header))
            {
                if (await stream.ReadAsync(one, 0, 1, token).ConfigureAwait(false) != 1)
                    throw new EndOfStreamException("The connection closed before the HTTP header ended.");
                header.Add(one[0]);
                if (header.Count > MaxHeaderBytes)
                    throw new InvalidDataException("The HTTP header is too long.");
            }
            string text = Encoding.UTF8.GetString(header.ToArray());
            Match request = Regex.Match(text, @"^GET\s+(\S+)\s+HTTP/1\.1", RegexOptions.IgnoreCase);
            bool isWebSocket = request.Success && Regex.IsMatch(text, @"^Upgrade:\s*websocket\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            IList<string> protocols = HeaderValue(text, "Sec-WebSocket-Protocol")?
                .Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToList() ?? new List<string>();
            return new WebSocketHttpContext(isWebSocket, protocols, text, request.Success ? request.Groups[1].Value : null, stream);
        }

        /// <summary>Answers the upgrade request with 101 and opens the server end of the WebSocket.</summary>
        public async Task<WebSocket> AcceptWebSocketAsync(WebSocketHttpContext context, WebSocketServerOptions options, CancellationToken token = default(CancellationToken))
        {
            string key = HeaderValue(context.HttpHeader, "Sec-WebSocket-Key");
            if (!context.IsWebSocketRequest || string.IsNullOrEmpty(key))
            {
                byte[] refusal = Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nConnection: close\r\n\r\n");
                await context.Stream.WriteAsync(refusal, 0, refusal.Length, token).ConfigureAwait(false);
                throw new WebSocketException(WebSocketError.NotAWebSocket, "Not a WebSocket upgrade request.");
            }
            string accept;
            using (var sha1 = SHA1.Create())
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key.Trim() + MagicGuid)));
            var response = new StringBuilder();
            response.Append("HTTP/1.1 101 Switching Protocols\r\n");
            response.Append("Connection: Upgrade\r\n");
            response.Append("Upgrade: websocket\r\n");
            response.Append("Sec-WebSocket-Accept: ").Append(accept).Append("\r\n");
            if (!string.IsNullOrEmpty(options.SubProtocol))
                response.Append("Sec-WebSocket-Protocol: ").Append(options.SubProtocol).Append("\r\n");
            response.Append("\r\n");
            byte[] bytes = Encoding.ASCII.GetBytes(response.ToString());
            await context.Stream.WriteAsync(bytes, 0, bytes.Length, token).ConfigureAwait(false);
            return WebSocketProtocol.CreateFromStream(context.Stream, true, options.SubProtocol, options.KeepAliveInterval);
        }

        private static bool EndsWithBlankLine(List<byte> b)
        {
            int n = b.Count;
            return n >= 4 && b[n - 4] == '\r' && b[n - 3] == '\n' && b[n - 2] == '\r' && b[n - 1] == '\n';
        }

        private static string HeaderValue(string header, string name)
        {
            Match m = Regex.Match(header, "^" + Regex.Escape(name) + @":\s*(.*?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            return m.Success ? m.Groups[1].Value : null;
        }
    }
}
