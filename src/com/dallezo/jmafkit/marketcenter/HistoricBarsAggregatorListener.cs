namespace com.dallezo.jmafkit.marketcenter {

	/// <summary>
	/// Receives aggregated flex bars with the time of the request and any extra settings.
	/// </summary>
	public interface HistoricBarsAggregatorListener {
		/**
	     * this interface for FuturesBarDataAggregator plan to support all the cqBarUpdate type
	     * @param requestDateTime data when the bar was created
	     * @param settings some specifics settings
	     * @param bar lastUpdate bar is bar
	     */
		void OnFlexBarData(System.DateTime requestDateTime, AbstractHistoricBarsAggregator.IAdditionalSettings settings, System.Collections.Generic.List<com.dallezo.jmaf.charts.GenericBarData> bar) ;
	} ;
} ;
