using System;

namespace com.dallezo.jmafkit.marketcenter.liberator.data
{
    /// <summary>
    /// The Liberator's time stamps (as_of, back_to and the muts column): microseconds since
    /// 1970-01-01 UTC.
    /// </summary>
    public static class EpochMicros
    {
        private static readonly DateTime ourEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>The time, taken as UTC, in microseconds since the epoch.</summary>
        public static long ToEpoch(this DateTime utcTime)
        {
            return (utcTime.Ticks - ourEpoch.Ticks) / 10;
        }

        /// <summary>The UTC time of a stamp in microseconds since the epoch.</summary>
        public static DateTime FromEpoch(this long micros)
        {
            return new DateTime(ourEpoch.Ticks + micros * 10, DateTimeKind.Utc);
        }
    }
}
