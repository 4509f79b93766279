namespace com.dallezo.jmafkit.marketcenter {
	/// <summary>
	/// Bit masks for the status bytes. Several names share one value and only the category of the
	/// record decides which meaning applies, so test a bit only in its own context.
	/// </summary>
	internal class StatusBytes {
		public const int STATUS1_BIT_ROSBIDASKMORECURRENT = 1;
		public const int STATUS1_BIT_ROSREALTIMETRADEORBIDASK = 2;
		public const int STATUS1_BIT_ROSOPEN = 4;
		public const int STATUS1_BIT_ROSSETTLEMENT = 8;
		/// <summary>
		/// Same bit as ROSSETTLEMENT, which is 8.
		/// </summary>
		public const int STATUS1_BIT_ROSOPTVOLASDATE = 8;     // For options only - indicates that volatility may change
		/// <summary>
		/// Also bit 8. It is read this way only for last-trade status.
		/// </summary>
		public const int STATUS1_BIT_ROSREJECTEDTRADE = 8;    // For last trade status - set if the trade gets rejected
		/// <summary>
		/// A two-bit field, not a flag. Mask with 48 and then compare with UP (0), DOWN (16) or
		/// CALCULATE (32).
		/// </summary>
		public const int STATUS1_BIT_ROSTICKMASK = 48;
		/// <summary>
		/// Zero means "up" only after masking. It cannot be tested with an AND.
		/// </summary>
		public const int STATUS1_BIT_ROSTICKBITUP = 0;
		public const int STATUS1_BIT_ROSTICKBITDOWN = 16;
		public const int STATUS1_BIT_ROSTICKCALCULATE = 32;
		public const int STATUS1_BIT_ROSNOSTATUSUPDATE = 128;         // Keep Last Quote Status for confirmations, ebs, and minz id updates

		public const int STATUS2_BIT_ROSEXDIVIDEND = 1;
		/// <summary>
		/// Shares bit 1 with ROSEXDIVIDEND.
		/// </summary>
		public const int STATUS2_BIT_ROSLOWSETBYASK = 1;              // For options only - indicates that contract is low by ask
		public const int STATUS2_BIT_ROSWEATHEROUTOFSEQUENCE = 2;     // For Weather contract - Out of sequence run history
		public const int STATUS2_BIT_ROSNOMINAL = 4;
		public const int STATUS2_BIT_WROSHASSPECIALOPTIONS = 4;       // For stocks: STOCKS has Combined, Deal & Book; Stocks: Symbol has options, futures or stocks enabled
		/// <summary>
		/// The bits here are not in ascending order. WEATHERREFRESH is 16 and FUTVOLASDATE is 8.
		/// </summary>
		public const int STATUS2_BIT_ROSWEATHERREFRESH = 16;          // For weather contracts - run refresh
		public const int STATUS2_BIT_ROSFUTVOLASDATE = 8;

		public const int STATUS3_BIT_ROSINVALIDATETRADE = 1;
		/// <summary>
		/// Bits 1, 2 and 4 of status 3 each carry a weather-only meaning as well.
		/// </summary>
		public const int STATUS3_BIT_ROSWEATHERMODELRUNCHANGE = 1;    // Used in Weather only
		public const int STATUS3_BIT_ROSINVALIDATEBIDASK = 2;
		public const int STATUS3_BIT_ROSWEATHEROUTOFSEQUENCE = 2;     // Used in Weather only
		public const int STATUS3_BIT_ROSCONTINUOUSCONTRACT = 4;
		public const int STATUS3_BIT_ROSSTOCKINVALIDATEALL = 4;       // Used in Stock Symbol level only
		public const int STATUS3_BIT_ROSWEATHERMODELRUNCHANGE0 = 4;   // Used in Weather only
		public const int STATUS3_BIT_ROSDELETECONTRACT = 8;
		public const int STATUS3_BIT_ROSFUTVOLASDATE = 16;

		/// <summary>
		/// FUTFASTMARKET and NOMINALDAYCLOSE both use bit 32.
		/// </summary>
		public const int STATUS3_BIT_ROSFUTFASTMARKET = 32;

		public const int STATUS3_BIT_ROSNOMINALDAYCLOSE = 32;

		public const int STATUS3_BIT_WROSSECSTATBITSOK = 0x80;        // send it to the client if s1b7 set

		public const int STATUS4_BIT_WROSBONDTB = 1;      // Bond Technical Break
		public const int STATUS4_BIT_WROSBANKRUPTCY = 1;  // Equity
		public const int STATUS4_BIT_WROSBONDTN = 2;      // Bond Technical New
		public const int STATUS4_BIT_WROSPENDINGDELISTING = 2;
		public const int STATUS4_BIT_WROSHASOPTIONS = 4;
		public const int STATUS4_BIT_WROSUPC = 8;
		/// <summary>
		/// Status 4 repeats the tick field layout of status 1 at the same mask, 48.
		/// </summary>
		public const int STATUS4_BIT_ROSTICKMASK = 48;
		public const int STATUS4_BIT_ROSTICKBITUP = 0;
		public const int STATUS4_BIT_ROSTICKBITDOWN = 16;
		public const int STATUS4_BIT_ROSTICKCALCULATE = 32;
		public const int STATUS4_BIT_WROSVALIDUPC = 0x80;

		public const int STATUS5_BIT_ROSINVALIDATEALL = 1;
		public const int STATUS5_BIT_ROSFREE = 2;
		public const int STATUS5_BIT_ROSLOWCOST = 2;

		public const int STATUS6_BIT_WROSRTEVENT = 1;
		public const int STATUS6_BIT_WROSRTQUALIFIEDTRADE = 1;
		public const int STATUS6_BIT_WROSCIDRNOSEQUENCE = 2;
		public const int STATUS6_BIT_WROSRTFORMT = 2;
		public const int STATUS6_BIT_WROSLATEFILLING = 4;
		public const int STATUS6_BIT_WROSRTTRADE = 8;
		public const int STATUS6_BIT_WROSRTBID = 16;
		public const int STATUS6_BIT_WROSRTASK = 32;
		/// <summary>
		/// 196 is 128 + 64 + 4, so this mask covers LATEFILLING and the two top bits.
		/// </summary>
		public const int STATUS6_BIT_WROSMASKNORTBITS = 196;

		/// <summary>
		/// The STATUSM values are bits of a wider int, from 1 up to bit 31.
		/// </summary>
		public const int STATUSM_BIT_ROSPREMARKETQUOTE = 65536;
		public const int STATUSM_BIT_ROSPREMARKET = 32768;
		public const int STATUSM_BIT_ROSUNPRICEDBID = 16384;
		public const int STATUSM_BIT_ROSUNPRICEDASK = 8192;
		public const int STATUSM_BIT_ROSBIDWANTED = 4096;
		public const int STATUSM_BIT_ROSASKWANTED = 2048;
		public const int STATUSM_BIT_ROSDELETE = 1024;
		public const int STATUSM_BIT_ROSTICKINELIGIBLE = 512;
		public const int STATUSM_BIT_ROSDAILYHISTINELIGIBLE = 256;
		public const int STATUSM_BIT_ROSQUALIFIEDTRADE = 128;

		/// <summary>
		/// The WROS bits 1 to 64 share the low byte with ROSQUALIFIEDTRADE at 128.
		/// </summary>
		public const int STATUSM_BIT_WROSPREMARKETLASTFORMT = 1;
		public const int STATUSM_BIT_WROSPREMARKETBID = 2;
		public const int STATUSM_BIT_WROSPREMARKETASK = 4;

		public const int STATUSM_BIT_WROSCLEAROPENR1 = 8;
		public const int STATUSM_BIT_WROSCLEAROPENR2 = 16;
		public const int STATUSM_BIT_WROSCLEARCLOSER1 = 32;
		public const int STATUSM_BIT_WROSCLEARCLOSER2 = 64;
		/// <summary>
		/// The CLEAR flags continue above bit 16, starting at 131072, which is bit 17.
		/// </summary>
		public const int STATUSM_BIT_WROSCLEAROPEN = 131072;
		public const int STATUSM_BIT_WROSCLEARCLOSE = 262144;
		public const int STATUSM_BIT_WROSCLEARBIDSIZE = 524288;
		public const int STATUSM_BIT_WROSCLEARASKSIZE = 1048576;

		public const int STATUSM_BIT_ROSTRADINGHALTED = 1073741824;
		/// <summary>
		/// Bit 31 is the sign bit, so unchecked is needed and the value is negative as an int.
		/// </summary>
		public const int STATUSM_BIT_ROSFORMT = unchecked((int)0x80000000);

		/// <summary>
		/// Symbol status values are plain codes, not bit positions. ACTIVE is zero.
		/// </summary>
		public const int SYMBOL_STATUS_ACTIVE = 0x00;
		public const int SYMBOL_STATUS_EXPIRED = 0x01;     // Exported symbol has expired
		public const int SYMBOL_STATUS_EXPORTABLE = 0x02;  // Symbol exportable from data-store
	}
}
