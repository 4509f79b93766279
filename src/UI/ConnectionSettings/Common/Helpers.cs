/*
 * Checks whether a user-entered format string can round-trip a sample moment. Each method formats
 * a value derived from DateTime.Now with the invariant culture, parses that text back with the
 * same format, and compares the parts the format must keep. Null, empty or whitespace formats are
 * accepted, and any exception, such as one from an invalid pattern, yields false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace UI.ConnectionSettings.Common
{
	public static class Helpers
	{
		public static bool IsValidDateTimeFormat(string format)
		{
			try
			{
				if (!string.IsNullOrWhiteSpace(format))
				{
					// Example: at 15:42:30, "hh:mm" gives "03:42", which parses as 03:42:00; the
					// hour differs by 12 and the seconds are 0, so the format passes. A wrong
					// minute or date fails.
					var date = DateTime.Now.AddDays(-11).AddMinutes(-17);
					if (!DateTime.TryParseExact(date.ToString(format, CultureInfo.InvariantCulture), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result))
					{
						return false;
					}

					if (result.Date != date.Date || (result.Hour != date.Hour && Math.Abs(result.Hour - date.Hour) != 12) || result.Minute != date.Minute || (result.Second != date.Second && result.Second != 0))
					{
						return false;
					}
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		public static bool IsValidDateFormat(string format)
		{
			try
			{
				if (!string.IsNullOrWhiteSpace(format))
				{
					var date = DateTime.Now.AddDays(-11);
					if (!DateTime.TryParseExact(date.ToString(format, CultureInfo.InvariantCulture), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result))
					{
						return false;
					}

					// Only the calendar date is compared, so time fields in the format do not
					// affect the result.
					if (result.Date != date.Date)
					{
						return false;
					}
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		public static bool IsValidTimeFormat(string format)
		{
			try
			{
				if (!string.IsNullOrWhiteSpace(format))
				{
					var date = DateTime.Now.AddMinutes(-17);
					if (!DateTime.TryParseExact(date.ToString(format, CultureInfo.InvariantCulture), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result))
					{
						return false;
					}

					if ((result.Hour != date.Hour && Math.Abs(result.Hour - date.Hour) != 12) || result.Minute != date.Minute || (result.Second != date.Second && result.Second != 0))
					{
						return false;
					}
				}
			}
			catch
			{
				return false;
			}

			return true;
		}
	}
}
