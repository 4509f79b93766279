/*
 * Wraps a time-and-sales record so it can be exposed through the WaterfallInfo and
 * TimeAndSalesInfo interfaces, forwarding nearly every member to the wrapped record. The wrapped
 * record may be null, and HasValue reports that case. Bid and Ask wrap their nested records in new
 * instances of this same class on each access. Symbol is the only state of its own, and it can
 * only be set from inside the assembly.
 */
using System;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmaf.util;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;

namespace EvbeRix
{
    /// <summary>
    /// Class that represents a record in Time and Sales/Order Book/Time and Sales + Bid / Offer data. It simply proxies a TimeSalesInfo object as we won't
    /// always have one, so it prevents us constructing N numbers of TimeSalesInfo objects...
    /// </summary>
    public class ELJTimeAndSalesInfo : WaterfallInfo, TimeAndSalesInfo
    {
        /// <summary>
        /// May be null; only HasValue, DateTime and ExchangeTime tolerate that, and every other
        /// member dereferences it directly.
        /// </summary>
        private readonly TimeSalesInfo myTimeSalesInfo;

        internal ELJTimeAndSalesInfo(TimeSalesInfo info)
        {
            myTimeSalesInfo = info;
        }

        public String Symbol { get; internal set; }

        /// <summary>
        /// Callers should check this before reading the other members, because with no record they
        /// throw NullReferenceException.
        /// </summary>
        public Boolean HasValue
        {
            get
            { 
                return myTimeSalesInfo != null; 
            }
        }

        public SByte TypeId
        {
            get
            { 
                return myTimeSalesInfo.TypeId;
            }
        }

        public String LongType
        {
            get
            { 
                return myTimeSalesInfo.LongType; 
            }
        }

        public String ShortType
        {
            get
            { 
                return myTimeSalesInfo.ShortType;
            }
        }

        public double Size
        {
            get
            {
                return myTimeSalesInfo.Size;
            }
        }

        public String Exchange
        {
            get
            {
                return myTimeSalesInfo.Exchange; 
            }
        }

        public double Price
        {
            get 
            { 
                return myTimeSalesInfo.Price; 
            }
        }

        /// <summary>
        /// An absent record yields DateTime.MinValue instead of failing, so a time can be read
        /// safely even when HasValue is false.
        /// </summary>
        public DateTime DateTime
        {
            get 
            {
                if (myTimeSalesInfo == null) return DateTime.MinValue;
                return myTimeSalesInfo.DateTime; 
            }
        }

        public DateTime ExchangeTime
        {
            get
            {
                if (myTimeSalesInfo == null) return DateTime.MinValue;
                return myTimeSalesInfo.ExchangeTime;
            }
        }

        public Int64 SequenceNumber
        {
            get 
            {
                // Any negative sequence number is reported as Int64.MinValue, so -1 and -500 both
                // come out as Int64.MinValue, while 0 and 42 pass through unchanged.
                return myTimeSalesInfo.SequenceNumber >= 0 ? myTimeSalesInfo.SequenceNumber : Int64.MinValue;
            }
        }

        public String Qualifiers
        {
            get
            {
                return myTimeSalesInfo.Qualifiers;
            }
        }

        public String[] QualifiersDescription
        {
            get
            {
                return myTimeSalesInfo.QualifiersDescription; 
            }
        }

        public Boolean IsFlagSet(Int32 flagMask)
        {
            return myTimeSalesInfo.IsFlagSet(flagMask);
        }

        public Boolean Deleted
        {
            get
            {
                return myTimeSalesInfo.Deleted;
            }
        }

        public TimeAndSalesInfo Bid
        {
            get
            {
                // A new wrapper is built on every read, so two reads give distinct objects over
                // the same nested record; no bid gives null rather than an empty wrapper.
                return myTimeSalesInfo.Bid != null ? new ELJTimeAndSalesInfo(myTimeSalesInfo.Bid) : null;
            }
        }

        public TimeAndSalesInfo Ask
        {
            get
            {
                return myTimeSalesInfo.Ask != null ? new ELJTimeAndSalesInfo(myTimeSalesInfo.Ask) : null;
            }
        }

        public String BuyerID
        {
            get
            {
                return myTimeSalesInfo.BuyerID; 
            }
        }

        public String SellerID
        {
            get
            {
                return myTimeSalesInfo.SellerID; 
            }
        }

        public SByte RangeType
        {
            get
            { 
                return myTimeSalesInfo.RangeType;
            }

            // The value is discarded, so a read after a write still returns the wrapped record's
            // range type.
            set
            {
                /** Ignored */
            }
        }

        public SByte Trend
        {
            get
            { 
                return myTimeSalesInfo.Trend;
            }

            // As with RangeType, writes are discarded and reads always come from the wrapped
            // record.
            set
            {
                /** Ignored */
            }
        }

        public Boolean ExtHours
        {
            get
            {
                return myTimeSalesInfo.ExtHours;
            }
        }
    }
}
