namespace com.dallezo.jmaf.marketdepth
{

	/// <summary>
	/// Convenient factory which creates MarketDepthProvider to get market depth data. 
	/// </summary>
	public class MarketDepthProviderFactory
	{
		private const int TYPE_REGIONALS = 20;
		private const int GROUPING_TYPE_MBB = 202;

		/// <summary>
		/// @deprecated since 5.9.0.5429
		/// Creates instance of MarketDepthProvider for the given symbol into the session object.
		/// <br> MarketDepthProvider is initialized with given groupingType parameter. If groupingType is
		/// <seealso cref="MarketDepthTypes#GROUPING_TYPE_MBB"/> then given Market By Type will be taken from additional argument type.
		/// All ather group types can only MarketDepthTypes.MARKET_BY_PRICE.
		/// 
		/// </summary>
		/// <param name="session"> Market Depth session </param>
		/// <param name="symbol"> symbol </param>
		/// <param name="type"> market depth type, only used if groupingType is <seealso cref="MarketDepthTypes#GROUPING_TYPE_MBB"/> otherwise MarketDepthTypes.MARKET_BY_PRICE will be used. </param>
		/// <param name="filter"> filter see MarketDepthFilter.FILTER_* </param>
		/// <param name="view"> view see MarketDepthView.VIEW_TYPE_* </param>
		/// <param name="groupingType"> groupingType see MarketDepthTypes.GROUP_TYPE_* </param>
		/// <returns> MarketDepthProvider for given symbol and type </returns>
		public static MarketDepthProvider GetProvider(MarketDepthSession session, string symbol, int type, int filter, int view, int groupingType)
		{
			// Requests that fail the allowed check get null rather than an exception.
			if (MarketDepthTypes.IsAllowed(type, view, groupingType))
			{
				// The regionals type bypasses the session and always returns its own provider,
				// never wrapped for grouping.
				if (type == TYPE_REGIONALS)
				{
					return new MarketDepthRegionalsProvider(session.Session, symbol);
				}
				MarketDepthProvider provider = session.GetMarketDepthFor(symbol, type, view, groupingType);
				if (groupingType == GROUPING_TYPE_MBB)
				{
					// The consolidated grouping wraps the session's provider; the session must
					// also be a Session for this cast to succeed.
					provider = new MarketDepthMBBProvider((com.dallezo.jmaf.session.Session)(object)session, symbol, provider);
				}
				return provider;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// @since 5.9.0.5429
		/// Creates instance of MarketDepthProvider for the given symbol into the session object.
		/// </summary>
		/// <param name="session"> Market Depth session </param>
		/// <param name="symbol"> symbol </param>
		/// <param name="sourceId">consolidated source id look at QuoteSource.XxxxxSource </param>
		/// <param name="type"> market depth type defined in MarketDepthTypes class </param>
		/// <param name="filter"> filter see MarketDepthFilter.FILTER_* </param>
		/// <param name="view"> view see MarketDepthView.VIEW_TYPE_* </param>
		/// <param name="groupingType"> groupingType see MarketDepthTypes.GROUP_TYPE_* </param>
		/// <returns> MarketDepthProvider for given symbol and type </returns>
		public static MarketDepthProvider GetProvider(MarketDepthSession session, string symbol, int sourceId, int type, int filter, int view, int groupingType)
		{
			// Unlike the older overload, no allowed check is made and the result is never wrapped
			// for consolidation.
			if (type == TYPE_REGIONALS)
			{
				return new MarketDepthRegionalsProvider(session.Session, symbol);
			}
			return session.GetMarketDepthFor(symbol, sourceId, type, filter, view, groupingType);
		}
	}
}
