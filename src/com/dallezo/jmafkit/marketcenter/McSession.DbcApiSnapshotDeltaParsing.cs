/*
 * Decodes one binary delta update for a single symbol into a SnapshotData whose values are keyed
 * by ActiveField. ParseDbcApiSnapshotDelta wraps the packet in a NetworkBinaryReader and reads a
 * symbol string and a one-byte field count. It then loops that many times, reading a one-byte
 * field id and then a value whose width and type depend on the id. Every decoded value goes into
 * one dictionary, which also holds a RESERVED_DBCAPI_UPDATE flag set before any field is read.
 * Reads are strictly sequential, so each case must consume exactly its value's bytes for the next
 * id to be read from the right place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanriLia.NetworkDataHandlers;
using com.dallezo.util;
using com.dallezo.jmaf;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.serverstatus;
using com.dallezo.jmaf.timebeacon;
using com.dallezo.jmafkit.util;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.futureschain;
using com.dallezo.jmaf.symbollists;
using com.dallezo.jmaf.symbolfundamentals;
using com.dallezo.jmaf.mapping;

namespace com.dallezo.jmafkit.marketcenter
{
    public partial class McSession:  ChartFacetBase,
                                    Session, ServerStatusSession, SessionFacet, ActiveRecordSession, SymbolPropertiesSession,
                                    TimeSalesSession, MarketDepthSession, SymbolInfoSession, ConnectionManagerSession,
                                    ActiveRecordMonitorSession, TimeBeaconSession, SynchronizedTimerListener,
                                    FuturesChainSession, MappingSession,
                                    SymbolListSession, SymbolFundamentalsSession, WithAdditionalRecordFieldValuesProviderSupport, SymbolStatusRecordSession
    {       

        private partial class CommunicationState : ServerConnectionListener, SessionState
        {
            /// <summary>
            /// Returns a SnapshotData holding the symbol and the decoded field values. Exceptions
            /// from the reader reach the caller, so a short or malformed packet yields no partial
            /// result.
            /// </summary>
            internal virtual SnapshotData ParseDbcApiSnapshotDelta(byte[] packet, bool delayed)
            {
                try
                {
                    // The reader is built over the packet with 1 passed as the second argument.
                    // Each later read advances one shared position, so the order of reads below is
                    // the packet layout.
                    NetworkBinaryReader dstream = LanriLia.IOHelpers.IOHelpers.ByteArrayToStream(packet, 1);

                    // The symbol comes first. It is read with the same string helper used for the
                    // exchange, settlement and basecode fields.
                    string symbol = LanriLia.IOHelpers.IOHelpers.readByteEncodedPascalString(dstream);
                    // A single byte gives a count from 0 to 255, so one packet holds at most 255
                    // field entries. With 0 the loop is skipped and the result holds only the
                    // marker set below.
                    int fieldCount = dstream.ReadByte();

                    // Values are boxed objects of mixed types: Price for most prices, and raw
                    // double for BETA, VWAP, yields and block volumes. Sizes, counts, statuses and
                    // sequence numbers are int, qualifiers are byte and flags are bool. Exchanges
                    // and buyer or seller IDs are strings, and times are DateTime. Code reading
                    // this dictionary must cast to the type its case stores.
                    Dictionary<ActiveField, object> values = new System.Collections.Generic.Dictionary<ActiveField, object>();
                
                    //first mark as db_api...
                    values[StandardActiveFields.RESERVED_DBCAPI_UPDATE] = true;
                    // Each pass consumes one id byte plus that id's value. The dictionary indexer
                    // overwrites on a repeated id: ids 3 then 3 carrying 10.0 then 10.5 leave LAST
                    // at Price(10.5).
                    for (int i = 0; i < fieldCount; i++)
                    {
                        // Id numbers are not contiguous: 15 to 17, 23 and 46 to 51 have no case.
                        // An id with no case stores nothing and reads no further bytes, so the
                        // loop then reads the next byte as the following id.
                        int id = dstream.ReadByte();

                        // Cases from 28 on wrap their bodies in braces so each can declare its own
                        // local named value, even with different types (double, int, byte). The
                        // unbraced time cases share the switch's single scope, which is why they
                        // need the distinct names d and d2.
                        switch (id)
                        {
                            case 0: //OPEN
                                // Price fields read a double and wrap it in Price. The
                                // plain-double fields further down (BETA, VWAP, yields, block
                                // volumes) skip the wrapper.
                                values[StandardActiveFields.OPEN] = new Price(dstream.ReadDouble());
                                break;
                            case 1: //HIGH;
                                values[StandardActiveFields.HIGH] = new Price(dstream.ReadDouble());
                                break;
                            case 2: //LOW;
                                values[StandardActiveFields.LOW] = new Price(dstream.ReadDouble());
                                break;
                            case 3: //LAST;
                                values[StandardActiveFields.LAST] = new Price(dstream.ReadDouble());
                                break;
                            case 4: //PREV_SETTLE;
                                values[StandardActiveFields.PREV_SETTLE] = new Price(dstream.ReadDouble());
                                break;
                            case 5: //VOLUME;
                                // Size-like fields are read with ReadInt32 and stored as boxed
                                // int, not as Price.
                                values[StandardActiveFields.VOLUME] = dstream.ReadInt32();
                                break;
                            case 6: //TRADE_SIZE;
                                values[StandardActiveFields.TRADE_SIZE] = dstream.ReadInt32();
                                break;
                            case 7: //BID;
                                values[StandardActiveFields.BID] = new Price(dstream.ReadDouble());
                                break;
                            case 8: //BID_VOLUME;
                                values[StandardActiveFields.BID_VOLUME] = dstream.ReadInt32();
                                break;
                            case 9: //ASK;
                                values[StandardActiveFields.ASK] = new Price(dstream.ReadDouble());
                                break;
                            case 10: //ASK_VOLUME;
                                values[StandardActiveFields.ASK_VOLUME] = dstream.ReadInt32();
                                break;
                            case 11: //EXCHANGE;
                                // Exchange codes are length-prefixed strings, so how many bytes
                                // this case consumes depends on the packet, not on the id.
                                values[StandardActiveFields.EXCHANGE] = LanriLia.IOHelpers.IOHelpers.readByteEncodedPascalString(dstream);
                                break;
                            case 12: // TRADE_EXCHANGE;
                                values[StandardActiveFields.TRADE_EXCHANGE] = LanriLia.IOHelpers.IOHelpers.readByteEncodedPascalString(dstream);
                                break;
                            case 13: //BID_EXCHANGE;
                                values[StandardActiveFields.BID_EXCHANGE] = LanriLia.IOHelpers.IOHelpers.readByteEncodedPascalString(dstream);
                                break;
                            case 14: //ASK_EXCHANGE;
                                values[StandardActiveFields.ASK_EXCHANGE] = LanriLia.IOHelpers.IOHelpers.readByteEncodedPascalString(dstream);
                                break;
                            case 18: //LAST_TIME;
                                // The time arrives as one Int32 that ConvertTime turns into a
                                // DateTime. Because d lives in the switch's shared scope, case 30
                                // has to use another name.
                                DateTime d = LanriLia.IOHelpers.IOHelpers.ConvertTime(dstream.ReadInt32());
                                values[StandardActiveFields.LAST_TIME] = d;
                                break;
                            case 19: //DIRECTION;
                                // Any nonzero byte becomes true: 0 gives false, and 1 or 2 both
                                // give true.
                                values[StandardActiveFields.DIRECTION] = dstream.ReadByte() != 0;
                                break;
                            case 20: //UPC;
                                // Same byte-to-bool rule as DIRECTION.
                                values[StandardActiveFields.UPC] = dstream.ReadByte() != 0;
                                break;
                            case 21: //FIFTYTWO_HIGH;
                                values[StandardActiveFields.FIFTYTWO_HIGH] = new Price(dstream.ReadDouble());
                                break;
                            case 22: //FIFTYTWO_LOW;
                                values[StandardActiveFields.FIFTYTWO_LOW] = new Price(dstream.ReadDouble());
                                break;
                            case 24://FPML:
                                // The string is read only to move past it, and nothing is stored
                                // for id 24. Without this read, every later id and value in the
                                // packet would be read from the wrong position.
                                LanriLia.IOHelpers.IOHelpers.readByteEncodedPascalString(dstream);
                                break;
                            case 25: //NET_ASSET_VALUE;
                                values[StandardActiveFields.NET_ASSET_VALUE] = new Price(dstream.ReadDouble());
                                break;
                            case 26://FORMT;
                                // FORMT is stored as a Price. Its sequence number and qualifiers
                                // arrive separately under ids 66 and 79 to 82.
                                values[StandardActiveFields.FORMT] = new Price(dstream.ReadDouble());
                                break;
                            case 27://SETTLEMENT;
                                // SETTLEMENT is stored as a string, unlike the Price-typed
                                // OLD_SETTLE and NEW_SETTLE under ids 35 and 36.
                                values[StandardActiveFields.SETTLEMENT] = LanriLia.IOHelpers.IOHelpers.readByteEncodedPascalString(dstream);
                                break;
                            case 28://BASECODE;
                                {
                                    // The basecode is read into a local before storing, but it is
                                    // kept unchanged as the dictionary value.
                                    string basecode = LanriLia.IOHelpers.IOHelpers.readByteEncodedPascalString(dstream);
                                    values[StandardActiveFields.BASECODE] = basecode;
                                }
                                break;
                            case 29://OPEN_INT;
                                // Open interest is an Int32, stored without conversion.
                                values[StandardActiveFields.OPEN_INT] = dstream.ReadInt32();
                                break;
                            case 30://LAST_TRADE_TIME;
                                DateTime d2 = LanriLia.IOHelpers.IOHelpers.ConvertTime(dstream.ReadInt32());
                                // Id 30 fills the LastTradeTime key, which is separate from
                                // LAST_TIME under id 18. A packet may carry both.
                                values[StandardActiveFields.LastTradeTime] = d2;
                                break;
                            case 31://LAST_VOLUME;
                                // Id 31 is stored under CumulativeVolume, a separate key from
                                // VOLUME under id 5.
                                values[StandardActiveFields.CumulativeVolume] = dstream.ReadInt32();
                                break;
                            case 32://BETA;
                                // BETA is kept as a raw double rather than a Price.
                                values[StandardActiveFields.BETA] = dstream.ReadDouble();
                                break;
                            case 33://HEADLINE_COUNT;
                                // The headline count is stored as an int.
                                values[StandardActiveFields.HEADLINE_COUNT] = dstream.ReadInt32();
                                break;
                            case 34://VWAP;
                                // VWAP also stays a raw double, so consumers must not cast it to
                                // Price.
                                values[StandardActiveFields.VWAP] = dstream.ReadDouble();
                                break;
                            case 35://OLD_SETTLE;
                                // Old and new settlement prices are both wrapped in Price, like
                                // the other price fields.
                                values[StandardActiveFields.OLD_SETTLE] = new Price(dstream.ReadDouble());
                                break;
                            case 36://NEW_SETTLE;
                                values[StandardActiveFields.NEW_SETTLE] = new Price(dstream.ReadDouble());
                                break;
                            case 37://STATUS1;
                                // The six status words and MSTATUS are each an Int32 stored as is.
                                values[StandardActiveFields.STATUS1] = dstream.ReadInt32();
                                break;
                            case 38://STATUS2;
                                values[StandardActiveFields.STATUS2] = dstream.ReadInt32();
                                break;
                            case 39://STATUS3;
                                values[StandardActiveFields.STATUS3] = dstream.ReadInt32();
                                break;
                            case 40://STATUS4;
                                values[StandardActiveFields.STATUS4] = dstream.ReadInt32();
                                break;
                            case 41://STATUS5;
                                values[StandardActiveFields.STATUS5] = dstream.ReadInt32();
                                break;
                            case 42://STATUS6;
                                values[StandardActiveFields.STATUS6] = dstream.ReadInt32();
                                break;
                            case 43://MSTATUS; 
                                values[StandardActiveFields.MSTATUS] = dstream.ReadInt32();
                                break;
                            case 44:
                                {
                                    // Id 44 carries an Int32 that is read and dropped, so that the
                                    // next id byte is still read from the right position.
                                    dstream.ReadInt32();
                                }
                                break;
                            case 45: // CURRENT_TRADING_DATE:
                                {
                                    // Decoded with the same Int32-to-DateTime conversion used for
                                    // the trade times under ids 18 and 30.
                                    DateTime currTrdDate = LanriLia.IOHelpers.IOHelpers.ConvertTime(dstream.ReadInt32());

                                    values[StandardActiveFields.CURRENT_TRADING_DATE] = currTrdDate;
                                }
                                break;                                
                            case 52: //FID_YIELD
                                {
                                    // Yield, ask yield and bid yield are raw doubles, not Price.
                                    double value = dstream.ReadDouble();

                                    values[StandardActiveFields.YIELD] = value;
                                }
                                break;                            
                            case 53: //FID_ASK_YIELD
                                {
                                    double value = dstream.ReadDouble();

                                    values[StandardActiveFields.ASK_YIELD] = value;
                                }
                                break;                            
                            case 54: //FID_BID_YIELD
                                {
                                    double value = dstream.ReadDouble();

                                    values[StandardActiveFields.BID_YIELD] = value;
                                }
                                break;
                            case 55: // FID_BLOCK_TRADE_COUNT1:
                                {
                                    // Block trade counts are ints, while the matching volumes
                                    // under ids 58 to 60 are doubles.
                                    int value = dstream.ReadInt32();
                                    values[StandardActiveFields.BLOCK_TRADE_COUNT1] = value;
                                }
                                break;
                            case 56: //FID_BLOCK_TRADE_COUNT2:
                                {
                                    int value = dstream.ReadInt32();
                                    values[StandardActiveFields.BLOCK_TRADE_COUNT2] = value;
                                }
                                break;
                            case 57: // FID_BLOCK_TRADE_COUNT3:
                                {
                                    int value = dstream.ReadInt32();
                                    values[StandardActiveFields.BLOCK_TRADE_COUNT3] = value;
                                }
                                break;
                            case 58: //FID_BLOCK_TRADE_VOLUME1:
                                {
                                    double value = dstream.ReadDouble();
                                    // Block volumes are read as doubles and stored without
                                    // wrapping.
                                    values[StandardActiveFields.BLOCK_TRADE_VOLUME1] = value;
                                }
                                break;
                            case 59: //FID_BLOCK_TRADE_VOLUME2
                                {
                                    double value = dstream.ReadDouble();
                                    values[StandardActiveFields.BLOCK_TRADE_VOLUME2] = value;
                                }
                                break;
                            case 60: //FID_BLOCK_TRADE_VOLUME3:
                                {
                                    double value = dstream.ReadDouble();
                                    values[StandardActiveFields.BLOCK_TRADE_VOLUME3] = value;
                                }
                                break;
                            case 61: // FID_BUYER_ID:
                                {
                                    int value = dstream.ReadInt32();
                                    // int.MaxValue marks an absent buyer and becomes an empty
                                    // string. Any other number is formatted to text with
                                    // ourTSXDecimalFormat, so BUYER_ID always holds a string. For
                                    // example, 2147483647 gives "", while 42 gives 42 formatted by
                                    // that pattern.
                                    values[StandardActiveFields.BUYER_ID] = (value == int.MaxValue) ? "" : LanriLia.CommonUtils.Extensions.Format(ourTSXDecimalFormat, value);
                                }
                                break;
                            case 62://FID_SELLER_ID:
                                {
                                    int value = dstream.ReadInt32();
                                    // Same rule as the buyer: int.MaxValue gives an empty string,
                                    // and anything else is formatted with ourTSXDecimalFormat.
                                    values[StandardActiveFields.SELLER_ID] = (value == int.MaxValue) ? "" : LanriLia.CommonUtils.Extensions.Format(ourTSXDecimalFormat, value);
                                }
                                break;
                            case 63: //FID_LAST_SEQUENCE_NUMBER:
                                {
                                    int value = dstream.ReadInt32();
                                    // Sequence numbers are stored as plain ints with no sentinel
                                    // check, so int.MaxValue stays a number here.
                                    values[StandardActiveFields.LAST_SEQUENCE_NUMBER] = value;
                                }
                                break;
                            case 64:// FID_BID_SEQUENCE_NUMBER:
                                {
                                    int value = dstream.ReadInt32();
                                    values[StandardActiveFields.BID_SEQUENCE_NUMBER] = value;
                                }
                                break;
                            case 65:// FID_ASK_SEQUENCE_NUMBER:
                                {
                                    int value = dstream.ReadInt32();
                                    values[StandardActiveFields.ASK_SEQUENCE_NUMBER] = value;
                                }
                                break;
                            case 66://FID_FORMT_SEQUENCE_NUMBER:
                                {
                                    int value = dstream.ReadInt32();
                                    values[StandardActiveFields.FORMT_SEQUENCE_NUMBER] = value;
                                }
                                break;
                            case 67: //FID_LAST_QUALIFIER_1:
                                {
                                    // Qualifiers are single bytes kept as byte, not widened to int
                                    // or turned into bool as DIRECTION is.
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.LAST_QUALIFIER_1] = value;
                                }
                                break;
                            case 68: //FID_LAST_QUALIFIER_2:
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.LAST_QUALIFIER_2] = value;
                                }
                                break;
                            case 69: //FID_LAST_QUALIFIER_3:
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.LAST_QUALIFIER_3] = value;
                                }
                                break;
                            case 70: //FID_LAST_QUALIFIER_4:
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.LAST_QUALIFIER_4] = value;
                                }
                                break;
                            case 71://FID_BID_QUALIFIER_1:
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.BID_QUALIFIER_1] = value;
                                }
                                break;
                            case 72://FID_BID_QUALIFIER_2:
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.BID_QUALIFIER_2] = value;
                                }
                                break;
                            case 73: //FID_BID_QUALIFIER_3:
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.BID_QUALIFIER_3] = value;
                                }
                                break;
                            case 74: //FID_BID_QUALIFIER_4:
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.BID_QUALIFIER_4] = value;
                                }
                                break;
                            case 75: //FID_ASK_QUALIFIER_1:
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.ASK_QUALIFIER_1] = value;
                                }
                                break;
                            case 76: //FID_ASK_QUALIFIER_2:
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.ASK_QUALIFIER_2] = value;
                                }
                                break;
                            case 77: //FID_ASK_QUALIFIER_3:
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.ASK_QUALIFIER_3] = value;
                                }
                                break;
                            case 78: //FID_ASK_QUALIFIER_4:
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.ASK_QUALIFIER_4] = value;
                                }
                                break;
                            case 79: //FID_FORMT_QUALIFIER_1:
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.FORMT_QUALIFIER_1] = value;
                                }
                                break;
                            case 80: //FID_FORMT_QUALIFIER_2:
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.FORMT_QUALIFIER_2] = value;
                                }
                                break;
                            case 81: //FID_FORMT_QUALIFIER_3:
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.FORMT_QUALIFIER_3] = value;
                                }
                                break;
                            case 82:  //FID_FORMT_QUALIFIER_4
                                {
                                    byte value = dstream.ReadByte();
                                    values[StandardActiveFields.FORMT_QUALIFIER_4] = value;
                                }
                                break; 
                        }
                    }

                    // The dictionary is passed to SnapshotData together with the symbol read
                    // first. Any bytes after the last field entry are never read.
                    return new SnapshotData(symbol, values);
                }
                catch (IOException e)
                {
                    // An IOException from the reader is rethrown without logging.
                    throw e;
                }
                catch (Exception e)
                {
                    // Any other exception gets one fixed log line, without the symbol or packet
                    // contents, and is then rethrown. Callers therefore see failures of both
                    // kinds.
                    logger.error("Exception processing BCast delta packet:");
                    throw e;
                }
            }            
        }
    }
}
