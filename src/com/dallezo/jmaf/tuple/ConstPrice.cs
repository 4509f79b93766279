namespace com.dallezo.jmaf.tuple
{
	using CommonUtility;

	/// <summary>
	/// Encapsulates the price of a contract.
	/// </summary>
	public class ConstPrice
	{
		protected internal double myPrice;

		public ConstPrice(ConstPrice other)
		{
			// Copies the value, so later changes to other do not affect this price.
			myPrice = other.myPrice;
		}
		
		public ConstPrice(double price)
		{
			myPrice = price;
		}
		
		public virtual double Price => myPrice;
    }
}
