using System;
using System.Globalization;
using DalleZo.Utility;

namespace DalleZo.Avalanche
{
	/// <summary>
	/// Turns UTC times of records into the text shown to the user: shifted into the display zone
	/// (the exchange's by default) and written in the current culture. An undefined time
	/// (DateTime.MinValue) shows as empty text.
	/// </summary>
	public static class TimeDisplay
	{
		public static DateTime AdjustDateTime(DateTime utc, TimeSpan offsetFromUtc)
		{
			return AdjustDateTime(utc, offsetFromUtc, ETimeDisplayZone.DisplayInExchange);
		}

		public static DateTime AdjustDateTime(DateTime utc, TimeSpan offsetFromUtc, ETimeDisplayZone zone)
		{
			return Time.FromUTC(utc, offsetFromUtc, zone);
		}

		public static string Format(DateTime utc, TimeSpan offsetFromUtc)
		{
			return Format(utc, offsetFromUtc, ETimeDisplayZone.DisplayInExchange, true);
		}

		public static string Format(DateTime utc, TimeZoneOffset tzo, ETimeDisplayZone zone, bool showDatesForTimes)
		{
			return Format(utc, tzo.GetOffsetFromUTC(utc), zone, showDatesForTimes);
		}

		/// <summary>
		/// A time falling on today's date in the display zone shows the clock only, unless
		/// showDatesForTimes asks for the date as well.
		/// </summary>
		private static string Format(DateTime utc, TimeSpan offsetFromUtc, ETimeDisplayZone zone, bool showDatesForTimes)
		{
			if (!Value.IsDefined(utc))
			{
				return "";
			}
			DateTime shown = AdjustDateTime(utc, offsetFromUtc, zone);
			if (!showDatesForTimes && shown.Date == AdjustDateTime(DateTime.UtcNow, offsetFromUtc, zone).Date)
			{
				return shown.ToString("T", CultureInfo.CurrentCulture);
			}
			return shown.ToString("G", CultureInfo.CurrentCulture);
		}
	}
}
