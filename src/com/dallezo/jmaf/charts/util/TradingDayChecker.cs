using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.charts.util
{
	/// <summary>
	/// Trading days are recorded only when they fall outside the regular day map, which defaults to
	/// Monday through Friday.
	/// </summary>
	public class TradingDayChecker
	{
		public TradingDayChecker()
		{
		}
		public TradingDayChecker(int dayMap)
		{
		  myDayMap = dayMap;
		}

		public virtual void AddTradingDay(DateTime tradingDay)
		{
		  if (!DayMap.IsDayInMap(tradingDay, myDayMap))
		  {
			myTradingDays.Add(tradingDay);
		  }
		}

		public virtual bool IsTradingDay(DateTime date)
		{
		  // Days in the map match by weekday; other dates match exactly, so a lookup must use
		  // the same time-of-day as the added date, normally midnight.
		  return DayMap.IsDayInMap(date, myDayMap) || myTradingDays.Contains(date);
		}

		private int myDayMap = DayMap.GetDaysAsBits(DayMap.DOWToInt(System.DayOfWeek.Monday), DayMap.DOWToInt(System.DayOfWeek.Friday));
		private HashSet<DateTime> myTradingDays = new HashSet<DateTime>();
	}

}
