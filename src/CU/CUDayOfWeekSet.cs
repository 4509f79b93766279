using System;
using System.Collections.Generic;
using System.Text;

namespace CU
{
	/// <summary>Represents a set of weekdays compressed to a 1-byte bitmask value</summary>
	public struct CUDayOfWeekSet
		: IEquatable<CUDayOfWeekSet>
	{
		/// <summary>Predefined empty set value</summary>
		public static readonly CUDayOfWeekSet Empty = default;

		/// <summary>Predefined set</summary>
		public static readonly CUDayOfWeekSet Monday = DayOfWeek.Monday;

		/// <summary>Predefined set</summary>
		public static readonly CUDayOfWeekSet Tuesday = DayOfWeek.Tuesday;

		/// <summary>Predefined set</summary>
		public static readonly CUDayOfWeekSet Wednesday = DayOfWeek.Wednesday;

		/// <summary>Predefined set</summary>
		public static readonly CUDayOfWeekSet Thursday = DayOfWeek.Thursday;

		/// <summary>Predefined set</summary>
		public static readonly CUDayOfWeekSet Friday = DayOfWeek.Friday;

		/// <summary>Predefined set</summary>
		public static readonly CUDayOfWeekSet Saturday = DayOfWeek.Saturday;

		/// <summary>Predefined set</summary>
		public static readonly CUDayOfWeekSet Sunday = DayOfWeek.Sunday;

		/// <summary>Predefined set</summary>
		public static readonly CUDayOfWeekSet All = Union(Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday);

		/// <summary>Predefined set</summary>
		public static readonly CUDayOfWeekSet Workdays = Union(Monday, Tuesday, Wednesday, Thursday, Friday);

		/// <summary>Predefined set</summary>
		public static readonly CUDayOfWeekSet Weekend = Union(Saturday, Sunday);

		/// <summary>Short codec of DayOfWeekSet as a list of day-of-week digits</summary>
		public static readonly IStrCodec<CUDayOfWeekSet> ShortValueCodec =
			new StrCodecProxy<CUDayOfWeekSet>(Recognize, TryParse, ToString);

		/// <summary>Creates a set from a day of week</summary>
		public static implicit operator CUDayOfWeekSet(DayOfWeek dow)
			=> new CUDayOfWeekSet(dow);

		/// <summary>Creates a set from a date-time value</summary>
		public static implicit operator CUDayOfWeekSet(DateTime dt)
			=> new CUDayOfWeekSet(dt);

		/// <summary>Creates a set from a mask value</summary>
		public static CUDayOfWeekSet FromMask(byte mask)
			=> new CUDayOfWeekSet(mask);

		/// <summary>Combines a sequence of given masks by union</summary>
		public static CUDayOfWeekSet Union(params CUDayOfWeekSet[] masks)
		{
			// An empty argument list yields the empty set, mask 0.
			byte result = 0;
			foreach(var m in masks)
				result |= m.myDowMask;
			return new CUDayOfWeekSet(result);
		}

		/// <summary>Mathematical intersection of two sets</summary>
		public static CUDayOfWeekSet Intersection(CUDayOfWeekSet m1, CUDayOfWeekSet m2)
			=> new CUDayOfWeekSet(Intersection(m1.myDowMask, m2.myDowMask));

		/// <summary>Mathematical difference of two sets</summary>
		public static CUDayOfWeekSet Difference(CUDayOfWeekSet m1, CUDayOfWeekSet m2)
			=> new CUDayOfWeekSet(Difference(m1.myDowMask, m2.myDowMask));

		/// <summary>Creates a set from a day of week</summary>
		public CUDayOfWeekSet(DayOfWeek dow)
			=> myDowMask = CalcMask(dow);

		/// <summary>Creates a set from an existing instance</summary>
		public CUDayOfWeekSet(CUDayOfWeekSet other)
			=> myDowMask = other.myDowMask;

		/// <summary>Creates a set describing the day of the week in the given value</summary>
		public CUDayOfWeekSet(DateTime dt)
			: this(dt.DayOfWeek)
		{
		}

		/// <summary>
		/// The mask is taken as is. Bit 7 is not checked, so a raw mask of 255 is never IsAll.
		/// </summary>
		private CUDayOfWeekSet(byte maskValue)
			=> myDowMask = maskValue;

		/// <summary>Checks if two sets are equal</summary>
		public bool Equals(CUDayOfWeekSet other)
			=> this.myDowMask == other.myDowMask;

		/// <summary>Clears the set</summary>
		public void Clear()
			=> myDowMask = 0;

		/// <summary>Checks if the set is empty</summary>
		public bool IsEmpty
			=> myDowMask == 0;

		/// <summary>Checks if the set is full</summary>
		public bool IsAll
			=> myDowMask == (byte)0b01111111;

		/// <summary>Checks if the set contains a given day of week</summary>
		public bool Contains(DayOfWeek dow)
			=> Intersection(myDowMask, CalcMask(dow)) != 0;

		/// <summary>Checks if the set contains a day of week from a given date-time</summary>
		public bool Contains(DateTime dt)
			=> Contains(dt.DayOfWeek);

		/// <summary>Checks if the set contains a day of week from a given date</summary>
		public bool Contains(Date d)
			=> Contains(d.DayOfWeek);

		/// <summary>Checks if the set shares a day of week with another set</summary>
		public bool ContainsAny(CUDayOfWeekSet other)
			=> Intersection(myDowMask, other.myDowMask) != 0;

		/// <summary>Checks if the set contains at least one of the given values</summary>
		public bool ContainsAny(IEnumerable<DayOfWeek> list)
		{
			// A null sequence throws on enumeration. An empty sequence returns false.
			foreach(var dow in list)
				if(Contains(dow))
					return true;
			return false;
		}

		/// <summary>Checks if the set contains all days from another list</summary>
		public bool ContainsAll(CUDayOfWeekSet mask)
			=> Intersection(myDowMask, mask.myDowMask) == mask.myDowMask;

		/// <summary>Checks if the set contains all days from a given sequence</summary>
		public bool ContainsAll(IEnumerable<DayOfWeek> list)
		{
			// An empty sequence returns true, in the same way that ContainsAll(Empty) is true.
			foreach(var dow in list)
				if(!Contains(dow))
					return false;
			return true;
		}

		/// <summary>Checks if a given date-time passes the set; an empty set accepts any value</summary>
		public bool Accept(DateTime dt)
			=> IsEmpty || Contains(dt);

		/// <summary>Checks if a given date passes the set; an empty set accepts any value</summary>
		public bool Accept(Date d)
			=> IsEmpty || Contains(d);

		/// <summary>Adds given elements</summary>
		public CUDayOfWeekSet Add(CUDayOfWeekSet other)
			=> Union(this, other);

		/// <summary>Removes given elements</summary>
		public CUDayOfWeekSet Remove(CUDayOfWeekSet other)
			=> Difference(this, other);

		/// <summary>Enumerates all days of week in the set</summary>
		public IEnumerable<DayOfWeek> EnumerateDaysOfWeek()
		{
			// Sunday comes first because DayOfWeek.Sunday is 0, so the digit text is always in
			// ascending order, e.g. "036".
			if(Contains(DayOfWeek.Sunday))
				yield return DayOfWeek.Sunday;

			if(Contains(DayOfWeek.Monday))
				yield return DayOfWeek.Monday;

			if(Contains(DayOfWeek.Tuesday))
				yield return DayOfWeek.Tuesday;

			if(Contains(DayOfWeek.Wednesday))
				yield return DayOfWeek.Wednesday;

			if(Contains(DayOfWeek.Thursday))
				yield return DayOfWeek.Thursday;

			if(Contains(DayOfWeek.Friday))
				yield return DayOfWeek.Friday;

			if(Contains(DayOfWeek.Saturday))
				yield return DayOfWeek.Saturday;
		}

		/// <summary>
		/// Gives the same digit text that TryParse reads back, so a value survives a round trip.
		/// </summary>
		public override string ToString()
			=> ToString_Digits();

		/// <summary>Current format. Converts to a string like "36", where 3 is Wednesday and 6 is Saturday</summary>
		public static bool TryParse(string s, out CUDayOfWeekSet dowMask)
			=> TryParseString_Digits(s, out dowMask);

		/// <summary>Current format. Converts to a string like "36", where 3 is Wednesday and 6 is Saturday</summary>
		public static CUDayOfWeekSet Parse(string s)
		{
			// A character other than 0 to 6 throws FormatException, e.g. "3x5".
			if(!TryParse(s, out var result))
				throw new FormatException("Invalid day-of-week set: " + s);
			return result;
		}

		/// <summary>Current format. Converts to a string like "36", where 3 is Wednesday and 6 is Saturday</summary>
		public static int Recognize(StrView s)
		{
			// Only digits 0 to 6 are valid, matching DayOfWeek from Sunday to Saturday.
			bool isValidChar(char ch)
				=> '0' <= ch && ch <= '6';
			int n = 0;
			// Counts the leading digit characters. That count is the length that the codec
			// consumes.
			while(isValidChar(s.CharAt(n)))
				n++;
			return n;
		}

		/// <summary>Current format. Converts to a string like "36", where 3 is Wednesday and 6 is Saturday</summary>
		public static string ToString(CUDayOfWeekSet dowMask)
			=> dowMask.ToString_Digits();

		public byte Mask
			=> myDowMask;

		private byte myDowMask;

		private string ToString_Digits()
		{
			var sb = new StringBuilder();

			foreach(var dow in EnumerateDaysOfWeek())
				sb.Append((char)('0' + (int)dow));

			return sb.ToString();
		}

		private static bool TryParseString_Digits(string s, out CUDayOfWeekSet dowMask)
		{
			// An empty string parses successfully to the empty set, which Accept treats as
			// accepting any day.
			dowMask = Empty;

			foreach(var ch in s)
			{
				// Any character other than 0 to 6 gives a digit out of range, including characters
				// below '0', whose difference is negative.
				var digit = ch - '0';
				if(digit < 0 || digit > 6)
					return false;

				// Repeated digits are harmless: "33" gives the same set as "3".
				dowMask = dowMask.Add((DayOfWeek)digit);
			}

			return true;
		}

		/// <summary>
		/// One bit per day at the DayOfWeek value, e.g. Wednesday (3) gives 8 and Saturday (6)
		/// gives 64, so {3,6} is mask 72. All seven days give 0b01111111.
		/// </summary>
		private static byte CalcMask(DayOfWeek dow)
			=> (byte)(1 << (int)dow);

		private static byte CalcMask(IEnumerable<DayOfWeek> dows)
		{
			int result = 0;
			foreach(var dow in dows)
				result |= CalcMask(dow);
			return (byte)result;
		}

		private static byte CalcMask(IEnumerable<CUDayOfWeekSet> masks)
		{
			int result = 0;
			foreach(var dow in masks)
				result |= dow.myDowMask;
			return (byte)result;
		}

		private static byte Union(byte m1, byte m2)
		{
			return (byte)(m1 | m2);
		}

		private static byte Intersection(byte m1, byte m2)
		{
			return (byte)(m1 & m2);
		}

		private static byte Difference(byte m1, byte m2)
		{
			// Clears the bits of m2 from m1, e.g. 72 minus 8 gives 64.
			return (byte)(m1 & ~m2);
		}
	}
}
