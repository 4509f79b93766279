/*
 * Broadcasts logged exceptions through a public static multicast delegate, which the static
 * constructor seeds with a listener that does nothing.
 */
using System;

namespace DalleZo.Utility
{
	public class ExceptionLog
	{
		public static ExceptionListener ExceptionListeners;

		public static void Log(Exception e)
		{
			ExceptionListeners(e);
		}

		static ExceptionLog()
		{
			ExceptionListeners += new ExceptionListener(DebugOutputExceptionListener);
		}

		public static void DebugOutputExceptionListener(Exception e)
		{
		}
	}
}
