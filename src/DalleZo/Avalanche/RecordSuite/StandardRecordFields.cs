/*
 * Defines a fixed catalog of shared RecordField objects, each built once during type
 * initialization from a name, an abbreviation, sometimes a third string, a value Type and
 * sometimes a trailing bool. The All property gathers every public static field declared here as
 * RecordField through reflection and caches the resulting array on its first read. Adding a new
 * public static readonly RecordField to this class is therefore enough for it to appear in All,
 * with no list to update by hand. IsFieldInverseUoMLogic singles out two of these shared objects
 * by comparing with ==. Static initializers run in declaration order, which matters for every
 * field whose flag is read from IS_DEBUG.
 */
using System;
using DalleZo.Utility;
using System.Drawing;


namespace DalleZo.Avalanche.RecordSuite {
	/// <summary>
	/// Abstract and holding only static members, so it is never instantiated and acts as a
	/// container for the shared field objects. A subclass can read IS_DEBUG, but public static
	/// RecordField fields declared on a subclass do not appear in All, because the reflection query
	/// is made on this exact type without flattening the hierarchy.
	/// </summary>
	public abstract class StandardRecordFields {
		/// <summary>
		/// Several field initializers below pass this value as their trailing flag, including
		/// CONDITION_FLAG, OPT_FLAGS, IS_YIELD_BASED, BASECODE and FORWARD_TIME. Static
		/// initializers run in textual order, so this declaration must stay above every field that
		/// reads it. If it were moved below them, those fields would see the default false whatever
		/// value is written here. Being protected and a bool, it never enters All.
		/// </summary>
		static readonly protected bool IS_DEBUG = false;

        #region  Method(s)
        /// <summary>
        /// Builds the array behind All by scanning this type's public static fields and keeping
        /// those declared exactly as RecordField. It is called only from the All getter, and
        /// reading a static member first runs the type initializer, so every value read back is an
        /// instance that has already been constructed.
        /// </summary>
        static private RecordField[] GetAllDefinedStandardRecordFields() {
            // Collects matches in the order reflection reports them. The runtime does not promise
            // that this follows declaration order, so callers of All should not rely on an
            // element's position.
            System.Collections.ArrayList _list = new System.Collections.ArrayList();
            System.Type _typeOfHost = typeof(StandardRecordFields);
            System.Type _typeOfRecordField = typeof(RecordField);
            // Static | Public limits the scan to public static fields, so the private cache field
            // and the protected IS_DEBUG are left out at this step. Instance fields are not
            // requested at all.
            System.Reflection.FieldInfo[] fieldinfos = _typeOfHost.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            foreach (System.Reflection.FieldInfo rfieldinfo in fieldinfos) {
                // This is an exact type comparison, not an assignability check, so a field
                // declared as a RecordField subclass or as RecordField[] is skipped. For example,
                // LAST passes this test, while IS_DEBUG, being a bool, would fail it even if it
                // were made public.
                if (rfieldinfo.FieldType == _typeOfRecordField) {
                    // GetValue(null) reads a static field without an instance. It returns the
                    // reference held by the field, so each entry in All is the same object as
                    // LAST, HIGH and the rest.
                    _list.Add(rfieldinfo.GetValue(null));
                }
            }
            // ToArray(Type) produces a real RecordField[], which makes the cast valid. With no
            // matching fields it would return an empty array rather than null, and All would cache
            // that like any other result.
            return (RecordField[])_list.ToArray(typeof(RecordField));
        }

        /// <summary>
        /// Returns true only for VOLUME and OPEN_INT, by comparing the argument with == against
        /// those two shared objects. For example, IsFieldInverseUoMLogic(VOLUME) is true, while
        /// IsFieldInverseUoMLogic(VOLUME_0) is false, and so are ACC_VOLUME, UNADJUSTED_VOLUME and
        /// OPEN_INT_0. Membership does not follow from a field's type or flag, so any other field
        /// that needs this treatment has to be added to the expression by hand.
        /// </summary>
        static public bool IsFieldInverseUoMLogic(RecordField field) {
            return field == VOLUME || field == OPEN_INT;
        }
        #endregion Method(s)

        #region PropertyHntry(s)
        /// <summary>
        /// The first read pays for one reflection pass, and later reads return the cached array.
        /// The same array object is handed to every caller, so writing into its elements changes
        /// what all later readers of All see.
        /// </summary>
        static public RecordField[] All {
            get {
                // null serves as the not-yet-built marker. GetAllDefinedStandardRecordFields
                // cannot return null, so after the first successful build this branch is skipped.
                if (myAllDefinedStandardRecordFields == null) {
                    myAllDefinedStandardRecordFields =  GetAllDefinedStandardRecordFields();
                }
                return myAllDefinedStandardRecordFields;
            }
        }
        /// <summary>
        /// Cache for All. Nothing reads All during type initialization, so the cache stays null
        /// until a caller first asks for it. Being private and typed RecordField[], it is excluded
        /// by the very scan whose result it holds.
        /// </summary>
        static private RecordField[] myAllDefinedStandardRecordFields = null;
        #endregion Property(s)

		#region FIELD(s)

		/// <summary>
		/// The two status fields have underscore-wrapped names and abbreviations and pass false as
		/// the trailing flag. They are ordinary public static RecordField fields, so they appear in
		/// All next to the market-data fields.
		/// </summary>
		public readonly static RecordField STATUS_CODE = new RecordField("_StatusCode_", "_SC_", typeof(int), false);
		public readonly static RecordField STATUS_DESCRIPTION = new RecordField("_StatusDescription_", "_SD_", typeof(string), false);
		/// <summary>
		/// Most price fields from here on use the three-argument constructor with typeof(Price) and
		/// omit the trailing flag that other fields pass explicitly. Whatever the omitted argument
		/// amounts to is decided inside RecordField. The Type argument varies by field: Price here,
		/// DateTime for LAST_TIME, and Date for EXPIRATION.
		/// </summary>
		public readonly static RecordField LAST       = new RecordField("Last",   "L", typeof(Price));
		public readonly static RecordField HIGH       = new RecordField("High",   "Hi", typeof(Price));
		public readonly static RecordField LOW        = new RecordField("Low",    "Lo", typeof(Price));
		public readonly static RecordField ASK        = new RecordField("Ask",    "A", typeof(Price));
		public readonly static RecordField BID        = new RecordField("Bid",    "B", typeof(Price));
		/// <summary>
		/// The numbered 1 to 3 slots for price, bid and ask are separate fields, one per slot. They
		/// line up with PREV1_TIME to PREV3_TIME and PREV_WHO1 to PREV_WHO3 further down, so adding
		/// a fourth slot means declaring new fields in each series.
		/// </summary>
		public readonly static RecordField PREV1      = new RecordField("Prev1",  "P1", typeof(Price));
		public readonly static RecordField PREV2      = new RecordField("Prev2",  "P2", typeof(Price));
		public readonly static RecordField PREV3      = new RecordField("Prev3",  "P3", typeof(Price));
		public readonly static RecordField PREVBID1   = new RecordField("PrvBid1","PB1", typeof(Price));
		public readonly static RecordField PREVBID2   = new RecordField("PrvBid2","PB2", typeof(Price));
		public readonly static RecordField PREVBID3   = new RecordField("PrvBid3","PB3", typeof(Price));
		public readonly static RecordField PREVASK1   = new RecordField("PrvAsk1","PA1", typeof(Price));
		public readonly static RecordField PREVASK2   = new RecordField("PrvAsk2","PA2", typeof(Price));
		public readonly static RecordField PREVASK3   = new RecordField("PrvAsk3","PA3", typeof(Price));
		public readonly static RecordField OPEN       = new RecordField("Open",   "O", typeof(Price));
		public readonly static RecordField OPEN2      = new RecordField("Open2",  "O2", typeof(Price));
		public readonly static RecordField CLOSE      = new RecordField("Close",  "C", typeof(Price));
		public readonly static RecordField CLOSE2     = new RecordField("Close2", "C2", typeof(Price));
		public readonly static RecordField SUSPEND1   = new RecordField("Susp1", "s1", typeof(Price));
		public readonly static RecordField SUSPEND2   = new RecordField("Susp2", "s2", typeof(Price));
		public readonly static RecordField RESUME1    = new RecordField("Resm1", "r1", typeof(Price));
		public readonly static RecordField RESUME2    = new RecordField("Resm2", "r2", typeof(Price));
		public readonly static RecordField PREV_SETTLE = new RecordField("OldSet", "PS", typeof(Price));
		/// <summary>
		/// Paired with PREV_SETTLE above, but with different forms: the price uses Price and omits
		/// the flag, while the time uses DateTime and passes false.
		/// </summary>
		public readonly static RecordField PREV_SETTLETIME = new RecordField("PrevSettleTime", "PrevSetTime", typeof(DateTime), false);
		/// <summary>
		/// Volume is a base-0 statistic (market start=0) 
		/// Out of lots is not considered
		/// Used commonly for IRS as volume is calculated as an accumulated high-low over a set period of time
		/// </summary>
		/// <remarks>The purpose of VOLUME_0...is two-fold:
		/// 1) Another view of the data.  If some strange case emerged where a representation of base-0 is desired, that is what this field provides.
		/// 2) Much faster for some studies to get volume as an int64 rather than a double.</remarks>
		public readonly static RecordField VOLUME     = new RecordField("Volume", "V", typeof(double));
		/// <summary>
		/// OPEN_INT is declared as int and VOLUME as double. Despite the different types, these two
		/// are the only fields for which IsFieldInverseUoMLogic returns true.
		/// </summary>
		public readonly static RecordField OPEN_INT   = new RecordField("Open Interest", "OI", typeof(int));
		/// <summary>
		/// VOLUME_0 uses Int64 where VOLUME uses double. Neither VOLUME_0 nor OPEN_INT_0 is
		/// recognized by IsFieldInverseUoMLogic.
		/// </summary>
		public readonly static RecordField VOLUME_0   = new RecordField("Volume0", "V0", typeof(Int64), false);
		public readonly static RecordField OPEN_INT_0 = new RecordField("OpenInt0", "OI0", typeof(int), false);  // Base0 adjusted to 0 if negative
		/// <summary>
		/// EXPIRATION uses Date, a different type from the System.DateTime used by LAST_TIME and
		/// PREV1_TIME to PREV3_TIME. Values of one cannot be supplied where the other is declared.
		/// </summary>
		public readonly static RecordField EXPIRATION = new RecordField("Exp",    "Et", typeof(Date));
		public readonly static RecordField LAST_TIME =  new RecordField("Time",   "t", typeof(DateTime));
		public readonly static RecordField PREV1_TIME = new RecordField("PrvTm1", "P1t", typeof(DateTime));
		public readonly static RecordField PREV2_TIME = new RecordField("PrvTm2", "P2t", typeof(DateTime));
		public readonly static RecordField PREV3_TIME = new RecordField("PrvTm3", "P3t", typeof(DateTime));
		public readonly static RecordField YIELD      = new RecordField("Yield",  "Y", typeof(double));
		public readonly static RecordField ISSUE      = new RecordField("Issue",  "Iss", typeof(DateTime), false);
		public readonly static RecordField COUPON     = new RecordField("Coupon", "Coupon", typeof(double));
		/// <summary>
		/// CONDITION_FLAG (int) and its string twin CONDITION_FLAG_DEBUG both take IS_DEBUG as the
		/// trailing flag. Changing IS_DEBUG therefore switches them together with OPT_FLAGS, the
		/// IS_* option booleans, IS_BIDASKMORECURRENT, IS_BIDASKLESSCURRENT, BASECODE and
		/// FORWARD_TIME.
		/// </summary>
		public readonly static RecordField CONDITION_FLAG = new RecordField("CondCode", "Cond", typeof(int), IS_DEBUG);
		public readonly static RecordField CONDITION_FLAG_DEBUG = new RecordField("CondCodeDebug", "CondDbg", typeof(string), IS_DEBUG);
		public readonly static RecordField IS_SETTLE  = new RecordField("IsSettle", "Stl", typeof(bool), false);
		public readonly static RecordField IS_FAST_MARKET   = new RecordField("IsFastMarket", "FM", typeof(bool), false);
		public readonly static RecordField NEW_SETTLE  = new RecordField("NewSettle", "NewSet", typeof(Price));
		public readonly static RecordField NEW_SETTLE_TIME = new RecordField("NewSettleTime", "NewSetTime", typeof(DateTime));
		public readonly static RecordField SETTLE_CHANGE  = new RecordField("SettleChg", "SChg", typeof(Price));
		public readonly static RecordField BID_SIZE   = new RecordField("Bid Size", "BS", typeof(double));
		public readonly static RecordField ASK_SIZE   = new RecordField("Ask Size", "AS", typeof(double));
		public readonly static RecordField PLATTS_FREQ = new RecordField("PlFreq", "PFr", typeof(string), false);
		public readonly static RecordField PLATTS_CURRENCY = new RecordField("PlCurrency", "PCr", typeof(string), false);
		public readonly static RecordField PLATTS_UNITS = new RecordField("PlUnits", "PUn", typeof(string), false);
		public readonly static RecordField PLATTS_CATEGORY = new RecordField("PlCategory", "PCt", typeof(string), false);
		// Note that this can be either NEWPLATTS->a cumulative value of more than one PlattsEntry or true PlattsEntry->single value from a PlattsEntry
		// The same holds true for its changed equivalent.
		public readonly static RecordField PLATTS_INDEX   = new RecordField("PlIndex", "PIn", typeof(int), false);
		/// <summary>
		/// The Pl-prefixed group is split by type: frequency, currency, units and category are
		/// strings, while both index fields are int. The index change field further down is int as
		/// well. All of them pass false.
		/// </summary>
		public readonly static RecordField PLATTS_YINDEX  = new RecordField("PlYIndex", "PYI", typeof(int), false);
		public readonly static RecordField PREV_OPEN = new RecordField("PrevOpen", "PO", typeof(Price));
		public readonly static RecordField PREV_HIGH = new RecordField("PrevHigh", "PH", typeof(Price));
		public readonly static RecordField PREV_LOW  = new RecordField("PrevLow", "PL", typeof(Price));
		/// <summary>
		/// TRADE_SIZE is the only field here that passes true explicitly. Whether that matches the
		/// three-argument form used by the other double fields depends on RecordField's overloads,
		/// so swapping one form for the other should not be assumed to change nothing.
		/// </summary>
		public readonly static RecordField TRADE_SIZE  = new RecordField("TradeSize", "Tsz", typeof(double), true);
		/// <summary>
		/// This would have usually been called "Forward Symbol", but the "Forward" is reserved within Avalanche
		/// for signifying the data stream time. (Beast v2.12.4)
		/// </summary>
        public readonly static RecordField FORWARD_SYMBOL = new RecordField("Symbol2", "Symbol2", typeof(string), false);

        /// <summary>
        /// The strike is kept in two fields of different types: STRIKE as Price without a flag, and
        /// RAW_STRIKE as int passing false.
        /// </summary>
        public readonly static RecordField STRIKE = new RecordField("Strike", "X", typeof(Price));
        public readonly static RecordField RAW_STRIKE = new RecordField("RawStrike", "RawX", typeof(int), false);
		public readonly static RecordField EXCHANGE = new RecordField("Exchange", "Ex", typeof(string));
        public readonly static RecordField DESCRIPTION = new RecordField("Description", "Dsk", typeof(string));
        public readonly static RecordField UPDATE_NUMBER = new RecordField("UpdateNum", "Upn", typeof(int), false);
		public readonly static RecordField ROOT = new RecordField("Root", "Rt", typeof(string), false);
		/// <summary>
		/// TYPE is declared with InstrumentType, while RTS_INSTRUMENT_TYPE further down is an int
		/// field named "InstrumentType". Despite the similar text, they are separate entries in
		/// All.
		/// </summary>
		public readonly static RecordField TYPE = new RecordField("Type", "Tp", typeof(InstrumentType));
        public readonly static RecordField DELAY = new RecordField("Delay", "Dy", typeof(int));
        //contributor codes are strings in beast
		public readonly static RecordField CONTRIBUTOR = new RecordField("Contributor", "W", typeof(string), false);
		/// <summary>
		/// Three numbered string slots, each passing false. They follow the same 1 to 3 numbering
		/// as the previous price and time series.
		/// </summary>
		public readonly static RecordField PREV_WHO1 = new RecordField("PrCntrb1", "PW1", typeof(string), false);
		public readonly static RecordField PREV_WHO2 = new RecordField("PrCntrb2", "PW2", typeof(string), false);
		public readonly static RecordField PREV_WHO3 = new RecordField("PrCntrb3", "PW3", typeof(string), false);
        public readonly static RecordField CONTRIBUTOR_SHORT = new RecordField("ContribShort", "WS", typeof(string), false);
		/// <summary>
		/// DTE_TD's name and abbreviation both contain a space, and both fields are int in the
		/// three-argument form. The name strings are passed to RecordField exactly as written.
		/// </summary>
		public readonly static RecordField DTE = new RecordField("DTE", "DTE", typeof(int));
		public readonly static RecordField DTE_TD   = new RecordField("DTE TD", "DTE TD", typeof(int));
		public readonly static RecordField UND_INSTRUMENT   = new RecordField("Underlying", "Und", typeof(string));
		/// <summary>
		/// OPT_FLAGS is int and OPT_FLAGS_DEBUG is its string twin. Like the condition pair, both
		/// take IS_DEBUG, as do three of the four bool option fields that follow; IS_PUT passes
		/// false instead.
		/// </summary>
		public readonly static RecordField OPT_FLAGS = new RecordField("OptFlags", "OpF", typeof(int), IS_DEBUG);
		public readonly static RecordField OPT_FLAGS_DEBUG = new RecordField("OptFlagsDebug", "OpFDbg", typeof(string), IS_DEBUG);
		public readonly static RecordField IS_PUT = new RecordField("IsPut", "Put", typeof(bool), false);
		public readonly static RecordField IS_YIELD_BASED = new RecordField("IsYield", "Yld", typeof(bool), IS_DEBUG);
		public readonly static RecordField IS_DTE_USES_TRDAYS = new RecordField("IsDTETr", "TrD", typeof(bool), IS_DEBUG);
		public readonly static RecordField IS_TRUNCATED_QUARTERS_STRIKE = new RecordField("IsTQStrike", "TQStr", typeof(bool), IS_DEBUG);

		//Calculated fields
		public readonly static RecordField BASE = new RecordField("Base", null, typeof(string), false);
		/// <summary>
		/// BASE, just above, is the only field in this class built with a null abbreviation. Code
		/// that walks All and reads abbreviations has to allow for null. TREND and SPEC are string
		/// fields passing false.
		/// </summary>
		public readonly static RecordField TREND = new RecordField("Chart Trend", "CTr", typeof(string), false);
		public readonly static RecordField SPEC = new RecordField("Spec",  "SP", typeof(string), false);
		/// <summary>
		/// This is here because of the KitParser requiring all fields to have more than 2 character long abbreviations.  This is really a cover "DE" that Avalanche uses for "Delivery", which is impmented via a string in the "Root".  
		/// </summary>
		/// <calculated />
        public readonly static RecordField DELIVERY = new RecordField("Delivery", "DE", typeof(string));
		/// <summary>
		/// BID_ASK is typed string even though BID and ASK are Price.
		/// </summary>
		public readonly static RecordField BID_ASK = new RecordField("Bid-Ask", "BA", typeof(string), false);
		/// <summary>
		/// SYMBOL and DISPSYMBOL use SymbolName, while FORWARD_SYMBOL and ROOT are plain strings.
		/// </summary>
		public readonly static RecordField SYMBOL = new RecordField("Symbol", "Sym", typeof(SymbolName));
        public readonly static RecordField DISPSYMBOL = new RecordField("DispSymbol", "DSym", typeof(SymbolName));
		/// <summary>
		/// NET_CHANGE is Price but PERCENT_CHANGE is double. Compare FORMT_PERCENT_CHANGE further
		/// down, which is a Price.
		/// </summary>
		public readonly static RecordField NET_CHANGE = new RecordField("Change", "Ch", typeof(Price));
		public readonly static RecordField PERCENT_CHANGE = new RecordField("%Change", "PCh", typeof(double));
		public readonly static RecordField DATE = new RecordField("Date", "Dt", typeof(Date));
		public readonly static RecordField MIDPOINT = new RecordField("Midpoint", "MPt", typeof(Price));
        public readonly static RecordField PREV_MIDPOINT = new RecordField("PrMidpoint", "PMp", typeof(Price), false); 
        public readonly static RecordField MIDPOINT_CHANGE = new RecordField("MidpointChg", "MpC", typeof(Price), false); 
        public readonly static RecordField PLATTS_INDEX_CHANGE = new RecordField("PlIndexChg", "PIC", typeof(int), false); 
		public readonly static RecordField RANGE = new RecordField("Range", "Rng", typeof(Price));
		public readonly static RecordField RECENT = new RecordField("Recent", "Rct", typeof(Price));
		public readonly static RecordField IS_ESTIMATED_VOLUME = new RecordField("VolEstimated", "VE", typeof(bool), false);
		public readonly static RecordField IS_ESTIMATED_OPEN_INTEREST = new RecordField("OIEst", "OIE", typeof(bool), false);

		/// <summary>
		/// The option month comes in two forms, an int and a string letter, and the year is an int.
		/// All three pass false.
		/// </summary>
		public readonly static RecordField OPTION_MONTH = new RecordField("OptionMonth", "OptM", typeof(int), false);
		public readonly static RecordField OPTION_MONTH_LETTER = new RecordField("OptionMonthLetter", "OptML", typeof(string), false);
		public readonly static RecordField OPTION_YEAR = new RecordField("OptionYear", "OptY", typeof(int), false);
        /// <summary>
        /// The abbreviation "FS Tm" contains a space, like several abbreviations further down. It
        /// is stored exactly as written.
        /// </summary>
        public readonly static RecordField DATA_STREAM_TIME = new RecordField("DataStreamTime", "FS Tm", typeof(DateTime), false);
		// added a denormalized copy of the data in IStaticData to save the search up the hierarchy last time
		public readonly static RecordField EXPIRED = new RecordField("Expired", "Exprd", typeof(bool), false);
		/// <summary>
		/// The four exchange fields are plain strings in the three-argument form.
		/// </summary>
		public readonly static RecordField LISTEXCHANGE = new RecordField("ListExchange", "ListEx", typeof(string));
		public readonly static RecordField BIDEXCHANGE = new RecordField("BidExchange", "BidEx", typeof(string));
		public readonly static RecordField ASKEXCHANGE = new RecordField("AskExchange", "AskEx", typeof(string));
		public readonly static RecordField TRADEEXCHANGE = new RecordField("TradeExchange", "TradeEx", typeof(string));
		public readonly static RecordField TICK = new RecordField("Tick", "Tick", typeof(string));
		public readonly static RecordField TRADEPRICE = new RecordField("TradePrice", "Trade", typeof(Price));
		/// <summary>
		/// BIDTICK is the only char-typed field in the class, and it passes false.
		/// </summary>
		public readonly static RecordField BIDTICK = new RecordField("BidTick", "BidT", typeof(char), false);

		/// <summary>
		/// From UPC to ISUNPRICEDASK the fields are bool. Some pass false and others omit the flag,
		/// so both constructor forms are mixed within this one group.
		/// </summary>
		public readonly static RecordField UPC = new RecordField("UPC", "UPC", typeof(bool), false);
		public readonly static RecordField ISFUTURE = new RecordField("Future", "Future", typeof(bool));
		public readonly static RecordField ISLOWCOST = new RecordField("LowCost", "LowCost", typeof(bool), false);
		public readonly static RecordField ISFREE = new RecordField("Free", "Free", typeof(bool), false);
		public readonly static RecordField ISOPTION = new RecordField("Option", "Option", typeof(bool));
		/// <summary>
		/// ISTRADE's name and abbreviation are both "Trade", the same text as TRADEPRICE's
		/// abbreviation just above. They remain two distinct entries in All.
		/// </summary>
		public readonly static RecordField ISTRADE = new RecordField("Trade", "Trade", typeof(bool));
		public readonly static RecordField ISQUOTE = new RecordField("Quote", "Quote", typeof(bool));
		public readonly static RecordField ISREALTIMEBID = new RecordField("RTBid", "RTBid", typeof(bool));
		public readonly static RecordField ISREALTIMEASK = new RecordField("RTAsk", "RTAsk", typeof(bool));
		public readonly static RecordField ISSNAPSHOT = new RecordField("Snapshot", "Snpsht", typeof(bool));
		public readonly static RecordField ISREADY = new RecordField("Ready", "Rdy", typeof(bool));
		public readonly static RecordField ISLASTVALID = new RecordField("LastValid", "LastValid", typeof(bool));
		public readonly static RecordField ISINTERNATIONAL = new RecordField("International", "Intl", typeof(bool));
		public readonly static RecordField ISFORMT = new RecordField("Formt", "Formt", typeof(bool), false);
		public readonly static RecordField ISREALTIME = new RecordField("RealTime", "RT", typeof(bool));
		public readonly static RecordField ISBIDWANTED = new RecordField("BidWanted",    "BidWntd", typeof(bool), false);
		public readonly static RecordField ISASKWANTED = new RecordField("AskWanted",    "AskWntd", typeof(bool), false);
		public readonly static RecordField ISUNPRICEDBID = new RecordField("UnpricedBid", "UnprBid", typeof(bool), false);
		public readonly static RecordField ISUNPRICEDASK = new RecordField("UnpricedAsk", "UnprAsk", typeof(bool), false);
		public readonly static RecordField DATACHANGETIME = new RecordField("DataChangeTime", "ChgTime", typeof(DateTime));
		public readonly static RecordField COMPANYNAME = new RecordField("CompanyName", "Company", typeof(string));
		public readonly static RecordField ASSETS = new RecordField("Assets", "Assets", typeof(double), false);
		public readonly static RecordField AVERAGE_VOLUME = new RecordField("AverageVolume", "AvgVol", typeof(double));
		public readonly static RecordField CURRENCY_CODE = new RecordField("CurrencyCode", "CurrCode", typeof(string));
		public readonly static RecordField CUSIP = new RecordField("CUSIP", "CUSIP", typeof(string));
		public readonly static RecordField KASSAPRICE = new RecordField("KASSAPrice", "KASSA", typeof(Price), false);
        public readonly static RecordField MATURITY = new RecordField("Maturity", "Mat", typeof(int), false);
        public readonly static RecordField MATURITY_DATE = new RecordField("MaturityDate", "MatDate", typeof(Date));
		/// <summary>
		/// The mid-price pair uses the constructor that takes three strings before the Type, as do
		/// ACC_VOLUME, BID_TIME, ASK_TIME, RECENT_PLUS_BLOCK and the last-trade-type fields. The
		/// third string is passed to RecordField and is not read anywhere in this class.
		/// </summary>
		public readonly static RecordField BA_MID_PRICE                 = new RecordField( "BA Mid Price",                    "BAMid",     "MidPrice",                      typeof(Price));
		public readonly static RecordField BA_MID_PRICE_CHANGE          = new RecordField( "BA Mid Price Change",             "BAMidChg",  "MidPriceChange",                typeof(Price));

		// tronrecord fields
		public readonly static RecordField NAV = new RecordField("NAV", "NAV", typeof(double));
		public readonly static RecordField SOES_SIZE = new RecordField("SOESSize", "SOES", typeof(double), false);
		public readonly static RecordField CDATE = new RecordField("ChangeDate", "ChgDate", typeof(string));
		public readonly static RecordField SETTLEMENT = new RecordField("Settle", "Settle", typeof(Price));
		public readonly static RecordField SETTLEMENTTIME = new RecordField("SettleTime", "SetTime", typeof(DateTime));
		public readonly static RecordField YIELD_7DAY = new RecordField("Yield7Day", "Yield7d", typeof(double), false);
		public readonly static RecordField YIELD_7DAY_EFF = new RecordField("Eff7DayYield", "EffYield7d", typeof(double), false);
		public readonly static RecordField FORMT = new RecordField("ExtHours", "ExtHours", typeof(double));
		public readonly static RecordField CURRENT_TRADING_DAY = new RecordField("TradingDay", "TD", typeof(Date));
		public readonly static RecordField CALL_OR_PUT = new RecordField("C/P", "C/P", typeof(string), false);
		public readonly static RecordField CATEGORY_CODE = new RecordField("CategoryCode", "CatCode", typeof(string));
		public readonly static RecordField SUBCATEGORY_CODE = new RecordField("SubcategoryCode", "SubCatCode", typeof(string));
		public readonly static RecordField UPDATE_TIME                  = new RecordField("UpdTime", "TUpd", typeof(DateTime));		
        /// <summary>
        /// ACC_VOLUME is a double with a third string. Although it is a volume field,
        /// IsFieldInverseUoMLogic returns false for it.
        /// </summary>
        public readonly static RecordField ACC_VOLUME                   = new RecordField( "VolumeAccum", "VolAcc", "Cumulative Volume", typeof(double));

		public readonly static RecordField LAST_TRADE_TIME              = new RecordField( "Last Trade Time", "LTT", typeof(DateTime));
		/// <summary>
		/// IS_BIDASKMORECURRENT reuses "BA", the abbreviation already given to BID_ASK. Both it and
		/// IS_BIDASKLESSCURRENT take their flag from IS_DEBUG.
		/// </summary>
		public readonly static RecordField IS_BIDASKMORECURRENT         = new RecordField( "IsBidAskMoreCurrent", "BA", typeof(bool), IS_DEBUG);
		public readonly static RecordField IS_BIDASKLESSCURRENT         = new RecordField( "IsBidAskLessCurrent", "BAL", typeof(bool), IS_DEBUG);

		public readonly static RecordField OPEN_TIME                    = new RecordField( "OpenTime", "TOpn", typeof(DateTime));
		public readonly static RecordField MSTATUS                      = new RecordField( "MStatus", "MStat", typeof(int));
		/// <summary>
		/// The coded qualifier strings pass false, while the uncoded BID_QUALIFIERS, ASK_QUALIFIERS
		/// and LAST_QUALIFIERS that follow omit the flag. Both sets are strings, separate from the
		/// per-slot byte qualifiers further down.
		/// </summary>
		public readonly static RecordField BID_QUALIFIERS_CODED         = new RecordField( "BidQualifiersC", "BidQualC", typeof(string), false);
		public readonly static RecordField ASK_QUALIFIERS_CODED         = new RecordField( "AskQualifiersC", "AskQualC", typeof(string), false);
		public readonly static RecordField LAST_QUALIFIERS_CODED        = new RecordField( "LastQualifiersC", "LastQualC", typeof(string), false);
		public readonly static RecordField BID_QUALIFIERS               = new RecordField( "BidQualifiers",   "BidQual", typeof(string));
		public readonly static RecordField ASK_QUALIFIERS               = new RecordField( "AskQualifiers",   "AskQual", typeof(string));
		public readonly static RecordField LAST_QUALIFIERS              = new RecordField( "LastQualifiers",  "LastQual", typeof(string));
		public readonly static RecordField ASK_SEQNUM                   = new RecordField( "AskSeq", "ASeq", typeof(int), false);
		public readonly static RecordField BID_SEQNUM                   = new RecordField( "BidSeq", "BSeq", typeof(int), false);
		public readonly static RecordField LAST_SEQNUM                  = new RecordField( "LastSeq", "LSeq", typeof(int), false);
		public readonly static RecordField CONTRACTLOW                  = new RecordField( "ContractLow", "ContractLow", typeof(Price));
		public readonly static RecordField CONTRACTHIGH                 = new RecordField( "ContractHigh", "ContractHigh", typeof(Price));
		public readonly static RecordField CONTRACTLOWDATE              = new RecordField( "ContractLowDate", "ContractLowDate", typeof(Date));
		public readonly static RecordField CONTRACTHIGHDATE             = new RecordField( "ContractHighDate", "ContractHighDate", typeof(Date));
		public readonly static RecordField CONTRACTLOWVOLUME            = new RecordField( "ContractLowVolume", "ContractLowVolume", typeof(double));
		public readonly static RecordField CONTRACTHIGHVOLUME           = new RecordField( "ContractHighVolume", "ContractHighVolume", typeof(double));
		/// <summary>
		/// BASECODE's abbreviation "Base" is the same text as BASE's name. Its flag comes from
		/// IS_DEBUG.
		/// </summary>
		public readonly static RecordField BASECODE                     = new RecordField( "BaseCode", "Base", typeof(string), IS_DEBUG);
		public readonly static RecordField POINT_VALUE                  = new RecordField( "PointValue", "PVal", typeof(double));
		public readonly static RecordField MIN_MOVE                     = new RecordField( "MinMove", "MinMov", typeof(double));
		public readonly static RecordField MARKET                       = new RecordField( "Market", "Mkt", typeof(Price));
		public readonly static RecordField LAST_OR_SETTLE               = new RecordField( "LastOrSettle", "LoS", typeof(Price));
		public readonly static RecordField FRACTION_ID                  = new RecordField( "FractionID", "FracID", typeof(string));
		public readonly static RecordField UNIT                         = new RecordField( "Unit", "U", typeof(string));
		/// <summary>
		/// The name strings "Src" and "SrcName" differ from the identifiers KIT_ID and KIT_Name.
		/// Both are strings passing false.
		/// </summary>
		public readonly static RecordField KIT_ID                       = new RecordField( "Src", "Src", typeof(string), false);
		public readonly static RecordField KIT_Name                     = new RecordField( "SrcName", "SrcName", typeof(string), false);
		public readonly static RecordField ACCRUED_INTEREST             = new RecordField( "AccruedInt", "AccrInt", typeof(Price));
		/// <summary>
		/// BID_TIME and ASK_TIME pass a third string that differs from both the name and the
		/// abbreviation; for example, "Bid Time" goes with LastBidTime and LBT.
		/// </summary>
		public readonly static RecordField BID_TIME                     = new RecordField( "LastBidTime", "LBT", "Bid Time", typeof(DateTime));
		public readonly static RecordField ASK_TIME                     = new RecordField( "LastAskTime", "LAT", "Ask Time", typeof(DateTime));
		public readonly static RecordField ASK_SPREAD                   = new RecordField( "AskSpread", "ASpr", typeof(double));
		public readonly static RecordField BID_SPREAD                   = new RecordField( "BidSpread", "BSpr", typeof(double));
		public readonly static RecordField BENCHMARK_YIELD              = new RecordField( "BmrkYield", "BmrkYld", typeof(double));
		public readonly static RecordField BULLET_PRICE                 = new RecordField( "BulletPrice", "BulletPr", typeof(Price));
		public readonly static RecordField BULLET_YIELD                 = new RecordField( "BulletYield", "BulletYld", typeof(double));
		public readonly static RecordField CONVEXITY                    = new RecordField( "Convexity", "Convexity", typeof(double));
		public readonly static RecordField EFFECTIVE_DURATION           = new RecordField( "EffDuration", "EffDur", typeof(Price));
		public readonly static RecordField MID_SPREAD                   = new RecordField( "MidSpread", "MSpr", typeof(double));
		public readonly static RecordField MID_YIELD                    = new RecordField( "MidYield", "MYld", typeof(double));
		public readonly static RecordField REDEMPTION_PRICE             = new RecordField( "RedemptionPrice", "Redem", typeof(Price));
		public readonly static RecordField REDEMPTION_DATE              = new RecordField( "RedemptionDate", "RedemDt", typeof(Date));
		public readonly static RecordField SETTLEMENT_DATE              = new RecordField( "SettlementDate", "SDt", typeof(Date));
		public readonly static RecordField YIELD_TYPE                   = new RecordField( "YieldType", "YldType", typeof(string));
		public readonly static RecordField UNDERLYING_NAME              = new RecordField( "UnderlyingName", "Uname", typeof(string));
		public readonly static RecordField SOURCE_TICKER                = new RecordField( "IssuerTicker", "IssTicker", typeof(string));
		public readonly static RecordField RTS_INSTRUMENT_TYPE          = new RecordField( "InstrumentType", "InstrType", typeof(int));
		public readonly static RecordField ISIN                         = new RecordField( "ISIN", "ISIN", typeof(string));
		public readonly static RecordField SEDOL                        = new RecordField( "SEDOL", "SEDOL", typeof(string));
		public readonly static RecordField FIFTYTWO_HIGH                = new RecordField( "52Wk High", "52wkhi", typeof(Price));
		public readonly static RecordField FIFTYTWO_LOW                 = new RecordField( "52Wk Low", "52wklo", typeof(Price));
		public readonly static RecordField FIFTYTWO_H_DATE              = new RecordField( "52Wk H Date", "52wkhiDate", typeof(Date));
		public readonly static RecordField FIFTYTWO_L_DATE              = new RecordField( "52Wk L Date", "52wkloDate", typeof(Date));
		public readonly static RecordField ANNUAL_DIVIDEND              = new RecordField( "Annual Dividend", "AnnDiv", typeof(double));
		/// <summary>
		/// Qualifiers come as four byte slots each for last, bid, ask, FormT and mid, so a slot
		/// holds a value from 0 to 255. All of them use the three-argument form.
		/// </summary>
		public readonly static RecordField LAST_QUALIFIER_1             = new RecordField( "LastQualifier1", "LastQ1", typeof(byte));
		public readonly static RecordField LAST_QUALIFIER_2             = new RecordField( "LastQualifier2", "LastQ2", typeof(byte));
		public readonly static RecordField LAST_QUALIFIER_3             = new RecordField( "LastQualifier3", "LastQ3", typeof(byte));
		public readonly static RecordField LAST_QUALIFIER_4             = new RecordField( "LastQualifier4", "LastQ4", typeof(byte));
		public readonly static RecordField BID_QUALIFIER_1              = new RecordField( "BidQualifier1", "BidQ1", typeof(byte));
		public readonly static RecordField BID_QUALIFIER_2              = new RecordField( "BidQualifier2", "BidQ2", typeof(byte));
		public readonly static RecordField BID_QUALIFIER_3              = new RecordField( "BidQualifier3", "BidQ3", typeof(byte));
		public readonly static RecordField BID_QUALIFIER_4              = new RecordField( "BidQualifierQ4", "BidQ4", typeof(byte));
		public readonly static RecordField ASK_QUALIFIER_1              = new RecordField( "AskQualifier1", "AskQ1", typeof(byte));
		public readonly static RecordField ASK_QUALIFIER_2              = new RecordField( "AskQualifier2", "AskQ2", typeof(byte));
		public readonly static RecordField ASK_QUALIFIER_3              = new RecordField( "AskQualifier3", "AskQ3", typeof(byte));
		public readonly static RecordField ASK_QUALIFIER_4              = new RecordField( "AskQualifier4", "AskQ4", typeof(byte));
		public readonly static RecordField FORMT_QUALIFIER_1            = new RecordField( "FormTQualifier1", "FormTQ1", typeof(byte));
		public readonly static RecordField FORMT_QUALIFIER_2            = new RecordField( "FormTQualifier2", "FormTQ2", typeof(byte));
		public readonly static RecordField FORMT_QUALIFIER_3            = new RecordField( "FormTQualifier3", "FormTQ3", typeof(byte));
		public readonly static RecordField FORMT_QUALIFIER_4            = new RecordField( "FormTQualifier4", "FormTQ4", typeof(byte));
		public readonly static RecordField MID_QUALIFIER_1              = new RecordField( "MidPriceQualifier1", "MIDQ1", typeof(byte));
		public readonly static RecordField MID_QUALIFIER_2              = new RecordField( "MidPriceQualifier2", "MIDQ2", typeof(byte));
		public readonly static RecordField MID_QUALIFIER_3              = new RecordField( "MidPriceQualifier3", "MIDQ3", typeof(byte));
		public readonly static RecordField MID_QUALIFIER_4              = new RecordField( "MidPriceQualifier4", "MIDQ4", typeof(byte));
		/// <summary>
		/// Block trade counts are int and volumes are double, in three numbered slots.
		/// BLOCK_TRADE_TOTAL_COUNT and BLOCK_TRADE_TOTAL_VOLUME further down keep the same int and
		/// double split.
		/// </summary>
		public readonly static RecordField BLOCK_TRADE_COUNT1           = new RecordField( "BlockTrade1", "BTrd1", typeof(int));
		public readonly static RecordField BLOCK_TRADE_COUNT2           = new RecordField( "BlockTrade2", "BTrd2", typeof(int));
		public readonly static RecordField BLOCK_TRADE_COUNT3           = new RecordField( "BlockTrade3", "BTrd3", typeof(int));
		public readonly static RecordField BLOCK_TRADE_VOLUME1          = new RecordField( "BlockTradeVol1", "BTrdVol1", typeof(double));
		public readonly static RecordField BLOCK_TRADE_VOLUME2          = new RecordField( "BlockTradeVol2", "BTrdVol2", typeof(double));
		public readonly static RecordField BLOCK_TRADE_VOLUME3          = new RecordField( "BlockTradeVol3", "BTrdVol3", typeof(double));
		public readonly static RecordField BUYER_ID                     = new RecordField( "BuyerID", "BuyID", typeof(string));
		public readonly static RecordField SELLER_ID                    = new RecordField( "SellerID", "SellID", typeof(string));
		public readonly static RecordField DESCRIPTION2                 = new RecordField( "Description2", "Description2", typeof(string));
		public readonly static RecordField DIVIDEND                     = new RecordField( "Dividend", "Div", typeof(double));
		public readonly static RecordField DIVIDEND_YIELD               = new RecordField( "Dividend Yield", "DivYld", typeof(double));
		public readonly static RecordField DIVIDEND_INTERVAL            = new RecordField( "Dividend Interval", "DivInterval", typeof(int));
		public readonly static RecordField EPS                          = new RecordField( "EPS", "EPS", typeof(double));
		/// <summary>
		/// SHARES is the only field declared with the long keyword. VOLUME_0 uses Int64, which is
		/// the same type written differently.
		/// </summary>
		public readonly static RecordField SHARES                       = new RecordField( "Shares", "Shares", typeof(long));
		public readonly static RecordField OPTION_TYPE                  = new RecordField( "OptionType", "Opt", typeof(string));
		/// <summary>
		/// NET_ASSET_VALUE is a Price named "Nav" with abbreviation "NAV", the same abbreviation
		/// already held by the double field NAV above. All therefore contains two entries sharing
		/// that abbreviation.
		/// </summary>
		public readonly static RecordField NET_ASSET_VALUE              = new RecordField( "Nav", "NAV", typeof(Price));
		public readonly static RecordField MINUTES_DELAYED              = new RecordField( "Minutes Delayed", "MinDel", typeof(int));
		public readonly static RecordField ISSUE_DESCRIPTION            = new RecordField( "Issue Description", "IssueDesc", typeof(string));
		public readonly static RecordField XDIV_DATE                    = new RecordField( "XDivDate", "XDD", typeof(Date));
		public readonly static RecordField VWAP                         = new RecordField( "VWAP", "VWAP", typeof(double));
		public readonly static RecordField BETA                         = new RecordField( "BETA", "BETA", typeof(double));
		public readonly static RecordField PRICE_SPREAD_TYPE_DESCRIPTION= new RecordField( "PriceSpreadTypeDesc", "PSTypeDesc", typeof(string));
		public readonly static RecordField DELIVERY_DATE_START          = new RecordField( "Delivery Start Date", "Startdt", typeof(Date));
		public readonly static RecordField DELIVERY_DATE_END            = new RecordField( "Delivery End Date", "Enddt", typeof(Date));
		public readonly static RecordField DELIVERY_DATE                = new RecordField( "Delivery Date", "DeliveryDate", typeof(Date));
		public readonly static RecordField TRADE_OAS                    = new RecordField( "TradeOAS", "TOAS", typeof(Price));
		public readonly static RecordField ASK_INDICATIVE               = new RecordField( "AskIndicative", "AInd", typeof(Price));
		public readonly static RecordField BID_INDICATIVE               = new RecordField( "BidIndicative", "BInd", typeof(Price));
		public readonly static RecordField MID_INDICATIVE               = new RecordField( "MidIndicative", "MInd", typeof(Price));
		public readonly static RecordField BID_YIELD                    = new RecordField( "BidYield", "BYld", typeof(double));		    
		public readonly static RecordField ASK_YIELD                    = new RecordField( "AskYield", "AYld", typeof(double));
		public readonly static RecordField MARKET_CAP                   = new RecordField( "Market Cap", "Cap", typeof(double));
		public readonly static RecordField PE                           = new RecordField( "PE", "PE", typeof(double));

		/// <summary>
		/// Both are DateTime fields, but BAR_TIME passes false while FORWARD_TIME follows IS_DEBUG.
		/// </summary>
		public readonly static RecordField BAR_TIME = new RecordField("BarTime", "BTime", typeof(DateTime), false);
		public readonly static RecordField FORWARD_TIME = new RecordField("ForwardTime", "FwdTime", typeof(DateTime), IS_DEBUG);

		/// <summary>
		/// NOT_YET_DEFINED is an ordinary public static RecordField named "undefined", so it is
		/// listed in All alongside the real fields. Code walking All will meet it.
		/// </summary>
		public readonly static RecordField NOT_YET_DEFINED              = new RecordField( "undefined", "undefined", typeof(double), false);
        /// <summary>
        /// Reserved for CCS fields in shared memory.  
        /// </summary>
		public readonly static RecordField RESERVED_CCS                 = new RecordField("_RESERVED-CCS_", "R-CCS", typeof(string), false);
        /// <summary>
        /// Reserved for FactSet fields in shared memory.  
        /// </summary>
		public readonly static RecordField RESERVED_FACTSET             = new RecordField("_RESERVED-FSET_", "R-FSET", typeof(string), false);
		/// <summary>
		/// Both extended-hours change fields are Price, including the percent one, whereas the
		/// period percent changes that follow are double.
		/// </summary>
		public readonly static RecordField FORMT_NET_CHANGE             = new RecordField("ExtHours Net Change", "Ext Chg", typeof(Price));
		public readonly static RecordField FORMT_PERCENT_CHANGE         = new RecordField("ExtHours % Change", "Ext %Chg", typeof(Price));
		public readonly static RecordField QTD_PERCENT_CHANGE           = new RecordField("QTD % Change", "QTD%Chg", typeof(double));
		public readonly static RecordField FW_CHANGE                    = new RecordField("$ Change Week", "$ Chg Wk", typeof(double));
		public readonly static RecordField BOOK_VALUE_PER_SHARE         = new RecordField( "Book Value per Share", "BVpS", typeof(double));
		public readonly static RecordField BLOCK_TRADE_TOTAL_COUNT      = new RecordField("BlockTradeTotalCount", "BlockTradeTotalCount", typeof(int));
		public readonly static RecordField BLOCK_TRADE_TOTAL_VOLUME     = new RecordField("BlockTradeTotalVol", "BlockTradeTV", typeof(double));
		public readonly static RecordField MTD_PERCENT_CHANGE           = new RecordField("MTD % Change", "MTD%Chg", typeof(double));
		public readonly static RecordField YTD_PERCENT_CHANGE           = new RecordField("YTD % Change", "YTD%Chg", typeof(double));
		public readonly static RecordField PRICE_TO_SALES               = new RecordField("Price to Sales", "PtoSales", typeof(double));
        /// <summary>
        /// These names and abbreviations contain spaces and '/' characters and are passed to
        /// RecordField exactly as written.
        /// </summary>
        public readonly static RecordField MEAN_EPS_EST_FWD_CQTR        = new RecordField("Forward P/E Current Quarter", "FwdP/E CQ", typeof(double));
		public readonly static RecordField MEAN_EPS_EST_FWD_NQTR        = new RecordField("Forward P/E Next Quarter", "FwdP/E NQ", typeof(double));
		public readonly static RecordField MEAN_EPS_EST_FWD_N2QTR       = new RecordField("Forward P/E Next Two Quarter", "FwdP/E N2Q", typeof(double));
		public readonly static RecordField MEAN_EPS_EST_FWD_CFY         = new RecordField("Forward P/E Current Fiscal Year", "FwdP/E CFY", typeof(double));
		public readonly static RecordField MEAN_EPS_EST_FWD_NFY         = new RecordField("Forward P/E Next Fiscal Year", "FwdP/E NFY", typeof(double));
		public readonly static RecordField MEAN_EPS_EST_FWD_N2FY        = new RecordField("Forward P/E Next Two Fiscal Year", "FwdP/E N2FY", typeof(double));
		public readonly static RecordField MARKET_CAP_TOTALCOMMON       = new RecordField("Market Cap (Total Common)", "MktCap(TC)", typeof(double));
		public readonly static RecordField PEG_RATIO                    = new RecordField("PEG Ratio", "PEG", typeof(double));
		public readonly static RecordField MTD_CHANGE                   = new RecordField("MTD $ Change", "MTD$Chg", typeof(double));
		public readonly static RecordField YTD_CHANGE                   = new RecordField("YTD $ Change", "YTD$Chg", typeof(double));
		public readonly static RecordField QTD_CHANGE                   = new RecordField("QTD $ Change", "QTD$Chg", typeof(double));
		public readonly static RecordField FM1_CHANGE                   = new RecordField("$ Change 1 Month", "$ Chg 1Mth", typeof(double));
		public readonly static RecordField FM3_CHANGE                   = new RecordField("$ Change 3 Month", "$ Chg 3Mth", typeof(double));
		public readonly static RecordField FM6_CHANGE                   = new RecordField("$ Change 6 Month", "$ Chg 6Mth", typeof(double));
		public readonly static RecordField FY1_CHANGE                   = new RecordField("$ Change 1 Year", "$ Chg 1Y", typeof(double));
		public readonly static RecordField FY2_CHANGE                   = new RecordField("$ Change 2 Year", "$ Chg 2Y", typeof(double));
		public readonly static RecordField FY3_CHANGE                   = new RecordField("$ Change 3 Year", "$ Chg 3Y", typeof(double));
		public readonly static RecordField FY5_CHANGE                   = new RecordField("$ Change 5 Year", "$ Chg 5Y", typeof(double));
		public readonly static RecordField FY10_CHANGE                  = new RecordField("$ Change 10 Year", "$ Chg 10Y", typeof(double));
		public readonly static RecordField FW_PERCENT_CHANGE            = new RecordField("% Change Week", "% Chg Wk", typeof(double));
		public readonly static RecordField FM_PERCENT_CHANGE            = new RecordField("% Change Month", "% Chg Mth", typeof(double));
		public readonly static RecordField FM1_PERCENT_CHANGE           = new RecordField("% Change 1 Month", "% Chg 1Mth", typeof(double));
		public readonly static RecordField FM3_PERCENT_CHANGE           = new RecordField("% Change 3 Month", "% Chg 3Mth", typeof(double));
		public readonly static RecordField FM6_PERCENT_CHANGE           = new RecordField("% Change 6 Month", "% Chg 6Mth", typeof(double));
		public readonly static RecordField FY1_PERCENT_CHANGE           = new RecordField("% Change 1 Year", "% Chg 1Y", typeof(double));
		public readonly static RecordField FY2_PERCENT_CHANGE           = new RecordField("% Change 2 Year", "% Chg 2Y", typeof(double));
		public readonly static RecordField FY3_PERCENT_CHANGE           = new RecordField("% Change 3 Year", "% Chg 3Y", typeof(double));
		public readonly static RecordField FY5_PERCENT_CHANGE           = new RecordField("% Change 5 Year", "% Chg 5Y", typeof(double));
		public readonly static RecordField FY10_PERCENT_CHANGE          = new RecordField("% Change 10 Year", "% Chg 10Y", typeof(double));
		public readonly static RecordField OPEN_INT_PERCENT_CHANGE      = new RecordField("% Change OI", "%ChgOI", typeof(double));
		/// <summary>
		/// FX_DELIVERY_DATE is a string field whose abbreviation "Delivery Date" is the same text
		/// as the name of DELIVERY_DATE, which is a Date field. FX_START_DATE is also a string
		/// rather than a Date.
		/// </summary>
		public readonly static RecordField FX_DELIVERY_DATE             = new RecordField("FX Delivery Date", "Delivery Date",typeof(string));
		public readonly static RecordField FX_START_DATE                = new RecordField("FX StartDate", "Start Date",typeof(string));
		public readonly static RecordField FX_DAYS                      = new RecordField("FX Days", "Days", typeof(int));
		public readonly static RecordField FX_BID_PIPS                  = new RecordField("FX Bid Pips", "Bid Pips", typeof(Price));
		public readonly static RecordField FX_MID_PIPS                  = new RecordField("FX Mid Pips", "Mid Pips", typeof(Price));
		public readonly static RecordField FX_ASK_PIPS                  = new RecordField("FX Ask Pips", "Ask Pips", typeof(Price));
		public readonly static RecordField FX_OUTRIGHT_MIDPOINT         = new RecordField("FX Outright Midpoint", "Outright Mid", typeof(Price));		
		public readonly static RecordField FX_REFERENCE_BID             = new RecordField("FX Reference Bid", "Reference Bid", typeof(Price));
		public readonly static RecordField FX_REFERENCE_ASK             = new RecordField("FX Reference Ask", "Reference Ask", typeof(Price));
		public readonly static RecordField ICE_THEO_CHANGE              = new RecordField("ICE Theoretical Net Change", "ICETheoP Chg", typeof(Price));
		public readonly static RecordField ICE_THEO_PERCENT_CHANGE      = new RecordField("ICE Theoretical % Change", "ICETheoP %Chg", typeof(Price));
		/// <summary>
		/// MARKET_ID is an int field, separate from the Price field MARKET.
		/// </summary>
		public readonly static RecordField MARKET_ID                    = new RecordField("Market ID", "MarketID", typeof(int));
		/// <summary>
		/// Block Trade fields deprecated in favor of PriceQualifier
		/// </summary>
		public readonly static RecordField RECENT_PLUS_BLOCK            = new RecordField("Recent+Block", "Rec+Blk", "RecentPlusBlock", typeof(Price));
		/// <summary>
		/// The last-trade-type fields repeat their name as the third string.
		/// </summary>
		public readonly static RecordField LAST_TRADE_TYPE              = new RecordField("Last Trade Type", "LTType", "Last Trade Type", typeof(string));
		public readonly static RecordField LAST_TRADE_TYPE_DESCRIPTION  = new RecordField("Last Trade Type Description", "LTTypeDesc", "Last Trade Type Description", typeof(string));
		/// <summary>
		/// The unadjusted fields use Price for open, high, low, close and last, and double for
		/// volume, all passing false. IsFieldInverseUoMLogic returns false for UNADJUSTED_VOLUME.
		/// </summary>
		public readonly static RecordField UNADJUSTED_OPEN              = new RecordField("Unadjusted Open", "UO", typeof(Price), false);
		public readonly static RecordField UNADJUSTED_HIGH              = new RecordField("Unadjusted High", "UH", typeof(Price), false);
		public readonly static RecordField UNADJUSTED_LOW               = new RecordField("Unadjusted Low", "UL", typeof(Price), false);
		public readonly static RecordField UNADJUSTED_CLOSE             = new RecordField("Unadjusted Close", "UC", typeof(Price), false);
		public readonly static RecordField UNADJUSTED_LAST              = new RecordField("Unadjusted Last", "ULST", typeof(Price), false);
		public readonly static RecordField UNADJUSTED_VOLUME            = new RecordField("Unadjusted Volume", "UV", typeof(double), false);		
		/// <summary>
		/// Like the two reserved fields above, this reserved key field is a string passing false.
		/// It uses its identifier text as both name and abbreviation.
		/// </summary>
		public readonly static RecordField RESERVED_ESIGNAL_KEY			= new RecordField("RESERVED_ESIGNAL_KEY", "RESERVED_ESIGNAL_KEY", typeof(string), false);
		/// <summary>
		/// LAST_TIME_TS is the only declaration using the five-argument form: three strings, the
		/// Type and the flag. Its name "Last Time" differs from LAST_TIME's "Time", so the two are
		/// separate entries in All.
		/// </summary>
		public readonly static RecordField LAST_TIME_TS					= new RecordField( "Last Time", "LT", "Last Time", typeof(DateTime), false);
		#endregion

	}
}
