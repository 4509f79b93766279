/*
 * Lists the twelve months in calendar order, numbered from zero, so January is 0 and December is
 * 11.
 */
namespace UI.Common.Data
{
	public enum MonthNames
	{
		January,
		February,
		March,
		April,
		May,
		June,
		July,
		August,
		September,
		October,
		November,
		December
	}
}
