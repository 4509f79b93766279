/*
 * Returns a default minimum date from current US Eastern time: the 15th of this month after
 * mid-month, otherwise the last day of the previous month, at midnight.
 */
using System;

namespace DORLABEX.IPA.Data
{
    public class UtilityMiscellaneous
    {
        public static DateTime GetDefaultMinDate()
        {
            TimeZoneInfo eastCoast;
            try { eastCoast = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time"); }
            // Mono on Linux knows the zone by its IANA name only.
            catch (TimeZoneNotFoundException) { eastCoast = TimeZoneInfo.FindSystemTimeZoneById("America/New_York"); }
            DateTime ECTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, eastCoast);

            DateTime defaultMinDate;
            // Day is never below 1, so only the upper bound decides; 10 March gives the last day
            // of February, 20 March gives 15 March.
            if (ECTime.Day >= 1 && ECTime.Day <= 15)
            {
                defaultMinDate = ECTime.AddDays(-ECTime.Day); //set last day of previous month
                defaultMinDate = new DateTime(defaultMinDate.Year, defaultMinDate.Month, defaultMinDate.Day);
            }
            else
                defaultMinDate = new DateTime(ECTime.Year, ECTime.Month, 15);

            return defaultMinDate;
        }
    }
}
