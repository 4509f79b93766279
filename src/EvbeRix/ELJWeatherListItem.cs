/*
 * Supplies a chain item for a weather symbol, where only the symbol carries data. Expiration is
 * `DateTime.MinValue`, the alternate symbol and period are empty, and the item always reports
 * active.
 */
using System;
using DalleZo.Avalanche;

namespace EvbeRix
{
	internal class ELJWeatherListItem : IFuturesChainItem
	{
		private string mySymbol;
		
		public ELJWeatherListItem(string symbol)
		{
			mySymbol = symbol;
		}
		
		public string Symbol
		{
			get
			{
				return mySymbol;
			}
		}
   
		public DateTime ExpirationDate
		{
			get
			{
				return DateTime.MinValue;
			}
		}
   
		public string AlternateSymbol
		{
			get
			{
				return "";
			}
		}
   
		public bool Active
		{
			get
			{
				return true;
			}
		}
   
		public string Period
		{
			get
			{
				return "";
			}
		}		
	}
}
