/*
 * Turns the "day" setting into a WeeklyBarDayConfig.
 */
using System;
using System.Collections.Generic;

using CommonUtility;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.exchangesconfig
{
    public class WeeklyBarDayReader : FlexExchangesAdditionalConfiguration.IConfigReader
    {
	    // Constructor 
	    protected internal WeeklyBarDayReader()
	    {
	    }

	    public string ConfigKey => WeeklyBarDayConfig.ToConfigKey();

	    public FlexExchangesAdditionalConfiguration.IConfigObject Parse(Dictionary<string, object> propsConfigObj)
	    {
            // A missing key gives null, which reaches the default case and throws.
            string day = propsConfigObj.SafeGet("day")?.ToString();
            // Matching is exact and case-sensitive, so only lowercase English day names are
            // accepted, and "Monday" is rejected.
            switch (day)
            {
                case "monday":
                    return new WeeklyBarDayConfig(DayOfWeek.Monday);
                case "tuesday":
                    return new WeeklyBarDayConfig(DayOfWeek.Tuesday);
                case "wednesday":
                    return new WeeklyBarDayConfig(DayOfWeek.Wednesday);
                case "thursday":
                    return new WeeklyBarDayConfig(DayOfWeek.Thursday);
                case "friday":
                    return new WeeklyBarDayConfig(DayOfWeek.Friday);
                case "saturday":
                    return new WeeklyBarDayConfig(DayOfWeek.Saturday);
                case "sunday":
                    return new WeeklyBarDayConfig(DayOfWeek.Sunday);
                default:
                    // An unrecognised value throws instead of falling back to the Friday default.
                    throw new Exception("Day not recognized: " + day);
            }
        }
    }
}
