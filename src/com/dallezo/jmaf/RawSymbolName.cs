using System;

namespace com.dallezo.jmaf
{
	/// <summary>
	/// A RawSymbolName just holds onto a String. It is a way to ensure internally
	/// to the API that a particular territory is dealing with a raw symbol name
	/// or a parsed and cleaned symbol name like "IBM/CBOE".
	/// </summary>
	public class RawSymbolName
	{
		public RawSymbolName(String s)
		{
			myName = s;
		}

		public override String ToString()
		{
			return myName;
		}

		/// <summary>
		/// Two RawSymbolNames compare case-sensitively, but a plain String compares ignoring case
		/// under the current culture. So "ibm" equals "IBM" as a string but not as a RawSymbolName.
		/// </summary>
		public override bool Equals(Object o)
		{
			if (o is RawSymbolName)
			{
				return myName.Equals(((RawSymbolName)o).ToString());
			}
			return ((o is String) && myName.Equals((String)o, StringComparison.CurrentCultureIgnoreCase));
		}

		public override int GetHashCode()
		{
			// Upper-casing keeps the hash equal for names that differ only in case, matching the
			// case-insensitive string comparison.
			return myName.ToUpper().GetHashCode();
		}

		/// <summary>
		/// The actual name that this RawSymbolName is holding.
		/// </summary>
		private String myName;
	}
}
