/*
 * Holds the message text used when the publisher restarts.
 */
using System;
namespace DradaVo.ConnectionManager
{
	public static class Constants
	{
		public const string PUBLISHER_RESTART_MESSAGE_FORMAT = "Publisher will restart. Reason: {0}.";
		/// <summary>
		/// Recomputed on each read, stamping the current local time.
		/// </summary>
		public static string PUBLISHER_RESTART_MESSAGE_HEADER_FORMAT => DateTime.Now.ToString("HH:mm:ss:fff") + "| " + PUBLISHER_RESTART_MESSAGE_FORMAT;
	}
}
