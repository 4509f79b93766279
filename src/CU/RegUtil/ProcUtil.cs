using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using CU.Core;

namespace CU.RegUtil
{
	/// <summary>
	/// Finds, starts and stops the processes the registration targets depend on (Excel, the
	/// publishers), by process name or by main window title.
	/// </summary>
	internal static class ProcUtil
	{
		public static bool IsRunning_ProcName(string procName)
		{
			try {
				return Process.GetProcessesByName(procName).Length > 0;
			} catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// True when a process of that name runs that this process may not open, which is the
		/// case for an elevated process seen from a non-elevated one.
		/// </summary>
		public static bool IsRunningElevated(string procName)
		{
			foreach (var p in getProcesses(procName)) {
				try {
					var _ = p.HasExited;
				} catch (Win32Exception) {
					return true;
				} catch (InvalidOperationException) {
				}
			}
			return false;
		}

		public static string RunningStatusString(string procName)
		{
			if (!IsRunning_ProcName(procName))
				return "Not running";
			return IsRunningElevated(procName) ? "Running elevated" : "Running";
		}

		/// <summary>
		/// Asks every process of that name to close its main window; with force it kills them.
		/// </summary>
		public static bool RequestStop_ProcName(string procName, bool force)
		{
			if (force)
				return Kill(procName);
			bool ok = true;
			foreach (var p in getProcesses(procName)) {
				try {
					p.CloseMainWindow();
				} catch (Exception) {
					ok = false;
				}
			}
			return ok;
		}

		/// <summary>
		/// Asks the processes whose main window has that title (or, unless exactTitle, a title that
		/// holds it) to close. False when no such window was found.
		/// </summary>
		public static bool RequestStop_WndName(string windowTitle, bool exactTitle)
		{
			bool found = false;
			foreach (var p in Process.GetProcesses()) {
				try {
					var title = p.MainWindowTitle;
					if (string.IsNullOrEmpty(title))
						continue;
					if (exactTitle ? title == windowTitle : title.Contains(windowTitle)) {
						found = true;
						p.CloseMainWindow();
					}
				} catch (Exception) {
				}
			}
			return found;
		}

		/// <summary>
		/// True once no process of that name runs, false when toutMs passes first.
		/// </summary>
		public static bool WaitToStop_ProcName(string procName, int toutMs)
		{
			var countdown = new TCountdown(toutMs);
			while (IsRunning_ProcName(procName)) {
				if (countdown.IsExpired)
					return false;
				Thread.Sleep(100);
			}
			return true;
		}

		public static bool Kill(string procName)
		{
			bool ok = true;
			foreach (var p in getProcesses(procName)) {
				try {
					p.Kill();
				} catch (Exception) {
					ok = false;
				}
			}
			return ok;
		}

		public static bool Start(string exePath, string paramList)
		{
			try {
				using (var p = Process.Start(new ProcessStartInfo(exePath, paramList ?? "") { UseShellExecute = false }))
					return p != null;
			} catch (Exception e) {
				Logger.Log.Write(e);
				return false;
			}
		}

		/// <summary>
		/// Starts this program again with the same arguments, asking for admin rights.
		/// </summary>
		public static bool RestartAsAdmin()
		{
			try {
				var args = Environment.GetCommandLineArgs().Skip(1).Select(a => a.Contains(" ") ? "\"" + a + "\"" : a);
				var info = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, string.Join(" ", args)) {
					UseShellExecute = true,
					Verb = "runas"
				};
				using (var p = Process.Start(info))
					return p != null;
			} catch (Exception e) {
				Logger.Log.Write(e);
				return false;
			}
		}

		private static Process[] getProcesses(string procName)
		{
			try {
				return Process.GetProcessesByName(procName);
			} catch (Exception) {
				return new Process[0];
			}
		}
	}
}
