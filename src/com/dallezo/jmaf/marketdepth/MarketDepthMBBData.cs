namespace com.dallezo.jmaf.marketdepth
{
	using System;

	/// <summary>
	/// Market Depth MBB data whose states depend on available market depth data.
	/// </summary>
	public class MarketDepthMBBData : MarketDepthData, IComparable<MarketDepthData>
	{
		private int myOrdersCount;

		/// <summary>
		/// Constructor used to create MBB object. </summary>
		/// <param name="mmID"> mmID </param>
		/// <param name="isBid"> isBid </param>
		/// <param name="size"> size </param>
		/// <param name="price"> price </param>
		/// <param name="exchangeId"> exchangeId </param>
		public MarketDepthMBBData(string mmID, bool isBid, int size, double price, string exchangeId) : base(mmID, "", "", DateTime.MinValue, isBid, size, price, exchangeId)
		{
			myOrdersCount = 1;
		}

		/// <summary>
		/// Constructor used to create MBB object. </summary>
		/// <param name="mdData"> Market depth data </param>
		public MarketDepthMBBData(MarketDepthData mdData) : this(mdData.MMID, mdData.Bid, mdData.Size, mdData.Price, mdData.ExchangeId)
		{
		}

		/// <summary>
		/// Read one given field and return a value as string. </summary>
		/// <param name="field"> field e.g. MarketDepthFields.TIME </param>
		/// <param name="dtf"> date format </param>
		/// <returns> given field text </returns>
		public override string ReadField(MarketDepthField field, string dtf)
		{
			if (field == MarketDepthFields.ORDERS)
			{
				return Convert.ToString(myOrdersCount);
			}
			else
			{
				return base.ReadField(field, dtf);
			}
		}

		/// <summary>
		/// Gets number of orders consolidated.
		/// </summary>
		/// <returns> the count of consolidated orders </returns>
		public virtual int OrdersCount
		{
			get
			{
				return myOrdersCount;
			}
		}

		/// <summary>
		/// Adds order data to this object. 
		/// Note: data will be added to this object if data given has the same MMID, Price and state(open|close).
		/// </summary>
		/// <param name="data"> data data to add to this object. </param>
		public virtual void AddOrder(MarketDepthData data)
		{
			// Rows only accept orders with the same participant, side, price and open state, and
			// Price is compared with exact double equality.
			if (data != null && MMID.Equals(data.MMID) && Bid == data.Bid && Price == data.Price && Open == data.Open)
			{
				AddOrder(data.Size);
			}
		}

		/// <summary>
		/// Adds order size to this object.
		/// <br> This method should be used with caution as it doesn't check wether this object can accept given data.
		/// Use instead <seealso cref="AddOrder(MarketDepthData)"/>
		/// 
		/// </summary>
		/// <param name="size"> size size of the order to add up to this object.</param>
		public virtual void AddOrder(int size)
		{
			myOrdersCount++;
			Size = Size + size;
		}

		/// <summary>
		/// Removes order from this object.
		/// 
		/// </summary>
		/// <param name="data"> data data to add to this object. </param>
		public virtual void RemoveOrder(MarketDepthData data)
		{
			if (data != null && MMID.Equals(data.MMID) && Bid == data.Bid && Price == data.Price && Open == data.Open)
			{
				RemoveOrder(data.Size);
			}
		}

		/// <summary>
		/// Removes order size from this object.
		/// <br> This method should be used with caution as it doesn't check wether this object contains given data.
		/// Use instead <seealso cref="RemoveOrder(MarketDepthData)"/>
		/// 
		/// </summary>
		/// <param name="size"> size size of the order to add up to this object.</param>
		public virtual void RemoveOrder(int size)
		{
			// No lower bound is kept; removing more than was added can take the count or size
			// below zero.
			myOrdersCount--;
			Size = Size - size;
		}

		/// <summary>
		/// Compares this object with another market depth data.
		/// </summary>
		/// <param name="other"> other other object to compare this object to.</param>
		public virtual int CompareTo(MarketDepthData other)
		{
			// A plain data row counts as zero orders for the tie break.
			int otherOrdersCount = (other is MarketDepthMBBData) ? ((MarketDepthMBBData) other).OrdersCount : 0;
			if (Open && other.Open)
			{
				if (Price < other.Price) // price lower
				{
					return Bid ? 1 : -1;
				}
				else if (Price > other.Price) // price higher
				{
					return Bid ? -1 : 1;
				}
				else if (Size < other.Size) // same price, size lower
				{
					return 1;
				}
				else if (Size > other.Size) // same price, size higher
				{
					return -1;
				}
				else if (OrdersCount < otherOrdersCount) // same price, size,  order number lower
				{
					return Bid ? 1 : -1;
				}
				else if (OrdersCount > otherOrdersCount) // same price, size, order number higher
				{
					return Bid ? -1 : 1;
				}
				else // same price, size, order numebr
				{
					return (MMID ?? "").CompareTo(other.MMID ?? "");
				}
			}
			else if (Open) // other closed
			{
				return other.Bid ? 1 : -1;
			}
			else if (!other.Open && Bid == other.Bid) // both closed, same side
			{
				return 0;
			}
			else
			{
				return Bid ? -1 : 1;
			}
		}

		public override string ToString()
		{
			return base.ToString() + "; Orders: " + myOrdersCount;
		}

		/// <summary>
		/// Equality is by reference so List.Remove and Contains on the quote lists find only the
		/// exact row, never one with equal values.
		/// </summary>
		public override bool Equals(object obj)
		{
			return this == obj;
		}
	}
}
