/*
 * Represents a calendar date as one int count of days. Equality, ordering, hashing and day
 * arithmetic are plain integer operations on that count, while year, month, day and weekday are
 * decoded on demand through DateUtil. Conversions to and from DateTime treat the count as whole
 * days of ticks from DateTime's zero point. Month and year shifts go through DateTime so that its
 * calendar rules apply. Text has three shapes: dotted year.month.day via TryRead, slashed
 * month/day/year via TryReadUS, and dash-separated year-month-day via the nested codec, which
 * writes back through ToISOString.
 */
using System;

namespace CU
{
	//
	// DATE
	//

	public struct Date: IComparable, IComparable<Date>, IEquatable<Date>
	{

		#region Lifecycle

		/// <summary>
		/// The components go through DateUtil.EncodeDate into the single stored day count.
		/// </summary>
		public Date(int year, int month, int day)
		{
			myEncodedDate = DateUtil.EncodeDate(year, month, day);
		}

		/// <summary>
		/// Day defaults to 1, so this yields the first of the given month.
		/// </summary>
		public Date(int year, int month)
		{
			myEncodedDate = DateUtil.EncodeDate(year, month, 1);
		}

		public Date(DateTime val)
			:this(val.Year, val.Month, val.Day)
		{
		}

		/// <summary>
		/// Stores the count as given with no range check. Arithmetic and From use it so that
		/// results stay in day space without re-encoding.
		/// </summary>
		Date(int totalDays)
		{
			myEncodedDate = totalDays;
		}

		#endregion

		#region Day/Month/Year etc

		public int Day
		{
			get { return DateUtil.GetDay(myEncodedDate); }
		}

		public int Month
		{
			get { return DateUtil.GetMonth(myEncodedDate); }
		}

		public int Year
		{
			get { return DateUtil.GetYear(myEncodedDate); }
		}

		public DayOfWeek DayOfWeek
		{
			get { return DateUtil.GetWeekday(myEncodedDate); }
		}

		public int DayOfYear
		{
			get { return DateUtil.GetDayOfYear(myEncodedDate); }
		}

		public int DayOfYearIndex
		{
			get { return DateUtil.GetDayOfYearIndex(myEncodedDate); }
		}

		/// <summary>
		/// The raw stored day count; every comparison and operator below works on this value.
		/// </summary>
		public int TotalDays
		{
			get{ return myEncodedDate;}
		}

		/// <summary>
		/// Uses local time through DateTime.Now, so the result depends on the machine's time zone.
		/// </summary>
		public static Date Today
		{
			get { return new Date(DateTime.Now); }
		}

		#endregion

		#region Composite

		public bool IsMonthStart
		{
			get
			{
				return Day == 1;
			}
		}

		public bool IsMonthEnd
		{
			get
			{
				return Day == DateUtil.GetMonthLength(Year, Month);
			}
		}

		public Date MonthStart
		{
			get
			{
				return new Date(Year, Month, 1);
			}
		}

		public Date MonthEnd
		{
			get
			{
				int year = Year;
				int month = Month;
				int day = DateUtil.GetMonthLength(year, month);

				return new Date(year, month, day);
			}
		}

		/// <summary>
		/// Adding one day to the month end rolls into January of the next year after December,
		/// because the addition is on the raw count.
		/// </summary>
		public Date NextMonthStart
		{
			get
			{
				return MonthEnd + 1;
			}
		}

		public Date NextMonthEnd
		{
			get
			{
				return NextMonthStart.MonthEnd;
			}
		}

		public Date PrevMonthEnd
		{
			get
			{
				return MonthStart - 1;
			}
		}

		public Date PrevMonthStart
		{
			get
			{
				return PrevMonthEnd.MonthStart;
			}
		}

		public bool IsYearStart
		{
			get
			{
				return Month == 1 && Day == 1;
			}
		}

		public bool IsYearEnd
		{
			get
			{
				return Month == 12 && Day == 31;
			}
		}

		public Date YearStart
		{
			get
			{
				return new Date(Year, 1, 1);
			}
		}

		public Date YearEnd
		{
			get
			{
				return new Date(Year, 12, 31);
			}
		}

		public Date NextYearStart
		{
			get
			{
				return YearEnd + 1;
			}
		}

		public Date NextYearEnd
		{
			get
			{
				return NextYearStart.YearEnd;
			}
		}

		public Date PrevYearEnd
		{
			get
			{
				return YearStart - 1;
			}
		}

		public Date PrevYearStart
		{
			get
			{
				return PrevYearEnd.YearStart;
			}
		}

		public bool IsDayOfWeek(DayOfWeek dow)
		{
			return DayOfWeek == dow;
		}

		/// <summary>
		/// A date already on dow moves a full week ahead; otherwise the method scans forward day by
		/// day.
		/// </summary>
		public Date NextDayOfWeek(DayOfWeek dow)
		{
			if(IsDayOfWeek(dow))
			{
				return AddWeeks(1);
			}
			else
			{
				// n caps the scan at six increments, which is enough to reach any other weekday.
				// For example, from a Monday seeking Wednesday, i starts on Tuesday, fails the
				// check, advances once to Wednesday and stops.
				int n = 7;
				int i = myEncodedDate + 1;
				while(DateUtil.GetWeekday(i) != dow && --n > 0)
					i++;

				return new Date(i);
			}
		}

		/// <summary>
		/// Mirrors NextDayOfWeek, stepping backwards through the days instead.
		/// </summary>
		public Date PrevDayOfWeek(DayOfWeek dow)
		{
			if(IsDayOfWeek(dow))
			{
				return AddWeeks(-1);
			}
			else
			{
				int n = 7;
				int i = myEncodedDate - 1;
				while(DateUtil.GetWeekday(i) != dow && --n > 0)
					i--;

				return new Date(i);
			}
		}

		/// <summary>
		/// Unlike NextDayOfWeek, this returns the date itself when it already falls on dow.
		/// </summary>
		public Date AlignUp(DayOfWeek dow)
		{
			return IsDayOfWeek(dow)? this : NextDayOfWeek(dow);
		}

		public Date AlignDown(DayOfWeek dow)
		{
			return IsDayOfWeek(dow)? this : PrevDayOfWeek(dow);
		}

		#endregion

		#region ToString etc

		/// <summary>
		/// Dotted year.month.day without padding, which is the same shape that TryRead accepts.
		/// </summary>
		public override string ToString()
		{
			return String.Format("{0}.{1}.{2}", Year, Month, Day);
		}

		public string ToISOString()
		{
			return String.Format("{0}-{1:D2}-{2:D2}", Year, Month, Day);
		}

		#region IStr test funcs

		public static bool TryParse(string s, out Date value)
		{
			return TryRead(new StrReader(s), out value);
		}

		/// <summary>
		/// Reads year.month.day and calls Commit on the reader transaction only after a full match.
		/// Any failure returns false with value left at MinValue.
		/// </summary>
		public static bool TryRead(StrReader rd, out Date value)
		{
			using(var tr = rd.Begin())
			{
				value = Date.MinValue;

				int year = 0;
				int month = 0;
				int day = 0;

				if(!StrCodec.Int.TryRead(rd, out year))
					return false;

				if(!rd.Skip('.'))
					return false;

				if(!StrCodec.MonthInt.TryRead(rd, out month))
					return false;

				if(!rd.Skip('.'))
					return false;

				if(!StrCodec.DayInt.TryRead(rd, out day))
					return false;

				value = new Date(year, month, day);

				tr.Commit();

				return true;
			}
		}

		public static bool TryParseUS(string s, out Date value)
		{
			return TryReadUS(new StrReader(s), out value);
		}

		/// <summary>
		/// Same flow as TryRead, but in month/day/year order with slash separators.
		/// </summary>
		public static bool TryReadUS(StrReader rd, out Date value)
		{
			using(var tr = rd.Begin())
			{
				value = Date.MinValue;

				int year = 0;
				int month = 0;
				int day = 0;

				if(!StrCodec.MonthInt.TryRead(rd, out month))
					return false;

				if(!rd.Skip('/'))
					return false;

				if(!StrCodec.DayInt.TryRead(rd, out day))
					return false;

				if(!rd.Skip('/'))
					return false;

				if(!StrCodec.Int.TryRead(rd, out year))
					return false;

				value = new Date(year, month, day);

				tr.Commit();

				return true;
			}
		}
		#endregion

		#endregion

		#region Month

		public string MonthName
		{
			get
			{
				return new CUMonth(Month).MonthName;
			}
		}

		public string MonthShortName
		{
			get
			{
				return new CUMonth(Month).MonthShortName;
			}
		}

		#endregion

		#region Operators

		/// <summary>
		/// Built on the first call and cached in ourRecognizer. The pattern is integer, dot,
		/// integer, dot, integer, matching the output of ToString.
		/// </summary>
		public static IStrRecognizer GetRecognizer()
		{
			if(ourRecognizer == null)
			{
				ourRecognizer = StrRecognizer.TSequence.Join(
										StrRecognizer.Integer,
										StrRecognizer.Dot,
										StrRecognizer.Integer,
										StrRecognizer.Dot,
										StrRecognizer.Integer);
			}

			return ourRecognizer;
		}

		/// <summary>
		/// Undefined equals MinValue, so the first day of year 1 reports as undefined.
		/// </summary>
		public bool IsDefined            => TotalDays != Undefined.TotalDays;
		public bool IsUndefined          => TotalDays == Undefined.TotalDays;

		public static Date    operator + (Date t, int days) => new Date(t.TotalDays + days);
		public static Date    operator - (Date t, int days) => new Date(t.TotalDays - days);
		/// <summary>
		/// Gives the difference in days; for example, (d + 5) - d is 5.
		/// </summary>
		public static int     operator - (Date t1, Date t2) => t1.myEncodedDate - t2.myEncodedDate;

		public static bool    operator ==(Date t1, Date t2) => t1.TotalDays == t2.TotalDays;
		public static bool    operator < (Date t1, Date t2) => t1.TotalDays < t2.TotalDays;
		public static bool    operator > (Date t1, Date t2) => t1.TotalDays > t2.TotalDays;
		public static bool    operator <=(Date t1, Date t2) => t1.TotalDays <= t2.TotalDays;
		public static bool    operator >=(Date t1, Date t2) => t1.TotalDays >= t2.TotalDays;
		public static bool    operator !=(Date t1, Date t2) => t1.TotalDays != t2.TotalDays;

		#endregion

		#region Public

		/// <summary>
		/// Uses DateTime.AddYears, which turns a leap day into the 28th when the target year is not
		/// a leap year.
		/// </summary>
		public Date AddYears(int yearCount)
		{
			return From(ToDateTime().AddYears(yearCount));
		}

		/// <summary>
		/// Uses DateTime.AddMonths, which clamps to the target month's length. So the 31st plus one
		/// month lands on the last day of a shorter month.
		/// </summary>
		public Date AddMonths(int monthCount)
		{
			return From(ToDateTime().AddMonths(monthCount));
		}

		public Date AddWeeks(int weekCount)
		{
			return AddDays(weekCount * 7);
		}

		public Date AddDays(int dayCount)
		{
			return new Date(myEncodedDate + dayCount);
		}

		#endregion

		#region IComparable

		public override bool Equals(object other)
		{
			// A boxed value that is not a Date, including null, compares unequal instead of
			// throwing.
			return other is Date && (Date)other == this;
		}

		public override int GetHashCode()
		{
			// The day count itself serves as the hash, which keeps it consistent with == and
			// Equals.
			return myEncodedDate;
		}

		#endregion


		#region Static member

		/// <summary>
		/// The shared codec for the dash-separated form.
		/// </summary>
		public static  readonly IStrCodec<Date> Codec = new TCodec();

		public static readonly Date MinValue = new Date(1, 1, 1);
		/// <summary>
		/// Built from the raw count rather than from components, so it does not pass through
		/// EncodeDate.
		/// </summary>
		public static readonly Date MaxValue = new Date(int.MaxValue);
		public static readonly Date Undefined = Date.MinValue;

		/// <summary>
		/// Gives the same result as the instance ToDateTime(): the count multiplied by ticks per
		/// day, at midnight.
		/// </summary>
		public static DateTime ToDateTime(Date d)
		{
			return new DateTime(d.myEncodedDate * TimeSpan.TicksPerDay);
		}

		#endregion

		#region Private: Codec

		private class TCodec: IStrCodec<Date>
		{
			/// <summary>
			/// Recognition runs a full decode, discards the value and returns the same consumed
			/// length.
			/// </summary>
			public int Recognize(StrView s)
			{
				Date value;
				return Decode(s, out value);
			}

			/// <summary>
			/// Returns the number of characters consumed, or 0 on any failure with value left at
			/// its default. Only the local s advances, so the caller's view is untouched, and
			/// origLen minus its final length gives the count.
			/// </summary>
			public int Decode(StrView s, out Date value)
			{
				int origLen = s.Length;
				value = new Date();

				int year = 0;
				if(StrCodec.YearInt.ReadDecoded(ref s, out year) == 0)
					return 0;

				if(!skipChar(ref s, '-'))
					return 0;

				int month = 0;
				if(StrCodec.MonthInt.ReadDecoded(ref s, out month) == 0)
					return 0;

				if(!skipChar(ref s, '-'))
					return 0;

				int day = 0;
				if(StrCodec.DayInt.ReadDecoded(ref s, out day) == 0)
					return 0;

				value = new Date(year, month, day);
				return origLen - s.Length;
			}

			/// <summary>
			/// Writes the zero-padded year-month-day form that Decode reads back, and returns what
			/// wr.Append reports.
			/// </summary>
			public int Encode(IStrWriter wr, Date value)
			{
				string s = value.ToISOString();
				return wr.Append(s);
			}

			/// <summary>
			/// Consumes exactly one ch from the front, and leaves s unchanged when the front does
			/// not match.
			/// </summary>
			static bool skipChar(ref StrView s, char ch)
			{
				if(!s.IsFront(ch))
					return false;

				s = s.TrimLeft(1);
				return true;
			}
		}

		private static IStrRecognizer ourRecognizer; 

		#endregion

		#region Data

		int myEncodedDate;

		#endregion

		#region IComparable

		/// <summary>
		/// Truncates the ticks to whole days, dropping the time of day.
		/// </summary>
		public static Date From(DateTime t)
		{
			return new Date((int)(t.Ticks / TimeSpan.TicksPerDay));
		}

		public static Date From(int totalDays)
		{
			return new Date(totalDays);
		}

		public DateTime ToDateTime()
		{
			return new DateTime(myEncodedDate * TimeSpan.TicksPerDay);
		}
		
		/// <summary>
		/// Builds from the decoded components, so DateTime's range checks apply to hour, minute,
		/// second and millisecond.
		/// </summary>
		public DateTime ToDateTime(int hour, int minute = 0, int second = 0, int millisecond = 0)
		{
			return new DateTime(Year, Month, Day, hour , minute, second, millisecond);
		}

		/// <summary>
		/// d is the day with its time dropped and t is the remaining time of day. For example, a
		/// value at 14:30 gives a t of 14 hours 30 minutes, and Join reverses the split.
		/// </summary>
		public static void Split(DateTime dt, out Date d, out TimeSpan t)
		{
			d = From(dt);
			t = dt - d.ToDateTime();
		}

		public static DateTime Join(Date d, TimeSpan t)
		{
			return d.ToDateTime() + t;
		}

		#endregion

		#region IComparable.Members

		public int CompareTo(Date other)
		{
			return myEncodedDate.CompareTo(other.myEncodedDate);
		}

		/// <summary>
		/// The cast throws for null or for any argument that is not a Date.
		/// </summary>
		public int CompareTo(object obj)
		{
			Date otherTicks = (Date)obj;
			return myEncodedDate.CompareTo(otherTicks.myEncodedDate);
		}


		#endregion

		#region IEquatable<Date> Members

		public bool Equals(Date other)
		{
			return myEncodedDate == other.myEncodedDate;
		}

		#endregion
	}
}
