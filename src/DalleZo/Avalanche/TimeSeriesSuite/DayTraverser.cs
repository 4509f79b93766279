/*
 * Steps a DateTime across whole days, landing only on days the day map accepts and, when a
 * HolidayChecker is given, skipping its holidays. The weekday-pair constructors turn the pair into
 * a map with DayMap.GetDaysAsBits and pass it to the map-based constructor. Increment and
 * Decrement leave the cookie untouched, and SetToSmallerOrEqualTime returns 0.
 */
using System;
using CommonUtility;
using DalleZo.Utility;
namespace DalleZo.Avalanche.TimeSeriesSuite
{
    public class DayTraverser : TimeTraverser
    {
        private int myDayMap;
        private HolidayChecker myHolidayChecker;
        /// <summary>
        /// 10,000,000 ticks per second times 86,400 seconds, exactly one day.
        /// </summary>
        static private TimeSpan ourOneDay = new TimeSpan(1000L * 1000 * 10 * 60 * 60 * 24);

		public DayTraverser(System.DayOfWeek firstWeekday, System.DayOfWeek lastWeekday)
			: this( firstWeekday , lastWeekday , null )
		{
		}

        public DayTraverser( System.DayOfWeek firstWeekday , System.DayOfWeek lastWeekday , HolidayChecker holidayChecker )
            :this(DayMap.GetDaysAsBits( firstWeekday , lastWeekday ), holidayChecker)
        {
        }

        public DayTraverser( int dayMap , HolidayChecker holidayChecker )
        {
            // The stepping loops stop only on a day the map accepts, so an empty map is refused
            // here.
            Param.check(dayMap != 0);

            myDayMap = dayMap;
            myHolidayChecker = holidayChecker;
        }

        #region TimeTraverser Members

        /// <summary>
        /// Moves at least one day and keeps t's time of day; if Saturday and Sunday are outside the
        /// map, Friday steps to Monday, provided Monday is in the map and not a holiday.
        /// </summary>
        public void Increment( ref DateTime t , ref int cookie )
        {
            do
            {
                t = t + ourOneDay;
            }
            while (( !DayMap.IsDayInMap(t, myDayMap) ) || (myHolidayChecker != null && myHolidayChecker.IsHoliday(Date.From( t ) ) ) );
        }

        public void Decrement(ref DateTime t , ref int cookie )
        {
            do
            {
                t = t - ourOneDay;
            }
            while (( !DayMap.IsDayInMap(t, myDayMap) ) || ( myHolidayChecker != null && myHolidayChecker.IsHoliday(Date.From( t ) ) ));
        }

        public int SetToSmallerOrEqualTime( out DateTime t , DateTime reference )
        {
            // Drops the time of day, then walks back to the nearest accepted day, which can be
            // reference's own date.
            t = new DateTime( reference.Year , reference.Month , reference.Day );

            while ( ( !DayMap.IsDayInMap(t, myDayMap) ) || ( myHolidayChecker != null && myHolidayChecker.IsHoliday(Date.From( t ) ) ) )
            {
                t = t - ourOneDay;
            }

            return 0;
        }

        #endregion
    }
}
