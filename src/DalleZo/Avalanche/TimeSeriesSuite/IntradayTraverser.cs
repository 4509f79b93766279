/*
 * Steps through fixed-length bars inside weekly trading sessions, given as CanonicalSession
 * entries ordered by StartingMinuteOfWeek. The int cookie packs the session index and the minutes
 * since that session's start; SetToSmallerOrEqualTime builds the first cookie from any time, and
 * Increment and Decrement update it together with t. Moving between sessions shifts t by the
 * difference of weekly start minutes, adding or removing a week on wrap-around, and skips sessions
 * that IsSessionTraded rejects through the holiday checker.
 */
using System;

using CommonUtility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
	public class IntradayTraverser : TimeTraverser
	{
		private int myMinutesAggregation;
		private CanonicalSession [] myCanonicalSessions;
		static private TimeSpan ourOneWeekTimeSpan = new TimeSpan( 7 , 0 , 0 , 0 );

		private HolidayChecker myHolidayChecker;
		private TimeSpan myTimeZoneOffset;

		public IntradayTraverser(int minutesAggregation, CanonicalSession[] sessions, HolidayChecker holidayChecker, TimeSpan timeZoneOffset)
		{
			Param.check((0 < minutesAggregation));
			Param.check(sessions != null);
			Param.check(0 != sessions.Length);

			myTimeZoneOffset = timeZoneOffset;
			myMinutesAggregation = minutesAggregation;
			myCanonicalSessions = sessions;
			myHolidayChecker = holidayChecker;
		}

		#region TimeTraverser Members

        public void Increment(ref DateTime t , ref int cookie)
        {
			int minutesInside = this.GetMinutesInsideSessionFromCookie(cookie);
			int session = this.GetSessionFromCookie(cookie);

			// With Length 390 and aggregation 60, the bar at 300 steps to 360, but at 360 the sum
			// 420 reaches the length and the next session starts, so a last bar can be shorter
			// than the aggregation.
			if (minutesInside + myMinutesAggregation < myCanonicalSessions[session].Length)
			{
				t = t + new TimeSpan(TimeSpan.TicksPerMinute*myMinutesAggregation);

				// The minutes form the low part of the cookie, so adding to the cookie adds to the
				// minutes.
				cookie = cookie + myMinutesAggregation;
			}
			else
			{
				// IncrementSession moves from session start to session start, so t is first
				// rewound to the start.
				t = t - new TimeSpan(minutesInside*TimeSpan.TicksPerMinute);

				do
				{
					session = IncrementSession( session , ref t );
				}
				while ( !IsSessionTraded(t, session));

				int newCookie = MakeCookie (session, 0);
				cookie = newCookie;
			}
		}

        public void Decrement(ref DateTime t , ref int cookie )
        {

			int minutesInside = GetMinutesInsideSessionFromCookie(cookie);

			if (minutesInside != 0)
			{
				t = t - new TimeSpan(TimeSpan.TicksPerMinute*myMinutesAggregation);
				cookie = cookie - myMinutesAggregation;
			}
			else
			{
				int session = this.GetSessionFromCookie(cookie);

				do
				{
					session = DecrementSession( session , ref t );
				}
				while ( !IsSessionTraded(t, session));

				// The start of the last bar: with Length 390 and aggregation 60, (389/60)*60 =
				// 360, the same bar Increment reaches.
				minutesInside = ((myCanonicalSessions[session].Length - 1)/myMinutesAggregation)*myMinutesAggregation;
				t = t + new TimeSpan(minutesInside*TimeSpan.TicksPerMinute);

				int newCookie = MakeCookie(session, minutesInside);
				cookie = newCookie;
			}
		}

		public int SetToSmallerOrEqualTime(out DateTime t, DateTime reference)
		{
			return InternalSetToSmallerOrEqualTime(out t, reference);
		}

		#endregion

		//This assumes that every session lasts at least one minute...

		private int InternalSetToSmallerOrEqualTime(out DateTime t, DateTime reference)
		{
			int referenceMinuteInWeek = GetMinuteInsideWeek(reference);

            int session;

			for (session = myCanonicalSessions.Length - 1; 0 <= session; session--)
			{
				if (myCanonicalSessions[session].StartingMinuteOfWeek <= referenceMinuteInWeek)
				{
					break;
				}
			}

			// No session starts at or before the reference minute this week, so the reference
			// belongs to the last session of the previous week; adding a week's minutes keeps d
			// positive.
			if (-1 == session)
			{
				session = myCanonicalSessions.Length - 1;
				referenceMinuteInWeek = referenceMinuteInWeek + FuturesConstants.SERIES_MINUTES_PER_WEEK;
			} 

            int d = referenceMinuteInWeek - myCanonicalSessions[session].StartingMinuteOfWeek;

            t = reference;
            Time.TruncateToMinutePrecision( ref t );

			t = t - new TimeSpan( d*TimeSpan.TicksPerMinute );

			while (!IsSessionTraded(t, session))
			{
				session = DecrementSession( session , ref t );
			}

			int minutesInside = (int)((reference.Ticks - t.Ticks)/(TimeSpan.TicksPerMinute));

			// The reference lies past the session's end, or holiday sessions were skipped, so the
			// last bar is used. With start 09:30, Length 390 and aggregation 60, reference 11:15
			// gives 105, then bar 60 at 10:30; reference 17:00 gives 450, clamped to 389, then bar
			// 360 at 15:30.
			if (minutesInside >= myCanonicalSessions[session].Length)
			{
				minutesInside = myCanonicalSessions[session].Length - 1;
			}

			minutesInside = (minutesInside/myMinutesAggregation)*myMinutesAggregation;
			t =  t + new TimeSpan(minutesInside*TimeSpan.TicksPerMinute);

			return this.MakeCookie(session, minutesInside);
		}

		/// <summary>
		/// minutesInside must stay below SERIES_MINUTES_PER_WEEK so that the / and % in the two
		/// getters below split the parts again.
		/// </summary>
		private int MakeCookie(int session, int minutesInside)
		{
			return session*FuturesConstants.SERIES_MINUTES_PER_WEEK + minutesInside;
		}

		private int GetSessionFromCookie(int cookie)
		{
			return cookie / FuturesConstants.SERIES_MINUTES_PER_WEEK;
		}

		private int GetMinutesInsideSessionFromCookie(int cookie)
		{
			return cookie % FuturesConstants.SERIES_MINUTES_PER_WEEK;
		}

		private int IncrementSession ( int session , ref DateTime sessionBeginning )
		{
			// Leaving the last session wraps to session 0, whose start difference is negative, so
			// a week is added.
			int newSession = (session + 1)%myCanonicalSessions.Length;
			sessionBeginning = sessionBeginning + new TimeSpan( (myCanonicalSessions[newSession].StartingMinuteOfWeek - myCanonicalSessions[session].StartingMinuteOfWeek)*TimeSpan.TicksPerMinute );
			if ( 0 == newSession )
			{
				sessionBeginning = sessionBeginning + ourOneWeekTimeSpan;
			}
			return newSession;
		}

		private int DecrementSession ( int session , ref DateTime sessionBeginning )
		{
			// Leaving session 0 gives a positive difference to the last session, so a week is
			// subtracted.
			int newSession = (session - 1 + myCanonicalSessions.Length)%myCanonicalSessions.Length;
			sessionBeginning = sessionBeginning + new TimeSpan( (myCanonicalSessions[newSession].StartingMinuteOfWeek - myCanonicalSessions[session].StartingMinuteOfWeek)*TimeSpan.TicksPerMinute );
			if ( 0 == session )
			{
				sessionBeginning = sessionBeginning - ourOneWeekTimeSpan;
			}
			return newSession;
		}

		private bool IsSessionTraded ( DateTime sessionStart , int sessionNum )
		{
			if (myHolidayChecker == null)
			{
				return true;
			}

			DateTime sampleTime = sessionStart;

			// Follows the run of later sessions whose SessionNumber keeps rising and judges the
			// day where the last of them ends; with numbers 1,2,1,2, index 0 is judged by the end
			// of index 1.
			while ( myCanonicalSessions [ (sessionNum + 1) % myCanonicalSessions.Length].SessionNumber > myCanonicalSessions [ sessionNum ].SessionNumber )
			{
				sessionNum = IncrementSession( sessionNum , ref sampleTime );
			}

			int length = myCanonicalSessions[sessionNum].Length;

			// One tick before the end, shifted by the time zone offset and cut to its day, so a
			// session ending exactly at midnight counts for the day before.
			sampleTime = sampleTime + new TimeSpan(length*TimeSpan.TicksPerMinute - 1);
			sampleTime = sampleTime + myTimeZoneOffset;

			Time.TruncateToDayPrecision(ref sampleTime);
			
			return !myHolidayChecker.IsHoliday(Date.From( sampleTime ));
		}

		public int GetMinuteInsideWeek ( DateTime t )
		{
			// Minute 0 is Sunday 00:00 because DayOfWeek.Sunday is 0; Monday 09:30 gives 1440 +
			// 570 = 2010.
			return (int) t.DayOfWeek * 24 * 60 + 60 * t.Hour + t.Minute;
		}
		
		public DateTime GetBeginningOfSession(System.DateTime timeInsideSession)
		{
			System.DateTime result;
			int cookie = SetToSmallerOrEqualTime(out result, timeInsideSession);
			// Subtracting the cookie's minutes returns to the session start; for a time in a gap
			// or holiday, this is the start of the earlier traded session.
			result -= new System.TimeSpan( GetMinutesInsideSessionFromCookie(cookie)*TimeSpan.TicksPerMinute);
			return result;
		}
		
		public int GetSessionLength(System.DateTime timeInsideSession)
		{
			System.DateTime result;
			int cookie = SetToSmallerOrEqualTime(out result, timeInsideSession);
			return myCanonicalSessions[GetSessionFromCookie(cookie)].Length;
		}
	}
}
