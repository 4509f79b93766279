namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Defines list of messagers and their mnemonics sent by ELJ client to the server
	/// </summary>
	internal class ClientToServer
	{
		/// <summary>Sent periodically to indicate client connection is alive</summary>
		public const byte IAmAlive = 6;

		/// <summary>Used to get user's entitlement information from server. Has parameters user, password and broker ID</summary>
		public const byte AuthorizeUser = 7;

		/// <summary>Used to send Subscribe Quotes request to server . Server immediately responds with real-time stream for requested symbol</summary>
		public const byte SubscribeToQuotesWithOptions = 8;

		/// <summary>Used to send Snapshot request to server</summary>
		public const byte RequestSnapshotWithOptions = 9;

		/// <summary>Used to ask historical data by date,time and interval</summary>
		public const byte DWMQYRequestHistoricBars = 10;

		/// <summary>Used to send Bars request to server</summary>
		public const byte RequestHistoricBars = 12;

		/// <summary>Used to get newsHeadlines snapshot from server</summary>
		public const byte RequestNews = 14;

		/// <summary>Used to send News unsbcribe request to server</summary>
		public const byte UnsubscribeNews = 15;

		/// <summary>Used to send Quotes subscribe request to server</summary>
		public const byte SubscribeToQuotes = 16;

		/// <summary>Used to send Quotes Unsubscribe request to server</summary>
		public const byte UnsubscribeFromQuotes = 17;

		/// <summary>constant used as a paramter for RequestSymbolList</summary>
		public const byte RequestSymbolList = 20;

		/// <summary>used to request sybol conversion (symbol to internal, internal to display)</summary>
		public const byte RequestSymbolConversion = 21;

		/// <summary>Used to send Alias request to server</summary>
		public const byte RequestAliasSymbol = 22;

		/// <summary>Used to request a scan</summary>
		public const byte RequestScan = 27;

		/// <summary>Used to send NewsHeadline Story request to server</summary>
		public const byte RequestNewsHeadlineStory = 28;

		/// <summary>Used to send dictionary request to server</summary>
		public const byte GetDictionary = 31;

		/// <summary>Used to send Bars request to server</summary>
		public const byte RequestBars = 32;

		/// <summary>Used to get legacy (pre-service news system) headline messages stories from server</summary>
		public const byte RequestLegacyNewsHeadlines = 34;

		/// <summary>Used to get newsHeadlines snapshot from server</summary>
		public const byte RequestNewsHeadlines = 35;

		/// <summary>option info request to server</summary>
		public const byte RequestOptionInfo = 37;

		/// <summary>option list request to server</summary>
		public const byte RequestOptionList = 39;

		/// <summary>Used to send stop news message</summary>
		public const byte StopNews = 41;

		/// <summary>Used to send a MarketDepth request to server</summary>
		public const byte RequestMDLevel2 = 42;

		/// <summary>Used to send a MarketDepth unsbucribe request to server</summary>
		public const byte UnsubscribeFromMDLevel2 = 43;

		/// <summary>
		/// Requests a TotalView market depth stream; paired with UnsubscribeFromMDTotalView, which
		/// ends it.
		/// </summary>
		public const byte RequestMDTotalView = 44;

		/// <summary>
		/// Ends a stream started with RequestMDTotalView. Codes are sent as one byte each, so every
		/// value here must stay unique and within 0 to 255.
		/// </summary>
		public const byte UnsubscribeFromMDTotalView = 45;

		/// <summary>Used to request a time&amp;sales subscription</summary>
		public const byte RequestTimeAndSales = 48;

		/// <summary>Used to send a snapshot request to server</summary>
		public const byte RequestSnapshot = 50;

		/// <summary>Used to send status subscribe request</summary>
		public const byte SubscribeStatus = 53;

		/// <summary>Used to send status unsubscribe request</summary>
		public const byte UnsubscribeStatus = 54;

		/// <summary>
		/// Used to get legacy (pre-service news system) archived headline messages cover from server
		/// </summary>
		public const byte RequestArchivedNewsHeadlines = 56;

		/// <summary>used to request a file from server, for help</summary>
		public const byte RequestFile = 58;

		/// <summary>Used to get list of news providers from server</summary>
		public const byte RequestNewsServices = 59;

		/// <summary>
		/// Used to requests a subscription to broker history and whether or not the history is partitioned by a given group
		/// </summary>
		public const byte RequestBrokerHistory = 60;

		/// <summary>Used to send request for news story to server</summary>
		public const byte RequestNewsStory = 63;

		/// <summary>Used to request a bars time request </summary>
		public const byte RequestBarsByTime = 64;

		/// <summary>Used to request a session request</summary>
		public const byte RequestSesionInfo = 65;

		/// <summary>
		/// Used to request time beacon service from server. Try to receive received time information from the server.
		/// </summary>
		public const byte RequestTimeBeacon = 66;

		/// <summary>
		/// Used to request a time and sales with client filter data specified
		/// </summary>
		public const byte RequestTimeAndSalesWithClientData = 67;

		/// <summary>Used to request a broadcast mode</summary>
		public const byte RequestBCastMode = 68;

		/// <summary>
		/// Used to request a time and sale subscription with
		///        input values that can be used as filters by the server.
		/// </summary>
		public const byte RequestTimeAndSalesWithFilter = 69;

		/// <summary>
		/// Used to request a unsubscribe from Mdtsxbook broadcasting
		/// </summary>
		public const byte UnsubscribeFromMDTSXBook = 70;

		/// <summary>
		/// Sent to server to request full MD Level 2 snapshot. Use it to get deapth by specific code.
		/// </summary>
		public const byte RequestMarketDepth = 72;

		/// <summary>
		/// Sent to server to indicate that we don't need MD Level 2 snapshot anymore.
		/// </summary>
		public const byte StopMarketDepth = 73;
		/// <summary>
		/// Sent to server to request human readable description of market depth.
		/// </summary>
		public const byte RequestMarketDepthInfo = 80;
		/// <summary>
		/// Sent to server to subscribe for market depth by direct book order code
		/// </summary>
		public const byte RequestMarketDepthAdvise = 81;
		/// <summary>
		/// Remove current market depth subscription by order code;
		/// </summary>
		public const byte RequestMarketDepthUnadvise = 82;
		/// <summary>
		/// Subscribe for net order status and per-exchange totals for all books at once
		/// </summary>
		public const byte RequestNetOrderAdvise = 83;

		/// <summary>
		/// Unsubscribe from net order status and per-exchange totals for all books at once
		/// </summary>
		public const byte RequestNetOrderUnadvise = 84;

		/// <summary>
		/// Used to request bars with an option filter
		/// </summary>
		public const byte RequestBarsWithOptionFilter = 11;

	}
}
