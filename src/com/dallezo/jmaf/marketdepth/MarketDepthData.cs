/*
 * Holds one entry of a market depth book: a bid or ask quote with market maker id, order id, size,
 * price and time, plus optional bond fields such as yields and minimum quantities. It also caches
 * the display strings for size, price and time. The main constructor stores the raw values and
 * then calls OnTimeZoneChanged and OnFormatDefinitionChanged, so the adjusted time and the price
 * string exist before any getter reads them. ReadField maps a MarketDepthField to one of these
 * strings. CompareTo orders entries within one side of the book, and Equals decides when two
 * entries count as the same quote.
 */
using System;

using com.dallezo.jmaf.util;

namespace com.dallezo.jmaf.marketdepth
{
	/// <summary>
	/// Sorting with the IComparable interface goes through the single-argument CompareTo, which
	/// passes false to the two-argument overload.
	/// </summary>
	public class MarketDepthData : IComparable<MarketDepthData>
	{
        private string myMMID;
        private DateTime myDateTime;
        private DateTime myAdjDateTime;
        private string myOrderId;
        private int mySize;
        private string mySizeString;
        private double myPrice;
        private string myPriceString;
        private bool myIsBid;
        private bool myIsOpen;
        private string myNumOfOrders;
        private string myExchangeId;
        /// <summary>
        /// Stays null until the setter assigns it; Equals compares unique ids only when both
        /// entries have one.
        /// </summary>
        private string uniqueId;
        private int timeDisplayType;
        private TimeZoneOffset timeZoneOffset;
        private MarketDepthSortType sortType;
        private bool myIsBondData;
        private string myBrokerID;

        /// <summary>
        /// NaN means no yield was supplied; only the bond constructor overwrites these two fields.
        /// </summary>
        private double myYieldToWorst = double.NaN;
        private double myYieldToMaturity = double.NaN;

        /// <summary>
        /// int.MinValue marks these bond limits as unset; only the bond constructor overwrites
        /// them.
        /// </summary>
        private int myMinIncrement = int.MinValue;
        private int myMinBalanceRemaining = int.MinValue;
        private int myMinQuantity = int.MinValue;

    /// <summary>
    /// Chains with display type 0 and a null offset, then sets the sort type after the main
    /// constructor has run.
    /// </summary>
    public MarketDepthData(string mmID, string orderId, string numOfOrders, DateTime time, bool isBid, int size, double price, string exchangeId, MarketDepthSortType sortType) : this(mmID, orderId, numOfOrders, time, isBid, size, price, exchangeId, 0, null)
	  {
			this.sortType = sortType;
	  }

    /// <summary>
    /// Leaves sortType at the enum's default value, so CompareTo follows whichever branch that
    /// value selects.
    /// </summary>
    public MarketDepthData(string mmID, string orderId, string numOfOrders, DateTime time, bool isBid, int size, double price, string exchangeId) : this(mmID, orderId, numOfOrders, time, isBid, size, price, exchangeId, 0, null)
	  {
	  }

		/// <summary>
		/// Marks the entry as bond data and stores the numeric broker id as its decimal string, for
		/// example 42 becomes "42".
		/// </summary>
		public MarketDepthData(string mmID, string orderId, string numOfOrders, DateTime time, bool isBid, int size, double price, string exchangeId, MarketDepthSortType sortType, int brokerID, double yieldToWorst, double yieldToMaturity, int minIncrement, int minBalanceRemaining, int minQuantity) : this(mmID, orderId, numOfOrders, time, isBid, size, price, exchangeId, 0, null)
		{
			this.sortType = sortType;
			this.myIsBondData = true;
			this.myBrokerID = System.Convert.ToString(brokerID);

			this.myYieldToWorst = yieldToWorst;
			this.myYieldToMaturity = yieldToMaturity;

			this.myMinIncrement = minIncrement;
			this.myMinBalanceRemaining = minBalanceRemaining;
			this.myMinQuantity = minQuantity;
		}


	  public MarketDepthData(string mmID, string orderId, string numOfOrders, DateTime time, bool isBid, int size, double price, string exchangeId, int timeDisplayType, TimeZoneOffset timeZoneOffset)
	  {
			mySize = size;
			// int.MinValue is the "no size" marker and shows as an empty string; the Size setter
			// applies the same rule.
			mySizeString = (size == int.MinValue ? "" : System.Convert.ToString(size));
			myDateTime = time;
			myAdjDateTime = time;
			myPrice = price;
			myMMID = mmID;
			myIsBid = isBid;
			myIsOpen = true;
			myOrderId = orderId;
			myNumOfOrders = numOfOrders;
			myExchangeId = exchangeId;

			// Must run after the fields above are set, because these calls read myDateTime and
			// myPrice to build the cached display values.
			OnTimeZoneChanged(timeDisplayType, timeZoneOffset);
			OnFormatDefinitionChanged(null);
	  }

	  public virtual void OnTimeZoneChanged(int timeDisplayType, TimeZoneOffset timeZoneOffset)
	  {
			this.timeDisplayType = timeDisplayType;
			this.timeZoneOffset = timeZoneOffset;

			// DateTime.MinValue means the entry has no timestamp, and every time and date string
			// getter returns "" for it. The offset is stored, and the adjusted time is copied from
			// myDateTime in both branches.
			if (myDateTime.Equals(DateTime.MinValue))
			{
				myAdjDateTime = DateTime.MinValue;
			}
			else
			{
				myAdjDateTime = myDateTime;
			}
	  }

	  public static readonly FormatDefinition DEFAULT_FORMAT_DEFINITION = new FormatDefinition(2, 1, 1);

	  /// <summary>
	  /// A null definition falls back to DEFAULT_FORMAT_DEFINITION. PriceString only returns the
	  /// value cached here, so the text changes only when this method runs again.
	  /// </summary>
	  public virtual void OnFormatDefinitionChanged(FormatDefinition formatDefinition)
	  {
			if (formatDefinition == null)
			{
				 formatDefinition = DEFAULT_FORMAT_DEFINITION;
			}
			myPriceString = FormatPrice(formatDefinition, myPrice);
	  }

	  private string FormatPrice(FormatDefinition def, double p)
		{
			if (double.IsNaN(p))
			{
				return "";
			}
			// With NumDecimals 2, a price of 12.5 formats as "12.50"; the fresh NumberFormatInfo
			// has culture-independent defaults for its other settings.
			if (def.NumDecimals > 0)
			{
				return string.Format(new System.Globalization.NumberFormatInfo() { NumberDecimalDigits = def.NumDecimals }, "{0:F}", p);
			}
			else
			{
				// With no positive decimal count, the price gets three decimals in the current
				// culture, so 12.5 becomes 12.500 with that culture's separator.
				return string.Format("{0:F3}", p);
			}
		}

	  public virtual string MMID
	  {
		  get
		  {
				return myMMID;
		  }
		  set
		  {
				myMMID = value;
		  }
	  }

	  public virtual int Size
	  {
		  get
		  {
				return mySize;
		  }
		  set
		  {
				mySize = value;
				// Keeps SizeString in step with the raw size, using the same int.MinValue-to-empty
				// rule as the constructor.
				mySizeString = (value == int.MinValue ? "" : System.Convert.ToString(value));
		  }
	  }


	  public virtual string SizeString
	  {
		  get
		  {
				return mySizeString;
		  }
	  }


	  public virtual string OrderId
	  {
		  get
		  {
				return myOrderId;
		  }
	  }

	  public virtual DateTime Time
	  {
		  get
		  {
				return myDateTime;
		  }
		  // Changes only the raw time; TimeString, DateString and the other formatted getters keep
		  // showing the old adjusted time until OnTimeZoneChanged runs again.
		  set
		  {
				myDateTime = value;
		  }
	  }


	  /// <summary>
	  /// In these custom formats, "/" is replaced by the culture's date separator.
	  /// </summary>
	  static string ourShortDFormat = "MM/dd";
	  static string ourLongDFormat = "MM/dd/yy";

	  public virtual string TimeString
	  {
		  get
		  {
				return myAdjDateTime.Equals(DateTime.MinValue) ? "" : myAdjDateTime.ToString("HH:mm:ss");
		  }
	  }

	  public virtual string DateString
	  {
		  get
		  {
				return myAdjDateTime.Equals(DateTime.MinValue) ? "" : myAdjDateTime.ToString(ourShortDFormat);
		  }
	  }

	  public virtual string DateTimeString
	  {
		  get
		  {
				// Produces the long date, a space, then the 24-hour time from TimeString.
				return myAdjDateTime.Equals(DateTime.MinValue) ? "" : myAdjDateTime.ToString(ourLongDFormat) + " " + TimeString;
		  }
	  }

	  public virtual string GetDateFormatted(string dtf)
	  {
			return myAdjDateTime.Equals(DateTime.MinValue) ? "" : myAdjDateTime.ToString(dtf);
	  }

	  public virtual string GetTimeFormatted()
	  {
			return myAdjDateTime.Equals(DateTime.MinValue) ? "" : TimeString;
	  }




	  public virtual double Price
	  {
		  get
		  {
				return myPrice;
		  }
	  }

	  public virtual string PriceString
	  {
		  get
		  {
				return myPriceString;
		  }
	  }

	  public virtual bool Bid
	  {
		  get
		  {
				return myIsBid;
		  }
	  }

	  public virtual string NumOfOrders
	  {
		  get
		  {
				return myNumOfOrders;
		  }
	  }

	  public virtual string BrokerID
	  {
		  get
		  {
				return myBrokerID;
		  }
	  }

	  public virtual double YTW
	  {
		  get
		  {
			return myYieldToWorst;
		  }
	  }

	  public virtual double YTM
	  {
		  get
		  {
			return myYieldToMaturity;
		  }
	  }

	  public virtual int MinIncrement
	  {
		  get
		  {
			return myMinIncrement;
		  }
	  }

	  public virtual int MinQuantity
	  {
		  get
		  {
			return myMinQuantity;
		  }
	  }

	  public virtual int MinBalanceRemaining
	  {
		  get
		  {
			return myMinBalanceRemaining;
		  }
	  }

	  public virtual string ExchangeId
	  {
		  get
		  {
				return myExchangeId;
		  }
	  }

	  public virtual bool IsOpen
	  {
		  // This property can only be set, and Open reads the value. A closed entry skips every
		  // price and tie-break comparison in CompareTo.
		  set
		  {
				myIsOpen = value;
		  }
	  }

	  public virtual bool Open
	  {
		  get
		  {
				return myIsOpen;
		  }
	  }

	  public virtual string UniqueId
	  {
		  get
		  {
				return uniqueId;
		  }
		  set
		  {
				uniqueId = value;
		  }
	  }


	  public virtual bool HasUniqueId()
	  {
		  return this.uniqueId != null;
	  }


	  public virtual int TimeDisplayType
	  {
		  get
		  {
				return timeDisplayType;
		  }
	  }

	  public virtual TimeZoneOffset TimeZoneOffset
	  {
		  get
		  {
				return timeZoneOffset;
		  }
	  }

	  public virtual MarketDepthSortType SortType
	  {
		  get
		  {
				return sortType;
		  }
		  set
		  {
				sortType = value;
		  }
	  }

	  /// <summary>
	  /// Fields are matched by reference against the shared MarketDepthFields instances. Fields not
	  /// listed here, such as PRICE, ORDERS or BROKER_ID, return null. BID and ASK both give the
	  /// cached price string, and only DATE uses dtf.
	  /// </summary>
	  public virtual string ReadField(MarketDepthField field, string dtf)
	  {
		  if (field == MarketDepthFields.MMID)
		  {
			return myMMID;
		  }
		  else if ((field == MarketDepthFields.BID) || (field == MarketDepthFields.ASK))
		  {
			return PriceString;
		  }
		  else if (field == MarketDepthFields.SIZE)
		  {
			return SizeString;
		  }
		  else if (field == MarketDepthFields.TIME)
		  {
			return GetTimeFormatted();
		  }
		  else if (field == MarketDepthFields.DATE)
		  {
			return GetDateFormatted(dtf);
		  }
		  else if (field == MarketDepthFields.ORDER_ID)
		  {
			return OrderId;
		  }
		  else if (field == MarketDepthFields.EXCHANGE_ID)
		  {
			return ExchangeId;
		  }
		  else if (field == MarketDepthFields.TYPE)
		  {
			return (Bid) ? "B" : "A";
		  }
		  return null;
	  }

	  /// <summary>
	  /// If Equals matches, the result is 0. Otherwise an open entry is ordered by price first:
	  /// asks go from low to high and bids from high to low. Ties are then broken by time, size and
	  /// MMID in an order set by sortType, and finally by order id.
	  /// </summary>
	  public virtual int CompareTo(MarketDepthData other, bool useTsxSorting)
	  {
        if (Equals(other))
			  {
				return 0;
			  }

			  if (myIsOpen)
			  {
				// For an ask at 10.00 against one at 10.05, this returns -1, so the cheaper ask
				// sorts first. For a bid at 10.00 against 10.05, it returns 1, so the higher bid
				// sorts first.
				if (myPrice < other.Price)
				{
					if (!myIsBid) //ask
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}
				else if (myPrice > other.Price)
				{
					if (!myIsBid) //ask
					{
						return 1;
					}
					else
					{
						return -1;
					}
				}

				int delta;
				if (this.sortType == MarketDepthSortType.price_time_size)
				{
					// In the price_time_size branch, the earlier timestamp sorts first, then the
					// larger size, then MMID, with null treated as "".
					delta = Math.Sign(this.myDateTime.Ticks - other.myDateTime.Ticks);
					if (delta != 0)
					{
						return delta;
					}
					delta = -Math.Sign(this.mySize - other.Size);
					if (delta != 0)
					{
						return delta;
					}

					delta = (this.myMMID ?? "").CompareTo(other.MMID ?? "");
					if (delta != 0)
					{
						return delta;
					}
				}
				else
				{
					// In every other sort type, the larger size sorts first, then MMID, then the
					// later timestamp, because the tick difference is negated below.
					delta = -Math.Sign(this.mySize - other.Size);
					if (delta != 0)
					{
						return delta;
					}

					delta = (this.myMMID ?? "").CompareTo(other.MMID ?? "");
					if (delta != 0)
					{
						return delta;
					}

					delta = -Math.Sign(this.myDateTime.Ticks - other.myDateTime.Ticks);
					if (delta != 0)
					{
						return delta;
					}
				}

				// The order id is the last key, compared as a string with null treated as "".
				int id = (this.myOrderId ?? "").CompareTo(other.myOrderId ?? "");
				if (id != 0)
				{
					return id;
				}
			  }

			  // hack to get sort to work
			  if (! myIsBid)
			  {
				// This is reached when the entry is closed or every key tied. Asks always return 1
				// and bids always return -1 whatever the other entry is, so such a pair compares
				// as 0 only when Equals matched.
				return 1;
			  }
			  else
			  {
				return -1;
			  }
	  }

	  public override string ToString()
	  {
		return "MMID: " + myMMID + "; Date: " + DateString + "; Time: " + TimeString + "; Size: " + mySizeString + "; Price: " + myPriceString + "; OrderId: " + myOrderId + "; Bid: " + System.Convert.ToString(myIsBid);
	  }

	  public virtual int CompareTo(MarketDepthData other)
	  {
			return CompareTo(other, false);
	  }

	  public override bool Equals(object obj)
	  {
		  // Two entries match only when they have the same MMID (null counts as "") and the same
		  // side. After that, unique ids decide if both entries have one; otherwise the prices
		  // must be exactly equal as doubles.
		  if (obj is MarketDepthData)
		  {
			  MarketDepthData other = (MarketDepthData)obj;
			  if ((myMMID ?? "").Equals(other.myMMID ?? "") && myIsBid == other.myIsBid)
			  {
				  if (HasUniqueId() && other.HasUniqueId())
				  {
					  return this.UniqueId.Equals(other.UniqueId);
				  }
				  else
				  {
					  return (myPrice == other.myPrice);
				  }
			  }
		  }


		  return false;
	  }

	}


}
