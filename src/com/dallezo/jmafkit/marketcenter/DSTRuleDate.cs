/*
 * Immutable date part of a DSTRule: type, month, day, weekday and weekday count bytes, kept
 * exactly as given with no range checks.
 */
using System;

namespace com.dallezo.jmafkit.marketcenter
{
	public sealed class DSTRuleDate
	{
		public readonly byte Type;
		public readonly byte Month;
		public readonly byte Day;
		public readonly byte WeekDay;
		public readonly byte WeekDayCount;

		public DSTRuleDate(byte type, byte month, byte day, byte weekDay, byte weekDayCount)
		{
			Type = type;
			Month = month;
			Day = day;
			WeekDay = weekDay;
			WeekDayCount = weekDayCount;
		}
	}
}
