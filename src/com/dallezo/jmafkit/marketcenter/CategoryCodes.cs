/*
 * Maps the character category codes found in received data to the StandardActiveFields category
 * constants. The constants are character code points held as ints, so a char can be passed to
 * GetCategory directly. GetCategory is a plain switch with a fallback value for codes it doesn't
 * list.
 */
using com.dallezo.jmaf.tuple;

namespace com.dallezo.jmafkit.marketcenter {
	/// <summary>
	/// Each constant must stay unique, because GetCategory uses them as case labels and duplicate
	/// labels do not compile.
	/// </summary>
	internal class CategoryCodes {
		public const int CATEGORY_STOCK = 66;			//'B';     // Equity

		/// <summary>
		/// This code has its own case in GetCategory and returns CATEGORY_GENERIC_DATA. Only codes
		/// that have no case at all return CATEGORY_UNDEFINED.
		/// </summary>
		public const int CATEGORY_GENERIC_DATA = 69;	//'E';     // Unrecognized category
		public const int CATEGORY_FUTURE = 72;			//'H';
		public const int CATEGORY_FUTUREOPTION = 73;	//'I';
		public const int CATEGORY_CURRENCYOPTION = 74;	//'J';
		public const int CATEGORY_STOCKOPTION = 71;		//'G';
		public const int CATEGORY_INDICE = 65;			//'A';
		public const int CATEGORY_MUTUALFUND = 75;		//'K';
		public const int CATEGORY_MONEYFUND = 76;		//'L';

		public const int CATEGORY_CFTC = 81;
		public const int CATEGORY_GAINER = 85;
		public const int CATEGORY_HEADLINE = 86;
		public const int CATEGORY_MESSAGE = 49;		//'1';
		public const int CATEGORY_NALERT = 77;		//'M';
		public const int CATEGORY_DAILY = 50;
		public const int CATEGORY_DAILYFUND = 51;
		public const int CATEGORY_TICK = 52;
		public const int CATEGORY_TICKFUND = 53;
		public const int CATEGORY_QUESTION = 63;	//'?';
		public const int CATEGORY_PASS = 54;
		/// <summary>
		/// Value 56 is the '8' shown in the matching switch comment below.
		/// </summary>
		public const int CATEGORY_NSTOCK = 56;
		public const int CATEGORY_NINE = 57;		//'9';
		public const int CATEGORY_FILE = 70;		//'F';
		public const int CATEGORY_WEATHER = 79;		//'O';
		public const int CATEGORY_FORWARD = 87;		//'W';
		public const int CATEGORY_CIDR = 88;		//'X';

		public const int CATEGORY_SPREAD = 89;		//'Y';
		public const int CATEGORY_INFO = 90;		//'Z';
		public const int CATEGORY_BINARYROS = 55;	//'7';     // For Binary ROS messages
		/// <summary>
		/// CATEGORY_WRAPPER has no case in GetCategory, so passing 42 returns CATEGORY_UNDEFINED.
		/// </summary>
		public const int CATEGORY_WRAPPER = 42;		//'*';     // For EJMA wrapper messages
		public const int CATEGORY_STAT = 94;		//'^';
		public const int CATEGORY_ACTION = 95;		//'_';
		

		/// <summary>
		/// Turns a raw category code into the StandardActiveFields constant of the same name. For
		/// example, GetCategory('H') sees 72, matches CATEGORY_FUTURE and returns
		/// StandardActiveFields.CATEGORY_FUTURE. Any value without a case falls to the default,
		/// including 0, negative numbers and lowercase letters.
		/// </summary>
		public static int GetCategory(int categoryCode) {
			switch (categoryCode) {
				case CATEGORY_STOCK: //'B':                    // Equity
					return StandardActiveFields.CATEGORY_STOCK;
				case CATEGORY_FUTURE: //'H':                   // Futures
					return StandardActiveFields.CATEGORY_FUTURE;
				case CATEGORY_FUTUREOPTION: //'I':             // Future Options
					return StandardActiveFields.CATEGORY_FUTUREOPTION;
				case CATEGORY_CURRENCYOPTION: //'J':           // Currency Options
					return StandardActiveFields.CATEGORY_CURRENCYOPTION;
				case CATEGORY_STOCKOPTION: //'G':               // Stock Options
					return StandardActiveFields.CATEGORY_STOCKOPTION;
				case CATEGORY_INDICE: //'A':                   // Indice
					return StandardActiveFields.CATEGORY_INDICE;
				case CATEGORY_MUTUALFUND: //'K':               // Mutual Funds
					return StandardActiveFields.CATEGORY_MUTUALFUND;
				case CATEGORY_MONEYFUND: //'L':                // Money funds
					return StandardActiveFields.CATEGORY_MONEYFUND;
				case CATEGORY_GAINER: //'U':                   // Gainer
					return StandardActiveFields.CATEGORY_GAINER;
				case CATEGORY_HEADLINE: //'V':                 // Headline
					return StandardActiveFields.CATEGORY_HEADLINE;
				case CATEGORY_MESSAGE: //'1':                  // Message
					return StandardActiveFields.CATEGORY_MESSAGE;
				case CATEGORY_NALERT: //'M':                   // ALERT
					return StandardActiveFields.CATEGORY_NALERT;
				case CATEGORY_DAILY: //'2':                     // Daily
					return StandardActiveFields.CATEGORY_DAILY;
				case CATEGORY_DAILYFUND: //'3':                 // Dfund
					return StandardActiveFields.CATEGORY_DAILYFUND;
				case CATEGORY_TICK: //'4':                      // Tick
					return StandardActiveFields.CATEGORY_TICK;
				case CATEGORY_TICKFUND: //'5':                  // Tick Fund
					return StandardActiveFields.CATEGORY_TICKFUND;
				case CATEGORY_QUESTION: //'?':                  // Question
					return StandardActiveFields.CATEGORY_QUESTION;
				case CATEGORY_PASS: //'6':                      // Pass (to begin NYSE quote)
					return StandardActiveFields.CATEGORY_PASS;
				case CATEGORY_NSTOCK: //'8':                    // NYSE STOCK (FULL I and II)
					return StandardActiveFields.CATEGORY_NSTOCK;
				case CATEGORY_NINE: //'9':                      // 9 things
					return StandardActiveFields.CATEGORY_NINE;
				case CATEGORY_FILE: //'F':                      // File
					return StandardActiveFields.CATEGORY_FILE;
				case CATEGORY_FORWARD: //'W':                   // Forwards
					return StandardActiveFields.CATEGORY_FORWARD;
				case CATEGORY_CIDR: //'X':                       // Cidr
					return StandardActiveFields.CATEGORY_CIDR;

				case CATEGORY_SPREAD: //'Y':                         // Spread
					return StandardActiveFields.CATEGORY_SPREAD;
				case CATEGORY_INFO: //'Z':                           // Info
					return StandardActiveFields.CATEGORY_INFO;
				case CATEGORY_BINARYROS: //'7':						// Binary ROS
					return StandardActiveFields.CATEGORY_BINARYROS;
				case CATEGORY_STAT: //'^':
					return StandardActiveFields.CATEGORY_STAT;
				case CATEGORY_ACTION: //'_':
					return StandardActiveFields.CATEGORY_ACTION;
				case CATEGORY_CFTC:
					return StandardActiveFields.CATEGORY_CFTC;
				case CATEGORY_GENERIC_DATA:
					return StandardActiveFields.CATEGORY_GENERIC_DATA;
				case CATEGORY_WEATHER:
					return StandardActiveFields.CATEGORY_WEATHER;
				// An unknown code does not throw; it comes back as CATEGORY_UNDEFINED, so callers
				// must check for that value.
				default: return StandardActiveFields.CATEGORY_UNDEFINED;
			}
		}
	}
}
