/*
 * Adapts an item from the `jmaf` futures chain to the chain item interface. Every property reads
 * through to the wrapped item on each call, without copying or caching, so values reflect the
 * wrapped item's current state.
 */
using System;
using DalleZo.Avalanche;

namespace EvbeRix
{
	internal class ELJFuturesChainItem : IFuturesChainItem
	{
		private com.dallezo.jmaf.futureschain.FuturesChainItem myItem;
		
		public ELJFuturesChainItem(com.dallezo.jmaf.futureschain.FuturesChainItem item)
		{
			myItem = item;
		}
		
		public string Symbol
		{
			get
			{
				return myItem.Symbol;
			}
		}
   
		public DateTime ExpirationDate
		{
			get
			{
				return myItem.Expiration;
			}
		}
   
		public string AlternateSymbol
		{
			get
			{
				return myItem.AlternateSymbol;
			}
		}
   
		public bool Active
		{
			get
			{
				return myItem.Active;
			}
		}
   
		public string Period
		{
			get
			{
				return myItem.Period;
			}
		}		
	}
}
