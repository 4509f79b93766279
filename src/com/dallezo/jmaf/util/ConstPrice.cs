namespace com.dallezo.jmaf.util
{
	/// <summary>
	/// A ConstPrice is a Price that is unchanging once created. The value of the
	/// object is set during construction.
	///
	/// This type is compatible with DefaultFieldAccessor.  DefaultFieldAccessor will
	/// allow Price.Undefined to be passed into the constructor.
	/// </summary>
	/// <seealso cref="DiscretePriceEvent"/>
	public class ConstPrice
	{
		public ConstPrice()
		{
			// With no argument the value starts as Price.undefined, not zero.
			myValue = Price.undefined;
		}

		public ConstPrice(double value)
		{
			myValue = value;
		}

		public virtual double Value
		{
			get
			{
				return myValue;
			}
		}

		/// <summary>
		/// The double value of this object.
		/// </summary>
		protected internal double myValue;
	}
}
