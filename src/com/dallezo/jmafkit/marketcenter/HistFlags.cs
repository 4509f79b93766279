/*
 * Bit flags for choosing historical data columns. Each flag is a distinct power of two, so flags
 * can be ORed into one long mask; for example, HIST_OPEN | HIST_CLOSE equals 9.
 */
namespace com.dallezo.jmafkit.marketcenter {
	internal class HistFlags {
		public const long HIST_OPEN = 1L;
		public const long HIST_HIGH = 2L;
		public const long HIST_LOW = 4L;
		public const long HIST_CLOSE = 8L;
		public const long HIST_VOLUME = 16L;
		public const long HIST_OPENINTEREST = 32L;
		public const long HIST_TRADE_DATE = 1048576L;
		public const long HIST_SETTLEMENT_DATE = 2097152L;
		public const long HIST_SETTLEMENT_PRICE = 4194304L;
		public const long HIST_MF_MER = 67108864L;
		public const long HIST_EODBID = 16777216L;
		public const long HIST_EODASK = 33554432L;
		public const long HIST_MF_TOTALASST = 134217728L;
	}
}
