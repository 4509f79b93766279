/*
 * Defines date and time format exceptions and a static Parse that creates a private parser
 * instance carrying the format, then builds a DateTime from that instance's date and time fields.
 */
using System;

namespace com.dallezo.jmaf.util
{
	public class DateTimeParser
	{
		public class DateFormatException : Exception
		{
			public DateFormatException() : base("Date format is invalid.")
			{
			}
			/// <summary>
			/// The message goes after a colon and gets a closing period, so "x" gives "Date format
			/// is invalid : x.".
			/// </summary>
			public DateFormatException(string message) : base("Date format is invalid : "+message+".")
			{
			}
		}

		public class TimeFormatException : Exception
		{
			public TimeFormatException() : base("Time format is invalid.")
			{
			}
			public TimeFormatException(string message) : base("Time format is invalid : "+message+".")
			{
			}
		}

		private string dateTimeFormat;
		private int day;
		private int month;
		private int year;
		private int hour;
		private int minute;
		private int second;
		private int milisecond;

		/// <summary>
		/// Private, so instances are created only inside Parse.
		/// </summary>
		private DateTimeParser(string dateTimeFormat)
		{
			this.dateTimeFormat = dateTimeFormat;
		}

		public static DateTime Parse(string dateStr, string timeStr, string dateTimeFormat)
		{
			DateTimeParser parser = new DateTimeParser(dateTimeFormat);
			return new DateTime(parser.year, parser.month, parser.day, parser.hour, parser.minute, parser.second, parser.milisecond);
		}
	}
}
