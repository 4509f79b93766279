/*
 * Parses, checks and normalises chart interval strings of the form period/aggregation, such as
 * "5Y/D" or "1D(T)/60", and models each kind of period as a subclass that turns a reference time
 * into a first time and a last time. The static helpers split the text at the first '/', pass the
 * period part to the Parse methods of each kind in a fixed order, and then ask the period found
 * whether the aggregation part is allowed. That answer comes from StretchPeriodLimit objects held
 * in static fields and in per-class static lists. Every aggregation is rejected while those are
 * null, so they must be filled before any check can pass. Navigation through PreviousPeriod and
 * NextPeriod never changes the current object; it returns a new period, None or null.
 */
using System;
using System.Collections.Generic;
using System.Text;

using CommonUtility;

using LanriLia.CommonUtils;

using static LanriLia.CommonUtils.Extensions;

namespace com.dallezo.jmaf.charts
{
    /*===============================================================*
     |
    *| amplification of period
     |
    *===============================================================*/
    /// <summary> This class represents stretch a period. Further are possible parameters.
    /// </summary>
    public abstract class StretchPeriod
    {
		/// <summary>
		/// Returns None when the text has no '/', so a bare aggregation such as "60" has no period.
		/// Otherwise the part before the first '/' goes to ParseStretchPeriod. For "5y/d" that part
		/// is "5Y", which gives a five-year period. Unknown text such as "x/d" gives null rather
		/// than None.
		/// </summary>
		public static StretchPeriod GetStretchPeriod(string intervalString)
		{
			int slashIndex = intervalString.IndexOf('/');
			if (slashIndex == -1)
			{
				return StretchPeriod.None;
			}
			return StretchPeriod.ParseStretchPeriod(intervalString.Substring(0, slashIndex).ToUpper());
		}

		/// <summary>
		/// Without a '/' the whole text is taken as the aggregation. With one, only the text after
		/// the first '/' is used. Both paths upper-case the text before Aggregation.FromShortName
		/// sees it, so "1Y/d" and "1Y/D" give the same lookup.
		/// </summary>
		public static Aggregation GetAggregation(string intervalString)
		{
			int slashIndex = intervalString.IndexOf('/');
			if (slashIndex == -1)
			{
				return Aggregation.FromShortName(intervalString.ToUpper());
			}
			return Aggregation.FromShortName(intervalString.Substring(slashIndex + 1).ToUpper());
		}

		/// <summary>
		/// Works like GetStretchPeriod but returns text. With no '/', the result is the constant
		/// that None serializes to, so passing it back to ParseStretchPeriod gives None. With a
		/// '/', the period text is returned as written, with its case unchanged.
		/// </summary>
		public static string ExtractStretchPeriodPart(string intervalString)
		{
			int slashIndex = intervalString.IndexOf('/');
			if (slashIndex == -1)
			{
				return StretchPeriod.serializeNoneValue;
			}
			return intervalString.Substring(0, slashIndex);
		}

		/// <summary>
		/// The two branches treat case differently. The bare form is lower-cased and filtered, and
		/// unmatched text gives null. Text after a '/' is returned exactly as written and is never
		/// null. For example "1Y/D" gives "D", but a plain "D" gives "d".
		/// </summary>
		public static string ExtractAggregationPart(string intervalString)
		{
			int slashIndex = intervalString.IndexOf('/');
			if (slashIndex == -1)
			{
				string operand = intervalString.ToLower();
				// The middle pattern parses as "^tick", "d", or "w|m$". This means any text
				// containing d or w, or ending in m, is returned as it is.
				if (operand.Matches("^\\d+$") || operand.Matches("^tick|d|w|m$") || operand.Matches("\\d+[tsvpTSVP]"))
				{
					return operand;
				}
				return null;
			}
			else
			{
				return intervalString.Substring(slashIndex + 1);
			}
		}

		/// <summary>
		/// Rewrites an interval string into an upper-cased form that the period and limit rules
		/// accept, and puts a fallback in place of whatever they reject instead of failing. The
		/// text is lower-cased first, so every pattern and parser below sees lower case. It is
		/// upper-cased again only when it is returned.
		/// </summary>
		public static string GetInterval(string intervalString)
		{
			intervalString = intervalString.ToLower();
			int slashIndex = intervalString.IndexOf('/');
			if (slashIndex == -1)
			{
				// Anything that is not a bar-size token falls back to daily. So does an all-zero
				// minute count such as "0" or "00".
				if ((!intervalString.Matches("\\d+[tsvpTSVP]") && !intervalString.Matches("^\\d+|tick|d|m|w$")) || intervalString.Matches("^0+$"))
				{
					return "D";
				}
				// Only a bare number is range-checked. Suffixed counts and words pass through
				// upper-cased, so "5t" becomes "5T" and "tick" becomes "TICK".
				if (intervalString.Matches("^\\d+$"))
				{
					try
					{
						// A minute count above a full day (1440), or one too large for an int, is
						// replaced by 60-minute bars.
						if (Convert.ToInt32(intervalString) > StretchPeriod.dayMinutes)
						{
							intervalString = "60";
						}
					}
					catch (Exception)
					{
						intervalString = "60";
					}
				}
				// A count of exactly 1440 is kept, because the test is strictly greater. "30"
				// stays "30" and "2000" becomes "60".
				return intervalString.ToUpper();
			}
			else
			{
				// Both halves come from the lower-cased text, so the aggregation handed to each
				// IsValidAggregation call below is lower case.
				string periodText = intervalString.Substring(0, slashIndex);
				string aggregationText = intervalString.Substring(slashIndex + 1);
				// F, YTD and CY are checked by name first. A year parse would not recognise them,
				// because "CY" ends in Y but is not a number.
				if (periodText.Matches("^f$") && StretchPeriod.Fixed.IsValidAggregation(aggregationText))
				{
					return periodText.ToUpper() + "/" + aggregationText.ToUpper();
				}
				if (periodText.Matches("^ytd$") && StretchPeriod.YearToDate.IsValidAggregation(aggregationText))
				{
					return periodText.ToUpper() + "/" + aggregationText.ToUpper();
				}
				if (periodText.Matches("^cy$") && StretchPeriod.CurrentYear.IsValidAggregation(aggregationText))
				{
					return periodText.ToUpper() + "/" + aggregationText.ToUpper();
				}
				// Each period kind falls back in its own way when the aggregation is not allowed.
				// Year periods reset the whole interval to "1Y/D". Day periods switch to 60-minute
				// bars. Custom and month periods switch to daily bars. Week and month-count spans
				// are tried last and fall back to "1Y/D".
				StretchPeriod yearPeriod = StretchPeriod.YearStretchPeriod.Parse(periodText.ToUpper());
				// When F, YTD or CY has an aggregation that its limit rejects, the name falls
				// through to these parsers. None of them reads it as a number, so the result ends
				// up as "1Y/D". For example, with "ytd/x" the day parser tries to convert "YT",
				// fails and returns null.
				if (yearPeriod != null)
				{
					if (yearPeriod.IsValidAggregation(aggregationText))
					{
						return periodText.ToUpper() + "/" + aggregationText.ToUpper();
					}
					// The period is replaced along with the aggregation. For example "3y/tick"
					// gives "1Y/D" when the year limit that applies to three years does not allow
					// ticks.
					return "1Y/D";
				}
				else
				{
					// "1d(t)" reaches this parser as "1D(T)" and matches one of the named forms. A
					// bare "1d" does not, because DayStretchPeriod.Parse requires a count above 1
					// when the plain D suffix is used.
					StretchPeriod dayPeriod = StretchPeriod.DayStretchPeriod.Parse(periodText.ToUpper());
					if (dayPeriod != null)
					{
						if (!dayPeriod.IsValidAggregation(aggregationText))
						{
							// With the InitLimits list, "20d/5" becomes "20D/60", because 20 days
							// falls in the 14-29 entry, whose minute range starts at 10.
							aggregationText = "60";
						}
						return periodText.ToUpper() + "/" + aggregationText.ToUpper();
					}
					else
					{
						// Custom and specific-month periods are parsed from the lower-cased text.
						// Their formats are numeric, so case does not matter.
						StretchPeriod customPeriod = StretchPeriod.CustomStretchPeriod.Parse(periodText);
						// A custom range needs a '-' and a month form needs exactly one '.', so
						// text such as "2w" fails both and drops through to the week and month
						// attempts below.
						if (customPeriod != null)
						{
							if (!customPeriod.IsValidAggregation(aggregationText))
							{
								aggregationText = "D";
							}
							return periodText.ToUpper() + "/" + aggregationText.ToUpper();
						}
						else
						{
							StretchPeriod specificMonthPeriod = StretchPeriod.SpecificMonthStretchPeriod.Parse(periodText);
							if (specificMonthPeriod != null)
							{
								if (!specificMonthPeriod.IsValidAggregation(aggregationText))
								{
									aggregationText = "D";
								}
								return periodText.ToUpper() + "/" + aggregationText.ToUpper();
							}
						}
					}
				}
				// Week and month counts are tried only after every other kind has returned null.
				// "2w/d" is kept when the week limit allows D. "2w/x", and any period text that
				// nothing parses, ends as "1Y/D".
				StretchPeriod weekOrMonthPeriod = StretchPeriod.WeekStretchPeriod.Parse(periodText.ToUpper());
				if (weekOrMonthPeriod == null)
				{
					// Week is tried first, so text ending in W never reaches the month parser.
					// "3m" fails the week parse and becomes a three-month period.
					weekOrMonthPeriod = StretchPeriod.MonthStretchPeriod.Parse(periodText.ToUpper());
				}
				if (weekOrMonthPeriod != null && weekOrMonthPeriod.IsValidAggregation(aggregationText))
				{
					return periodText.ToUpper() + "/" + aggregationText.ToUpper();
				}
				return "1Y/D";
			}
		}

		/// <summary>
		/// Checks the text without repairing it, unlike GetInterval. Unknown period text, a period
		/// that parses to null and an all-zero bare aggregation all give false.
		/// </summary>
		public static bool IsValid(string intervalString)
		{
			int slashIndex = intervalString.IndexOf('/');
			if (slashIndex == -1)
			{
				// A bare aggregation with no '/' is checked against the None limits. An all-zero
				// string is always invalid.
				if (!intervalString.Matches("^0+$"))
				{
					// This is false whenever NoneStretchPeriodLimit is null. The aggregation keeps
					// its original case here, and StretchPeriodLimit.IsValid lower-cases it
					// itself.
					return StretchPeriod.None.IsValidAggregation(intervalString);
				}
			}
			else
			{
				// Unlike GetInterval, F, YTD or CY with a rejected aggregation returns false here
				// at once instead of falling through to the other parsers.
				intervalString = intervalString.ToLower();
				string periodText = intervalString.Substring(0, slashIndex);
				string aggregation = intervalString.Substring(slashIndex + 1);
				if (periodText.Matches("^f$"))
				{
					return StretchPeriod.Fixed.IsValidAggregation(aggregation);
				}
				if (periodText.Matches("^ytd$"))
				{
					return StretchPeriod.YearToDate.IsValidAggregation(aggregation);
				}
				if (periodText.Matches("^cy$"))
				{
					return StretchPeriod.CurrentYear.IsValidAggregation(aggregation);
				}
				// All other period text goes through the full ParseStretchPeriod order. That order
				// tries week and month before custom ranges and month.year forms, which differs
				// from GetInterval.
				StretchPeriod stretchPeriod = StretchPeriod.ParseStretchPeriod(periodText.ToUpper());
				if (stretchPeriod != null)
				{
					return stretchPeriod.IsValidAggregation(aggregation);
				}
			}
			return false;
		}

		/// <summary>
		/// True for any text that ParseStretchPeriod recognises, including the text that None
		/// serializes to. A null argument gives false.
		/// </summary>
		public static bool IsValidStretchPeriod(string period)
		{
			return StretchPeriod.ParseStretchPeriod(period) != null;
		}

		/// <summary>
		/// The order matters. The fixed names are checked first, then the suffix-based parsers (Y,
		/// D, W, M). Custom ranges, which need a '-', and month.year forms come last. Input is
		/// upper-cased, so "1d(t)" is accepted. Returns null for null or unknown input.
		/// </summary>
		public static StretchPeriod ParseStretchPeriod(string @string)
		{
			if (@string != null)
			{
				// Upper-casing here means the fixed-name checks and the Y, D, W and M suffix tests
				// all work on upper case. The custom and month.year parsers see the same text, and
				// its digits and separators are unaffected.
				string text = @string.ToUpper();
				if (StretchPeriod.serializeNoneValue.Equals(text))
				{
					return StretchPeriod.None;
				}
				if (StretchPeriod.serializeFixedValue.Equals(text))
				{
					return StretchPeriod.Fixed;
				}
				if (StretchPeriod.serializeYearToDateValue.Equals(text))
				{
					return StretchPeriod.YearToDate;
				}
				if (StretchPeriod.serializeCurrentYearValue.Equals(text))
				{
					return StretchPeriod.CurrentYear;
				}
				// For example "5Y" gives a five-year period and stops here. "5D" fails the year
				// parse because it does not end in Y, and the day parser takes it next.
				StretchPeriod stretchPeriod = StretchPeriod.YearStretchPeriod.Parse(text);
				if (stretchPeriod != null)
				{
					return stretchPeriod;
				}
				stretchPeriod = StretchPeriod.DayStretchPeriod.Parse(text);
				if (stretchPeriod != null)
				{
					return stretchPeriod;
				}
				stretchPeriod = StretchPeriod.WeekStretchPeriod.Parse(text);
				if (stretchPeriod != null)
				{
					return stretchPeriod;
				}
				stretchPeriod = StretchPeriod.MonthStretchPeriod.Parse(text);
				if (stretchPeriod != null)
				{
					return stretchPeriod;
				}
				// A custom range always ends in a digit, either the year or the minutes, so none
				// of the four suffix parsers claims it first.
				stretchPeriod = StretchPeriod.CustomStretchPeriod.Parse(text);
				if (stretchPeriod != null)
				{
					return stretchPeriod;
				}
				// Text with one '.' between a month and a year, with an optional trailing '+',
				// contains no '-', so the custom parser above returns null for it and it arrives
				// here.
				stretchPeriod = StretchPeriod.SpecificMonthStretchPeriod.Parse(text);
				if (stretchPeriod != null)
				{
					return stretchPeriod;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the bar size named by the aggregation part, using CommonUtils.ParseInt with its
		/// second argument as the fallback. For "1d(t)/60" the result is 60. For "5d/5t" the number
		/// does not parse, so the last character is dropped and 5 is returned without clamping.
		/// </summary>
		public static int GetIntradayMinutes(string intervalString)
		{
			intervalString = intervalString.ToLower();
			int slashIndex = intervalString.IndexOf('/');
			if (slashIndex == -1)
			{
				// A value with no numeric parse is treated as a count with a one-letter suffix,
				// such as "5t". The default here is 10. A value with a '/' is clamped to between 0
				// and 1440. A value without one is returned unclamped.
				int count = CommonUtils.ParseInt(intervalString, -1);
				if (count == -1)
				{
					// For example "5t" gives 5. "tick" gives 10, because "tic" does not parse.
					count = CommonUtils.ParseInt(intervalString.Substring(0, intervalString.Length - 1), 10);
				}
				return count;
			}
			// Only the text after the first '/' matters here; the period part is not read.
			string aggregationText = intervalString.Substring(slashIndex + 1);
			int minutes = CommonUtils.ParseInt(aggregationText, -1);
			if (minutes == -1)
			{
				return CommonUtils.ParseInt(aggregationText.Substring(0, aggregationText.Length - 1), 10);
			}
			// ParseInt returns -1 on failure, and that case is handled above. So only other
			// negative values reach this branch.
			if (minutes < 0)
			{
				return 10;
			}
			// For example "1y/2000" gives 1440, while "1y/1440" is returned as it is.
			if (minutes > StretchPeriod.dayMinutes)
			{
				return StretchPeriod.dayMinutes;
			}
			return minutes;
		}

		public static DateTime GetFirstTime(DateTime time, StretchPeriod stretchPeriod)
		{
			// A null period leaves the reference time unchanged. Otherwise the subclass override
			// decides.
			if (stretchPeriod == null)
			{
				return time;
			}
			return stretchPeriod.GetFirstTime(time);
		}

		public static DateTime GetLastTime(DateTime time, StretchPeriod stretchPeriod)
		{
			if (stretchPeriod == null)
			{
				return time;
			}
			return stretchPeriod.GetLastTime(time);
		}

		protected internal StretchPeriod()
        {
        }
		/// <summary>
		/// The base period spans no time, because both ends equal the reference time. A subclass
		/// that overrides only GetFirstTime therefore ends at the reference time.
		/// </summary>
		protected internal virtual DateTime GetFirstTime(DateTime time)
		{
			return time;
		}

		protected internal virtual DateTime GetLastTime(DateTime time)
		{
			return time;
		}

		/// <summary>
		/// True for YTD, CY, custom and specific-month periods, whose first time comes from the
		/// calendar or from the parsed text rather than from counting back from the reference time.
		/// </summary>
		public virtual bool ShouldFirstTimeBeMovedForwardToFitWithingRange()
		{
			return false;
		}

		/// <summary>
		/// Only Fixed answers true for both of these properties. A specific-month period answers
		/// true for the last time when it was parsed with a trailing '+'.
		/// </summary>
		public virtual bool FirstTimeDefinedByDataSource
		{
			get
			{
				return false;
			}
		}

		public virtual bool LastTimeDefinedByDataSource
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// By default there is no navigation: both Has methods return false and both properties
		/// return null. None, YTD, CY and custom periods keep these defaults.
		/// </summary>
		public virtual bool HasPreviousPeriod()
		{
			return false;
		}

		public virtual StretchPeriod PreviousPeriod
		{
			get
			{
				return null;
			}
		}

		public virtual bool HasNextPeriod()
		{
			return false;
		}

		public virtual StretchPeriod NextPeriod
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Serialize gives period text that ParseStretchPeriod accepts, such as "5Y", "1D(T)",
		/// "2W", "F" or "YTD".
		/// </summary>
		public abstract string Serialize();

		/// <summary>
		/// Year, day, week and month periods take a limit from their static list by count. None,
		/// Fixed, YTD and CY use their own static limit. Custom periods ask an equivalent day or
		/// year period, and specific-month periods accept only daily and weekly bars.
		/// </summary>
		public abstract bool IsValidAggregation(string aggregation);

		/// <summary>
		/// Null means that no limit applies. Subclasses return the finest and the coarsest bar size
		/// that their limit allows.
		/// </summary>
		public virtual string MinAggregation
		{
			get
			{
				return null;
			}
		}

		public virtual string MaxAggregation
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Used by StretchPeriodLimit.IsValid to recognise a plain minute count such as "60".
		/// </summary>
		private static readonly string numberPattern = "^\\d+$";

		/// <summary>
		/// None, Fixed, YearToDate and CurrentYear are single shared instances. ParseStretchPeriod
		/// returns these same objects for their fixed names, so a reference comparison against them
		/// holds for parsed text.
		/// </summary>
		public static readonly StretchPeriod None = new StretchPeriodAnonymousInnerClassHelper();

		public static readonly StretchPeriod Fixed = new YearStretchPeriodAnonymousInnerClassHelper();

		/// <summary>
		/// YearToDate and CurrentYear are private, so outside this class they are reached only by
		/// parsing "YTD" and "CY".
		/// </summary>
		private static readonly StretchPeriod YearToDate = new StretchPeriodAnonymousInnerClassHelper2();

		private static readonly StretchPeriod CurrentYear = new StretchPeriodAnonymousInnerClassHelper3();

		/// <summary>
		/// Minutes in one day. It is the upper bound for minute bars in GetInterval,
		/// GetIntradayMinutes, InitLimits and the minute-range test in StretchPeriodLimit.Parse.
		/// </summary>
		private const int dayMinutes = 1440;

		/// <summary>
		/// These four limits back the shared None, Fixed, YTD and CY instances. They start null,
		/// and while one is null its period rejects every aggregation and reports null for its
		/// minimum and maximum.
		/// </summary>
		private static StretchPeriodLimit NoneStretchPeriodLimit = null;

		private static StretchPeriodLimit FixedStretchPeriodLimit = null;

		private static StretchPeriodLimit YearToDateStretchPeriodLimit = null;

		private static StretchPeriodLimit CurrentYearStretchPeriodLimit = null;

		/// <summary>
		/// StretchPeriodLimit.Parse compares against these same numbers written as literals, so
		/// changing one of these constants does not change what Parse accepts. myMaxSecondsPerBar
		/// is also the start of the fifth day range in InitLimits.
		/// </summary>
		private const int myMaxTicsPerBar = 5000;

		private const int myMaxSecondsPerBar = 60;

		private const int myMaxVolumesPerBar = 100000;

		private const int myMaxPricesPerBar = 500;

		private const int myMaxRangePerBar = 5000;

		/// <summary>
		/// Read when InitLimits builds the one-day entry and whenever StretchPeriodLimit.Parse
		/// meets a "tick" token. A later change affects only limits that are built afterwards.
		/// </summary>
		private static bool isTickAllowed = true;

		/// <summary>
		/// ParseStretchPeriod compares these names after upper-casing its input, so they must stay
		/// upper case to match.
		/// </summary>
		private const string serializeNoneValue = "";

		private const string serializeFixedValue = "F";

		private const string serializeYearToDateValue = "YTD";

		private const string serializeCurrentYearValue = "CY";

		/*===============================================================*
		|
		*| StretchPeriodAnonymousInnerClassHelper
		|
		*===============================================================*/
		private class StretchPeriodAnonymousInnerClassHelper : StretchPeriod
		{
			/// <summary>
			/// Backs the shared None period. It keeps the base identity times and has no
			/// navigation, and every answer about aggregations comes from NoneStretchPeriodLimit.
			/// </summary>
			public StretchPeriodAnonymousInnerClassHelper()
			{
			}

			public override string Serialize()
			{
				return StretchPeriod.serializeNoneValue;
			}

			public override bool IsValidAggregation(string aggregation)
			{
				return StretchPeriod.NoneStretchPeriodLimit != null && StretchPeriod.NoneStretchPeriodLimit.IsValid(aggregation);
			}

			public override string MinAggregation
			{
				get
				{
					if (StretchPeriod.NoneStretchPeriodLimit == null)
					{
						return base.MinAggregation;
					}
					return StretchPeriod.NoneStretchPeriodLimit.MinAggregation;
				}
			}

			public override string MaxAggregation
			{
				get
				{
					if (StretchPeriod.NoneStretchPeriodLimit == null)
					{
						return base.MaxAggregation;
					}
					return StretchPeriod.NoneStretchPeriodLimit.MaxAggregation;
				}
			}
		}

		/// <summary>
		/// Backs YearToDate. It runs from January 1 of the reference time's year, at midnight, up
		/// to the reference time itself, which the base GetLastTime returns unchanged.
		/// </summary>
		private class StretchPeriodAnonymousInnerClassHelper2 : StretchPeriod
		{
			public StretchPeriodAnonymousInnerClassHelper2()
			{
			}

			protected internal override DateTime GetFirstTime(DateTime time)
			{
				return new DateTime(time.Year, 1, 1);
			}

			public override bool ShouldFirstTimeBeMovedForwardToFitWithingRange()
			{
				return true;
			}

			public override string Serialize()
			{
				return StretchPeriod.serializeYearToDateValue;
			}

			public override bool IsValidAggregation(string aggregation)
			{
				return StretchPeriod.YearToDateStretchPeriodLimit != null && StretchPeriod.YearToDateStretchPeriodLimit.IsValid(aggregation);
			}

			public override string MinAggregation
			{
				get
				{
					if (StretchPeriod.YearToDateStretchPeriodLimit == null)
					{
						return base.MinAggregation;
					}
					return StretchPeriod.YearToDateStretchPeriodLimit.MinAggregation;
				}
			}

			public override string MaxAggregation
			{
				get
				{
					if (StretchPeriod.YearToDateStretchPeriodLimit == null)
					{
						return base.MaxAggregation;
					}
					return StretchPeriod.YearToDateStretchPeriodLimit.MaxAggregation;
				}
			}
		}

		/// <summary>
		/// Backs CurrentYear. Its start follows the year of the reference time but its end follows
		/// the clock, so a reference time in an earlier year gives a range that covers several
		/// years.
		/// </summary>
		private class StretchPeriodAnonymousInnerClassHelper3 : StretchPeriod
		{
			public StretchPeriodAnonymousInnerClassHelper3()
			{
			}

			protected internal override DateTime GetFirstTime(DateTime time)
			{
				return new DateTime(time.Year, 1, 1);
			}

			protected internal override DateTime GetLastTime(DateTime time)
			{
				// The end of the current year is taken from the clock, not from the reference
				// time. So the end is always December 31 of the current year.
				DateTime now = DateTime.Now;
				// Moving to January 1 of the next year and stepping back one day gives December 31
				// at midnight, so the later hours of that day lie after the returned time.
				now = new DateTime(now.Year + 1, 1, 1);
				return now.AddDays(-1.0);
			}

			public override bool ShouldFirstTimeBeMovedForwardToFitWithingRange()
			{
				return true;
			}

			public override string Serialize()
			{
				return StretchPeriod.serializeCurrentYearValue;
			}

			public override bool IsValidAggregation(string aggregation)
			{
				return StretchPeriod.CurrentYearStretchPeriodLimit != null && StretchPeriod.CurrentYearStretchPeriodLimit.IsValid(aggregation);
			}

			public override string MinAggregation
			{
				get
				{
					if (StretchPeriod.CurrentYearStretchPeriodLimit == null)
					{
						return base.MinAggregation;
					}
					return StretchPeriod.CurrentYearStretchPeriodLimit.MinAggregation;
				}
			}

			public override string MaxAggregation
			{
				get
				{
					if (StretchPeriod.CurrentYearStretchPeriodLimit == null)
					{
						return base.MaxAggregation;
					}
					return StretchPeriod.CurrentYearStretchPeriodLimit.MaxAggregation;
				}
			}
		}

		/// <summary>
		/// A period counted back a whole number of years from the reference time and ending at it.
		/// The aggregations it allows come from the first entry in limits whose range contains the
		/// year count.
		/// </summary>
		public class YearStretchPeriod : StretchPeriod
		{
			protected internal YearStretchPeriod(int years)
			{
				Param.Check(years > 0, "Number of years is invalid. " + years + " <= 0");
				this.years = years;
			}

			/// <summary>
			/// The day of month is clamped to the target month's length. For example, Feb 29 2024
			/// with 1 year gives Feb 28 2023. The time of day is dropped.
			/// </summary>
			protected internal override DateTime GetFirstTime(DateTime time)
			{
				DateTime result = time;
				int year = result.Year - this.years;
				int month = result.Month;
				int day = result.Day;
				// The month stays the same and only the year changes, so February 29 is the only
				// day that can need clamping.
				int daysInMonth = DateTime.DaysInMonth(year, month);
				if (day > daysInMonth)
				{
					day = daysInMonth;
				}
				result = new DateTime(year, month, day);
				return result;
			}

			public override string Serialize()
			{
				// For example, five years serializes to "5Y", which Parse reads back.
				return this.years + "Y";
			}

			public override bool IsValidAggregation(string aggregation)
			{
				StretchPeriodLimit applicableLimit = ApplicableLimit;
				return applicableLimit != null && applicableLimit.IsValid(aggregation);
			}

			public override string MinAggregation
			{
				get
				{
					StretchPeriodLimit applicableLimit = ApplicableLimit;
					if (applicableLimit == null)
					{
						return base.MinAggregation;
					}
					return applicableLimit.MinAggregation;
				}
			}

			public override string MaxAggregation
			{
				get
				{
					StretchPeriodLimit applicableLimit = ApplicableLimit;
					if (applicableLimit == null)
					{
						return base.MaxAggregation;
					}
					return applicableLimit.MaxAggregation;
				}
			}

			/// <summary>
			/// A one-year period reports no previous period, although AddYears(-1) on it would
			/// return None.
			/// </summary>
			public override bool HasPreviousPeriod()
			{
				return this.years > 1;
			}

			public override StretchPeriod PreviousPeriod
			{
				get
				{
					return AddYears(-1);
				}
			}

			public override bool HasNextPeriod()
			{
				return true;
			}

			public override StretchPeriod NextPeriod
			{
				get
				{
					// Next always increases the count, so 5Y gives 6Y. Fixed inherits this with a
					// count of 1, so its next period is a plain two-year period, not another
					// Fixed.
					return AddYears(1);
				}
			}

			/// <summary>
			/// Any step that would reach zero or below gives None instead of throwing.
			/// </summary>
			public virtual StretchPeriod AddYears(int incr)
			{
				// For example, 2Y with -1 gives 1Y, and 1Y with -1 gives None.
				if (this.years + incr > 0)
				{
					return new YearStretchPeriod(this.years + incr);
				}
				return StretchPeriod.None;
			}

			internal const string serializeValue = "Y";

			/// <summary>
			/// Positive year count, read by Serialize, GetFirstTime, navigation and
			/// ApplicableLimit.
			/// </summary>
			internal int years;

			/// <summary>
			/// Shared by every year period. While it is null, ApplicableLimit is null and every
			/// aggregation is rejected.
			/// </summary>
			internal static List<StretchPeriodLimit> limits;

			internal static YearStretchPeriod Parse(string value)
			{
				try
				{
					// Only the trailing Y is checked, and the rest must convert to an integer. So
					// "CY", or "Y" on its own, throws inside the try and gives null. Counts of
					// zero or below fail the constructor's check.
					if (value.ToUpper().EndsWith("Y"))
					{
						return new YearStretchPeriod(Convert.ToInt32(value.Substring(0, value.Length - 1)));
					}
				}
				catch (Exception)
				{
				}
				return null;
			}

			/// <summary>
			/// The first limit whose range contains this count wins. A limit with range 0-0 matches
			/// every count, so list order decides which limit applies.
			/// </summary>
			internal virtual StretchPeriodLimit ApplicableLimit
			{
				get
				{
					if (YearStretchPeriod.limits != null)
					{
						foreach (StretchPeriodLimit stretchPeriodLimit in YearStretchPeriod.limits)
						{
							if (stretchPeriodLimit.IsApplicable(this.years))
							{
								return stretchPeriodLimit;
							}
						}
					}
					return null;
				}
			}
		}
		/// <summary>
		/// Backs the shared Fixed period. Its GetFirstTime and navigation come from
		/// YearStretchPeriod with a count of 1, while its answers about aggregations come from
		/// FixedStretchPeriodLimit instead of the year list.
		/// </summary>
		private class YearStretchPeriodAnonymousInnerClassHelper : YearStretchPeriod
		{
			/// <summary>
			/// Fixed is built as a one-year period, but both of its ends come from the data source.
			/// </summary>
			public YearStretchPeriodAnonymousInnerClassHelper() : base(1)
			{
			}

			public override bool FirstTimeDefinedByDataSource
			{
				get
				{
					return true;
				}
			}

			public override bool LastTimeDefinedByDataSource
			{
				get
				{
					return true;
				}
			}

			public override string Serialize()
			{
				return StretchPeriod.serializeFixedValue;
			}

			public override bool IsValidAggregation(string aggregation)
			{
				return StretchPeriod.FixedStretchPeriodLimit != null && StretchPeriod.FixedStretchPeriodLimit.IsValid(aggregation);
			}

			public override string MinAggregation
			{
				get
				{
					if (StretchPeriod.FixedStretchPeriodLimit == null)
					{
						return base.MinAggregation;
					}
					return StretchPeriod.FixedStretchPeriodLimit.MinAggregation;
				}
			}

			public override string MaxAggregation
			{
				get
				{
					if (StretchPeriod.FixedStretchPeriodLimit == null)
					{
						return base.MaxAggregation;
					}
					return StretchPeriod.FixedStretchPeriodLimit.MaxAggregation;
				}
			}
		}

		/// <summary>
		/// A period of whole days that ends at the reference time, or one day before it when
		/// flagged as yesterday. The full-day flag is stored, exposed and carried through
		/// navigation, but neither GetFirstTime nor GetLastTime reads it.
		/// </summary>
		public class DayStretchPeriod : StretchPeriod
		{
			public virtual bool Yesterday
			{
				get
				{
					return this.isYesterday;
				}
			}

			public virtual bool FullDay
			{
				get
				{
					return this.isFullDay;
				}
			}

			public virtual int StartOfTradingDayOffset
			{
				get
				{
					if (this.isYesterday)
					{
						return 1;
					}
					// Yesterday is one trading day back. An n-day period starts n-1 trading days
					// back.
					return this.days - 1;
				}
			}

			/// <summary>
			/// Yesterday has no neighbour in either direction, and a one-day period has no previous
			/// period.
			/// </summary>
			public override bool HasPreviousPeriod()
			{
				return !this.isYesterday && this.days > 1;
			}

			public override StretchPeriod PreviousPeriod
			{
				get
				{
					return AddDays(-1);
				}
			}

			public override bool HasNextPeriod()
			{
				return !this.isYesterday;
			}

			public override StretchPeriod NextPeriod
			{
				get
				{
					return AddDays(1);
				}
			}

			public virtual StretchPeriod AddDays(int incr)
			{
				// Navigation always gives a plain day count that keeps the full-day flag. For
				// example, 1D(FD) with +1 gives a two-day period, which serializes as "2D" and so
				// loses the flag when it is read back.
				if (!this.isYesterday && this.days + incr > 0)
				{
					return new DayStretchPeriod(this.days + incr, false, this.isFullDay);
				}
				return StretchPeriod.None;
			}

			internal DayStretchPeriod(int days, bool isYesterday, bool isFullDay)
			{
				Param.Check(days > 0, "Number of days is invalid. Days " + days + " <= 0");
				this.days = days;
				this.isYesterday = isYesterday;
				this.isFullDay = isFullDay;
			}

			protected internal override DateTime GetFirstTime(DateTime time)
			{
				DateTime result = time;
				// Yesterday runs from two days before the reference time to one day before it. The
				// exact time of day is kept.
				if (this.isYesterday)
				{
					result -= TimeSpan.FromDays(2.0);
				}
				else
				{
					// For example, five days goes back 120 hours from the reference time and ends
					// at it, because GetLastTime falls back to the base.
					result -= TimeSpan.FromDays((double)this.days);
				}
				return result;
			}

			protected internal override DateTime GetLastTime(DateTime time)
			{
				if (this.isYesterday)
				{
					return time - TimeSpan.FromDays(1.0);
				}
				return base.GetLastTime(time);
			}

			public override string Serialize()
			{
				// Only a one-day period has named forms. Yesterday takes precedence over the
				// full-day flag, so a yesterday period always serializes as "1D(Y)".
				if (this.days == 1)
				{
					if (this.isFullDay && !this.isYesterday)
					{
						return DayStretchPeriod.serializeTodayFullDayValue;
					}
					if (!this.isYesterday)
					{
						return DayStretchPeriod.serializeTodayValue;
					}
					return DayStretchPeriod.serializeYesterdayValue;
				}
				return this.days + "D";
			}

			public override bool IsValidAggregation(string aggregation)
			{
				StretchPeriodLimit applicableLimit = ApplicableLimit;
				return applicableLimit != null && applicableLimit.IsValid(aggregation);
			}

			public override string MinAggregation
			{
				get
				{
					StretchPeriodLimit applicableLimit = ApplicableLimit;
					if (applicableLimit == null)
					{
						return base.MinAggregation;
					}
					return applicableLimit.MinAggregation;
				}
			}

			public override string MaxAggregation
			{
				get
				{
					StretchPeriodLimit applicableLimit = ApplicableLimit;
					if (applicableLimit == null)
					{
						return base.MaxAggregation;
					}
					return applicableLimit.MaxAggregation;
				}
			}

			/// <summary>
			/// These three named forms are the only spellings of a one-day period that Parse
			/// accepts, and they are compared ignoring case.
			/// </summary>
			internal const string serializeTodayValue = "1D(T)";

			internal const string serializeYesterdayValue = "1D(Y)";

			internal const string serializeValue = "D";

			internal const string serializeTodayFullDayValue = "1D(FD)";

			internal int days;

			internal bool isYesterday;

			internal bool isFullDay;

			/// <summary>
			/// Filled by InitLimits, which replaces any earlier list. Until then every day period
			/// rejects every aggregation.
			/// </summary>
			internal static List<StretchPeriodLimit> limits;

			internal static DayStretchPeriod Parse(string value)
			{
				try
				{
					if (DayStretchPeriod.serializeTodayValue.Equals(value, StringComparison.CurrentCultureIgnoreCase))
					{
						return new DayStretchPeriod(1, false, false);
					}
					if (DayStretchPeriod.serializeTodayFullDayValue.Equals(value, StringComparison.CurrentCultureIgnoreCase))
					{
						return new DayStretchPeriod(1, false, true);
					}
					if (DayStretchPeriod.serializeYesterdayValue.Equals(value, StringComparison.CurrentCultureIgnoreCase))
					{
						return new DayStretchPeriod(1, true, false);
					}
					if (value.ToUpper().EndsWith("D"))
					{
						int days = Convert.ToInt32(value.Substring(0, value.Length - 1));
						// A count of 1 must use 1D(T) or 1D(Y). The failed check is assumed to be
						// swallowed below, and the method then returns null.
						Param.Check(days > 1, "Number of days is invalid. For 1 day use 1D(T) or 1D(Y).");
						return new DayStretchPeriod(days, false, false);
					}
				}
				catch (Exception)
				{
				}
				return null;
			}

			/// <summary>
			/// Uses the first list entry whose inclusive range contains the day count. With the
			/// InitLimits list, 20 days picks the 14-29 entry and 400 days matches no entry, so it
			/// allows nothing.
			/// </summary>
			internal virtual StretchPeriodLimit ApplicableLimit
			{
				get
				{
					if (DayStretchPeriod.limits != null)
					{
						foreach (StretchPeriodLimit stretchPeriodLimit in DayStretchPeriod.limits)
						{
							if (stretchPeriodLimit.IsApplicable(this.days))
							{
								return stretchPeriodLimit;
							}
						}
					}
					return null;
				}
			}

            /// <summary>
            /// Must run before any day period can accept an aggregation. The entries are in range
            /// order and do not overlap, so each count from 1 to 365 maps to exactly one entry.
            /// </summary>
            internal static void InitLimits()
            {
                limits = new List<StretchPeriodLimit>();
                // The limits are keyed by day count. For example, 30-59 days allows daily bars
                // only, and 180-365 days adds W, M, Q and Y. The fifth entry starts at 60 because
                // of a seconds constant that happens to equal 60.
                limits.Add(new StretchPeriodLimit(1, 1, isTickAllowed, 1, dayMinutes, false, false, false, false, false));
                // The arguments after the range are tick, minute minimum and minute maximum, then
                // D, W, M, Q and Y. So one day allows ticks while isTickAllowed is set, plus
                // minute bars from 1 to 1440. From 2 to 13 days, ticks are dropped.
                limits.Add(new StretchPeriodLimit(2, 13, false, 1, dayMinutes, false, false, false, false, false));
                limits.Add(new StretchPeriodLimit(14, 29, false, 10, dayMinutes, true, false, false, false, false));
                // From 30 days on the minute range is 0-0, so plain numbers are rejected. For
                // example, 45D accepts "d" but not "60".
                limits.Add(new StretchPeriodLimit(30, 59, false, 0, 0, true, false, false, false, false));
                limits.Add(new StretchPeriodLimit(myMaxSecondsPerBar, 179, false, 0, 0, true, true, false, false, false));
                limits.Add(new StretchPeriodLimit(180, 365, false, 0, 0, true, true, true, true, true));
            }
        }

        /// <summary>
        /// A period counted back seven days per week from the reference time and ending at it, with
        /// a limit list keyed by week count.
        /// </summary>
        public class WeekStretchPeriod : StretchPeriod
		{

			protected internal WeekStretchPeriod(int weeks)
			{
				Param.Check(weeks > 0, "Number of weeks is invalid. " + weeks + " <= 0");
				this.weeks = weeks;
			}

			protected internal override DateTime GetFirstTime(DateTime time)
			{
				DateTime result = time;
				result = result.AddDays(((double)(-this.weeks * 7)));
				return result;
			}

			public override string Serialize()
			{
				return this.weeks + "W";
			}

			public override bool IsValidAggregation(string aggregation)
			{
				StretchPeriodLimit applicableLimit = ApplicableLimit;
				return applicableLimit != null && applicableLimit.IsValid(aggregation);
			}

			public override string MinAggregation
			{
				get
				{
					StretchPeriodLimit applicableLimit = ApplicableLimit;
					if (applicableLimit == null)
					{
						return base.MinAggregation;
					}
					return applicableLimit.MinAggregation;
				}
			}

			public override string MaxAggregation
			{
				get
				{
					StretchPeriodLimit applicableLimit = ApplicableLimit;
					if (applicableLimit == null)
					{
						return base.MaxAggregation;
					}
					return applicableLimit.MaxAggregation;
				}
			}

			public override bool HasPreviousPeriod()
			{
				return this.weeks > 1;
			}

			public override StretchPeriod PreviousPeriod
			{
				get
				{
					return AddWeeks(-1);
				}
			}

			public override bool HasNextPeriod()
			{
				return true;
			}

			public override StretchPeriod NextPeriod
			{
				get
				{
					return AddWeeks(1);
				}
			}

			public virtual StretchPeriod AddWeeks(int incr)
			{
				if (this.weeks + incr > 0)
				{
					return new WeekStretchPeriod(this.weeks + incr);
				}
				return StretchPeriod.None;
			}

			internal const string serializeValue = "W";

			internal int weeks;

			/// <summary>
			/// Null until it is assigned. While it is null, every week period rejects every
			/// aggregation.
			/// </summary>
			internal static IList<StretchPeriodLimit> limits;

			internal static WeekStretchPeriod Parse(string value)
			{
				try
				{
					if (value.ToUpper().EndsWith("W"))
					{
						return new WeekStretchPeriod(Convert.ToInt32(value.Substring(0, value.Length - 1)));
					}
				}
				catch (Exception)
				{
				}
				return null;
			}

			internal virtual StretchPeriodLimit ApplicableLimit
			{
				get
				{
					if (WeekStretchPeriod.limits != null)
					{
						foreach (StretchPeriodLimit stretchPeriodLimit in WeekStretchPeriod.limits)
						{
							if (stretchPeriodLimit.IsApplicable(this.weeks))
							{
								return stretchPeriodLimit;
							}
						}
					}
					return null;
				}
			}
		}
		/// <summary>
		/// Counts months as blocks of 30 days back from the reference time, ending at it. The start
		/// does not line up with calendar months.
		/// </summary>
		public class MonthStretchPeriod : StretchPeriod
		{
			protected internal MonthStretchPeriod(int months)
			{
				Param.Check(months > 0, "Number of months is invalid. " + months + " <= 0");
				this.months = months;
			}

			protected internal override DateTime GetFirstTime(DateTime time)
			{
				DateTime result = time;
				// A month is approximated as 30 days, so 3M starts 90 days back.
				result = result.AddDays(-months * 30);
				return result;
			}

			public override string Serialize()
			{
				return this.months + "M";
			}

			public override bool IsValidAggregation(string aggregation)
			{
				StretchPeriodLimit applicableLimit = ApplicableLimit;
				return applicableLimit != null && applicableLimit.IsValid(aggregation);
			}

			public override string MinAggregation
			{
				get
				{
					StretchPeriodLimit applicableLimit = ApplicableLimit;
					if (applicableLimit == null)
					{
						return base.MinAggregation;
					}
					return applicableLimit.MinAggregation;
				}
			}

			public override string MaxAggregation
			{
				get
				{
					StretchPeriodLimit applicableLimit = ApplicableLimit;
					if (applicableLimit == null)
					{
						return base.MaxAggregation;
					}
					return applicableLimit.MaxAggregation;
				}
			}

			public override bool HasPreviousPeriod()
			{
				return this.months > 1;
			}

			public override StretchPeriod PreviousPeriod
			{
				get
				{
					return AddMonths(-1);
				}
			}

			public override bool HasNextPeriod()
			{
				return true;
			}

			public override StretchPeriod NextPeriod
			{
				get
				{
					return AddMonths(1);
				}
			}

			/// <summary>
			/// As with years and weeks, a step below one gives None, so 1M with -1 returns None.
			/// </summary>
			public virtual StretchPeriod AddMonths(int incr)
			{
				if (this.months + incr > 0)
				{
					return new MonthStretchPeriod(this.months + incr);
				}
				return StretchPeriod.None;
			}

			internal const string serializeValue = "M";

			internal int months;

			internal static List<StretchPeriodLimit> limits;

			internal static MonthStretchPeriod Parse(string value)
			{
				try
				{
					if (value.ToUpper().EndsWith("M"))
					{
						return new MonthStretchPeriod(Convert.ToInt32(value.Substring(0, value.Length - 1)));
					}
				}
				catch (Exception)
				{
				}
				return null;
			}

			internal virtual StretchPeriodLimit ApplicableLimit
			{
				get
				{
					if (MonthStretchPeriod.limits != null)
					{
						foreach (StretchPeriodLimit stretchPeriodLimit in MonthStretchPeriod.limits)
						{
							if (stretchPeriodLimit.IsApplicable(this.months))
							{
								return stretchPeriodLimit;
							}
						}
					}
					return null;
				}
			}
		}

		/// <summary>
		/// An explicit range from a first time to a last time, parsed from text. It ignores the
		/// reference time and takes its aggregation rules from a day or year period chosen by its
		/// length in ApplicablePeriod.
		/// </summary>
		public class CustomStretchPeriod : StretchPeriod
		{
			public virtual DateTime FirstTime
			{
				get
				{
					return this.firstTime;
				}
			}

			public virtual DateTime LastTime
			{
				get
				{
					return this.lastTime;
				}
			}

			public CustomStretchPeriod(DateTime firstTime, DateTime lastTime)
			{
				this.firstTime = firstTime;
				this.lastTime = lastTime;
				// If either end is unset, both are reset to MinValue, so a half-open range never
				// exists.
				if (firstTime == DateTime.MinValue || lastTime == DateTime.MinValue)
				{
					this.firstTime = DateTime.MinValue;
					this.lastTime = DateTime.MinValue;
				}
			}

			/// <summary>
			/// The reference time is ignored at both ends, so the range stays the same whatever
			/// time it is given.
			/// </summary>
			protected internal override DateTime GetFirstTime(DateTime time)
			{
				return this.firstTime;
			}

			protected internal override DateTime GetLastTime(DateTime time)
			{
				return this.lastTime;
			}

			public override bool ShouldFirstTimeBeMovedForwardToFitWithingRange()
			{
				return true;
			}

			internal static void SerializeTime(StringBuilder sb, DateTime dt)
			{
				// decimalFormat is "00", which pads to two digits. For example, March 5 2020 14:30
				// becomes "03.05.2020 14:30". Midnight leaves out the time part.
				sb.Append(decimalFormat.Format(dt.Month));
				sb.Append(".");
				sb.Append(decimalFormat.Format(dt.Day));
				sb.Append(".");
				sb.Append(dt.Year);
				if (dt.Hour != 0 || dt.Minute != 0)
				{
					sb.Append(" ");
					sb.Append(decimalFormat.Format(dt.Hour));
					sb.Append(":");
					sb.Append(decimalFormat.Format(dt.Minute));
				}
			}

			/// <summary>
			/// This reads "MM.dd.yyyy" with an optional " HH:mm". Malformed text throws, and Parse
			/// catches it.
			/// </summary>
			internal static DateTime ParseTime(string @string)
			{
				string datePart = @string;
				int spaceIndex = @string.IndexOf(" ");
				int hour = 0;
				int minute = 0;
				if (spaceIndex != -1)
				{
					string timePart = @string.Substring(spaceIndex + 1);
					datePart = @string.Substring(0, spaceIndex);
					int colonIndex = timePart.IndexOf(":");
					hour = Convert.ToInt32(timePart.Substring(0, colonIndex));
					minute = Convert.ToInt32(timePart.Substring(colonIndex + 1));
				}
				// The month comes before the day, so a text with the two swapped and a day above
				// 12 makes the DateTime constructor throw.
				int firstDotIndex = datePart.IndexOf(".");
				int month = Convert.ToInt32(datePart.Substring(0, firstDotIndex));
				string dayAndYear = datePart.Substring(firstDotIndex + 1);
				int secondDotIndex = dayAndYear.IndexOf(".");
				int day = Convert.ToInt32(dayAndYear.Substring(0, secondDotIndex));
				return new DateTime(Convert.ToInt32(dayAndYear.Substring(secondDotIndex + 1)), month, day, hour, minute, 0);
			}

			/// <summary>
			/// Writes the first time, a '-', then the last time, in the form "MM.dd.yyyy-MM.dd.yyyy
			/// HH:mm". Parse splits on the first '-', which works because the dates use '.' as
			/// their separator.
			/// </summary>
			public override string Serialize()
			{
				StringBuilder stringBuilder = new StringBuilder();
				SerializeTime(stringBuilder, this.firstTime);
				stringBuilder.Append("-");
				SerializeTime(stringBuilder, this.lastTime);
				return stringBuilder.ToString();
			}

			/// <summary>
			/// Delegates to the chosen day or year period, so a custom range of 20 days accepts the
			/// same aggregations as "20D".
			/// </summary>
			public override bool IsValidAggregation(string aggregation)
			{
				StretchPeriod applicablePeriod = ApplicablePeriod;
				return applicablePeriod != null && applicablePeriod.IsValidAggregation(aggregation);
			}

			public override string MinAggregation
			{
				get
				{
					StretchPeriod applicablePeriod = ApplicablePeriod;
					if (applicablePeriod == null)
					{
						return base.MinAggregation;
					}
					return applicablePeriod.MinAggregation;
				}
			}

			public override string MaxAggregation
			{
				get
				{
					StretchPeriod applicablePeriod = ApplicablePeriod;
					if (applicablePeriod == null)
					{
						return base.MaxAggregation;
					}
					return applicablePeriod.MaxAggregation;
				}
			}

			public virtual long Days
			{
				get
				{
					// The count compares calendar dates only, so times of day are ignored. For
					// example, 03.01.2020 23:00 to 03.02.2020 01:00 counts as 1 day.
					return (long)(this.lastTime.Date - this.firstTime.Date).TotalDays;
				}
			}

			public virtual StretchPeriod ApplicablePeriod
			{
				get
				{
					// The result is worked out once and cached, so it follows the dates set at
					// construction. The Add* methods return new instances rather than changing
					// this one.
					if (this.applicablePeriod == null)
					{
						long days = this.Days;
						// Under 2 days maps to today. From 2 to 379 days maps to a day period,
						// capped at 360 days. For example, 370 days becomes "360D".
						if (days < 2L)
						{
							// A last time before the first gives a negative count and also ends up
							// here. So does a range with both ends reset to MinValue, whose count
							// is 0.
							this.applicablePeriod = DayStretchPeriod.Parse("1D(T)");
						}
						else if (days < 380L)
						{
							if (days > 360L)
							{
								days = 360L;
							}
							this.applicablePeriod = DayStretchPeriod.Parse(((int)days) + "D");
						}
						else
						{
							// Integer division happens before the cast to double, so the year
							// count is truncated. For example, 800 days / 365 gives 2 years.
							// Beyond 40 years no period applies, so every aggregation is invalid.
							double years = (double)(days / 365L);
							if (years <= 40.0)
							{
								// For example, 380 days gives 1 year. 14965 days gives 41 years,
								// so no period is set and the calculation runs again on every
								// access.
								this.applicablePeriod = YearStretchPeriod.Parse(((int)years) + "Y");
							}
						}
					}
					return this.applicablePeriod;
				}
			}

			internal static readonly string decimalFormat = "00";

			internal DateTime firstTime;

			internal DateTime lastTime;

			/// <summary>
			/// Cache for ApplicablePeriod. It is filled on first use and is not cleared afterwards.
			/// </summary>
			internal StretchPeriod applicablePeriod = null;

			internal static long intradayLimit = 0L;

			internal static StretchPeriod.CustomStretchPeriod Parse(string @string)
			{
				// The split is on the first '-'. A date containing a '-' before the separator
				// would fail to parse.
				int dashIndex = @string.IndexOf('-');
				StretchPeriod.CustomStretchPeriod result;
				if (dashIndex != -1)
				{
					try
					{
						string firstText = @string.Substring(0, dashIndex);
						string lastText = @string.Substring(dashIndex + 1);
						// Errors inside ParseTime are caught here and give null. These include a
						// missing '.' or ':', text that does not convert, and a date out of range.
						result = new StretchPeriod.CustomStretchPeriod(StretchPeriod.CustomStretchPeriod.ParseTime(firstText), StretchPeriod.CustomStretchPeriod.ParseTime(lastText));
					}
					catch (Exception)
					{
						result = null;
					}
				}
				else
				{
					result = null;
				}
				return result;
			}

			/// <summary>
			/// Shifts both ends by the same amount and returns a new instance. DateTime.AddMonths
			/// clamps the day, so a range ending on March 31 that is moved by one month ends on
			/// April 30.
			/// </summary>
			public virtual StretchPeriod.CustomStretchPeriod AddMonths(int n)
			{
				DateTime dt = this.firstTime.AddMonths(n);
				DateTime dt2 = this.lastTime.AddMonths(n);
				return new StretchPeriod.CustomStretchPeriod(dt, dt2);
			}

			public virtual StretchPeriod.CustomStretchPeriod AddDays(int n)
			{
				DateTime dt = this.firstTime.AddDays((double)n);
				DateTime dt2 = this.lastTime.AddDays((double)n);
				return new StretchPeriod.CustomStretchPeriod(dt, dt2);
			}

			public virtual StretchPeriod.CustomStretchPeriod AddHours(int n)
			{
				DateTime dt = this.firstTime.AddHours((double)n);
				DateTime dt2 = this.lastTime.AddHours((double)n);
				return new StretchPeriod.CustomStretchPeriod(dt, dt2);
			}

			public virtual StretchPeriod.CustomStretchPeriod AddMinutes(int n)
			{
				DateTime dt = this.firstTime + TimeSpan.FromMinutes((double)n);
				DateTime dt2 = this.lastTime + TimeSpan.FromMinutes((double)n);
				return new StretchPeriod.CustomStretchPeriod(dt, dt2);
			}

			public virtual StretchPeriod.CustomStretchPeriod AddYears(int n)
			{
				DateTime dt = this.firstTime.AddYears(n);
				DateTime dt2 = this.lastTime.AddYears(n);
				return new StretchPeriod.CustomStretchPeriod(dt, dt2);
			}
		}

		/// <summary>
		/// One calendar month given by month and year. Its first time is the 1st at midnight and
		/// its last time is the last day of the month at midnight, and both ignore the reference
		/// time. The values are stored as given, so an out-of-range month fails only when one of
		/// these DateTime values is built.
		/// </summary>
		public class SpecificMonthStretchPeriod : StretchPeriod
		{
			public SpecificMonthStretchPeriod(int month, int year, bool isOpen)
			{
				this.month = month;
				this.year = year;
				this.isOpen = isOpen;
			}

			public override bool IsValidAggregation(string aggregation)
			{
				Aggregation aggregation2 = Aggregation.FromShortName(aggregation);
				// Only daily and weekly bars are valid for a single month, whatever the limits
				// say.
				return aggregation2 == Aggregation.DAILY || aggregation2 == Aggregation.WEEKLY;
			}

			protected internal override DateTime GetFirstTime(DateTime time)
			{
				return new DateTime(this.year, this.month, 1);
			}

			public override bool ShouldFirstTimeBeMovedForwardToFitWithingRange()
			{
				return true;
			}

			protected internal override DateTime GetLastTime(DateTime time)
			{
				// The period runs from the 1st to the last day of the month. For example, 2.2024
				// ends on Feb 29.
				DateTime firstTime = this.GetFirstTime(time);
				firstTime = firstTime.AddMonths(1);
				return firstTime.AddDays(-1.0);
			}

			public override bool LastTimeDefinedByDataSource
			{
				get
				{
					return this.isOpen;
				}
			}

			public virtual int Month
			{
				get
				{
					return this.month;
				}
			}

			public virtual int Year
			{
				get
				{
					return this.year;
				}
			}

			/// <summary>
			/// Fixed to "D" and "W", which matches IsValidAggregation rather than any limit.
			/// </summary>
			public override string MinAggregation
			{
				get
				{
					return "D";
				}
			}

			public override string MaxAggregation
			{
				get
				{
					return "W";
				}
			}

			public override string Serialize()
			{
				StringBuilder stringBuilder = new StringBuilder();
				// The month is written without padding, followed by '.' and the year, and a '+' is
				// added for an open month. Parse reads both forms back.
				stringBuilder.Append(this.month).Append(".").Append(this.year);
				if (this.isOpen)
				{
					stringBuilder.Append("+");
				}
				return stringBuilder.ToString();
			}

			public override bool HasPreviousPeriod()
			{
				return true;
			}

			public override StretchPeriod PreviousPeriod
			{
				get
				{
					// Stepping back from the 1st crosses year boundaries. For example, 1.2024
					// gives 12.2023. The open flag is carried over.
					DateTime dateTime = new DateTime(this.year, this.month, 1).AddDays(-1.0);
					return new StretchPeriod.SpecificMonthStretchPeriod(dateTime.Month, dateTime.Year, this.isOpen);
				}
			}

			public override bool HasNextPeriod()
			{
				return true;
			}

			public override StretchPeriod NextPeriod
			{
				get
				{
					// Adding a month to the 1st never needs clamping, so December steps to January
					// of the next year.
					DateTime dateTime = new DateTime(this.year, this.month, 1).AddMonths(1);
					return new StretchPeriod.SpecificMonthStretchPeriod(dateTime.Month, dateTime.Year, this.isOpen);
				}
			}

			internal int month;

			internal int year;

			internal bool isOpen;

			internal static StretchPeriod.SpecificMonthStretchPeriod Parse(string value)
			{
				try
				{
					bool isOpen = false;
					// A trailing '+' marks the month as open, so its last time comes from the data
					// source.
					if (value.EndsWith("+"))
					{
						isOpen = true;
						value = value.Substring(0, value.Length - 1);
					}
					// Splitting on '.' must give exactly two parts, so text with a time or a
					// second '.' is rejected. The values are converted to integers but not
					// range-checked here.
					string[] parts = value.Split(new char[]
					{
						'.'
					});
					if (parts.Length == 2)
					{
						int month = Convert.ToInt32(parts[0]);
						int year = Convert.ToInt32(parts[1]);
						return new StretchPeriod.SpecificMonthStretchPeriod(month, year, isOpen);
					}
				}
				catch (Exception)
				{
				}
				return null;
			}
		}

		/// <summary>
		/// Says which bar sizes one range of period counts allows. Named sizes are flags, plain
		/// minutes are a min-max pair, and suffixed counts for ticks, seconds, volume and price are
		/// two-element arrays in which zeros mean unset.
		/// </summary>
		internal class StretchPeriodLimit
		{
			/// <summary>
			/// Reads text of the form "from-to=token,token,...". For example, "14-29=d,10-1440"
			/// gives from 14, to 29, daily bars and minute bars of 10 to 1440. Without '=' the
			/// range stays 0-0, so the limit applies to every count. Any number that fails to
			/// convert makes the whole result null.
			/// </summary>
			protected internal static StretchPeriodLimit Parse(string @string)
			{
				try
				{
					int fromValue = 0;
					int toValue = 0;
					bool isTick = false;
					int minuteMin = 0;
					int minuteMax = 0;
					bool isDay = false;
					bool isWeek = false;
					bool isMonth = false;
					bool isQuarter = false;
					bool isYear = false;
					int[] ticsPB = new int[2];
					int[] secsPB = new int[2];
					int[] volsPB = new int[2];
					int[] pricesPB = new int[2];
					float[] rangePB = new float[2];
					int equalsIndex = @string.IndexOf("=");
					string[] tokens;
					if (equalsIndex != -1)
					{
						string rangeText = @string.Substring(0, equalsIndex);
						int dashIndex = rangeText.IndexOf("-");
						// A range written without a '-' gives IndexOf -1, Substring then throws,
						// and the whole parse returns null.
						fromValue = Convert.ToInt32(rangeText.Substring(0, dashIndex));
						toValue = Convert.ToInt32(rangeText.Substring(dashIndex + 1));
						tokens = @string.Substring(equalsIndex + 1).Split(new char[]
						{
							','
						});
					}
					else
					{
						tokens = @string.Split(new char[]
						{
							','
						});
					}
					for (int i = 0; i < tokens.Length; i++)
					{
						string token = tokens[i];
						// "tick" counts only while ticks are allowed globally. Letter prefixes are
						// case-sensitive: T, V, S, P and R must be upper case.
						if ("tick".Equals(token, StringComparison.CurrentCultureIgnoreCase))
						{
							isTick = StretchPeriod.isTickAllowed;
						}
						else if ("d".Equals(token, StringComparison.CurrentCultureIgnoreCase))
						{
							isDay = true;
						}
						else if ("m".Equals(token, StringComparison.CurrentCultureIgnoreCase))
						{
							isMonth = true;
						}
						else if ("q".Equals(token, StringComparison.CurrentCultureIgnoreCase))
						{
							isQuarter = true;
						}
						else if ("y".Equals(token, StringComparison.CurrentCultureIgnoreCase))
						{
							isYear = true;
						}
						else if ("w".Equals(token, StringComparison.CurrentCultureIgnoreCase))
						{
							isWeek = true;
						}
						else if (token.StartsWith("T"))
						{
							// For example "T100-500" sets the tick bound to 100 through 500. A
							// lower-case "t100-500" matches no prefix and falls to the
							// minute-range branch, where "t100" fails to convert, so the whole
							// parse returns null.
							ticsPB = StretchPeriod.StretchPeriodLimit.ParseLimit(token.Substring(1));
						}
						else if (token.StartsWith("V"))
						{
							volsPB = StretchPeriod.StretchPeriodLimit.ParseLimit(token.Substring(1));
						}
						else if (token.StartsWith("S"))
						{
							secsPB = StretchPeriod.StretchPeriodLimit.ParseLimit(token.Substring(1));
						}
						else if (token.StartsWith("P"))
						{
							pricesPB = StretchPeriod.StretchPeriodLimit.ParseLimit(token.Substring(1));
						}
						else if (token.StartsWith("R"))
						{
							rangePB = StretchPeriod.StretchPeriodLimit.ParseFloatLimit(token.Substring(1));
						}
						else
						{
							// Any other token without a '-' is skipped, so an unknown word such as
							// "x" leaves no trace.
							int dashIndex = token.IndexOf("-");
							if (dashIndex != -1)
							{
								int minuteFrom = Convert.ToInt32(token.Substring(0, dashIndex));
								int minuteTo = Convert.ToInt32(token.Substring(dashIndex + 1));
								// A minute range is kept only if both ends are positive. Otherwise
								// it stays 0-0, which means no minute bars.
								if (0 < minuteFrom && 0 < minuteTo)
								{
									minuteMin = minuteFrom;
									minuteMax = minuteTo;
								}
							}
						}
					}
					// A limit is accepted when its range is well formed and it allows at least one
					// bar type, or when any one of the tick, second, volume, price or range bounds
					// is valid on its own. Upper bounds are exclusive here: ticks below 5000,
					// seconds below 60, volumes below 100000, prices below 500 and range below
					// 5000. So "T1-5000" leaves the tick bound out.
					if ((0 <= fromValue && 0 <= toValue && fromValue <= toValue && (isTick || isDay || isWeek || isMonth || isQuarter || isYear || (0 < minuteMin && 0 < minuteMax && minuteMin < minuteMax && minuteMax <= StretchPeriod.dayMinutes))) || ((0 < ticsPB[0] && 0 < ticsPB[1] && ticsPB[0] < ticsPB[1] && ticsPB[1] < 5000) || ((0 < secsPB[0] && 0 < secsPB[1] && secsPB[0] < secsPB[1] && secsPB[1] < 60) || ((0 < volsPB[0] && 0 < volsPB[1] && volsPB[0] < volsPB[1] && volsPB[1] < 100000) || ((0 < pricesPB[0] && 0 < pricesPB[1] && pricesPB[0] < pricesPB[1] && pricesPB[1] < 500) || (0f < rangePB[0] && 0f < rangePB[1] && rangePB[0] < rangePB[1] && rangePB[1] < 5000f))))))
					{
						// The per-bar arrays are passed on as built, so a bound that failed the
						// acceptance test above is still stored. For example, "d,T1-5000" is
						// accepted through D and keeps the tick bound 1 to 5000, which IsValid
						// then uses.
						return new StretchPeriod.StretchPeriodLimit(fromValue, toValue, isTick, minuteMin, minuteMax, isDay, isWeek, isMonth, isQuarter, isYear, ticsPB, secsPB, volsPB, pricesPB, rangePB);
					}
				}
				catch (Exception)
				{
				}
				return null;
			}

			/// <summary>
			/// For example "100-500" gives {100, 500}. Text that is not two integers around a '-'
			/// throws from Convert and ends the caller's parse with null, and a zero end gives {0,
			/// 0}.
			/// </summary>
			internal static int[] ParseLimit(string value)
			{
				// Both bounds must be positive. Otherwise {0,0} is returned, which means the bound
				// is unset.
				int separator = value.IndexOf("-");
				if (separator != -1)
				{
					int min = Convert.ToInt32(value.Substring(0, separator));
					int max = Convert.ToInt32(value.Substring(separator + 1));
					if (0 < min && 0 < max)
					{
						return new int[] { min, max };
					}
				}
				return new int[2];
			}

			/// <summary>
			/// Same shape as ParseLimit but with floats. Convert.ToSingle uses the current
			/// culture's number format, so the decimal separator in the text must match it.
			/// </summary>
			internal static float[] ParseFloatLimit(string value)
			{
				int separator = value.IndexOf("-");
				if (separator != -1)
				{
					float min = Convert.ToSingle(value.Substring(0, separator));
					float max = Convert.ToSingle(value.Substring(separator + 1));
					if (0f < min && 0f < max)
					{
						return new float[] { min, max };
					}
				}
				return new float[2];
			}

			/// <summary>
			/// The range is 0-0 here, so a limit built this way applies to every period count.
			/// </summary>
			internal StretchPeriodLimit(bool isTick, int minuteMin, int minuteMax, bool isDay, bool isWeek, bool isMonth, bool isQuarter, bool isYear) : this(0, 0, isTick, minuteMin, minuteMax, isDay, isWeek, isMonth, isQuarter, isYear)
			{
			}

			/// <summary>
			/// The per-bar bounds start as zero pairs, which means unset. Limits built this way,
			/// such as the InitLimits entries, accept only named and minute aggregations.
			/// </summary>
			internal StretchPeriodLimit(int fromValue, int toValue, bool isTick, int minuteMin, int minuteMax, bool isDay, bool isWeek, bool isMonth, bool isQuarter, bool isYear) : this(fromValue, toValue, isTick, minuteMin, minuteMax, isDay, isWeek, isMonth, isQuarter, isYear, new int[2], new int[2], new int[2], new int[2], new float[2])
			{
			}

			/// <summary>
			/// The arrays are stored by reference, not copied.
			/// </summary>
			internal StretchPeriodLimit(int fromValue, int toValue, bool isTick, int minuteMin, int minuteMax, bool isDay, bool isWeek, bool isMonth, bool isQuarter, bool isYear, int[] ticsPB, int[] secsPB, int[] volsPB, int[] pricesPB, float[] rangePB)
			{
				this.fromValue = fromValue;
				this.toValue = toValue;
				this.isTick = isTick;
				this.minuteMin = minuteMin;
				this.minuteMax = minuteMax;
				this.isDay = isDay;
				this.isWeek = isWeek;
				this.isMonth = isMonth;
				this.isQuarter = isQuarter;
				this.isYear = isYear;
				this.ticsPB = ticsPB;
				this.secsPB = secsPB;
				this.volsPB = volsPB;
				this.pricesPB = pricesPB;
				this.rangePB = rangePB;
			}

			protected internal virtual bool IsApplicable(int value)
			{
				// A 0-0 range applies to every value. Both ends are inclusive.
				return (this.fromValue == 0 && this.toValue == 0) || ((this.fromValue <= value) && value <= this.toValue);
			}

			/// <summary>
			/// For example, with the 14-29 day entry, "d" is true and "60" is true because 60 lies
			/// in 10-1440. "5" is false, and "5t" is false because that entry has no tick bound.
			/// </summary>
			protected internal virtual bool IsValid(string aggregation)
			{
				if (aggregation == null)
				{
					return false;
				}
				aggregation = aggregation.ToLower();
				if ("tick".Equals(aggregation))
				{
					return this.isTick;
				}
				if ("d".Equals(aggregation))
				{
					return this.isDay;
				}
				if ("m".Equals(aggregation))
				{
					return this.isMonth;
				}
				if ("q".Equals(aggregation))
				{
					return this.isQuarter;
				}
				if ("y".Equals(aggregation))
				{
					return this.isYear;
				}
				if ("w".Equals(aggregation))
				{
					return this.isWeek;
				}
				// Plain numbers are minute bars, checked against minuteMin..minuteMax. Suffixed
				// counts are checked only against the bound for their suffix, and a suffix whose
				// bound is unset is rejected. Range bars are never accepted here.
				if (0 < this.minuteMin && 0 < this.minuteMax && System.Text.RegularExpressions.Regex.IsMatch(aggregation, StretchPeriod.numberPattern, System.Text.RegularExpressions.RegexOptions.Compiled))
				{
					// A plain number that arrives when no minute range is set falls through to the
					// suffix test below, which it cannot match, and gives false.
					return CommonUtils.IsBetween(CommonUtils.ParseInt(aggregation, -1), this.minuteMin, this.minuteMax);
				}
				// The aggregation was lower-cased above, so only the lower-case letters in these
				// patterns can match.
				if (aggregation.Matches("(\\d)+[tsvpTSVP]"))
				{
					int value = CommonUtils.ParseInt(aggregation.Substring(0, aggregation.Length - 1), -1);
					if (aggregation.Matches("(\\d)+[tT]") && 0 < this.ticsPB[0] && 0 < this.ticsPB[1])
					{
						return CommonUtils.IsBetween(value, this.ticsPB[0], this.ticsPB[1]);
					}
					if (aggregation.Matches("(\\d)+[sS]") && 0 < this.secsPB[0] && 0 < this.secsPB[1])
					{
						return CommonUtils.IsBetween(value, this.secsPB[0], this.secsPB[1]);
					}
					if (aggregation.Matches("(\\d)+[vV]") && 0 < this.volsPB[0] && 0 < this.volsPB[1])
					{
						return CommonUtils.IsBetween(value, this.volsPB[0], this.volsPB[1]);
					}
					if (aggregation.Matches("(\\d)+[pP]") && 0 < this.pricesPB[0] && 0 < this.pricesPB[1])
					{
						return CommonUtils.IsBetween(value, this.pricesPB[0], this.pricesPB[1]);
					}
				}
				return false;
			}

			/// <summary>
			/// For the 14-29 day entry the minimum is "10" and the maximum is "D". For the one-day
			/// entry with ticks allowed they are "TICK" and "1440".
			/// </summary>
			protected internal virtual string MinAggregation
			{
				get
				{
					// Min checks from the finest bar size to the coarsest, and Max checks in the
					// reverse order. An empty limit gives "".
					if (this.isTick)
					{
						return "TICK";
					}
					if (0 < this.minuteMin && 0 < this.minuteMax)
					{
						return this.minuteMin.ToString() ?? "";
					}
					if (this.isDay)
					{
						return "D";
					}
					if (this.isWeek)
					{
						return "W";
					}
					if (this.isMonth)
					{
						return "M";
					}
					if (this.isQuarter)
					{
						return "Q";
					}
					if (this.isYear)
					{
						return "Y";
					}
					return "";
				}
			}

			/// <summary>
			/// Suffixed bounds never appear in either answer, so a limit with only a tick-count
			/// bound gives "" for both.
			/// </summary>
			protected internal virtual string MaxAggregation
			{
				get
				{
					if (this.isYear)
					{
						return "Y";
					}
					if (this.isQuarter)
					{
						return "Q";
					}
					if (this.isMonth)
					{
						return "M";
					}
					if (this.isWeek)
					{
						return "W";
					}
					if (this.isDay)
					{
						return "D";
					}
					if (0 < this.minuteMin && 0 < this.minuteMax)
					{
						return this.minuteMax.ToString() ?? "";
					}
					if (this.isTick)
					{
						return "TICK";
					}
					return "";
				}
			}

			/// <summary>
			/// Inclusive range of period counts that this limit covers; 0-0 covers every count.
			/// </summary>
			internal int fromValue;

			internal int toValue;

			internal bool isTick;

			/// <summary>
			/// Minute bar bounds. Both must be positive before plain numbers are accepted.
			/// </summary>
			internal int minuteMin;

			internal int minuteMax;

			internal bool isDay;

			internal bool isWeek;

			internal bool isMonth;

			internal bool isQuarter;

			internal bool isYear;

			/// <summary>
			/// Min-max pairs for suffixed counts: T for ticks, S for seconds, V for volume and P
			/// for price. {0, 0} means unset.
			/// </summary>
			internal int[] ticsPB;

			internal int[] volsPB;

			internal int[] secsPB;

			internal int[] pricesPB;

			/// <summary>
			/// Bounds from an R token. Only the acceptance test in Parse reads them.
			/// </summary>
			internal float[] rangePB;
		}
	}
}
