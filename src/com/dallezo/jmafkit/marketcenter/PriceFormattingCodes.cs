using System;

namespace com.dallezo.jmafkit.marketcenter {
	internal class PriceFormattingCodes {
		public const int FL0 = 0;       // Floating Point with 0 decimals.
		public const int FL1 = 1;         // Floating Point with 1 decimals.
		public const int FL2 = 2;         // Floating Point with 2 decimals.
		public const int FL3 = 3;         // Floating Point with 3 decimal.
		public const int FL4 = 4;         // Floating Point with 4 decimal.
		public const int FL5 = 5;         // Floating Point with 5 decimal.
		public const int FL6 = 6;         // Floating Point with 6 decimal.
		public const int FL7 = 7;         // Floating Point with 7 decimal.
		public const int FL8 = 8;         // Floating Point with 8 decimal.
		public const int FL9 = 9;         // Floating Point with 9 decimal.
		public const int GRAIN = 10;      // Grain '1/8'.
		public const int I32NDS = 11;     // x/32nds
		public const int STOCK = 12;      // Stock '61.5'.
		public const int STOCKOPTION = 13;  // StockOption '1.25'.
		public const int FRACTION = 14;
		public const int GENERAL = 15;    // General Formatting '0.001'.

		/// <summary>
		/// For example, I3 = 23 means integer form with 3 decimal places.
		/// </summary>
		public const int I0 = 20;         // Integer (0 decimal places)
		public const int I1 = 21;         // Integer (1 decimal places)
		public const int I2 = 22;
		public const int I3 = 23;
		public const int I4 = 24;
		public const int I5 = 25;
		public const int I6 = 26;
		public const int I7 = 27;
		public const int I8 = 28;
		public const int I9 = 29;
		public const int FLBASE = 30;     // Floating Point Base Codes
		public const int TBILL = 31;      // US TBills
		public const int TNOTE = 32;      // US T-Notes
		public const int NOTEFUT = 33;    // US T-Notes futures
		public const int IBASE = 34;

		/// <summary>
		/// Codes 16 to 19 are not defined, so the numbering continues from 35 after IBASE.
		/// </summary>
		public const int FLBASEBB = 35;   // Base Index Codes

		public const int FR2 = 36;   // Band B fractions
	}
}
