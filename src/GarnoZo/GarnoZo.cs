/*
 * Wraps a Liberator client, built from a URL, a base64 pfx string, a username and a token, in
 * either a blocking mode or a background-loop mode. In loop mode the constructor starts a thread
 * that builds the Liberator and hands it back through the results queue. That thread then drives
 * Liberator.Generate, queues each tuple that carries a query id, and waits on the listener and
 * active sockets with Socket.Select between steps. Query and Datasets record the returned ids in
 * myQueries, which ReceiverStep clears as last chunks arrive, for callers that drive Generate
 * themselves. Shutdown stops the Liberator and joins the loop thread.
 */
using System.IO;
using System;
using System.IO.Compression;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Threading;
using System.Collections.Concurrent;
using Apache.Arrow;
using Apache.Arrow.Ipc;
using Apache.Arrow.Types;
using System.Linq;
using System.Net.Sockets;
using System.Dynamic;
using RenviRio;
namespace GarnoZo
{
    public class GarnoZo : IDisposable

    {
        static RenviRio.Logger logger = LoggerFactory.GetLogger(typeof(GarnoZo));
        private string myUrl;
        private byte[] myPfx;
        private string myUsername;
        private string myToken;
        private bool myBlocking;

        private Liberator myLiberator;
        private Thread myLiberatorThread;
        /// <summary>
        /// Carries the Liberator itself as its first item, then (isLast, id, data) tuples from the
        /// loop thread; adding is completed when Generate ends.
        /// </summary>
        private BlockingCollection<DynamicWrapper> myResultsQueue;

        /// <summary>
        /// Ids of queries started through Query or Datasets that have not yet delivered their last
        /// chunk.
        /// </summary>
        private HashSet<Guid> myQueries = new HashSet<Guid>();
        /// <summary>
        /// Blocks for each next item and ends only after the loop thread calls CompleteAdding. The
        /// constructor has already taken the Liberator item, so a consumer sees only result tuples.
        /// </summary>
        public IEnumerable<DynamicWrapper> GetReceivedData()
        {
            return myResultsQueue.GetConsumingEnumerable();

        }
        public GarnoZo(string url, string pfx, string username, string token)
        {
            myUrl = url;
            myPfx = Convert.FromBase64String(pfx);
            myUsername = username;
            myToken = token;
            myResultsQueue = new BlockingCollection<DynamicWrapper>();
            myLiberatorThread = new Thread(() =>
            {
                
                const bool BLOCKING = false;
                // Created on the loop thread so the Liberator's whole working life runs there; the
                // constructor waits for it below.
                var l = new Liberator(BLOCKING, myPfx, (byte[])null, myUrl, myUsername, myToken);
                myResultsQueue.Add(new DynamicWrapper(l));

                // Each step yields whether the chunk is the last one, its query id, its data, the
                // sockets to watch and a timeout.
                foreach (var (isLast, id, data, socketState, timeoutMicros) in l.Generate(false, false))
                {
                    if (id != null)
                    {
                        myResultsQueue.Add(new DynamicWrapper((isLast, id, data)));
                    }
                    List<Socket> readSockets = new(); // For server. 
                    List<Socket> writeSockets = new();
                    List<Socket> errSockets = new();

                    // Pass null for the error list; an empty list makes Select noticeably slower.
                    readSockets.Add(l.listener()); // listen for new connections.
                    foreach ((bool receive, bool send, Socket sock) in socketState.Values)
                    {
                        if (send) writeSockets.Add(sock);
                        if (receive) readSockets.Add(sock);
                    }
                    // Don't call select if both lists are empty. It's not an error, but it takes
                    // a millisecond to do the syscall, so it's better to save the effort.
                    if (readSockets.Count == 0 && writeSockets.Count == 0) continue;

                    // Waits until a watched socket is ready or the timeout passes; the lists are
                    // used only for waiting, and the filtered results are not read here.
                    Socket.Select(readSockets, writeSockets, null, Liberator.TimeoutMicros(timeoutMicros));
                }
                myResultsQueue.CompleteAdding();
            });
            myLiberatorThread.Name = "LiberatorLoop";
            myLiberatorThread.Start();
            // Blocks until the loop thread has built the Liberator; without this Take, myLiberator
            // could be used before it exists.
            var res = myResultsQueue.Take();
            myLiberator = (Liberator)res;

        }

        /// <summary>
        /// Builds a blocking Liberator on the calling thread, with no loop thread or results queue.
        /// The blocking flag is set so that QueryBlocking and DatasetsBlocking pass their check.
        /// </summary>
        public GarnoZo(string url, string pfx, string username, string token, bool blocking)
        {
            myUrl = url;
            myPfx = Convert.FromBase64String(pfx);
            myUsername = username;
            myToken = token;

            myBlocking = true;
            myLiberator = new Liberator(true, myPfx, (byte[])null, myUrl, myUsername, myToken);
        }

        public List<RecordBatch> QueryBlocking(Dictionary<string, dynamic> parms)
        {
            if (!myBlocking)
            {
                throw new Exception("Called QueryBlocking on non-blocking Liberator");
            }

            List<RecordBatch> results = new();
            // Each yielded wrapper is converted to a RecordBatch, and the list keeps them in
            // arrival order.
            foreach (DynamicWrapper d in myLiberator.Query(parms, false, false))
            {
                results.Add((RecordBatch)d);

            }
            return results;
        }
        /// <summary>
        /// Strips the two-byte zlib header and the four-byte Adler-32 trailer, because
        /// DeflateStream reads raw deflate only. Input shorter than 6 bytes makes the MemoryStream
        /// constructor throw. The output capacity of twice the input length is only a starting
        /// size.
        /// </summary>
        private static byte[] Decompress(byte[] bytes)
        {
            using (MemoryStream inf = new MemoryStream(bytes, 2, bytes.Length - 2 - 4))
            {
                using (MemoryStream outf = new MemoryStream(bytes.Length * 2))
                {
                    using (var defl = new System.IO.Compression.DeflateStream(inf, CompressionMode.Decompress))
                    {
                        defl.CopyTo(outf);

                        return outf.ToArray();

                    }
                }
            }
        }


        public Dictionary<string, dynamic> DatasetsBlocking(Dictionary<string, dynamic> parms)
        {
            if (!myBlocking)
            {
                throw new Exception("Called QueryBlocking on non-blocking Liberator");
            }

            Dictionary<string, dynamic> result = (Dictionary<string, dynamic>)myLiberator.Datasets(parms, false, false);
            // A result carrying an exception entry is logged and replaced by an empty dictionary,
            // so callers see no datasets rather than the error.
            if (result.ContainsKey("exception")) {
                logger.error(String.Format("Got exception when retrieving datasets: {0}", result["exception"]));
                return new Dictionary<string, dynamic>();
            }
            return result;
        }

        public IEnumerable<DynamicWrapper> Generate(bool force_multi=false, bool force_raw=false)
        {
            return myLiberator.Generate(force_multi, force_raw);
        }
        
        /// <summary>
        /// Runs one wait step for a caller that drives Generate itself. It selects on the given
        /// sockets and drops the id once that query's last chunk is seen. It returns false once no
        /// tracked queries remain.
        /// </summary>
        public bool ReceiverStep(bool isLast, Guid? id, Dictionary<IntPtr, (bool receive, bool send, Socket sock)> socketState, long timeoutMuts)
        {
            List<Socket> readSockets = new(); // For server. 
            List<Socket> writeSockets = new();
            List<Socket> errSockets = new();

            // Pass null for the error list; an empty list makes Select noticeably slower.
            foreach ((bool receive, bool send, Socket sock) in socketState.Values)
            {
                if (send) writeSockets.Add(sock);
                if (receive) readSockets.Add(sock);
            }
            // Don't call select if both lists are empty. It's not an error, but it takes
            // a millisecond to do the syscall, so it's better to save the effort.
            if (readSockets.Count != 0 || writeSockets.Count != 0)
                Socket.Select(readSockets, writeSockets, null, Liberator.TimeoutMicros(timeoutMuts));

            if (isLast && id != null)
                myQueries.Remove(id.Value);

            if (myQueries.Count == 0)
            {
                return false;
            }

            return true;
            
        }
        

        public void Shutdown()
        {
            if (myLiberator!=null)
            {
                myLiberator.Shutdown();
                // Join waits for the loop thread to end after Shutdown. In blocking mode
                // myLiberatorThread is null, so there is nothing to join.
                myLiberatorThread?.Join();
                // Clearing the fields makes a second Shutdown, or a Dispose after Shutdown, do
                // nothing.
                myLiberator = null;
                myLiberatorThread = null;
            }
        }

        public void Dispose()
        {
            Shutdown();
        }

        public void SetAuth(string username, string token)
        {
            // After Shutdown, new credentials are ignored.
            if (myLiberator != null)
            {
                myLiberator.SetAuth(username, token);
            }
        }
        public Result Query(Dictionary<string, dynamic> parms)
        {
            var g = myLiberator.Query(parms, true, false);
            // The returned Result is cast to Guid so the query is tracked until ReceiverStep sees
            // its last chunk.
            myQueries.Add((Guid)g);
            return g;
        }

        public Result Datasets(Dictionary<string, dynamic> parms)
        {
            var g = myLiberator.Datasets(parms, true, false);
            myQueries.Add((Guid)g);
            return g;
        }
    }
    
}
