using System;
using System.Globalization;

namespace DalleZo.Utility
{
	/// <summary>
	/// A calendar day without time of day, as record fields hold it (expiration, bid/ask date).
	/// Undefined is the value of a field that holds no date.
	/// </summary>
	[Serializable]
	public struct Date : IComparable<Date>, IEquatable<Date>
	{
		// Days since 0001-01-01; -1 stands for undefined.
		private readonly int myDays;

		private Date(int days)
		{
			myDays = days;
		}

		public Date(DateTime t)
		{
			myDays = (int)(t.Date.Ticks / TimeSpan.TicksPerDay);
		}

		public Date(int year, int month, int day) : this(new DateTime(year, month, day))
		{
		}

		public static readonly Date Undefined = new Date(-1);

		public bool IsUndefined { get { return myDays < 0; } }
		public bool IsDefined { get { return myDays >= 0; } }

		public static Date From(DateTime t)
		{
			return new Date(t);
		}

		public static DateTime ToDateTime(Date d)
		{
			return d.ToDateTime();
		}

		public DateTime ToDateTime()
		{
			// An undefined date reads as the undefined DateTime (DateTime.MinValue, as Value.ToDateTime gives): BlackScholesRecord reads
			// an underlying's ex-dividend date this way before, or without, the market centre sending one.
			if (IsUndefined)
				return DateTime.MinValue;
			return new DateTime(myDays * TimeSpan.TicksPerDay);
		}

		public int CompareTo(Date other) { return myDays.CompareTo(other.myDays); }
		public bool Equals(Date other) { return myDays == other.myDays; }
		public override bool Equals(object obj) { return obj is Date && Equals((Date)obj); }
		public override int GetHashCode() { return myDays; }

		public static bool operator ==(Date a, Date b) { return a.myDays == b.myDays; }
		public static bool operator !=(Date a, Date b) { return a.myDays != b.myDays; }

		// Day arithmetic: a date shifted by a number of days, and the number of days between two dates.
		public static Date operator +(Date d, int days) { return new Date(d.myDays + days); }
		public static Date operator -(Date d, int days) { return new Date(d.myDays - days); }
		public static int operator -(Date a, Date b) { return a.myDays - b.myDays; }

		public override string ToString()
		{
			return IsUndefined ? "" : ToDateTime().ToString("d", CultureInfo.CurrentCulture);
		}
	}
}
