/*
 * Static helpers for time-series symbols and contract codes. CreateMonthDateTime and
 * CreateZEContractCodeString decode the same integer code families, one into a DateTime and the
 * other into a display string. The Extract methods split symbol strings at their first space, and
 * GenerateZESymbolName appends a counter until a name is unused.
 */
using System;
using System.Collections.Generic;
using ValraTix.DorriRo;
using System.Globalization;

namespace ValraTix
{
    public class ZEUtil
    {
		public static DateTime TruncateToDayPrecision(DateTime dt) 
		{
			// The time of day is dropped and Kind becomes Unspecified.
			return new DateTime(dt.Year, dt.Month, dt.Day);
		}

		/// <summary>
		/// Matching ignores case, so "DAILY" and "daily" both give Daily; unrecognized or null
		/// input gives null.
		/// </summary>
		public static interval? IntervalFromString(string toConvert)
		{
			if( string.Compare("1min", toConvert, true) == 0 ||
				string.Compare("min", toConvert, true) == 0 ||
				string.Compare("minute", toConvert, true) == 0 )
			   return ValraTix.DorriRo.interval.Minute;
		
			if( string.Compare("5min", toConvert, true) == 0 ||
				string.Compare("five_minutes", toConvert, true) == 0 )
			   return ValraTix.DorriRo.interval.Five_Minutes;
		
			if( string.Compare("10min", toConvert, true) == 0 ||
				string.Compare("ten_minutes", toConvert, true) == 0 )
			   return ValraTix.DorriRo.interval.Ten_Minutes;
		
			if( string.Compare("15min", toConvert, true) == 0 ||
				string.Compare("fifteen_minutes", toConvert, true) == 0 )
			   return ValraTix.DorriRo.interval.Fifteen_Minutes;
		
			if( string.Compare("30min", toConvert, true) == 0 ||
				string.Compare("thirty_minutes", toConvert, true) == 0 )
			   return ValraTix.DorriRo.interval.Thirty_Minutes;
		
			if( string.Compare("Hourly", toConvert, true) == 0 )
			   return ValraTix.DorriRo.interval.Hourly;			   
		   
			if( string.Compare("Daily", toConvert, true) == 0 )
			   return ValraTix.DorriRo.interval.Daily;
		   
			if( string.Compare("Weekly", toConvert, true) == 0 )
			   return ValraTix.DorriRo.interval.Weekly;
		
			if( string.Compare("Monthly", toConvert, true) == 0 )
			  	return ValraTix.DorriRo.interval.Monthly;

			if( string.Compare("Quarterly", toConvert, true) == 0 )
			   return ValraTix.DorriRo.interval.Quarterly;

			if( string.Compare("Annual", toConvert, true) == 0 )
			   return ValraTix.DorriRo.interval.Annual;
			
			return null;
		}

        public static DateTime CreateMonthDateTime(int month, int year)
		{
			// A code outside every range below leaves January 1 of the year.
			DateTime dt = new DateTime(year, 1, 1);
			// 1..12 gives the month's last day, found as the first of the next month minus one
			// day, so 2 gives February 28 or 29.
			if (  month >= 1 && month <= 12)
			{
				dt = new DateTime(year, month, 1);
				dt = dt.AddMonths(1);
				dt = dt.AddDays(-1);
			}
			else if (month >= 4000 && month < 4366)
			{
				// Day-of-year offset from January 1, so 4031 gives February 1.
				dt = dt.AddDays(month - 4000);
			}
			else if( month >= 1000001 && month < 2000000 )
			{
				// Layout 1MMDDHH with a 1-based hour: 1031514 gives month 3, day 15, 13:00.
				int havemonth = (month / 10000) % 100;
				int haveday = (month / 100) % 100;
				int havehour = month % 100;			

				dt = new DateTime(year, havemonth, haveday, havehour - 1, 0, 0);
			}
			else if( month >= 700000000 && month < 800000000 )
			{
				// Layout 7MMDDHHmm: 703151430 gives month 3, day 15, 13:30; the 9MMDDHHmm branch
				// below decodes the same way.
				int havemonth = (month / 1000000) % 100;
				int haveday = (month / 10000) % 100;
				int havehour = (month / 100) % 100;
				int havemin = month % 100;			

				dt = new DateTime(year, havemonth, haveday, havehour - 1, havemin, 0);
			}
			else if( month>= 900000000 && month < 1000000000 )
			{
				int havemonth = (month / 1000000) % 100;
				int haveday = (month / 10000) % 100;
				int havehour = (month / 100) % 100;
				int havemin = month % 100;			

				dt = new DateTime(year, havemonth, haveday, havehour - 1, havemin, 0);
			}
			return dt;
		}

        public static String CreateZEContractCodeString(int month)
		{
			string[] mo = { "January", "February", "March", "April", "May", "June", "July", 
				"August", "September", "October", "November", "December" };
			
			String s = "Unknown";

            if (month >= 1 && month <= 12)
            {
                return mo[month - 1];
            }

			// Daily codes print a 1-based day, so 4000 gives "Daily: 1"; the other texts keep the
			// raw hour and unpadded minutes, so 703150905 gives "15 Minute: 3/15 9:5".
			if ((month >= 4000) && (month < 4366)) {
				s = "Daily: " + (month - 3999);
			}
			else if( month >= 1000001 && month < 2000000 )
			{
				int havemonth = (month / 10000) % 100;
				int haveday = (month / 100) % 100;
				int havehour = month % 100;			

				s = "Hourly: " + havemonth + "/" + haveday + " " + havehour;
			}
			else if( month >= 700000000 && month < 800000000 )
			{
				int havemonth = (month / 1000000) % 100;
				int haveday = (month / 10000) % 100;
				int havehour = (month / 100) % 100;
				int havemin = month % 100;			

				s = "15 Minute: " + havemonth + "/" + haveday + " " + havehour + ":" + havemin;
			}
			else if( month>= 900000000 && month < 1000000000 )
			{
				int havemonth = (month / 1000000) % 100;
				int haveday = (month / 10000) % 100;
				int havehour = (month / 100) % 100;
				int havemin = month % 100;			

				s = "30 Minute: " + havemonth + "/" + haveday + " " + havehour + ":" + havemin;
			}
			return s;
		}

		public static Object[] ExtractCurveNameMonthAndYear(String symbolName)
		{
			// IndexOf finds the first space, and the name runs from index 3 up to it, so "xxxFOO
			// Z24" gives "FOO", "Z", 24. A space at index 3 or later is required, otherwise
			// Substring throws.
			int lastSpace = symbolName.IndexOf(' ');
            String crvName = symbolName.Substring(3, lastSpace-3);			
			String monthStr = symbolName.Substring(lastSpace + 1);

			String curveMonthCode = monthStr.Substring(0, 1);
            int curveMonthYear = Convert.ToInt32(monthStr.Substring(1), CultureInfo.InvariantCulture);
            return new Object[] { crvName, curveMonthCode, curveMonthYear };
		}

		public static Object[] ExtractCurveNameAndShiftNumber(String symbolName)
		{
			int lastSpace = symbolName.IndexOf(' ');
            String crvName = symbolName.Substring(4, lastSpace-4);			
			String monthStr = symbolName.Substring(lastSpace + 1);

			// The number before the first '!' after the space is returned, so "xxxxFOO 12!x" gives
			// "FOO", 12.
			int hour_pos = monthStr.IndexOf('!');
            int hournum = Convert.ToInt32(monthStr.Substring(0, hour_pos), CultureInfo.InvariantCulture);
            return new Object[] { crvName, hournum };
		}

        /// <summary>
        /// Candidates are oldName, then oldName-1, oldName-2 and so on, each checked
        /// case-insensitively against every alias; with aliases "A" and "a-1", "A" becomes "A-2".
        /// </summary>
        public static string GenerateZESymbolName(IList<PrileZa> zeAliases, string oldName)
        {
            string newName = oldName;
            int counter = 1;            
            bool unique = true;
            do
            {
                unique = true;
                foreach (PrileZa alias in zeAliases)
                {
                    if (alias.SymbolName.Equals(newName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        unique = false;
                        break;
                    }
                }

                if (unique == false)
                {
                    newName = oldName + "-" + (counter++).ToString();
                }
            } while (unique == false);

            return newName;
        }
    }
}
