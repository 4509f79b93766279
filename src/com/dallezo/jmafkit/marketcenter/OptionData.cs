using System;

namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Domain object representing option data
	/// </summary>
	public sealed class OptionData
	{
		public readonly string OptionSymbol;
		public readonly string Underlier;
		public readonly DateTime Expiration;
		public readonly double StrikePrice;
		public readonly byte OptionType;

		public OptionData(string optionSymbol, DateTime expiration, double strikePrice, byte optionType, string underlier)
		{
			OptionSymbol = optionSymbol;
			// Only the date part is kept, so a time of day passed in is dropped.
			Expiration = expiration.Date;
			StrikePrice = strikePrice;
			OptionType = optionType;
			Underlier = underlier;
		}
		///<summary>
		///  Returns if option type is call
		///</summary>
		public bool IsCall()
		{
			// 99 is the character code of 'c'.
			return OptionType == 99;
		}

		///<summary>
		///      Returns if option type is put
		///</summary>   
		public bool IsPut()
		{
			// 112 is the character code of 'p'. Any other value makes both IsCall and IsPut return
			// false.
			return OptionType == 112;
		}
	}

}
