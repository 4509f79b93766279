/*
 * Holds the day of the week used for weekly bars, under the key "weeklyBarDay".
 */
using System;

using CommonUtility;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.exchangesconfig
{
    public class WeeklyBarDayConfig : FlexExchangesAdditionalConfiguration.IConfigObject
    {
        public readonly DayOfWeek day;
        /// <summary>
        /// Friday is the shared default.
        /// </summary>
        public static readonly WeeklyBarDayConfig defaultConfig = new WeeklyBarDayConfig(DayOfWeek.Friday);
        
        // Constructor 
        protected internal WeeklyBarDayConfig(DayOfWeek day)
        {
            this.day = day;
        }

        public static string ToConfigKey()
        {
            return "weeklyBarDay";
        }
    }
}
