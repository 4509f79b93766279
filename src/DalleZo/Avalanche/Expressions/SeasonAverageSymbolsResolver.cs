/*
 * Builds, for one futures root, year and ESeason, the list of contract symbols in that season,
 * split into contracts still active and contracts already expired. The constructor derives a " 1!"
 * symbol from the root and subscribes to that symbol's record and to the root's futures chain. It
 * calls InitializeResolver at once only if both are already ready; otherwise chain status changes
 * and DTE field changes call it later. InitializeResolver parses the front contract and works out
 * month/year suffixes. It wraps them into quoted symbols, sets status Ok and raises
 * SymbolsChanged. dispose removes the subscriptions and releases the record and the chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using DalleZo.Utility;

namespace DalleZo.Avalanche.Expressions
{
	using Utility;
	using KitSupport;
	using RecordSuite;

	/// <summary>
	/// Summary description for SeasonAverageSymbolsResolver.
	/// </summary>
	public class SeasonAverageSymbolsResolver : RefCountedStatusSource
	{
		public SeasonAverageSymbolsResolver(Kit kit, string root, int year, ESeason season)
			: base(StatusCode.Downloading, new SimpleStatusDescription("Resolving"))
		{
			myKit = kit;
			// The root is upper-cased with the invariant culture, passed through SymbolName and
			// trimmed in its Decoded form. Every later split on '-' and '=' works on this string.
			myRoot = new SymbolName(root.ToUpper(CultureInfo.InvariantCulture)).Decoded.Trim();
			myYear = year;
			mySeason = season;

			// Each season picks letters from monthCodes in InitializeResolver, where the letter at
			// index i stands for month i+1. An ESeason not listed in the switch leaves this string
			// empty.
			mySeasonMonths = "";
			switch (mySeason)
			{
			case ESeason.ESSummer:
				mySeasonMonths = "JKMNQUV";
				break;

			case ESeason.ESWinter:
				mySeasonMonths = "XZFGH";
				break;

			case ESeason.ESWholeYear:
			case ESeason.ESWholeYearAlt:
				mySeasonMonths = "FGHJKMNQUVXZ";
				break;

			case ESeason.ESQuarter1:
				mySeasonMonths = "FGH";
				break;

			case ESeason.ESQuarter2:
				mySeasonMonths = "JKM";
				break;

			case ESeason.ESQuarter3:
				mySeasonMonths = "NQU";
				break;

			case ESeason.ESQuarter4:
				mySeasonMonths = "VXZ";
				break;

			case ESeason.ESSemiAnnual1:
				mySeasonMonths = "FGHJKM";
				break;

			case ESeason.ESSemiAnnual2:
				mySeasonMonths = "NQUVXZ";
				break;
			}

			int mykaIndex = myRoot.IndexOf("-"), meqIndex = myRoot.IndexOf("=");
			string oneBangDef, mya = "", meq = "";

			myInvertedMY = false;

			string mainRoot = myRoot;
			// A '=' suffix is split off only when it is the second-to-last character and is
			// followed by one digit, so "XX=2" gives meq "=2". Any other '=' stays part of the
			// root.
			if (meqIndex > 0 && meqIndex == myRoot.Length - 2 &&
				Char.IsDigit(myRoot[myRoot.Length - 1]))
			{
				meq = mainRoot.Substring(meqIndex);
				mainRoot = mainRoot.Substring(0, meqIndex).Trim();
			}

			// mykaIndex was measured on myRoot, yet it is valid in mainRoot: a split '=' suffix
			// ends in a digit, so the first '-' always lies before it.
			if (mykaIndex > 0)
			{
				mya = mainRoot.Substring(mykaIndex);

				// ' 1!' goes between the base root and any '-' and '=' suffixes, so "AB-C=2"
				// becomes "AB 1!-C=2".
				oneBangDef = mainRoot.Substring(0, mykaIndex) + " 1!" + mya + meq;

				// When IsRevMYSuffix accepts the '-' suffix, month/year parts are later written
				// with the year first.
				myInvertedMY = ESignalSymbolNameSegmenter.IsRevMYSuffix(mya);
			}
			else
				oneBangDef = mainRoot + " 1!" + meq;

			myOneBangSymbolName = new SymbolName(oneBangDef);

			// Both subscriptions end in InitializeResolver, which does nothing until the chain is
			// ready and the record is Ok.
			myFuturesChain = ((IFuturesChainFacet)myKit).GetFuturesChainFor(mainRoot, true);
			myFuturesChain.StatusChanged += new EventHandler(OnFuturesChainStatusChanged);

			myOneBangRecord = ((RecordSuite.RecordFacet)myKit).GetRecordFor(myOneBangSymbolName, false);
			myOneBangRecord.StatusChangedEvent += new StatusChanged(OnOneBangRecordStatusChanged);
			myOneBangRecord.FieldsChangedEvent += new FieldsChangedDelegate(OnOneBangRecordFieldsChanged);
		
			myOneBangRecord.ReadField(StandardRecordFields.LAST);

			// If either source is not ready yet, the build is left to the event handlers.
			if (myOneBangRecord.StatusCode == StatusCode.Ok && myFuturesChain.IsReady)
				InitializeResolver();
		}

		
		public string[] ActiveSymbols { get { return myActiveSymbols; } }
		public string[] ExpiredSymbols { get { return myExpiredSymbols; } }

		public string[] ActiveMYs { get { return myActiveMYs; } }
		public string[] ExpiredMYs { get { return myExpiredMYs; } }

		public LiveFormatDef GetFormatDef()
		{
			return ((SymbolInfoFacet)myKit).GetFormatDefFor(myOneBangSymbolName);
		}

		public TimeZoneOffset GetTimeZoneOffset()
		{
			return ((SymbolInfoFacet)myKit).GetTimeZoneOffsetFor(myOneBangSymbolName);
		}


		/// <summary>
		/// Undoes the constructor's subscriptions and releases both sources. Nulling the fields
		/// makes a second call do nothing.
		/// </summary>
		protected override void dispose()
		{
			if (myOneBangRecord != null)
			{
				myOneBangRecord.FieldsChangedEvent -= new FieldsChangedDelegate(OnOneBangRecordFieldsChanged);
				myOneBangRecord.StatusChangedEvent -= new StatusChanged(OnOneBangRecordStatusChanged);
				myOneBangRecord.DecrementRefCount();
				myOneBangRecord = null;
			}

			if (myFuturesChain != null)
			{
				myFuturesChain.Dispose();
				myFuturesChain = null;
			}
		}


		void InitializeResolver()
		{
			// Returns without touching the previous results until the chain is ready and the
			// record is Ok.
			if (myFuturesChain == null || !myFuturesChain.IsReady ||
				myOneBangRecord.StatusCode != StatusCode.Ok)
				return;

			int dte = (int) myOneBangRecord.ReadField(StandardRecordFields.DTE);

			// myFrontDTE starts at -1, so the first call with a non-negative DTE always passes
			// this check. An unchanged DTE keeps the existing lists.
			if (myFrontDTE == dte) // no need to update
				return;

			// A fall in DTE only records the new value and returns without rebuilding. A rise, or
			// the first call, rebuilds the lists below.
			if (myFrontDTE > dte)
			{
				// this change in DTE means we've 'rolled', therefore we want to be updated
				myFrontDTE = dte;
				return;
			}

			// for the current contract we need to have a year appended to it
			// 'RA' becomes 'RA01', 'RF' becomes 'RF02' (no rollover)
			ErgonomicName ergItem = ((SymbolInfoFacet)myKit).GetErgonomicNameFor(myOneBangSymbolName, false);
			string frontSymbol = ergItem.ShortName;
			ergItem.DecrementRefCount();

			// if we don't have a good 1! symbol just do as much as we can
			if (frontSymbol.IndexOf("!") > 0)
				return;

			string monthCodes = "FGHJKMNQUVXZ";

			myFrontDTE = dte;

			string frontRoot, frontMya, frontMeq, frontExp; // only frontMonth and frontYear are of use
			int frontMonth, frontYear;

			// Runs only once per resolver. It scans every chain contract, marks the months that
			// occur and keeps the first year code seen for each year; later calls reuse
			// myYearlyMonths and myYearCodes.
			if (myYearlyMonths == null || myYearlyMonths == "")
			{
				bool[] monthsUsed = new bool[12];

				for (int i = 0;i < myFuturesChain.Count; ++i)
				{
					string dummyRoot, dummyMya, dummyMeq, dummyExp, yearCode;
					int month, year;

					// dummyExp is passed twice as an out target, and its value is discarded.
					CommonSymbolNameSegmenter.ProcessSymbolName(myFuturesChain[i].Symbol,
						out dummyRoot, out dummyMya, out dummyMeq, out dummyExp,
						out dummyExp,	// use it like discard
						out yearCode,
						out month, out year);

					if (month > 0)
						monthsUsed[month - 1] = true;

					if (year > 0 && !myYearCodes.ContainsKey(year))
						myYearCodes[year] = yearCode;
				}

				myYearlyMonths = "";
				// Writes the traded months in calendar order, so a chain with contracts only in
				// months 3 and 12 gives "HZ".
				for (int i = 0; i < 12; ++i)
				{
					if (monthsUsed[i])
						myYearlyMonths += monthCodes[i];
				}
			}

			CommonSymbolNameSegmenter.ProcessSymbolName(frontSymbol,
				out frontRoot, out frontMya, out frontMeq, out frontExp, out frontExp,
				out frontExp, out frontMonth, out frontYear);

			ArrayList activeSymbols = new ArrayList();
			ArrayList expiredSymbols = new ArrayList();

			// 3 cases to consider
			int startYear = 0, endYear = 0, currentYear = DateTime.Now.Year;

			// 1. need to roll &myYear< 10
			if (myYear < 10)
			{
				startYear = myYear;

				if (currentYear % 10 > myYear)
					endYear = currentYear - currentYear % 10 + myYear + 10;
				else
					endYear = currentYear - currentYear % 10 + myYear;
			}
			// 2. need to roll &myYear< 100
			else if (myYear < 100)
			{
				startYear = myYear;

				// A two-digit myYear works the same way on centuries, but a result more than 80
				// years ahead drops back one century. At century offset 24, myYear 10 first gives
				// offset 110, which is 86 ahead, so endYear becomes offset 10.
				if (currentYear % 100 > myYear)
				{
					endYear = currentYear - currentYear % 100 + myYear + 100;

					if (endYear - currentYear > 80)
						endYear -= 100;
				}
				else
					endYear = currentYear - currentYear % 100 + myYear;
			}
			// 3. &myYear> 99
			else
			{
				// A full year is used as given, with startYear set to its last two digits.
				startYear = myYear % 100;
				endYear = myYear;
			}

			ArrayList liveMonths = new ArrayList();
			// Keeps only the season months the chain actually trades, as month numbers in the
			// season string's order.
			for (int i = 0; i < mySeasonMonths.Length; ++i)
			{
				if (myYearlyMonths.IndexOf(mySeasonMonths[i]) >= 0)
					liveMonths.Add(monthCodes.IndexOf(mySeasonMonths[i]) + 1);
			}

			// Each step back in month number, such as 12 followed by 1 in a season that crosses
			// year end, advances both years for the rest of the season. prevMonth starts at the
			// season's first month even when the chain does not trade it.
			int prevMonth = monthCodes.IndexOf(mySeasonMonths[0]) + 1;

			for (int i = 0; i < liveMonths.Count; ++i)
			{
				int current = (int) liveMonths[i];

				if (prevMonth > current)
				{
					++endYear;
					++startYear;
				}

				prevMonth = current;

				// Months before the front contract's month and year are expired and carry the full
				// endYear. Active months use the chain's own year code for endYear when one was
				// seen, and otherwise startYear as given. myInvertedMY puts the year before the
				// month letter.
				if (endYear < frontYear ||
					(endYear == frontYear && current < frontMonth))
				{
					if (myInvertedMY)
						expiredSymbols.Add(endYear.ToString() + monthCodes[current - 1]);
					else
						expiredSymbols.Add(monthCodes[current - 1] + endYear.ToString());
				}
				else if (myYearCodes.ContainsKey(endYear))
				{
					if (myInvertedMY)
						activeSymbols.Add(myYearCodes[endYear] + monthCodes[current - 1]);
					else
						activeSymbols.Add(monthCodes[current - 1] + myYearCodes[endYear]);
				}
				else
				{
					if (myInvertedMY)
						activeSymbols.Add(startYear.ToString() + monthCodes[current - 1]);
					else
						activeSymbols.Add(monthCodes[current - 1] + startYear.ToString());
				}
			}

			myExpiredMYs = (string[]) expiredSymbols.ToArray(typeof(string));
			myActiveMYs = (string[]) activeSymbols.ToArray(typeof(string));

			// Repeats the constructor's suffix split on myRoot, but keeps the base root untrimmed
			// and without ' 1!'.
			int frontRootMyaIndex = myRoot.IndexOf("-");
			int frontRootMeqIndex = myRoot.IndexOf("=");
			string frontRootSecondPart = myRoot, frontRootMya = "", frontRootMeq = "";

			if (frontRootMeqIndex > 0 && frontRootMeqIndex == myRoot.Length - 2 &&
				Char.IsDigit(myRoot[myRoot.Length - 1]))
			{
				frontRootMeq = frontRootSecondPart.Substring(frontRootMeqIndex);
				frontRootSecondPart = frontRootSecondPart.Substring(0, frontRootMeqIndex);
			}

			if (frontRootMyaIndex > 0)
			{
				frontRootMya = frontRootSecondPart.Substring(frontRootMyaIndex);

				frontRootSecondPart = frontRootSecondPart.Substring(0, frontRootMyaIndex);
			}

			// Each entry becomes 'root MY-suffix=suffix' in single quotes, so root "AB", entry
			// "Z5" and suffix "=2" give 'AB Z5=2'.
			myActiveSymbols = new string[activeSymbols.Count];
			for (int i = 0; i < activeSymbols.Count; ++i)
				myActiveSymbols[i] = '\'' + frontRootSecondPart + ' ' + (string) activeSymbols[i] +
					frontRootMya + frontRootMeq + '\'';

			myExpiredSymbols = new string[expiredSymbols.Count];
			for (int i = 0; i < expiredSymbols.Count; ++i)
				myExpiredSymbols[i] = '\'' + frontRootSecondPart + ' ' + (string) expiredSymbols[i] +
					frontRootMya + frontRootMeq + '\'';

			// Status becomes Ok only here, after all four arrays are published.
			SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));

			if (SymbolsChanged != null)
				SymbolsChanged();
		}


		/// <summary>
		/// SeasonToFunctionName prefixes 'E' for the expired variant, so ESWinter with useExpired
		/// gives "EWINTER".
		/// </summary>
		static string BaseSeasonFnName(ESeason season)
		{
			switch (season)
			{
			case ESeason.ESSummer:
				return "SUMMER";

			case ESeason.ESWinter:
				return "WINTER";

			case ESeason.ESWholeYear:
				return "ANNUAL";

			case ESeason.ESWholeYearAlt:
				return "CAL";

			case ESeason.ESQuarter1:
				return "QUARTER1";

			case ESeason.ESQuarter2:
				return "QUARTER2";

			case ESeason.ESQuarter3:
				return "QUARTER3";

			case ESeason.ESQuarter4:
				return "QUARTER4";

			case ESeason.ESSemiAnnual1:
				return "SEMIANNUAL1";

			case ESeason.ESSemiAnnual2:
				return "SEMIANNUAL2";

			default:
				return "UNDEFINED";
			}
		}

		public static string SeasonToFunctionName(ESeason season, bool useExpired)
		{
			string baseName = BaseSeasonFnName(season);

			if (useExpired)
				return 'E' + baseName;
			else
				return baseName;
		}


		void OnFuturesChainStatusChanged(object sender, EventArgs e)
		{
			// Any chain status other than an error retries InitializeResolver, which checks
			// readiness itself.
			if (myFuturesChain.IsError)
				SetStatus(StatusCode.Error, new SimpleStatusDescription("Unable to get futures chain for " + myRoot));
			else
				InitializeResolver();
		}

		void OnOneBangRecordFieldsChanged(Record record, RecordField[] changedFields)
		{
			// Skips when DTE is not among the changed fields; a DTE change runs the resolver,
			// which returns early itself when DTE has not moved.
			if (Array.IndexOf(changedFields, StandardRecordFields.DTE) < 0)
				return;

			InitializeResolver();
		}

		void OnOneBangRecordStatusChanged(StatusSource source)
		{
			// Only Error is acted on here. The record turning Ok does not trigger a build from
			// this handler, so a build then waits for a DTE change or a chain status change.
			if (myOneBangRecord.StatusCode == StatusCode.Error)
				SetStatus(StatusCode.Error, new SimpleStatusDescription("Unable to resolve symbols"));
		}



		public delegate void SymbolsChangedDelegate();
		public event SymbolsChangedDelegate SymbolsChanged;

		Kit myKit;
		
		string myRoot;
		int myYear;
		ESeason mySeason;

		/// <summary>
		/// The front contract's DTE at the last accepted call, or -1 before any.
		/// </summary>
		int myFrontDTE = -1;

		SymbolName myOneBangSymbolName;
		Record myOneBangRecord;

		bool myInvertedMY;

		IFuturesChain myFuturesChain;

		/// <summary>
		/// The month letters traded in the chain, built once; null until the first build.
		/// </summary>
		string myYearlyMonths;
		string mySeasonMonths = "";

		string[] myActiveSymbols = new string[0];
		string[] myExpiredSymbols = new string[0];

		string[] myActiveMYs = new string[0];
		string[] myExpiredMYs = new string[0];

		/// <summary>
		/// Maps each year to the year code parsed from chain symbols; the first code seen for a
		/// year wins.
		/// </summary>
		Dictionary<int, string> myYearCodes = new Dictionary<int, string>();
	}
}
