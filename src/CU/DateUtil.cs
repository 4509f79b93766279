/*
 * Converts calendar dates to a day count where 0 is 1 January of year 1 under the Gregorian leap
 * rule, and converts counts back to year, month, day and weekday. GetYear and InternalDayOfYear
 * strip 400-, 100-, 4- and 1-year blocks the same way, and GetMonth and GetDay then search the
 * cumulative month table for that year's type.
 */
using System;

namespace CU {
	public class DateUtil {

		/// <summary>
		/// Days before each month in a common year, indexed by month minus 1. The leap table below
		/// adds one from March on.
		/// </summary>
		public static readonly int[] monthDayIndexes = {
				0
				, 31
				, 59
				, 90
				, 120
				, 151
				, 181
				, 212
				, 243
				, 273
				, 304
				, 334
				};

		public static readonly int[] leapYearMonthDayIndexes = {
				0
				, 31
				, 60
				, 91
				, 121
				, 152
				, 182
				, 213
				, 244
				, 274
				, 305
				, 335
				};

		public const int AnyLeapYear = 2000;    // use for validations not related to any particular year
		public const int AnyNonLeapYear = 2001; // use for validations not related to any particular year

		public static int EncodeDate(int year, int month, int day)
		{
			// Days in all whole years before this one plus days before the month. For example,
			// 2000-03-01 gives 729635 + 499 - 19 + 4 + 59 + 0 = 730178, and the leap step below
			// makes it 730179.
			int encodedDate = (year-1) * 365
								+ (year-1) /   4
								- (year-1) / 100
								+ (year-1) / 400
								+ monthDayIndexes[month-1]
								+ (day  -1);

			if (month > 2 && IsLeapYear(year)) { encodedDate++; }
			return encodedDate;
		}

		public static int GetYear(int encodedDate)
		{
			int n  = encodedDate;
			// 146097, 36524, 1461 and 365 are the day counts of 400, 100, 4 and 1 years. The
			// clamps to 3 catch the extra day at the end of a block: 1460 (31 December of year 4)
			// gives n1 = 4, which is clamped to 3, so the year is 4.
			int n400 = n / 146097;			n -= n400 * 146097;
			int n100 = n / 36524;
			if (n100 == 4) n100 = 3;
			n -= n100 * 36524;
			int n4 = n / 1461;				n -= n4 * 1461;
			int n1 = n /  365;				n -= n1 * 365;
			if (n1 == 4) n1 = 3;
			return n400 * 400 + n100 * 100 + n4 * 4 + n1 + 1;
		}

		private static int InternalDayOfYear(int encodedDate)
		{
			int n = encodedDate;
			int n400 = n / 146097;		n -= n400 * 146097;
			int n100 = n / 36524;
			if (n100 == 4) n100 = 3;
			n -= n100 * 36524;
			int n4 = n / 1461;			n -= n4 * 1461;
			int n1 = n / 365;
			if (n1 == 4) n1 = 3;
			return n - n1 * 365;  //(n as a 0-based value)
		}

		public static int GetDayOfYear(int encodedDate)
		{
			return InternalDayOfYear(encodedDate) + 1;
		}

		public static int GetDayOfYearIndex(int encodedDate)
		{
			return InternalDayOfYear(encodedDate);
		}

		public static int GetMonth(int encodedDate)
		{
			int doy = InternalDayOfYear(encodedDate);
			int [] monthDays;
			monthDays = IsLeapYear(GetYear(encodedDate)) ? leapYearMonthDayIndexes : monthDayIndexes;

			// Scanning from December down finds the last month that starts on or before the day
			// index. Since monthDays[0] is 0, any non-negative index returns here.
			for (int i = 11; i>=0; i--) {
				if (doy >= monthDays[i]) { return i + 1; }
			}
			return 0;
		}

		public static int GetDay(int encodedDate)
		{
			int doy = InternalDayOfYear(encodedDate);
			int [] monthDays;

			monthDays = IsLeapYear(GetYear(encodedDate)) ? leapYearMonthDayIndexes : monthDayIndexes;

			for (int i = 11; i>=0; i--) {
				if (doy >= monthDays[i]) { return (doy - monthDays[i] + 1); }
			}
			return 0;
		}

		public static DayOfWeek GetWeekday(int encodedDate)
		{
			// Day 0 maps to 1, which is DayOfWeek.Monday, and day 6 gives 7 % 7 = 0, which is
			// Sunday.
			return (DayOfWeek) ((encodedDate + 1) % 7); // add since day 0 of encodedate is a Monday
		}

		private static DayOfWeek testGetWeekday(int encodedDate) // this one works using DateTime
		{
			return Date.From(encodedDate).ToDateTime().DayOfWeek;
		}

		public static bool IsLeapYear(int year)
		{
			return (year%4 == 0 && (year%100 != 0 || year%400 == 0));
		}

		public static int[] GetMonthLengthsFor(int year)
		{
			// Returns the shared static array itself, so writing to it changes every later lookup.
			var res = IsLeapYear(year) ? leapMonthLengths : monthLengths;
			return res;
		}

		public static int GetMonthLength(int year, int month) // month is 1..12
		{
			return IsLeapYear(year) ? leapMonthLengths[month] : monthLengths[month];
		}

		public static DayOfWeek NextDOW(DayOfWeek dow)
		{
			int i = (int) dow;
			return (i >= 0 && i <= 5) ? (DayOfWeek) (i+1) : DayOfWeek.Sunday;
		}

		public static DayOfWeek PrevDOW(DayOfWeek dow)
		{
			int i = (int) dow;
			return (i >= 1 && i <= 6) ? (DayOfWeek) (i-1) : DayOfWeek.Saturday;
		}

		/// <summary>
		/// Index 0 is a placeholder, so month numbers 1..12 index these tables directly.
		/// </summary>
		public static readonly  int[] monthLengths =     {0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};
		public static readonly  int[] leapMonthLengths = {0, 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};

	}
}
