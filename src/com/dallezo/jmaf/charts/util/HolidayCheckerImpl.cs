using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.charts.util {

    /// <summary>
    /// A HolidayChecker over a fixed list of holiday dates (a symbol's holidays); only the date
    /// part of each counts.
    /// </summary>
    public class HolidayCheckerImpl : HolidayChecker {
        private readonly HashSet<DateTime> myHolidays = new HashSet<DateTime>();

        public HolidayCheckerImpl(DateTime[] holidays) {
            foreach (DateTime holiday in holidays)
                myHolidays.Add(holiday.Date);
        }

        public Boolean IsHoliday(DateTime date) {
            return myHolidays.Contains(date.Date);
        }
    }
}
