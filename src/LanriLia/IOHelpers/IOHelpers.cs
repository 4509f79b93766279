/*
 * Binary and network helpers. They cover length-prefixed ASCII strings on the network reader and
 * writer, conversions between DateTime and both packed yyyyMMdd[HH[mm[ss]]] numbers and Unix epoch
 * seconds, finding the local interface address for a connection, reaching the socket inside a
 * ClientWebSocket through reflection, and writing data to files. Apart from the shared logger, the
 * methods keep no state. The string writers swallow errors, the pascal-string readers log and
 * return "Error", and the file writers log instead of throwing.
 */
using RenviRio;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using LanriLia.NetworkDataHandlers;

namespace LanriLia.IOHelpers
{
    public static class IOHelpers
    {
        /// <summary>
        /// Writes a one-byte length followed by the ASCII bytes, and strings over 255 characters
        /// are first cut to their first 254. Characters outside ASCII are encoded as '?'. Any
        /// exception, including one from a null str, is swallowed.
        /// </summary>
        public static void writeByteEncodedPascalString(this NetworkBinaryWriter wr, String str)
        {
            try
            {
                if (str.Length > 255)
                {
                    str = str.Substring(0, 254);
                }
                ((BinaryWriter)wr).Write((byte)str.Length);
                byte[] b = new ASCIIEncoding().GetBytes(str);
                wr.Write(b);

            }
            catch (Exception ex)
            {
            }
        }

        public static void writeIntEncodedPascalString(this NetworkBinaryWriter wr, String str)
        {
            try
            {
                // The length prefix is a 32-bit int written through the network writer's overload,
                // followed by the ASCII bytes. For ASCII text, the length equals the byte count.
                wr.Write(str.Length);
                byte[] b = new ASCIIEncoding().GetBytes(str);
                wr.Write(b);

            }
            catch (Exception ex)
            {
            }
        }

        public static String readByteEncodedPascalString(this NetworkBinaryReader rd)
        {
            try
            {
                // Reads the one-byte length and that many ASCII bytes. The literal text
                // <BIGSTRING> is a marker: the real string follows with an unsigned 16-bit length,
                // allowing up to 65535 bytes.
                byte len = rd.ReadByte();
                byte[] tempbuf = rd.ReadBytes((int)len);
                String rv = new ASCIIEncoding().GetString(tempbuf);
                if (rv == "<BIGSTRING>")
                {
                    int lenbig = (int)rd.ReadUInt16();
                    tempbuf = rd.ReadBytes(lenbig);
                    rv = new ASCIIEncoding().GetString(tempbuf);
                }
                return rv;
            }
            catch (Exception e)
            {
                // Any read failure, such as running out of data, is logged and the literal "Error"
                // is returned.
                logger.error("", e);
                return "Error";
            }
        }

        public static String readIntEncodedPascalString(this NetworkBinaryReader rd)
        {
            try
            {
                // Uses the 32-bit length prefix written by writeIntEncodedPascalString.
                int len = rd.ReadInt32();
                byte[] tempbuf = rd.ReadBytes(len);
                return new ASCIIEncoding().GetString(tempbuf);
            }
            catch (Exception e)
            {
                logger.error("", e);
                return "Error";
            }
        }

        public static String readCString(this BinaryReader rd, int len)
        {
            // Reads exactly len bytes, or fewer at end of stream, as ASCII. It does not search for
            // a terminator, so embedded zero bytes remain in the string.
            byte[] tempbuf = rd.ReadBytes(len);
            return new ASCIIEncoding().GetString(tempbuf);
        }

        /// <summary>
        /// Decodes packed decimal yyyyMMdd with an optional HH, HHmm or HHmmss suffix, taking two
        /// digits off the right for each level the magnitude shows. Example: 20070205192345 gives
        /// sec 45, then min 23, then hour 19, leaving 20070205, which is 5 Feb 2007 19:23:45 local
        /// time.
        /// </summary>
        public static DateTime ConvertDate(this long date)
        {
            int dayIncrement = 0;
            // 0 means no date and maps to DateTime.MinValue.
            if (date == 0)
            {
                return DateTime.MinValue;
            }

            int hour = 0;
            int min = 0;
            int sec = 0;

            if (date > 999999999999)
            {
                sec = (int)(date - (date / 100) * 100);
                date /= 100;
            }
            if (date > 9999999999)
            {
                min = (int)(date - (date / 100) * 100);
                date /= 100;
            }
            if (date > 99999999)
            {
                hour = (int)(date - (date / 100) * 100);
                if (hour == 24) // account for some of the more creative date/times out there
                {
                    // Hour 24 becomes midnight of the following day through dayIncrement.
                    hour = 0;
                    dayIncrement = 1;
                }
                date /= 100;
            }
            int day = (int)date % 100;
            date /= 100;
            int month = (int)date % 100;
            int year = (int)date / 100;
            // A day past the month's end is clamped, and the excess is added back as days:
            // 20070231 becomes 28 Feb plus 3 days, which is 3 March 2007. An excess above 10 days
            // is discarded, leaving the clamped last day.
            if (DateTime.DaysInMonth(year, month) < day)
            {
                dayIncrement += (day - DateTime.DaysInMonth(year, month));
                day = DateTime.DaysInMonth(year, month);
                if (dayIncrement > 10)
                { //protect against runaway glitch
                    dayIncrement = 0;
                }
            }

            return new DateTime(year, month, day, hour, min, sec, DateTimeKind.Local).AddDays(dayIncrement);
        }

        public static DateTime CreateFromEpochSeconds(long epochTimeInSeconds)
        {
            // long.MinValue and long.MaxValue mean no time. Any other value is seconds after the
            // Unix epoch, with an Unspecified kind.
            if (epochTimeInSeconds == long.MinValue || epochTimeInSeconds == long.MaxValue)
                return DateTime.MinValue;

            else
                return new DateTime(1970, 1, 1) + TimeSpan.FromSeconds(epochTimeInSeconds);

        }

        public static DateTime ConvertTime(this int time_t)
        {
            // Int32.MaxValue, -1 and 0 mean no time. Values strictly between 19000000 and 20500101
            // are read as packed yyyyMMdd dates (20070205 is 5 Feb 2007), and anything else as
            // epoch seconds.
            if (time_t == Int32.MaxValue || time_t == -1 || time_t == 0)
                return DateTime.MinValue;
            if (time_t < 20500101 && time_t > 19000000)
                return ConvertDate((long)time_t);
            return new DateTime(1970, 1, 1) + TimeSpan.FromSeconds(time_t);
        }

        public static DateTime ConvertTime(this long time_t)
        {
            // Unlike the int overload, 0 here is the epoch itself, and there is no packed-date
            // detection.
            if (time_t == Int64.MaxValue || time_t == -1)
                return DateTime.MinValue;
            return new DateTime(1970, 1, 1) + TimeSpan.FromSeconds(time_t);
        }

        /// <summary>
        /// MinValue and MaxValue both encode as 0. Seconds are counted from the epoch without
        /// converting t to UTC, then cast to int.
        /// </summary>
        public static int ConvertTime(DateTime t)
        {
            if (t == DateTime.MinValue)
                return 0;
            if (t == DateTime.MaxValue)
                return 0;
            return (int)(t - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static DateTime ConvertTime(string s)
        {
            if (String.IsNullOrWhiteSpace(s))
                return DateTime.MinValue;
            long t;
            if (Int64.TryParse(s, out t))
                return ConvertDate(t);
            return DateTime.MinValue;
        }

        public static int ConvertDate(DateTime t)
        {
            if (t == DateTime.MinValue)
                return 0;
            if (t == DateTime.MaxValue)
                return 0;
            // Packs a date without its time: 5 Feb 2007 gives 20070205.
            return t.Day + (t.Month * 100) + (t.Year * 10000);
        }

        public static long GetEpochSeconds(this DateTime t)
        {
            if (t == DateTime.MinValue)
                return 0;
            if (t == DateTime.MaxValue)
                return 0;
            // Same epoch rule as ConvertTime(DateTime), but the result is kept as a long.
            return (long)(t - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static NetworkBinaryReader ByteArrayToStream(this byte[] packet, int offset)
        {

            // Copies the tail of packet from offset into a new array, so the reader's position 0
            // is that offset. An offset beyond the array length throws.
            byte[] ba = new byte[(packet.Length - offset)];
            Array.Copy(packet, offset, ba, 0, packet.Length - offset);
            MemoryStream ms = new MemoryStream(ba);
            return new NetworkBinaryReader(ms);
        }

        public static int computeLocalUTCOffset()
        {
            // Local time minus UTC in minutes, such as 60 for a zone one hour ahead or -300 for
            // five hours behind.
            return (int)(DateTime.Now - DateTime.UtcNow).TotalMinutes;
        }

        public static int computeGMTUTCOffset()
        {
            return 0;
        }

        /// <summary>
        /// Obtain this machine's local IP address, suitable for PORTIP/LOCIP (NETWORK-IP/INTERFACE-IP).
        /// This is the IP address for the specific network/interface that is connected to the remote machine
        /// that the socket is connected to.
        /// </summary>
        /// <param name="connectedSocket">Your connected socket.  This method will not return any data (nor throw an exception) if this socket is null, not connected, or something else goes wrong.</param>
        public static string GetInterfaceIP(System.Net.Sockets.Socket connectedSocket)
        {
            string localAddress = null;
            try
            {
                // An exception from WFAPI.GetClientAddress sends control to the catch block, which
                // uses the socket-based lookup.
                localAddress = WFAPI.GetClientAddress();
                // An empty answer also falls back to the socket lookup. A non-empty answer that is
                // not a valid IP gives null instead.
                if (localAddress == null || localAddress == "")
                {
                    logger.info("WFAPI exists, returned nothing");
                    return getLocalInterfaceIP(connectedSocket);
                }

                logger.info("WFAPI exists, returned address " + localAddress);
                IPAddress ipResult;
                if (IPAddress.TryParse(localAddress, out ipResult))
                    return localAddress;

                logger.info("Address " + localAddress + " is invalid");
                return null;
            }
            catch (Exception)
            {
                // See also https://docs.microsoft.com/en-us/windows/desktop/termserv/win32-tsclientsprotocol
                logger.info("Not running under Citrix");
                return getLocalInterfaceIP(connectedSocket);
            }
        }

        private static string getLocalInterfaceIP(System.Net.Sockets.Socket connectedSocket)
        {
            if (connectedSocket == null || !connectedSocket.Connected)
                return null;
            // this is the best we can do to get the "network interface."  Remote machine may have multiple network interfaces, so this isn't really accurate
            string localAddress = ((IPEndPoint)connectedSocket.LocalEndPoint).Address.ToString();
            logger.info("Local addresses from connected socket: " + localAddress);

            // Collects IPv4 unicast addresses from Ethernet and Wi-Fi interfaces only, whether or
            // not those interfaces are up.
            NetworkInterface[] iNtFaces = NetworkInterface.GetAllNetworkInterfaces();
            List<String> fndLocIP = new List<String>();
            logger.info("Found local addresses:");
            foreach (NetworkInterface ins in iNtFaces)
            {
                if (ins.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || ins.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    foreach (UnicastIPAddressInformation nIp in ins.GetIPProperties().UnicastAddresses)
                        if (nIp.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            fndLocIP.Add(nIp.Address.ToString());
                            logger.info(nIp.Address.ToString());
                        }
                }
            }

            // Loops over a copy because entries are removed from fndLocIP inside the loop.
            // Link-local 169.254.x.x addresses are dropped.
            foreach (var addr in new List<string>(fndLocIP))
            {
                if (addr.StartsWith("169.254."))
                {
                    fndLocIP.Remove(addr);
                    logger.info("(Ignoring link-local address: " + addr + ")");
                }
            }

            if (fndLocIP.Count == 0)
            {
                logger.info("None (!)");
                return localAddress; // should always find something.  this path should never be taken
            }

            // Order of preference: the socket's local address if it is among the candidates, then
            // the only candidate if exactly one remains, and otherwise the socket's address
            // anyway.
            if (fndLocIP.Contains(localAddress))
            {
                logger.info("Found matching local address");
                return localAddress;
            }

            if (fndLocIP.Count == 1)
            {
                logger.info("Returning the only found local address: " + fndLocIP[0]);
                return fndLocIP[0];
            }

            logger.info("Matching local address not found");
            return localAddress;
        }

        // ************ GETTING ACCESS TO "PRIVATE" SOCKET FIELD IN CLIENTWEBSOCKET **********************

        // The ClientWebSocket class in .Net has the information that we need: IP and (remote) Port.
        // However, they are not accessible since they are Internal (by the time you read this, who knows,
        // there might be a fix....). Try instead to access the relevant fields of the system with reflection.
        private static System.Reflection.FieldInfo FindField(Type type, params string[] names)
        {
            // Walks the type and then each base type, trying every candidate name at each level.
            // It returns the first instance field found, public or not, or null if none matches.
            for (; type != null; type = type.BaseType)
            {
                foreach (var name in names)
                {
                    var field = type.GetField(name,
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance |
                        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy);
                    if (field != null)
                        return field;
                }
            }
            return null;
        }

        private static System.Reflection.PropertyInfo FindProperty(Type type, params string[] names)
        {
            // Same search as FindField, but for instance properties.
            for (; type != null; type = type.BaseType)
            {
                foreach (var name in names)
                {
                    var property = type.GetProperty(name,
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance |
                        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy);
                    if (property != null)
                        return property;
                }
            }
            return null;
        }

        public static System.Net.Sockets.Socket ExtractSocket(System.Net.WebSockets.ClientWebSocket clientWebSocket)
        {
            // Tries the private inner-socket field name both with and without a leading
            // underscore.
            var fieldInfo = (typeof(System.Net.WebSockets.ClientWebSocket).GetField("_innerWebSocket",
                                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance) ??
                            typeof(System.Net.WebSockets.ClientWebSocket).GetField("innerWebSocket",
                                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance));
            var innerWebSocket = fieldInfo?.GetValue(clientWebSocket);
            if (innerWebSocket == null)
                return null;

            // Each link in the chain (inner web socket, its stream, the wrapped stream, the
            // socket) is found by a list of candidate private names. If a link is not found, the
            // method returns null instead of throwing.
            var innerStream = FindField(innerWebSocket.GetType(), "_stream", "m_InnerStream", "innerStream")?.GetValue(innerWebSocket);
            if (innerStream == null)
                return null;

            // When no wrapped stream is found, the outer stream itself is searched for the socket.
            var deeperStream = FindField(innerStream.GetType(), "_innerStream", "InnerStream", "innerStream", "m_ConnectStream")?.GetValue(innerStream) ?? innerStream;

            var socketField = FindField(deeperStream.GetType(), "_streamSocket", "m_StreamSocket", "Socket", "InternalSocket");

            // A matching field whose value is not a Socket gives null through the as cast.
            if (socketField != null)
                return socketField.GetValue(deeperStream) as System.Net.Sockets.Socket;

            // If no socket field exists, the same candidate names are tried as properties.
            var socketProp = FindProperty(deeperStream.GetType(), "Socket", "socket", "StreamSocket", "InternalSocket");

            if (socketProp != null)
                return socketProp.GetValue(deeperStream) as System.Net.Sockets.Socket;

            return null;
        }

        public static string GetRemoteEndPoint(System.Net.WebSockets.ClientWebSocket clientWebSocket)
        {
            // Obtain the security socket - *must* do this because the remote IP address is never exposed in the proper managed wrapper
            var socket = ExtractSocket(clientWebSocket);
            if (socket == null)
                return null;

            // The result is the endpoint's address-and-port text, or null when no socket or remote
            // endpoint is available.
            return socket.RemoteEndPoint?.ToString();
        }


        public static void saveToFile(string filename, byte[] data)
        {
            try
            {
                // FileMode.Create replaces any existing file, and failures are logged instead of
                // thrown.
                BinaryWriter tf = new BinaryWriter(File.Open(filename, FileMode.Create));
                tf.Write(data);
                tf.Close();
            }
            catch (Exception ex)
            {
                logger.error("", ex);
            }
        }

        public static void saveToFile(string filename, NetworkBinaryReader rd)
        {
            try
            {
                BinaryWriter tf = new BinaryWriter(File.Open(filename, FileMode.Create));
                // Copies the reader's remaining bytes in 16 KB chunks until ReadBytes returns an
                // empty array at end of stream. It then closes both the file and the reader, so
                // the reader cannot be used again.
                byte[] bufr = new byte[16384]; // try to make it very unlikely that calling BinaryReader.ReadBytes will be repeated
                while ((bufr = rd.ReadBytes(16384)).Length > 0)
                {
                    tf.Write(bufr);
                }
                tf.Close();
                rd.Close();
            }
            catch (Exception ex)
            {
                logger.error("", ex);
            }
        }

        public static void saveToFile(String filename, long x)
        {
            try
            {
                BinaryWriter tf = new BinaryWriter(File.Open(filename, FileMode.Create));
                // Writes x as 8 little-endian binary bytes, not as text.
                tf.Write(x);
                tf.Close();
            }
            catch (Exception ex)
            {
                logger.error("", ex);
            }
        }

        /// <summary>
        /// Shared by all the helpers in this class for diagnostic logging.
        /// </summary>
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(IOHelpers));

    }
}
