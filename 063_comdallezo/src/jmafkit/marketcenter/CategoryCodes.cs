using com.dallezo.jmaf.tuple;

namespace com.dallezo.jmafkit.marketcenter {
	/// <summary>
	/// Category codes as they appear on the wire, one character each, shown in the comments as
	/// character values.
	/// </summary>
	internal class CategoryCodes {
		public const int CATEGORY_STOCK = 66;			//'B';     // Equity

		public const int CATEGORY_GENERIC_DATA = 69;	//'E';     // Unrecognized category
		public const int CATEGORY_FUTURE = 72;			//'H';
		public const int CATEGORY_FUTUREOPTION = 73;	//'I';
		public const int CATEGORY_CURRENCYOPTION = 74;	//'J';
		public const int CATEGORY_STOCKOPTION = 71;		//'G';
		public const int CATEGORY_INDICE = 65;			//'A';
		public const int CATEGORY_MUTUALFUND = 75;		//'K';
		public const int CATEGORY_MONEYFUND = 76;		//'L';

		/// <summary>
		/// 81 ('Q') also maps to a Tuple category, while some codes such as WRAPPER have no
		/// mapping.
		/// </summary>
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
		public const int CATEGORY_NSTOCK = 56;
		public const int CATEGORY_NINE = 57;		//'9';
		public const int CATEGORY_FILE = 70;		//'F';
		public const int CATEGORY_WEATHER = 79;		//'O';
		public const int CATEGORY_FORWARD = 87;		//'W';
		public const int CATEGORY_CIDR = 88;		//'X';

		public const int CATEGORY_SPREAD = 89;		//'Y';
		public const int CATEGORY_INFO = 90;		//'Z';
		public const int CATEGORY_BINARYROS = 55;	//'7';     // For Binary ROS messages
		public const int CATEGORY_WRAPPER = 42;		//'*';     // For EJMA wrapper messages
		public const int CATEGORY_STAT = 94;		//'^';
		public const int CATEGORY_ACTION = 95;		//'_';
		

		/// <summary>
		/// Maps a wire category code to its Tuple category. CATEGORY_CFTC, GENERIC_DATA and WEATHER
		/// do map. WRAPPER and any unknown code return StandardActiveFields.CATEGORY_UNDEFINED.
		/// </summary>
		public static int GetCategory(int categoryCode) {
			switch (categoryCode) {
				case CATEGORY_STOCK: //'B':                    // Equity
					return Tuple.CATEGORY_EQUITY;
				case CATEGORY_FUTURE: //'H':                   // Futures
					return Tuple.CATEGORY_FUTURES;
				case CATEGORY_FUTUREOPTION: //'I':             // Future Options
					return Tuple.CATEGORY_FUTUREOPTIONS;
				case CATEGORY_CURRENCYOPTION: //'J':           // Currency Options
					return Tuple.CATEGORY_CURRENCYOPTIONS;
				case CATEGORY_STOCKOPTION: //'G':               // Stock Options
					return Tuple.CATEGORY_OPTIONS;
				case CATEGORY_INDICE: //'A':                   // Indice
					return Tuple.CATEGORY_INDICE;
				case CATEGORY_MUTUALFUND: //'K':               // Mutual Funds
					return Tuple.CATEGORY_MUTUALFUNDS;
				case CATEGORY_MONEYFUND: //'L':                // Money funds
					return Tuple.CATEGORY_MONEYFUNDS;
				case CATEGORY_GAINER: //'U':                   // Gainer
					return Tuple.CATEGORY_GAINER;
				case CATEGORY_HEADLINE: //'V':                 // Headline
					return Tuple.CATEGORY_SNC;
				case CATEGORY_MESSAGE: //'1':                  // Message
					return Tuple.CATEGORY_SMC;
				case CATEGORY_NALERT: //'M':                   // ALERT
					return Tuple.CATEGORY_ALERT;
				case CATEGORY_DAILY: //'2':                     // Daily
					return Tuple.CATEGORY_DNC;
				case CATEGORY_DAILYFUND: //'3':                 // Dfund
					return Tuple.CATEGORY_DNC_FUND;
				case CATEGORY_TICK: //'4':                      // Tick
					return Tuple.CATEGORY_TNC;
				case CATEGORY_TICKFUND: //'5':                  // Tick Fund
					return Tuple.CATEGORY_TNC_FUND;
				case CATEGORY_QUESTION: //'?':                  // Question
					return Tuple.CATEGORY_QUESTION;
				case CATEGORY_PASS: //'6':                      // Pass (to begin NYSE quote)
					return Tuple.CATEGORY_NYSE_QT;
				case CATEGORY_NSTOCK: //'8':                    // NYSE STOCK (FULL I and II)
					return Tuple.CATEGORY_NYSE_FULL;
				case CATEGORY_NINE: //'9':                      // 9 things
					return Tuple.CATEGORY_NYSE_NINE_THINGS;
				case CATEGORY_FILE: //'F':                      // File
					return Tuple.CATEGORY_FILE;
				case CATEGORY_FORWARD: //'W':                   // Forwards
					return Tuple.CATEGORY_FORWARDS;
				case CATEGORY_CIDR: //'X':                       // Cidr
					return Tuple.CATEGORY_CIDR;

				case CATEGORY_SPREAD: //'Y':                         // Spread
					return Tuple.CATEGORY_SPREAD;
				case CATEGORY_INFO: //'Z':                           // Info
					return Tuple.CATEGORY_INFO;
				case CATEGORY_BINARYROS: //'7':						// Binary ROS
					return Tuple.CATEGORY_BINARYROS;
				case CATEGORY_STAT: //'^':
					return Tuple.CATEGORY_STAT;
				case CATEGORY_ACTION: //'_':
					return Tuple.CATEGORY_ACTION;
				case CATEGORY_CFTC:
					return Tuple.CATEGORY_CFTC;
				case CATEGORY_GENERIC_DATA:
					return Tuple.CATEGORY_GENERIC_DATA;
				case CATEGORY_WEATHER:
					return Tuple.CATEGORY_WEATHER;
				// Unknown codes do not throw. Callers must check for CATEGORY_UNDEFINED.
				default: return StandardActiveFields.CATEGORY_UNDEFINED;
			}
		}
	}
}
