namespace com.dallezo.jmaf.timesales {

	/// <summary>
	/// Gives indexed access to a symbol's ticks, split into real-time and historical parts, and
	/// requests more history.
	/// </summary>
	public interface TimeSalesProvider : StatusSource, System.IDisposable {

		int Count {get;}
		/// <summary>
		/// Count can differ from UnfilteredCount because Count is taken after filtering.
		/// </summary>
		int UnfilteredCount {get;}
		TimeSalesInfo GetTimeSalesData(int index) ;
		TimeSalesInfo FirstDownloadedTimeSalesData {get;}
		int RealTimeCount {get;}
		TimeSalesInfo GetRealTimeData(int index) ;
		int HistoricalCount {get;}
		TimeSalesInfo GetHistoricalData(int index) ;
		bool HistoricalDataComplete {get;}
		int TimeDisplayType {set;}
		void AddTimeSalesListener(TimeSalesListener timeSalesListener) ;
		void RemoveTimeSalesListener(TimeSalesListener timeSalesListener) ;
		/// <summary>
		/// ticCount is how many more ticks to ask for; cleanUpExistingData asks for the ticks
		/// already held to be dropped first.
		/// </summary>
		void RequestMoreData(int ticCount, bool cleanUpExistingData) ;
		void RequestMoreData() ;
		int TotalTicsLimit {set;}
		bool TotalTicsLimitReached {get;}
		double MinBlockTrade {get;}
		void Refresh() ;

		/**
	     * returns true if time and sales in not display only
	     * @return
	     */
		bool UseCache() ;

		/**
	     * @deprecated
	     */
		object GetFieldValue(com.dallezo.jmaf.tuple.ActiveField activeField) ;

		/**
	     * @deprecated
	     */
		int GetIntFieldValue(com.dallezo.jmaf.tuple.ActiveField activeField) ;

		/**
	     * @deprecated
	     */
		double GetDoubleFieldValue(com.dallezo.jmaf.tuple.ActiveField activeField) ;

		/**
	   * a value isHighLowPrice returns HIGH if it is new high, return LOW if it is new low, otherwise returns null.
	   * if-else in this function based on typeId, typeId BID,StopBid all filter out from todays_hilo. Defined in priceconversionutil and predefinedrelabelvalueproviderV3.
	   * If typeId is TRADE OR UNDEFINED, function checks on price.
	   * @param
	   * @return
	   */
		TimeSalesProvider_HighLowPrice IsHighLowPrice(TimeSalesInfo tick) ;
	} ;

	/// <summary>
	/// DEFAULT_REQUEST_SIZE gives a default tick count of 1200 for a single history request.
	/// </summary>
	public static class TimeSalesProvider_Fields {
		public const int DEFAULT_REQUEST_SIZE  = 1200;
	} ;

	/// <summary>
	/// HIGH52 and LOW52 are the 52-week counterparts of HIGH and LOW; NONE is a price that is
	/// neither.
	/// </summary>
	public enum TimeSalesProvider_HighLowPrice {
		HIGH,
		LOW,
		HIGH52,
		LOW52,
		NONE
	} ;
} ;
