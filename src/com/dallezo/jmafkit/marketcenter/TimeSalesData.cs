/*
 * Represents one time-and-sales row built from a tick bar, which is a bid, an ask or a trade, or a
 * combined row that pairs a bid entry with an ask entry. It formats the row's time, price, size,
 * value and qualifier text for display. Qualifier codes are kept as bytes and turned into text
 * through two class-wide lookup tables, one of short names and one of long names, loaded once from
 * the session's mapping provider by Initialize or lazily on the first qualifier read. Loading the
 * tables also builds a sorted list of distinct qualifier names and notifies registered listeners.
 * Formatted qualifier strings and the display time are cached per instance, and OnTimeZoneChanged
 * clears the time cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LanriLia.CommonUtils;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.mapping;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmaf.util;
using com.dallezo.livecharts.utils;
using RenviRio;

namespace com.dallezo.jmafkit.marketcenter
{
    public class TimeSalesData : TimeSalesInfo
    {
        /// <summary>
        /// arbitrary separator character.  Needs to not conflict with any cid.
        /// </summary>
        public const string separator = "|";
        /// <summary>
        /// Raw start time of the tick and the source from which myAdjDateTime is recomputed.
        /// </summary>
        private DateTime myDateTime;
        private DateTime myExchangeTime;
        private double myPrice;
        private double mySize;
        private string myExchange;
        private string mySymbolExchange;
        /// <summary>
        /// 0 for bid, 1 for ask and 2 for trade as copied from the tick, or 3 for a combined
        /// bid/ask row; it also indexes the type-name arrays.
        /// </summary>
        private sbyte myType;
        private long sequenceNumber;
        /// <summary>
        /// Bit mask tested by IsFlagSet; bits 4, 32, 64, 256, 512, 16384 and 65536 are shown as
        /// Correct, Manual, Not Found, Bid Unpriced, Ask Unpriced, Insert and Delete.
        /// </summary>
        private int flags;
        /// <summary>
        /// Qualifier code bytes; every scan reads at most the first four and stops early at a 0 or
        /// 254 byte.
        /// </summary>
        private byte[] qualifiers;
        /// <summary>
        /// Cached display time; DateTime.MinValue means not yet computed, so every reader calls
        /// CalculateAdjDateTime first when it sees that value.
        /// </summary>
        private DateTime myAdjDateTime;
        private FormatDefinition myFormatDefinition;
        private int myTimeDisplayType;
        /// <summary>
        /// int.MinValue marks that no time zone offset has been supplied yet.
        /// </summary>
        private int myTimeZoneOffsetInMinutes = int.MinValue;
        private SymbolInfoProvider mySymbolInfo;
        private readonly double myCumulativeVolume;
        private readonly double myNetChange;
        /// <summary>
        /// Source entries of a combined row; both stay null for rows built from a tick.
        /// </summary>
        private readonly TimeSalesInfo bid;
        private readonly TimeSalesInfo ask;
        /// <summary>
        /// Per-instance caches for Qualifiers, QualifiersDescription and QualifierCondition; null
        /// means not yet built.
        /// </summary>
        private string cidShortString;
        private string[] cidLongString;
        private string qualifierCondition;
        private string buyerID;
        private string sellerID;
        private string buyerName;
        private string sellerName;
        private sbyte rangeType = -10;
        private sbyte trend = (sbyte)0;
        /// <summary>
        /// Registers a listener for the qualifier list build; a listener already in the list is not
        /// added twice.
        /// </summary>
        public static void AddQualifiersListener(TimeSalesQualifiersListener listener)
        {
            if (!qualifiersListeners.Contains(listener))
                qualifiersListeners.Add(listener);
        }

        public static void RemoveQualifiersListener(TimeSalesQualifiersListener listener)
        {
            qualifiersListeners.Remove(listener);
        }
        public TimeSalesData()
        {
        }
        /// <summary>
        /// Builds a tick row with cumulative volume and net change both left as NaN.
        /// </summary>
        public TimeSalesData(String symbolExchange,
          BarData ticData,
          int timeDisplayType, TimeZoneOffset timeZoneOffset, FormatDefinition formatDefinition, SymbolInfoProvider symbolInfo)
          : this(symbolExchange, ticData, timeDisplayType, timeZoneOffset, formatDefinition, symbolInfo, double.NaN, double.NaN)
        {
        }
        public TimeSalesData(String symbolExchange,
          BarData ticData,
          int timeDisplayType,
          TimeZoneOffset timeZoneOffset,
          FormatDefinition formatDefinition,
          SymbolInfoProvider symbolInfo,
          double cumulativeVolume,
          double netChange)
        {
            // A NaN quote size is stored as 0, so FormatSize shows an empty string for it.
            mySize = !double.IsNaN(ticData.QuoteSize) ? ticData.QuoteSize : 0;
            myDateTime = ticData.StartTime;
            myExchangeTime = ticData.OpenTime;
            myAdjDateTime = ticData.StartTime;
            // The price comes from the field that matches the tick type: 0 takes the bid, 1 the
            // ask and 2 the last trade price. Any other type leaves the price at 0.
            switch ((int)ticData.TicType)
            {
                case 0:
                    myPrice = ticData.Bid;
                    break;

                case 1:
                    myPrice = ticData.Ask;
                    break;
                case 2:
                    myPrice = ticData.LastPrice;
                    break;
            }
            myExchange = ticData.Exchange;
            myType = ticData.TicType;
            sequenceNumber = ticData.SequenceNumber;
            flags = ticData.Flags;
            qualifiers = ticData.Qualifiers;
            mySymbolExchange = symbolExchange;
            myFormatDefinition = formatDefinition;
            mySymbolInfo = symbolInfo;
            myCumulativeVolume = cumulativeVolume;
            myNetChange = netChange;
            // Stores the display type and offset and clears the cached display time.
            OnTimeZoneChanged(timeDisplayType, timeZoneOffset);
        }
        /// <summary>
        /// Builds a combined row of type 3. At least one side must be non-null, and the side used
        /// (bid first) must be a TimeSalesData or the cast throws. Times, sequence number, flags,
        /// volume, net change and display settings come from that side. Price, size, exchange and
        /// qualifier bytes stay unset, and qualifier text is taken from the two sources instead.
        /// </summary>
        public TimeSalesData(TimeSalesInfo bid, TimeSalesInfo ask)
        {
            TimeSalesData data = (TimeSalesData)(bid != null ? bid : ask);
            myDateTime = data.myDateTime;
            myExchangeTime = data.myExchangeTime;
            myAdjDateTime = data.myAdjDateTime;
            sequenceNumber = data.sequenceNumber;
            flags = data.flags;
            myCumulativeVolume = data.CumulativeVolume;
            myNetChange = data.NetChange;
            myType = 3;
            mySymbolExchange = data.mySymbolExchange;
            myTimeDisplayType = data.myTimeDisplayType;
            myTimeZoneOffsetInMinutes = data.myTimeZoneOffsetInMinutes;
            mySymbolInfo = data.mySymbolInfo;
            this.bid = bid;
            this.ask = ask;
        }
        public virtual void OnTimeZoneChanged(int timeDisplayType, TimeZoneOffset timeZoneOffset)
        {
            // A null offset keeps the previous one.
            if (timeZoneOffset != null)
            {
                myTimeZoneOffsetInMinutes = timeZoneOffset.OffsetFromUTCInMinutes;
            }

            myTimeDisplayType = timeDisplayType;
            // Resetting to MinValue makes the next time read recompute the display time lazily.
            myAdjDateTime = DateTime.MinValue;
        }
        /// <summary>
        /// Sets the display time to the raw start time.
        /// </summary>
        private void CalculateAdjDateTime()
        {
            myAdjDateTime = myDateTime;
        }
        public virtual SymbolInfoProvider SymbolInfo
        {
            set
            {
                mySymbolInfo = value;
            }
        }
        public virtual void OnFormatDefinitionChanged(FormatDefinition formatDefinition)
        {
            myFormatDefinition = formatDefinition;
        }
        public virtual sbyte TypeId
        {
            get
            {
                return myType;
            }
        }
        public virtual String LongType
        {
            get
            {
                return ourLongTypeNames[myType];
            }
        }
        public virtual String ShortType
        {
            get
            {
                return ourShortTypeNames[myType];
            }
        }
        public virtual double Size
        {
            get
            {
                return mySize;
            }
        }
        public double CumulativeVolume
        {
            get { return myCumulativeVolume; }
        }
        public double NetChange
        {
            get { return myNetChange; }
        }
        /// <summary>
        /// Refreshes the display time if the cache was cleared, then formats it with the shared
        /// ourDTFormat pattern; FormatDate below follows the same steps for the date part.
        /// </summary>
        public virtual String FormatTime()
        {
            if (myAdjDateTime == DateTime.MinValue)
            {
                CalculateAdjDateTime();
            }
            return Extensions.FormatTime(ourDTFormat, myAdjDateTime);
        }
        public virtual String FormatDate()
        {
            if (myAdjDateTime == DateTime.MinValue)
            {
                CalculateAdjDateTime();
            }
            return Extensions.FormatDate(ourDTFormat, myAdjDateTime);
        }
        public virtual string FormatPrice(bool fullPrecision)
        {
            // When no format definition is set, a default one is created and kept for later calls.
            if (myFormatDefinition == null)
            {
                myFormatDefinition = new FormatDefinition(2, 1, 1);
            }
            return myFormatDefinition.FormatPrice(myPrice, true, fullPrecision);
        }

        public virtual string FormatValue(bool fullPrecision)
        {
            if (myFormatDefinition == null)
            {
                myFormatDefinition = new FormatDefinition(2, 1, 1);
            }

            // The value is price times size, so price 10.5 and size 200 give 2100. Full precision
            // uses the price format; otherwise the summary format is used.
            var value = myPrice * mySize;
            if (fullPrecision)
            {
                return myFormatDefinition.FormatPrice(value, true, fullPrecision);
            }
            else
            {
                return FormatDefinition.FormatWithSummaryPrecision(value);
            }
        }

        private static readonly String SIZE_FORMAT = "#,##0";
        /// <summary>
        /// A size of zero or less gives an empty string, and this includes a NaN size stored as 0.
        /// Full precision uses SIZE_FORMAT, so 12345 shows as 12,345.
        /// </summary>
        public virtual string FormatSize(bool fullPrecision)
        {
            if (mySize > 0)
            {
                if (!fullPrecision)
                {
                    return FormatDefinition.FormatWithSummaryPrecision(mySize);
                }
                else
                {
                    return Extensions.Format(SIZE_FORMAT, mySize);
                }
            }
            return "";
        }
        public virtual String Exchange
        {
            get
            {
                return myExchange;
            }
        }
        public virtual double Price
        {
            get
            {
                return myPrice;
            }
        }
        public virtual DateTime DateTime
        {
            get {
                if (myAdjDateTime == DateTime.MinValue)
                {
                    CalculateAdjDateTime();
                }
                return myAdjDateTime;
            }
            set
            {
                // Setting the time updates the raw value and refreshes the display time at once.
                myDateTime = value;
                CalculateAdjDateTime();
            }
        }
        public virtual DateTime ExchangeTime
        {
            get
            {
                return myExchangeTime;
            }
        }
        public virtual DateTime GetDateTimeForTimeZone(int timeZone)
        {
            // Returns the raw start time, not the cached display time.
            return myDateTime;
        }
        public virtual TimeSalesInfo Bid
        {
            get
            {
                return bid;
            }
        }
        public virtual TimeSalesInfo Ask
        {
            get
            {
                return ask;
            }
        }
        public virtual long SequenceNumber
        {
            get
            {
                return sequenceNumber;
            }
        }
        public virtual sbyte RangeType
        {
            get
            {
                return rangeType;
            }
            set
            {
                this.rangeType = value;
            }
        }
        public virtual sbyte Trend
        {
            get
            {
                return trend;
            }
            set
            {
                this.trend = value;
            }
        }
        /// <summary>
        /// Loads the qualifier tables from the given session if they are not loaded yet; otherwise
        /// qualifier reads load them from McSession.Instance on demand.
        /// </summary>
        public static void Initialize(McSession session)
        {
            if (ourCidShortMap == null)
            {
                InitCidMaps(session);
            }
        }

        /// <summary>
        /// Byte 254 ends the qualifier code list in every scan below; byte 182 marks an
        /// extended-hours entry for ExtHours.
        /// </summary>
        private static readonly byte BUYER_SELLER_QUALIFIER = 254;
        private static readonly byte EXTHOURS_QUALIFIER = 182;
        public virtual String Qualifiers
        {
            get
            {
                if (cidShortString != null)
                    return cidShortString;

                // A combined row joins the bid and ask texts with one space when both are
                // non-empty. The result is cached only once the tables are loaded, so a read made
                // before loading is rebuilt later.
                if (myType == 3)
                {
                    StringBuilder sb = new StringBuilder();

                    if (bid != null)
                    {
                        sb.Append(bid.Qualifiers);
                    }
                    if (ask != null)
                    {
                        String qual = ask.Qualifiers;
                        if ((sb.Length > 0) && (qual.Length > 0))
                        {
                            sb.Append(" ");
                        }
                        sb.Append(qual);
                    }
                    var str = sb.ToString();
                    if (ourCidShortMap != null) cidShortString = str;
                    return str;
                }

                if (ourCidShortMap == null)
                {
                    InitCidMaps(McSession.Instance);
                }
                // If loading still yields no table, the text is empty and is not cached.
                if (ourCidShortMap == null)
                {
                    return "";
                }
                StringBuilder sb2 = new StringBuilder();
                // Each code is looked up first as code:symbolExchange and then as the bare code,
                // so code 12 with symbol exchange X tries 12:X and then 12. Codes with no entry
                // are skipped.
                if (qualifiers != null)
                    for (int i = 0; (i < 4) && (qualifiers[i] != 0) && (qualifiers[i] != BUYER_SELLER_QUALIFIER); i++)
                    {
                        int qualId = qualifiers[i];
                        if (qualId < 0)
                            qualId += 256;

                        object qual = ourCidShortMap[qualId + ":" + mySymbolExchange];
                        if (qual == null)
                            qual = ourCidShortMap[qualId + ""];
                        if (qual != null)
                        {
                            sb2.Append(qual).Append(", ");
                        }
                    }

                // Set flag bits add fixed names after the mapped codes.
                AppendIfSet(sb2, 4, "Correct");
                AppendIfSet(sb2, 65536, "Delete");
                AppendIfSet(sb2, 16384, "Insert");
                AppendIfSet(sb2, 32, "Manual");
                AppendIfSet(sb2, 64, "Not Found");
                AppendIfSet(sb2, 256, "Bid Unpriced");
                AppendIfSet(sb2, 512, "Ask Unpriced");

                if (sb2.Length > 0)
                {
                    // Drops the trailing comma and space left by the last item.
                    sb2.Remove(sb2.Length - 2, 2);
                }
                cidShortString = sb2.ToString();
                // Non-empty bid or ask text gets a side prefix, so a bid with one mapped name Q
                // and the Correct flag gives B(Q, Correct). Trades get no prefix.
                if (cidShortString.Length > 0)
                {
                    if (myType == 0)
                    {
                        cidShortString = "B(" + cidShortString + ")";
                    }
                    else if (myType == 1)
                    {
                        cidShortString = "A(" + cidShortString + ")";
                    }
                }
                return cidShortString;
            }
        }
        /// <summary>
        /// Long-name counterpart of Qualifiers, returning one array entry per mapped code or set
        /// flag, with no side prefix.
        /// </summary>
        public virtual String[] QualifiersDescription
        {
            get
            {
                if (cidLongString != null)
                    return cidLongString;

                if (myType == 3)
                {
                    // A combined row concatenates the bid descriptions and then the ask
                    // descriptions, treating a missing side as empty.
                    String[] bidqual = bid != null ? bid.QualifiersDescription : new String[0];
                    String[] askqual = ask != null ? ask.QualifiersDescription : new String[0];
                    String[] ret = new String[bidqual.Length + askqual.Length];
                    System.Array.Copy(bidqual, 0, ret, 0, bidqual.Length);
                    System.Array.Copy(askqual, 0, ret, bidqual.Length, askqual.Length);
                    if (ourCidLongMap != null) cidLongString = ret;
                    return ret;
                }
                if (ourCidLongMap == null)
                {
                    InitCidMaps(McSession.Instance);
                }
                if (ourCidLongMap == null)
                {
                    return new String[0];
                }
                List<string> result = new List<string>();
                if (qualifiers != null)
                    for (int i = 0; (i < 4) && (qualifiers[i] != 0) && (qualifiers[i] != BUYER_SELLER_QUALIFIER); i++)
                    {
                        int qualId = qualifiers[i];
                        if (qualId < 0)
                            qualId += 256;

                        object qual = ourCidLongMap[qualId + ":" + mySymbolExchange];
                        if (qual == null)
                            qual = ourCidLongMap[qualId + ""];
                        if (qual != null)
                        {
                            result.Add(qual.ToString());
                        }
                    }

                AppendIfSet(result, 4, "Correct");
                AppendIfSet(result, 65536, "Delete");
                AppendIfSet(result, 16384, "Insert");
                AppendIfSet(result, 32, "Manual");
                AppendIfSet(result, 64, "Not Found");
                AppendIfSet(result, 256, "Bid Unpriced");
                AppendIfSet(result, 512, "Ask Unpriced");
                // Unlike the combined case, this result is cached even when it is empty.
                cidLongString = result.ToArray();

                return cidLongString;
            }
        }
        /// <summary>
        /// True when any scanned qualifier code equals 182; this check needs no tables.
        /// </summary>
        public virtual bool ExtHours
        {
            get
            {
                if (qualifiers == null)
                    return false;
                for (int i = 0; (i < 4) && (qualifiers[i] != 0) && (qualifiers[i] != BUYER_SELLER_QUALIFIER); i++)
                {
                    if (qualifiers[i] == EXTHOURS_QUALIFIER) return true;
                }
                return false;
            }
        }
        public virtual string QualifierCondition
        {
            get
            {
                if (qualifierCondition != null)
                    return qualifierCondition;

                if (myType == 3)
                {
                    var bidstr = bid != null ? bid.QualifierCondition : "";
                    var askstr = ask != null ? ask.QualifierCondition : "";
                    // The combined text is cached only when both sides are non-empty; otherwise it
                    // is rebuilt on each read.
                    if (!String.IsNullOrEmpty(bidstr) && !String.IsNullOrEmpty(askstr))
                    {
                        qualifierCondition = (bidstr + askstr);
                        return qualifierCondition;
                    }
                    else
                        return bidstr + askstr;
                }
                if (ourCidShortMap == null)
                {
                    InitCidMaps(McSession.Instance);
                }
                if (ourCidShortMap == null)
                {
                    return "";
                }
                if (qualifiers != null)
                {
                    StringBuilder sbRaw = new StringBuilder();
                    // Each name is followed by the separator, giving |A|B| for two matches. The
                    // buffer starts with one separator, so a length above 1 means at least one
                    // code matched.
                    StringBuilder sb = new StringBuilder(separator);
                    for (int i = 0; (i < 4) && (qualifiers[i] != 0) && (qualifiers[i] != BUYER_SELLER_QUALIFIER); i++)
                    {
                        // The code is read as signed for the warning text, so byte 200 is logged
                        // as -56 and then shifted back to 200 for the lookup.
                        int qualId = (sbyte)qualifiers[i];
                        sbRaw.Append(qualId).Append(",");
                        if (qualId < 0)
                            qualId += 256;

                        object qual = ourCidShortMap[qualId + ":" + mySymbolExchange];
                        if (qual == null)
                            qual = ourCidShortMap[qualId + ""];

                        if (qual != null)
                            sb.Append(qual.ToString()).Append(separator);
                    }
                    if (sb.Length > 1)
                    {
                        qualifierCondition = sb.ToString();
                        return qualifierCondition;
                    }
                    else if (sbRaw.Length > 0)
                    {
                        // Codes that are present but unmapped log a warning and give an empty,
                        // uncached result.
                        logger.warn("No matching qualifiers for " + sbRaw.ToString());
                    }
                }
                return "";
            }
        }
        private void AppendIfSet(StringBuilder sb, int flag, String key)
        {
            if (IsFlagSet(flag))
            {
                sb.Append(key).Append(", ");
            }
        }
        private void AppendIfSet(List<string> list, int flag, String key)
        {
            if (IsFlagSet(flag))
            {
                list.Add(key);
            }
        }
        private static void InitCidMaps(McSession session)
        {
            // Locks on the class type and checks again inside the lock, so concurrent first reads
            // load the tables only once.
            lock (typeof(TimeSalesData))
            {
                if (ourCidShortMap == null || ourCidLongMap == null)
                {
                    // Mapping provider 1 supplies table 0 as the short names and table 1 as the
                    // long names.
                    MappingProvider mpr = ((MappingSession)session).GetMappingProviderFor(1);
                    ourCidShortMap = mpr.GetMappingFor(0);
                    // The unique qualifier list is built only when the short table has entries.
                    if (ourCidShortMap != null && ourCidShortMap.Count > 0)
                    {
                        logger.debug(ourCidShortMap.ToString());
                        CreateUniqueQualifiers();
                    }
                    ourCidLongMap = mpr.GetMappingFor(1);
                }
            }
        }
        public static List<string> uniqueQualifierConditions = new List<string>();
        /// <summary>
        /// Fills uniqueQualifierConditions only while it is empty. For each short-table key whose
        /// part before the first colon parses to a number from 0 to 255, the name is kept if it
        /// contains a letter. The sorted set removes duplicates, so a name shared by several
        /// exchanges appears once. Keys that throw are skipped by the catch.
        /// </summary>
        private static void CreateUniqueQualifiers()
        {
            if (uniqueQualifierConditions.Count == 0)
            {
                SortedSet<string> results = new SortedSet<string>();
                foreach (String key in ourCidShortMap.Keys)
                {
                    try
                    {
                        int newkey = System.Convert.ToInt32(key.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                        if (newkey >= 0 && newkey < 256)
                        {
                            var str = ourCidShortMap[key] as String;
                            var regExpattern = @".*[a-zA-Z]+.*";
                            if (System.Text.RegularExpressions.Regex.IsMatch(str, regExpattern))
                            {
                                results.Add(str);
                            }
                        }
                    }
                    catch (Exception) { }
                }
                uniqueQualifierConditions = new List<string>(results);
                // Listeners are told only after the new list is in place.
                NotifyQualifiersListeners();
            }
        }
        public static List<TimeSalesQualifiersListener> qualifiersListeners = new List<TimeSalesQualifiersListener>();
        private static void NotifyQualifiersListeners()
        {
            // Iterates over a copy so a listener can add or remove listeners during its callback.
            foreach (var item in new List<TimeSalesQualifiersListener>(qualifiersListeners))
            {
                item.OnQualifiersReceived();
            }
        }
        public virtual bool IsFlagSet(int flagMask)
        {
            return (flags & flagMask) != 0;
        }
        public virtual bool Deleted
        {
            get
            {
                // Uses the same bit as the Delete name in the qualifier text.
                return ((flags & 65536) != 0);
            }
        }
        public virtual string BuyerID
        {
            get
            {
                // Derived from the qualifier bytes on the first read and then cached; setting an
                // ID replaces it and clears the cached name for that side.
                if (buyerID == null) buyerID = BrokerUtils.GetBuyerId(qualifiers);
                return buyerID;
            }
            set
            {
                this.buyerID = value;
                this.buyerName = null;
            }
        }
        public virtual string SellerID
        {
            get
            {
                if (sellerID == null) sellerID = BrokerUtils.GetSellerId(qualifiers);
                return sellerID;
            }
            set
            {
                this.sellerID = value;
                this.sellerName = null;
            }
        }
        public virtual string SymbolExchange
        {
            set
            {
                mySymbolExchange = value;
            }
        }
        /// <summary>
        /// Indexed by myType; index 3, the combined row, has an empty name.
        /// </summary>
        private static readonly String[] ourLongTypeNames =
          { "BID", "ASK", "TRADE", "" };
        private static readonly String[] ourShortTypeNames =
          { "B", "A", "T", "" };
        /// <summary>
        /// Shared by all instances and filled by InitCidMaps; keys are code:symbolExchange or the
        /// bare code.
        /// </summary>
        private static Hashtable ourCidShortMap = null;
        private static Hashtable ourCidLongMap = null;
        /// <summary>
        /// Public and shared, so changing it changes the time and date text of every row.
        /// </summary>
        public static String ourDTFormat = "MM/dd/yy HH:mm:ss";
        protected internal static readonly Logger logger = LoggerFactory.GetLogger(typeof(TimeSalesInfo));
    }
}
