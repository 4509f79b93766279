using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.charts.util
{
	/// <summary>
	/// Steps in bars of a fixed number of minutes through the weekly trading sessions. Each
	/// session is laid out on the days of its day map (bit i = DayOfWeek i), as minute-of-week
	/// intervals. The cookie packs the interval index with the minutes since it began.
	/// </summary>
	public class IntradayTraverser : TimeTraverser
	{
		private readonly int myMinutesAggregation;
		private readonly int[] myStarts;
		private readonly int[] myLengths;
		private readonly HolidayChecker myHolidayChecker;
		private readonly int myTimeZoneOffsetMinutes;

		public IntradayTraverser(int minutesAggregation, TradingSession[] sessions, HolidayChecker holidayChecker, int timeZoneOffsetMinutes)
		{
			CommonUtility.Param.Check(0 < minutesAggregation);
			CommonUtility.Param.Check(sessions != null && sessions.Length != 0);
			myMinutesAggregation = minutesAggregation;
			myHolidayChecker = holidayChecker;
			myTimeZoneOffsetMinutes = timeZoneOffsetMinutes;

			List<KeyValuePair<int, int>> intervals = new List<KeyValuePair<int, int>>();
			foreach (TradingSession session in sessions)
			{
				for (int day = 0; day < 7; day++)
				{
					if ((session.SessionDayMap & DayMap.GetDayAsBits(day)) != 0)
						intervals.Add(new KeyValuePair<int, int>(day * TradingSession.minutesInADay + session.StartingMinute, session.LengthInMinutes));
				}
			}
			intervals.Sort((a, b) => a.Key.CompareTo(b.Key));
			myStarts = new int[intervals.Count];
			myLengths = new int[intervals.Count];
			for (int i = 0; i < intervals.Count; i++)
			{
				myStarts[i] = intervals[i].Key;
				myLengths[i] = intervals[i].Value;
			}
		}

		public int Increment(ref DateTime t, int cookie)
		{
			int minutesInside = cookie % DayMap.MINUTES_PER_WEEK;
			int session = cookie / DayMap.MINUTES_PER_WEEK;
			if (minutesInside + myMinutesAggregation < myLengths[session])
			{
				t = t.AddMinutes(myMinutesAggregation);
				return cookie + myMinutesAggregation;
			}
			t = t.AddMinutes(-minutesInside);
			do
			{
				session = IncrementSession(session, ref t);
			}
			while (!IsSessionTraded(t, session));
			return MakeCookie(session, 0);
		}

		public int Decrement(ref DateTime t, int cookie)
		{
			int minutesInside = cookie % DayMap.MINUTES_PER_WEEK;
			if (minutesInside != 0)
			{
				t = t.AddMinutes(-myMinutesAggregation);
				return cookie - myMinutesAggregation;
			}
			int session = cookie / DayMap.MINUTES_PER_WEEK;
			do
			{
				session = DecrementSession(session, ref t);
			}
			while (!IsSessionTraded(t, session));
			// the last bar that begins inside the session
			minutesInside = ((myLengths[session] - 1) / myMinutesAggregation) * myMinutesAggregation;
			t = t.AddMinutes(minutesInside);
			return MakeCookie(session, minutesInside);
		}

		/// <summary>
		/// t becomes the start of the bar holding the reference, or the last bar of the traded
		/// session before it.
		/// </summary>
		public int SetToSmallerOrEqualTime(ref DateTime t, DateTime reference)
		{
			int referenceMinute = (int)reference.DayOfWeek * TradingSession.minutesInADay + 60 * reference.Hour + reference.Minute;
			int session;
			for (session = myStarts.Length - 1; 0 <= session; session--)
			{
				if (myStarts[session] <= referenceMinute)
					break;
			}
			// before the week's first session: last week's final session
			if (session == -1)
			{
				session = myStarts.Length - 1;
				referenceMinute += DayMap.MINUTES_PER_WEEK;
			}
			t = new DateTime(reference.Year, reference.Month, reference.Day, reference.Hour, reference.Minute, 0, reference.Kind);
			t = t.AddMinutes(-(referenceMinute - myStarts[session]));
			while (!IsSessionTraded(t, session))
				session = DecrementSession(session, ref t);

			int minutesInside = (int)((reference - t).Ticks / TimeSpan.TicksPerMinute);
			if (minutesInside >= myLengths[session])
				minutesInside = myLengths[session] - 1;
			minutesInside = (minutesInside / myMinutesAggregation) * myMinutesAggregation;
			t = t.AddMinutes(minutesInside);
			return MakeCookie(session, minutesInside);
		}

		private static int MakeCookie(int session, int minutesInside)
		{
			return session * DayMap.MINUTES_PER_WEEK + minutesInside;
		}

		private int IncrementSession(int session, ref DateTime sessionStart)
		{
			int next = (session + 1) % myStarts.Length;
			sessionStart = sessionStart.AddMinutes(myStarts[next] - myStarts[session]);
			if (next == 0)
				sessionStart = sessionStart.AddDays(7);
			return next;
		}

		private int DecrementSession(int session, ref DateTime sessionStart)
		{
			int previous = (session - 1 + myStarts.Length) % myStarts.Length;
			sessionStart = sessionStart.AddMinutes(myStarts[previous] - myStarts[session]);
			if (session == 0)
				sessionStart = sessionStart.AddDays(-7);
			return previous;
		}

		/// <summary>Every session is traded without a holiday checker; else by the day its last minute falls on.</summary>
		private bool IsSessionTraded(DateTime sessionStart, int session)
		{
			if (myHolidayChecker == null)
				return true;
			DateTime sample = sessionStart.AddTicks(myLengths[session] * TimeSpan.TicksPerMinute - 1).AddMinutes(myTimeZoneOffsetMinutes);
			return !myHolidayChecker.IsHoliday(sample.Date);
		}
	}
}
