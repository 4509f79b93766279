using System;

namespace DalleZo.Utility
{
	/// <summary>
	/// DateTime helpers used by the time series code: the earlier/later of two times, the week day
	/// on or around a date, month bounds, and the "defined" test (DateTime.MinValue means undefined).
	/// </summary>
	public static class DateTimeUtils
	{
		public static DateTime Min(DateTime a, DateTime b)
		{
			return a <= b ? a : b;
		}

		public static DateTime Max(DateTime a, DateTime b)
		{
			return a >= b ? a : b;
		}

		/// <summary>
		/// The first day falling on dayOfWeek at or after value (value itself when it falls on it);
		/// the time of day is kept.
		/// </summary>
		public static DateTime NextDoW(this DateTime value, DayOfWeek dayOfWeek)
		{
			int days = ((int)dayOfWeek - (int)value.DayOfWeek + 7) % 7;
			return value.AddDays(days);
		}

		/// <summary>
		/// The first day at or after value falling on one of daysOfWeek (value itself when none is
		/// given); the time of day is kept.
		/// </summary>
		public static DateTime NextDoW(this DateTime value, System.Collections.Generic.ICollection<DayOfWeek> daysOfWeek)
		{
			if (daysOfWeek == null || daysOfWeek.Count == 0)
				return value;
			DateTime day = value;
			while (!daysOfWeek.Contains(day.DayOfWeek))
				day = day.AddDays(1);
			return day;
		}

		/// <summary>
		/// The last day falling on dayOfWeek at or before value (value itself when it falls on it);
		/// the time of day is kept.
		/// </summary>
		public static DateTime PreviousDoW(this DateTime value, DayOfWeek dayOfWeek)
		{
			int days = ((int)value.DayOfWeek - (int)dayOfWeek + 7) % 7;
			return value.AddDays(-days);
		}

		/// <summary>
		/// Midnight of the first day of value's month.
		/// </summary>
		public static DateTime FirstOfMonth(this DateTime value)
		{
			return new DateTime(value.Year, value.Month, 1, 0, 0, 0, value.Kind);
		}

		/// <summary>
		/// 23:59 of the last day of value's month.
		/// </summary>
		public static DateTime LastMinuteOfMonth(this DateTime value)
		{
			return value.FirstOfMonth().AddMonths(1).AddMinutes(-1);
		}

		/// <summary>
		/// Same test as Value.IsDefined(DateTime).
		/// </summary>
		public static bool IsDefined(this DateTime value)
		{
			return value != DateTime.MinValue;
		}
	}

	/// <summary>
	/// The "defined" tests of DalleZo.Avalanche.Value as extensions: NaN, Int32.MinValue and
	/// Int64.MinValue mean no value.
	/// </summary>
	public static class ValueExtensions
	{
		public static bool IsDefined(this double value)
		{
			return DalleZo.Avalanche.Value.IsDefined(value);
		}

		public static bool IsDefined(this int value)
		{
			return DalleZo.Avalanche.Value.IsDefined(value);
		}

		public static bool IsDefined(this long value)
		{
			return DalleZo.Avalanche.Value.IsDefined(value);
		}
	}

	/// <summary>
	/// Small readable tests: Is.Between (bounds included) and Is.OneOf.
	/// </summary>
	public static class Is
	{
		public static bool Between<T>(T value, T lowest, T highest) where T : IComparable<T>
		{
			return value.CompareTo(lowest) >= 0 && value.CompareTo(highest) <= 0;
		}

		public static bool OneOf<T>(T value, params T[] candidates)
		{
			return Array.IndexOf(candidates, value) >= 0;
		}
	}
}
