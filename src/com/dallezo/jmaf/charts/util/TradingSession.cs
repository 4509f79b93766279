using System;
namespace com.dallezo.jmaf.charts.util
{
	using CommonUtility;

	/// <summary>
	/// <para><code>TradingSession</code> models a basic trading session/rollover during a day.
	/// Taking a session start/end time and a map representing days of the week, this can function
	/// as a basic session tracker.
	/// </para>
	/// </summary>
	 public sealed class TradingSession
	{
		public const int minutesInADay = 1440;

		// the start, stop, and length are defined in terms of minutes after midnight in EST
		private readonly int mySessionDayMap; // bit map representing the valid days of the session
		/// <summary>
		/// Bit i of the day map stands for one weekday; ToString reads bit 0 as Monday and bit 6
		/// (0x40) as Sunday.
		/// </summary>
		private readonly int myStartingMinute; // minute after midnight, EDT
		private readonly int myEndingMinute; // minute after midnight, EDT
		private readonly int mySessionLength; // session time in minutes

		/// <summary>
		/// Constructs a <code>TradingSession</code> with the given enabled trading days and active hours.
		/// </summary>
		/// <param name="sessionStartDay"> the first day (inclusive) of the trading session </param>
		/// <param name="sessionEndDay"> the last day (inclusive) of the trading session </param>
		/// <param name="startingMinute"> minute after midnight (exclusive) at which the session starts </param>
		/// <param name="endingMinute"> minute after midnight (inclusive) at which the session ends </param>
		public TradingSession(int sessionStartDay, int sessionEndDay, int startingMinute, int endingMinute)
		{
			Param.Check(0 <= sessionStartDay && sessionStartDay < 7);
			Param.Check(0 <= sessionEndDay && sessionEndDay < 7);
			Param.Check(0 <= startingMinute && startingMinute < minutesInADay);
			Param.Check(0 <= endingMinute && endingMinute < minutesInADay);

			// set up the local day map
			mySessionDayMap = DayMap.GetDaysAsBits(sessionStartDay, sessionEndDay);

			myStartingMinute = startingMinute;
			myEndingMinute = endingMinute;

			// Length wraps past midnight when the end is at or before the start, e.g. start 1080
			// and end 120 give 120 - 1080 + 1440 = 480; equal start and end give a full
			// 1440-minute session.
			mySessionLength = (startingMinute < endingMinute) ? (endingMinute - startingMinute) : (endingMinute - startingMinute + minutesInADay);
		}

		/// <summary>
		/// constructor for backwards compatbility. as we only use startDay and endDay internally we need an
		/// option to construct a session with a given day map.
		/// </summary>
		/// <param name="sessionDayMap"> day map of the session </param>
		/// <param name="startingMinute"> minute after midnight (exclusive) at which the session starts </param>
		/// <param name="endingMinute"> minute after midnight (inclusive) at which the session ends </param>
		public TradingSession(int sessionDayMap, int startingMinute, int endingMinute)
		{
			mySessionDayMap = sessionDayMap;

			myStartingMinute = startingMinute;
			myEndingMinute = endingMinute;

			// Same length rule as the checked constructor, but here none of the inputs are
			// range-checked and the day map is stored exactly as passed in.
			mySessionLength = (startingMinute < endingMinute) ? (endingMinute - startingMinute) : (endingMinute - startingMinute + minutesInADay);
		}

		/// <summary>Day maps for the day-map constructor.</summary>
		public static class TradeType
		{
			/// <summary>Every day of the week.</summary>
			public const int ALL = 0x7F;
		}

		public int SessionDayMap => mySessionDayMap;

		public int StartingMinute => myStartingMinute;

		public int LengthInMinutes => mySessionLength;

		public bool Overlaps(TradingSession session)
		{
			Param.Check(session != null);

			int thatTSstart = session.StartingMinute;
			int thatTSduration = session.LengthInMinutes;
			int thatTStradingDaysMaskForSession = session.SessionDayMap;
			// The three checks below compare both sessions on the same day, on this session's
			// start pushed back by a day, and on the other session's start pushed back by a day,
			// so that ranges crossing midnight are also caught.
			int thisTradingDayMaskForSession = mySessionDayMap;

			// because the mask is a bit shifted after the midnight rollover...
			if ((RangesOverlap(myStartingMinute, mySessionLength, thatTSstart, thatTSduration)) && ((thisTradingDayMaskForSession & thatTStradingDaysMaskForSession) != 0))
			{
				return true;
			}

			// if the start of this session is prior to midnight then check overlap with for the
			// days "left of current day"

			// We check against the session start time shifted back by 24 hours ... this detects overlap if the that TradingSession occurs (starts) after midnight
			if ((RangesOverlap(myStartingMinute - minutesInADay, mySessionLength, thatTSstart, thatTSduration)) && ((((thisTradingDayMaskForSession << 1) | (thisTradingDayMaskForSession >> 6)) & thatTStradingDaysMaskForSession) != 0))
			{
				return true;
			}

			// also check overlap for "this".DayMap shifted positively by 1 and "that".StartingMinute shifted negativly by minutesInADay.
			// so that we try to overlap "this" with "that" starting on its preceding day.
			return RangesOverlap(myStartingMinute, mySessionLength, thatTSstart - minutesInADay, thatTSduration) && ((thisTradingDayMaskForSession & ((thatTStradingDaysMaskForSession << 1) | (thatTStradingDaysMaskForSession >> 6))) != 0);
		}

		/// <summary>
		/// Determines how many times this session overlaps with another session. That is, how many
		/// times over the next two weeks to both sessions overlap. This is a very precise calculation
		/// so should not be called with any significant frequency.
		/// </summary>
		/// <param name="session">  </param>
		/// <returns> the number of time an overlap will occur. This could be &lt; 1 if the sessions
		/// never overlap. </returns>
		public int NumberOfOverlaps(TradingSession session)
		{
			// With a single active day a plain Overlaps answer is already the count.
			if (NumberOfTradingDays == 1)
			{
				return Overlaps(session) ? 1 : 0;
			}
			// we're guaranteed to have overlapped in but we need to get an overlap on all the
			// trading days during the fortnight in order to get an accurate overlap measure.
			int retval = 0;
			for (int i = 0; i < 7; i++)
			{
				// walk through the active days
				if (((mySessionDayMap >> i) & 1) == 0)
				{
					continue;
				}
				// Each active day is tested as its own single-day session and every day that
				// overlaps adds one, so the result lies between 0 and 7.
				TradingSession ts = new TradingSession(1 << i, myStartingMinute, myEndingMinute);
				if (ts.Overlaps(session))
				{
					retval++;
				}
			}
			return retval;
		}

		public int NumberOfTradingDays
		{
			get
			{
				// walk through the days checking if they're valid
				int retval = 0;
				for (int i = 0; i < 7; i++)
				{
					if (((mySessionDayMap >> i) & 1) == 0)
					{
						continue;
					}
					retval++;
				}
				return retval;
			}
		}

		/// <summary>
		/// Rolls the bit magine.
		/// </summary>
		/// <param name="daymap"> </param>
		/// <returns> </returns>
		private static int ShiftDaymapLeft(int daymap)
		{
			// Rotates the seven-bit map one day later, e.g. 0x40 (Sunday) becomes 0x80 | 0x01; the
			// bit above bit 6 stays set but is never tested by the callers with dayOfWeek 0..6.
			return (daymap << 1) | ((daymap & 0x40) >> 6);
		}

		/// <summary>
		/// This is a more efficient way to determine if <code>signalTime</code> falls within
		/// the aperature of a session. The idea is that we first check to see if the signalTime
		/// is within the time interval we get by subtracting 24 hours from the beginning of the session.
		/// This allows us to test if any overlapping time intervals will/do exist, i.e. after midnight-
		/// pre-Sunday evening dayswise. If so, we simply adjust the signalTime by subtracting the time-interval
		/// of a trading session. Now we test if the adjusted signal time falls within the session duration.
		/// If so, we finally test if the session allows Monday for the adjusted signalTime, i.e. Monday trailing
		/// pre-Sunday dayswise.
		/// 
		/// The second part of the method tests if the adjusted signal-time matches the session start plus the
		/// duration without minutesInADay. So late Sunday evening-pre-Monday dayswise, just but not including
		/// session end, gets pre-adjusted and tested whether the session allows Monday trailing over with the adjusted
		/// signal-time.
		/// </summary>
		/// <returns> </returns>
		public bool Matches(int dayOfWeek, int minuteOfDay)
		{
			// The session end may pass 1440. A minute after midnight is tested again as
			// minuteOfDay + 1440 against the day map shifted by one day, so it counts for the day
			// the session started on.
			int dEnd = myStartingMinute + mySessionLength;
			return (((myStartingMinute <= minuteOfDay && minuteOfDay < dEnd) && ((mySessionDayMap & (1 << dayOfWeek)) != 0)) || ((myStartingMinute <= minutesInADay + minuteOfDay && minutesInADay + minuteOfDay < dEnd) && ((ShiftDaymapLeft(mySessionDayMap) & (1 << dayOfWeek)) != 0)));
		}

		public bool MatchesExpanded(int dayOfWeek, int minuteOfDay)
		{
			// The window is widened by 60 minutes past the session end; apart from that it behaves
			// like Matches.
			int dEnd = myStartingMinute + mySessionLength + 60; // +60 to really make sure we have all the data
			return (((myStartingMinute <= minuteOfDay && minuteOfDay < dEnd) && ((mySessionDayMap & (1 << dayOfWeek)) != 0)) || ((myStartingMinute <= minutesInADay + minuteOfDay && minutesInADay + minuteOfDay < dEnd) && ((ShiftDaymapLeft(mySessionDayMap) & (1 << dayOfWeek)) != 0)));
		}

		/// <summary>
		/// Returns the last bar-minute of the session (even with session lenghts not being a multiple of the bar size).
		/// The result is to be used as end-marker, i.e. is not a real bar-minute.
		/// </summary>
		/// <param name="minutesPerBar">
		/// @return </param>
		public int LastBarMinuteOf(int minutesPerBar)
		{
			// Uses the session's last minute, end - 1, which BarMinuteOf then aligns down to the
			// start of its bar.
			return BarMinuteOf(minutesPerBar, myStartingMinute + mySessionLength - 1);
		}

		/// <summary>
		/// Returns, for a session (!), a daySesssion-spawned minute (as minuteOfDay) the true bar-minute value.
		/// The bar slots are created accordingly.
		/// 
		/// If minuteOfDay is passed as going "over" midnight, i.e. starts to preceed the day, the bar-minute
		/// will still be aligned to the session. This method tells you, i.e. which bar starting minute to use for
		/// a given time, e.g. when building/merging bars to bigger bars.
		/// 
		/// If a minute is passed as dwelling before session-start and at or after the session's end, this is doing
		/// a logical assessment and will give you the closest bar minute which falls within thhe session's range.
		/// </summary>
		/// <param name="minutesPerBar">
		/// @return </param>
		public int BarMinuteOf(int minutesPerBar, int minuteOfDay)
		{
			// A minute before the start is treated as belonging to the part of the session after
			// midnight, e.g. start 1080 and minute 60 give 1140 minutes past the start.
			if (minuteOfDay < myStartingMinute)
			{
				// a minute before session start is taken as belonging to the time after midnight
				minuteOfDay += minutesInADay;
			}
			int barMinute = minuteOfDay - myStartingMinute;
			// A minute that still lies past the session end after this is clamped to the last bar.
			if (barMinute >= mySessionLength)
			{
				return LastBarMinuteOf(minutesPerBar);
			}

			// Rounds down to a multiple of the bar size measured from the session start, not from
			// midnight, e.g. start 570, bars of 30, minute 615 gives 45, then 30, then 600.
			barMinute /= minutesPerBar;
			barMinute *= minutesPerBar;
			barMinute += myStartingMinute;

			// The result is returned as a minute of the day, so a value past midnight is wrapped
			// back into 0..1439.
			if (barMinute >= minutesInADay)
			{
				barMinute -= minutesInADay;
			}
			return barMinute;
		}

		/// <summary>
		/// unlike the matches() method this method checks the entire day. IE, this method can be used
		/// in determining if a particular day overlaps with a particular time range. (whereas matches
		/// does not allow times after midnight kinds of thing). Any overlap results is a <code>true</code>
		/// value being returned. (Meaning that even an instant after midnight a TradingSession considers
		/// Monday.
		/// </summary>
		/// <param name="dayOfWeek"> </param>
		/// <param name="minuteOfDay">
		///            an int between 0-1440 </param>
		/// <returns> </returns>
		public bool MatchesWholeDay(int dayOfWeek, int minuteOfDay)
		{
			// The window covers 24 hours from the session start, no matter how long the session
			// is.
			int dEnd = myStartingMinute + minutesInADay;
			return (((myStartingMinute <= minuteOfDay && minuteOfDay < dEnd) && ((mySessionDayMap & (1 << dayOfWeek)) != 0)) || ((myStartingMinute <= minutesInADay + minuteOfDay && minutesInADay + minuteOfDay < dEnd) && ((ShiftDaymapLeft(mySessionDayMap) & (1 << dayOfWeek)) != 0)));
		}

		/// <summary>
		/// Stringizes the object - who knows why people like this method.
		/// </summary>
		/// <returns> </returns>
		public override string ToString()
		{
			string retval = "";
			// the days:
			if ((mySessionDayMap & 0x01) != 0)
			{
				retval += "Mon ";
			}
			if ((mySessionDayMap & 0x02) != 0)
			{
				retval += "Tue ";
			}
			if ((mySessionDayMap & 0x04) != 0)
			{
				retval += "Wed ";
			}
			if ((mySessionDayMap & 0x08) != 0)
			{
				retval += "Thu ";
			}
			if ((mySessionDayMap & 0x10) != 0)
			{
				retval += "Fri ";
			}
			if ((mySessionDayMap & 0x20) != 0)
			{
				retval += "Sat ";
			}
			if ((mySessionDayMap & 0x40) != 0)
			{
				retval += "Sun ";
			}

			// now the times:
			int hour = myStartingMinute / 60;
			int minute = myStartingMinute % 60;

			int hour2 = (myStartingMinute + mySessionLength);
			// Only ends strictly above 1440 are wrapped, so an end exactly at midnight prints as
			// 24:0; minutes are printed without zero padding.
			if (hour2 > minutesInADay)
			{
				hour2 -= minutesInADay;
			}

			int minute2 = hour2 % 60;
			hour2 /= 60;
			retval += hour + ":" + minute + "-" + hour2 + ":" + minute2;
			return retval;
		}

		/// <summary>
		/// Using ts as for Time&amp;Sales compares two trading sessions. However, tests for equality must not
		/// be complete but succeeded if the starting time, the session length as well as the trading day
		/// are equal. There can be other factors which characterize a session but are contained witin the
		/// trading hours.
		/// </summary>
		/// <param name="other">
		/// @return </param>
		public bool Equals(TradingSession other)
		{
			// Two sessions are equal when their day map, start and length match; the end minute is
			// compared only through the length.
			return (mySessionDayMap == other.mySessionDayMap && myStartingMinute == other.myStartingMinute && mySessionLength == other.mySessionLength);
		}

		/// <summary>
		/// Computes if two ranges overlap.
		/// </summary>
		/// <param name="start1"> Starting point of first range. </param>
		/// <param name="length1"> Length of first range. </param>
		/// <param name="start2"> Starting point of second range. </param>
		/// <param name="length2"> Length of second range. </param>
		/// <returns> True if the ranges overlap. </returns>
		private bool RangesOverlap(int start1, int length1, int start2, int length2)
		{
			// Ranges are half-open, so two ranges that only touch at their ends do not overlap.
			return ((start2 < start1 + length1) && (start1 < start2 + length2));
		}
	 }
}
