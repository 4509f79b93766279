/*
 * Decodes one binary snapshot or delta packet for a single instrument into a dictionary of active
 * field values. ParseSnapshotDelta reads the instrument code and a field count from the packet. It
 * then reads that many fields in a loop, each opened by a one-byte field ID. The matching case
 * consumes exactly that field's payload from the shared reader and stores a typed value under a
 * StandardActiveFields key. ReadPrice and the SupportsProtocol checks set how wide each value is
 * on the wire, so one field can arrive as an int or a double depending on the protocol level. IDs
 * 254 and 255 pass the reader to LRTFieldsParser, and the finished dictionary is wrapped in a
 * SnapshotData with the code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.dallezo.jmaf;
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
using com.dallezo.jmafkit.util;
using com.dallezo.util;
using LanriLia.CommonUtils;
using LanriLia.IOHelpers;
using LanriLia.NetworkDataHandlers;

namespace com.dallezo.jmafkit.marketcenter
{
    public partial class McSession : ChartFacetBase, Session, ServerStatusSession, SessionFacet, ActiveRecordSession,
                             SymbolPropertiesSession, TimeSalesSession, MarketDepthSession, SymbolInfoSession,
                             ConnectionManagerSession, ActiveRecordMonitorSession, TimeBeaconSession,
                             SynchronizedTimerListener, FuturesChainSession, MappingSession, SymbolListSession,
                             SymbolFundamentalsSession, WithAdditionalRecordFieldValuesProviderSupport, SymbolStatusRecordSession
    {
        #region CommunicationState

        private partial class CommunicationState : ServerConnectionListener, SessionState
        {
            /// <summary>
            /// Reads one price-like value from the current reader position and returns it boxed, as
            /// either a double or an int. Callers that store the result must accept both runtime
            /// types, because the type depends only on the protocol level and not on the field.
            /// </summary>
            private object ReadPrice(NetworkBinaryReader rd)
            {
                // At protocol level 270 and above the value is an 8-byte double; below it, a
                // 4-byte Int32. This width has to match what the server wrote, since every later
                // field in the packet is read from the offset this call leaves behind.
                if (SupportsProtocol(270))
                {
                    return rd.ReadDouble();
                }
                return rd.ReadInt32();
            }

            /// <summary>
            /// Builds a SnapshotData that holds only the fields present in this packet; a field
            /// that was not sent has no key at all, rather than a null value. Decoding is strictly
            /// sequential, so each case must read exactly as many bytes as its field occupies. One
            /// case that reads too few or too many bytes shifts every following field ID and value.
            /// </summary>
            internal virtual SnapshotData ParseSnapshotDelta(Byte[] packet, Boolean Delay)
            {
                try
                {
                    // Reading starts at offset 1, so byte 0 of the packet is skipped here and
                    // never reaches the field loop.
                    NetworkBinaryReader dataStream = packet.ByteArrayToStream(1);
                    // The instrument code comes first, as a length-prefixed string, and becomes
                    // the key of the returned SnapshotData.
                    String RIC = dataStream.readByteEncodedPascalString();
                    // Despite its name, this is the number of fields that follow, not a bit mask.
                    // From protocol 277 it is an unsigned 16-bit count (up to 65535 fields);
                    // before that it is a single byte (up to 255). A count of zero skips the loop
                    // and returns an empty dictionary for the code.
                    Int32 mask = McSession.SupportsProtocol(277) ? (Int32)dataStream.ReadUInt16() : (Int32)dataStream.ReadByte();
                    Dictionary<ActiveField, Object> values = new Dictionary<ActiveField, Object>();

                    // Each pass consumes one field: its ID byte and then whatever payload its case
                    // reads. The loop runs exactly mask times, so the count must agree with the
                    // fields actually sent.
                    for (int i = 0; i < mask; i++)
                    {
                        // The one-byte field ID selects the decoding case below. Because the
                        // dictionary is written through its indexer, an ID that appears twice in
                        // one packet keeps its later value. The same applies to two IDs that map
                        // to one key, such as TSIZE, TSIZE3b and TSIZE2b.
                        Int32 fieldMask = dataStream.ReadByte();

                        switch (fieldMask)
                        {
                            // These IDs are accepted but read no payload, so they are treated as
                            // zero-length fields. Only the ID byte is consumed, and nothing is
                            // stored for them.
                            case (int)SessionConstants.FieldID.SHARES_SIZE:
                                continue;

                            case (int)SessionConstants.FieldID.XXX:
                                continue;

                            case (int)SessionConstants.FieldID.SHARES_TRADED:
                            case (int)SessionConstants.FieldID.SHARES_TRADED_WITHOUT_DELAY:
                                continue;

                            case (int)SessionConstants.FieldID.INTERESTLEVEL_1:
                            case (int)SessionConstants.FieldID.INTERESTLEVEL_2:
                            case (int)SessionConstants.FieldID.INTERESTLEVEL_3:
                                continue;
                            // Price fields such as open, high, low, last, previous settle and
                            // bid/ask go through ReadPrice. Their stored type is double from
                            // protocol 270 and int below it.
                            case (int)SessionConstants.FieldID.OPEN:
                                values[StandardActiveFields.OPEN] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.HIGH:
                                values[StandardActiveFields.HIGH] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.LOW:
                                values[StandardActiveFields.LOW] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.TRADE:
                                values[StandardActiveFields.LAST] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.PREV:
                                values[StandardActiveFields.PREV_SETTLE] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.SHARES:
                                // The ternary has no object cast, so both branches become double
                                // before boxing. A 4-byte volume from an older server is therefore
                                // stored as a double as well; for example, 1500 is stored as
                                // 1500.0. Only the wire width changes at protocol 283, not the
                                // stored type.
                                values[StandardActiveFields.VOLUME] = McSession.SupportsProtocol(283) ? dataStream.ReadDouble() : dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.TSIZE:
                                // The same double-typed ternary as for volume applies, so
                                // TRADE_SIZE from this ID is always a boxed double, while the two
                                // compact variants below store boxed ints.
                                values[StandardActiveFields.TRADE_SIZE] = McSession.SupportsProtocol(283) ? dataStream.ReadDouble() : dataStream.ReadInt32();
                                continue;
                            // This compact variant reads a single unsigned byte (0 to 255),
                            // widened to int.
                            case (int)SessionConstants.FieldID.TSIZE3b:
                                values[StandardActiveFields.TRADE_SIZE] = (int)dataStream.ReadByte();
                                continue;
                            // This compact variant reads a signed 16-bit value, widened to int.
                            case (int)SessionConstants.FieldID.TSIZE2b:
                                values[StandardActiveFields.TRADE_SIZE] = (int)dataStream.ReadInt16();
                                continue;
                            case (int)SessionConstants.FieldID.BID:
                                values[StandardActiveFields.BID] = ReadPrice(dataStream);
                                continue;
                            // Bid size has no protocol switch: the full variant is always a 4-byte
                            // Int32, and the compact variants read one or two bytes into the same
                            // BID_VOLUME key. The ask size cases below follow the same pattern.
                            case (int)SessionConstants.FieldID.BSIZE:
                                values[StandardActiveFields.BID_VOLUME] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.BSIZE3b:
                                values[StandardActiveFields.BID_VOLUME] = (int)dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.BSIZE2b:
                                values[StandardActiveFields.BID_VOLUME] = (int)dataStream.ReadInt16();
                                continue;
                            case (int)SessionConstants.FieldID.ASK:
                                values[StandardActiveFields.ASK] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.ASIZE:
                                values[StandardActiveFields.ASK_VOLUME] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.ASIZE3b:
                                values[StandardActiveFields.ASK_VOLUME] = (int)dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.ASIZE2b:
                                values[StandardActiveFields.ASK_VOLUME] = (int)dataStream.ReadInt16();
                                continue;
                            // Exchange codes are length-prefixed strings, so their wire length
                            // varies with content. The reader advances by the prefix value plus
                            // one.
                            case (int)SessionConstants.FieldID.EXCHANGE:
                                values[StandardActiveFields.EXCHANGE] = dataStream.readByteEncodedPascalString();
                                continue;
                            case (int)SessionConstants.FieldID.TEXCHANGE:
                                values[StandardActiveFields.TRADE_EXCHANGE] = dataStream.readByteEncodedPascalString();
                                continue;
                            case (int)SessionConstants.FieldID.BEXCHANGE:
                                values[StandardActiveFields.BID_EXCHANGE] = dataStream.readByteEncodedPascalString();
                                continue;
                            case (int)SessionConstants.FieldID.AEXCHANGE:
                                values[StandardActiveFields.ASK_EXCHANGE] = dataStream.readByteEncodedPascalString();
                                continue;
                            // The 4-byte wire value is turned into a time value by
                            // IOHelpers.ConvertTime before it is stored. The raw integer is not
                            // kept.
                            case (int)SessionConstants.FieldID.LAST_TIME:
                                var lastTime = IOHelpers.ConvertTime(dataStream.ReadInt32());
                                values[StandardActiveFields.LAST_TIME] = lastTime;
                                continue;
                            // A single byte becomes a bool: zero gives false, and any other value
                            // gives true. The UPC case below uses the same rule.
                            case (int)SessionConstants.FieldID.DIRECTION:
                                values[StandardActiveFields.DIRECTION] = dataStream.ReadByte() != 0;
                                continue;
                            case (int)SessionConstants.FieldID.UPC:
                                values[StandardActiveFields.UPC] = dataStream.ReadByte() != 0;
                                continue;
                            // The 52-week extremes, NAV and FORMT are read through ReadPrice, so
                            // they follow the same int-or-double rule as the quote prices.
                            case (int)SessionConstants.FieldID.FIFTYTWO_HIGH:
                                values[StandardActiveFields.FIFTYTWO_HIGH] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.FIFTYTWO_LOW:
                                values[StandardActiveFields.FIFTYTWO_LOW] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.DESCRIPTION:
                                values[StandardActiveFields.DESCRIPTION] = dataStream.readByteEncodedPascalString();
                                continue;
                            case (int)SessionConstants.FieldID.NAV:
                                values[StandardActiveFields.NET_ASSET_VALUE] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.FORMT:
                                values[StandardActiveFields.FORMT] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.SETTLEMENT:
                                values[StandardActiveFields.SETTLEMENT] = dataStream.readByteEncodedPascalString();
                                continue;
                            case (int)SessionConstants.FieldID.BASECODE:
                                var basecode = dataStream.readByteEncodedPascalString();
                                values[StandardActiveFields.BASECODE] = basecode;
                                continue;
                            // Open interest is read at price width and then forced to int. For
                            // example, a double 12345.0 is stored as the int 12345, and a
                            // fractional 12345.7 is truncated to 12345. A pre-270 int passes
                            // through unchanged, so OPEN_INT is always a boxed int.
                            case (int)SessionConstants.FieldID.OPENINTEREST:
                                var openInterest = ReadPrice(dataStream);
                                values[StandardActiveFields.OPEN_INT] = openInterest is double ? (Object)(int)((double)openInterest) : openInterest;
                                continue;
                            // This field fills LastTradeTime, which is separate from the LAST_TIME
                            // key set above, though both go through the same conversion.
                            case (int)SessionConstants.FieldID.LAST_TIME_AND_DATE:
                                var lastTimeAndDate = IOHelpers.ConvertTime(dataStream.ReadInt32());
                                values[StandardActiveFields.LastTradeTime] = lastTimeAndDate;
                                continue;
                            // Cumulative volume uses the same double-typed ternary as VOLUME, so
                            // it is stored as a double at every protocol level.
                            case (int)SessionConstants.FieldID.CUMULATIVE_VOLUME:
                                values[StandardActiveFields.CumulativeVolume] = McSession.SupportsProtocol(283) ? dataStream.ReadDouble() : dataStream.ReadInt32();
                                continue;
                            // Beta and VWAP are always 8-byte doubles on the wire, with no
                            // protocol check.
                            case (int)SessionConstants.FieldID.BETA:
                                values[StandardActiveFields.BETA] = dataStream.ReadDouble();
                                continue;
                            case (int)SessionConstants.FieldID.HEADLINECOUNT:
                                values[StandardActiveFields.HEADLINE_COUNT] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.VWAP:
                                values[StandardActiveFields.VWAP] = dataStream.ReadDouble();
                                continue;
                            // settlement fields
                            case (int)SessionConstants.FieldID.OLD_SETTLE:
                                // Old and new settlement prices use ReadPrice, so their stored
                                // type follows protocol 270.
                                values[StandardActiveFields.OLD_SETTLE] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.NEW_SETTLE:
                                values[StandardActiveFields.NEW_SETTLE] = ReadPrice(dataStream);
                                continue;
                            // The status fields are raw 4-byte integers stored as-is, with no
                            // conversion or protocol switch.
                            case (int)SessionConstants.FieldID.STATUS1:
                                values[StandardActiveFields.STATUS1] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.STATUS2:
                                values[StandardActiveFields.STATUS2] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.STATUS3:
                                values[StandardActiveFields.STATUS3] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.STATUS4:
                                values[StandardActiveFields.STATUS4] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.STATUS5:
                                values[StandardActiveFields.STATUS5] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.STATUS6:
                                values[StandardActiveFields.STATUS6] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.MSTATUS:
                                values[StandardActiveFields.MSTATUS] = dataStream.ReadInt32();
                                continue;

                            // The closing price is read only to move past its bytes and is then
                            // discarded. Without this read, the price bytes would be taken as the
                            // next field ID.
                            case (int)SessionConstants.FieldID.CLOSING:
                                ReadPrice(dataStream);
                                continue;
                            // The closing date is stored under CURRENT_TRADING_DATE after the same
                            // time conversion as the other 4-byte time fields.
                            case (int)SessionConstants.FieldID.CLOSINGDATE:
                                values[StandardActiveFields.CURRENT_TRADING_DATE] = IOHelpers.ConvertTime(dataStream.ReadInt32());
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_YIELD:
                                values[StandardActiveFields.YIELD] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_OFFERYIELD:
                                // The explicit object cast keeps the two branches separately
                                // typed. From protocol 265 the value is a boxed double; below it,
                                // a boxed int. Without the cast, C# would promote the int branch
                                // to double as well.
                                values[StandardActiveFields.ASK_YIELD] = SupportsProtocol(265) ? (Object)dataStream.ReadDouble() : dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BIDYIELD:
                                values[StandardActiveFields.BID_YIELD] = SupportsProtocol(265) ? (Object)dataStream.ReadDouble() : dataStream.ReadInt32();
                                continue;
                            // Block trade counts are always 4-byte ints, while the matching block
                            // volumes below are always 8-byte doubles.
                            case (int)SessionConstants.FieldID.FIELD_BLOCK1COUNT:
                                values[StandardActiveFields.BLOCK_TRADE_COUNT1] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BLOCK2COUNT:
                                values[StandardActiveFields.BLOCK_TRADE_COUNT2] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BLOCK3COUNT:
                                values[StandardActiveFields.BLOCK_TRADE_COUNT3] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BLOCK1VOLUME:
                                values[StandardActiveFields.BLOCK_TRADE_VOLUME1] = dataStream.ReadDouble();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BLOCK2VOLUME:
                                values[StandardActiveFields.BLOCK_TRADE_VOLUME2] = dataStream.ReadDouble();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BLOCK3VOLUME:
                                values[StandardActiveFields.BLOCK_TRADE_VOLUME3] = dataStream.ReadDouble();
                                continue;
                            // Int32.MaxValue on the wire means no broker ID and yields an empty
                            // string. Any other number is formatted with ourTSXDecimalFormat and
                            // wrapped in an RString. The seller ID case below applies the same
                            // rule.
                            case (int)SessionConstants.FieldID.FIELD_BROKERBUYID:
                                Int32 buyId = dataStream.ReadInt32();
                                values[StandardActiveFields.BUYER_ID] = new RString(buyId == Int32.MaxValue ? "" : Extensions.Format(ourTSXDecimalFormat, buyId));
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BROKERSELLID:
                                Int32 sellId = dataStream.ReadInt32();
                                values[StandardActiveFields.SELLER_ID] = new RString(sellId == Int32.MaxValue ? "" : Extensions.Format(ourTSXDecimalFormat, sellId));
                                continue;
                            // Sequence numbers for last, bid, ask and FORMT are plain 4-byte ints
                            // stored without conversion.
                            case (int)SessionConstants.FieldID.FIELD_SEQ:
                                values[StandardActiveFields.LAST_SEQUENCE_NUMBER] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BIDSEQ:
                                values[StandardActiveFields.BID_SEQUENCE_NUMBER] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_OFFERSEQ:
                                values[StandardActiveFields.ASK_SEQUENCE_NUMBER] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_FORMTSEQ:
                                values[StandardActiveFields.FORMT_SEQUENCE_NUMBER] = dataStream.ReadInt32();
                                continue;
                            // Qualifier fields store the raw byte itself, so their boxed type is
                            // byte, not int. Code that reads these values back has to unbox them
                            // as byte.
                            case (int)SessionConstants.FieldID.FIELD_QUAL1:
                                values[StandardActiveFields.LAST_QUALIFIER_1] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_QUAL2:
                                values[StandardActiveFields.LAST_QUALIFIER_2] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_QUAL3:
                                values[StandardActiveFields.LAST_QUALIFIER_3] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_QUAL4:
                                values[StandardActiveFields.LAST_QUALIFIER_4] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BIDQUAL1:
                                values[StandardActiveFields.BID_QUALIFIER_1] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BIDQUAL2:
                                values[StandardActiveFields.BID_QUALIFIER_2] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BIDQUAL3:
                                values[StandardActiveFields.BID_QUALIFIER_3] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BIDQUAL4:
                                values[StandardActiveFields.BID_QUALIFIER_4] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_OFFERQUAL1:
                                values[StandardActiveFields.ASK_QUALIFIER_1] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_OFFERQUAL2:
                                values[StandardActiveFields.ASK_QUALIFIER_2] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_OFFERQUAL3:
                                values[StandardActiveFields.ASK_QUALIFIER_3] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_OFFERQUAL4:
                                values[StandardActiveFields.ASK_QUALIFIER_4] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_FORMTQUAL1:
                                values[StandardActiveFields.FORMT_QUALIFIER_1] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_FORMTQUAL2:
                                values[StandardActiveFields.FORMT_QUALIFIER_2] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_FORMTQUAL3:
                                values[StandardActiveFields.FORMT_QUALIFIER_3] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_FORMTQUAL4:
                                values[StandardActiveFields.FORMT_QUALIFIER_3] = dataStream.ReadByte();
                                continue;
                            // Special-trade fields mirror the regular trade fields: the price goes
                            // through ReadPrice, the size is a fixed Int32, the exchange is a
                            // length-prefixed string, and the sequence number is an Int32.
                            case (int)SessionConstants.FieldID.FIELD_SPECTRADE:
                                values[StandardActiveFields.SPECIAL_TRADE_PRICE] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_SPECTRADESIZE:
                                values[StandardActiveFields.SPECIAL_TRADE_SIZE] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_SPECTRADEAEXCH:
                                values[StandardActiveFields.SPECIAL_TRADE_EXCHANGE] = dataStream.readByteEncodedPascalString();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_SPECTRADESEQ:
                                values[StandardActiveFields.SPECIAL_TRADE_SEQUENCE_NUMBER] = dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_SPECTRADEQUAL1:
                                values[StandardActiveFields.SPECIAL_TRADE_QUALIFIER_1] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_SPECTRADEQUAL2:
                                values[StandardActiveFields.SPECIAL_TRADE_QUALIFIER_2] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_SPECTRADEQUAL3:
                                values[StandardActiveFields.SPECIAL_TRADE_QUALIFIER_3] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_SPECTRADEQUAL4:
                                values[StandardActiveFields.SPECIAL_TRADE_QUALIFIER_4] = dataStream.ReadByte();
                                continue;
                            // Bid and ask quote times go through the same 4-byte time conversion
                            // as the trade times.
                            case (int)SessionConstants.FieldID.FIELD_BIDTIME:
                                values[StandardActiveFields.BID_TIME] = IOHelpers.ConvertTime(dataStream.ReadInt32());
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_OFFERTIME:
                                values[StandardActiveFields.ASK_TIME] = IOHelpers.ConvertTime(dataStream.ReadInt32());
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_MIDQUAL1:
                                values[StandardActiveFields.MID_PRICE_QUALIFIER1] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_MIDQUAL2:
                                values[StandardActiveFields.MID_PRICE_QUALIFIER2] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_MIDQUAL3:
                                values[StandardActiveFields.MID_PRICE_QUALIFIER3] = dataStream.ReadByte();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_MIDQUAL4:
                                values[StandardActiveFields.MID_PRICE_QUALIFIER4] = dataStream.ReadByte();
                                continue;
                            // Spread, mid-yield, benchmark yield and convexity use the same
                            // protocol-265 rule as the bid and offer yields. They are a double
                            // from 265 onward, otherwise an int, with the object cast keeping the
                            // types apart.
                            case (int)SessionConstants.FieldID.FIELD_BIDSPREAD:
                                values[StandardActiveFields.BID_SPREAD] = SupportsProtocol(265) ? (Object)dataStream.ReadDouble() : dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_OFFERSPREAD:
                                values[StandardActiveFields.ASK_SPREAD] = SupportsProtocol(265) ? (Object)dataStream.ReadDouble() : dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_MIDSPREAD:
                                values[StandardActiveFields.MID_SPREAD] = SupportsProtocol(265) ? (Object)dataStream.ReadDouble() : dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_MIDYIELD:
                                values[StandardActiveFields.MID_YIELD] = SupportsProtocol(265) ? (Object)dataStream.ReadDouble() : dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BENCHMARKYIELD:
                                values[StandardActiveFields.BENCHMARK_YIELD] = SupportsProtocol(265) ? (Object)dataStream.ReadDouble() : dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_CONVEXITY:
                                values[StandardActiveFields.CONVEXITY] = SupportsProtocol(265) ? (Object)dataStream.ReadDouble() : dataStream.ReadInt32();
                                continue;
                            // Duration, accrued interest, redemption price and bullet price are
                            // read at price width, so their stored type follows protocol 270
                            // rather than 265.
                            case (int)SessionConstants.FieldID.FIELD_EFFECTIVEDURATION:
                                values[StandardActiveFields.EFFECTIVE_DURATION] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_ACCRUEDINTEREST:
                                values[StandardActiveFields.ACCRUED_INTEREST] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_REDEMPPRICE:
                                values[StandardActiveFields.REDEMPTION_PRICE] = ReadPrice(dataStream);
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BULLETYIELD:
                                values[StandardActiveFields.BULLET_YIELD] = SupportsProtocol(265) ? (Object)dataStream.ReadDouble() : dataStream.ReadInt32();
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_BULLETPRICE:
                                values[StandardActiveFields.BULLET_PRICE] = ReadPrice(dataStream);
                                continue;
                            // The settlement date is a converted 4-byte time value, while the
                            // yield type below is a length-prefixed string.
                            case (int)SessionConstants.FieldID.FIELD_SETTLEMENT_DATE:
                                values[StandardActiveFields.SETTLEMENT_DATE] = IOHelpers.ConvertTime(dataStream.ReadInt32());
                                continue;
                            case (int)SessionConstants.FieldID.FIELD_YIELD_TYPE:
                                values[StandardActiveFields.YIELD_TYPE] = dataStream.readByteEncodedPascalString();
                                continue;

                            // ID 254 hands the reader and the dictionary to
                            // LRTFieldsParser.InvalidateField. That call must consume all of this
                            // field's remaining bytes, because the loop resumes at whatever
                            // position it leaves.
                            case 254:
                                LRTFieldsParser.InvalidateField(dataStream, values);
                                continue;
                            // ID 255 hands the reader and the dictionary to
                            // LRTFieldsParser.ParseField, which reads its own payload and may add
                            // entries to the same dictionary.
                            case 255:
                                LRTFieldsParser.ParseField(dataStream, values);
                                continue;
                            // An ID not listed here consumes only its ID byte, just like the
                            // zero-length cases above. Any payload such an ID carried would be
                            // read as the next field ID.
                            default:
                                continue;
                        }
                    }
                    // The switch never stores this key itself, so it can only be present if one of
                    // the LRTFieldsParser calls added it.
                    if (values.ContainsKey(StandardActiveFields.SHARES))
                    {
                        // The stored value must be a boxed Int64 for this unboxing cast to work.
                        // It is scaled by 1000; for example, 250 becomes 250000.
                        values[StandardActiveFields.SHARES] = (Int64)values[StandardActiveFields.SHARES] * 1000;
                    }
                    // The result pairs the instrument code with exactly the fields decoded from
                    // this packet.
                    return new SnapshotData(RIC, values);
                }
                catch (IOException e)
                {
                    throw e;
                }
            }

            /// <summary>
            /// Returns null for every packet and reads nothing from it, so callers get no
            /// forward-roll data from this state.
            /// </summary>
            internal virtual ForwardRollData ParseDbcApiForwardRoll(Byte[] packet)
            {
                return null;
            }
        #endregion
        }
    }
}
