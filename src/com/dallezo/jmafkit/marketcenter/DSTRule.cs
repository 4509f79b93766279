/*
 * Holds one daylight-saving rule: a name, two short offsets, and a begin and an end date. The
 * constructor takes all the date bytes flat and groups them into two DSTRuleDate objects.
 */
namespace com.dallezo.jmafkit.marketcenter
{
	public sealed class DSTRule
	{
		/// <summary>
		/// These are the int codes for a rule date's kind, numbered 0 to 4; the constructor does
		/// not compare the type bytes it receives against them.
		/// </summary>
		public const int NONE = 0;
		public const int FIRST_WEEKDAY = 1;
		public const int LAST_WEEKDAY = 2;
		public const int PAST_WEEKDAY = 3;
		public const int DAY = 4;

		public readonly string DSTName;
		public readonly short OffsetMinute;
		public readonly short GMTOffset;
		public readonly DSTRuleDate BeginDate;
		public readonly DSTRuleDate EndDate;

		public DSTRule(
			string dstName,
			short offsetMinute,
			short gmtOffset,
			byte beginType,
			byte beginMonth,
			byte beginDay,
			byte beginWeekDay,
			byte beginWeekDayCount,
			byte endType,
			byte endMonth,
			byte endDay,
			byte endWeekDay,
			byte endWeekDayCount
		)
		{
			DSTName = dstName;
			OffsetMinute = offsetMinute;
			GMTOffset = gmtOffset;
			// The five begin bytes and the five end bytes go, in the same order, into two separate
			// DSTRuleDate instances.
			BeginDate = new DSTRuleDate(
				beginType,
				beginMonth,
				beginDay,
				beginWeekDay,
				beginWeekDayCount
			);
			EndDate = new DSTRuleDate(
				endType,
				endMonth,
				endDay,
				endWeekDay,
				endWeekDayCount
			);
		}
	}
}
