/*
 * Lists the message-type byte values for packets the server sends to the client. They cover
 * session control, such as authorization, disconnect and AreYouAlive, then quotes, news, bars,
 * symbol lists, time and sales, and market depth.
 */
namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Each value must stay unique so that a type byte maps to exactly one message kind. The
	/// numbering has gaps that are left unassigned, such as 3, 7 to 9 and 11.
	/// </summary>
	internal class ServerToClient
	{
		/// <summary>
		/// These three codes sit at the very top of the byte range, 253 to 255, far from the
		/// sequential codes that start at 1, so the two groups cannot overlap.
		/// </summary>
		public const byte DbcApiForwardRoll = (byte) 0xfd;    // 253 - forward roll
		public const byte DbcApiSnapshotDeltaDelayed = (byte) 0xfe;   // 254 - snapshot delta packs
		public const byte DbcApiSnapshotDelta = (byte) 0xff;    // 255 - snapshot packs

		public const byte UserAuthorized = 1;
		public const byte YouAreNotAuthorized = 2;
		public const byte QuoteLimit = 4;
		public const byte Disconnect = 5;
		public const byte AreYouAlive = 6;

		public const byte DWMQYHistoricBars = 10;

		public const byte HistoricBars = 12;
		public const byte ClientProperties = 13;
		public const byte NewsSearch = 14;
		public const byte NewsMessage = 15;    //  out argument: Headline and Story separately.
		public const byte QuotesSnapshot = 16;
		public const byte SubscribeFailed = 17;
		public const byte QuotesSnapshotDelta = 18;
		public const byte NotEntitled = 19;
		public const byte SymbolList = 20;
		public const byte SymbolConversion = 21;
		public const byte Alias = 22;			// message alias:  client broadcast to unit collector for archiving
		public const byte Scan = 27;
		public const byte NewsHeadlineStory = 28;
		public const byte CID = 30;
		public const byte Dictionary = 31;
		public const byte SessionInfo = 32;
		public const byte BarSet = 33;
		public const byte BarSubscribeFailed = 34;
		public const byte NewsHeadline = 36;
		public const byte LegacyNewsHeadline = 37;
		public const byte OptionInfo = 40;
		public const byte OptionList = 41;
		public const byte MDLevel2Data = 43;
		public const byte MDTotalViewData = 44;
		public const byte TimeAndSalesData = 45;
		public const byte NewsStoryText = 49;
		public const byte TimeAndSalesDenied = 51;
		public const byte StatusStreaming = 53;
		public const byte StatusUnsubscribe = 54;
		public const byte ArchivedHeadlines = 57;
		public const byte NewsStoryURL = 58;
		public const byte DQuotesSnapshot = 59;
		public const byte DQuotesSnapshotDelta = 60;
		public const byte TimeAndSalesLitlleEndianData = 61;
		public const byte FileData = 62;
		public const byte NewsServicesList = 63;
		public const byte BrokerHistory = 64;
		/// <summary>
		/// The WithClientData variants (67, 68 and 70) have codes separate from BarSet and
		/// TimeAndSalesData, so each form is told apart by its type byte alone.
		/// </summary>
		public const byte BarsSetWithClientData = 67;
		public const byte ErrorWithClientData = 68;
		public const byte TimeBeacon = 69;
		public const byte TimeAndSalesWithClientData = 70;
		public const byte ServerName = 71;
		public const byte MDLevel2Failed = 72;
		public const byte MDTotalViewFailed = 73;
		/// <summary>
		/// CIDTimeAndSalesData and FLEXTimeAndSalesData (74 and 76) are likewise distinct from
		/// plain TimeAndSalesData (45) and TimeAndSalesLitlleEndianData (61).
		/// </summary>
		public const byte CIDTimeAndSalesData = 74;
		public const byte UnsubscribeComplete = 75;
		public const byte FLEXTimeAndSalesData = 76;
		public const byte MarketDepthReset = 77;
		public const byte MarketDepthFailed = 78;
		public const byte MarketDepthUpdate = 79;
		public const byte MarketDepthInfo = 80;
		public const byte MarketDepthAdvise = 81;
		public const byte MarketDepthUnadvise = 82;
		public const byte NetOrderAdvise = 83;
		public const byte NetOrderUnadvise = 84;
	}
}
