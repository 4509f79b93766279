namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Defines constans used to request a specific Market depth view and grouping
	/// </summary>
	internal class MarketDepthMappingItem
	{
		/// <summary>
		/// DepthView and DepthGrouping are compared only for types in IsCanadianMarketDepth.
		/// </summary>
		public readonly int DepthType, DepthView, DepthGrouping;
		/// <summary>
		/// Byte sent to the server as the depth code.
		/// </summary>
		public readonly byte DepthCode;

		public MarketDepthMappingItem(int depthType, int depthView, int depthGrouping, byte depthCode)
		{
			DepthType = depthType;
			DepthView = depthView;
			DepthGrouping = depthGrouping;
			DepthCode = depthCode;
		}
	}
}
