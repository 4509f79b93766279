using System;
using System.Globalization;

namespace DalleZo.Utility
{
	/// <summary>
	/// A time of day in whole minutes from midnight, MIN (00:00) to MAX (24:00). A cleared value is
	/// 00:00; an invalidated one holds no time until it is set again.
	/// </summary>
	public class TimeOfDay
	{
		private const int INVALID = -1;
		private const int MINUTES_PER_DAY = 24 * 60;

		private int myTotalMinutes;

		public TimeOfDay()
		{
		}

		public TimeOfDay(int totalMinutes)
		{
			myTotalMinutes = totalMinutes;
		}

		public static readonly TimeOfDay MIN = new TimeOfDay(0);
		public static readonly TimeOfDay MAX = new TimeOfDay(MINUTES_PER_DAY);

		public int TotalMinutes
		{
			get { return myTotalMinutes; }
			set { myTotalMinutes = value; }
		}

		public bool IsValid { get { return myTotalMinutes >= 0 && myTotalMinutes <= MINUTES_PER_DAY; } }
		public bool IsMIN { get { return myTotalMinutes == MIN.myTotalMinutes; } }
		public bool IsMAX { get { return myTotalMinutes == MAX.myTotalMinutes; } }

		public void Clear()
		{
			myTotalMinutes = 0;
		}

		public void Invalidate()
		{
			myTotalMinutes = INVALID;
		}

		public void Assign(TimeOfDay other)
		{
			myTotalMinutes = other.myTotalMinutes;
		}

		public TimeSpan AsTimeSpan()
		{
			return TimeSpan.FromMinutes(myTotalMinutes);
		}

		/// <summary>
		/// Reads "HH:mm" (as ToString writes it) or a plain count of minutes (as ranges are stored).
		/// A trailing "L" (local time marker of the range string) is ignored.
		/// </summary>
		public bool TrySetString(string s)
		{
			if (s == null)
				return false;
			s = s.Trim().TrimEnd('L', 'l').Trim();
			int minutes;
			int colon = s.IndexOf(':');
			if (colon < 0)
			{
				if (!int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out minutes))
					return false;
			}
			else
			{
				int hours, mins;
				if (!int.TryParse(s.Substring(0, colon), NumberStyles.Integer, CultureInfo.InvariantCulture, out hours)
					|| !int.TryParse(s.Substring(colon + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out mins)
					|| mins < 0 || mins > 59)
					return false;
				minutes = hours * 60 + mins;
			}
			if (minutes < 0 || minutes > MINUTES_PER_DAY)
				return false;
			myTotalMinutes = minutes;
			return true;
		}

		public override string ToString()
		{
			if (!IsValid)
				return "";
			return (myTotalMinutes / 60).ToString("00", CultureInfo.InvariantCulture) + ":" + (myTotalMinutes % 60).ToString("00", CultureInfo.InvariantCulture);
		}
	}
}
