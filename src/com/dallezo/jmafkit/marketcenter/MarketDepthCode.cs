namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Define implemented MarketDepth codes
	/// </summary>	
	internal class MarketDepthCode
	{

		/// <summary>Specific MD request book order codes</summary>
		public const byte QuoteView = 0;
		/// <summary>complete archipelago book</summary>
		public const byte MixedView = 1;
		/// <summary>Nasdaq Level 2</summary>
		public const byte Level2 = 2;
		/// <summary>NEW YORK ORDER BOOK</summary>
		public const byte NYOB = 3;
		/// <summary>AMEX + NAS Totalview</summary>
		public const byte TotalView = 4;
		/// <summary>
		/// TSX Book
		/// </summary>
		public const byte TSXBook = 5;
		/// <summary>
		/// TSX Price book
		/// </summary>
		public const byte TSXPrice = 6;

		/// <summary>
		/// Arca Book view
		/// </summary>
		public const byte Arca = 7;

		/// <summary>
		/// Book order codes from here on have no description. Values only need to be unique within
		/// this class, since they travel as a single byte.
		/// </summary>
		public const byte CME = 8;

		public const byte CBT = 9;

		public const byte PinkSheet = 10;

		/// <summary>
		/// Board lot and odd lot views come in pairs, and the odd lot code is always the board lot
		/// code plus one, for example 11 and 12.
		/// </summary>
		public const byte TSXOBBoardLotView = 11;
		public const byte TSXOBOddLotView = 12;
		public const byte TSXPureOBBoardLotView = 13;
		public const byte TSXPureOBOddLotView = 14;
		public const byte TSXAlphaOBBoardLotView = 15;
		public const byte TSXAlphaOBOddLotView = 16;
		public const byte TSXOmegaOBBoardLotView = 17;
		public const byte TSXOmegaOBOddLotView = 18;
		public const byte TSXChixOBBoardLotView = 19;
		public const byte TSXChixOBOddLotView = 20;
		public const byte TSXAllOBBoardLotView = 21;
		public const byte TSXAllOBOddLotView = 22;
		public const byte TSXMBPBoardLotView = 23;
		public const byte TSXMBPOddLotView = 24;
		public const byte TSXPureMBPBoardLotView = 25;
		public const byte TSXPureMBPOddLotView = 26;
		public const byte TSXAlphaMBPBoardLotView = 27;
		public const byte TSXAlphaMBPOddLotView = 28;
		public const byte TSXOmegaMBPBoardLotView = 29;
		public const byte TSXOmegaMBPOddLotView = 30;
		public const byte TSXChixMBPBoardLotView = 31;
		public const byte TSXChixMBPOddLotView = 32;
		public const byte TSXAllMBPBoardLotView = 33;
		public const byte TSXAllMBPOddLotView = 34;

		/// <summary>
		/// Despite the name, this returns true for the seven depth types below. Apart from
		/// PinkSheet, the mapping table resolves them by view and grouping as well as by type; every
		/// other type maps by type alone.
		/// </summary>
		public static bool IsCanadianMarketDepth(int marketDepthType)
		{
			switch (marketDepthType)
			{
				case Level2:
				case TSXBook:
				case TSXPrice:
				case CME:
				case CBT:
				case Arca:
				case PinkSheet:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Finds the first table row matching the type. For the listed types other than PinkSheet,
		/// view and grouping must also match, for example Level2, 100, 201 gives TSXMBPBoardLotView, which is 23.
		/// When nothing matches, Level2 is returned.
		/// </summary>
		public static byte GetMarketDepthCode(int marketDepthType, int marketDepthView, int marketDepthGrouping)
		{
			foreach (MarketDepthMappingItem item in ourDepthMappingItems)
			{
				if (item.DepthType != marketDepthType)
				{
					continue;
				}
				// Other types, and PinkSheet, take the first row with a matching type, so their view and grouping
				// arguments are never compared and the -100 and -200 placeholders never matter.
				if (!IsCanadianMarketDepth(marketDepthType) || marketDepthType == PinkSheet)
				{
					return item.DepthCode;
				}
				if (item.DepthView == marketDepthView && item.DepthGrouping == marketDepthGrouping)
				{
					return item.DepthCode;
				}
			}
			// Fallback covers unknown types and unmatched view and grouping pairs alike, so a
			// caller cannot tell them apart from a real Level2 result.
			return Level2;
		}

		/// <summary>
		/// Row order matters: for types that are not in IsCanadianMarketDepth, only the first row
		/// for a type is ever reached, so a second row for the same type would never be used.
		/// </summary>
		private static readonly MarketDepthMappingItem[] ourDepthMappingItems =
		{
			new MarketDepthMappingItem(QuoteView, -100, -200, 4),
			new MarketDepthMappingItem(MixedView, -100, -200, 1),
			new MarketDepthMappingItem(NYOB, -100, -200, 3),
			new MarketDepthMappingItem(TotalView, -100, -200, 7),
			new MarketDepthMappingItem(TSXOBBoardLotView, -100, -200, 10),
			new MarketDepthMappingItem(PinkSheet, -100, -200, 5),
			new MarketDepthMappingItem(Level2, 100, 201, TSXMBPBoardLotView),
			new MarketDepthMappingItem(Level2, 100, 200, TSXOBBoardLotView),
			new MarketDepthMappingItem(Level2, 100, 202, TSXOBBoardLotView),
			new MarketDepthMappingItem(Level2, 101, 201, TSXMBPOddLotView),
			new MarketDepthMappingItem(Level2, 101, 200, TSXOBOddLotView),
			new MarketDepthMappingItem(Level2, 101, 202, TSXOBOddLotView),
			new MarketDepthMappingItem(TSXPrice, 100, 201, TSXAlphaMBPBoardLotView),
			new MarketDepthMappingItem(TSXPrice, 100, 200, TSXAlphaOBBoardLotView),
			new MarketDepthMappingItem(TSXPrice, 100, 202, TSXAlphaOBBoardLotView),
			new MarketDepthMappingItem(TSXPrice, 101, 201, TSXAlphaMBPOddLotView),
			new MarketDepthMappingItem(TSXPrice, 101, 200, TSXAlphaOBOddLotView),
			new MarketDepthMappingItem(TSXPrice, 101, 202, TSXAlphaOBOddLotView),
			new MarketDepthMappingItem(Arca, 100, 201, TSXChixMBPBoardLotView),
			new MarketDepthMappingItem(Arca, 100, 200, TSXChixOBBoardLotView),
			new MarketDepthMappingItem(Arca, 100, 202, TSXChixOBBoardLotView),
			new MarketDepthMappingItem(Arca, 101, 201, TSXChixMBPOddLotView),
			new MarketDepthMappingItem(Arca, 101, 200, TSXChixOBOddLotView),
			new MarketDepthMappingItem(Arca, 101, 202, TSXChixOBOddLotView),
			new MarketDepthMappingItem(CBT, 100, 201, TSXOmegaMBPBoardLotView),
			new MarketDepthMappingItem(CBT, 100, 200, TSXOmegaOBBoardLotView),
			new MarketDepthMappingItem(CBT, 100, 202, TSXOmegaOBBoardLotView),
			new MarketDepthMappingItem(CBT, 101, 201, TSXOmegaMBPOddLotView),
			new MarketDepthMappingItem(CBT, 101, 200, TSXOmegaOBOddLotView),
			new MarketDepthMappingItem(CBT, 101, 202, TSXOmegaOBOddLotView),
			new MarketDepthMappingItem(CME, 100, 201, TSXPureMBPBoardLotView),
			new MarketDepthMappingItem(CME, 100, 200, TSXPureOBBoardLotView),
			new MarketDepthMappingItem(CME, 100, 202, TSXPureOBBoardLotView),
			new MarketDepthMappingItem(CME, 101, 201, TSXPureMBPOddLotView),
			new MarketDepthMappingItem(CME, 101, 200, TSXPureOBOddLotView),
			new MarketDepthMappingItem(CME, 101, 202, TSXPureOBOddLotView),
			new MarketDepthMappingItem(TSXBook, 100, 201, TSXAllMBPBoardLotView),
			new MarketDepthMappingItem(TSXBook, 100, 200, TSXAllOBBoardLotView),
			new MarketDepthMappingItem(TSXBook, 100, 202, TSXAllOBBoardLotView),
			new MarketDepthMappingItem(TSXBook, 101, 201, TSXAllMBPOddLotView),
			new MarketDepthMappingItem(TSXBook, 101, 200, TSXAllOBOddLotView),
			new MarketDepthMappingItem(TSXBook, 101, 202, TSXAllOBOddLotView),
		};
	}
}
