/*
 * Single test of whether a given DateTime is a holiday.
 */
using System;

namespace com.dallezo.jmaf.charts.util {

    public interface HolidayChecker {
        Boolean IsHoliday(DateTime date);
    }
}
