/*
 * Runs McSession's HTTP transport. A sender thread performs a CON handshake over HTTP, then passes
 * the response stream both to a receiver thread and to OnHTTPConnected. After that it loops,
 * posting queued client packets as REQ requests and merging runs of packets of the same type. The
 * receiver reads length-prefixed frames from that one long-lived response stream and posts each
 * frame to the session handlers through the message queue. The two threads share mySendQueue under
 * mySendQueueSync, the mySenderThreadShouldQuit flag and myServerURLReceived, which both gates
 * sending and decides between single-packet and block handling.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Management;
using System.Windows.Forms;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.serverstatus;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmafkit.util;
using com.dallezo.jmaf;
using com.dallezo.util;
using com.dallezo.jmaf.timebeacon;
using com.dallezo.jmaf.futureschain;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Threading;
using com.dallezo.jmaf.mapping;
using com.dallezo.jmaf.symbollists;
using com.dallezo.jmaf.symbolfundamentals;
using LanriLia.NetworkDataHandlers;
using LanriLia.Runnnable;
using System.Linq;
using System.Collections.Generic;

namespace com.dallezo.jmafkit.marketcenter
{
    public partial class McSession : ChartFacetBase, Session, ServerStatusSession, SessionFacet, ActiveRecordSession, SymbolPropertiesSession, TimeSalesSession, MarketDepthSession, SymbolInfoSession, ConnectionManagerSession, ActiveRecordMonitorSession, TimeBeaconSession, SynchronizedTimerListener, FuturesChainSession, MappingSession, SymbolListSession, SymbolFundamentalsSession, WithAdditionalRecordFieldValuesProviderSupport, SymbolStatusRecordSession
    {
        /// <summary>
        /// Operations the session performs on a transport connection; through the inherited
        /// interface the connection also takes synchronized timer callbacks.
        /// </summary>
        private interface IServerConnection : com.dallezo.util.SynchronizedTimerListener
        {
            void SendPacket(byte[] packet);
            void CloseSocket();
            void Terminate();
            void TerminateTimeout();
            string ConnectionDescription { get; }
        }

        private partial class HTTPServerConnection : ServerConnection
        {
            private partial class MySenderThread
            {
                /// <summary>
                /// Runs the handshake and then the send loop on this thread; the receiver runs on
                /// its own thread alongside the send loop. Any failure reports OnCommunicationError once and returns, and the
                /// finally block always logs the exit.
                /// </summary>
                public virtual void Run()
                {
                    // The outer try is there so the finally logs the exit on every return,
                    // including the early returns after a failed handshake.
                    try
                    {
                        // Declared outside the handshake try so the catch can close a reader that
                        // was opened before the failure.
                        NetworkBinaryReader inputStream = null;
                        try
                        {
                            // A null or empty address fails here, before any network call is made.
                            if (string.IsNullOrEmpty(outerInstance.myAddress))
                            {
                                throw new Exception("Undefined server address");
                            }
                            outerInstance.URL = "http://" + outerInstance.myAddress + (outerInstance.myPort != 80 ? ":" + Convert.ToString(outerInstance.myPort) : "") + "/MESData.dll?CON";
                            System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                            System.IO.BinaryWriter binaryWriter;
                            binaryWriter = new NetworkBinaryWriter(buffer);
                            // The handshake body is a zero byte followed by the ASCII text CON/
                            // and CRLF, built in memory and sent as one HTTP request.
                            binaryWriter.Write((byte)0);
                            binaryWriter.Write(Encoding.ASCII.GetBytes("CON/\r\n"));
                            binaryWriter.Flush();
                            binaryWriter.Close();
                            // The response stream of this request stays open and becomes the
                            // channel that all later server data arrives on.
                            inputStream = new NetworkBinaryReader(outerInstance.SendPacketOverHttp(buffer.ToArray()));
                            // The first 13 bytes of the response are read and thrown away. If the
                            // stream ends before all 13 arrive, the handshake fails with an
                            // IOException.
                            for (int n = 0; n < 13; ++n)
                            {
                                if (inputStream.Read() == -1)
                                {
                                    throw new System.IO.IOException("Firewall-fooling GIF Header is missing");
                                }
                            }
                            // After the handshake, every later packet is posted to the ?REQ form
                            // of the URL.
                            outerInstance.URL = "http://" + outerInstance.myAddress + (outerInstance.myPort != 80 ? ":" + Convert.ToString(outerInstance.myPort) : "") + "/MESData.dll?REQ";
                        }
                        catch (Exception exc)
                        {
                            // Errors from closing are swallowed so that the original exception is
                            // the one reported.
                            if (inputStream != null)
                            {
                                try
                                {
                                    inputStream.Close();
                                }
                                catch (Exception)
                                {
                                }
                            }
                            outerInstance.OnCommunicationError(exc);
                            return;
                        }
                        NetworkBinaryReader inputStreamY = inputStream;
                        // OnHTTPConnected is queued through MessageQueuePoster with the same
                        // reader, so it runs on whatever thread drains that queue and not on this
                        // one. It is posted before the receiver thread starts.
                        DalleZo.Utility.MessageQueuePoster.Post(new DalleZo.Utility.VoidFunction(new RunnableAnonymousInnerClassHelper(this, inputStreamY).Run));
                        try
                        {
                            // MyReceiverThread.Run is started on its own thread and loops until it
                            // throws. The send loop below runs alongside it.
                            outerInstance.myReceiverThread = new MyReceiverThread(outerInstance, inputStream);
                            // The thread is marked as background, so it does not keep the process
                            // alive on exit.
                            new System.Threading.Thread(outerInstance.myReceiverThread.Run) { IsBackground = true }.Start();
                        }
                        catch (Exception e1)
                        {
                            outerInstance.OnCommunicationError(e1);
                            return;
                        }
                        try
                        {
                            while (true)
                            {
                                // A fresh batch is collected on each round, so the HTTP sends
                                // happen outside the lock and producers are not blocked while they
                                // run.
                                FastVector packetsQueue = new FastVector();
                                lock (outerInstance.mySendQueueSync)
                                {
                                    // This check comes before waiting, so a quit request that
                                    // arrived while the last batch was being sent ends the loop
                                    // without blocking.
                                    if (outerInstance.mySenderThreadShouldQuit)
                                    {
                                        return;
                                    }

                                    // Sending waits until something is queued and
                                    // myServerURLReceived is true; packets queued before that stay
                                    // in mySendQueue. Monitor.Wait releases the lock while it
                                    // blocks and wakes only when mySendQueueSync is pulsed.
                                    while ((outerInstance.mySendQueue.Count == 0 || !outerInstance.myServerURLReceived) && !outerInstance.mySenderThreadShouldQuit)
                                    {
                                        System.Threading.Monitor.Wait(outerInstance.mySendQueueSync);
                                    }
                                    if (outerInstance.mySenderThreadShouldQuit)
                                    {
                                        return;
                                    }

                                    // The whole queue is moved into the batch and cleared under
                                    // the lock, so each packet is sent once and in queue order.
                                    for (var i = 0; i < outerInstance.mySendQueue.Count; i++)
                                        packetsQueue.Add(outerInstance.mySendQueue.ElementAt(i));

                                    outerInstance.mySendQueue.Clear();
                                }

                                // Runs of consecutive packets that share type byte 16, 17 or 50
                                // are merged into one post. For a batch [16a, 16b, 16c, 17d]
                                // starting at i=0, the scan ends with j=2. The merged packet holds
                                // 16, count 3 and the three bodies, and i is left at 2. The next
                                // round then sends 17d alone as a run of one.
                                for (int i = 0; i < packetsQueue.Size; i++)
                                {
                                    byte[] packet = (byte[])packetsQueue.ElementAt(i);
                                    // Recombining packets
                                    if ((packet[0] == 16 || packet[0] == 17 || packet[0] == 50))
                                    {
                                        int j;
                                        // The scan stops at the first packet with a different type
                                        // byte, or once the run holds 250 packets, so the count
                                        // fits in its single byte. After the --j below, j is the
                                        // index of the last packet in the run.
                                        for (j = i + 1; j < packetsQueue.Size && j - i < 250; ++j)
                                        {
                                            byte[] packet1 = (byte[])packetsQueue.ElementAt(j);
                                            if (packet[0] != packet1[0])
                                            {
                                                break;
                                            }
                                        }
                                        --j;
                                        if (j > i)
                                        {
                                            System.IO.MemoryStream byteBuffer = new System.IO.MemoryStream();
                                            NetworkBinaryWriter os = new NetworkBinaryWriter(byteBuffer);
                                            try
                                            {
                                                // Merged layout: the shared type byte, an extra zero
                                                // byte only for type 50, the packet count, then each
                                                // packet's bytes after its first two.
                                                os.Write(packet[0]);
                                                if (packet[0] == 50)
                                                {
                                                    os.Write((byte)0);
                                                }
                                                os.Write((byte)(j - i + 1));
                                                // This loop moves the outer index past the merged
                                                // packets. The --i after it leaves i on the last
                                                // merged packet, so the outer ++i lands on the first
                                                // packet not yet sent.
                                                for (; i <= j; ++i)
                                                {
                                                    byte[] packet1 = (byte[])packetsQueue.ElementAt(i);
                                                    os.Write(packet1, 2, packet1.Length - 2);
                                                }
                                                --i;
                                                os.Flush();

                                                packet = byteBuffer.ToArray();
                                            }
                                            catch (Exception)
                                            {
                                                throw;
                                            }
                                        }
                                    }
                                    // Each packet, merged or not, is a separate HTTP post. Its
                                    // response body is read to the end and discarded before the
                                    // stream is closed. Any exception leaves the loop through the
                                    // catch below.
                                    System.IO.Stream inputX = outerInstance.SendPacketOverHttp(packet);
                                    do
                                    {
                                        if (inputX.ReadByte() != -1)
                                        {
                                            continue;
                                        }
                                        break;
                                    } while (true);
                                    inputX.Close();
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            McSession.logger.error("Exception in sender thread!", exc);
                            outerInstance.OnCommunicationError(exc);
                            return;
                        }
                    }
                    finally
                    {
                        McSession.logger.info("Sender thread (H) #" + Convert.ToString(outerInstance.myId) + " exiting.");
                    }
                }
                /// <summary>
                /// Carries the handshake reader to OnHTTPConnected when the posted item runs.
                /// </summary>
                private class RunnableAnonymousInnerClassHelper : LanriLia.Runnnable.Runnable
                {
                    private readonly MySenderThread outerInstance;

                    private NetworkBinaryReader acquiredReader;

                    public RunnableAnonymousInnerClassHelper(MySenderThread outerInstance, NetworkBinaryReader acquiredReader)
                    {
                        this.outerInstance = outerInstance;
                        this.acquiredReader = acquiredReader;
                    }

                    public virtual void Run()
                    {
                        outerInstance.outerInstance.OnHTTPConnected(acquiredReader);
                    }
                }
            }

            /// <summary>
            /// Reads framed data from the handshake response stream until a read or a size check
            /// fails, and hands each complete frame off to the message queue.
            /// </summary>
            private class MyReceiverThread
            {
                private readonly McSession.HTTPServerConnection outerInstance;

                internal NetworkBinaryReader myReader;
                public MyReceiverThread(McSession.HTTPServerConnection outerInstance, NetworkBinaryReader reader)
                {
                    this.outerInstance = outerInstance;
                    myReader = reader;
                }

                public virtual void Run()
                {
                    try
                    {
                        while (true)
                        {
                            int length;
                            bool compressed = false;
                            do
                            {
                                // Each frame starts with a 32-bit header read through
                                // NetworkBinaryReader; a header of 0 is skipped and the next
                                // header is read.
                                length = myReader.ReadInt32();
                                if (length != 0)
                                {
                                    // A nonzero top byte marks a compressed block, and the low 24
                                    // bits give its size; for example, header 0x01000400 is
                                    // compressed with length 1024. A header such as 0x01000000
                                    // masks to 0, so it is skipped as well.
                                    compressed = (length & 0xFF000000L) != 0;
                                    if (compressed)
                                    {
                                        length &= 0x00FFFFFF;
                                    }
                                }
                                // A size above 200000 bytes ends the thread with an error instead
                                // of allocating the buffer.
                                if (length > 200000)
                                {
                                    throw new Exception("Received packet size is too large (" + Convert.ToString(length) + ").");
                                }
                            } while (length == 0);

                            byte[] packet = new byte[length];
                            // Read is called until the packet buffer is full.
                            int received = 0;
                            // Read may return fewer bytes than requested, so it is repeated until
                            // the buffer is full. A return of 0 or less means the stream ended in
                            // the middle of a frame.
                            while (received < length)
                            {
                                int count = myReader.Read(packet, received, length - received);
                                if (count <= 0)
                                {
                                    throw new System.IO.EndOfStreamException();
                                }
                                received += count;
                            }

                            // myServerURLReceived chooses the handler. Once it is set, frames go
                            // to the compressed or plain block handler. Before that, each frame
                            // goes to OnPacketReceived as a single packet and the compression flag
                            // is not used.
                            bool myIsCompressed = compressed;
                            if (outerInstance.myServerURLReceived)
                            {
                                DalleZo.Utility.MessageQueuePoster.Post(new DalleZo.Utility.VoidFunction(new RunnableAnonymousInnerClassHelper(this, packet, myIsCompressed).Run));
                            }
                            else
                            {
                                DalleZo.Utility.MessageQueuePoster.Post(new DalleZo.Utility.VoidFunction(new RunnableAnonymousInnerClassHelper2(this, packet).Run));
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        // Any exception, end of stream included, is logged and reported through
                        // OnCommunicationError, and the thread then ends.
                        McSession.logger.error("Exception in receiver (H) thread!", exc);
                        outerInstance.OnCommunicationError(exc);
                        return;
                    }
                    finally
                    {
                        McSession.logger.info("Receiver thread (H) #" + Convert.ToString(outerInstance.myId) + " exiting.");
                    }
                }
                /// <summary>
                /// Carries one frame and its compression flag to the message queue; when run, it
                /// calls the compressed or the plain block handler.
                /// </summary>
                private class RunnableAnonymousInnerClassHelper : LanriLia.Runnnable.Runnable
                {
                    private readonly MyReceiverThread outerInstance;

                    private byte[] packet;

                    private bool myIsCompressed;

                    public RunnableAnonymousInnerClassHelper(MyReceiverThread outerInstance, byte[] packet, bool myIsCompressed)
                    {
                        this.outerInstance = outerInstance;
                        this.packet = packet;
                        this.myIsCompressed = myIsCompressed;
                    }

                    public virtual void Run()
                    {
                        if (myIsCompressed)
                        {
                            outerInstance.outerInstance.OnCompressedPacketBlockReceived(packet);
                            return;
                        }
                        outerInstance.outerInstance.OnPacketBlockReceived(packet);
                    }
                }
                /// <summary>
                /// Carries one frame received before myServerURLReceived is set to
                /// OnPacketReceived.
                /// </summary>
                private class RunnableAnonymousInnerClassHelper2 : LanriLia.Runnnable.Runnable
                {
                    private readonly MyReceiverThread outerInstance;

                    private byte[] packet;

                    public RunnableAnonymousInnerClassHelper2(MyReceiverThread outerInstance, byte[] packet)
                    {
                        this.outerInstance = outerInstance;
                        this.packet = packet;
                    }

                    public virtual void Run()
                    {
                        outerInstance.outerInstance.OnPacketReceived(packet);
                    }
                }
            }
        }

        /// <summary>
        /// Collects file segments in the order they are added and joins them into one array on
        /// demand.
        /// </summary>
        private class SegmentedFile
        {
            private readonly McSession outerInstance;

            internal List<byte[]> myFileSegments = new List<byte[]>();
            public SegmentedFile(McSession outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public virtual void AddFileSegment(byte[] fileSegment)
            {
                myFileSegments.Add(fileSegment);
            }

            /// <summary>
            /// Rebuilt on every read: a first pass sums the segment lengths, and a second copies
            /// each segment at the running offset. Null segments are skipped, so segments of 3
            /// bytes, null and 2 bytes give a 5-byte array. With no segments the result is an empty
            /// array.
            /// </summary>
            public virtual byte[] FileData
            {
                get
                {
                    int allSegmentsLength = 0;
                    foreach (byte[] segment in myFileSegments)
                    {
                        if (segment != null)
                        {
                            allSegmentsLength += segment.Length;
                        }
                    }
                    int offset = 0;
                    byte[] fileData = new byte[allSegmentsLength];
                    foreach (byte[] segment in myFileSegments)
                    {
                        if (segment != null)
                        {
                            Array.Copy(segment, 0, fileData, offset, segment.Length);
                            offset += segment.Length;
                        }
                    }
                    return fileData;
                }
            }
        }
        /// <summary>
        /// Callbacks a connection raises when it connects, when it fails, and when a single packet
        /// or a packet block arrives.
        /// </summary>
        private interface ServerConnectionListener
        {
            void OnSocketConnected();
            void OnCommunicationError(Exception exc);
            void OnPacketReceived(byte[] packet);
            void OnPacketBlockReceived(byte[] packets);
        }
        /// <summary>
        /// A minimal view of a session: ending it, whether it is connected, and a text description
        /// of it.
        /// </summary>
        private interface SessionState
        {
            void TerminateSession();
            bool Connected { get; }
            string SessionDescription { get; }
        }

    }
}
