namespace com.dallezo.jmafkit.marketcenter {
	/// <summary>
	/// Base codes are single lowercase letters, each standing for the divisor written beside it.
	/// Negative values mark the X codes.
	/// </summary>
	internal class BaseCodes {
		// Current Base Codes
		public const char BCX10K = (char)97;		//'a';        // -10000
		public const char BCX1K = (char)98;			//'b';         // -1000
		public const char BCX100 = (char)99;		//'c';         // -100
		public const char BCX10 = (char)100;		//'d';          // -10
		public const char BC1 = (char)101;			//'e';           // 1
		public const char BC2 = (char)102;			//'f';           // 2
		public const char BC4 = (char)103;			//'g';           // 4
		public const char BC8 = (char)104;			//'h';           // 8
		public const char BC10 = (char)105;			//'i';          // 10
		public const char BC16 = (char)106;			//'j';          // 16
		public const char BC32 = (char)107;			//'k';          // 32
		public const char BC64 = (char)108;			//'l';          // 64
		public const char BC100 = (char)109;		//'m';         // 100
		public const char BC1K = (char)110;			//'n';          // 1000
		public const char BC10K = (char)111;		//'o';         // 10000
		public const char BC100K = (char)112;		//'p';        // 100000
		public const char BC128 = (char)113;		//'q';         // 128
		public const char BC256 = (char)114;		//'r';         // 256
		public const char BC320 = (char)115;		//'s';         // 320
		/// <summary>
		/// The letters t, u and v (116 to 118) are not assigned here, so the sequence jumps from
		/// 's' to 'w'.
		/// </summary>
		public const char BC1M = (char)119;			//'w';          // 1000000
		public const char BC10M = (char)120;		//'x';         // 10000000
		public const char BC100M = (char)121;		//'y';        // 100000000
		public const char BC1B = (char)122;			//'z';          // 1000000000

		// Current Compensation Codes
		public const char CBCX10K = (char)65;		//'A';        // -10000
		public const char CBCX1K = (char)66;		//'B';         // -1000
		public const char CBCX100 = (char)67;		//'C';         // -100
		public const char CBCX10 = (char)68;		//'D';          // -10
		public const char CBC1 = (char)69;			//'E';           // Thru BC320;
		public const char CBC2 = (char)70;			//'F';
		public const char CBC4 = (char)71;			//'G';
		public const char CBC8 = (char)72;			//'H';
		public const char CBC10 = (char)73;			//'I';
		public const char CBC16 = (char)74;			//'J';
		public const char CBC32 = (char)75;			//'K';
		public const char CBC64 = (char)76;			//'L';
		public const char CBC100 = (char)77;		//'M';
		public const char CBC1K = (char)78;			//'N';
		public const char CBC10K = (char)79;		//'O';
		public const char CBC100K = (char)80;		//'P';
		public const char CBC128 = (char)81;		//'Q';
		public const char CBC256 = (char)82;		//'R';
		public const char CBC320 = (char)83;		//'S';

		/// <summary>
		/// 'T' (84) is not assigned. 'U' and 'V' are 320 × 10 and 320 × 2, and have no lowercase
		/// counterparts.
		/// </summary>
		public const char CBC3200 = (char)85;		//'U';        // 320 * 10
		public const char CBC640 = (char)86;		//'V';         // 320 * 2

		public const char CBC1M = (char)87;			//'W';          // 1000000
		public const char CBC10M = (char)88;		//'X';         // 10000000
		public const char CBC100M = (char)89;		//'Y';        // 100000000
		public const char CBC1B = (char)90;			//'Z';          // 1000000000
	}
}
