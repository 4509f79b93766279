using System;
using System.Linq;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
	public class FixedSessionsIntradayAlignment : IntradayAlignment
	{
		private TimeOfDayRange[] myTodRanges;
		
		public FixedSessionsIntradayAlignment(TimeOfDayRange[] todRanges) 
		{
			myTodRanges = todRanges; 
		}
		
        /// <summary>
        /// Returns the start of the session containing the value. Otherwise it returns the start of
        /// the nearest session at or before it, and if none exists, the earliest-starting session.
        /// The result is on the value's own date, or on the day before for a session that began the
        /// previous evening.
        /// </summary>
        public DateTime GetAligmentFloor(DateTime value)
        {
			if (myTodRanges == null || myTodRanges.Length == 0) 
				return value.Date;					
			
			foreach (var iSes in myTodRanges)
				if (iSes.Contains(value))
					return value.Date.AddMinutes(iSes.Floor.TotalMinutes).AddDays(iSes.Floor.TotalMinutes > value.TimeOfDay.TotalMinutes ? -1 : 0);
				
			double valueMinutes = value.TimeOfDay.TotalMinutes;
			// A range counts as earlier if either end is before the value, which includes ranges
			// that wrap past midnight.
			var sessionsBefore = myTodRanges.Where(ses => ses.From.TotalMinutes < valueMinutes || ses.To.TotalMinutes < valueMinutes);			
			var nearestLowerSession = sessionsBefore.FirstOrDefault();

			if (nearestLowerSession != null)
			{
				//init reference selection distance and take advantage of the enumeration to find the nearest
				int sesMinutesValue = nearestLowerSession.Floor.TotalMinutes;
				// A floor later than the value is counted as the previous day's session; for
				// example, a floor at 1380 with the value at 60 gives a distance of 120 minutes.
				if (sesMinutesValue > valueMinutes)
					sesMinutesValue -= TradingSession.MinutesInADay;
				double selDist = valueMinutes - sesMinutesValue;
					
				foreach (var iEntry in sessionsBefore)
				{
					sesMinutesValue = iEntry.Floor.TotalMinutes;
					if (sesMinutesValue > valueMinutes)
						sesMinutesValue -= TradingSession.MinutesInADay;
					double tmpDist = valueMinutes - sesMinutesValue;

					if (tmpDist < selDist)
					{
						nearestLowerSession = iEntry;
						selDist = tmpDist;
					}
				}
				// A floor later than the value is the previous day's session, so it goes on the day before.
				return value.Date.AddMinutes(nearestLowerSession.Floor.TotalMinutes).AddDays(nearestLowerSession.Floor.TotalMinutes > valueMinutes ? -1 : 0);
			}
			else
			{
				// The value precedes every session, so the smallest floor distance picks the first
				// session of the day.
				nearestLowerSession = myTodRanges[0];
				double selectionMinutes = nearestLowerSession.Floor.TotalMinutes - valueMinutes;
				foreach (var iEntry in myTodRanges)
				{
					double tmpDist = iEntry.Floor.TotalMinutes - valueMinutes;
					if (tmpDist < selectionMinutes)
					{
						nearestLowerSession = iEntry;
						selectionMinutes = tmpDist;
					}
				}
			}	
			
			// The value precedes every session, so the earliest session's start is returned on the
			// value's own date.
			return value.Date.AddMinutes(nearestLowerSession.Floor.TotalMinutes);
		}
    }
}
