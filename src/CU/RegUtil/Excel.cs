/*
 * Locates the installed Excel through the registry and manages its running process. The current
 * version comes from a forced override, else from the Excel.Application CurVer value, else the
 * fallback "16", and that version selects the per-version registry keys. The executable path is
 * read from the App Paths key, first under the CU root and then under its ForceLM variant. That
 * path feeds the version info and the install check. The stop and kill methods work by the process
 * name "EXCEL" through ProcUtil.
 */
using System;
using System.Diagnostics;

namespace CU.RegUtil
{
	public class Excel
	{
		public static readonly TRegKey RegPath_Office		= TRegKey.CUExcel.GetChild("Software", "Microsoft", "Office");
		public static readonly TRegKey RegPath_Common		= RegPath_Office.GetChild("Excel");
		public static readonly TRegKey RegPath_ComAddIn		= RegPath_Common.GetChild("Addins");

		/// <summary>
		/// Evaluated once at type initialization, so a later change to ForcedCurVerString does not
		/// move this key or RegPath_Options; e.g. a discovered "16" gives the child path "16.0"
		/// then "Excel".
		/// </summary>
		public static readonly TRegKey RegPath_CurVer		= RegPath_Office.GetChild(CurVerRegString, "Excel");
		public static readonly TRegKey RegPath_Options		= RegPath_CurVer.GetChild("Options");

		public static readonly TRegKey RegPath_AppPathRoot	= TRegKey.CU.GetChild("Software", "Microsoft", "Windows", "CurrentVersion", "App Paths");
		public static readonly TRegKey RegPath_AppPathExcel = RegPath_AppPathRoot.GetChild("excel.exe");

		private static string DiscoverFullCurVerString()
		{
			try
			{
				// Any failure, such as a missing key or a null default value hitting ToString,
				// lands in the catch and yields null.
				return TRegKey.CR.GetChild("Excel.Application", "CurVer").GetDefaultValue().ToString();
			}
			catch
			{
				return null;
			}
		}

		private static string extractCurVerString(string fullCurVerString)
		{
			StrReader reader = new StrReader(fullCurVerString);
			// For "Excel.Application.16" the prefix is skipped and the integer read gives "16"; a
			// value without that prefix gives null.
			if (!reader.Skip("Excel.Application."))
				return null;
			return reader.Integer.Read().ToString();
		}

		internal static string DiscoverCurVerString()
		{
			return extractCurVerString(DiscoverFullCurVerString());
		}

		internal static string GetCurVerString()
		{
			if (!string.IsNullOrWhiteSpace(ForcedCurVerString))
				return ForcedCurVerString;
			string s = DiscoverCurVerString();
			if (!string.IsNullOrWhiteSpace(s))
				return s;
			// Fallback when neither the override nor the registry yields a non-blank version.
			return "16";
		}

		internal static string GetCurVerRegString()
		{
			string s = GetCurVerString();
			// Registry version keys carry a minor part: "16" becomes "16.0", while a value that
			// already holds a dot, such as "15.0", is kept.
			if (s.IndexOf('.') < 0)
				s += ".0";
			return s;
		}

		public static string CurVerString		=> GetCurVerString();
		public static string CurVerRegString	=> GetCurVerRegString();

		internal static string DiscoverAppPath()
		{
			try
			{
				TRegKey regKey = TRegKey.CU.GetChild("Software", "Microsoft", "Windows", "CurrentVersion", "App Paths", "excel.exe");
				string path = regKey.GetDefaultValue() as string;
				if (string.IsNullOrEmpty(path))
				{
					regKey = regKey.ForceLM();
					path = regKey.GetDefaultValue() as string;
				}
				if (string.IsNullOrEmpty(path))
					return null;
				// Expands environment variables in the stored path, e.g. %ProgramFiles%; an empty
				// value under both keys, or any exception, gives null.
				return Environment.ExpandEnvironmentVariables(path);
			}
			catch
			{
				return null;
			}
		}

		public static string AppPath => DiscoverAppPath();

		public static FileVersionInfo VersionInfo
		{
			get
			{
				try
				{
					// A null or nonexistent AppPath makes GetVersionInfo throw, which is caught
					// and reported as null.
					return FileVersionInfo.GetVersionInfo(AppPath);
				}
				catch
				{
					return null;
				}
			}
		}

		public static string VersionInfoString
		{
			get
			{
				FileVersionInfo fvi = VersionInfo;
				if (fvi == null)
					return "Unknown";
				return fvi.FileVersion;
			}
		}

		public static void LogInfo()
		{
			try
			{
				using (Logger.Log.GetAutoBlock("Excel Info"))
				{
					Logger.Log.Write("Path", AppPath);
					NBits nb = NBits.GetForExcel();
					string s = nb.ToString();
					Logger.Log.Write("NBits", s);
				}
			}
			catch (Exception e)
			{
				Logger.Log.Write(e);
			}
		}

		public static void LogPermissionIssues()
		{
			using (Logger.Log.GetAutoBlock("Excel registry permission issues BEGIN:", "Excel registry permission issues END:"))
			{
				RegPath_Office.LogIfPermissionIssue();
				RegPath_CurVer.LogIfPermissionIssue();
				RegPath_Options.LogIfPermissionIssue(true);
				RegPath_AppPathExcel.LogIfPermissionIssue();
			}
		}

		/// <summary>
		/// Rediscovers the path from the registry on each call; nothing is cached.
		/// </summary>
		public static bool IsInstalled => !string.IsNullOrEmpty(AppPath);

		/// <summary>Overrides the discovered version in <seealso cref="GetCurVerString"/>.</summary>
		internal static string ForcedCurVerString = null;

		#region Running instance control (based on CU.ShMem.ProcUtilCore)

		private static readonly string ProcessName = "EXCEL";


		public static bool IsRunning => ProcUtil.IsRunning_ProcName(ProcessName);
		public static bool IsRunningElevated => ProcUtil.IsRunningElevated(ProcessName);
		public static string RunningStatusString => ProcUtil.RunningStatusString(ProcessName);


		public static bool RequestStop()
		{
			return ProcUtil.RequestStop_ProcName(ProcessName, false);
		}

		public static bool WaitToStop(int toutMs)
		{
			return ProcUtil.WaitToStop_ProcName(ProcessName, toutMs);
		}

		public static bool Kill()
		{
			return ProcUtil.Kill(ProcessName);
		}

		/// <summary>
		/// Asks for a stop, waits up to toutMs, and kills only when killOnTout is set; true means
		/// the process stopped in time or the kill succeeded.
		/// </summary>
		public static bool Stop(int toutMs, bool killOnTout = false)
		{
			RequestStop();
			if (WaitToStop(toutMs))
				return true;
			return killOnTout && Kill();
		}
		#endregion
	}
}
