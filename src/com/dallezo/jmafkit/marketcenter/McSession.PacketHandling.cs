/*
 * Decodes each binary message the market-center server sends and turns it into session state
 * changes and listener notifications on the outer session. OnPacketReceived reads the first byte
 * as the message type and adds it to per-type traffic counters under a lock. It then runs the
 * matching case, which parses the rest of the packet with a NetworkBinaryReader positioned after
 * that byte and calls a NotifyListeners method on outerInstance. Many layouts depend on
 * SupportsProtocol checks, so a field is read only when the negotiated protocol includes it, and
 * the read order must match the sender's byte order exactly. Lengths taken from the packet go
 * through CheckedLength, and any exception is caught and logged, so a malformed packet is dropped
 * instead of breaking the receive path.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Web;
using CommonUtility;
using LanriLia.CommonUtils;
using LanriLia.IOHelpers;
using LanriLia.NetworkDataHandlers;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.futureschain;
using com.dallezo.jmaf.mapping;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmaf.serverstatus;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.symbolfundamentals;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.symbollists;
using com.dallezo.jmaf.timebeacon;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using com.dallezo.jmafkit.util;
using com.dallezo.util;
using RenviRio;
using DalleZo.Utility;

namespace com.dallezo.jmafkit.marketcenter {
    public partial class McSession : ChartFacetBase, Session, ServerStatusSession, SessionFacet,
        ActiveRecordSession, SymbolPropertiesSession, TimeSalesSession, MarketDepthSession,
        SymbolInfoSession, ConnectionManagerSession, ActiveRecordMonitorSession,
        TimeBeaconSession, SynchronizedTimerListener, FuturesChainSession, MappingSession,
        SymbolListSession, SymbolFundamentalsSession, WithAdditionalRecordFieldValuesProviderSupport,
        SymbolStatusRecordSession 
    {
        /* INTERNALS ------------------------------------------------ */

        private partial class CommunicationState : ServerConnectionListener, SessionState {
            /// <summary>
            /// Entry point for one complete message. The first byte selects the case, and every
            /// case reads its fields strictly in wire order from offset 1. Results reach the
            /// session through outerInstance, either as listener notifications or as state changes
            /// such as the connected flag, the record limit, the client property table, pending
            /// file requests and the session state object.
            /// </summary>
            public virtual void OnPacketReceived(byte[] packet) {
                // An empty packet has no type byte, so it is ignored before the statistics are
                // touched and before packet[0] could throw.
                if (packet.Length == 0)
                    return;
                // Read once per packet, so every debug branch below uses the same answer for the
                // whole message.
                bool isDebugEnabled = logger.DebugEnabled;
                // The counters are shared, so updates are serialized on ourStatsLockerIn. Column 0
                // counts the messages of each type and column 1 sums their bytes.
                lock (ourStatsLockerIn) {
                    ++ourInStats[packet[0], 0];
                    // Each message is counted as its payload length plus four bytes. A 96-byte
                    // packet adds 100 to its type's byte column and to ourInTotal.
                    ourInStats[packet[0], 1] += (uint)(packet.Length + 4);
                    ourInTotal += packet.Length + 4;
                }

                // Cases share one reader variable, and each case assigns its own stream starting
                // after the type byte.
                NetworkBinaryReader tis = null;
                // These hold the decoded error codes for the bars and time-and-sales error
                // replies. They start at 0, which is also what is passed on when the protocol
                // cannot carry the codes.
                int eljError = 0, backendError = 0;
                // Every parse and notification runs inside this try, so a short or malformed
                // packet ends in the log line at the bottom instead of propagating to the
                // connection's receive loop.
                try {
                    // No default branch exists. A type byte that matches no case, including the
                    // explicitly listed empty ones near the end, is counted in the statistics and
                    // otherwise ignored.
                    switch (packet[0]) {
                        case 255:
                        case 254:
                        case 253: {
                            // Type 253 is only parsed and logged. No listener hears about a
                            // forward roll here.
                            if (packet[0] == 253) {
                                ForwardRollData data = ParseDbcApiForwardRoll(packet);
                                logger.info("Forward roll: " + data.ForwardSymbol + " rolled to " + data.MappedSymbol);
                            }
                            else {
                                // Types 254 and 255 share one parser and differ only in whether
                                // the parser may find extra data after the deltas. Both are
                                // delivered as snapshot deltas.
                                bool mayHaveAdditionalData = packet[0] == 254;
                                SnapshotData data = ParseDbcApiSnapshotDelta(packet, mayHaveAdditionalData);
                                outerInstance.NotifyListenersSnapshotDeltasArrived(data);
                            }
                        }
                            break;
                        case 1: {
                            // The connection timeout is stopped before anything else, so a slow
                            // listener below cannot trip it after authorization has already
                            // arrived.
                            myServerConnection.TerminateTimeout();
                            myIsConnected = true;
                            logger.info("User authorized.");
                            outerInstance.connectionWatcher.Reset();

                            // A fixed nine-byte reply is sent before any listener is notified, so
                            // it reaches the server ahead of any request a listener might send
                            // from its callback.
                            myServerConnection.SendPacket(new byte[] {
                                0x42, 0x00, 0x00, 0x00, 0x00, (byte)0x00, 0x00, 0x00, 0x00
                            });
                            // Two separate notifications are raised, in this order, before the
                            // watchdog starts.
                            outerInstance.NotifyListenersAuthorizedConnectionEstablished();
                            outerInstance.NotifyListenersConnectedAndAuthorized();
                            // The watchdog only starts after a successful authorization.
                            outerInstance.StartWatchdog();
                        }
                            break;
                        case 2: {
                            // Type 2 is only logged. The connection state and listeners are not
                            // changed here.
                            logger.info("YouAreNotAuthorized received.");
                        }
                            break;
                        case 4: {
                            tis = packet.ByteArrayToStream(1);
                            // From protocol 272 the limit is a 32-bit value. Before that it is 16
                            // bits, which is sign-extended when it is widened to int.
                            int recordLimit = SupportsProtocol(272) ? tis.ReadInt32() : tis.ReadInt16();
                            // A negative limit is replaced by 32767. For example, a 16-bit 0xFFFF
                            // reads as -1 and becomes 32767.
                            if (recordLimit < 0)
                                recordLimit = 32767;
                            // The record monitor gets the limit before it is logged.
                            outerInstance.myRecordMonitor.RecordLimitChanged(recordLimit);
                            logger.info("Server Quote Limit =" + recordLimit.ToString());
                            tis.Close();
                        }
                            break;
                        case 5: {
                            tis = packet.ByteArrayToStream(1);
                            // The message text comes first, then a 32-bit error code, and both are
                            // logged before any decision is made.
                            string msg = tis.readByteEncodedPascalString();
                            int errorCode = tis.ReadInt32();

                            logger.warn("MTC 5 received from server for disconnection with error message, " + msg +
                                        " [" + errorCode.ToString() + "]");

                            // Only error codes selected by ShouldDisconnectPermanently end the
                            // session. For any other code this handler only writes a log line.
                            if (ShouldDisconnectPermanently(errorCode)) {
                                // When the code has no local text, the server's own message is
                                // used instead, so the listeners always get some reason.
                                string convertedErrorCode = GetErrorMessage(errorCode);
                                if (convertedErrorCode == null)
                                    convertedErrorCode = msg;
                                // The timeout is stopped before the connection is terminated, so
                                // it cannot fire against a connection that is already closed.
                                myServerConnection.TerminateTimeout();
                                myServerConnection.Terminate();
                                outerInstance.NotifyListenersConnectionTerminated();
                                // The new state object replaces this one before the
                                // permanent-termination notification, so listeners that query the
                                // session see the terminated state.
                                outerInstance.SetSessionState(new PermanentlyTerminatedState(outerInstance,
                                    convertedErrorCode));
                                outerInstance.NotifyListenersConnectionPermanentlyTerminated(convertedErrorCode);
                                logger.error(
                                    "*** Server connection terminated as result of " + convertedErrorCode + ".");
                            }
                            else {
                                // Nothing else happens on this path. The current state and
                                // connection are left as they are.
                                logger.info("Reconnect to server after few seconds.");
                            }
                        }
                            break;
                        case 6: {
                            // The single byte 6 is sent straight back as the reply to type 6.
                            myServerConnection.SendPacket(new byte[] { 0x06 }); // Sending HeartBeat;
                        }
                            break;
                        case 13: {
                            // Properties are collected in a new table, and the session's table is
                            // swapped in only after the whole list has been parsed.
                            Hashtable tempClientProperties = new Hashtable();
                            tis = packet.ByteArrayToStream(1);
                            // The count is a 16-bit prefix. Zero or a negative value reads no
                            // entries and publishes an empty table.
                            for (short i = tis.ReadInt16(); i > 0; --i) {
                                string prop = tis.readByteEncodedPascalString();
                                // Each value has a one-byte length, so a plain value is at most
                                // 255 bytes.
                                int length = tis.ReadByte();
                                byte[] temp = tis.ReadBytes(length);
                                string val = Encoding.ASCII.GetString(temp);

                                // This marker value means the real value follows as a 16-bit
                                // length and UTF-8 text, which replaces the marker in the table.
                                if (val.Equals("<BIGSTRING>")) {
                                    length = tis.ReadUInt16();
                                    temp = tis.ReadBytes(length);
                                    string realProp = Encoding.UTF8.GetString(temp);
                                    tempClientProperties[prop] = realProp;
                                    if (isDebugEnabled) {
                                        logger.debug(prop + " received in ClientProperties with the following string. ");
                                        logger.debug(realProp);
                                    }
                                }
                                // crazy hack to send UTF-8 strings in client properties.
                                // DO NOT DELETE unless you fully include parsing and caching mechanism
                                // for bigstrings as in the code above. Instead of that you may make this
                                // hack generic like PROP:<UTF8><LENGTH (2 bytes)><STRING>
                                // and handle it here properly.
                                else if (prop.Equals("newswire", StringComparison.InvariantCultureIgnoreCase)) {
                                    tempClientProperties[prop] = val;
                                    logger.debug(prop + " received in ClientProperties with length= " + length +
                                                 ", str=" + val);
                                }
                                else {
                                    // All other properties are stored as the raw byte array, not
                                    // as a string. Readers of myProperties must expect byte[] for
                                    // these entries and string for the two special cases.
                                    tempClientProperties[prop] = temp;
                                }
                            }

                            tis.Close();
                            // If a parse fails midway, the exception skips this assignment and the
                            // previous property table is kept.
                            outerInstance.myProperties = tempClientProperties;
                        }
                            break;
                        case 16: {
                            // Types 16 and 59 both produce full snapshots through ParseSnapshot.
                            // The boolean is false here and true for 59.
                            SnapshotData data = ParseSnapshot(packet, false);
                            outerInstance.NotifyListenersSnapshotArrived(data);
                        }
                            break;
                        case 18: {
                            // Types 18 and 60 are the delta counterparts, with the same false/true
                            // split.
                            SnapshotData data = ParseSnapshotDelta(packet, false);
                            outerInstance.NotifyListenersSnapshotDeltasArrived(data);
                        }
                            break;
                        case 59: {
                            logger.debug("DQuotesSnapshot received");
                            // Same parser and notification as type 16, with the flag set.
                            SnapshotData data = ParseSnapshot(packet, true);
                            outerInstance.NotifyListenersSnapshotArrived(data);
                        }
                            break;
                        case 60: {
                            logger.debug("DQuotesSnapshotDelta received");
                            SnapshotData data = ParseSnapshotDelta(packet, true);
                            outerInstance.NotifyListenersSnapshotDeltasArrived(data);
                        }
                            break;
                        // status
                        case 0x35: {
                            // Type 0x35 (53) carries symbol status, which is parsed and forwarded
                            // as is.
                            SymbolStatusData data = ParseStatus(packet);
                            outerInstance.NotifyListenersSymbolStatusArrived(data);
                        }
                            break;
                        case 17:
                        case 19: {
                            tis = packet.ByteArrayToStream(1);
                            // Types 17 and 19 share one layout: symbol, then message text.
                            string symbol = tis.readByteEncodedPascalString();
                            string message = tis.readByteEncodedPascalString();

                            // The heartbeat timer is updated before the listeners are told about
                            // the subscription failure.
                            HeartbeatManager.UpdateTimerIfNeeded();

                            logger.info("Quote Error received for " + symbol + ": " + message);
                            // One notification covers both entitlement and subscription failures.
                            // The listener gets the symbol and the server text.
                            outerInstance.NotifyListenersNotEntitledOrSubscribeFail(symbol, message);

                            tis.Close();
                        }
                            break;
                        case 67: {
                            tis = packet.ByteArrayToStream(1);
                            // Bars replies of type 67 carry the caller's clientData, so the result
                            // can be matched to the request that produced it.
                            int clientData = tis.ReadInt32();
                            string symbolParam = tis.readByteEncodedPascalString();
                            short interval = tis.ReadInt16();
                            int delayMinutes = 0;
                            // The delay field exists only from protocol 260. Otherwise it stays 0
                            // minutes.
                            if (SupportsProtocol(260))
                                delayMinutes = tis.ReadInt32();
                            short barsCount = tis.ReadInt16();
                            // The array is sized from a 16-bit count, so at most 32767 bars fit. A
                            // negative count makes the allocation throw, which the outer catch
                            // logs.
                            BarData[] bars = new BarData[barsCount];
                            short index = 0;
                            try {
                                // index is declared outside the loop so the catch below can still
                                // see how far parsing got.
                                for (; index < barsCount; ++index) {
                                    DateTime time = tis.ReadInt32().ConvertTime();
                                    double open = tis.ReadDouble();
                                    double high = tis.ReadDouble();
                                    double low = tis.ReadDouble();
                                    double close = tis.ReadDouble();
                                    double oi = 0.0;
                                    // Open interest is an 8-byte double from protocol 244 and a
                                    // 4-byte integer before that. Reading the wrong width would
                                    // shift every later field.
                                    if (SupportsProtocol(244))
                                        oi = tis.ReadDouble();
                                    else
                                        oi = tis.ReadInt32();
                                    double volume = tis.ReadDouble();
                                    double settle = Price.undefined;
                                    // Only negative intervals carry a settlement block under
                                    // protocol 259: a settle price followed by four fields that
                                    // are read and discarded to keep the stream aligned.
                                    if (interval < 0 && SupportsProtocol(259)) {
                                        settle = tis.ReadDouble();
                                        tis.ReadInt32();
                                        // s1sec
                                        tis.ReadInt32();
                                        // s2sec
                                        tis.ReadDouble();
                                        // uss1sec
                                        tis.ReadInt32();
                                        // uss2sec
                                    }

                                    // In type 67 every bar without a settle price takes its close
                                    // as the settle value, whatever its interval.
                                    if (Price.IsUndefined(settle))
                                        settle = close;
                                    // The same time is passed as both timestamps. The two
                                    // undefined prices fill slots this message does not carry.
                                    bars[index] = new BarData(time, time, open, high, low, close, settle,
                                        Price.undefined, Price.undefined, oi, volume);
                                    if (isDebugEnabled) {
                                        if (index == barsCount - 1) {
                                            logger.debug("*** BarsSetWithClientData StartTime=" + time.ToShortTimeString());
                                        }
                                    }
                                }
                            }
                            catch (Exception) {
                                // After a read failure the decremented index is below barsCount in
                                // every case, so the caller gets an incomplete-response error and
                                // the partial bars are not delivered.
                                if (--index < barsCount) {
                                    outerInstance.NotifyListenersBarsWithClientDataError(clientData,
                                        BarsError_IncompleteResponse, "NO DATA");
                                    return;
                                }
                            }

                            // The boolean argument is true, the same value type 33 passes.
                            outerInstance.NotifyListenersBarsSet(clientData, symbolParam, interval, true, delayMinutes,
                                bars);
                        }
                            break;
                        case 33: {
                            tis = packet.ByteArrayToStream(1);
                            // Type 33 has the same bar layout as 67 but no clientData field.
                            string symbolParam = tis.readByteEncodedPascalString();
                            short interval = tis.ReadInt16();
                            int delayMinutes = 0;
                            if (SupportsProtocol(260))
                                delayMinutes = tis.ReadInt32();
                            short barsCount = tis.ReadInt16();
                            BarData[] bars = new BarData[barsCount];

                            for (short index = 0; index < barsCount; ++index) {
                                DateTime time = tis.ReadInt32().ConvertTime();
                                double open = tis.ReadDouble();
                                double high = tis.ReadDouble();
                                double low = tis.ReadDouble();
                                double close = tis.ReadDouble();
                                // Open interest is read with the same protocol-244 rule as type
                                // 67, but it is kept as a long, so a double value is truncated.
                                long oi = 0;
                                if (SupportsProtocol(244))
                                    oi = (long)tis.ReadDouble();
                                else {
                                    oi = tis.ReadInt32();
                                }

                                double volume = tis.ReadDouble();
                                double settle = Price.undefined;
                                if (interval < 0 && SupportsProtocol(259)) {
                                    settle = tis.ReadDouble();
                                    tis.ReadInt32();
                                    // s1sec
                                    tis.ReadInt32();
                                    // s2sec
                                    tis.ReadDouble();
                                    // uss1sec
                                    tis.ReadInt32();
                                    // uss2sec
                                }
                                // Unlike type 67, the settle value falls back to close only for
                                // negative intervals. Positive-interval bars keep an undefined
                                // settle.
                                if (Price.IsUndefined(settle) && interval < 0)
                                    settle = close;
                                // Volume is cast to int before it is stored, so fractional volume
                                // is dropped.
                                bars[index] = new BarData(time, time, open, high, low, close, settle,
                                    Price.undefined, Price.undefined, oi, (int)volume);
                            }

                            // Int32.MinValue stands in for the missing clientData.
                            outerInstance.NotifyListenersBarsSet(Int32.MinValue, symbolParam, interval, true,
                                delayMinutes, bars);
                        }
                            break;
                        case 10:
                        case 12: // DBCPP protocol
                        {
                            tis = packet.ByteArrayToStream(1);
                            // Types 10 and 12 share one layout. Only the timestamp encoding
                            // differs between them, as the bar loop shows.
                            int clientData = tis.ReadInt32();
                            string symbolName = tis.readByteEncodedPascalString();
                            int isComplete = tis.ReadByte();
                            string schema = tis.readByteEncodedPascalString();

                            // isComplete is a tri-state byte: 1 means the reply is complete, 2
                            // means it is an error, and other values mean more data follows.
                            if (isComplete == 2) // error
                            {
                                // Error codes are present on the wire only from protocol 277.
                                // Earlier protocols report 0 for both codes.
                                bool canDecodeErrorCodes = SupportsProtocol(277);
                                eljError = canDecodeErrorCodes ? tis.ReadInt32() : 0;
                                backendError = canDecodeErrorCodes ? tis.ReadInt32() : 0;

                                logger.warn("Error received for HistoricBars request: " + schema + " for symbol " + symbolName + " (ELJError: " + eljError + ", BackendError: " + backendError + ")");

                                // The two codes are turned into a local error code and text, and
                                // the handler returns without reading bars.
                                outerInstance.NotifyListenersBarsWithClientDataError(clientData, GetBarsErrorCode(eljError, backendError), GetBarsErrorMessage(eljError, backendError));
                                return;
                            }

                            int delayMinutes;
                            // A schema such as "BACKADJT=15" yields a delay of 15. A missing or
                            // unparsable number gives 0, and any other schema gives 0.
                            if (schema.StartsWith("BACKADJT="))
                                delayMinutes = CommonUtils.ParseInt(schema.Substring("BACKADJT=".Length), 0);
                            else
                                delayMinutes = 0;

                            // This byte selects the body format: 2 means flex data, 1 means daily
                            // bars, and 0 means intraday bars.
                            int flexDataFlag = tis.ReadByte();
                            if (flexDataFlag == 2) //flex data
                            {
                                // The scheme text length is checked against the packet size before
                                // the buffer is allocated.
                                int dataLength = CheckedLength(tis.ReadInt32(), packet.Length);
                                byte[] scheme = new byte[dataLength];
                                tis.Read(scheme, 0, dataLength);
                                string schemeStr = Encoding.ASCII.GetString(scheme);
                                int barsBytesLength = tis.ReadInt32();

                                try
                                {
                                    // Parsing of the bar bytes is handed to FlexDataParser with
                                    // the reader left at the start of the bar bytes. The final
                                    // false is the flag that the type 76 flex case sets to true.
                                    FlexData bars = FlexDataParser.ParseHistoryBarsData(clientData, isComplete == 1, schemeStr, barsBytesLength, tis, false);
                                    // This overload receives the flex result and no interval.
                                    outerInstance.NotifyListenersBarsSet(clientData, symbolName, isComplete == 1, delayMinutes, bars);
                                }
                                catch (Exception)
                                {
                                    // Any failure in flex parsing is reported as a no-data error
                                    // for this clientData.
                                    outerInstance.NotifyListenersBarsWithClientDataError(clientData, BarsError_NoDataResponse, "NO DATA");
                                }
                                // This break leaves the switch and skips the legacy bar parsing
                                // below.
                                break;
                            }
                            else //or "old" bar data
                            {
                                // Convert.ToBoolean maps any nonzero flag to true, so every value
                                // other than 0 that reaches this branch is treated as daily.
                                bool isDaily = Convert.ToBoolean(flexDataFlag);
                                short interval;
                                if (isDaily)
                                    interval = 1;
                                else
                                    interval = -1;

                                // The count is 16 bits, and the loop walks from the last slot to
                                // the first.
                                short barsCount = tis.ReadInt16();
                                BarData[] bars = new BarData[barsCount];
                                // Wire order is stored back to front, so the first bar read lands
                                // at barsCount-1 and the last one at index 0.
                                short index = (short)(barsCount - 1);

                                try
                                {
                                    for (; index >= 0; --index)
                                    {
                                        // Type 10 reads a 32-bit date value. Type 12 reads 64-bit
                                        // epoch seconds from protocol 285 and a 32-bit time value
                                        // before that.
                                        DateTime time = packet[0] == 10 ? ((long)tis.ReadInt32()).ConvertDate() : SupportsProtocol(285) ? IOHelpers.CreateFromEpochSeconds(tis.ReadInt64()) : tis.ReadInt32().ConvertTime();
                                        double open = tis.ReadDouble();
                                        double high = tis.ReadDouble();
                                        double low = tis.ReadDouble();
                                        double close = tis.ReadDouble();
                                        double volume = tis.ReadDouble();
                                        double totalVolume = tis.ReadDouble();
                                        // Daily bars carry no open-interest field, so oi keeps the
                                        // close value.
                                        double oi = close;

                                        long flags = 0;
                                        // Daily bars carry a flags word only from protocol 274.
                                        // Without the 268 block below, these flags do not change
                                        // any field.
                                        if (flexDataFlag == 1 && SupportsProtocol(274))
                                            flags = tis.ReadInt32();
                                        // Intraday bars always add open interest. From protocol
                                        // 268 they also carry two ignored contract fields and a
                                        // flags word that replaces any earlier value.
                                        if (!isDaily)
                                        {
                                            oi = tis.ReadDouble();

                                            if (SupportsProtocol(268))
                                            {
                                                tis.ReadInt32(); //contractID
                                                tis.ReadInt32(); //contractExpDate
                                                flags = tis.ReadInt32();

                                                // Each of the low five flag bits marks one field as
                                                // present. A clear bit makes open, high, low, close
                                                // or volume undefined. For example, flags 0x0F keeps
                                                // the four prices and drops volume.
                                                if ((flags & 1) == 0)
                                                    open = Price.undefined;
                                                if ((flags & 2) == 0)
                                                    high = Price.undefined;
                                                if ((flags & 4) == 0)
                                                    low = Price.undefined;
                                                if ((flags & 8) == 0)
                                                    close = Price.undefined;
                                                if ((flags & 16) == 0)
                                                    volume = Price.undefined;
                                                // Open interest is kept if any one of the three
                                                // listed bits is set.
                                                if ((flags & 0x00400000) == 0
                                                    && (flags & 0x04000000) == 0
                                                    && (flags & 0x01000000) == 0)
                                                    oi = Price.undefined;
                                                // Total volume is kept if bit 32 or either of the
                                                // two high bits is set.
                                                if ((flags & 32) == 0
                                                    && (flags & 0x08000000) == 0
                                                    && (flags & 0x02000000) == 0)
                                                    totalVolume = Price.undefined;
                                            }
                                        }

                                        // The argument order differs from the other bar cases: oi
                                        // goes in the seventh slot, and volume and total volume go
                                        // in the last two.
                                        bars[index] = new BarData(time, time, open, high, low, close, oi, Price.undefined, Price.undefined, volume, totalVolume);

                                        if (isDebugEnabled)
                                        {
                                            if (index == 0)
                                            {
                                                logger.debug("*** HistoricBars Symbol=" + symbolName + " StartTime=" + time.ToShortTimeString() + ", isComplete=" + isComplete.ToString());
                                            }
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                    // Index is still 0 or more when a read throws inside the loop,
                                    // so the increment makes it positive. Any mid-loop failure
                                    // therefore reports a no-data error and discards the partial
                                    // array.
                                    if (++index > 0)
                                    {
                                        outerInstance.NotifyListenersBarsWithClientDataError(clientData, BarsError_NoDataResponse, "NO DATA");
                                        return;
                                    }
                                }

                                // The interval passed on is 1 for daily and -1 for intraday.
                                outerInstance.NotifyListenersBarsSet(clientData, symbolName, interval, (isComplete == 1), delayMinutes, bars);
                            }
                                break;
                        }
                        case 61: {
                            tis = packet.ByteArrayToStream(1);
                            // Type 61 reads its numeric tick fields with the Native readers,
                            // unlike the otherwise similar types 45, 70 and 74.
                            int clientData = tis.ReadInt32();
                            string symbolParam = tis.readByteEncodedPascalString();
                            // A symbol ending in "-FX", in any letter case, is treated as forex,
                            // which keeps both quote sides below.
                            bool isForex = symbolParam.ToUpper().EndsWith("-FX");
                            int ticksCount = tis.ReadInt32();
                            // The trade/quote flag from the header is passed to listeners negated,
                            // as their final argument.
                            bool isTrades = tis.ReadByte() == 1;
                            // The session index is read and discarded to keep the stream aligned.
                            tis.ReadInt32(); // SessionIndex
                            int idx = 0;
                            FastVector bars = new FastVector();
                            // An int index is used against the int count.
                            for (int index = 0; index < ticksCount; ++index) {
                                try {
                                    // From protocol 285 the tick time is 64-bit epoch seconds.
                                    // Otherwise it is a 32-bit time value.
                                    DateTime time = SupportsProtocol(285) ? IOHelpers.CreateFromEpochSeconds(tis.ReadInt64Native()) : tis.ReadInt32Native().ConvertTime();
                                    long volume = 0;
                                    int qualifiers = 0;
                                    qualifiers = tis.ReadInt32Native();
                                    // Bit 0 of the qualifiers picks the record kind: set means
                                    // trade ('T'), clear means quote ('Q').
                                    char dataFlag = (qualifiers & 1) != 0 ? 'T' : 'Q';

                                    DateTime timeUpdated = tis.ReadInt32Native().ConvertTime();
                                    volume = SupportsProtocol(285) ? tis.ReadInt64Native() : tis.ReadInt32Native();
                                    // A zero value in this field is replaced with the session's
                                    // next time-and-sales sequence number, so every tick carries a
                                    // nonzero sequence value.
                                    if (volume == 0)
                                        volume = outerInstance.NextTimeSalesSequenceNumber;
                                    tis.ReadInt16Native();
                                    tis.ReadByte();
                                    // m_codQualifier
                                    byte[] flags = new byte[5];
                                    // Five flag bytes are read to keep the stream aligned and are
                                    // not used afterwards.
                                    tis.Read(flags, 0, flags.Length);
                                    // Qualifier bit 0x00010000 only causes the tick to be logged.
                                    // The tick is still parsed and delivered.
                                    if ((qualifiers & 0x00010000) != 0) {
                                        logger.info(
                                            $"CID_DELETION: SequenceNumber = {volume} ; TicTime = {time} ; flags = 0x{qualifiers:X}");
                                    }

                                    // Quote records carry both sides in one record, and each side
                                    // that passes the filter becomes its own BarData.
                                    if (dataFlag == 'Q') {
                                        double bidPrice = tis.ReadDoubleNative();
                                        double askPrice = tis.ReadDoubleNative();
                                        double bidSize = SupportsProtocol(285) ? tis.ReadDoubleNative() : tis.ReadInt32Native();
                                        double askSize = SupportsProtocol(285) ? tis.ReadDoubleNative() : tis.ReadInt32Native();
                                        string bidExchange = tis.readCString(4);
                                        string askExchange = tis.readCString(4);
                                        ++idx;
                                        byte[] bidFlags = new byte[6];
                                        byte[] askFlags = new byte[6];
                                        tis.Read(bidFlags, 0, bidFlags.Length);
                                        tis.Read(askFlags, 0, askFlags.Length);
                                        // workaround/tweak for bad QuantityAPIs math assumptions...
                                        // QuantityAPIs assumptions:
                                        // -- serialized & parsed tick records must be so that:
                                        // (bidPrice && bidQty) || (askPrice && askQty) (and never neither one).
                                        // I have seen mnemonics publish data that doesnt conform to that implicitly made assumption
                                        // -- Internally, QtyApis makes canonical collections by interval (no need to worry bout them for us).
                                        // -- given canonical collections, it then seperates bid vs ask data into 2 more collections,
                                        // -- and workspaces call them accordingly by calling getBidTicks / getAskTicks
                                        //     ===============================================
                                        // -- Here's the problem, when we onlu get a BID SIDE tick, QtyApis duplicates
                                        //   it for ask side which then causes a off by one error when using the Add(increment) min interval commpression

                                        //special case to preserve forex bid/ask changes
                                        //at tick level... need to put in some kind of canonical mechanism 
                                        //in QuantityAPis...
                                        // 
                                        //issue is.. if we have... 
                                        //a quote with a bid change....
                                        //than another with an ask change ...
                                        //than another with a bid and ask change
                                        //we need em all preserved

                                        //so we exclude any "double bids" we see from tick chaos
                                        if (Price.IsDefined(bidPrice) && bidPrice != 0.0 || isForex) {
                                            // The bid entry is tagged with side 0 and uses the bid
                                            // size, exchange and flags.
                                            BarData bid = new BarData(time, timeUpdated, Price.undefined, bidSize, Price.undefined, bidExchange, (sbyte)0, volume, qualifiers, bidFlags);
                                            bid.Bid = bidPrice;
                                            bars.AddElement(bid);
                                        }

                                        //so we exclude any "double asks" we see from tick chaos
                                        if (Price.IsDefined(askPrice) && askPrice != 0.0 || isForex) {
                                            // The ask entry is tagged with side 1. A non-forex
                                            // quote with both prices zero or undefined produces no
                                            // entry at all.
                                            BarData ask = new BarData(time, timeUpdated, Price.undefined, askSize, Price.undefined, askExchange, (sbyte)1, volume, qualifiers, askFlags);
                                            ask.Ask = askPrice;
                                            bars.AddElement(ask);
                                        }

                                        // 28 trailing bytes finish the quote record.
                                        tis.ReadBytes(28);
                                    }
                                    else if (dataFlag == 'T') {
                                        // Trade sizes, and the skipped total volume, are doubles
                                        // from protocol 285 and 32-bit integers before it.
                                        double price = tis.ReadDoubleNative();
                                        double size = SupportsProtocol(285) ? tis.ReadDoubleNative() : tis.ReadInt32Native();
                                        if (SupportsProtocol(285))
                                            tis.ReadDoubleNative();
                                        // m_totalVolume
                                        else
                                            tis.ReadInt32Native();
                                        // m_totalVolume
                                        string flag = tis.readCString(4);
                                        tis.ReadDoubleNative();
                                        // m_accumVolumeTick
                                        byte[] qualifier = new byte[6];
                                        tis.Read(qualifier, 0, qualifier.Length);
                                        // A trade becomes a single BarData carrying price, size,
                                        // condition text and the six qualifier bytes.
                                        BarData trade = new BarData(time, timeUpdated, price, size, flag, volume, qualifiers, qualifier);
                                        bars.AddElement(trade);
                                        // 38 trailing bytes finish the trade record.
                                        tis.ReadBytes(38);
                                    }
                                }
                                catch (Exception e) {
                                    // A failing tick is logged and the loop moves on to the next
                                    // count, so one bad record does not drop the whole reply.
                                    logger.error("", e);
                                }
                            }

                            // Collected entries are copied into an array. Its length can differ
                            // from ticksCount, because quotes can add 0, 1 or 2 entries and failed
                            // ticks add none.
                            BarData[] set = new BarData[bars.Size];
                            bars.CopyInto(set);
                            // The clientData read at the start routes the result to its request.
                            outerInstance.NotifyListenersTimeAndSales(clientData, symbolParam, set, !isTrades);
                        }
                            break;
                        case 45:
                        case 70: // DBCPP protocol for TimeAndSales
                        case 74: // DBCPP protocol for Flex TimeAndSales
                        {
                            tis = packet.ByteArrayToStream(1);
                            // Type 45 has no clientData and no response type, type 70 adds both,
                            // and type 74 also adds the qualifier fields read below.
                            int clientData2 = 0;
                            // Without clientData the value passed to listeners stays 0.
                            bool includeClientData = packet[0] != 45;
                            bool hasSchema = packet[0] == 74;
                            if (includeClientData)
                                clientData2 = tis.ReadInt32();
                            string symbolName = tis.readByteEncodedPascalString();
                            bool isForex = symbolName.ToUpper().EndsWith("-FX");
                            int ticksCount = tis.ReadInt32();
                            // Type 45 has no response type byte and uses 0.
                            int responseType = includeClientData ? tis.ReadByte() : 0;

                            eljError = 0;
                            backendError = 0;
                            // Error codes are read only for an error reply under protocol 277. The
                            // ticks that follow are still parsed.
                            if (responseType == 2 && //error
                                SupportsProtocol(277))
                            {
                                eljError = tis.ReadInt32();
                                backendError = tis.ReadInt32();
                            }

                            // Type 45 is always complete. Otherwise response type 1 (complete) or
                            // 2 (error) counts as complete and any other value means more is
                            // coming.
                            bool isCompleteInfo = (!includeClientData || responseType == 1 || responseType == 2); // daily - complete
                            FastVector bars2 = new FastVector();
                            int idx = 0;
                            for (int index = 0; index < ticksCount; ++index) {
                                try {
                                    // The tick time uses the same protocol-285 choice as type 61,
                                    // but with the regular readers.
                                    DateTime time = (SupportsProtocol(285) ? IOHelpers.CreateFromEpochSeconds(tis.ReadInt64()) : tis.ReadInt32().ConvertTime());
                                    char dataFlag2;
                                    long volume = 0;
                                    int qualifiers = 0;
                                    DateTime timeUpdated = DateTime.MinValue;

                                    // Without a schema the record kind is a raw byte, and only 'Q'
                                    // or 'T' reads anything further.
                                    if (!hasSchema)
                                        dataFlag2 = (char)tis.ReadByte();
                                    else {
                                        // With a schema the kind comes from bit 0 of the
                                        // qualifiers, as in type 61. From protocol 285 the
                                        // qualifiers are a 64-bit value cut down to int.
                                        qualifiers = SupportsProtocol(285) ? (int)tis.ReadInt64() : tis.ReadInt32();
                                        dataFlag2 = (qualifiers & 1) != 0 ? 'T' : 'Q';
                                        long tsTimeUpdated = SupportsProtocol(285) ? tis.ReadInt64() : tis.ReadInt32();
                                        timeUpdated = SupportsProtocol(285) ? IOHelpers.CreateFromEpochSeconds(tsTimeUpdated) : ((int)tsTimeUpdated).ConvertTime();
                                        // The sequence value is 64-bit from protocol 285 and an
                                        // unsigned 32-bit value before that. Zero is replaced with
                                        // the session's next sequence number.
                                        volume = SupportsProtocol(285) ? tis.ReadInt64() : tis.ReadUInt32();
                                        if (volume == 0)
                                            volume = outerInstance.NextTimeSalesSequenceNumber;
                                        tis.ReadInt32();
                                        // m_codQualifier
                                        byte[] flags2 = SupportsProtocol(285) ? new byte[1] : new byte[5];
                                        // The flags block is one byte from protocol 285 and five
                                        // bytes before that. It is read only for alignment.
                                        tis.Read(flags2, 0, flags2.Length);
                                        if ((qualifiers & 0x00010000) != 0) {
                                            logger.info(
                                                $"CID_DELETION: SequenceNumber = {volume} ; TicTime = {time} ; flags = 0x{qualifiers:X}");
                                        }
                                    }

                                    // Quote exchanges here are length-prefixed strings, unlike the
                                    // fixed four-byte fields in type 61.
                                    if (dataFlag2 == 'Q') {
                                        double bidPrice = tis.ReadDouble();
                                        double askPrice = tis.ReadDouble();
                                        double bidSize = SupportsProtocol(285) ? tis.ReadDouble() : tis.ReadInt32();
                                        double askSize = SupportsProtocol(285) ? tis.ReadDouble() : tis.ReadInt32();
                                        string bidExchange = tis.readByteEncodedPascalString();
                                        string askExchange = tis.readByteEncodedPascalString();
                                        ++idx;
                                        byte[] bidFlags = null;
                                        byte[] askFlags = null;
                                        // Bid and ask flags exist only with a schema: four bytes
                                        // each from protocol 285, six before. Without a schema
                                        // they stay null.
                                        if (hasSchema) {
                                            bidFlags = SupportsProtocol(285) ? new byte[4] : new byte[6];
                                            askFlags = SupportsProtocol(285) ? new byte[4] : new byte[6];
                                            tis.Read(bidFlags, 0, bidFlags.Length);
                                            tis.Read(askFlags, 0, askFlags.Length);
                                        }

                                        // workaround/tweak for bad QuantityAPIs math assumptions...
                                        // QuantityAPIs assumptions:
                                        // -- serialized & parsed tick records must be so that:
                                        // (bidPrice && bidQty) || (askPrice && askQty) (and never neither one).
                                        // I have seen mnemonics publish data that doesnt conform to that implicitly made assumption
                                        // -- Internally, QtyApis makes canonical collections by interval (no need to worry bout them for us).
                                        // -- given canonical collections, it then seperates bid vs ask data into 2 more collections,
                                        // -- and workspaces call them accordingly by calling getBidTicks / getAskTicks
                                        //     ===============================================
                                        // -- Here's the problem, when we onlu get a BID SIDE tick, QtyApis duplicates
                                        //   it for ask side which then causes a off by one error when using the add(increment) min interval commpression

                                        //special case to preserve forex bid/ask changes
                                        //at tick level... need to put in some kind of canonical mechanism 
                                        //in QuantityAPis...
                                        // 
                                        //issue is.. if we have... 
                                        //a quote with a bid change....
                                        //than another with an ask change ...
                                        //than another with a bid and ask change
                                        //we need em all preserved

                                        //so we exclude any "double bids" we see from tick chaos
                                        if (Price.IsDefined(bidPrice) && (bidPrice != 0.0 || bidSize != 0.0) || isForex) {
                                            // The filter here is looser than in type 61: a side is
                                            // kept when its price is defined and either the price
                                            // or the size is nonzero, or for any forex symbol.
                                            BarData bid = new BarData(time, timeUpdated, Price.undefined, bidSize, Price.undefined, bidExchange, (sbyte)0, volume, qualifiers, bidFlags);
                                            bid.Bid = bidPrice;
                                            bars2.AddElement(bid);
                                        }

                                        //so we exclude any "double asks" we see from tick chaos
                                        if (Price.IsDefined(askPrice) && (askPrice != 0.0 || askSize != 0.0) || isForex) {
                                            BarData ask = new BarData(time, timeUpdated, Price.undefined, askSize, Price.undefined, askExchange, (sbyte)1, volume, qualifiers, askFlags);
                                            ask.Ask = askPrice;
                                            bars2.AddElement(ask);
                                        }
                                    }
                                    else if (dataFlag2 == 'T') {
                                        double price = tis.ReadDouble();
                                        // The size switch uses protocol 283, not 285. A double is
                                        // read from 283 and an integer before that, for both size
                                        // and the skipped total volume.
                                        double size = SupportsProtocol(283) ? tis.ReadDouble() : tis.ReadInt32();
                                        if (SupportsProtocol(283))
                                            tis.ReadDouble();
                                        // m_totalVolume
                                        else
                                            tis.ReadInt32();
                                        // m_totalVolume
                                        string flag = tis.readByteEncodedPascalString();
                                        byte[] qualifier = null;
                                        // Only schema records carry the accumulated volume, which
                                        // is skipped, and qualifier bytes, four from protocol 285
                                        // and six before. Otherwise the qualifier stays null.
                                        if (hasSchema) {
                                            tis.ReadDouble();
                                            // m_accumVolumeTick
                                            qualifier = SupportsProtocol(285) ? new byte[4] : new byte[6];
                                            tis.Read(qualifier, 0, qualifier.Length);
                                        }

                                        // Without a schema, timeUpdated stays DateTime.MinValue,
                                        // and the volume and qualifiers stay 0.
                                        BarData trade = new BarData(time, timeUpdated, price, size, flag, volume, qualifiers, qualifier);
                                        bars2.AddElement(trade);
                                    }
                                }
                                catch (Exception e) {
                                    // As in type 61, a failing tick is logged and parsing
                                    // continues with the next count.
                                    logger.error("", e);
                                }
                            }

                            BarData[] set = new BarData[bars2.Size];
                            bars2.CopyInto(set);
                            if (isDebugEnabled) {
                                // Built only when debug is on. It guards against an empty array
                                // before it reads the first and last entries.
                                logger.debug("Received TimeAndSalesData for " + symbolName + ", " + ticksCount.ToString() + " Ticks, isComplete = " + isCompleteInfo.ToString() + (set.Length != 0 ? " From = " + set[0].DateTime.ToString() + " To = " + set[set.Length - 1].DateTime.ToString() : " <empty>"));
                            }

                            // The last argument is true when more data is still expected.
                            outerInstance.NotifyListenersTimeAndSales(clientData2, symbolName, set, !isCompleteInfo);
                        }
                            break;
                        case 76: // DBCPP protocol for Flex TimeAndSales
                        {
                            tis = packet.ByteArrayToStream(1);
                            // Type 76 is the flex form of time and sales. Its body goes to
                            // FlexDataParser instead of being read tick by tick.
                            int clientData3 = tis.ReadInt32();
                            string symbolName = tis.readByteEncodedPascalString();

                            int ticksCount = tis.ReadInt32();
                            int responseType = tis.ReadByte();

                            // Response type 2 means an error, with codes present only from
                            // protocol 277, as in the bars case.
                            if (responseType == 2) //error
                            {
                                bool canDecodeErrorCodes = SupportsProtocol(277);
                                eljError = canDecodeErrorCodes ? tis.ReadInt32() : 0;
                                backendError = canDecodeErrorCodes ? tis.ReadInt32() : 0;

                                logger.warn("Error received for FLEX time and sales data request for symbol " + symbolName + " for ClientData " + clientData3 + " (ELJError: " + eljError + ", BackendError: " + backendError + ")");
                                // Parser state kept for this clientData is dropped before the
                                // error is reported, so a later reply under the same id starts
                                // fresh.
                                FlexDataParser.RemoveAdditionalParsingInformation(clientData3);
                                outerInstance.NotifyListenersBarsWithClientDataError(clientData3,
                                    GetBarsErrorCode(eljError, backendError), GetBarsErrorMessage(eljError, backendError));
                                return;
                            }

                            // The schema length is checked against the packet size, and the schema
                            // text is decoded as UTF-8, not ASCII as in the bars flex case.
                            int tsSchemaLength = CheckedLength(tis.ReadInt32(), packet.Length);
                            byte[] schema = new byte[tsSchemaLength];
                            tis.Read(schema, 0, schema.Length);
                            string schemaString = UTF8Encoding.UTF8.GetString(schema);

                            // This byte count is passed to the parser unchecked, together with the
                            // reader positioned after it.
                            int bytesToRead = tis.ReadInt32();
                            try {
                                // The final true selects the time-and-sales parsing mode. The
                                // boolean before it is the complete flag, true when responseType
                                // is 1.
                                FlexData data = FlexDataParser.ParseHistoryBarsData(clientData3,
                                    responseType == 1, schemaString, bytesToRead, tis, true);
                                if (isDebugEnabled) {
                                    if (data.Bars.Length > 0) {
                                        logger.debug("Received FlexTimeAndSalesData for " + symbolName + ", " + data.Bars.Length + " Ticks, isComplete = " + (responseType != 1).ToString() +
                                                     " From: " + data.Bars[0].DateTime + " To: " + data.Bars[data.Bars.Length - 1].DateTime);
                                    }
                                    else {
                                        logger.debug("Received Empty FlexTimeAndSalesData for " + symbolName + ", " + data.Bars.Length + " Ticks, isComplete = " + (responseType != 1).ToString());
                                    }
                                }

                                // The flag given to listeners is true unless responseType is 1,
                                // the same meaning as the negated completeness in the other
                                // time-and-sales cases.
                                outerInstance.NotifyListenersOnFlexTimeAndSales(clientData3, symbolName, data, (responseType != 1));
                            }
                            catch (Exception ex) {
                                // A parse failure becomes a no-data error for this clientData, and
                                // the exception is also written to the console.
                                outerInstance.NotifyListenersBarsWithClientDataError(clientData3, BarsError_NoDataResponse, "NO DATA");
                                Console.WriteLine(ex);
                                Console.Write(ex.StackTrace);
                            }

                            // This summary goes to the console for every non-error type 76 reply,
                            // whatever the logging level.
                            Console.WriteLine("\t\tMcSession.CommunicationState.onPacketReceived() -> clientData: " + clientData3 + ", symbol: " + symbolName + ", count: " + ticksCount + ", isCompleteInfo: " + responseType + ", schemaSize: " + tsSchemaLength + ", barDataSize: " + bytesToRead);
                        }
                            break;
                        case 68: {
                            tis = packet.ByteArrayToStream(1);
                            // Type 68 puts the error code first, then clientData and the server
                            // text, and the code is passed to listeners unchanged.
                            eljError = tis.ReadInt32();
                            int clientData = tis.ReadInt32();
                            string errorMessage = tis.readByteEncodedPascalString();
                            outerInstance.NotifyListenersBarsWithClientDataError(clientData, eljError, errorMessage);
                        }
                            break;
                        case 34: {
                            tis = packet.ByteArrayToStream(1);
                            // Type 34 reports a bars error by symbol and interval, since it has no
                            // clientData.
                            string symbolParam = tis.readByteEncodedPascalString();
                            short interval = tis.ReadInt16();
                            string errorMessage = tis.readByteEncodedPascalString();
                            outerInstance.NotifyListenersBarsError(symbolParam, interval, errorMessage);
                        }
                            break;
                        case 32: {
                            tis = packet.ByteArrayToStream(1);
                            // Type 32 delivers trading sessions. The fields that follow depend on
                            // protocols 221 and 252.
                            int clientData = tis.ReadInt32();
                            string symbolParam = tis.readByteEncodedPascalString();
                            byte paramCount = tis.ReadByte();
                            SessionInfo[] infos = new SessionInfo[paramCount];
                            // The entry count is one byte, so at most 255 sessions are read.
                            for (byte paramIndex = 0; paramIndex < paramCount; ++paramIndex) {
                                byte startHour = tis.ReadByte();
                                byte startMinute = tis.ReadByte();
                                byte endHour = tis.ReadByte();
                                byte endMinute = tis.ReadByte();
                                int reserved = tis.ReadInt32();
                                byte timeZone = tis.ReadByte();
                                int diffMinutes = 0;
                                // Times become minutes past midnight. For example, 9:30 gives 570.
                                // diffMinutes is 0, so no shift is applied.
                                int from = 60 * startHour + startMinute - diffMinutes;
                                int to = 60 * endHour + endMinute - diffMinutes;
                                if (from < 0)
                                    from += 1440;
                                if (to < 0)
                                    to += 1440;
                                // The modulo maps a 24:00 end to 0, since 60*24 = 1440 and 1440 %
                                // 1440 = 0.
                                from %= 1440;
                                to %= 1440;
                                infos[paramIndex] = new SessionInfo(timeZone, from, to);
                            }

                            if (SupportsProtocol(221)) {
                                // Each holiday takes four bytes, so the count is limited to a
                                // quarter of the packet length before the array is allocated.
                                int daysCount = CheckedLength(tis.ReadInt32(), packet.Length / 4);
                                DateTime[] holidays = new DateTime[daysCount];

                                for (int index = 0; index < daysCount; index++) {
                                    int day = tis.ReadInt32();

                                    // The integer is split by decimal digits: the last two are the
                                    // day, the next two are the month, and the rest is the year.
                                    // An impossible combination makes the DateTime constructor
                                    // throw, which drops the whole packet.
                                    int temp = day % 100;
                                    day /= 100;

                                    int month = day % 100;
                                    day /= 100;

                                    int year = day;
                                    holidays[index] = new DateTime(year, month, temp);
                                }

                                // Protocol 252 adds a daylight-saving rule and a list of splits
                                // after the holidays.
                                if (SupportsProtocol(252)) {
                                    string tradingHoursRuleName = tis.readByteEncodedPascalString();
                                    short tradingHoursOffset = tis.ReadInt16();
                                    short tradingHoursMinSessionDuration = tis.ReadInt16();
                                    byte startMonth = tis.ReadByte();
                                    byte startDayWeekNumber = tis.ReadByte();
                                    byte startDayOfWeek = tis.ReadByte();
                                    byte startDayTime = tis.ReadByte();
                                    byte endMonth = tis.ReadByte();
                                    byte endDayWeekNumber = tis.ReadByte();
                                    byte endDayOfWeek = tis.ReadByte();
                                    byte endDayTime = tis.ReadByte();
                                    byte dstStartLocation = tis.ReadByte();
                                    byte dstEndLocation = tis.ReadByte();

                                    // The rule's fields are passed in exactly the order they were
                                    // read.
                                    DSTRule dstTradingHoursRule = new DSTRule(tradingHoursRuleName, tradingHoursOffset, tradingHoursMinSessionDuration, startMonth, startDayWeekNumber,
                                        startDayOfWeek, startDayTime, endMonth, endDayWeekNumber, endDayOfWeek, endDayTime, dstStartLocation, dstEndLocation);

                                    FastVector resultSplits = new FastVector();
                                    int splitsCount = tis.ReadInt32();

                                    for (int index = 0; index < splitsCount; index++) {
                                        DateTime effectiveDate = tis.ReadInt32().ConvertTime();

                                        int before = tis.ReadInt32();
                                        int after = tis.ReadInt32();
                                        // Each split is inserted at the front, so the final array
                                        // holds the splits in reverse of wire order.
                                        resultSplits.InsertElementAt(new Split(effectiveDate, before, after), 0);
                                    }

                                    Split[] splits = new Split[resultSplits.Size];
                                    resultSplits.CopyInto(splits);

                                    outerInstance.NotifyListenersTradingSessions(clientData, symbolParam, infos, holidays, dstTradingHoursRule, splits);
                                }
                                else {
                                    // Without protocol 252 the rule and splits are passed as null,
                                    // and without protocol 221 the holidays are null too.
                                    outerInstance.NotifyListenersTradingSessions(clientData, symbolParam, infos, holidays, null, null);
                                }
                            }
                            else {
                                outerInstance.NotifyListenersTradingSessions(clientData, symbolParam, infos, null, null, null);
                            }
                        }
                            break;
                        case 40: {
                            tis = packet.ByteArrayToStream(1);
                            // Type 40 lists option roots under one root symbol. Each root has
                            // strike, step and a list of maturities.
                            string rootSymbol = tis.readByteEncodedPascalString();
                            short count = tis.ReadInt16();
                            OptionInfo[] info = new OptionInfo[count];
                            for (short index = 0; index < count; ++index) {
                                string optionRoot = tis.readByteEncodedPascalString();
                                double strike = tis.ReadDouble();
                                double step = tis.ReadDouble();
                                short dataLength = tis.ReadInt16();
                                OptionMaturityData[] mData = new OptionMaturityData[dataLength];
                                // Each maturity is a 16-bit year and a 16-bit month pair.
                                for (short i = 0; i < dataLength; ++i) {
                                    short y = tis.ReadInt16();
                                    short m = tis.ReadInt16();
                                    mData[i] = new OptionMaturityData(y, m);
                                }

                                info[index] = new OptionInfo(optionRoot, strike, step, mData);
                            }

                            outerInstance.NotifyListenersOptionInfo(rootSymbol, info);
                        }
                            break;
                        case 41: {
                            tis = packet.ByteArrayToStream(1);
                            // Type 41 lists single options for one underlying symbol.
                            string symbol = tis.readByteEncodedPascalString();
                            short count = tis.ReadInt16();
                            OptionData[] options = new OptionData[count];
                            for (short index = 0; index < count; ++index) {
                                string optionSymbol = tis.readByteEncodedPascalString();
                                DateTime time = tis.ReadInt32().ConvertTime();
                                double strike = tis.ReadDouble();
                                byte type = tis.ReadByte();
                                // The underlying symbol from the header is passed as the last
                                // argument of every option.
                                options[index] = new OptionData(optionSymbol, time, strike, type, symbol);
                            }

                            outerInstance.NotifyListenersOptionList(symbol, options);
                        }
                            break;
                        case 20: {
                            tis = packet.ByteArrayToStream(1);
                            // Type 20 is a chain reply. Its type byte selects options (0 or 1),
                            // futures (3) or plain symbol lists (2 or 4).
                            string symbol = tis.readByteEncodedPascalString();
                            byte type = tis.ReadByte();
                            byte complete = tis.ReadByte();
                            // From protocol 266 an underlying symbol and a tick length follow.
                            // Both are read only to keep the stream aligned.
                            if (SupportsProtocol(266)) {
                                string underlyingSymbol = tis.readByteEncodedPascalString();
                                int ticksLength = tis.ReadInt32();
                            }

                            // One 16-bit count applies to whichever list type follows.
                            short count = tis.ReadInt16();
                            if (type == 0 || type == 1) {
                                // An exchange string is present with protocol 260 when the type is
                                // 1, or for type 0 only when protocol 261 is absent.
                                bool hasFMStatus = SupportsProtocol(260) &&
                                                   (type == 1 || !SupportsProtocol(261));
                                OptionData[] options = new OptionData[count];
                                for (short index = 0; index < count; ++index) {
                                    string optionSymbol = tis.readByteEncodedPascalString();
                                    DateTime time = tis.ReadInt32().ConvertTime();
                                    double strike = tis.ReadDouble();
                                    byte additionalType = tis.ReadByte();
                                    string exchange = null;
                                    if (hasFMStatus) {
                                        exchange = tis.readByteEncodedPascalString();
                                    }

                                    // Here the last argument is the exchange string, or null, not
                                    // the underlying symbol as in type 41.
                                    options[index] = new OptionData(optionSymbol, time, strike, additionalType, exchange);
                                }

                                // Listeners receive true when the complete byte is 0.
                                outerInstance.NotifyListenersOptionChain(symbol, type, options, complete == 0);
                            }
                            else if (type == 3) {
                                FuturesChainItem[] futures = new FuturesChainItem[count];
                                for (short index = 0; index < count; ++index) {
                                    string symbolStr = tis.readByteEncodedPascalString();
                                    DateTime date = tis.ReadInt32().ConvertTime();
                                    //  2 cases - either we have FuturesChainSpan = 1 - this is GX - then we have to calc contract expiration date - server knows what we want
                                    //  or we have FuturesChainSpan = 0 - this is eSignal then we can calc the expiration date on client-side
                                    var contractDate = date;
                                    // The contract month comes from a server delivery date under
                                    // protocol 269. Otherwise it can be taken from the symbol when
                                    // that option is enabled and the symbol matches, and failing
                                    // both it is the expiry date itself.
                                    if (SupportsProtocol(269)) {
                                        contractDate = ((long)tis.ReadInt32())
                                            .ConvertDate(); //Server delivery date edge case fromServer/DBCPPCodes.h
                                    }
                                    else if (FuturesChainItem.UseSymbolBasedS2FDeliveryWnenNoServerDelivery &&
                                             symbolStr.IsS2FMonthlyFuture()) {
                                        contractDate = FuturesChainItem.ExtractDelivery(symbolStr);
                                    }

                                    // Month and year come from the chosen contract date, while the
                                    // expiry date read from the wire is kept as the item's date.
                                    futures[index] = new FuturesChainItem(symbolStr, contractDate.Month,
                                        contractDate.Year, date);
                                    // Every item from the server is marked active.
                                    futures[index].Active = true;
                                }

                                outerInstance.NotifyListenersFuturesChain(symbol, futures, complete == 0);
                            }
                            else if (type == 2 || type == 4) {
                                // Types 2 and 4 carry bare symbol strings, and the type byte is
                                // passed on so listeners can tell them apart.
                                string[] result = new string[count];
                                for (short index = 0; index < count; ++index) {
                                    string current = tis.readByteEncodedPascalString();
                                    result[index] = current;
                                }

                                outerInstance.NotifyListenersSymbolList(symbol, result, (byte)type, complete == 0);
                            }
                            else {
                                // An unknown type is logged after its count has been read. Its
                                // entries are not read.
                                logger.error("Unknown option chain type: " + type.ToString());
                            }
                        }
                            break;
                        case 71: {
                            tis = packet.ByteArrayToStream(1);
                            // Type 71 only logs its values. The URL exists from protocol 231.
                            string serverName = tis.readByteEncodedPascalString();
                            logger.info("Server Name = " + serverName);
                            if (SupportsProtocol(231)) {
                                string serverURL = tis.readByteEncodedPascalString();
                                logger.info("Server URL = " + serverURL);
                            }
                            tis.Close();
                        }
                            break;
                        case 69: {
                            logger.debug("Received beacon time");
                            tis = packet.ByteArrayToStream(1);
                            // The first 32-bit field is skipped, and the second is the beacon
                            // time.
                            tis.ReadInt32();
                            DateTime time = tis.ReadInt32().ConvertTime();
                            outerInstance.NotifyListenersOnTimeBeacon(time);
                            tis.Close();
                        }
                            break;
                        case 62: {
                            tis = packet.ByteArrayToStream(1);
                            // Type 62 carries file data for the request identified by clientData.
                            int clientData = tis.ReadInt32();
                            // The segment length is checked against the packet size before the
                            // buffer is allocated.
                            int segmentLength = CheckedLength(tis.ReadInt32(), packet.Length);
                            byte[] partData = new byte[segmentLength];
                            tis.Read(partData, 0, partData.Length);
                            // From protocol 257 a file arrives in segments gathered in
                            // myPendingFileRequests. Before that each packet is a whole file.
                            if (SupportsProtocol(257)) {
                                var segmentedFile = outerInstance.myPendingFileRequests.ContainsKey(clientData)
                                    ? outerInstance.myPendingFileRequests[clientData]
                                    : null;
                                // A segment for a clientData with no pending request is ignored.
                                if (segmentedFile is null)
                                    break;
                                // A nonzero segment is appended and the handler waits for more.
                                if (segmentLength > 0) {
                                    segmentedFile.AddFileSegment(partData);
                                    break;
                                }
                                else {
                                    // A zero-length segment ends the file: the request is removed
                                    // and the gathered bytes are delivered once.
                                    outerInstance.myPendingFileRequests.Remove(clientData);
                                    outerInstance.NotifyListenersFileDataReceived(clientData,
                                        segmentedFile.FileData);
                                }
                            }
                            else {
                                // Without segmenting, the packet's data is delivered directly as
                                // the file contents.
                                outerInstance.NotifyListenersFileDataReceived(clientData, partData);
                            }
                            tis.Close();
                        }
                            break;
                        case 77: {
                            tis = packet.ByteArrayToStream(1);
                            // Type 77 resets market depth for one symbol and subscription type.
                            byte subscriptionType = tis.ReadByte();
                            string symbol = tis.readByteEncodedPascalString();
                            outerInstance.NotifyListenersMarketDepthReset(symbol, subscriptionType);
                        }
                            break;
                        case 78: {
                            tis = packet.ByteArrayToStream(1);
                            byte subscriptionType = tis.ReadByte();
                            string symbol = tis.readByteEncodedPascalString();
                            string errorMessage = tis.readByteEncodedPascalString();
                            // The trailing error code is read but not passed on. Listeners get
                            // only symbol, subscription type and text.
                            int errorCode = tis.ReadByte();
                            outerInstance.NotifyListenersMarketDepthError(symbol, subscriptionType, errorMessage);
                        }
                            break;
                        case 79: {
                            tis = packet.ByteArrayToStream(1);
                            // In type 79 the entry count comes before the symbol.
                            short count = tis.ReadInt16();
                            string symbol = tis.readByteEncodedPascalString();
                            for (short index = 0; index < count; ++index) {
                                DateTime time = tis.ReadInt32().ConvertTime();
                                string part = tis.readByteEncodedPascalString();
                                byte flags = tis.ReadByte();
                                int opcode = tis.ReadByte();
                                int size = tis.ReadInt32();
                                double price = tis.ReadDouble();
                                // The low six bits of the opcode are the action, and bit 0x40
                                // picks the side. For example, 0x45 gives action 5 on the ask
                                // side.
                                byte actionOpcode = (byte)(opcode & 0x3F);
                                // opcode is reused as a side marker, 98 for ask and 97 for bid,
                                // and only the test opcode == 98 is used afterwards.
                                if ((opcode & 0x40) != 0) {
                                    opcode = 98;
                                    // Ask
                                }
                                else {
                                    opcode = 97;
                                    // Bid
                                }

                                string mm = "";
                                // Flag 0x20 means a market-maker string follows. Otherwise it
                                // stays empty.
                                if ((flags & 0x20) != 0) {
                                    mm = tis.readByteEncodedPascalString();
                                }

                                string condition = "";
                                if ((flags & 0x40) != 0) {
                                    condition = char.ToString((char)tis.ReadByte());
                                    // Flag 0x40 means a one-byte condition follows. It is mapped
                                    // through mapping provider 0 with mapping 1, and the raw
                                    // character is the default when no mapping exists.
                                    condition =
                                        (string)outerInstance.GetMappingProviderFor(0)
                                            .GetMappingFor(1, condition, condition);
                                }

                                MarketDepthData result;
                                // For action 5 and actions 11 to 34, a numeric part is reformatted
                                // with ourTSXDecimalFormat, and the market maker goes in the
                                // second constructor slot.
                                if (actionOpcode == 5 || (actionOpcode >= 11 && actionOpcode <= 34)) {
                                    if (CommonUtils.IsValidInt(part)) {
                                        part = ourTSXDecimalFormat.Format(Convert.ToInt32(part));
                                    }

                                    result = new MarketDepthData(part, mm, "", time,
                                        opcode == 98, size, price, condition);
                                }
                                else {
                                    // For every other action the market maker goes in the third
                                    // slot and the second slot is empty.
                                    result = new MarketDepthData(part, "", mm, time, opcode == 98,
                                        size, price, condition);
                                }
                                // The raw flags and the action are passed along with each entry,
                                // one notification per entry.
                                outerInstance.NotifyListenersMarketDepth(symbol, result, flags, actionOpcode);
                            }
                        }
                            break;
                        case 80: {
                            tis = packet.ByteArrayToStream(1);
                            // Type 80 reads its exchange name with a 32-bit length prefix, unlike
                            // the one-byte prefixes elsewhere.
                            int clientData = tis.ReadInt32();
                            string exchangeName = tis.readIntEncodedPascalString();
                            logger.info("Market depth info receaived!");
                            // The cache is locked while it is searched, so entries cannot change
                            // during the scan.
                            lock (outerInstance.marketDepthInfoCache) {
                                foreach (EljMarketDepthInfo entry in outerInstance.marketDepthInfoCache.Values) {
                                    // Only the first entry whose ClientId matches gets the data.
                                    // If none matches, the reply is dropped.
                                    if (entry.ClientId == clientData) {
                                        entry.OnMarketDepthInfoData(exchangeName);
                                        break;
                                    }
                                }
                            }
                        }
                            break;
                        case 81: // Market Depth Advise
                        {
                            tis = packet.ByteArrayToStream(1);
                            // Type 81 identifies a market-depth stream by symbol, data source,
                            // depth level and message type.
                            string symbol = tis.readByteEncodedPascalString();
                            int dataSourceId = tis.ReadInt16();
                            int depthLevel = tis.ReadByte();
                            int messageType = tis.ReadByte();
                            // A stream that is not in the cache makes the packet be ignored.
                            EljMarketDepth marketDepth = outerInstance.GetMarketDepthFromCache(symbol, dataSourceId, depthLevel, messageType);
                            // The depth object reads the rest of the stream itself and notifies
                            // the communication-event listeners.
                            if (marketDepth != null)
                                marketDepth.ParseAdviseFromStream(tis, outerInstance.myCommunicationEventsListeners);
                        }
                            break;
                        // alias info
                        case 22: {
                            tis = packet.ByteArrayToStream(1);
                            // Type 22 maps an original symbol to an updated one.
                            String origSymbol = tis.readByteEncodedPascalString();
                            String updSymbol = tis.readByteEncodedPascalString();
                            int symbolStatus = tis.ReadByte();
                            DateTime time = tis.ReadInt32().ConvertTime();
                            int marketdepth = tis.ReadByte();
                            // The status and market-depth bytes become booleans only when they
                            // equal 1. Any other value gives false.
                            outerInstance.NotifyAliasInfoListeners(origSymbol, updSymbol, time, symbolStatus == 1, marketdepth == 1);
                        }
                            break;
                        // These types are recognized and deliberately do nothing beyond the
                        // statistics already recorded.
                        case 3:
                            break;
                        case 7:
                            break;
                        case 8:
                            break;
                        case 9:
                            break;
                        case 11:
                            break;
                        case 14:
                            break;
                        case 15:
                            break;
                        case 21:
                            break;
                        case 23:
                            break;
                        case 24:
                            break;
                        case 25:
                            break;
                        case 26:
                            break;
                        case 27:
                            break;
                        case 28:
                            break;
                        case 29:
                            break;
                        case 30:
                            break;
                        case 31:
                            break;
                        case 35:
                            break;
                        case 36:
                            break;
                        case 37:
                            break;
                        case 38:
                            break;
                        case 39:
                            break;
                        case 42:
                            break;
                        case 43:
                            break;
                        case 44:
                            break;
                        case 46:
                            break;
                        case 47:
                            break;
                        case 48:
                            break;
                        case 49:
                            break;
                        case 50:
                            break;
                        case 51:
                            break;
                        case 52:
                            break;
                        case 54:
                            break;
                        case 55:
                            break;
                        case 56:
                            break;
                        case 57:
                            break;
                        case 58:
                            break;
                        case 63:
                            break;
                        case 64:
                            break;
                        case 65:
                            break;
                        case 66:
                            break;
                        case 72:
                            break;
                        case 73:
                            break;
                        case 75:
                            break;
                        case 82:
                            break;
                    }
                }
                catch (Exception exc) {
                    // Any parse or listener exception ends up here. It is logged and the packet is
                    // dropped, and the method returns normally.
                    logger.error("", exc);
                }
            }

            /// <summary>
            /// Validates a length field read from the packet before it is used to size an array. It
            /// throws for a negative value or one above the given bound. For example, a length of
            /// 500 in a 100-byte packet throws, and the outer catch drops that packet.
            /// </summary>
            private static int CheckedLength(int length, int available) {
                if (length < 0 || length > available)
                    throw new ArgumentOutOfRangeException(nameof(length), length,
                        "Length does not fit into the received packet.");
                return length;
            }
        }
    }
}
