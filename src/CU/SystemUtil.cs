/*
 * Exposes tick counters and the current process and thread identity as static properties. Each
 * process read opens and disposes a Process object.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Diagnostics;

using Int    = System.Int32;    // 32 bit
using UInt   = System.UInt32;   // 32 bit
using Long   = System.Int64;    // 64 bit
using ULong  = System.UInt64;   // 64 bit


namespace CU {
	public class SystemUtil {

		#region GetTickCount64
		/// <summary>
		/// This is a Win32 call, so TickCount64 needs kernel32. It returns milliseconds since
		/// system start and does not wrap like the 32-bit counter.
		/// </summary>
		[DllImport("kernel32")]
		private static extern ULong GetTickCount64();
		public static ULong TickCount64 { get => GetTickCount64(); }

		public static Int  TickCount32 { get => Environment.TickCount; }
		#endregion

		#region Process and Thread IDs
		public static Int    CurrentProcessID { get => getCurrentProcessID();   }
		public static String CurrentProcessName { get => getCurrentProcessName(); }

		public static Int    CurrentThreadID { get => Thread.CurrentThread.ManagedThreadId;   }
		#endregion

		#region Process and Thread IDs internals
		private static Int getCurrentProcessID()
		{
			using (Process p = Process.GetCurrentProcess()) { return p.Id; }
		}

		private static string getCurrentProcessName()
		{
			using (Process p = Process.GetCurrentProcess())
			{
				// Falls back to a fixed placeholder name if reading ProcessName throws.
				try { return p.ProcessName; } catch (Exception) { return "???"; }
			}
		}

		#endregion
	}
}
