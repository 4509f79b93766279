/*
 * Keeps the catalogue of market-data field descriptors as static ActiveField members, together
 * with the lookup tables and filters built over them. The static constructor reads, by reflection,
 * every public static member declared exactly as ActiveField into ourArray and the name maps.
 * Field sets sent by the server arrive later through the CCSFields, FactSetFields, LRTFields,
 * CloudQuantFields and AdditionalFields setters. Each setter stores its set, rebuilds the union in
 * ourAllFields and notifies registered listeners; all but the last two also drop excluded fields
 * and refill their own by-name map first. Name, display-name and ordinal lookups search the
 * built-in set first and then these sets in a fixed order, while exclusions, unknown fields,
 * tooltip providers and several flag and category constants make up the rest of the shared static
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RenviRio;
using DalleZo.Utility;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.util;
using CommonUtility;

namespace com.dallezo.jmaf.tuple
{
  /// <summary>
  /// Every member is static, so the class works as one registry for the whole process. Each setter
  /// and lookup reads and writes the same fields, and no lock is taken anywhere. Callers on several
  /// threads must order their own calls, for example by finishing all field-set assignments before
  /// running lookups from other threads.
  /// </summary>
  public class StandardActiveFields
  {
    /// <summary>
    /// Called in registration order by NotifyActiveFieldsDefinitionListeners after each field-set
    /// setter and after ApplyUnknownFields. Because a List keeps duplicates, a listener added twice
    /// is called twice, and RemoveActiveFieldDefinitionListener removes only one occurrence.
    /// </summary>
    private static List<ActiveFieldsDefinitionListener> ourActiveFieldsDefinitionListeners = new List<ActiveFieldsDefinitionListener>();
    //STANDARD ACTIVE FIELDS
    public static readonly ActiveField TRADE_EXCHANGE = new StandardActiveField(0x0200, "TradeExchange", "XT", "Trade Exchange", typeof(string));
    public static readonly ActiveField BID_EXCHANGE = new StandardActiveField(0x0201, "BidExchange", "XB", "Bid Exchange", typeof(string));
    public static readonly ActiveField ASK_EXCHANGE = new StandardActiveField(0x0202, "AskExchange", "XA", "Ask Exchange", typeof(string));
    /// <summary>
    /// Boolean fields have no branch in GetUndefinedValueFor or IsAnExpressionField. Their
    /// undefined value is therefore null, and they are never treated as expression fields.
    /// </summary>
    public static readonly ActiveField DIRECTION = new StandardActiveField(0x0207, "Direction", "Dr", typeof(System.Boolean));
    public static readonly ActiveField UPC = new StandardActiveField(0x0208, "UPC", "UPC", typeof(System.Boolean));
    /// <summary>
    /// Ordinal 0x0209 is used again by ACTUAL_52WK_HIGH further down. GetActiveField(0x0209)
    /// returns whichever of the two comes first in ourArray, and GetFields does not promise
    /// declaration order. Code that needs a specific one of them should reference the member
    /// directly.
    /// </summary>
    public static readonly ActiveField FIFTYTWO_HIGH = new StandardActiveField(0x0209, "52wkhi", "52H", "52Wk High", typeof(Price));
    /// <summary>
    /// Shares ordinal 0x020a with ACTUAL_52WK_LOW, so an ordinal lookup gives back whichever of the
    /// pair reflection placed first in ourArray.
    /// </summary>
    public static readonly ActiveField FIFTYTWO_LOW = new StandardActiveField(0x020a, "52wklo", "52L", "52Wk Low", typeof(Price));
    /// <summary>
    /// Its value type is string, so GetUndefinedValueFor returns an empty string for it.
    /// IsAnExpressionField returns false, since only SYMBOL, LAST_TIME and LAST_DATE are accepted
    /// among string and DateTime fields.
    /// </summary>
    public static readonly ActiveField RESERVED = new StandardActiveField(0x020b, "*RESERVED*", "R", typeof(string));
    public static readonly ActiveField RESERVED_AP = new StandardActiveField(0x020c, "*RESERVED-AP*", "R-AP", typeof(string));
    /// <summary>
    /// Its ordinal 0x01f9 lies below the 0x0200 block that the neighbouring reserved members use.
    /// Ordinal lookups go purely by number, so position in the source has no effect on them.
    /// </summary>
    public static readonly ActiveField RESERVED_EXPORTABLE = new StandardActiveField(0x01f9, "*RESERVED-EXPORTABLE*", "R-EXP", typeof(System.Boolean));
    public static readonly ActiveField RESERVED_DBCAPI_UPDATE = new StandardActiveField(0x0212, "*RESERVED-DBCAPI*", "R-DBCAPI", typeof(System.Boolean));
    public static readonly ActiveField RESERVED_ROLLOVER = new StandardActiveField(0x0219, "*RESERVED_ROLLOVER*", "R-ROLLOVER", typeof(System.Boolean));
    public static readonly ActiveField EXPIRED = new StandardActiveField(0x0213, "EXPIRED", "EXPIRED", typeof(System.Boolean));
    public static readonly ActiveField NET_ASSET_VALUE = new StandardActiveField(0x020d, "Nav", "NAV", "NAV", typeof(Price));
    public static readonly ActiveField FORMT = new StandardActiveField(0x020e, "ExtHours", "Ext", "ExtHours", typeof(Price));
    public static readonly ActiveField SETTLEMENT = new StandardActiveField(0x020f, "Settlement", "Set", typeof(string));
    public static readonly ActiveField BASECODE = new StandardActiveField(0x0210, "Basecode", "Bc", typeof(string));
    /// <summary>
    /// Int32 fields get Price.undefinedInt from GetUndefinedValueFor. This one is not in the
    /// integer list of IsAnExpressionField, so it is not an expression field.
    /// </summary>
    public static readonly ActiveField NUM_DELTAS = new StandardActiveField(0x0211, "NumDeltas", "ND", typeof(System.Int32));
    /// <summary>
    /// Built as a StandardAdditionalyProvidedActiveField but declared as ActiveField. The
    /// exact-type test in the static constructor looks at the declared type, so this member still
    /// lands in ourArray and in the name maps.
    /// </summary>
    public static readonly ActiveField RESERVED_FACTSET = new StandardAdditionalyProvidedActiveField(0x021A, "*RESERVED-FSET*", "R-FSET", "R-FSET", typeof(string));
    /// <summary>
    /// The attribute only raises compile-time warnings where the member is referenced by name.
    /// Reflection still returns it, and it keeps its place in ourArray at run time.
    /// </summary>
    [Obsolete("No longer used in client code")]
    public static readonly ActiveField RESERVED_CCS = new StandardAdditionalyProvidedActiveField(0x0214, "*RESERVED-CCS*", "R-CCS", "R-CCS", typeof(string));
    /// <summary>
    /// Uses the same ordinal, 0x0214, as RESERVED_CCS just above. GetActiveField(0x0214) returns
    /// whichever of the two comes first in ourArray.
    /// </summary>
    public static readonly ActiveField FORMT_ACTIVE = new StandardActiveField(0x0214, "ExtHoursActive", "ExtHActive", "ExtHours Active", typeof(System.Boolean));
    /// <summary>
    /// The value here is a set of field descriptors rather than a scalar. GetUndefinedValueFor
    /// therefore falls through to null, and IsAnExpressionField returns false.
    /// </summary>
    public static readonly ActiveField RESERVED_BLOCKED_LRT_FIELDS_FOR_EXPORT = new StandardActiveField(0x0215, "*RESERVED-EXPORTABLE-FIELDS*", "R-EXP-FLD", typeof(HashSet<StandardActiveField>));
    public static readonly ActiveField RESERVED_FORMAT_DEFINITION = new StandardActiveField(0x0216, "*RESERVED-FORMAT-DEFINITION*", "R-FORMAT-FLD", typeof(System.String));
    /// <summary>
    /// Typed as object, so the helper methods that branch on the value type treat it as none of
    /// their known types: its undefined value is null and it is not an expression field.
    /// </summary>
    public static readonly ActiveField RESERVED_SESSION = new StandardActiveField(0x0218, "*RESERVED-SESSION", "RsvSession", typeof(object));

    //ELJ Active Fields

    ///<summary>Ordinal 0x0000 Description: latest execution Alias: MONITOR 10580, LAST 24293 </summary>
    public static readonly ActiveField LAST = new StandardActiveField(0x0000, "Last", "L", typeof(Price));
    ///<summary>Ordinal 0x0004 Description: highest high Alias: HIGH 431, 262145 </summary>
    public static readonly ActiveField HIGH = new StandardActiveField(0x0004, "High", "H", typeof(Price));
    ///<summary>Ordinal 0x0005 Description: lowest low Alias: LOW 435, 262147 </summary>
    public static readonly ActiveField LOW = new StandardActiveField(0x0005, "Low", "Lo", typeof(Price));
    ///<summary>Ordinal 0x0040 Description: price as average of bid and ask Alias: 181 </summary>
    public static readonly ActiveField MEAN = new StandardActiveField(0x0040, "Mean", "Me", typeof(Price));
    ///<summary>Ordinal 0x000a Description: lowest ask offer, by market Alias: LASK 175, QASK 272162, ASK 356 </summary>
    public static readonly ActiveField ASK = new StandardActiveField(0x000a, "Ask", "A", typeof(Price));
    ///<summary>Ordinal 0x0006 Description: highest bid offer, by market Alias: BID 76, QBID 272264 </summary>
    public static readonly ActiveField BID = new StandardActiveField(0x0006, "Bid", "B", typeof(Price));
    /// <summary>
    /// SByte has no branch in GetUndefinedValueFor or IsAnExpressionField, so this field and
    /// BID_DIRECTION below have a null undefined value and are not expression fields.
    /// </summary>
    public static readonly ActiveField ASK_DIRECTION = new StandardActiveField(0x0041, "AskDirection", "AD", typeof(SByte));
    /// <summary>
    /// Same signed-byte typing as ASK_DIRECTION, on the next ordinal.
    /// </summary>
    public static readonly ActiveField BID_DIRECTION = new StandardActiveField(0x0042, "BidDirection", "BD", typeof(SByte));
    ///<summary>Ordinal 0x0001 Description: previous latest execution Alias: 386, 272 </summary>
    public static readonly ActiveField PREV1 = new StandardActiveField(0x0001, "Prev1", "P1", typeof(Price));
    ///<summary>Ordinal 0x0002 Description: Second most recent last price Alias: 802 </summary>
    public static readonly ActiveField PREV2 = new StandardActiveField(0x0002, "Prev2", "P2", typeof(Price));
    ///<summary>Ordinal 0x0003 Description: Third most recent last price Alias: 803 </summary>
    public static readonly ActiveField PREV3 = new StandardActiveField(0x0003, "Prev3", "P3", typeof(Price));
    ///<summary>Ordinal 0x0007 Description: Previous Latest Positive Bid Offer Alias: 387, 273 </summary>
    public static readonly ActiveField PREVBID1 = new StandardActiveField(0x0007, "PrvBid1", "PB1", typeof(Price));
    ///<summary>Ordinal 0x0008 Description: Second most recent positive bid price Alias: 789 </summary>
    public static readonly ActiveField PREVBID2 = new StandardActiveField(0x0008, "PrvBid2", "PB2", typeof(Price));
    ///<summary>Ordinal 0x0009 Description: Third most recent positive bid price Alias: 790 </summary>
    public static readonly ActiveField PREVBID3 = new StandardActiveField(0x0009, "PrvBid3", "PB3", typeof(Price));
    ///<summary>Ordinal 0x000b Description: Previous Latest Positive Ask Offer Alias: 388, 274 </summary>
    public static readonly ActiveField PREVASK1 = new StandardActiveField(0x000b, "PrvAsk1", "PA1", typeof(Price));
    ///<summary>Ordinal 0x000c Description: Second most recent positive offer price Alias: 791 </summary>
    public static readonly ActiveField PREVASK2 = new StandardActiveField(0x000c, "PrvAsk2", "PA2", typeof(Price));
    ///<summary>Ordinal 0x000d Description: Third most recent positive offer price Alias: 792 </summary>
    public static readonly ActiveField PREVASK3 = new StandardActiveField(0x000d, "PrvAsk3", "PA3", typeof(Price));
    ///<summary>Ordinal 0x000e Description: Opening price Alias: OPENP 425923 </summary>
    public static readonly ActiveField OPEN = new StandardActiveField(0x000e, "Open", "O", typeof(Price));
    ///<summary>Ordinal 0x000f Description: Second day opening price Alias: 803 </summary>
    public static readonly ActiveField OPEN2 = new StandardActiveField(0x000f, "Open2", "O2", typeof(Price));
    ///<summary>Ordinal 0x0010 Description: Closing price Alias: CLOSE 400206 </summary>
    public static readonly ActiveField CLOSE = new StandardActiveField(0x0010, "Close", "C", typeof(Price));
    ///<summary>Ordinal 0x0011 Description: Second day closing price Alias: 802 </summary>
    public static readonly ActiveField CLOSE2 = new StandardActiveField(0x0011, "Close2", "C2", typeof(Price));
    ///<summary>Ordinal 0x0012 Description: First suspension price Alias: PREVCL 425669 </summary>
    public static readonly ActiveField SUSPEND1 = new StandardActiveField(0x0012, "Susp1", "s1", typeof(Price));
    ///<summary>Ordinal 0x0013 Description: Second suspension price Alias: 811 </summary>
    public static readonly ActiveField SUSPEND2 = new StandardActiveField(0x0013, "Susp2", "s2", typeof(Price));
    ///<summary>Ordinal 0x0014 Description: First resumption price Alias: 812 </summary>
    public static readonly ActiveField RESUME1 = new StandardActiveField(0x0014, "Resm1", "r1", typeof(Price));
    ///<summary>Ordinal 0x0015 Description: Second resumption price Alias: 813 </summary>
    public static readonly ActiveField RESUME2 = new StandardActiveField(0x0015, "Resm2", "r2", typeof(Price));
    ///<summary>Ordinal 0x0016 Description: Prior closing cash price Alias: PREVDP 400087, CASHP 400098, PREV 365, 24103 </summary>
    public static readonly ActiveField PREV_SETTLE = new StandardActiveField(0x0016, "PrevPrice", "Prev", "Previous", typeof(Price));
    ///<summary>Ordinal 0x0017 Description: Current day's trading volume Alias: VOLUM 400239, 24290, 234 </summary>
    public static readonly ActiveField VOLUME = new StandardActiveField(0x0017, "Volume", "V", typeof(System.Double));
    ///<summary>Ordinal 0x0018 Description: Prior day's open interest, settlemnt time, FX daily Alias: OPEN 24198 </summary>
    public static readonly ActiveField OPEN_INT = new StandardActiveField(0x0018, "OpenInt", "OI", "Open Interest", typeof(System.Int32));
    ///<summary>Ordinal 0x0019 Description: contract coming onto prompt, year and month Alias: 367 </summary>
    public static readonly ActiveField EXPIRATION = new StandardActiveField(0x0019, "Expiration", "Exp", typeof(System.DateTime));
    ///<summary>Ordinal 0x001a Description: current date and timestamp Alias: SETT_TIME 46006, 400205, 24196, 498, 16, 115 </summary>
    public static readonly ActiveField LAST_TIME = new StandardActiveField(0x001a, "Time", "t", typeof(System.DateTime));
    ///<summary>Ordinal 0x001b Description: time of previous latest trade Alias: 278 </summary>
    public static readonly ActiveField PREV1_TIME = new StandardActiveField(0x001b, "PrvTm1", "P1t", typeof(System.DateTime));
    ///<summary>Ordinal 0x001c Description: time of second most recent trade Alias: 934 </summary>
    public static readonly ActiveField PREV2_TIME = new StandardActiveField(0x001c, "PrvTm2", "P2t", typeof(System.DateTime));
    ///<summary>Ordinal 0x001d Description: time of third most recent trade Alias: 935 </summary>
    public static readonly ActiveField PREV3_TIME = new StandardActiveField(0x001d, "PrvTm3", "P3t", typeof(System.DateTime));
    ///<summary>Ordinal 0x001e Description: bond's current yield Alias: YIELD 400108, CURYIELD 400097 </summary>
    public static readonly ActiveField YIELD = new StandardActiveField(0x001e, "Yield", "Yld", typeof(System.Double));
    ///<summary>Ordinal 0x001f Description: bond's issue date Alias: 481, ISSUEDATE 400210 </summary>
    public static readonly ActiveField ISSUE = new StandardActiveField(0x001f, "Issue", "Iss", typeof(System.DateTime));
    ///<summary>Ordinal 0x0020 Description: bond's current coupon Alias: 607 </summary>
    public static readonly ActiveField COUPON = new StandardActiveField(0x0020, "CouponO", "Spnd2", typeof(System.Double));
    ///<summary>Ordinal 0x0021 Description: Platts' current Price Index Alias:  </summary>
    public static readonly ActiveField PLATTS_INDEX = new StandardActiveField(0x0021, "Index", null, typeof(Price));
    ///<summary>Ordinal 0x0022 Description: previous index value Alias:  </summary>
    public static readonly ActiveField PLATTS_YINDEX = new StandardActiveField(0x0022, "PrevIndex", null, typeof(Price));
    ///<summary>Ordinal 0x0025 Description: condition code for the last transaction Alias: CONDCODE 400101, 24161 </summary>
    public static readonly ActiveField CONDITION_FLAG = new StandardActiveField(0x0025, "CondCode", "Cond", typeof(System.Int32));
    ///<summary>Ordinal 0x0026 Description: size of the bid Alias: 44 </summary>
    public static readonly ActiveField BID_VOLUME = new StandardActiveField(0x0026, "Bid Size", "BS", typeof(System.Double));
    ///<summary>Ordinal 0x0027 Description: size of the ask Alias: 45 </summary>
    public static readonly ActiveField ASK_VOLUME = new StandardActiveField(0x0027, "Ask Size", "AS", typeof(System.Double));

    //Platts Actvein Fields
    ///<summary>Ordinal 0x0028 Description: Permission bits Alias:  </summary>
    public static readonly ActiveField PLATTS_PERMBIT = new StandardActiveField(0x028, "Platts PermBit", null, typeof(Int32));
    ///<summary>Ordinal 0x0029 Description: Permission bytes Alias:  </summary>
    public static readonly ActiveField PLATTS_PERMBYTE = new StandardActiveField(0x029, "Platts PermByte", null, typeof(Int32));
    ///<summary>Ordinal 0x002a Description: Platts' Reuter's Code Alias:  </summary>
    public static readonly ActiveField PLATTS_REUTERS = new StandardActiveField(0x02A, "Platts Reuters", null, typeof(String));
    ///<summary>Ordinal 0x002b Description: Platts' Standard Description Alias:  </summary>
    public static readonly ActiveField PLATTS_DESC = new StandardActiveField(0x02B, "Platts Desc", null, typeof(String));
    ///<summary>Ordinal 0x002c Description: Platts' Price Frequency (daily, weekly, monthly) Alias:  </summary>
    public static readonly ActiveField PLATTS_FREQ = new StandardActiveField(0x02C, "Platts Freq", null, typeof(Int32));
    ///<summary>Ordinal 0x002d Description: Currency in which Platts provides prices Alias:  </summary>
    public static readonly ActiveField PLATTS_CURRENCY = new StandardActiveField(0x02D, "Platts Currency", null, typeof(Double));
    ///<summary>Ordinal 0x002e Description: Volume Units in which Platts provides quantities Alias:  </summary>
    public static readonly ActiveField PLATTS_UNITS = new StandardActiveField(0x02E, "Platts Units", null, typeof(Int32));
    ///<summary>Ordinal 0x002f Description: Exchange Rate against USD at time of last price update Alias:  </summary>
    public static readonly ActiveField PLATTS_PRICEX = new StandardActiveField(0x02F, "Platts PriceX", null, typeof(Double));
    ///<summary>Ordinal 0x0030 Description: Start period for which prices are calculated Alias:  </summary>
    public static readonly ActiveField PLATTS_START_DATE = new StandardActiveField(0x030, "Platts Start Date", null, typeof(DateTime));
    ///<summary>Ordinal 0x0031 Description: End period for which prices are calculated Alias:  </summary>
    public static readonly ActiveField PLATTS_END_DATE = new StandardActiveField(0x031, "Platts End Date", null, typeof(DateTime));
    ///<summary>Ordinal 0x0032 Description: Platts update session Alias:  </summary>
    public static readonly ActiveField PLATTS_SESSIONS = new StandardActiveField(0x032, "Platts Sessions", null, typeof(Int32));


    ///<summary>Ordinal 0x0038 Description: Size of Most Recent Last Transaction</summary>
    public static readonly ActiveField TRADE_SIZE = new StandardActiveField(0x0038, "TradeSize", "Tsz", "Trade Size", typeof(System.Double));
    ///<summary>Ordinal 0x0039 Description: Time of Most Recent Last Transaction</summary>
    public static readonly ActiveField LastTradeTime = new StandardActiveField(0x0039, "Last Trade Time", "LTT", typeof(System.DateTime));
    ///<summary>Ordinal 0x003a Description: Cumulative Volume of Current Days Last Transactions</summary>
    public static readonly ActiveField CumulativeVolume = new StandardActiveField(0x003a, "Cumulative Volume", "CVol", typeof(System.Double));
    ///<summary>Ordinal 0x003b Description: Contract Information</summary>
    public static readonly ActiveField DESCRIPTION2 = new StandardActiveField(0x003b, "Description2", "Dsc2", "Description2", typeof(System.String));
    ///<summary>Ordinal 0x003c Description: Asset Contract Expiration</summary>
    public static readonly ActiveField EXPIRATION2 = new StandardActiveField(0x003c, "Exp2", "EP2", typeof(System.String));
    ///<summary>Ordinal 0x003D Description: Contract's Delivery Date, abbreviated "mmm-yy"</summary>
    public static readonly ActiveField DELIVERY_DATE = new StandardActiveField(0x003D, "DeliveryDate", "DelivDt", "Delivery Date", typeof(System.DateTime));
    ///<summary>Ordinal 0x003e Description: Trade Days Till Expiration</summary>
    public static readonly ActiveField TDTE = new StandardActiveField(0x003e, "Trade Days", "TDT", typeof(System.Int32));
    ///<summary>Ordinal 0x003f  Description: Symbol of a non-prompt forward price</summary>
    public static readonly ActiveField ForwardRetSym = new StandardActiveField(0x003f, "Symbol2", "Symbol2", typeof(System.String));
    /// <summary>
    /// Has no summary, unlike its neighbours, and its ordinal 0x00a4 sits apart from the 0x0038 to
    /// 0x003f run above. Lookups by number still find it in ourArray like any other member.
    /// </summary>
    public static readonly ActiveField SpreadForwardRetSym = new StandardActiveField(0x00a4, "Symbol3", "Symbol3", typeof(System.String));


    //---------------------------------
    // STATIC FIELDS
    // Request A200 - Option chain
    //---------------------------------
    ///<summary>Ordinal 0x00c8 Description: Option strike price</summary>
    public static readonly ActiveField STRIKE = new StandardActiveField(0x00c8, "Strike", "Strike", typeof(System.Double));
    ///<summary>Ordinal 0x00c9 Description: Electronic exchange on which the contract is traded, if no exchange returns RTS</summary>
    public static readonly ActiveField EXCHANGE = new StandardActiveField(0x00c9, "Exchange", "Ex", typeof(System.String));
    ///<summary>Ordinal 0x00ca Description: Contract information</summary>
    public static readonly ActiveField DESCRIPTION = new StandardActiveField(0x00ca, "Description", "Dsc", typeof(System.String));
    ///<summary>Ordinal 0x00cb Description: Serial number, real time update +1, new link = 0</summary>
    public static readonly ActiveField UPDATE_NUMBER = new StandardActiveField(0x00cb, "UpdateNum", "Upn", typeof(System.Int32));
    ///<summary>Ordinal 0x00cc Description: ICE Root Symbol</summary>
    public static readonly ActiveField ROOT = new StandardActiveField(0x00cc, "Root", "Rt", typeof(System.String));
    /// <summary>
    /// The member name TYPE is unrelated to ActiveField.Type, which the helper methods below read
    /// to decide how a field's value is handled. Being Int32 and outside the integer list of
    /// IsAnExpressionField, it is not an expression field.
    /// </summary>
    public static readonly ActiveField TYPE = new StandardActiveField(0x00cd, "Type", "Tp", typeof(System.Int32));
    ///<summary>Ordinal 0x00ce Description: time delay in minutes</summary>
    public static readonly ActiveField DELAY = new StandardActiveField(0x00ce, "Delay", "Dy", typeof(System.Int32));
    ///<summary>Ordinal 0x00cf Description: Source that provided the value for this tag</summary>
    public static readonly ActiveField CONTRIBUTOR = new StandardActiveField(0x00cf, "Contributor", "Contrb", typeof(System.String));
    ///<summary>Ordinal 0x00d0 Description: Source of the previous latest last price</summary>
    public static readonly ActiveField PREV_WHO1 = new StandardActiveField(0x00d0, "PrCntrb1", "PW1", typeof(System.String));
    ///<summary>Ordinal 0x00d1 Description: provided Source of the second most recent last price</summary>
    public static readonly ActiveField PREV_WHO2 = new StandardActiveField(0x00d1, "PrCntrb2", "PW2", typeof(System.String));
    ///<summary>Ordinal 0x00d2 Description: Source of the third most recent last price</summary>
    public static readonly ActiveField PREV_WHO3 = new StandardActiveField(0x00d2, "PrCntrb3", "PW3", typeof(System.String));
    ///<summary>Ordinal 0x00d3 Description: Shortened Source that provided the value for this tag</summary>
    public static readonly ActiveField CONTRIBUTOR_SHORT = new StandardActiveField(0x00d3, "ContribShort", "WS", typeof(System.String));
    ///<summary>Ordinal 0x03e7 Description: Abbreviation of Instrument's underlying future</summary>
    public static readonly ActiveField BASE = new StandardActiveField(999, "Base", null, typeof(System.String));

    //---------------------------------


    //LOCAL FIELDS
    public static readonly ActiveField TREND = new StandardActiveField(0x07CA, "Chart Trend", "CTr", typeof(System.String));
    /// <summary>
    /// The members from here to PLATTS_INDEX_CHANGE use ordinals 0x07CA to 0x07D8, a block separate
    /// from the numbers the summaries above describe.
    /// </summary>
    public static readonly ActiveField SPEC = new StandardActiveField(0x07CB, "Spec", "SP", typeof(System.String));
    public static readonly ActiveField DELIVERY = new StandardActiveField(0x07CC, "Delivery", "Deliv", typeof(System.String));
    /// <summary>
    /// RString is not one of the types GetUndefinedValueFor knows, so it returns null for this
    /// field and for the other RString members.
    /// </summary>
    public static readonly ActiveField BID_ASK = new StandardActiveField(0x07CD, "Bid-Ask", "BA", typeof(RString));
    /// <summary>
    /// A string field that IsAnExpressionField accepts by name; other string fields such as
    /// DESCRIPTION are rejected.
    /// </summary>
    public static readonly ActiveField SYMBOL = new StandardActiveField(0x07CE, "Symbol", "Sym", typeof(System.String));
    /// <summary>
    /// Int32 typed. It is not in the integer list of IsAnExpressionField, so that method returns
    /// false for it.
    /// </summary>
    public static readonly ActiveField DTE = new StandardActiveField(0x07CF, "DTE", "DTE", "Days Till Expiration", typeof(System.Int32));
    /// <summary>
    /// Price typed, so IsAnExpressionField returns true for it without further checks, and
    /// GetUndefinedValueFor returns Price.undefined.
    /// </summary>
    public static readonly ActiveField NET_CHANGE = new StandardActiveField(0x07D0, "Change", "Chg", "Net Change", typeof(Price));
    public static readonly ActiveField MIDPOINT = new StandardActiveField(0x07D1, "Midpoint", "Mid", typeof(Price));
    public static readonly ActiveField PREV_MIDPOINT = new StandardActiveField(0x07D2, "PrevMid", "PMP", typeof(Price));
    /// <summary>
    /// One of the two DateTime fields, with LAST_TIME, that IsAnExpressionField accepts. Its
    /// undefined value from GetUndefinedValueFor is DateTime.MinValue.
    /// </summary>
    public static readonly ActiveField LAST_DATE = new StandardActiveField(0x07D3, "Date", "D", typeof(System.DateTime));
    /// <summary>
    /// Listed in IsPercentField along with seven other members.
    /// </summary>
    public static readonly ActiveField PERCENT_CHANGE = new StandardActiveField(0x07D4, "% Change", "%Chg", typeof(Price));
    public static readonly ActiveField HIGH_CHANGE = new StandardActiveField(0x07D5, "ChgHigh", "ChH", typeof(Price));
    public static readonly ActiveField LOW_CHANGE = new StandardActiveField(0x07D6, "ChgLow", "ChL", typeof(Price));
    public static readonly ActiveField MIDPOINT_CHANGE = new StandardActiveField(0x07D7, "ChgMid", "ChMP", typeof(Price));
    public static readonly ActiveField PLATTS_INDEX_CHANGE = new StandardActiveField(0x07D8, "ChgIndex", "ChInd", typeof(Price));

    /// <summary>
    /// STATUS1 to STATUS6 and MSTATUS take consecutive ordinals 0x1389 to 0x138f. STATUS_ELJ below
    /// sits apart at 0x14B4.
    /// </summary>
    public static readonly ActiveField STATUS1 = new StandardActiveField(0x1389, "Status1", "Status1", typeof(System.Int32));
    public static readonly ActiveField STATUS2 = new StandardActiveField(0x138a, "Status2", "Status2", typeof(System.Int32));
    public static readonly ActiveField STATUS3 = new StandardActiveField(0x138b, "Status3", "Status3", typeof(System.Int32));
    public static readonly ActiveField STATUS4 = new StandardActiveField(0x138c, "Status4", "Status4", typeof(System.Int32));
    public static readonly ActiveField STATUS5 = new StandardActiveField(0x138d, "Status5", "Status5", typeof(System.Int32));
    public static readonly ActiveField STATUS6 = new StandardActiveField(0x138e, "Status6", "Status6", typeof(System.Int32));
    public static readonly ActiveField MSTATUS = new StandardActiveField(0x138f, "MStatus", "MStatus", typeof(System.Int32));
    /// <summary>
    /// Int32 typed like the other status fields, so GetUndefinedValueFor gives Price.undefinedInt
    /// for it.
    /// </summary>
    public static readonly ActiveField STATUS_ELJ = new StandardActiveField(0x14B4, "StatusELJ", "StatusELJ", typeof(System.Int32));


    /// <summary>
    /// Double fields are expression fields unless named in the exclusion list of
    /// IsAnExpressionField, so this one counts as an expression field.
    /// </summary>
    public static readonly ActiveField ANNUAL_DIVIDEND = new StandardActiveField(0x1390, "Annual Dividend", "AnnDiv", typeof(System.Double));
    public static readonly ActiveField CUSIP = new StandardActiveField(0x1391, "CUSIP", "CUSIP", typeof(System.String));
    public static readonly ActiveField DIVIDEND = new StandardActiveField(0x1392, "Dividend", "Div", typeof(System.Double));
    public static readonly ActiveField DIVIDEND_YIELD = new StandardActiveField(0x1393, "Dividend Yield", "DivYld", typeof(System.Double));
    public static readonly ActiveField EPS = new StandardActiveField(0x1394, "EPS", "EPS", typeof(System.Double));
    public static readonly ActiveField PE = new StandardActiveField(0x1395, "PE", "PE", typeof(System.Double));
    /// <summary>
    /// Int64 has no branch in GetUndefinedValueFor, so its undefined value is null. It is also one
    /// of the four fields the static constructor places in the variable-precision set.
    /// </summary>
    public static readonly ActiveField SHARES = new StandardActiveField(0x1396, "Shares", "Shares", typeof(System.Int64));
    public static readonly ActiveField MINUTES_DELAYED = new StandardActiveField(0x1397, "Minutes Delayed", "MinDel", typeof(System.Int32));
    public static readonly ActiveField BETA = new StandardActiveField(0x1398, "BETA", "BETA", typeof(System.Double));
    public static readonly ActiveField HEADLINE_COUNT = new StandardActiveField(0x1399, "Headline Count", "HC", typeof(System.Int32));
    public static readonly ActiveField VWAP = new StandardActiveField(0x139a, "VWAP", "VWAP", typeof(System.Double));
    public static readonly ActiveField EXCHANGE_GMT_OFFSET = new StandardActiveField(0x139b, "GMT Offset", "GMT Offset", typeof(System.Int32));
    /// <summary>
    /// PRICE_DISPLAY_FORMAT and VOLUME_DISPLAY_FORMAT are both Int32, with ordinals far apart
    /// (0x139c and 0x14B5).
    /// </summary>
    public static readonly ActiveField PRICE_DISPLAY_FORMAT = new StandardActiveField(0x139c, "Price Display Format", "Price Format", typeof(Int32));
    public static readonly ActiveField VOLUME_DISPLAY_FORMAT = new StandardActiveField(0x14B5, "Volume Display Format", "Volume Format", typeof(Int32));
    public static readonly ActiveField MINIMUM_INCREMENT = new StandardActiveField(0x139d, "Minimum Trade Increment", "MinInc", typeof(System.Double));
    public static readonly ActiveField AVERAGE_VOLUME = new StandardActiveField(0x13a1, "Average Volume", "AvgVol", typeof(System.Double));
    public static readonly ActiveField OLD_SETTLE = new StandardActiveField(0x13a2, "OldSettlement", "OldSet", typeof(Price));
    public static readonly ActiveField NEW_SETTLE = new StandardActiveField(0x13a3, "NewSettlement", "NewSet", typeof(Price));
    public static readonly ActiveField SYMBOL_STATUS = new StandardActiveField(0x13a4, "Status", "SymbolStatus", typeof(Int32));
    /// <summary>
    /// CATEGORY and CATEGORY_IF_EXPIRED on the next line both use ordinal 0x13a7. GetActiveField
    /// returns whichever comes first in ourArray. The integer values match the CATEGORY_ constants
    /// further down only in name; the link is not enforced here.
    /// </summary>
    public static readonly ActiveField CATEGORY = new StandardActiveField(0x13a7, "Category", "Cat", typeof(Int32));
    /// <summary>
    /// Shares ordinal 0x13a7 with CATEGORY, so it can only be reached reliably through this member
    /// or by name.
    /// </summary>
    public static readonly ActiveField CATEGORY_IF_EXPIRED = new StandardActiveField(0x13a7, "Category if Expired", "Cat if Expired", typeof(Int32));
    /// <summary>
    /// Built as a StandardCalculatedActiveField but declared ActiveField, so the static constructor
    /// includes it in ourArray like the plain members.
    /// </summary>
    public static readonly ActiveField CATEGORY_NAME = new StandardCalculatedActiveField(0x13a5, "CatName", "CatName", "Category Name", typeof(String));
    public static readonly ActiveField MATURITY_DATE = new StandardActiveField(0x13a8, "Maturity Date", "MatDate", typeof(System.DateTime));
    public static readonly ActiveField TREASURY_COUPON = new StandardActiveField(0x13a9, "Coupon", "Coupon", typeof(System.Double));
    public static readonly ActiveField FIFTYTWO_HIGH_DATE = new StandardActiveField(0x13ab, "52wkhiDate", "52HD", "52Wk H Date", typeof(System.DateTime));
    public static readonly ActiveField FIFTYTWO_LOW_DATE = new StandardActiveField(0x13ac, "52wkloDate", "52LD", "52Wk L Date", typeof(System.DateTime));
    public static readonly ActiveField XDIV_DATE = new StandardActiveField(0x13ad, "XDivDate", "XDD", "XDiv Date", typeof(System.DateTime));
    public static readonly ActiveField CURRENCY_CODE = new StandardActiveField(0x13ae, "Currency", "Curr", "Currency Code", typeof(System.String));
    public static readonly ActiveField REVENUE = new StandardActiveField(0x13af, "Revenue", "Rev", "Annual Revenue", typeof(System.Double));
    public static readonly ActiveField DIV_INTERVAL = new StandardActiveField(0x13b0, "DivInterval", "DivInt", "Dividend Interval", typeof(System.Int32));
    public static readonly ActiveField UNDERLYING = new StandardActiveField(0x13b1, "Underlying", "Underlying", "Underlying symbol", typeof(System.String));
    public static readonly ActiveField ISSUE_DESCRIPTION = new StandardActiveField(0x13b2, "Issue Description", "IssueDesc", "Issue Description", typeof(System.String));
    public static readonly ActiveField CURRENT_TRADING_DATE = new StandardActiveField(0x13b8, "TradingDay", "CTDate", "Current Trading Date", typeof(System.DateTime));
    public static readonly ActiveField SYMBOL_ID = new StandardActiveField(0x13b9, "SymbolId", "SymID", typeof(System.Int32));
    public static readonly ActiveField OPTION_TYPE = new StandardActiveField(0x13bb, "OptionType", "Opt", "Option Type", typeof(System.String));
    public static readonly ActiveField OPTION_STYLE = new StandardActiveField(0x14BB, "OptionStyle", "OptStyle", "Option Style", typeof(System.String));
    public static readonly ActiveField ASK_YIELD = new StandardActiveField(0x13bf, "AskYield", "AYld", "Ask Yield", typeof(System.Double));
    public static readonly ActiveField BID_YIELD = new StandardActiveField(0x13c0, "BidYield", "BYld", "Bid Yield", typeof(System.Double));
    public static readonly ActiveField CONTRACT_HIGH = new StandardActiveField(0x13c1, "ContractHigh", "ContHi", "Contract High", typeof(Price));
    public static readonly ActiveField CONTRACT_HIGH_DATE = new StandardActiveField(0x13c2, "ContractHighDate", "ContHiDt", "Contract High Date", typeof(System.DateTime));
    public static readonly ActiveField CONTRACT_LOW = new StandardActiveField(0x13c3, "ContractLow", "ContLo", "Contract Low", typeof(Price));
    public static readonly ActiveField CONTRACT_LOW_DATE = new StandardActiveField(0x13c4, "ContractLowDate", "ContLoDt", "Contract Low Date", typeof(System.DateTime));
    public static readonly ActiveField OPTION_FLAGS = new StandardActiveField(0x13c5, "OptionFlags", "OptionFlags", typeof(System.Int32));
    public static readonly ActiveField GAMMA_EXP = new StandardActiveField(0x13c6, "GammaExp", "GammaExp", typeof(System.Int32));
    /// <summary>
    /// Uses the constructor overload with a fifth text argument, a longer description. The
    /// block-trade count and volume members below do the same.
    /// </summary>
    public static readonly ActiveField BLOCK_TRADE_COUNT1 = new StandardActiveField(0x13cb, "BlockTrade1", "BTrd1", "BlockTrade1", "Number of trades between 10,000 and 49,999 shares", typeof(System.Int32));
    public static readonly ActiveField BLOCK_TRADE_COUNT2 = new StandardActiveField(0x13cc, "BlockTrade2", "BTrd2", "BlockTrade2", "Number of trades between 50,000 and 99,999 shares", typeof(System.Int32));
    public static readonly ActiveField BLOCK_TRADE_COUNT3 = new StandardActiveField(0x13cd, "BlockTrade3", "BTrd3", "BlockTrade3", "Number of trades over 100,000 shares", typeof(System.Int32));
    public static readonly ActiveField BLOCK_TRADE_VOLUME1 = new StandardActiveField(0x13ce, "BlockTradeVol1", "BTrdVol1", "BlockTradeVol1", "Aggregate volume of shares traded in trades between 10,000 and 49,999 shares", typeof(System.Double));
    public static readonly ActiveField BLOCK_TRADE_VOLUME2 = new StandardActiveField(0x13cf, "BlockTradeVol2", "BTrdVol2", "BlockTradeVol2", "Aggregate volume of shares traded in trades between 50,000 and 99,999 shares", typeof(System.Double));
    public static readonly ActiveField BLOCK_TRADE_VOLUME3 = new StandardActiveField(0x13d0, "BlockTradeVol3", "BTrdVol3", "BlockTradeVol3", "Aggregate volume of shares traded over 100,000 shares", typeof(System.Double));
    public static readonly ActiveField BUYER_ID = new StandardActiveField(0x13d1, "BuyerID", "BuyID", "BuyerID", typeof(RString));
    public static readonly ActiveField SELLER_ID = new StandardActiveField(0x13d2, "SellerID", "SellID", "SellerID", typeof(RString));
    public static readonly ActiveField LAST_SEQUENCE_NUMBER = new StandardActiveField(0x13d6, "LastSeqNum", "LastSeqNum", typeof(System.Int32));
    public static readonly ActiveField BID_SEQUENCE_NUMBER = new StandardActiveField(0x13d7, "BidSeqNum", "BidSeqNum", typeof(System.Int32));
    public static readonly ActiveField ASK_SEQUENCE_NUMBER = new StandardActiveField(0x13d8, "AskSeqNum", "AskSeqNum", typeof(System.Int32));
    public static readonly ActiveField FORMT_SEQUENCE_NUMBER = new StandardActiveField(0x13d9, "FormTSeqNum", "FormTSeqNum", typeof(System.Int32));
    public static readonly ActiveField LAST_QUALIFIER_1 = new StandardActiveField(0x13da, "LastQualifier1", "LastQ1", typeof(System.Byte));
    public static readonly ActiveField LAST_QUALIFIER_2 = new StandardActiveField(0x13db, "LastQualifier2", "LastQ2", typeof(System.Byte));
    public static readonly ActiveField LAST_QUALIFIER_3 = new StandardActiveField(0x13dc, "LastQualifier3", "LastQ3", typeof(System.Byte));
    public static readonly ActiveField LAST_QUALIFIER_4 = new StandardActiveField(0x13dd, "LastQualifier4", "LastQ4", typeof(System.Byte));
    public static readonly ActiveField BID_QUALIFIER_1 = new StandardActiveField(0x13de, "BidQualifier1", "BidQ1", typeof(System.Byte));
    public static readonly ActiveField BID_QUALIFIER_2 = new StandardActiveField(0x13df, "BidQualifier2", "BidQ2", typeof(System.Byte));
    public static readonly ActiveField BID_QUALIFIER_3 = new StandardActiveField(0x13e0, "BidQualifier3", "BidQ3", typeof(System.Byte));
    public static readonly ActiveField BID_QUALIFIER_4 = new StandardActiveField(0x13e1, "BidQualifier4", "BidQ4", typeof(System.Byte));
    public static readonly ActiveField ASK_QUALIFIER_1 = new StandardActiveField(0x13e2, "AskQualifier1", "AskQ1", typeof(System.Byte));
    public static readonly ActiveField ASK_QUALIFIER_2 = new StandardActiveField(0x13e3, "AskQualifier2", "AskQ2", typeof(System.Byte));
    public static readonly ActiveField ASK_QUALIFIER_3 = new StandardActiveField(0x13e4, "AskQualifier3", "AskQ3", typeof(System.Byte));
    public static readonly ActiveField ASK_QUALIFIER_4 = new StandardActiveField(0x13e5, "AskQualifier4", "AskQ4", typeof(System.Byte));
    public static readonly ActiveField FORMT_QUALIFIER_1 = new StandardActiveField(0x13e6, "FormTQualifier1", "FormTQ1", typeof(System.Byte));
    public static readonly ActiveField FORMT_QUALIFIER_2 = new StandardActiveField(0x13e7, "FormTQualifier2", "FormTQ2", typeof(System.Byte));
    public static readonly ActiveField FORMT_QUALIFIER_3 = new StandardActiveField(0x13e8, "FormTQualifier3", "FormTQ3", typeof(System.Byte));
    public static readonly ActiveField FORMT_QUALIFIER_4 = new StandardActiveField(0x13e9, "FormTQualifier4", "FormTQ4", typeof(System.Byte));
    /// <summary>
    /// Passes the same "InstrumentType" text as RTS_INSTRUMENT_TYPE further down. When two members
    /// carry the same Name, ourFieldsByName and ourInternalFieldMap keep only the one the static
    /// constructor visits last.
    /// </summary>
    public static readonly ActiveField INSTRUMENT_TYPE = new StandardActiveField(0x1400, "InstrumentType", "IT", typeof(Int32));
    public static readonly ActiveField SPECIAL_TRADE_PRICE = new StandardActiveField(0x143E, "SpecialTradePrice", "SpecialTradePrice", typeof(Price));
    public static readonly ActiveField SPECIAL_TRADE_SIZE = new StandardActiveField(0x143F, "SpecialTradeSize", "SpecialTradeSize", typeof(System.Double));
    public static readonly ActiveField SPECIAL_TRADE_EXCHANGE = new StandardActiveField(0x1440, "SpecialTradeExchange", "SpecialTradeExchange", typeof(System.String));
    public static readonly ActiveField SPECIAL_TRADE_SEQUENCE_NUMBER = new StandardActiveField(0x1441, "SpecialTradeSequenceNumber", "SpecialTradeSequenceNumber", typeof(System.Int32));
    public static readonly ActiveField SPECIAL_TRADE_QUALIFIER_1 = new StandardActiveField(0x1442, "SpecialTradeQualifier1", "SpeTQ1", typeof(System.Byte));
    public static readonly ActiveField SPECIAL_TRADE_QUALIFIER_2 = new StandardActiveField(0x1443, "SpecialTradeQualifier2", "SpeTQ2", typeof(System.Byte));
    public static readonly ActiveField SPECIAL_TRADE_QUALIFIER_3 = new StandardActiveField(0x1444, "SpecialTradeQualifier3", "SpeTQ3", typeof(System.Byte));
    public static readonly ActiveField SPECIAL_TRADE_QUALIFIER_4 = new StandardActiveField(0x1445, "SpecialTradeQualifier4", "SpeTQ4", typeof(System.Byte));
    public static readonly ActiveField CONTRACT_HIGH_VOLUME = new StandardActiveField(0x1402, "ContractHighVol", "ContHiVol", "Contract High Volume", typeof(System.Double));
    /// <summary>
    /// Ordinal 0x1403 is also used by SCHG further down, so GetActiveField(0x1403) returns
    /// whichever of the two comes first in ourArray.
    /// </summary>
    public static readonly ActiveField CONTRACT_LOW_VOLUME = new StandardActiveField(0x1403, "ContractLowVol", "ContLoVol", "Contract Low Volume", typeof(System.Double));
    public static readonly ActiveField PREV_XDIV_DATE = new StandardActiveField(0x1404, "PRD_ExDate", "Prev Xdate", "Div, Prev XDate", typeof(System.DateTime));
    public static readonly ActiveField POINT_VALUE = new StandardActiveField(0x1409, "PointValue", "PV", "Point Value", typeof(System.Double));
    public static readonly ActiveField FRACTION_ID = new StandardActiveField(0x140a, "FractionID", "FracID", "Fraction ID", typeof(System.String));
    public static readonly ActiveField UNIT = new StandardActiveField(0x140b, "Unit", "U", "Unit", typeof(System.String));
    /// <summary>
    /// A CompositeActiveField declared as ActiveField, so it is collected into ourArray. Its
    /// ordinal is written in decimal, 51311, like the next few members.
    /// </summary>
    public static readonly ActiveField UNIT_NATIVE = new CompositeActiveField(51311, "Native Unit", "NU", "Native Unit", typeof(System.String));
    public static readonly ActiveField UNIT_NATIVE_FILTER = new StandardActiveField(51312, "Native Unit Filter", "NUF", "Native Unit Filter", typeof(System.String));
    //Read Default Fields for Usual and Special

    public static readonly ActiveField READ_SPECIAL_DEFAULT = new StandardActiveField(51313, "Read special default field", "RSDF", "Read special default field", typeof(TimeSeriesField));

    /// <summary>
    /// The value type TimeSeriesField has no branch in GetUndefinedValueFor, so that method returns
    /// null for this field and for READ_SPECIAL_DEFAULT.
    /// </summary>
    public static readonly ActiveField READ_USUAL_DEFAULT = new StandardActiveField(51314, "Read usual default field", "RUDF", "Read usual default field", typeof(TimeSeriesField));

    /// <summary>
    /// Ordinal 5999 is decimal, in contrast to the hexadecimal neighbours.
    /// </summary>
    public static readonly ActiveField OPTION_MODEL = new StandardActiveField(5999, "OptionModel", "OM", "Option Model", typeof(System.String));
    public static readonly ActiveField BID_TIME = new StandardActiveField(0x140c, "LastBidTime", "LBT", "Last Bid Time", typeof(System.DateTime));
    public static readonly ActiveField ASK_TIME = new StandardActiveField(0x140d, "LastAskTime", "LAT", "Last Ask Time", typeof(System.DateTime));
    public static readonly ActiveField SEDOL = new StandardActiveField(0x140e, "SEDOL", "SEDOL", "SEDOL", typeof(System.String));
    public static readonly ActiveField ISIN = new StandardActiveField(0x140f, "ISIN", "ISIN", "ISIN", typeof(System.String));
    public static readonly ActiveField REDEMPTION_DATE = new StandardActiveField(0x1410, "RedemptionDate", "RedemDt", "Redemption Date", typeof(System.DateTime));
    /// <summary>
    /// See INSTRUMENT_TYPE: the two members share the "InstrumentType" text. Any lookup by that
    /// name returns only one of them.
    /// </summary>
    public static readonly ActiveField RTS_INSTRUMENT_TYPE = new StandardActiveField(0x1411, "InstrumentType", "InstrType", "Instrument Type", typeof(System.Int32));
    public static readonly ActiveField SOURCE_TICKER = new StandardActiveField(0x1412, "IssuerTicker", "IssTicker", "Issuer Ticker", typeof(System.String));
    public static readonly ActiveField UNDERLYING_NAME = new StandardActiveField(0x1413, "UnderlyingName", "Uname", "Underlying Name", typeof(System.String));
    public static readonly ActiveField MID_PRICE_QUALIFIER1 = new StandardActiveField(0x1414, "MidPriceQualifier1", "MidPriceQ1", typeof(System.Byte));
    public static readonly ActiveField MID_PRICE_QUALIFIER2 = new StandardActiveField(0x1415, "MidPriceQualifier2", "MidPriceQ2", typeof(System.Byte));
    public static readonly ActiveField MID_PRICE_QUALIFIER3 = new StandardActiveField(0x1416, "MidPriceQualifier3", "MidPriceQ3", typeof(System.Byte));
    public static readonly ActiveField MID_PRICE_QUALIFIER4 = new StandardActiveField(0x1417, "MidPriceQualifier4", "MidPriceQ4", typeof(System.Byte));
    public static readonly ActiveField BID_SPREAD = new StandardActiveField(0x1418, "BidSpread", "BSpr", "Bid Spread", typeof(System.Double));
    public static readonly ActiveField ASK_SPREAD = new StandardActiveField(0x1419, "AskSpread", "ASpr", "Ask Spread", typeof(System.Double));
    public static readonly ActiveField MID_SPREAD = new StandardActiveField(0x141a, "MidSpread", "MSpr", "Mid Spread", typeof(System.Double));
    public static readonly ActiveField MID_YIELD = new StandardActiveField(0x141b, "MidYield", "MYld", "Mid Yield", typeof(System.Double));
    public static readonly ActiveField BENCHMARK_YIELD = new StandardActiveField(0x141c, "BmrkYield", "BmrkYld", "Benchmark Yield", typeof(System.Double));
    public static readonly ActiveField CONVEXITY = new StandardActiveField(0x141d, "Convexity", "Convexity", "Convexity", typeof(System.Double));
    /// <summary>
    /// Price typed, so IsAnExpressionField accepts it even though related bond measures such as
    /// CONVEXITY are Double. Each Double field also qualifies unless it is in that method's
    /// exclusion list.
    /// </summary>
    public static readonly ActiveField EFFECTIVE_DURATION = new StandardActiveField(0x141e, "EffDuration", "EffDur", "Effective Duration", typeof(Price));
    public static readonly ActiveField ACCRUED_INTEREST = new StandardActiveField(0x141f, "AccruedInt", "AccrInt", "Accrued Interest", typeof(Price));
    public static readonly ActiveField REDEMPTION_PRICE = new StandardActiveField(0x1420, "RedemptionPrice", "Redem", "Redemption Price", typeof(Price));
    public static readonly ActiveField BULLET_YIELD = new StandardActiveField(0x1421, "BulletYield", "BulletYld", "Bullet Yield", typeof(System.Double));
    public static readonly ActiveField BULLET_PRICE = new StandardActiveField(0x1422, "BulletPrice", "BulletPr", "Bullet Price", typeof(Price));
    public static readonly ActiveField SETTLEMENT_DATE = new StandardActiveField(0x1423, "SettlementDate", "SDt", "Settlement Date", typeof(System.DateTime));
    public static readonly ActiveField YIELD_TYPE = new StandardActiveField(0x1424, "YieldType", "YldType", "Yield Type", typeof(System.String));
    public static readonly ActiveField COUPON_DOUBLE = new StandardActiveField(0x1425, "CouponDouble", "CouponD", "Coupon Double", typeof(System.Double));
    public static readonly ActiveField PRICE_SPREAD_TYPE = new StandardActiveField(0x1472, "PriceSpreadType", "PSType", "Price Spread Type", typeof(Int32));
    public static readonly ActiveField ICE_THEO_CHANGE = new StandardActiveField(0x1482, "ICE Theoretical Net Change", "ICETheoP Chg", "ICE Theoretical Net Change", typeof(Price));
    public static readonly ActiveField ICE_THEO_PERCENT_CHANGE = new StandardActiveField(0x1483, "ICE Theoretical % Change", "ICETheoP %Chg", "ICE Theoretical % Change", typeof(Price));
    /// <summary>
    /// StandardAdditionalyProvidedActiveField instances declared as ActiveField, like this one,
    /// stay in ourArray. They are found by GetActiveField and by GetActiveFieldForName through
    /// ourFieldsByName.
    /// </summary>
    public static readonly ActiveField LAST_TRADE_TYPE = new StandardAdditionalyProvidedActiveField(0x1484, "Last Trade Type", "LTType", "Last Trade Type", typeof(System.String));
    public static readonly ActiveField LAST_TRADE_TYPE_DESCRIPTION = new StandardAdditionalyProvidedActiveField(0x1485, "Last Trade Type Description", "LTTypeDesc", "Last Trade Type Description", typeof(System.String));
    /// <summary>
    /// A byte-array field. GetUndefinedValueFor returns null for it because byte arrays have no
    /// branch there.
    /// </summary>
    public static readonly ActiveField RESERVED_TRADE_QUALIFIERS = new StandardActiveField(0x1486, "*RESERVED-TRADE-QUALIFIERS*", "R-TRD-QF", typeof(System.Byte[]));

    public static readonly ActiveField LAST_TRADING_DAY = new StandardActiveField(0x147C, "LastTradingDay", "LTD", "Last Trading Day", typeof(System.DateTime));
    public static readonly ActiveField NEW_SETTLE_TIME = new StandardActiveField(0x147D, "NewSettleTime", "NewSetT", "New Settle Time", typeof(System.DateTime));
    public static readonly ActiveField DELIVERY_DATE_START = new StandardActiveField(0x147E, "Startdt", "Startdt", "Start Date", typeof(System.DateTime));
    public static readonly ActiveField DELIVERY_DATE_END = new StandardActiveField(0x147F, "Enddt", "Enddt", "End Date", typeof(System.DateTime));

    /// <summary>
    /// One of the four default variable-precision fields, with VOLUME, AVERAGE_VOLUME and SHARES.
    /// IsVariablePrecisionField returns true for it until VariablePrecisionFields is assigned a set
    /// without it.
    /// </summary>
    public static readonly ActiveField MARKET_CAP = new StandardActiveField(0x139e, "Market Cap", "Cap", typeof(System.Double));
    /// <summary>
    /// Listed in IsPercentField.
    /// </summary>
    public static readonly ActiveField PERCENT_IN_RANGE = new StandardActiveField(0x139f, "% In Range", "%InR", typeof(Price));
    public static readonly ActiveField YEARLY_PERCENT_IN_RANGE = new StandardActiveField(0x13a0, "Yearly % In Range", "Y%InR", typeof(Price));
    public static readonly ActiveField TICK = new StandardActiveField(0x13a6, "Tick", "T", typeof(System.String));
    public static readonly ActiveField TREASURY_COUPON_STR = new StandardActiveField(0x13aa, "CouponStr", "CouponStr", typeof(System.String));
    public static readonly ActiveField FINANCIAL_INDICATOR = new StandardActiveField(0x13b3, "FinInd", "FI", "Financial Indicator", typeof(System.String));
    public static readonly ActiveField ACTIVITY_INDICATOR = new StandardActiveField(0x13b4, "ActInd", "AI", "Activity Indicator", typeof(System.String));
    /// <summary>
    /// RString typed. GetUndefinedValueFor returns null for it and IsAnExpressionField returns
    /// false.
    /// </summary>
    public static readonly ActiveField LAST_WITH_CHANGE = new StandardActiveField(0x13b5, "LastChange", "L+Chg", "Last+Change", typeof(RString));
    public static readonly ActiveField BID_SIZE_ASK_SIZE = new StandardActiveField(0x13b6, "BSizeXASize", "BSxAS", "Bid/Ask Size", typeof(RString));
    public static readonly ActiveField OPTION_TYPE_SNS = new StandardActiveField(0x13be, "OptionTypeSNS", "Opt S/NS", "Option Type (S/NS)", typeof(System.String));
    public static readonly ActiveField FORMT_NET_CHANGE = new StandardActiveField(0x13c7, "ExtHoursChange", "Ext Chg", "ExtHours Net Change", typeof(Price));
    public static readonly ActiveField FORMT_PERCENT_CHANGE = new StandardActiveField(0x13c8, "ExtHours%Change", "Ext %Chg", "ExtHours % Change", typeof(Price));
    /// <summary>
    /// Besides sitting in ourArray, this is added to ourCalculatedCCSFields when the CCSFields
    /// setter can resolve the name PRD_MonthEndPrice. It is also one of the IsPercentField members.
    /// </summary>
    public static readonly ActiveField MTD_PERCENT_CHANGE = new StandardAdditionalyProvidedActiveField(0x13c9, "MTD%Change", "MTD%Chg", "MTD % Change", typeof(Price));
    /// <summary>
    /// Added to ourCalculatedCCSFields when PRD_YearEndPrice resolves after a CCSFields assignment.
    /// IsPercentField also accepts it.
    /// </summary>
    public static readonly ActiveField YTD_PERCENT_CHANGE = new StandardAdditionalyProvidedActiveField(0x13ca, "YTD%Change", "YTD%Chg", "YTD % Change", typeof(Price));

    public static readonly ActiveField MTD_CHANGE = new StandardAdditionalyProvidedActiveField(0x1449, "MTD$Change", "MTD$Chg", "MTD $ Change", typeof(System.Double));
    public static readonly ActiveField YTD_CHANGE = new StandardAdditionalyProvidedActiveField(0x144A, "YTD$Change", "YTD$Chg", "YTD $ Change", typeof(System.Double));
    public static readonly ActiveField QTD_CHANGE = new StandardAdditionalyProvidedActiveField(0x144B, "QTD$Change", "QTD$Chg", "QTD $ Change", typeof(System.Double));
    public static readonly ActiveField FM1_CHANGE = new StandardAdditionalyProvidedActiveField(0x144C, "1Mth$Chg", "$ Chg 1Mth", "$ Change 1 Month", typeof(System.Double));
    public static readonly ActiveField FM3_CHANGE = new StandardAdditionalyProvidedActiveField(0x144D, "3Mth$Chg", "$ Chg 3Mth", "$ Change 3 Month", typeof(System.Double));
    public static readonly ActiveField FM6_CHANGE = new StandardAdditionalyProvidedActiveField(0x144E, "6Mth$Chg", "$ Chg 6Mth", "$ Change 6 Month", typeof(System.Double));
    public static readonly ActiveField PRICE_TO_SALES = new StandardAdditionalyProvidedActiveField(0x1474, "PtoSales", "P/S", "Price to Sales", typeof(System.Double));
    public static readonly ActiveField MEAN_EPS_EST_FWD_CQTR = new StandardAdditionalyProvidedActiveField(0x1475, "MeanEPSEstFwdCQTR", "FwdP/E CQ", "Forward P/E Current Quarter", typeof(System.Double));
    public static readonly ActiveField MEAN_EPS_EST_FWD_NQTR = new StandardAdditionalyProvidedActiveField(0x1476, "MeanEPSEstFwdNQTR", "FwdP/E NQ", "Forward P/E Next Quarter", typeof(System.Double));
    public static readonly ActiveField MEAN_EPS_EST_FWD_N2QTR = new StandardAdditionalyProvidedActiveField(0x1477, "MeanEPSEstFwdN2QTR", "FwdP/E N2Q", "Forward P/E Next Two Quarter", typeof(System.Double));
    public static readonly ActiveField MEAN_EPS_EST_FWD_CFY = new StandardAdditionalyProvidedActiveField(0x1478, "MeanEPSEstFwdCFY", "FwdP/E CFY", "Forward P/E Current Fiscal Year", typeof(System.Double));
    public static readonly ActiveField MEAN_EPS_EST_FWD_NFY = new StandardAdditionalyProvidedActiveField(0x1479, "MeanEPSEstFwdNFY", "FwdP/E NFY", "Forward P/E Next Fiscal Year", typeof(System.Double));
    public static readonly ActiveField MEAN_EPS_EST_FWD_N2FY = new StandardAdditionalyProvidedActiveField(0x147A, "MeanEPSEstFwdN2FY", "FwdP/E N2FY", "Forward P/E Next Two Fiscal Year", typeof(System.Double));
    public static readonly ActiveField MARKET_CAP_TOTALCOMMON = new StandardAdditionalyProvidedActiveField(0x147B, "MarketCapTotalCommon", "MktCap(TC)", "Market Cap (Total Common)", typeof(System.Double));
    public static readonly ActiveField PEG_RATIO = new StandardAdditionalyProvidedActiveField(0x1481, "PEGRatio", "PEG", "PEG Ratio", typeof(System.Double));
    /// <summary>
    /// Also one of the two entries in ourHistoricalFields and one of the IsPercentField members.
    /// </summary>
    public static readonly ActiveField FW_PERCENT_CHANGE = new StandardAdditionalyProvidedActiveField(0x1450, "Wk%Chg", "% Chg Wk", "% Change Week", typeof(Price));
    /// <summary>
    /// Also in ourHistoricalFields, but IsPercentField does not list it, unlike FW_PERCENT_CHANGE
    /// above.
    /// </summary>
    public static readonly ActiveField FM_PERCENT_CHANGE = new StandardAdditionalyProvidedActiveField(0x1451, "Mth%Chg", "% Chg Mth", "% Change Month", typeof(Price));
    public static readonly ActiveField FM1_PERCENT_CHANGE = new StandardAdditionalyProvidedActiveField(0x1453, "1Mth%Chg", "% Chg 1Mth", "% Change 1 Month", typeof(Price));
    public static readonly ActiveField FM3_PERCENT_CHANGE = new StandardAdditionalyProvidedActiveField(0x1454, "3Mth%Chg", "% Chg 3Mth", "% Change 3 Month", typeof(Price));
    public static readonly ActiveField FM6_PERCENT_CHANGE = new StandardAdditionalyProvidedActiveField(0x1455, "6Mth%Chg", "% Chg 6Mth", "% Change 6 Month", typeof(Price));
    public static readonly ActiveField PREV_NET_CHANGE = new StandardAdditionalyProvidedActiveField(0x1456, "PrevChange", "Prev Chg", "Prev Net Change", typeof(Price));
    /// <summary>
    /// A StandardCalculatedActiveField held as ActiveField. Unlike BOOK_VALUE_PER_SHARE, no
    /// CCSFields condition adds it to ourCalculatedCCSFields.
    /// </summary>
    public static readonly ActiveField OPEN_INT_PERCENT_CHANGE = new StandardCalculatedActiveField(0x1459, "%ChgOI", "%ChgOI", "% Change OI", typeof(Price));
    public static readonly ActiveField QTD_PERCENT_CHANGE = new StandardAdditionalyProvidedActiveField(0x145A, "QTD%Change", "QTD%Chg", "QTD % Change", typeof(Price));
    public static readonly ActiveField FW_CHANGE = new StandardAdditionalyProvidedActiveField(0x145B, "Wk$Chg", "$ Chg Wk", "$ Change Week", typeof(Price));
    /// <summary>
    /// PREV_OPEN, PREV_HIGH and PREV_LOW use the small ordinals 0x35 to 0x37, the same as 0x0035 to
    /// 0x0037.
    /// </summary>
    public static readonly ActiveField PREV_OPEN = new StandardAdditionalyProvidedActiveField(0x35, "PrevOpen", "PO", "PrevDay Open", typeof(Price));
    public static readonly ActiveField PREV_HIGH = new StandardAdditionalyProvidedActiveField(0x36, "PrevHigh", "PH", "PrevDay High", typeof(Price));
    public static readonly ActiveField PREV_LOW = new StandardAdditionalyProvidedActiveField(0x37, "PrevLow", "PL", "PrevDay Low", typeof(Price));
    /// <summary>
    /// Joined to ourCalculatedCCSFields when CMPST_BOOKVAL resolves after a CCSFields assignment;
    /// it is in ourArray either way.
    /// </summary>
    public static readonly ActiveField BOOK_VALUE_PER_SHARE = new StandardCalculatedActiveField(0x13d3, "BookValPShare", "BVpS", "Book Value per Share", typeof(System.Double));
    public static readonly ActiveField BLOCK_TRADE_TOTAL_COUNT = new StandardActiveField(0x13d4, "BlockTradeTotalCount", "BlockTradeTC", "BlockTradeTotalCount", "Aggregate number of block trades", typeof(System.Int32));
    public static readonly ActiveField BLOCK_TRADE_TOTAL_VOLUME = new StandardActiveField(0x13d5, "BlockTradeTotalVol", "BlockTradeTV", "BlockTradeTotalVol", "Aggregate volume of block trades", typeof(System.Double));
    public static readonly ActiveField RECENT = new StandardActiveField(0x13EA, "Recent", "Rct", "Recent", typeof(Price));
    public static readonly ActiveField MARKET = new StandardActiveField(0x13FC, "Market", "Mkt", "Market", typeof(Price));
    public static readonly ActiveField LAST_OR_SETTLE = new StandardActiveField(0x13FD, "LastLS", "L+S", "Last+Settle", typeof(Price));
    /// <summary>
    /// Ordinal 0x1403 collides with CONTRACT_LOW_VOLUME, so an ordinal lookup returns whichever
    /// appears earlier in ourArray.
    /// </summary>
    public static readonly ActiveField SCHG = new StandardActiveField(0x1403, "Schg", "SChg", "Settlement Change", typeof(Price));

    /// <summary>
    /// Uses the longest constructor overload, with two extra text arguments after the display text.
    /// </summary>
    public static readonly ActiveField MARK_PRICE = new StandardActiveField(0x1406, "MarkPrice", "BAMidPr", "BA Mid Price", "BA Mid Price", "MidPrice", typeof(Price));
    /// <summary>
    /// Listed in IsPercentField even though its name says change rather than percent.
    /// </summary>
    public static readonly ActiveField MARK_PRICE_CHANGE = new StandardActiveField(0x1407, "MarkPriceChange", "BAMidChg", "BA Mid Price Change", "BA Mid Price Change", "MidPriceChange", typeof(Price));
    /// <summary>
    /// The value is Int32, so GetUndefinedValueFor returns Price.undefinedInt when neither state is
    /// known.
    /// </summary>
    public static readonly ActiveField CONTRACT_DELIVERABLE = new StandardActiveField(0x1408, "ContractDeliverable", "ConDel", "Contract Deliverable", typeof(Int32)); // 0-->Cash Settle, 1--> Deliverable
    public static readonly ActiveField PRICE_SPREAD_TYPE_DESCRIPTION = new StandardActiveField(0x1473, "PriceSpreadTypeDesc", "PSTypeDesc", "Price Spread Type Description", typeof(System.String));

    /// <summary>
    /// StandardAnalyticsField members declared as ActiveField, such as this one, are collected into
    /// ourArray. Their Double type makes IsAnExpressionField return true.
    /// </summary>
    public static readonly ActiveField IMP_VOL = new StandardAnalyticsField(0x13EC, "ImpVol", "ImpVol", "ImpVol", typeof(System.Double));
    public static readonly ActiveField DELTA = new StandardAnalyticsField(0x13ED, "Delta", "Dl", "Delta", typeof(System.Double));
    public static readonly ActiveField GAMMA = new StandardAnalyticsField(0x13EE, "Gamma", "Gm", "Gamma", typeof(System.Double));
    public static readonly ActiveField RHO = new StandardAnalyticsField(0x13EF, "Rho", "Rh", "Rho", typeof(System.Double));
    public static readonly ActiveField THETA = new StandardAnalyticsField(0x13F0, "Theta", "Th", "Theta", typeof(System.Double));
    public static readonly ActiveField VEGA = new StandardAnalyticsField(0x13F1, "Vega", "Vg", "Vega", typeof(System.Double));
    /// <summary>
    /// Ordinal 0x13FB sits after THEORETICAL_PRICE and OLD_SET_IV (0x13F2 and 0x13F3) although it
    /// is declared before them. Ordinal lookups do not depend on declaration order.
    /// </summary>
    public static readonly ActiveField PSI = new StandardAnalyticsField(0x13FB, "Psi", "Psi", "Psi", typeof(System.Double));

    /// <summary>
    /// Price typed, unlike the Double Greeks above, so GetUndefinedValueFor returns Price.undefined
    /// for it directly through the Price branch.
    /// </summary>
    public static readonly ActiveField THEORETICAL_PRICE = new StandardAnalyticsField(0x13F2, "TheoreticalPrice", "ThPt", "Theoretical Price", typeof(Price));
    public static readonly ActiveField OLD_SET_IV = new StandardAnalyticsField(0x13F3, "OldSetIV", "OSIV", "Old Set IV", typeof(System.Double));

    /// <summary>
    /// String typed, so its undefined value is an empty string, and it is not an expression field.
    /// </summary>
    public static readonly ActiveField EMPTY = new StandardActiveField(0x13EB, "", "", typeof(System.String));

    //News Story Flag
    public static readonly StandardAdditionalyProvidedActiveField NEWS_STORY_FLAG = new StandardAdditionalyProvidedActiveField(0x13BC, "News Story Flag", "News-SF", "News-SF", typeof(System.Boolean));
    /// <summary>
    /// This group is declared with the derived type StandardAdditionalyProvidedActiveField, not
    /// ActiveField. The exact FieldType test in the static constructor skips them, so they are
    /// absent from ourArray, from ourFieldsByName, from the ordinal scan and from AllFields unless
    /// one of the field-set setters supplies them.
    /// </summary>
    public static readonly StandardAdditionalyProvidedActiveField NEWS_STORY_FLAG_TIME = new StandardAdditionalyProvidedActiveField(0x13BD, "News Story Time", "NewsUT", "Last News Update", typeof(System.DateTime));
    public static readonly StandardAdditionalyProvidedActiveField NEWS_STORY_FLAG_SERVICE = new StandardAdditionalyProvidedActiveField(0x13FE, "News Story Service", "News-SS", "News-SS", typeof(System.String));
    public static readonly StandardAdditionalyProvidedActiveField NEWS_STORY_FLAG_HEADLINE = new StandardAdditionalyProvidedActiveField(0x13FF, "News Story Headline", "News-SH", "News-SH", typeof(System.String));
    public static readonly StandardAdditionalyProvidedActiveField NEWS_STORY_FLAG_INDICATOR = new StandardAdditionalyProvidedActiveField(0x1401, "News Story Indicator", "News-SI", "News-SI", typeof(System.String));
    public static readonly StandardAdditionalyProvidedActiveField NEWS_STORY_FLAG_STORYID = new StandardAdditionalyProvidedActiveField(0x1405, "News Story ID", "News-ID", "News-ID", typeof(System.String));

    ///<summary>Ordinal 0x1B59 Description: Time of the bar update, HH:MM In Chart Data</summary>
    public static readonly ActiveField BAR_TIME = new StandardActiveField(0x1B59, "BarTime", "BTime", "Bar Time", typeof(System.DateTime));
    ///<summary>Ordinal 0x1B5A Description: Date of the bar update, YYYYMMDD</summary>
    public static readonly ActiveField BAR_DATE = new StandardActiveField(0x1B5A, "BarDate", "BDate", "Bar Date", typeof(System.DateTime));

    /// <summary>
    /// Shares ordinal 0x0209 with FIFTYTWO_HIGH, so GetActiveField(0x0209) may return either
    /// member, depending on reflection order.
    /// </summary>
    public static readonly ActiveField ACTUAL_52WK_HIGH = new StandardActiveField(0x0209, "act52wkhi", "A52H", "Actual 52Wk High", typeof(Price));
    /// <summary>
    /// Shares ordinal 0x020a with FIFTYTWO_LOW.
    /// </summary>
    public static readonly ActiveField ACTUAL_52WK_LOW = new StandardActiveField(0x020a, "act52wklo", "A52L", "Actual 52Wk Low", typeof(Price));

    /// <summary>
    /// Int32 typed. Its undefined value is Price.undefinedInt.
    /// </summary>
    public static readonly ActiveField REF_COUNT = new StandardActiveField(0x1A0A, "refCount", "RefCount", "Reference Count", typeof(System.Int32));
    /// <summary>
    /// Boolean typed, so GetUndefinedValueFor gives null.
    /// </summary>
    public static readonly ActiveField EXP_LOG_VALUE = new StandardActiveField(0x1B58, "ExprLVal", "ExpLogicalValue", typeof(System.Boolean));
    /// <summary>
    /// Despite its name, this is an ordinary member collected into ourArray. GetUndefinedValueFor
    /// returns null for it like for any Boolean field.
    /// </summary>
    public static readonly ActiveField UNDEFINED = new StandardActiveField(0x1B64, "undefined", "undefined", typeof(System.Boolean));

    /// <summary>
    /// DateTime typed, so its undefined value is DateTime.MinValue. IsAnExpressionField rejects it,
    /// since only LAST_TIME and LAST_DATE pass among DateTime fields.
    /// </summary>
    public static readonly ActiveField RECENT_SETTLEMENT_DATE = new StandardActiveField(0x15B2, "RecSetDT", "RecSetDT", "Recent Settlement Date", typeof(DateTime));

    /// <summary>
    /// Ordinal 0x18AED needs more than 16 bits but fits in an int. The static constructor stores
    /// this member again in ourInternalFieldMap after its loop.
    /// </summary>
    public static readonly ActiveField NAV_CEF = new StandardAdditionalyProvidedActiveField(0x18AED, "NAVCEF", "NAVCEF", "NAVCEF", typeof(Price));
    /// <summary>
    /// Re-stored in ourInternalFieldMap after the loop, like NAV_CEF.
    /// </summary>
    public static readonly ActiveField NAV_ETF = new StandardAdditionalyProvidedActiveField(0x18AEE, "NAVETF", "NAVETF", "NAVETF", typeof(Price));

    /// <summary>
    /// The FX members and the two below them are not readonly. Assigning a new object to one after
    /// the static constructor has run leaves ourArray and the name maps holding the old object.
    /// </summary>
    public static ActiveField FX_DELIVERY_DATE = new StandardActiveField(0x18B50, "FXDeliveryDate", "Delivery Date", "Delivery Date", typeof(String));
    public static ActiveField FX_START_DATE = new StandardActiveField(0x18B51, "FXStartDate", "Start Date", "Start Date", typeof(String));
    public static ActiveField FX_DAYS = new StandardActiveField(0x18B52, "FXDays", "Days", "Days", typeof(Int32));
    public static ActiveField FX_BID_PIPS = new StandardActiveField(0x18B53, "FXBidPips", "Bid Pips", "Bid Pips", typeof(Double));
    public static ActiveField FX_MID_PIPS = new StandardActiveField(0x18B54, "FXMidPips", "Mid Pips", "Mid Pips", typeof(Double));
    public static ActiveField FX_ASK_PIPS = new StandardActiveField(0x18B55, "FXAskPips", "Ask Pips", "Ask Pips", typeof(Double));
    /// <summary>
    /// Double typed and not in the exclusion list, so IsAnExpressionField returns true for it, as
    /// for the other FX Double members.
    /// </summary>
    public static ActiveField FX_OUTRIGHT_MIDPOINT = new StandardActiveField(0x18B56, "FXOutrightMidpoint", "Outright Mid", "Outright Mid", typeof(Double));
    public static ActiveField FX_REFERENCE_BID = new StandardActiveField(0x18B57, "FXReferenceBid", "Reference Bid", "Reference Bid", typeof(Double));
    public static ActiveField FX_REFERENCE_ASK = new StandardActiveField(0x18B58, "FXReferenceAsk", "Reference Ask", "Reference Ask", typeof(Double));

    /// <summary>
    /// Price typed, so it is an expression field and its undefined value is Price.undefined.
    /// </summary>
    public static ActiveField LAST_EXT_HOURS = new StandardActiveField(0x18E70, "Last/Ext Hours Last", "Last/Ext Hours Last", "LastExtHoursLast", typeof(Price));

    /// <summary>
    /// Another non-readonly member, collected into ourArray with whatever value it holds when the
    /// static constructor runs.
    /// </summary>
    public static ActiveField RECENT_PLUS_BLOCK = new StandardActiveField(0x18E71, "RecentPlusBlock", "Recent+Block", "Recent+Block", typeof(Price));

    /// <summary>
    /// Backs IsVariablePrecisionField. Its initializer runs before the static constructor, which
    /// then fills it through the VariablePrecisionFields setter.
    /// </summary>
    private static HashSet<ActiveField> ourVariablePrecisionFields = new HashSet<ActiveField>();

    /// <summary>
    /// Built-in fields as collected by reflection, in GetFields order. AsArray returns this array
    /// itself, so a caller that writes into it changes the ordinal lookup for everyone.
    /// </summary>
    private static ActiveField[] ourArray;

    /// <summary>
    /// Static initializers run in textual order, so FW_PERCENT_CHANGE and FM_PERCENT_CHANGE already
    /// exist here. The @ prefix is only a verbatim identifier. Both fields also sit in ourArray,
    /// and ConstructAllFieldsList's HashSet union removes the repeat.
    /// </summary>
    private static ActiveField[] ourHistoricalFields = new ActiveField[] { FW_PERCENT_CHANGE, @FM_PERCENT_CHANGE };

    /// <summary>
    /// Keyed by the exact, case-sensitive Name. The static constructor replaces this instance and
    /// later overwrites the NAV_ETF and NAV_CEF keys.
    /// </summary>
    private static Dictionary<String, ActiveField> ourInternalFieldMap = new Dictionary<String, ActiveField>();      // field by full name

    /// <summary>
    /// Server field sets start as empty arrays rather than null, so ConstructAllFieldsList and
    /// GetActiveField can use them before any setter runs.
    /// </summary>
    private static ActiveField[] ourCCSFields = new ActiveField[0];
    /// <summary>
    /// Filled only by the CCSFields setter, with up to three fields chosen by which names resolve.
    /// </summary>
    private static ActiveField[] ourCalculatedCCSFields = new ActiveField[0];

    /// <summary>
    /// Assigned as given by the AdditionalFields setter. No exclusion filtering or name map applies
    /// here, so GetActiveFieldForName scans it linearly.
    /// </summary>
    private static ActiveField[] ourAdditionalFields = new ActiveField[0];
    private static ActiveField[] ourLRTFields = new ActiveField[0];
    private static ActiveField[] ourCloudQuantFields = new ActiveField[0];
    private static ActiveField[] ourFactSetFields = new ActiveField[0];
    /// <summary>
    /// Fields passed to AppendUnknownField. This set is not unioned into ourAllFields; the fields
    /// are reached only through the by-name map below.
    /// </summary>
    private static HashSet<ActiveField> ourUnknownFields = new HashSet<ActiveField>();
    /// <summary>
    /// Empty until ConstructAllFieldsList first runs. The static constructor does not call it, so
    /// AllFields and AvailableFields stay empty until a setter, ApplyUnknownFields or ExcludeFields
    /// is used.
    /// </summary>
    private static ActiveField[] ourAllFields = new ActiveField[0];

    /// <summary>
    /// Filled once by the static constructor from ourArray and never changed afterwards.
    /// </summary>
    private static Dictionary<String, ActiveField> ourFieldsByName = new Dictionary<String, ActiveField>(); //uses lower case name for key
    /// <summary>
    /// Lazy cache for GetActiveFieldForDisplayName, keyed by upper-cased display name.
    /// ClearDisplayNameToFieldMap sets it to null to force a rebuild.
    /// </summary>
    private static Dictionary<String, ActiveField> ourFieldsByDisplayName = new Dictionary<String, ActiveField>();
    /// <summary>
    /// Refilled from scratch by the LRTFields setter. The CCS, CloudQuant and FactSet maps below
    /// follow the same pattern with their own setters.
    /// </summary>
    private static Dictionary<String, ActiveField> ourLRTFieldsByName = new Dictionary<String, ActiveField>(); // uses lower case name for key
    private static Dictionary<String, ActiveField> ourCCSFieldsByName = new Dictionary<String, ActiveField>(); // uses lower case name for key
    private static Dictionary<String, ActiveField> ourCloudQuantFieldsByName = new Dictionary<String, ActiveField>(); // uses lower case name for key
    private static Dictionary<String, ActiveField> ourFactSetFieldsByName = new Dictionary<String, ActiveField>(); // uses lower case name for key
    /// <summary>
    /// Filled by AppendUnknownField and never cleared; it is the last map GetActiveFieldForName
    /// consults.
    /// </summary>
    private static Dictionary<String, ActiveField> ourUnknownFieldsByName = new Dictionary<String, ActiveField>(); // uses lower case name for key

    /// <summary>
    /// Fields removed from every filtered set and from AllFields. Replaced wholesale by
    /// setExcludedFields, added to by addExcludedFields and AppendUnknownField.
    /// </summary>
    private static HashSet<ActiveField> ourExcludedFields = new HashSet<ActiveField>();
    /// <summary>
    /// Used only by AvailableNoRTDFields, on top of the general exclusions.
    /// </summary>
    private static ActiveField[] ourExcludedRTDFields = new ActiveField[0];

    /// <summary>
    /// Public and mutable, so code outside this class can add or replace providers directly as well
    /// as through AddToolTipProvider.
    /// </summary>
    public static IDictionary<ActiveField, ActiveFieldToolTipProvider> ourActiveFieldToolTipProviders = new Dictionary<ActiveField, ActiveFieldToolTipProvider>();

    /// <summary>
    /// Single-bit masks, 4096 = 1 &lt;&lt; 12 and 8192 = 1 &lt;&lt; 13, so both can be set in one
    /// int and each tested with a bitwise AND.
    /// </summary>
    public const int OPTIONFLAG_BIT_DAYALIGNED_VOLUME = 4096;
    public const int OPTIONFLAG_BIT_DAYALIGNED_OPEN_INTEREST = 8192;

    /// <summary>
    /// Distinct powers of two that can be OR-ed into one int and tested with a bitwise AND. For
    /// example, 6 has SETTLE (2) and NEWHIGH (4) set and FAST (1) clear; 768 is VOLUMEACTUAL plus
    /// OPENINTACTUAL.
    /// </summary>
    public const int CONDITION_BIT_FAST = 1;
    public const int CONDITION_BIT_SETTLE = 2;
    public const int CONDITION_BIT_NEWHIGH = 4;
    public const int CONDITION_BIT_NEWLOW = 8;
    public const int CONDITION_BIT_NOMINAL = 16;
    /// <summary>
    /// The masks skip 32, 64 and 128, so no constant here tests those bits.
    /// </summary>
    public const int CONDITION_BIT_VOLUMEACTUAL = 256;
    public const int CONDITION_BIT_OPENINTACTUAL = 512;
    public const int CONDITION_BIT_CLEARDOWN = 1024;

    /// <summary>
    /// Static readonly rather than const because it takes its value from Price.undefinedInt.
    /// GetUndefinedValueFor returns the same sentinel for Int32 fields.
    /// </summary>
    public static readonly int CATEGORY_UNDEFINED = Price.undefinedInt;
    /// <summary>
    /// Category codes. IsStockBasedCategory treats 1, 20, 34, 37 and 38 as stock based. No constant
    /// is defined for 8 or 39.
    /// </summary>
    public const int CATEGORY_STOCK = 1;
    public const int CATEGORY_FUTURE = 2;
    public const int CATEGORY_FUTUREOPTION = 3;
    public const int CATEGORY_CURRENCYOPTION = 4;
    public const int CATEGORY_STOCKOPTION = 5;
    public const int CATEGORY_INDICE = 6;
    public const int CATEGORY_MUTUALFUND = 7;
    public const int CATEGORY_MONEYFUND = 9;
    public const int CATEGORY_GAINER = 10;
    public const int CATEGORY_HEADLINE = 11;
    public const int CATEGORY_MESSAGE = 12;
    public const int CATEGORY_NALERT = 13;
    public const int CATEGORY_DAILY = 14;
    public const int CATEGORY_DAILYFUND = 15;
    public const int CATEGORY_TICK = 16;
    public const int CATEGORY_TICKFUND = 17;
    public const int CATEGORY_QUESTION = 18;
    public const int CATEGORY_PASS = 19;
    /// <summary>
    /// CATEGORY_NSTOCK is one of the stock-based codes accepted by IsStockBasedCategory.
    /// </summary>
    public const int CATEGORY_NSTOCK = 20;
    public const int CATEGORY_NINE = 21;
    public const int CATEGORY_FILE = 22;
    public const int CATEGORY_FORWARD = 23;
    public const int CATEGORY_CIDR = 24;
    public const int CATEGORY_SPREAD = 25;
    public const int CATEGORY_INFO = 26;
    public const int CATEGORY_ASCIIROS = 27;
    public const int CATEGORY_BINARYROS = 28;
    public const int CATEGORY_DELIVERY = 29;
    public const int CATEGORY_WRAPPER = 30;
    public const int CATEGORY_BINHEADER = 31;
    public const int CATEGORY_STAT = 32;
    public const int CATEGORY_ACTION = 33;
    /// <summary>
    /// ETF, CEF and CANETF (34, 37, 38) are also stock based in IsStockBasedCategory; FOREX and
    /// BOND are not.
    /// </summary>
    public const int CATEGORY_ETF = 34;
    public const int CATEGORY_FOREX = 35;
    public const int CATEGORY_BOND = 36;
    public const int CATEGORY_CEF = 37;
    public const int CATEGORY_CANETF = 38;
    public const int CATEGORY_CFTC = 40;
    public const int CATEGORY_GENERIC_DATA = 41;
    public const int CATEGORY_WEATHER = 42;
    public const int CATEGORY_CLOUDQUANT = 43;

    /// <summary>
    /// Runs after every static field initializer above, so each public member already holds its
    /// object when GetValue(null) reads it. The constructor builds ourArray and the two name maps
    /// and seeds the variable-precision set. It does not build ourAllFields or notify listeners.
    /// </summary>
    static StandardActiveFields()
    {
      List<ActiveField> list = new List<ActiveField>();
      // Only public static fields are returned. The private collections and the const ints fail
      // the type test below, and properties are not fields.
      System.Reflection.FieldInfo[] fields = typeof(StandardActiveFields).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
      for (int i = 0; i < fields.Length; i++)
      {
        // An exact type comparison: members declared as a subclass of ActiveField are skipped,
        // while members declared ActiveField that hold subclass instances are kept.
        if (fields[i].FieldType == typeof(ActiveField))
        {
          // Fields marked [Obsolete] are still returned by reflection, so RESERVED_CCS lands in
          // ourArray.
          list.Add(fields[i].GetValue(null) as ActiveField);
        }
      }
      // GetFields does not promise declaration order, so the order here decides which member wins
      // an ordinal lookup when two share a number.
      ourArray = list.ToArray();
      // Replaces the dictionary created by the field initializer, so only the entries added below
      // remain.
      ourInternalFieldMap = new Dictionary<String, ActiveField>();
      foreach (ActiveField field in list)
      {
        // When two members share a Name, the one visited later overwrites the earlier one under
        // that key.
        ourInternalFieldMap[field.Name] = field;
        // Lower-cased with the invariant culture so that GetActiveFieldForName can match any
        // casing; the same rule applies to every by-name map.
        ourFieldsByName[field.Name.ToLowerInvariant()] = field;
      }

      // Goes through the property setter, which clears ourVariablePrecisionFields and adds these
      // four. Assigning the property later replaces this default rather than adding to it.
      VariablePrecisionFields = new ActiveField[] { StandardActiveFields.VOLUME, StandardActiveFields.AVERAGE_VOLUME, StandardActiveFields.SHARES, StandardActiveFields.MARKET_CAP };

      // overwritting
      ourInternalFieldMap[NAV_ETF.Name] = NAV_ETF;
      // Re-stores NAV_ETF and NAV_CEF under their own Names after the loop. If another collected
      // member has the same Name and was visited later, these lines put these two back in that
      // slot.
      ourInternalFieldMap[NAV_CEF.Name] = NAV_CEF;
    }

    /// <summary>Name and Value Pairs WebExtendedProtocol fields</summary>
    public static ActiveField[] CCSFields
    {
      // Returns the filtered array the setter stored, not the array the caller passed in.
      get
      {
        return ourCCSFields;
      }
      set
      {
        // Overwritten three lines down by the filtered copy. A null value throws in the HashSet
        // constructor, so callers pass an empty array to clear the set.
        ourCCSFields = value;
        // The HashSet drops duplicate entries. Its ToArray order is not the caller's order, so the
        // stored array's order is not guaranteed to match the input.
        HashSet<ActiveField> combinedArray = new HashSet<ActiveField>(value);
        // Exclusions are applied here as well as in ConstructAllFieldsList, so excluded fields are
        // also left out of ourCCSFieldsByName.
        RemoveExcludedFieldsFrom(combinedArray);
        ourCCSFields = combinedArray.ToArray();
        // The map is refilled after ourCCSFields is replaced, so the name checks below already see
        // the new CCS fields.
        ourCCSFieldsByName.Clear();
        foreach (ActiveField field in ourCCSFields)
        {
          ourCCSFieldsByName[field.Name.ToLowerInvariant()] = field;
        }
        // The calculated list is recomputed from nothing on every assignment. Clearing CCS with an
        // empty array therefore empties it too, though MTD_PERCENT_CHANGE, YTD_PERCENT_CHANGE and
        // BOOK_VALUE_PER_SHARE remain in ourArray.
        List<ActiveField> calculatedFieldsList = new List<ActiveField>();
        // Tests the unfiltered input length. An input whose fields were all excluded still runs
        // the three name checks.
        if (value.Length > 0)
        {
          // GetActiveFieldForName searches ourFieldsByName, the LRT, CCS and FactSet maps,
          // historical fields, CloudQuant, additional and unknown fields. A match from any of
          // those sets, not only from the new CCS fields, adds the calculated field.
          if (GetActiveFieldForName(@"PRD_MonthEndPrice") != null)
          {
            calculatedFieldsList.Add(MTD_PERCENT_CHANGE);
          }
          if (GetActiveFieldForName(@"PRD_YearEndPrice") != null)
          {
            calculatedFieldsList.Add(YTD_PERCENT_CHANGE);
          }
          if (GetActiveFieldForName(@"CMPST_BOOKVAL") != null)
          {
            calculatedFieldsList.Add(BOOK_VALUE_PER_SHARE);
          }
        }
        // Stored before the map update below, so GetActiveField sees the calculated fields
        // immediately.
        ourCalculatedCCSFields = calculatedFieldsList.ToArray();
        // Calculated fields are keyed into the same CCS map, so a CCS field with the same
        // lower-case name is replaced by the calculated one.
        foreach (ActiveField field in ourCalculatedCCSFields)
        {
          ourCCSFieldsByName[field.Name.ToLowerInvariant()] = field;
        }
        // Rebuilds ourAllFields from every set before listeners run, so a listener reading
        // AllFields sees the new CCS and calculated fields.
        ConstructAllFieldsList();
        // Runs synchronously on the caller's thread. A listener that adds or removes listeners
        // during this call makes the foreach in NotifyActiveFieldsDefinitionListeners throw.
        NotifyActiveFieldsDefinitionListeners();
      }
    }

    /// <summary>Name and Value Pairs Fact Set fields</summary>
    public static ActiveField[] FactSetFields
    {
      get
      {
        return ourFactSetFields;
      }
      set
      {
        // Same pattern as CCSFields: stored, deduplicated, filtered, keyed by lower-case name,
        // then the union is rebuilt and listeners are told. There is no calculated-field step
        // here.
        ourFactSetFields = value;
        // A null value throws here, so an empty array is the way to clear the FactSet fields.
        HashSet<ActiveField> combinedArray = new HashSet<ActiveField>(value);
        RemoveExcludedFieldsFrom(combinedArray);
        ourFactSetFields = combinedArray.ToArray();
        ourFactSetFieldsByName.Clear();
        foreach (ActiveField field in ourFactSetFields)
        {
          ourFactSetFieldsByName[field.Name.ToLowerInvariant()] = field;
        }

        // The FactSet map is filled before this rebuild, so by the time listeners are notified
        // both the map and AllFields include the new fields.
        ConstructAllFieldsList();
        NotifyActiveFieldsDefinitionListeners();
      }
    }

    /// <summary>Name and Value Fields</summary>
    public static ActiveField[] AdditionalFields
    {
      // Write-only property. The array is stored as given, with no deduplication, exclusion filter
      // or name map. ConstructAllFieldsList still removes excluded fields from AllFields, but
      // GetActiveFieldForName and GetActiveField can still return them.
      set
      {
        ourAdditionalFields = value;
        ConstructAllFieldsList();
        NotifyActiveFieldsDefinitionListeners();
      }
    }

    /// <summary>Ordinal Last Trade Real Time Fields</summary>
    public static ActiveField[] LRTFields
    {
      get
      {
        return ourLRTFields;
      }
      set
      {
        // Same stored, filtered and keyed pattern as CCSFields, without calculated fields.
        // setExcludedFields and addExcludedFields reassign this property to itself to reapply
        // exclusions.
        ourLRTFields = value;
        HashSet<ActiveField> combinedArray = new HashSet<ActiveField>(value);
        RemoveExcludedFieldsFrom(combinedArray);
        ourLRTFields = combinedArray.ToArray();
        ourLRTFieldsByName.Clear();
        foreach (ActiveField field in ourLRTFields)
        {
          ourLRTFieldsByName[field.Name.ToLowerInvariant()] = field;
        }
        ConstructAllFieldsList();
        NotifyActiveFieldsDefinitionListeners();
      }
    }

    /// <summary>Ordinal Last Trade Real Time Fields AKA ELJ Ordinal Fields</summary>
    public static ActiveField[] CloudQuantFields
    {
      get
      {
        return ourCloudQuantFields;
      }
      set
      {
        // Copies the input without deduplicating or filtering, so ourCloudQuantFieldsByName can
        // hold excluded fields. AllFields still omits them because ConstructAllFieldsList filters
        // the union. A null value throws in the List constructor.
        List<ActiveField> combinedArray = new List<ActiveField>(value);
        ourCloudQuantFields = combinedArray.ToArray();
        ourCloudQuantFieldsByName.Clear();
        foreach (ActiveField field in ourCloudQuantFields)
        {
          // A later field with the same lower-case name replaces an earlier one in the map, while
          // both stay in ourCloudQuantFields.
          ourCloudQuantFieldsByName[field.Name.ToLowerInvariant()] = field;
        }
        ConstructAllFieldsList();
        NotifyActiveFieldsDefinitionListeners();
      }
    }

    /// <summary>
    /// Records a field the server described but this class did not know. It does not rebuild
    /// AllFields or notify listeners; ApplyUnknownFields does that once all unknown fields have
    /// been appended.
    /// </summary>
    public static void AppendUnknownField(ActiveField unknownField)
    {
      if (unknownField == null)
      {
        return;
      }
      // Being a HashSet, the same field added twice is stored once. The by-name map below keeps
      // the latest field for each lower-case name.
      ourUnknownFields.Add(unknownField);
      ourUnknownFieldsByName[unknownField.Name.ToLowerInvariant()] = unknownField;
      // The field is also marked excluded, so it is left out of AllFields and the filtered sets
      // from the next rebuild on. GetActiveFieldForName can still return it through
      // ourUnknownFieldsByName. setExcludedFields later replaces the whole excluded set, which
      // drops this mark.
      ourExcludedFields.Add(unknownField);
    }

    /// <summary>
    /// Give listeners a chance to do something with new fields once we get all pieces of it from server.
    /// </summary>
    public static void ApplyUnknownFields()
    {
      // Rebuilds the union and then notifies, the same closing steps the field-set setters
      // perform.
      ConstructAllFieldsList();
      NotifyActiveFieldsDefinitionListeners();
    }

    /// <summary>
    /// Unions the built-in array, the historical fields and every server set into one HashSet, so a
    /// field present in several sets appears once. It then drops excluded fields and stores the
    /// result as ourAllFields.
    /// </summary>
    private static void ConstructAllFieldsList()
    {
      HashSet<ActiveField> combinedArray = new HashSet<ActiveField>();
      combinedArray.UnionWith(ourArray);
      combinedArray.UnionWith(ourHistoricalFields);
      combinedArray.UnionWith(ourCCSFields);
      combinedArray.UnionWith(ourFactSetFields);
      combinedArray.UnionWith(ourCalculatedCCSFields);
      combinedArray.UnionWith(ourLRTFields);
      combinedArray.UnionWith(ourCloudQuantFields);
      combinedArray.UnionWith(ourAdditionalFields);
      // Unknown fields are both missing from the union and marked excluded, so they never reach
      // ourAllFields.
      RemoveExcludedFieldsFrom(combinedArray);
      // The array order comes from the HashSet and can change between rebuilds. Callers that need
      // a stable order must sort it themselves.
      ourAllFields = combinedArray.ToArray();
    }

    /// <summary>
    /// Returns the stored array itself, not a copy, so writing into it changes what every later
    /// caller sees until the next rebuild.
    /// </summary>
    public static ActiveField[] AllFields => ourAllFields;

    /// <summary>
    /// A fresh array on each call, built from AvailableFieldsAsList.
    /// </summary>
    public static ActiveField[] AvailableFields => AvailableFieldsAsList.ToArray();

    /// <summary>
    /// Filters AllFields against ourExcludedFields again. This catches fields excluded since the
    /// last rebuild, such as those marked by AppendUnknownField before ApplyUnknownFields runs.
    /// Each call allocates a new list.
    /// </summary>
    public static List<ActiveField> AvailableFieldsAsList
    {
      get
      {
        var availableFields = new List<ActiveField>();
        foreach (ActiveField field in AllFields)
        {
          if (!ourExcludedFields.Contains(field))
          {
            availableFields.Add(field);
          }
        }
        return availableFields;
      }
    }

    /// <summary>
    /// Starts from the generally available fields and then also removes the RTD-only exclusions.
    /// </summary>
    public static ActiveField[] AvailableNoRTDFields
    {
      get
      {
        List<ActiveField> availableFields = AvailableFieldsAsList;
        // The list comes from a HashSet-based array, so each field occurs at most once, and one
        // Remove per excluded field removes it completely.
        RemoveExcludedRTDFieldsFrom(availableFields);
        return availableFields.ToArray();
      }
    }

    /// <summary>
    /// Replaces the whole exclusion set. A null or empty list clears every exclusion and returns
    /// without reapplying the setters, so the server sets keep whatever they already filtered out.
    /// </summary>
    private static void setExcludedFields(List<ActiveField> fields)
    {
      if (fields == null || fields.Count == 0)
      {
        ourExcludedFields = new HashSet<ActiveField>();
        return;
      }
      // Fields removed by an earlier exclusion are not restored by the self-assignments below,
      // because each setter only receives the array it already filtered.
      ourExcludedFields = new HashSet<ActiveField>(fields);
      // Each self-assignment runs that property's setter. The setter rebuilds the filtered array
      // and name map, reconstructs AllFields and notifies listeners, so listeners hear three
      // notifications from this method.
      LRTFields = LRTFields;
      CCSFields = CCSFields;
      FactSetFields = FactSetFields;
    }

    /// <summary>
    /// Adds to the existing exclusion set. A null or empty list instead resets the set to empty,
    /// removing every earlier exclusion, including fields marked by AppendUnknownField.
    /// </summary>
    private static void addExcludedFields(List<ActiveField> fields)
    {
      if (fields == null || fields.Count == 0)
      {
        ourExcludedFields = new HashSet<ActiveField>();
        return;
      }
      // After the union, the three self-assignments reapply the enlarged set to the LRT, CCS and
      // FactSet arrays. CloudQuant and additional fields are not refiltered here, though the next
      // AllFields rebuild still omits them.
      ourExcludedFields.UnionWith(fields);
      LRTFields = LRTFields;
      CCSFields = CCSFields;
      FactSetFields = FactSetFields;
    }

    /// <summary>
    /// Changes the set passed in, in place. Callers pass their own HashSet copies before converting
    /// them to arrays.
    /// </summary>
    public static void RemoveExcludedFieldsFrom(HashSet<ActiveField> fields)
    {
      fields.ExceptWith(ourExcludedFields);
    }

    /// <summary>
    /// Write-only. A null or empty value clears the RTD exclusions.
    /// </summary>
    public static ActiveField[] ExcludedRTDFields
    {
      set
      {
        if (value == null || value.Length == 0)
        {
          ourExcludedRTDFields = new ActiveField[0];
          return;
        }

        // A copy of the caller's array is stored, so later changes to that array do not change the
        // exclusions; the field objects themselves are shared.
        ourExcludedRTDFields = new ActiveField[value.Length];
        Array.Copy(value, 0, ourExcludedRTDFields, 0, value.Length);
      }
    }

    /// <summary>
    /// Works on any collection. For a list that contains a field twice, only the first occurrence
    /// is removed per call of Remove.
    /// </summary>
    public static void RemoveExcludedRTDFieldsFrom(ICollection<ActiveField> fields)
    {
      foreach (ActiveField field in ourExcludedRTDFields)
      {
        fields.Remove(field);
      }
    }


    /// <summary>
    /// A null field is ignored. A second provider for the same field replaces the first, and
    /// passing a null provider stores null, which GetToolTipFor then treats as having no provider.
    /// </summary>
    public static void AddToolTipProvider(ActiveField field, ActiveFieldToolTipProvider activeFieldToolTipProvider)
    {
      if (field != null)
      {
        ourActiveFieldToolTipProviders[field] = activeFieldToolTipProvider;
      }
    }

    /// <summary>
    /// TryGetValue on a Dictionary throws for a null key, so callers must not pass a null field
    /// here or to GetToolTipFor.
    /// </summary>
    public static ActiveFieldToolTipProvider GetToolTipProviderFor(ActiveField field)
    {
      ActiveFieldToolTipProvider provider;
      if (ourActiveFieldToolTipProviders.TryGetValue(field, out provider))
      {
        return provider;
      }
      return null;
    }

    /// <summary>
    /// Returns null when no provider is registered for the field, so callers can tell a missing
    /// tooltip from an empty one.
    /// </summary>
    public static string GetToolTipFor(ActiveField field, object value)
    {
      ActiveFieldToolTipProvider provider = GetToolTipProviderFor(field);
      if (provider != null)
      {
        return provider.GetToolTipTextFor(field, value);
      }
      return null;
    }

    /// <summary>
    /// No duplicate check: registering the same listener twice makes it receive two calls per
    /// change.
    /// </summary>
    public static void AddActiveFieldDefinitionListener(ActiveFieldsDefinitionListener listener)
    {
      ourActiveFieldsDefinitionListeners.Add(listener);
    }

    /// <summary>
    /// Removes the first matching registration only; a listener that is not registered is silently
    /// ignored.
    /// </summary>
    public static void RemoveActiveFieldDefinitionListener(ActiveFieldsDefinitionListener listener)
    {
      ourActiveFieldsDefinitionListeners.Remove(listener);
    }

    /// <summary>
    /// Iterates the live list. A listener that registers or unregisters a listener from inside
    /// ActiveFieldsDefinitionChanged causes an InvalidOperationException and stops the remaining
    /// notifications.
    /// </summary>
    private static void NotifyActiveFieldsDefinitionListeners()
    {
      foreach (ActiveFieldsDefinitionListener listener in ourActiveFieldsDefinitionListeners)
      {
        listener.ActiveFieldsDefinitionChanged();
      }
    }

    /// <summary>
    /// Returns the built-in array itself, not a copy. Writing into it changes GetActiveField
    /// results and the next AllFields rebuild.
    /// </summary>
    public static ActiveField[] AsArray()
    {
      return ourArray;
    }

    /// <summary>
    /// Case-insensitive lookup that tries, in order: built-ins, LRT, CCS (including calculated),
    /// FactSet, historical, CloudQuant, additional and unknown fields. It returns the first hit, so
    /// a built-in field shadows a server field with the same name.
    /// </summary>
    public static ActiveField GetActiveFieldForName(String fieldName)
    {
      Param.Check(fieldName != null);
      ActiveField result;
      // Any casing of a built-in field's Name hits here, because keys were lower-cased with the
      // invariant culture when the map was filled.
      if (ourFieldsByName.TryGetValue(fieldName.ToLowerInvariant(), out result))
      {
        return result;
      }

      if (ourLRTFieldsByName.TryGetValue(fieldName.ToLowerInvariant(), out result))
      {
        return result;
      }
      if (ourCCSFieldsByName.TryGetValue(fieldName.ToLowerInvariant(), out result))
      {
        return result;
      }
      if (ourFactSetFieldsByName.TryGetValue(fieldName.ToLowerInvariant(), out result))
      {
        return result;
      }

      // Historical and additional fields have no map, so they are scanned linearly with an
      // invariant-culture, case-insensitive comparison that matches the lower-cased map keys.
      if (ourHistoricalFields != null)
      {
        for (int i = 0; i < ourHistoricalFields.Length; i++)
        {
          if (ourHistoricalFields[i].Name.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase))
          {
            return ourHistoricalFields[i];
          }
        }
      }
      // The null checks here and on ourAdditionalFields guard against null assignments;
      // ourCloudQuantFieldsByName itself is only ever cleared, never replaced.
      if (ourCloudQuantFieldsByName != null)
      {
        if (ourCloudQuantFieldsByName.TryGetValue(fieldName.ToLowerInvariant(), out result))
        {
          return result;
        }
      }

      if (ourAdditionalFields != null)
      {
        for (int i = 0; i < ourAdditionalFields.Length; i++)
        {
          if (ourAdditionalFields[i].Name.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase))
          {
            return ourAdditionalFields[i];
          }
        }
      }

      // Unknown fields come last, so a server field with the same name from any other set wins
      // over an unknown field.
      if (ourUnknownFieldsByName.ContainsKey(fieldName.ToLowerInvariant()))
      {
        return ourUnknownFieldsByName[fieldName.ToLowerInvariant()];
      }

      // Null means not found; GetActiveFieldsForNames and getFieldListFromProperty drop such names
      // silently.
      return null;
    }

    /// <summary>
    /// Setting the cache to null rather than clearing it; the next display-name lookup rebuilds it
    /// from the current AllFields.
    /// </summary>
    public static void ClearDisplayNameToFieldMap()
    {
      ourFieldsByDisplayName = null;
    }

    /// <summary>
    /// The cache is rebuilt only when null or empty. A lookup made before any setter has filled
    /// AllFields finds nothing and tries again next time. Once filled, the cache does not follow
    /// later changes to AllFields until ClearDisplayNameToFieldMap is called.
    /// </summary>
    public static ActiveField GetActiveFieldForDisplayName(String displayFieldName)
    {
      if (ourFieldsByDisplayName == null || ourFieldsByDisplayName.Count == 0)
      {
        ourFieldsByDisplayName = new Dictionary<String, ActiveField>();
        foreach (ActiveField field in AllFields)
        {
          // When two fields share a display name under upper-casing, the one later in AllFields
          // wins, and AllFields order comes from a HashSet.
          ourFieldsByDisplayName[field.DisplayName.ToUpperInvariant()] = field;
        }
      }
      // displayFieldName is upper-cased with no null check, so a null argument throws a
      // NullReferenceException here.
      return DictionaryUtility.SafeGet(ourFieldsByDisplayName, displayFieldName.ToUpperInvariant());
    }

    /// <summary>
    /// Exact, case-sensitive match on Name against built-in fields only. Server fields are never
    /// found here, and NAV_ETF and NAV_CEF win their names.
    /// </summary>
    public static ActiveField GetInternalActiveFieldForName(String fieldName)
    {
      // ContainsKey throws ArgumentNullException for a null name.
      if (ourInternalFieldMap.ContainsKey(fieldName))
      {
        return ourInternalFieldMap[fieldName];
      }
      return null;
    }

    /// <summary>
    /// Linear search by ordinal over built-ins, historical, CCS, calculated CCS and additional
    /// fields, returning the first match. LRT, FactSet, CloudQuant and unknown fields are not
    /// searched, so an ordinal found only there yields null.
    /// </summary>
    public static ActiveField GetActiveField(int ordinal)
    {
      if (ourArray != null)
      {
        for (int i = 0; i < ourArray.Length; i++)
        {
          // For shared ordinals such as 0x0214, 0x0209, 0x020a, 0x13a7 and 0x1403, the member
          // earlier in ourArray is returned and the other is unreachable by number.
          if (ourArray[i].Ordinal == ordinal)
          {
            return ourArray[i];
          }
        }
      }

      if (ourHistoricalFields != null)
      {
        for (int i = 0; i < ourHistoricalFields.Length; i++)
        {
          if (ourHistoricalFields[i].Ordinal == ordinal)
          {
            return ourHistoricalFields[i];
          }
        }
      }

      // A server CCS field reusing a built-in ordinal is never returned, because the built-in scan
      // above stops first.
      if (ourCCSFields != null)
      {
        for (int i = 0; i < ourCCSFields.Length; i++)
        {
          if (ourCCSFields[i].Ordinal == ordinal)
          {
            return ourCCSFields[i];
          }
        }
      }
      if (ourCalculatedCCSFields != null)
      {
        for (int i = 0; i < ourCalculatedCCSFields.Length; i++)
        {
          if (ourCalculatedCCSFields[i].Ordinal == ordinal)
          {
            return ourCalculatedCCSFields[i];
          }
        }
      }


      if (ourAdditionalFields != null)
      {
        for (int i = 0; i < ourAdditionalFields.Length; i++)
        {
          if (ourAdditionalFields[i].Ordinal == ordinal)
          {
            return ourAdditionalFields[i];
          }
        }
      }
      // Null signals that no searched set holds the ordinal.
      return null;
    }

    /// <summary>
    /// Names are not trimmed and empty entries are kept. "Last,High" resolves both, but in "Last,
    /// High" the second entry keeps its leading space and only matches if some field's name
    /// includes it. Unresolved names are skipped, so the result can be shorter than the input list.
    /// </summary>
    public static ActiveField[] GetActiveFieldsForNames(String commaSeparatedFieldNames)
    {
      var result = new List<ActiveField>();
      // A null argument throws a NullReferenceException on Split.
      foreach (String fieldName in commaSeparatedFieldNames.Split(','))
      {
        ActiveField field = GetActiveFieldForName(fieldName);
        if (field != null)
        {
          result.Add(field);
        }
      }
      return result.ToArray();
    }

    /// <summary>
    /// Maps a current-value field to the field holding its value 1, 2 or 3 updates back. For
    /// example, (BID, 2) returns PREVBID2 and (LAST_TIME, 1) returns PREV1_TIME. Index 0 returns
    /// the field itself for any field, and fields without history return null for 1 to 3.
    /// </summary>
    public static ActiveField GetPreviousFieldFor(ActiveField field, int previousIndex)
    {
      Param.Check(field != null);
      Param.Check(previousIndex >= 0);
      Param.Check(previousIndex <= 3);
      // Checked before the field comparisons, so a zero index works even for fields with no
      // previous-value members.
      if (previousIndex == 0)
      {
        return field;
      }
      // Comparison is by reference. An equal but different ActiveField object will not match LAST
      // and falls through to null.
      if (field == LAST)
      {
        switch (previousIndex)
        {
          case 1:
            return PREV1;
          case 2:
            return PREV2;
          case 3:
            return PREV3;
        }
      }
      else if (field == ASK)
      {
        switch (previousIndex)
        {
          case 1:
            return PREVASK1;
          case 2:
            return PREVASK2;
          case 3:
            return PREVASK3;
        }
      }
      else if (field == BID)
      {
        switch (previousIndex)
        {
          case 1:
            return PREVBID1;
          case 2:
            return PREVBID2;
          case 3:
            return PREVBID3;
        }
      }
      else if (field == LAST_TIME)
      {
        switch (previousIndex)
        {
          case 1:
            return PREV1_TIME;
          case 2:
            return PREV2_TIME;
          case 3:
            return PREV3_TIME;
        }
      }
      else if (field == CONTRIBUTOR)
      {
        switch (previousIndex)
        {
          case 1:
            return PREV_WHO1;
          case 2:
            return PREV_WHO2;
          case 3:
            return PREV_WHO3;
        }
      }
      // Reached for any field other than LAST, ASK, BID, LAST_TIME and CONTRIBUTOR with an index
      // of 1 to 3.
      return null;
    }

    /// <summary>
    /// Decides by value type and a few named exceptions whether a field may be used in an
    /// expression. TREND and every Price field pass; DateTime or string fields only if they are
    /// SYMBOL, LAST_TIME or LAST_DATE; Int32 fields only if in the named list; Double fields unless
    /// excluded. All other types return false.
    /// </summary>
    public static bool IsAnExpressionField(ActiveField field)
    {
      // TREND is a string field that is not in the SYMBOL list, so it is let in before the type
      // checks.
      if (field == TREND)
      {
        return true;
      }
      // field.Type is read with no null check, so a null field throws here once it fails the TREND
      // comparison.
      if (field.Type == typeof(Price))
      {
        return true;
      }
      // For example, SYMBOL returns true, while DESCRIPTION or EXPIRATION return false.
      if (field.Type == typeof(String) || field.Type == typeof(DateTime))
      {
        if (field == SYMBOL || field == LAST_TIME || field == LAST_DATE)
        {
          return true;
        }
        return false;
      }
      // Among the fields named in this branch only OPEN_INT is constructed with Int32 above.
      // VOLUME, BID_VOLUME, ASK_VOLUME and TRADE_SIZE are constructed with typeof(System.Double),
      // so they reach the next branch instead, which also returns true for them.
      if (field.Type == typeof(int))
      {
        if (field == VOLUME || field == OPEN_INT || field == BID_VOLUME || field == ASK_VOLUME || field == TRADE_SIZE)
        {
          return true;
        }
        return false;
      }
      // For example, DELTA or VWAP return true, while YIELD and COUPON return false.
      // PLATTS_CURRENCY and PLATTS_PRICEX, both Double, also return false.
      if (field.Type == typeof(double))
      {
        if (field == YIELD || field == COUPON || field == PLATTS_CURRENCY || field == PLATTS_PRICEX)
        {
          return false;
        }
        return true;
      }
      // Boolean, Byte, SByte, Int64, RString, object and the other types reach this line.
      return false;
    }

    /// <summary>
    /// Hash lookup on reference equality unless ActiveField overrides Equals; true by default for
    /// VOLUME, AVERAGE_VOLUME, SHARES and MARKET_CAP.
    /// </summary>
    public static bool IsVariablePrecisionField(ActiveField field)
    {
      return ourVariablePrecisionFields.Contains(field);
    }

    /// <summary>
    /// Write-only. Assigning replaces the whole set, and null leaves it empty, so
    /// IsVariablePrecisionField then returns false for every field.
    /// </summary>
    public static ActiveField[] VariablePrecisionFields
    {
      set
      {
        ourVariablePrecisionFields.Clear();
        if (value != null)
        {
          foreach (ActiveField field in value)
          {
            ourVariablePrecisionFields.Add(field);
          }
        }
      }
    }

    /// <summary>
    /// Returns names in the same order as the input, one for one. A null array or a null entry
    /// throws.
    /// </summary>
    public static String[] GetFieldNames(ActiveField[] fields)
    {
      String[] fieldNames = new String[fields.Length];
      for (int i = 0; i < fields.Length; i++)
      {
        fieldNames[i] = fields[i].Name;
      }
      return fieldNames;
    }

    /// <summary>
    /// True only for 1, 20, 34, 37 and 38. For example, CATEGORY_FUTURE (2) and CATEGORY_UNDEFINED
    /// return false.
    /// </summary>
    public static bool IsStockBasedCategory(int category)
    {
      return category == CATEGORY_STOCK || category == CATEGORY_NSTOCK || category == CATEGORY_ETF || category == CATEGORY_CEF || category == CATEGORY_CANETF;
    }

    /// <summary>
    /// Reference comparison against eight members. FM_PERCENT_CHANGE, QTD_PERCENT_CHANGE and the
    /// other month-range percent fields are not listed and return false.
    /// </summary>
    public static bool IsPercentField(ActiveField field)
    {
      return field == StandardActiveFields.PERCENT_CHANGE || field == StandardActiveFields.PERCENT_IN_RANGE || field == StandardActiveFields.YEARLY_PERCENT_IN_RANGE ||
          field == StandardActiveFields.FORMT_PERCENT_CHANGE ||
          field == StandardActiveFields.MTD_PERCENT_CHANGE ||
          field == StandardActiveFields.YTD_PERCENT_CHANGE ||
          field == StandardActiveFields.MARK_PRICE_CHANGE ||
          field == StandardActiveFields.FW_PERCENT_CHANGE;
    }

    /// <summary>
    /// Gives the sentinel for an unset value of the field's type: Price.undefined for Price and
    /// Double, Price.undefinedInt for Int32, DateTime.MinValue for DateTime and an empty string for
    /// String. Every other type, including Int64, Boolean and Byte, gets null.
    /// </summary>
    public static object GetUndefinedValueFor(ActiveField field)
    {
      // Double fields share the Price sentinel. Callers comparing a Double field's value against
      // this result compare against Price.undefined, not a double.
      if (field.Type == typeof(Price) || field.Type == typeof(System.Double))
      {
        return Price.undefined;
      }
      if (field.Type == typeof(System.Int32))
      {
        return Price.undefinedInt;
      }
      if (field.Type == typeof(DateTime))
      {
        return DateTime.MinValue;
      }
      if (field.Type == typeof(String))
      {
        return "";
      }
      return null;
    }

    /// <summary>
    /// Reads a comma-separated list of field names from the properties, trims each and resolves it
    /// through GetActiveFieldForName. Unknown names are skipped. It returns null both when the
    /// property is missing or empty and when no name resolves, never an empty list.
    /// </summary>
    private static List<ActiveField> getFieldListFromProperty(JavaProperties props, string propertyName)
    {
      // The default of an empty string sends a missing property down the same path as an empty
      // one.
      string fieldNamesToRemove = props.GetProperty(propertyName, "");
      if (!string.IsNullOrEmpty(fieldNamesToRemove))
      {
        var fieldsToRemove = new List<ActiveField>();
        // Unlike GetActiveFieldsForNames, empty entries are dropped and the Trim below removes
        // spaces. For example, " Last , ,High" resolves to LAST and HIGH if those names exist.
        var fieldNames = fieldNamesToRemove.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var fieldName in fieldNames)
        {
          // Names resolve only against fields known when this runs. A field that arrives later
          // through a setter cannot be excluded by this call.
          var af = GetActiveFieldForName(fieldName.Trim());
          if (af != null)
          {
            fieldsToRemove.Add(af);
          }
        }
        if (fieldsToRemove.Count > 0)
        {
          return fieldsToRemove;
        }
      }

      return null;
    }

    /// <summary>
    /// Reads the "fieldstoremove" property and, if any name resolves, replaces the exclusion set
    /// with those fields. When nothing resolves, the existing exclusions are left untouched.
    /// </summary>
    public static void ExcludeFields(JavaProperties props)
    {
      // exclude fields from field exclusion list from properties
      var fieldsToRemove = getFieldListFromProperty(props, "fieldstoremove");

      if (fieldsToRemove != null && fieldsToRemove.Count > 0)
      {
        // Replacing rather than adding also drops fields earlier marked by AppendUnknownField or
        // ExcludeFields(IEnumerable). The LRT, CCS and FactSet setters run inside this call and
        // notify listeners.
        setExcludedFields(fieldsToRemove);
        // Rebuilds once more after the setters. This final rebuild sends no notification, but
        // listeners were already told by the setters.
        ConstructAllFieldsList();
      }
    }

    /// <summary>
    /// Adds fields to the exclusions and rebuilds AllFields without notifying listeners directly. A
    /// null sequence is ignored, but an empty one reaches addExcludedFields' empty case and clears
    /// every existing exclusion.
    /// </summary>
    public static void ExcludeFields(IEnumerable<ActiveField> fields)
    {
      if (fields == null)
      {
        return;
      }
      // ToList takes a snapshot, so the caller's sequence is enumerated exactly once here.
      addExcludedFields(fields.ToList());
      ConstructAllFieldsList();
    }

    /// <summary>
    /// Reads "currency.nonconvert" and marks each resolved field as not currency-convertible.
    /// Entries are resolved by field Name through GetActiveFieldsForNames, case-insensitively, not
    /// by display name.
    /// </summary>
    public static void ChangeConvertableFlags(JavaProperties props)
    {
      // Make the following fields not convertible, is a comma separated list of field display names.:
      String fieldsDisplayNames = props.GetProperty("currency.nonconvert", "");
      // An empty or missing property changes no flags. Flags that earlier calls set to false are
      // never set back to true here.
      SetFieldCurrencyConvertableFlag(fieldsDisplayNames);
    }

    /// <summary>
    /// Resolves the names untrimmed, so a list like "Last, High" affects only entries that match
    /// exactly after lower-casing. Unresolved names are skipped.
    /// </summary>
    private static void SetFieldCurrencyConvertableFlag(String currencyNonConvertableFields)
    {
      if (string.IsNullOrEmpty(currencyNonConvertableFields))
      {
        //None are set to false
        return;
      }

      var af = GetActiveFieldsForNames(currencyNonConvertableFields);
      foreach (var field in af)
      {
        // Changes the shared field object, so the flag applies wherever that field is used,
        // including every set that holds it.
        field.CurrencyConvertable = false;
      }
    }

  }
}
