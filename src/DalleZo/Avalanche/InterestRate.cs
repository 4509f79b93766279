/*
 * Pairs a currency string with a rate. Both values are set only in the constructors, so an
 * instance never changes. Equality and hashing use both values, so instances can serve as
 * dictionary keys.
 */
using System;

namespace DalleZo.Avalanche
{
	/// <summary>
	/// Summary description for InterestRate.
	/// </summary>
	public class InterestRate
	{
		//--------------------------------------------------------
		public InterestRate(string currency, double rate)
		{
			myCurrency = currency;
			myRate = rate;
		}
		//--------------------------------------------------------
		public InterestRate(InterestRate interestRate)
		{
			myCurrency = interestRate.myCurrency;
			myRate = interestRate.myRate;
		}

		public string Currency
		{
			get{return myCurrency;}
		}

		public double Rate
		{
			get{return myRate;}
		}
		//--------------------------------------------------------
		public object Clone()
		{
			return new InterestRate(this);
		}

		public override bool Equals(object o)
		{
			if (!(o is InterestRate))
				return false;
			InterestRate interestRate = (InterestRate)o;
			// The currency is compared with string Equals, so a null currency makes this throw,
			// and GetHashCode too.
			return this.myCurrency.Equals(interestRate.myCurrency) &&
				this.myRate == interestRate.myRate;
		}

		public override int GetHashCode()
		{
			// Both parts feed the sum, so equal instances always produce equal hashes.
			return myCurrency.GetHashCode() + 23 * myRate.GetHashCode();
		}

		#region Private Members
		string myCurrency;
		double myRate;
		#endregion


	}
}
