/*
 * Builds log line prefixes from the local clock on every read, such as "14:03:07:125 |  Info: "
 * with hours, minutes, seconds and milliseconds.
 */
using System;

namespace CommonUtility
{
	public static class LogPrefix
	{
		public static string Info => $"{DateTime.Now.ToString("HH:mm:ss:fff") + " | "} Info: ";

	    public static string Error => $"{DateTime.Now.ToString("HH:mm:ss:fff") + " | "} Error: ";

	    public static string Warning => $"{DateTime.Now.ToString("HH:mm:ss:fff") + " | "} Warning: ";

	    public static string Debug => $"{DateTime.Now.ToString("HH:mm:ss:fff") + " | "} Debug: ";
	}
}
