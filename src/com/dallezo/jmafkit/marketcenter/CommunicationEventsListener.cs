/*
 * Receives what a market data connection delivers: connection state, quote snapshots and deltas,
 * symbol status, bars, time and sales, symbol, option and futures metadata, market depth, a time
 * beacon, file data, dictionary responses and alias info. Many callbacks carry a clientData
 * integer, and list callbacks carry hasMoreData.
 */
namespace com.dallezo.jmafkit.marketcenter {

	public interface CommunicationEventsListener {
		void OnConnected() ;

		void OnDisconnected() ;

		void OnQuotesSnapshot(SnapshotData quotes) ;

		void OnQuotesSnapshotDelta(SnapshotData quotesDeltas) ;

		void OnQuotesError(string symbol, string errorMessage) ;

		void OnSymbolStatus(SymbolStatusData statusData) ;

		/// <summary>
		/// The three OnBarsSet overloads take, in turn, bars with a periodicity, flex data with a
		/// completeness flag, or bars with both a periodicity and a completeness flag.
		/// </summary>
		void OnBarsSet(int clientData, string symbol, short periodicity, int adjustment, com.dallezo.jmaf.charts.BarData[] bars) ;

		void OnBarsSet(int clientData, string symbol, bool isComplete, int adjustment, com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexData data) ;

		void OnBarsSet(int clientData, string symbol, short periodicity, bool isComplete, int adjustment, com.dallezo.jmaf.charts.BarData[] bars) ;

		void OnTimeAndSales(int clientData, string symbol, com.dallezo.jmaf.charts.BarData[] tics, bool hasMoreData) ;

		void OnFlexTimeAndSales(int clientData, string symbol, com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexData data, bool hasMoreData) ;

		void OnBarsError(string symbol, short periodicity, string errorMessage) ;

		void OnBarsWithClientDataError(int clientData, int errorCode, string errorMessage) ;

		/// <summary>
		/// Delivers trading sessions, holiday dates, a daylight-saving rule and splits for one
		/// symbol in a single call.
		/// </summary>
		void OnSymbolInfo(int clientData, string symbol, SessionInfo[] sessionInfos, System.DateTime[] holidays,
			DSTRule dstRule, Split[] splits) ;

		void OnOptionInfo(string symbol, OptionInfo[] optionInfo) ;

		void OnOptionList(string rootSymbol, OptionData[] optionList) ;

		void OnOptionChain(string symbol, int type, OptionData[] optionList, bool hasMoreData) ;

		void OnSymbolList(string symbol, string[] regionalSymbols, int type, bool hasMoreData) ;

		void OnFuturesChain(string rootSymbol, com.dallezo.jmaf.futureschain.FuturesChainItem[] futuresList, bool hasMoreData) ;

		void OnRegionalSymbols(string symbol, string[] regionalSymbols, bool hasMoreData) ;

		/// <summary>
		/// The three depth callbacks all take symbol and mdID, so a handler can key its state on
		/// that pair.
		/// </summary>
		void OnMarketDepth(string symbol, byte mdID, com.dallezo.jmaf.marketdepth.MarketDepthData mdData, byte action) ;

		void OnMarketDepthError(string symbol, byte mdID, string errorMessage) ;

		void OnMarketDepthReset(string symbol, byte mdID) ;

		void OnTimeBeacon(System.DateTime timeBeacon) ;

		void OnFileDataReceived(int clientData, byte[] data) ;

		/// <summary>
		/// Unlike the other members, this name starts with a lowercase letter, and implementations
		/// must match it exactly.
		/// </summary>
		void onFlexDataDictionaryReceived(int clientData, string response) ;

		void OnAliasInfoReceived(string requestedSymbol, string aliasSymbol, System.DateTime timeStamp, bool isRoot, bool isAlias) ;
	} ;
} ;
