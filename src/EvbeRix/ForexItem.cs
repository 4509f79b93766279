/*
 * Groups one forex quote entry's nine public fields in a struct, so each assignment copies them
 * all.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;
using com.dallezo.jmafkit.marketcenter;

namespace EvbeRix
{
	public struct ForexItem
	{
		public double open;
		public int priceexp;
		public int delay;
		public int mindelay;
		public string quote;
		public string quoteId;
		public string status;
		public string request;
		public string from_currency;
	}
}
