/*
 * A year-free month-and-day value, ordered and hashed by packing the month into the high byte and
 * the day into the low byte. It can be built from a Date, a DateTime, or a day index counted from
 * January 1 of a chosen leap or non-leap year. It converts back to a Date for any given year.
 * Validity is judged against a given year's month lengths.
 */
using System;
using Ctime = System.DateTime;

namespace CU {
	public struct CUDayOfYear : IComparable<CUDayOfYear> {
		/// <summary>
		/// Month 0 and day 0 fail IsValidFor for every year, so this value never passes as a real
		/// date.
		/// </summary>
		public static readonly CUDayOfYear Invalid = new CUDayOfYear(0, 0);
		public static readonly CUDayOfYear YearStart = new CUDayOfYear(1, 1);
		public static readonly CUDayOfYear YearEnd = new CUDayOfYear(12, 31);
		public static readonly CUDayOfYear Feb29 = new CUDayOfYear(2, 29);

		/// <summary>
		/// 2000 is a leap year and 2001 is not, so index-based conversions get a 366- or 365-day
		/// calendar.
		/// </summary>
		private const int LeapYear = 2000;
		private const int NonLeapYear = 2001;
		public readonly byte Month;
		public readonly byte Day;

		public static implicit operator CUDayOfYear(Date d) { return new CUDayOfYear(d); }
		public static implicit operator CUDayOfYear(Ctime t) { return new CUDayOfYear(t); }

		public CUDayOfYear(byte month, byte day) {
			Month = month;
			Day = day;
		}

		public CUDayOfYear(Date d) {
			Month = (byte)d.Month;
			Day = (byte)d.Day;
		}

		public CUDayOfYear(Ctime dt) : this(Date.From(dt)) { }

		/// <summary>
		/// The index is added to January 1, so 0 gives Jan 1. Index 59 gives Feb 29 when isLeapYear
		/// is true and Mar 1 when it is false.
		/// </summary>
		public CUDayOfYear(bool isLeapYear, int dayOfYearIndex) {
			var y = getYear(isLeapYear);
			var d = new Date(y, 1, 1);
			d = d.AddDays(dayOfYearIndex);
			Month = (byte)d.Month;
			Day = (byte)d.Day;
		}

		static int getYear(bool isLeapYear) { return isLeapYear ? LeapYear : NonLeapYear; }

		public bool IsYearStart { get { return this == YearStart; } }
		public bool IsYearEnd { get { return this == YearEnd; } }
		public bool IsFeb29 { get { return this == Feb29; } }
		public bool IsFeb28 { get { return Month == 2 && Day == 28; } }

		public bool IsValidFor(int year) {
			if (Month < 1 || 12 < Month) return false;
			if (Day < 1 || DateUtil.GetMonthLength(year, Month) < Day) return false;
			return true;
		}

		/// <summary>
		/// Checked against the leap year, so Feb 29 counts as valid here.
		/// </summary>
		public bool IsValid { get { return IsValidFor(LeapYear); } }

		public Date GetDate(int year) { return new Date(year, Month, Day); }
		public int GetDayIndex(int year) { return GetDate(year).DayOfYearIndex; }
		public int GetDayIndex(bool isLeapYear) { return GetDayIndex(isLeapYear ? LeapYear : NonLeapYear); }
		/// <summary>
		/// Moves through the given year's calendar and then drops the year, e.g. Feb 28 plus 1
		/// gives Feb 29 for 2000 but Mar 1 for 2001.
		/// </summary>
		public CUDayOfYear AddDays(int year, int dayCount) { return new CUDayOfYear(GetDate(year).AddDays(dayCount)); }
		public CUDayOfYear AddDays(bool isLeapYear, int dayCount) { return AddDays(getYear(isLeapYear), dayCount); }
		public int CompareTo(CUDayOfYear other) { return AsComparableInt.CompareTo(other.AsComparableInt); }

		#region Operators (helps implicit conversions from localdate and datetime)
		public static bool operator ==(CUDayOfYear d1, CUDayOfYear d2) { return d1.Month == d2.Month && d1.Day == d2.Day; }
		public static bool operator !=(CUDayOfYear d1, CUDayOfYear d2) { return d1.Month != d2.Month || d1.Day != d2.Day; }
		public static bool operator <(CUDayOfYear d1, CUDayOfYear d2) { return d1.AsComparableInt < d2.AsComparableInt; }
		public static bool operator >(CUDayOfYear d1, CUDayOfYear d2) { return d1.AsComparableInt > d2.AsComparableInt; }
		public static bool operator <=(CUDayOfYear d1, CUDayOfYear d2) { return d1.AsComparableInt <= d2.AsComparableInt; }
		public static bool operator >=(CUDayOfYear d1, CUDayOfYear d2) { return d1.AsComparableInt >= d2.AsComparableInt; }
		public static bool Equals(CUDayOfYear d1, CUDayOfYear d2) { return d1 == d2; }
		public override bool Equals(object obj) { return obj is CUDayOfYear val && this == val; }
		/// <summary>
		/// Equal month and day give equal packed ints, so the hash agrees with ==.
		/// </summary>
		public override int GetHashCode() { return AsComparableInt; }
		public override string ToString() { return string.Format("{0}.{1}", Month, Day); }
		#endregion

		/// <summary>
		/// The month is shifted past the byte-sized day, so any later month outranks any day, e.g.
		/// Feb 29 gives 541 and Mar 1 gives 769.
		/// </summary>
		int AsComparableInt { get { return (Month << 8) + Day; } }
	}
}
