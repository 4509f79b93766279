/*
 * Assigns numeric ids to the fields a delta update can carry. These run from prices, sizes and
 * exchanges through status bytes, sequence numbers and qualifiers to bond analytics.
 */
namespace com.dallezo.jmafkit.marketcenter {
	/// <summary>
	/// The ids are plain ints used as field selectors, and each value must stay unique. Some
	/// numbers in the range are left unassigned, such as 15 to 17 and 23.
	/// </summary>
	internal class DeltaValueIds {
		public const int Open = 0;
		public const int High = 1;
		public const int Low = 2;
		public const int Last = 3;
		public const int Yesterday = 4;
		public const int Volume = 5;
		public const int TradeSize = 6;
		public const int Bid = 7;
		public const int BidSize = 8;
		public const int Ask = 9;
		public const int AskSize = 10;
		public const int ListExchange = 11;
		public const int TradeExchange = 12;
		public const int BidExchange = 13;
		public const int AskExchange = 14;

		/// <summary>
		/// Ids 15, 16 and 17 are not defined, so the numbering jumps from AskExchange at 14 to Time
		/// at 18.
		/// </summary>
		public const int Time = 18;
		public const int Direction = 19;
		public const int Upc = 20;
		public const int Wk52Hi = 21;
		public const int Wk52Lo = 22;

		/// <summary>
		/// Id 23 is unassigned, so Name follows Wk52Lo with a gap.
		/// </summary>
		public const int Name = 24;
		public const int Nav = 25;
		public const int Formt = 26;
		public const int Settlement = 27;
		public const int Basecode = 28;
		public const int OpenInterest = 29;
		public const int LastTradeTime = 30;
		public const int AccuVolume = 31;

		public const int BETA = 32;
		public const int HeadlineCount = 33;
		public const int VWAP = 34;

		public const int OldSettlement = 35;
		public const int NewSettlement = 36;
		public const int Status1 = 37;
		public const int Status2 = 38;
		public const int Status3 = 39;
		public const int Status4 = 40;
		public const int Status5 = 41;
		public const int Status6 = 42;
		public const int MoreStatus = 43;
		public const int MidPrice = 44;
		public const int CurrTradingDate = 45;

		/// <summary>
		/// The size ids come in Small/Short pairs for each side: trade is 46 and 47, bid is 48 and
		/// 49, ask is 50 and 51.
		/// </summary>
		public const int SmallTradeSize = 46;
		public const int ShortTradeSize = 47;
		public const int SmallBidSize = 48;
		public const int ShortBidSize = 49;
		public const int SmallAskSize = 50;
		public const int ShortAskSize = 51;

		public const int Yield = 52;
		public const int AskYield = 53;
		public const int BidYield = 54;
		public const int BlockTradeCount1 = 55;
		public const int BlockTradeCount2 = 56;
		public const int BlockTradeCount3 = 57;
		public const int BlockTradeVolume1 = 58;
		public const int BlockTradeVolume2 = 59;
		public const int BlockTradeVolume3 = 60;
		public const int BrokerBuyerID = 61;
		public const int BrokerSellerID = 62;

		public const int LastSequenceNumber = 63;
		public const int BidSequenceNumber = 64;
		public const int AskSequenceNumber = 65;
		public const int FormTSequenceNumber = 66;
		/// <summary>
		/// Each qualifier group holds four consecutive ids: Last 67 to 70, Bid 71 to 74, Ask 75 to
		/// 78, FormT 79 to 82, Special 87 to 90 and MidPrice 93 to 96. Qualifier n of a group is
		/// therefore the group's first id plus n-1.
		/// </summary>
		public const int LastQualifier1 = 67;
		public const int LastQualifier2 = 68;
		public const int LastQualifier3 = 69;
		public const int LastQualifier4 = 70;
		public const int BidQualifier1 = 71;
		public const int BidQualifier2 = 72;
		public const int BidQualifier3 = 73;
		public const int BidQualifier4 = 74;
		public const int AskQualifier1 = 75;
		public const int AskQualifier2 = 76;
		public const int AskQualifier3 = 77;
		public const int AskQualifier4 = 78;
		public const int FormTQualifier1 = 79;
		public const int FormTQualifier2 = 80;
		public const int FormTQualifier3 = 81;
		public const int FormTQualifier4 = 82;
		public const int SpecialTradePrice = 83;
		public const int SpecialTradeSize = 84;
		public const int SpecialTradeExchange = 85;
		public const int SpecialTradeSequence = 86;
		public const int SpecialQualifier1 = 87;
		public const int SpecialQualifier2 = 88;
		public const int SpecialQualifier3 = 89;
		public const int SpecialQualifier4 = 90;
		public const int BidTime = 91;
		public const int AskTime = 92;
		public const int MidPriceQualifier1 = 93;
		public const int MidPriceQualifier2 = 94;
		public const int MidPriceQualifier3 = 95;
		public const int MidPriceQualifier4 = 96;
		public const int BidSpread = 97;
		public const int AskSpread = 98;
		public const int MidSpread = 99;
		public const int MidYield = 100;
		public const int BenchmarkYield = 101;
		public const int Convexity = 102;
		public const int EffectiveDuration = 103;
		public const int AccruedInterest = 104;
		public const int RedemptionPrice = 105;
		public const int BulletYield = 106;
		public const int BulletPrice = 107;
		public const int SettlementDate = 108;
		/// <summary>
		/// YieldType at 109 is the highest regular id, so 110 to 253 are unused.
		/// </summary>
		public const int YieldType = 109;

		// LRT card server-side values
		public const int LRTField = 255;
		/// <summary>
		/// LRTField and LRTInvalidate sit at 255 and 254, far above the regular ids, so the two
		/// groups cannot collide.
		/// </summary>
		public const int LRTInvalidate = 254;
	}
}
