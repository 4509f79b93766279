using System;
using DalleZo.Avalanche;


namespace DalleZo.Utility
{
	/// <summary>
	/// Deals with time values
	/// </summary>
	public sealed class Time
	{
		/// <summary>
		/// DateTime ticks are 100 ns each, so a minute is 60 × 10,000,000 ticks.
		/// </summary>
		public const long TICKS_PER_SECOND = 10000000;
		public const long TICKS_PER_MINUTE = 600000000;
		public const long TICKS_PER_HOUR = 36000000000;
		public const long TICKS_PER_DAY = 864000000000;

		/// <summary>
		/// Takes the time value and truncates it to second precision
		/// </summary>
		/// <param name="t">Time value to be truncated to second</param>
		public static void TruncateToSecondPrecision(ref DateTime t)
		{
			// Subtracting the remainder keeps the Kind and drops everything below the unit;
			// 10:15:42.7 becomes 10:15:42.
			t = t - new TimeSpan(t.Ticks % TICKS_PER_SECOND);
		}

        /// <summary>
        /// Takes the time value and truncates it to minute precision
        /// </summary>
        /// <param name="t">Time value to be truncated to minute</param>
        public static void TruncateToMinutePrecision(ref DateTime t)
		{
			t = t - new TimeSpan(t.Ticks % TICKS_PER_MINUTE);
		}

        /// <summary>
        /// Takes the time value and truncates it to hour precision
        /// </summary>
        /// <param name="t">Time value to be truncated to hour</param>
        public static void TruncateToHourPrecision(ref DateTime t)
		{
			t = t - new TimeSpan(t.Ticks % TICKS_PER_HOUR);
		}

        /// <summary>
        /// Takes the time value and truncates it to day precision
        /// </summary>
        /// <param name="t">Time value to be truncated to day</param>
        public static void TruncateToDayPrecision(ref DateTime t)
		{
			// Ticks count from midnight of year 1, so removing the day remainder gives midnight of
			// the same date.
			t = t - new TimeSpan(t.Ticks % TICKS_PER_DAY);
		}

        ///<summary>
        /// Takes the time value and truncates it to minute precision
        ///</summary>
        ///<param name="source">Time value to be truncated to minute</param>
        ///<param name="minuteMultiplier">Multiplier for number of minutes</param>
        public static DateTime TruncateToMinutePrecision(DateTime source, int minuteMultiplier = 1)
		{
			// Rounds down to a multiple of minuteMultiplier within the hour and drops seconds;
			// 10:37:45 with 15 gives 10:30:00. The result has Kind Unspecified, and a multiplier
			// of zero throws.
			return new DateTime(source.Year, source.Month, source.Day, source.Hour, (source.Minute - (source.Minute % minuteMultiplier)), 0);
		}

        ///<summary>
        /// Takes the time value and truncates it to day precision
        ///</summary>
        ///<param name="source">Time value to be truncated to day</param>
        public static DateTime TruncateToDayPrecision(DateTime source)
		{
			// A value already at midnight comes back as is; otherwise Date drops the time and
			// keeps the Kind.
			if (source.TimeOfDay.Ticks == 0)
				return source;
			else
				return source.Date;
		}

        /// <summary>
        /// Converts datetime in UTC to local datetime
        /// </summary>
        public static DateTime UTCToLocal(DateTime UTC)
        {
            // Values that Value.IsDefined rejects pass through this and every conversion below
            // unchanged.
            return Value.IsDefined(UTC) ? UTC.ToLocalTime() : UTC;
        }

        /// <summary>
        /// Converts datetime in local to UTC datetime
        /// </summary>
        public static DateTime LocalToUTC(DateTime local)
        {
            return Value.IsDefined(local) ? local.ToUniversalTime() : local;
        }

        /// <summary>
        /// Converts datetime in UTC to exchange datetime
        /// </summary>
        public static DateTime UTCToExchange(DateTime UTC,  TimeSpan offsetfromUTC)
        {
            // Exchange time is UTC plus the offset; with an offset of -5 h, 14:00 UTC becomes
            // 09:00.
            return Value.IsDefined(UTC) ? UTC + offsetfromUTC : UTC;
        }

        /// <summary>
        /// Converts datetime in exchange to UTC datetime
        /// </summary>
        public static DateTime ExchangeToUTC(DateTime xchg, TimeSpan offsetfromUTC)
        {
            return Value.IsDefined(xchg) ? xchg - offsetfromUTC : xchg;
        }
        /// <summary>
        /// Converts datetime in local to exchange datetime
        /// </summary>
        public static DateTime LocalToExchange(DateTime local, TimeSpan xchgfromUTC)
        {
            // Goes through UTC first, so the local zone's rules apply before the exchange offset
            // is added.
            return Value.IsDefined(local) ? local.ToUniversalTime() + xchgfromUTC : local;
        }

        /// <summary>
        /// Converts datetime in exchange to local datetime
        /// </summary>
        public static DateTime ExchangeToLocal(DateTime xchg, TimeSpan xchgfromUTC)
        {
            // ToLocalTime treats a value of Kind Unspecified as UTC.
            return Value.IsDefined(xchg) ? (xchg - xchgfromUTC).ToLocalTime() : xchg;
        }

        /// <summary>
        /// Maps a time shown in the given display zone back to UTC; any other zone value returns
        /// the time unchanged.
        /// </summary>
        public static DateTime ToUTC(DateTime time, TimeSpan xchgfromUTC,
                                     ETimeDisplayZone timezone)
        {
            switch (timezone)
            {
                case ETimeDisplayZone.DisplayInExchange:
                    return ExchangeToUTC(time, xchgfromUTC);
                case ETimeDisplayZone.DisplayInLocal:
                    return LocalToUTC(time);
                case ETimeDisplayZone.DisplayInUtc:
                    return time;
            }
            return time;
        }
        /// <summary>
        /// Inverse of ToUTC: turns a UTC time into the chosen display zone.
        /// </summary>
        public static DateTime FromUTC(DateTime UTC, TimeSpan xchgfromUTC, 
                                       ETimeDisplayZone timezone)
        {
 
            switch (timezone)
            {
                case ETimeDisplayZone.DisplayInExchange:
                    return UTCToExchange(UTC, xchgfromUTC);
                case ETimeDisplayZone.DisplayInLocal:
                    return UTCToLocal(UTC);
                case ETimeDisplayZone.DisplayInUtc:
                    return UTC;
            }
            return UTC;
        }
    }
}
