/*
 * Defines the shared MarketDepthField instances used across the market depth code, and helpers
 * around them. ForName resolves a trimmed, case-insensitive name to one of these instances.
 * ConvertToDisplayFields expands a column list into a bid half and an ask half, turning PRICE into
 * BID and ASK. ConvertFromDisplayFields reverses that. Other code compares fields with ==, so it
 * depends on these static instances being the only ones.
 */
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.marketdepth
{

	using com.dallezo.jmaf.util;

	public class MarketDepthFields
	{

	  public static MarketDepthField MMID = new MarketDepthField("MMID", "MMID", 1, typeof(System.String));
	  public static MarketDepthField BID = new MarketDepthField("Bid", "Bid", 2, typeof(Price));
	  public static MarketDepthField ASK = new MarketDepthField("Ask", "Ask", 2, typeof(Price));
	  public static MarketDepthField SIZE = new MarketDepthField("Size", "Size", 2, typeof(Nullable<double>));
	  public static MarketDepthField TIME = new MarketDepthField("Time", "Time", 2, typeof(DateTime)); // DateTime
	  public static MarketDepthField DATE = new MarketDepthField("Date", "Date", 2, typeof(DateTime)); // DateTime
	  public static MarketDepthField ORDER_ID = new MarketDepthField("OrderId", "Order ID", 2, typeof(System.String)); // String
	  public static MarketDepthField PRICE = new MarketDepthField("Price", "Price", 2, typeof(Price));
	  public static MarketDepthField ORDERS = new MarketDepthField("Orders", "Orders", 2, typeof(System.String)); // String
	  public static MarketDepthField EXCHANGE_ID = new MarketDepthField("ExchangeId", "Exchange ID", 1, typeof(System.String)); // String
	  public static MarketDepthField BROKER_ID = new MarketDepthField("BrokerId", "Broker ID", 2, typeof(System.String)); //string
	  public static MarketDepthField MIN_QUANTITY = new MarketDepthField("MinQuantity", "Min Quantity", 2, typeof(int)); //int
	  public static MarketDepthField MIN_INCREMENT = new MarketDepthField("MinIncrement", "Min Increment", 2, typeof(int)); //int
	  public static MarketDepthField MIN_BALANCE = new MarketDepthField("MinBalance", "Min Balance Remaining", 2, typeof(int)); //int
	  /// <summary>
	  /// Its display key is passed through unchanged like the others, and its alignment code is 3
	  /// where the other fields use 1 or 2.
	  /// </summary>
	  public static MarketDepthField TYPE = new MarketDepthField("Type", "common.type", 3, typeof(System.String)); //string

	  /// <summary>
	  /// This is the lookup table for ForName. It leaves out BID, ASK and TYPE, which ForName
	  /// checks separately.
	  /// </summary>
	  private static readonly MarketDepthField[] asArray = new MarketDepthField[] {MMID, ORDER_ID, PRICE, SIZE, TIME, DATE, ORDERS, EXCHANGE_ID, BROKER_ID, MIN_QUANTITY, MIN_INCREMENT, MIN_BALANCE};

	  public static MarketDepthField ForName(string name)
	  {
			return ForName(name, false);
	  }

	  /// <summary>
	  /// A null name returns null. Otherwise the name is trimmed and compared case-insensitively
	  /// with the current culture. BID and ASK match only when allFields is true, TYPE always
	  /// matches, and any name that matches nothing returns null.
	  /// </summary>
	  public static MarketDepthField ForName(string name, bool allFields)
	  {
		if (name != null)
		{
			name = name.Trim();

			if (allFields)
			{
				if (name.Equals(BID.Name, StringComparison.CurrentCultureIgnoreCase))
				{
					return BID;
				}
				else if (name.Equals(ASK.Name, StringComparison.CurrentCultureIgnoreCase))
				{
					return ASK;
				}
			}

			if (name.Equals(TYPE.Name, StringComparison.CurrentCultureIgnoreCase))
			{
				return TYPE;
			}

			foreach (MarketDepthField df in asArray)
			{
				if (name.Equals(df.Name, StringComparison.CurrentCultureIgnoreCase))
				{
					return df;
				}
			}
		}

		return null;
	  }


	  /// <summary>
	  /// Returns an array twice the input size: the first half is the bid side and the second half
	  /// is the ask side. Each field keeps the same position in both halves, so [MMID, PRICE, SIZE]
	  /// becomes [MMID, BID, SIZE, MMID, ASK, SIZE]. The order follows the collection's
	  /// enumeration.
	  /// </summary>
	  public static MarketDepthField[] ConvertToDisplayFields(ICollection<MarketDepthField> inputFields)
	  {
		  int length = inputFields.Count;
		  MarketDepthField[] displayFields = new MarketDepthField[length * 2];

		  int fieldCount = 0;
		  foreach (MarketDepthField field in inputFields)
		  {
			  if (field == PRICE)
			  {
				  displayFields[fieldCount] = BID;
				  displayFields[fieldCount + length] = ASK;
			  }
			  else
			  {
				  displayFields[fieldCount] = field;
				  displayFields[fieldCount + length] = field;
			  }
			  fieldCount++;
		  }
		  return displayFields;
	  }

	  public static MarketDepthField[] ConvertToDisplayFields(MarketDepthField[] inputFields)
	  {
		// This array version does the same as the collection overload, indexing by position.
		MarketDepthField[] displayFields = new MarketDepthField[inputFields.Length * 2];
		for (int i = 0;i < inputFields.Length;i++)
		{
		  if (inputFields[i] == PRICE)
		  {
			displayFields[i] = BID;
			displayFields[i + inputFields.Length] = ASK;
		  }
		  else
		  {
			displayFields[i] = inputFields[i];
			displayFields[i + inputFields.Length] = inputFields[i];
		  }
		}
		return displayFields;
	  }

	  public static MarketDepthField[] ConvertFromDisplayFields(MarketDepthField[] displayFields)
	  {
		// Reads only the first half of the array and maps BID or ASK back to PRICE. [MMID, BID,
		// SIZE, MMID, ASK, SIZE] becomes [MMID, PRICE, SIZE]; for an odd length the last element
		// is dropped by the integer division.
		MarketDepthField[] inputFields = new MarketDepthField[displayFields.Length / 2];
		for (int i = 0;i < displayFields.Length / 2;i++)
		{
		  if (displayFields[i] == BID || displayFields[i] == ASK)
		  {
			inputFields[i] = PRICE;
		  }
		  else
		  {
			inputFields[i] = displayFields[i];
		  }
		}
		return inputFields;
	  }
	}

}
