/*
 * Holds the shared column instances and the fixed column lists for the short and long views, and
 * looks up a column by its name.
 */
using System;

namespace com.dallezo.jmaf.timesales
{
	
/// <summary>A collection of all displayed time and sales fields. </summary>
	
	public class TimeSalesFields
    {
       /// <summary>
       /// Date and time are the two fields that SortedTimeSales keeps in provider order instead of
       /// building sort blocks.
       /// </summary>
       public static readonly TimeSalesField DATE = new TimeSalesField("date", SwingConstants.RIGHT);
       public static readonly TimeSalesField TIME = new TimeSalesField("time", SwingConstants.RIGHT);
       public static readonly TimeSalesField TYPE = new TimeSalesField("type", SwingConstants.LEFT);
       public static readonly TimeSalesField PRICE = new TimeSalesField("price", SwingConstants.RIGHT);
       public static readonly TimeSalesField SIZE = new TimeSalesField("size", SwingConstants.RIGHT);
       public static readonly TimeSalesField VALUE = new TimeSalesField("value", SwingConstants.RIGHT);
       public static readonly TimeSalesField EXCH = new TimeSalesField("exch", SwingConstants.LEFT);
       /// <summary>
       /// The bid and ask price columns use the names bid and ask, which is what ForName expects.
       /// </summary>
       public static readonly TimeSalesField BID_PRICE = new TimeSalesField("bid", SwingConstants.RIGHT);
       public static readonly TimeSalesField BID_EXCH = new TimeSalesField("bidexch", SwingConstants.LEFT);
       public static readonly TimeSalesField ASK_PRICE = new TimeSalesField("ask", SwingConstants.RIGHT);
       public static readonly TimeSalesField ASK_EXCH = new TimeSalesField("askexch", SwingConstants.LEFT);
       public static readonly TimeSalesField SIZES = new TimeSalesField("sizes", SwingConstants.RIGHT);
       public static readonly TimeSalesField SEQUENCE_NUMBER = new TimeSalesField("sequencenumber", SwingConstants.RIGHT);
       public static readonly TimeSalesField CONDITIONS = new TimeSalesField("conditions", SwingConstants.LEFT);
       public static readonly TimeSalesField BUYER_ID = new TimeSalesField("buyerid", SwingConstants.RIGHT);
       public static readonly TimeSalesField SELLER_ID = new TimeSalesField("sellerid", SwingConstants.RIGHT);

	  /// <summary>
	  /// ForName searches only this array, so a field left out here cannot be found by name.
	  /// </summary>
	  public static readonly TimeSalesField[] ALL_FIELDS = new TimeSalesField[]{DATE, TIME, TYPE, PRICE, SIZE, VALUE, EXCH, BID_PRICE, BID_EXCH, ASK_PRICE, ASK_EXCH, SIZES, SEQUENCE_NUMBER, CONDITIONS, BUYER_ID, SELLER_ID};
      /// <summary>
      /// Every column a short view may show; the default short list below is a subset of it.
      /// </summary>
      public static readonly TimeSalesField[] ALL_SHORT_VIEW_FIELDS = new TimeSalesField[] { DATE, TIME, TYPE, PRICE, SIZE, VALUE, EXCH, BUYER_ID, SELLER_ID, SEQUENCE_NUMBER, CONDITIONS };
      /// <summary>
      /// The long view adds the quote columns: bid and ask prices, their exchanges and sizes.
      /// </summary>
      public static readonly TimeSalesField[] ALL_LONG_VIEW_FIELDS = new TimeSalesField[] { DATE, TIME, TYPE, PRICE, SIZE, VALUE, EXCH, BUYER_ID, SELLER_ID, BID_PRICE, BID_EXCH, ASK_PRICE, ASK_EXCH, SIZES, SEQUENCE_NUMBER, CONDITIONS };
      public static readonly TimeSalesField[] DEFAULT_SHORT_VIEW_FIELDS = new TimeSalesField[] { DATE, TIME, TYPE, PRICE, SIZE, EXCH, CONDITIONS };
      /// <summary>
      /// The default long view drops type, value, the broker IDs and the sequence number from the
      /// full long list.
      /// </summary>
      public static readonly TimeSalesField[] DEFAULT_LONG_VIEW_FIELDS = new TimeSalesField[] { DATE, TIME, PRICE, SIZE, EXCH, BID_PRICE, BID_EXCH, ASK_PRICE, ASK_EXCH, SIZES, CONDITIONS };

        /// <summary>
        /// Trims the name and compares it without regard to case, so ' PRICE ' returns PRICE. An
        /// unknown name returns null, and a null name throws when Trim is called.
        /// </summary>
        public static TimeSalesField ForName(String name)
        {
            name = name.Trim();
            foreach (TimeSalesField tsf in ALL_FIELDS)
            {
                if (tsf.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                    return tsf;
            }
            return null;
        }
	}
}
