/*
 * Holds a time-of-day range, a day-of-week set, a month set and a time range, each starting at its
 * widest value.
 */
namespace CU.Seasonality
{
    public class CUSeasonalityFilter
    {
        CUTimeOfDayRange myTimeOfDayRange = CUTimeOfDayRange.Complete;
        CUDayOfWeekSet myDaysOfWeek = CUDayOfWeekSet.All;
        CUMonthSet myMonths = CUMonthSet.All;
        CUTimeRange myTimeRange = CUTimeRange.Full;
    }
}
