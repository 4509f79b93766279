/*
 * Decodes one binary snapshot packet for a single symbol into a dictionary that maps ActiveField
 * keys to boxed values, then wraps that dictionary with the symbol in a SnapshotData.
 * ParseSnapshot walks a single shared reader from front to back, and every read advances it. Each
 * block is gated by McSession.SupportsProtocol: some blocks are read only when a number is
 * supported, others only while a higher number is not. The order of reads and these gates must
 * therefore match the sender's byte layout exactly, or every later field is misread. After the
 * last read, the dictionary goes through CorrectPricesAndIntsInQuotesSnapshot and then
 * CalculateFields before it is returned, and an IOException is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RenviRio;
using com.dallezo.jmaf;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.serverstatus;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.timebeacon;
using com.dallezo.jmaf.futureschain;
using com.dallezo.jmaf.mapping;
using com.dallezo.jmaf.symbollists;
using com.dallezo.jmaf.symbolfundamentals;
using com.dallezo.jmaf.util;
using com.dallezo.util;
using com.dallezo.jmafkit.util;
using LanriLia.NetworkDataHandlers;
using IOHelpers = LanriLia.IOHelpers;

namespace com.dallezo.jmafkit.marketcenter
{
    public partial class McSession : ChartFacetBase, Session, ServerStatusSession, SessionFacet, ActiveRecordSession, SymbolPropertiesSession, TimeSalesSession, MarketDepthSession, SymbolInfoSession, ConnectionManagerSession, ActiveRecordMonitorSession, TimeBeaconSession, SynchronizedTimerListener, FuturesChainSession, MappingSession, SymbolListSession, SymbolFundamentalsSession, WithAdditionalRecordFieldValuesProviderSupport, SymbolStatusRecordSession
    {
        private partial class CommunicationState : ServerConnectionListener, SessionState
        {
            /// <summary>
            /// The method either returns a SnapshotData built from the symbol and the filled
            /// dictionary or throws, so no path returns null. The boxed type stored for a field can
            /// change with the supported protocol numbers (ASK_YIELD is a double or an int
            /// depending on 265), so consumers should not assume one value type per field.
            /// </summary>
            internal virtual SnapshotData ParseSnapshot(byte[] packet, bool Delay)
            {
                // Only IOException is caught here, so any other exception from the reads,
                // conversions or unboxing casts below leaves the method without being logged.
                try
                {
                    // The reader is built over the packet with an argument of 1, and every read
                    // below shares this one cursor in strict sequence.
                    var binaryReader = IOHelpers.IOHelpers.ByteArrayToStream(packet, 1);

                    // The symbol is read first and is not stored in the dictionary. It is passed
                    // separately to CheckSymbolCategory, CalculateFields and the SnapshotData
                    // constructor.
                    string symbol = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                    // Values are boxed objects, so each key holds whatever type its read produced.
                    // A later assignment to the same key overwrites an earlier one, as happens
                    // with RTS_INSTRUMENT_TYPE.
                    var parsedFields = new Dictionary<ActiveField, object>();

                    // When 273 is supported, a one-byte count comes first, followed by that many
                    // Int16 ids. LRTFieldsParser.GetAllFields expands each id into zero or more
                    // ActiveFields.
                    if (McSession.SupportsProtocol(273))
                    {
                        var lrtsCount = binaryReader.ReadByte();

                        // A set keeps each field once when id expansions overlap: expansions {A,
                        // B} and {B, C} leave {A, B, C}.
                        ISet<ActiveField> res = new HashSet<ActiveField>();
                        for (int i = 0; i < lrtsCount; i++)
                        {
                            var externalIds = LRTFieldsParser.GetAllFields(binaryReader.ReadInt16());
                            // A null expansion, and any null entry inside one, is skipped rather
                            // than added to the set.
                            if (externalIds != null)
                            {
                                foreach (var externalId in externalIds)
                                {
                                    if (externalId != null)
                                    {
                                        res.Add(externalId);
                                    }
                                }
                            }
                        }
                        // The collected set is stored under a reserved key beside the ordinary
                        // fields, so it travels inside the same dictionary.
                        parsedFields[StandardActiveFields.RESERVED_BLOCKED_LRT_FIELDS_FOR_EXPORT] = res;
                    }
                    else
                    {
                        // An empty set is stored when 273 is unsupported, so
                        // RESERVED_BLOCKED_LRT_FIELDS_FOR_EXPORT is always present in the result.
                        parsedFields[StandardActiveFields.RESERVED_BLOCKED_LRT_FIELDS_FOR_EXPORT] = new HashSet<ActiveField>();
                    }

                    // The base code is kept in a local as well as stored, because the correction
                    // pass after all reads takes it as its second argument.
                    string baseCode = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                    parsedFields[StandardActiveFields.BASECODE] = baseCode;
                    // Five prices are read back to back through ReadPrice in this fixed order:
                    // OPEN, HIGH, LOW, LAST, PREV_SETTLE.
                    parsedFields[StandardActiveFields.OPEN] = ReadPrice(binaryReader);
                    parsedFields[StandardActiveFields.HIGH] = ReadPrice(binaryReader);
                    parsedFields[StandardActiveFields.LOW] = ReadPrice(binaryReader);
                    parsedFields[StandardActiveFields.LAST] = ReadPrice(binaryReader);
                    parsedFields[StandardActiveFields.PREV_SETTLE] = ReadPrice(binaryReader);

                    // The conditional expression has a single type, double, so without 283 the
                    // Int32 is widened and a boxed double is stored either way. The number of
                    // bytes consumed still differs: 8 with 283, 4 without.
                    parsedFields[StandardActiveFields.VOLUME] = McSession.SupportsProtocol(283) ? binaryReader.ReadDouble() : binaryReader.ReadInt32();
                    parsedFields[StandardActiveFields.TRADE_SIZE] = McSession.SupportsProtocol(283) ? binaryReader.ReadDouble() : binaryReader.ReadInt32();

                    // Once 276 is supported, the bid and ask price and volume are absent from the
                    // packet itself, so these four keys are simply missing from the dictionary.
                    if (!McSession.SupportsProtocol(276))
                    {
                        parsedFields[StandardActiveFields.BID] = ReadPrice(binaryReader);
                        parsedFields[StandardActiveFields.BID_VOLUME] = binaryReader.ReadInt32();
                        parsedFields[StandardActiveFields.ASK] = ReadPrice(binaryReader);
                        parsedFields[StandardActiveFields.ASK_VOLUME] = binaryReader.ReadInt32();
                    }

                    parsedFields[StandardActiveFields.EXCHANGE] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                    // EXCHANGE and TRADE_EXCHANGE are always read, and in this order, between the
                    // volume fields and the optional bid/ask exchange strings.
                    parsedFields[StandardActiveFields.TRADE_EXCHANGE] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);

                    // The same 276 gate drops the bid and ask exchange strings. It covers bytes at
                    // a different position from the earlier bid/ask block, so both gates must stay
                    // in step.
                    if (!McSession.SupportsProtocol(276))
                    {
                        parsedFields[StandardActiveFields.BID_EXCHANGE] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                        parsedFields[StandardActiveFields.ASK_EXCHANGE] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                    }

                    // FIFTYTWO_LOW and FIFTYTWO_HIGH are read only while 281 is unsupported. The
                    // same gate also drops CLOSE, the FIFTYTWO dates, the contract high/low block
                    // and the contract volumes further down.
                    if (!McSession.SupportsProtocol(281))
                    {
                        parsedFields[StandardActiveFields.FIFTYTWO_LOW] = ReadPrice(binaryReader);
                        parsedFields[StandardActiveFields.FIFTYTWO_HIGH] = ReadPrice(binaryReader);
                    }

                    // The time arrives as an Int32 and IOHelpers.IOHelpers.ConvertTime turns it
                    // into a DateTime, as with the other time fields below.
                    var evaluatedTime = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());
                    parsedFields[StandardActiveFields.LAST_TIME] = evaluatedTime;

                    // Each flag takes one byte, and any non-zero value becomes true: 0 gives
                    // false, while 1 or 255 give true.
                    parsedFields[StandardActiveFields.DIRECTION] = (binaryReader.ReadByte() != 0);
                    parsedFields[StandardActiveFields.UPC] = (binaryReader.ReadByte() != 0);

                    // DESCRIPTION is stored as read, unlike DESCRIPTION2 further down, which is
                    // HTML-decoded.
                    parsedFields[StandardActiveFields.DESCRIPTION] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);

                    // NET_ASSET_VALUE and FORMT are prices, and SETTLEMENT is read as a string,
                    // not as a price.
                    parsedFields[StandardActiveFields.NET_ASSET_VALUE] = ReadPrice(binaryReader);
                    parsedFields[StandardActiveFields.FORMT] = ReadPrice(binaryReader);
                    parsedFields[StandardActiveFields.SETTLEMENT] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);

                    // The result of ReadPrice is tested with "is double". A double is truncated
                    // toward zero to an int (1500.0 gives 1500, 7.9 gives 7), and any other value
                    // is stored unchanged.
                    var openInt = ReadPrice(binaryReader);
                    parsedFields[StandardActiveFields.OPEN_INT] = openInt is double ? (int)(double)openInt : openInt;

                    // This stays DateTime.MinValue when 203 is unsupported, in which case neither
                    // LastTradeTime nor CumulativeVolume is stored.
                    DateTime lastTradeTime = DateTime.MinValue;
                    if (McSession.SupportsProtocol(203))
                    {
                        lastTradeTime = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());
                        parsedFields[StandardActiveFields.LastTradeTime] = lastTradeTime;

                        // As with VOLUME, the conditional's type is double, so the stored value is
                        // a boxed double whether 8 or 4 bytes were read.
                        parsedFields[StandardActiveFields.CumulativeVolume] = McSession.SupportsProtocol(283) ? binaryReader.ReadDouble() : binaryReader.ReadInt32();
                    }

                    // With 204, DESCRIPTION2, EXPIRATION, DELIVERY_DATE, DTE and TDTE arrive
                    // together in this order.
                    if (McSession.SupportsProtocol(204))
                    {
                        // The second description arrives HTML-encoded and is decoded before
                        // storage, so "&amp;" becomes "&".
                        parsedFields[StandardActiveFields.DESCRIPTION2] = System.Web.HttpUtility.HtmlDecode(IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader));
                        parsedFields[StandardActiveFields.EXPIRATION] = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());
                        // Taking .Date drops the time of day, so DELIVERY_DATE is midnight of the
                        // converted day, while EXPIRATION keeps its full time.
                        parsedFields[StandardActiveFields.DELIVERY_DATE] = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32()).Date;
                        // DTE and TDTE are stored as raw Int32 values with no conversion.
                        parsedFields[StandardActiveFields.DTE] = binaryReader.ReadInt32();
                        parsedFields[StandardActiveFields.TDTE] = binaryReader.ReadInt32();
                    }

                    if (McSession.SupportsProtocol(205))
                    {
                        // ForwardRetSym is a single string and is present only with 205.
                        parsedFields[StandardActiveFields.ForwardRetSym] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                    }

                    if (McSession.SupportsProtocol(207))
                    {
                        // Seven consecutive Int32 values are read and stored as they come, STATUS1
                        // through STATUS6 followed by MSTATUS.
                        parsedFields[StandardActiveFields.STATUS1] = binaryReader.ReadInt32();
                        parsedFields[StandardActiveFields.STATUS2] = binaryReader.ReadInt32();
                        parsedFields[StandardActiveFields.STATUS3] = binaryReader.ReadInt32();
                        parsedFields[StandardActiveFields.STATUS4] = binaryReader.ReadInt32();
                        parsedFields[StandardActiveFields.STATUS5] = binaryReader.ReadInt32();
                        parsedFields[StandardActiveFields.STATUS6] = binaryReader.ReadInt32();
                        parsedFields[StandardActiveFields.MSTATUS] = binaryReader.ReadInt32();
                    }

                    if (McSession.SupportsProtocol(209))
                    {
                        parsedFields[StandardActiveFields.OPEN2] = ReadPrice(binaryReader);

                        // CLOSE sits between OPEN2 and CLOSE2 in the stream, so this 281 check has
                        // to stay inside the block at exactly this position.
                        if (!McSession.SupportsProtocol(281))
                        {
                            parsedFields[StandardActiveFields.CLOSE] = ReadPrice(binaryReader);
                        }
                        parsedFields[StandardActiveFields.CLOSE2] = ReadPrice(binaryReader);
                    }

                    if (McSession.SupportsProtocol(213))
                    {
                        // The offset is stored as a raw Int32 with no conversion.
                        int GMTOffset = binaryReader.ReadInt32();
                        parsedFields[StandardActiveFields.EXCHANGE_GMT_OFFSET] = GMTOffset;
                    }

                    // Inside this block, three inner 276 gates drop BETA, EPS, PE and SHARES from
                    // the middle of the layout. The fields around them are still read in their
                    // original order.
                    if (McSession.SupportsProtocol(220))
                    {
                        parsedFields[StandardActiveFields.ANNUAL_DIVIDEND] = binaryReader.ReadDouble();
                        if (!McSession.SupportsProtocol(276))
                        {
                            parsedFields[StandardActiveFields.BETA] = binaryReader.ReadDouble();
                        }
                        parsedFields[StandardActiveFields.CUSIP] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                        parsedFields[StandardActiveFields.DIVIDEND] = binaryReader.ReadDouble();
                        parsedFields[StandardActiveFields.DIVIDEND_YIELD] = binaryReader.ReadDouble();
                        if (!McSession.SupportsProtocol(276))
                        {
                            parsedFields[StandardActiveFields.EPS] = binaryReader.ReadDouble();
                        }
                        parsedFields[StandardActiveFields.HEADLINE_COUNT] = binaryReader.ReadInt32();
                        if (!McSession.SupportsProtocol(276))
                        {
                            // PE arrives as an Int32 and is stored as a double. SHARES arrives as
                            // an Int32 and is widened to long, so a negative wire value stays
                            // negative.
                            parsedFields[StandardActiveFields.PE] = (double)binaryReader.ReadInt32();
                            parsedFields[StandardActiveFields.SHARES] = (long)binaryReader.ReadInt32();
                        }
                        parsedFields[StandardActiveFields.VWAP] = binaryReader.ReadDouble();
                        parsedFields[StandardActiveFields.MINUTES_DELAYED] = binaryReader.ReadInt32();
                    }

                    if (McSession.SupportsProtocol(222))
                    {
                        parsedFields[StandardActiveFields.PRICE_DISPLAY_FORMAT] = binaryReader.ReadInt32();
                        // With 285, VOLUME_DISPLAY_FORMAT sits between PRICE_DISPLAY_FORMAT and
                        // MINIMUM_INCREMENT.
                        if (McSession.SupportsProtocol(285))
                            parsedFields[StandardActiveFields.VOLUME_DISPLAY_FORMAT] = binaryReader.ReadInt32();

                        parsedFields[StandardActiveFields.MINIMUM_INCREMENT] = binaryReader.ReadDouble();
                    }

                    if (McSession.SupportsProtocol(224))
                    {
                        parsedFields[StandardActiveFields.AVERAGE_VOLUME] = binaryReader.ReadDouble();
                    }

                    if (McSession.SupportsProtocol(225))
                    {
                        // OLD_SETTLE and NEW_SETTLE are both read through ReadPrice, in that
                        // order.
                        parsedFields[StandardActiveFields.OLD_SETTLE] = ReadPrice(binaryReader);
                        parsedFields[StandardActiveFields.NEW_SETTLE] = ReadPrice(binaryReader);
                    }

                    if (McSession.SupportsProtocol(226))
                    {
                        parsedFields[StandardActiveFields.SYMBOL_STATUS] = binaryReader.ReadInt32();
                    }

                    if (McSession.SupportsProtocol(229))
                    {
                        // The wire code first passes through CategoryCodes.GetCategory, and the
                        // dictionary stores the result of outerInstance.CheckSymbolCategory for
                        // this symbol. The strike block below reads this value back with an
                        // unboxing cast to int.
                        int category = CategoryCodes.GetCategory(binaryReader.ReadInt32());
                        parsedFields[StandardActiveFields.CATEGORY] = outerInstance.CheckSymbolCategory(symbol, false, category);
                    }

                    if (McSession.SupportsProtocol(230))
                    {
                        // 265 selects the conversion, ConvertDate when supported and ConvertTime
                        // otherwise. The same switch applies to REDEMPTION_DATE below.
                        if (McSession.SupportsProtocol(265))
                        {
                            parsedFields[StandardActiveFields.MATURITY_DATE] = IOHelpers.IOHelpers.ConvertDate(binaryReader.ReadInt32());
                        }
                        else
                        {
                            parsedFields[StandardActiveFields.MATURITY_DATE] = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());
                        }

                        if (!McSession.SupportsProtocol(276))
                        {
                            parsedFields[StandardActiveFields.TREASURY_COUPON] = binaryReader.ReadInt32();
                        }
                    }

                    // XDIV_DATE, CURRENCY_CODE and DIV_INTERVAL are read whenever 231 is
                    // supported. Only the FIFTYTWO dates and REVENUE depend on the inner gates.
                    if (McSession.SupportsProtocol(231))
                    {
                        if (!McSession.SupportsProtocol(281))
                        {
                            parsedFields[StandardActiveFields.FIFTYTWO_LOW_DATE] = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());
                            parsedFields[StandardActiveFields.FIFTYTWO_HIGH_DATE] = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());
                        }
                        parsedFields[StandardActiveFields.XDIV_DATE] = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());
                        parsedFields[StandardActiveFields.CURRENCY_CODE] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                        if (!McSession.SupportsProtocol(276))
                        {
                            parsedFields[StandardActiveFields.REVENUE] = binaryReader.ReadDouble();
                        }
                        parsedFields[StandardActiveFields.DIV_INTERVAL] = binaryReader.ReadInt32();
                    }

                    if (McSession.SupportsProtocol(232))
                    {
                        // UNDERLYING and ISSUE_DESCRIPTION are two strings read in this order.
                        parsedFields[StandardActiveFields.UNDERLYING] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                        parsedFields[StandardActiveFields.ISSUE_DESCRIPTION] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                    }

                    if (McSession.SupportsProtocol(235) &&
                        !McSession.SupportsProtocol(276))
                    {
                        // The price is read and discarded only to move the reader past its bytes.
                        // Removing this read would shift every later field.
                        ReadPrice(binaryReader);
                    }

                    if (McSession.SupportsProtocol(238))
                    {
                        parsedFields[StandardActiveFields.CURRENT_TRADING_DATE] = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());
                    }

                    // The strike and OPTION_TYPE are read only when 240 is supported and 278 is
                    // not.
                    if (McSession.SupportsProtocol(240) &&
                        !McSession.SupportsProtocol(278))
                    {
                        double strike = binaryReader.ReadDouble();
                        // A zero strike is resolved using CATEGORY, which the 229 block must
                        // already have stored: category 3 or 5 stores the integer 0, and anything
                        // else stores Price.undefined. A non-zero strike such as 25.5 is stored as
                        // the double read.
                        if (strike == 0.0)
                        {
                            // ContainsKey covers the case where 229 is unsupported, so a zero
                            // strike then becomes Price.undefined. The (int) casts require
                            // CATEGORY to hold a boxed int.
                            if (parsedFields.ContainsKey(StandardActiveFields.CATEGORY) &&
                                ((int)parsedFields[StandardActiveFields.CATEGORY] == 3
                                              || (int)parsedFields[StandardActiveFields.CATEGORY] == 5))
                            {
                                parsedFields[StandardActiveFields.STRIKE] = 0;
                            }
                            else
                            {
                                parsedFields[StandardActiveFields.STRIKE] = Price.undefined;
                            }
                        }
                        else
                        {
                            parsedFields[StandardActiveFields.STRIKE] = strike;
                        }
                        parsedFields[StandardActiveFields.OPTION_TYPE] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                    }

                    if (McSession.SupportsProtocol(241))
                    {
                        // YIELD goes through ReadPrice, whereas ASK_YIELD and BID_YIELD below are
                        // read as raw numbers.
                        parsedFields[StandardActiveFields.YIELD] = ReadPrice(binaryReader);
                    }

                    if (McSession.SupportsProtocol(245))
                    {
                        // With 265 both yields are doubles; without it they are Int32 values boxed
                        // as int, so the stored type follows 265. ASK_YIELD comes before
                        // BID_YIELD.
                        if (McSession.SupportsProtocol(265))
                        {
                            parsedFields[StandardActiveFields.ASK_YIELD] = binaryReader.ReadDouble();
                            parsedFields[StandardActiveFields.BID_YIELD] = binaryReader.ReadDouble();
                        }
                        else
                        {
                            parsedFields[StandardActiveFields.ASK_YIELD] = binaryReader.ReadInt32();
                            parsedFields[StandardActiveFields.BID_YIELD] = binaryReader.ReadInt32();
                        }
                    }

                    // Contract high and low are each a double followed by an Int32 time.
                    if (McSession.SupportsProtocol(248) &&
                        !McSession.SupportsProtocol(281))
                    {
                        double s = binaryReader.ReadDouble();
                        // A zero price becomes Price.undefined before being wrapped in Price, so
                        // 0.0 means no value while 98.25 is kept as it is.
                        parsedFields[StandardActiveFields.CONTRACT_HIGH] = new Price(s == 0.0 ? Price.undefined : s);
                        parsedFields[StandardActiveFields.CONTRACT_HIGH_DATE] = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());

                        s = binaryReader.ReadDouble();
                        parsedFields[StandardActiveFields.CONTRACT_LOW] = new Price(s == 0.0 ? Price.undefined : s);
                        parsedFields[StandardActiveFields.CONTRACT_LOW_DATE] = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());
                    }

                    if (McSession.SupportsProtocol(251))
                    {
                        // OPTION_FLAGS drops out with 278, but GAMMA_EXP after it is always read
                        // when 251 is supported.
                        if (!McSession.SupportsProtocol(278))
                        {
                            parsedFields[StandardActiveFields.OPTION_FLAGS] = binaryReader.ReadInt32();
                        }
                        parsedFields[StandardActiveFields.GAMMA_EXP] = binaryReader.ReadInt32();
                    }

                    // The layout is three Int32 counts, then three double volumes, then two more
                    // Int32 values.
                    if (McSession.SupportsProtocol(254))
                    {
                        parsedFields[StandardActiveFields.BLOCK_TRADE_COUNT1] = binaryReader.ReadInt32();
                        parsedFields[StandardActiveFields.BLOCK_TRADE_COUNT2] = binaryReader.ReadInt32();
                        parsedFields[StandardActiveFields.BLOCK_TRADE_COUNT3] = binaryReader.ReadInt32();
                        parsedFields[StandardActiveFields.BLOCK_TRADE_VOLUME1] = binaryReader.ReadDouble();
                        parsedFields[StandardActiveFields.BLOCK_TRADE_VOLUME2] = binaryReader.ReadDouble();
                        parsedFields[StandardActiveFields.BLOCK_TRADE_VOLUME3] = binaryReader.ReadDouble();
                        // These two Int32 values are read only to move the reader past them, and
                        // nothing is stored.
                        binaryReader.ReadInt32();
                        binaryReader.ReadInt32();
                    }

                    if (McSession.SupportsProtocol(255))
                    {
                        // Qualifiers are stored as single bytes. The LAST and FORMT groups are
                        // always present in this block, while the BID and ASK groups appear only
                        // without 276.
                        parsedFields[StandardActiveFields.LAST_QUALIFIER_1] = binaryReader.ReadByte();
                        parsedFields[StandardActiveFields.LAST_QUALIFIER_2] = binaryReader.ReadByte();
                        parsedFields[StandardActiveFields.LAST_QUALIFIER_3] = binaryReader.ReadByte();
                        parsedFields[StandardActiveFields.LAST_QUALIFIER_4] = binaryReader.ReadByte();

                        if (!McSession.SupportsProtocol(276))
                        {
                            parsedFields[StandardActiveFields.BID_QUALIFIER_1] = binaryReader.ReadByte();
                            parsedFields[StandardActiveFields.BID_QUALIFIER_2] = binaryReader.ReadByte();
                            parsedFields[StandardActiveFields.BID_QUALIFIER_3] = binaryReader.ReadByte();
                            parsedFields[StandardActiveFields.BID_QUALIFIER_4] = binaryReader.ReadByte();

                            parsedFields[StandardActiveFields.ASK_QUALIFIER_1] = binaryReader.ReadByte();
                            parsedFields[StandardActiveFields.ASK_QUALIFIER_2] = binaryReader.ReadByte();
                            parsedFields[StandardActiveFields.ASK_QUALIFIER_3] = binaryReader.ReadByte();
                            parsedFields[StandardActiveFields.ASK_QUALIFIER_4] = binaryReader.ReadByte();
                        }

                        parsedFields[StandardActiveFields.FORMT_QUALIFIER_1] = binaryReader.ReadByte();
                        parsedFields[StandardActiveFields.FORMT_QUALIFIER_2] = binaryReader.ReadByte();
                        parsedFields[StandardActiveFields.FORMT_QUALIFIER_3] = binaryReader.ReadByte();
                        parsedFields[StandardActiveFields.FORMT_QUALIFIER_4] = binaryReader.ReadByte();
                    }

                    // This stays Price.undefinedInt when 258 is unsupported, which sends both the
                    // 264 block and the LRT parse down their non-4096 branches.
                    int instrumentType = Price.undefinedInt;
                    if (McSession.SupportsProtocol(258))
                    {
                        // The special trade fields come before the instrument type and are absent
                        // once 283 is supported.
                        if (!McSession.SupportsProtocol(283))
                        {
                            parsedFields[StandardActiveFields.SPECIAL_TRADE_PRICE] = ReadPrice(binaryReader);
                            // SPECIAL_TRADE_SIZE is read as an Int32 and stored as a double.
                            parsedFields[StandardActiveFields.SPECIAL_TRADE_SIZE] = (double)binaryReader.ReadInt32();
                            parsedFields[StandardActiveFields.SPECIAL_TRADE_EXCHANGE] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                            parsedFields[StandardActiveFields.SPECIAL_TRADE_SEQUENCE_NUMBER] = binaryReader.ReadInt32();
                            parsedFields[StandardActiveFields.SPECIAL_TRADE_QUALIFIER_1] = binaryReader.ReadByte();
                            parsedFields[StandardActiveFields.SPECIAL_TRADE_QUALIFIER_2] = binaryReader.ReadByte();
                            parsedFields[StandardActiveFields.SPECIAL_TRADE_QUALIFIER_3] = binaryReader.ReadByte();
                            parsedFields[StandardActiveFields.SPECIAL_TRADE_QUALIFIER_4] = binaryReader.ReadByte();
                        }

                        // The value is kept in a local because later blocks branch on it, and it
                        // is stored under both INSTRUMENT_TYPE and RTS_INSTRUMENT_TYPE.
                        instrumentType = binaryReader.ReadInt32();
                        parsedFields[StandardActiveFields.INSTRUMENT_TYPE] = instrumentType;
                        parsedFields[StandardActiveFields.RTS_INSTRUMENT_TYPE] = instrumentType;

                        if (!McSession.SupportsProtocol(281))
                        {
                            parsedFields[StandardActiveFields.CONTRACT_HIGH_VOLUME] = binaryReader.ReadDouble();
                            parsedFields[StandardActiveFields.CONTRACT_LOW_VOLUME] = binaryReader.ReadDouble();
                        }
                        parsedFields[StandardActiveFields.PREV_XDIV_DATE] = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());
                    }

                    if (McSession.SupportsProtocol(262))
                    {
                        // POINT_VALUE is a double in every branch. With 285, a NaN double becomes
                        // 1.0. Without it, an Int32 equal to int.MinValue or int.MaxValue becomes
                        // 1.0, and any other value is converted directly, so 50 gives 50.0.
                        if (McSession.SupportsProtocol(285))
                        {
                            double d = binaryReader.ReadDouble();
                            parsedFields[StandardActiveFields.POINT_VALUE] = double.IsNaN(d) ? 1.0 : d;
                        }
                        else
                        {
                            int pointValue = binaryReader.ReadInt32();
                            parsedFields[StandardActiveFields.POINT_VALUE] =
                                pointValue == int.MinValue || pointValue == int.MaxValue ? 1.0 : (double)pointValue;
                        }
                    }

                    if (McSession.SupportsProtocol(263))
                    {
                        // FRACTION_ID and UNIT are two strings stored as read.
                        parsedFields[StandardActiveFields.FRACTION_ID] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                        parsedFields[StandardActiveFields.UNIT] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                    }

                    if (McSession.SupportsProtocol(264))
                    {
                        // The whole 264 body is read only when 276 is unsupported and
                        // instrumentType is 4096. Otherwise 264 contributes no bytes to the
                        // layout.
                        if (!McSession.SupportsProtocol(276) && instrumentType == 4096)
                        {
                            parsedFields[StandardActiveFields.BID_TIME] = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());
                            parsedFields[StandardActiveFields.ASK_TIME] = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());
                            parsedFields[StandardActiveFields.SEDOL] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                            parsedFields[StandardActiveFields.ISIN] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                            if (McSession.SupportsProtocol(265))
                            {
                                parsedFields[StandardActiveFields.REDEMPTION_DATE] = IOHelpers.IOHelpers.ConvertDate(binaryReader.ReadInt32());
                            }
                            else
                            {
                                parsedFields[StandardActiveFields.REDEMPTION_DATE] = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());
                            }

                            // This overwrites the RTS_INSTRUMENT_TYPE value taken from
                            // instrumentType above with an Int16 read here, so the key can end up
                            // holding a boxed short rather than an int.
                            parsedFields[StandardActiveFields.RTS_INSTRUMENT_TYPE] = binaryReader.ReadInt16();
                            parsedFields[StandardActiveFields.SOURCE_TICKER] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                            
                            parsedFields[StandardActiveFields.UNDERLYING_NAME] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                            parsedFields[StandardActiveFields.MID_PRICE_QUALIFIER1] = binaryReader.ReadByte();
                            parsedFields[StandardActiveFields.MID_PRICE_QUALIFIER2] = binaryReader.ReadByte();
                            parsedFields[StandardActiveFields.MID_PRICE_QUALIFIER3] = binaryReader.ReadByte();
                            parsedFields[StandardActiveFields.MID_PRICE_QUALIFIER4] = binaryReader.ReadByte();
                            // 265 decides whether the six spread and yield fields are doubles or
                            // Int32 values, the same switch used for BULLET_YIELD below.
                            if (McSession.SupportsProtocol(265))
                            {
                                parsedFields[StandardActiveFields.BID_SPREAD] = binaryReader.ReadDouble();
                                parsedFields[StandardActiveFields.ASK_SPREAD] = binaryReader.ReadDouble();
                                parsedFields[StandardActiveFields.MID_SPREAD] = binaryReader.ReadDouble();
                                parsedFields[StandardActiveFields.MID_YIELD] = binaryReader.ReadDouble();
                                parsedFields[StandardActiveFields.BENCHMARK_YIELD] = binaryReader.ReadDouble();
                                parsedFields[StandardActiveFields.CONVEXITY] = binaryReader.ReadDouble();
                            }
                            else
                            {
                                parsedFields[StandardActiveFields.BID_SPREAD] = binaryReader.ReadInt32();
                                parsedFields[StandardActiveFields.ASK_SPREAD] = binaryReader.ReadInt32();
                                parsedFields[StandardActiveFields.MID_SPREAD] = binaryReader.ReadInt32();
                                parsedFields[StandardActiveFields.MID_YIELD] = binaryReader.ReadInt32();
                                parsedFields[StandardActiveFields.BENCHMARK_YIELD] = binaryReader.ReadInt32();
                                parsedFields[StandardActiveFields.CONVEXITY] = binaryReader.ReadInt32();
                            }
                            // EFFECTIVE_DURATION, ACCRUED_INTEREST and REDEMPTION_PRICE are read
                            // through ReadPrice in this order.
                            parsedFields[StandardActiveFields.EFFECTIVE_DURATION] = ReadPrice(binaryReader);
                            parsedFields[StandardActiveFields.ACCRUED_INTEREST] = ReadPrice(binaryReader);
                            parsedFields[StandardActiveFields.REDEMPTION_PRICE] = ReadPrice(binaryReader);
                            if (McSession.SupportsProtocol(265))
                            {
                                parsedFields[StandardActiveFields.BULLET_YIELD] = binaryReader.ReadDouble();
                            }
                            else
                            {
                                parsedFields[StandardActiveFields.BULLET_YIELD] = binaryReader.ReadInt32();
                            }
                            parsedFields[StandardActiveFields.BULLET_PRICE] = ReadPrice(binaryReader);

                            // SETTLEMENT_DATE, YIELD_TYPE and COUPON_DOUBLE close the 4096-only
                            // section, with COUPON_DOUBLE always read as a double.
                            parsedFields[StandardActiveFields.SETTLEMENT_DATE] = IOHelpers.IOHelpers.ConvertTime(binaryReader.ReadInt32());
                            parsedFields[StandardActiveFields.YIELD_TYPE] = IOHelpers.IOHelpers.readByteEncodedPascalString(binaryReader);
                            parsedFields[StandardActiveFields.COUPON_DOUBLE] = binaryReader.ReadDouble();
                        }
                    }

                    if (McSession.SupportsProtocol(267))
                    {
                        // The count takes two bytes (UInt16) with 277 and one byte otherwise. In
                        // both cases the conditional's type is ushort.
                        var lrtsCount = McSession.SupportsProtocol(277) ? binaryReader.ReadUInt16() : binaryReader.ReadByte();
                        // A count of zero skips ParseFields entirely. Otherwise the count is
                        // passed on together with GetSupportedLrtFields for instrumentType 4096,
                        // or GetSupportedNonCepLrtFields for every other value, including the
                        // undefined default.
                        if (lrtsCount > 0)
                        {
                            LRTFieldsParser.ParseFields(binaryReader, lrtsCount , parsedFields, instrumentType == 4096 ? LRTFieldsParser.GetSupportedLrtFields() : LRTFieldsParser.GetSupportedNonCepLrtFields());
                        }
                    }

                    // The correction pass runs only after every read is finished and uses the base
                    // code read near the start. CalculateFields then receives the dictionary after
                    // this pass.
                    CorrectPricesAndIntsInQuotesSnapshot(parsedFields, baseCode);

                    CalculateFields(symbol, parsedFields);
                    // The same dictionary instance that was filled above becomes the snapshot's
                    // field set.
                    return new SnapshotData(symbol, parsedFields);
                }
                catch (System.IO.IOException e)
                {
                    // The error is logged with a null second argument, and the same exception is
                    // rethrown so the caller still sees the failure.
                    logger.error("Snapshot field parsing problem found in parseSnapshot", null);
                    throw e;
                }
            }
        }
    }
}
