using System;
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace EvbeRix
{
    /// <summary>
    /// The far end of a proxied client: a WebSocket connection to the target server. SendMessage passes a
    /// client's message on, in order; what the target answers is sent back to the client's socket.
    /// </summary>
    public class WSProxyClient : IDisposable
    {
        private readonly WebSocket myClientSocket;
        private readonly CancellationToken myToken;
        private readonly ClientWebSocket myTarget = new ClientWebSocket();
        private readonly Task myConnected;
        private readonly BlockingCollection<string> myOutgoing = new BlockingCollection<string>();

        public WSProxyClient(WebSocket clientSocket, Uri target, CancellationToken token)
        {
            myClientSocket = clientSocket;
            myToken = token;
            myConnected = myTarget.ConnectAsync(target, token);
            Task.Run(SendLoop);
            Task.Run(ReceiveLoop);
        }

        public void SendMessage(string message)
        {
            if (!myOutgoing.IsAddingCompleted)
                myOutgoing.Add(message);
        }

        private async Task SendLoop()
        {
            try
            {
                await myConnected.ConfigureAwait(false);
                foreach (string message in myOutgoing.GetConsumingEnumerable(myToken))
                {
                    var bytes = new ArraySegment<byte>(Encoding.UTF8.GetBytes(message));
                    await myTarget.SendAsync(bytes, WebSocketMessageType.Text, true, myToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                WSProxyWebServer.logger.warn("Proxy send ended: " + ex.Message);
            }
        }

        private async Task ReceiveLoop()
        {
            try
            {
                await myConnected.ConfigureAwait(false);
                string message;
                while ((message = await WSWebServer.ReceiveTextAsync(myTarget, myToken).ConfigureAwait(false)) != null)
                {
                    var bytes = new ArraySegment<byte>(Encoding.UTF8.GetBytes(message));
                    await myClientSocket.SendAsync(bytes, WebSocketMessageType.Text, true, myToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                WSProxyWebServer.logger.warn("Proxy receive ended: " + ex.Message);
            }
        }

        public void Dispose()
        {
            myOutgoing.CompleteAdding();
            myTarget.Abort();
            myTarget.Dispose();
        }
    }
}
