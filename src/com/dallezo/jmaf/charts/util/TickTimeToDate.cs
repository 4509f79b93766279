using System;
using com.dallezo.jmaf.charts.timetemplate;

namespace com.dallezo.jmaf.charts.util
{
	/// <summary>
	/// Maps a UTC tick time to the trading date of the session it belongs to.
	/// </summary>
	public sealed class TickTimeToDate
	{
	  public TickTimeToDate()
	  {
	  }
	  //The date in the future date format + time
	  //Removing the time of the tick we converge in "one point bar"
	  //That not represent the correct interval. We need to remove
	  //the time of the tick time to hace accurate interval
		public static DateTime GetDateToWhichTickBelongs(DateTime utcTickTime, int timeZoneOffset, CanonicalSession[] sessions)
		{
		  DateTime localTime = utcTickTime;
		  localTime += TimeSpan.FromMinutes(timeZoneOffset);
  
		  // Minute of the week counted from Sunday; for example Monday 09:30 is 1440 + 570 = 2010.
		  int minuteOfWeek = (((int) localTime.DayOfWeek) * TradingSession.minutesInADay) + (localTime.Hour * 60) + localTime.Minute;
		  int originalMinuteOfWeek = minuteOfWeek;
  
		  int foundSessionIndex = sessions.Length - 1; //Last session is the default
		  while (0 <= foundSessionIndex)
		  {
			if (sessions[foundSessionIndex].StartingMinuteOfWeek <= minuteOfWeek)
			{
			  break;
			}
			--foundSessionIndex;
		  }
		  // A tick earlier than every session start belongs to the previous week's last session,
		  // so a week of minutes is added.
		  if (foundSessionIndex == -1)
		  {
			foundSessionIndex = sessions.Length - 1;
			minuteOfWeek += CanonicalSession.MinutesPerWeek;
			originalMinuteOfWeek += CanonicalSession.MinutesPerWeek;
		  }
  
		  int minutesIntoSession = minuteOfWeek - sessions[foundSessionIndex].StartingMinuteOfWeek;
  
		  // Ticks more than 60 minutes past a session's end belong to no session and give
		  // DateTime.MinValue.
		  if (minutesIntoSession >= sessions[foundSessionIndex].Length + 60)
		  {
			return System.DateTime.MinValue;
		  }
  
		  minuteOfWeek -= minutesIntoSession;
  
		  // Walks forward while the session numbers keep rising, so a trading day split into
		  // several sessions is dated by its last session; the index wraps to the start of the
		  // week.
		  while (sessions[(foundSessionIndex + 1) % sessions.Length].SessionNumber > sessions[foundSessionIndex].SessionNumber)
		  {
			if (foundSessionIndex != (sessions.Length - 1))
			{
			  minuteOfWeek += sessions[foundSessionIndex + 1].StartingMinuteOfWeek - sessions[foundSessionIndex].StartingMinuteOfWeek;
			  ++foundSessionIndex;
			}
			else
			{
			  minuteOfWeek += sessions[0].StartingMinuteOfWeek + CanonicalSession.MinutesPerWeek - sessions[foundSessionIndex].StartingMinuteOfWeek;
			  foundSessionIndex = 0;
			}
		  }
		  // Moves to the session's final minute; the date of that minute is the trading date.
		  minuteOfWeek += sessions[foundSessionIndex].Length - 1;
		  System.DateTime r = localTime;
		  r += System.TimeSpan.FromMinutes(minuteOfWeek - originalMinuteOfWeek);
		  r = r.Date;
		  return r;
		}
	}
}
