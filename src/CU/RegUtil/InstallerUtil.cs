/*
 * Finds and removes installed products by reading uninstall entries and Windows Installer product
 * keys from the registry, then starting the matching uninstaller process. For uninstall-string
 * products, the stored command is split by CmdLineSplitter into program and arguments, and
 * ProcUtil.Start runs it. For MSI products, a name or GUID is resolved to a product key and
 * msiexec runs with /x and /qn. Most uninstall methods return true when nothing is registered, so
 * success also covers "already absent". The nested classes combine these checks per product and
 * per scope, and the wait methods poll until removal shows or a timeout passes.
 */
using System;
using System.Collections.Generic;
using System.Management;

using CU.Core;

namespace CU.RegUtil
{
	public class InstallerUtil
	{
		#region Declarations

		/// <summary>
		/// Used both as the uninstall-entry key name and as the MSI product name to match against
		/// ProductName values.
		/// </summary>
		private const string LegacyRtdName = "Rtd";

		/// <summary>
		/// Each program's entry is a child key named after the program, whose UninstallString value
		/// holds the full uninstall command line.
		/// </summary>
		private static readonly TRegPath UninstallRegPath = new TRegPath(
			"SOFTWARE", "Microsoft", "Windows", "CurrentVersion", "Uninstall");

		/// <summary>
		/// Children of this key are named by product GUID; each carries a ProductName value and a
		/// SourceList child that records where the package came from.
		/// </summary>
		private static readonly TRegPath MsiProductsRegPath = new TRegPath(
			"SOFTWARE", "Microsoft", "Installer", "Products");

		#endregion Declarations

		#region Properties

		public static bool IsExcelRunning {
			get { return Excel.IsRunning; }
		}

		public static bool IsExcelRunningElevated {
			get { return Excel.IsRunningElevated; }
		}

		public static bool IsWeldeFenRunning {
			get { return WeldeFen.IsRunning; }
		}

		public static bool IsWeldeFenRunningElevated {
			get { return WeldeFen.IsRunningElevated; }
		}

		public static bool IsBrariVanRunning {
			get { return BrariVan.IsRunning; }
		}

		public static bool IsBrariVanRunningElevated {
			get { return BrariVan.IsRunningElevated; }
		}

		public static bool IsRegisteredElevated {
			get { return TRegTargetList.IsRegisteredLM(); }
		}

		/// <summary>Determine if an uninstall will need UAC prompts</summary>
		public static bool NeedsElevation {
			get { return needsElevation(); }
		}

		#endregion Properties

		/// <summary>
		/// True as soon as any one condition holds: registration under the machine hive, or Excel,
		/// WeldeFen or BrariVan running elevated.
		/// </summary>
		private static bool needsElevation()
		{
			if (IsRegisteredElevated)			return true;
			if (IsExcelRunningElevated)			return true;
			if (IsWeldeFenRunningElevated)	return true;
			if (IsBrariVanRunningElevated)	return true;
			return false;
		}

		private static TRegPath getUninstallRegPathFor(string progName)
			=> UninstallRegPath.GetChild(progName);

		private static TRegKey getUninstallRegKeyFor(TRegKey root, string progName)
			=> root.GetChild(getUninstallRegPathFor(progName));

		private static object getUninstallRegValueFor(TRegKey root, string progName, string valueName)
			=> getUninstallRegKeyFor(root, progName).GetValue(valueName);

		private static string getUninstallStringFor(TRegKey root, string progName)
			=> root.GetChild(getUninstallRegPathFor(progName)).GetValue("UninstallString") as string;

		/// <summary>
		/// An empty root yields null, and a single-key root is read directly. Otherwise the keys
		/// are tried in list order, and the first non-null uninstall string wins.
		/// </summary>
		private static string getFirstUninstallStringFor(TRegRoot root, string progName)
		{
			if (root.IsEmpty)
				return null;

			if (root.IsSingle)
				return getUninstallStringFor(root.ToRegKey(), progName);

			foreach (var key in root.ToRegKeyList())
			{
				var cur = getUninstallStringFor(key, progName);
				if (cur != null)
					return cur;
			}
			return null;
		}

		/// <summary>
		/// Searches the union of the current-user and machine hives across both the 32-bit and
		/// 64-bit views, and returns the first uninstall string found.
		/// </summary>
		private static string getAnyUninstallStringFor(string progName)
		{
			var hive	= TRegHive.Union(TRegHive.CU, TRegHive.LM);
			var filter	= TRegView.X6432;
			var root	= new TRegRoot(hive, filter);

			return getFirstUninstallStringFor(root, progName);
		}

		public static string GetUninstallStringLM(string progName)
		{
			var filter	= TRegRoot.LM.X6432;
			return getAnyUninstallStringFor(progName);
		}

		public static string GetUninstallStringCU(string progName)
		{
			var filter	= TRegRoot.CU.X6432;
			return getAnyUninstallStringFor(progName);
		}

		public static string GetUninstallString(string progName, bool isCU)
		{
			return isCU ? GetUninstallStringCU(progName) : GetUninstallStringLM(progName);
		}

		public static string GetUninstallString(string progName)
		{
			// The current-user entry is preferred; the machine lookup runs only when that returns
			// null.
			return GetUninstallStringCU(progName) ?? GetUninstallStringLM(progName);
		}

		/// <summary>NSIS installation supports silent mode when command-line includes /S, so we add it explicitly here</summary>
		public static bool ExecuteUninstallNSIS(string progName, bool isCU, bool silent = false)
		{
			var progCmdFull	= GetUninstallString(progName, isCU);

			// No registered uninstall command counts as already uninstalled, so the result is
			// true.
			if (progCmdFull == null)
				return true;

			// A command that cannot be split into program and arguments is reported as failure
			// without starting anything.
			if (!CmdLineSplitter.Split(progCmdFull, out string prog, out string cmdline))
				return false;

			// The silent switch goes in front of any stored arguments. For example, stored
			// arguments "/D=x" become "/S /D=x", and no arguments at all become just "/S".
			if (silent)
			{
				if (cmdline == null)
					cmdline = "/S";
				else
					cmdline = "/S " + cmdline;
			}

			return ProcUtil.Start(prog, cmdline);
		}

		/// <summary>Return installation registry product IDs, which are GUIDS</summary>
		private static string[] GetMsiProductGuids(TRegKey root)
			=> root.GetChild(MsiProductsRegPath).GetSubKeyNames();

		private static TRegPath GetMsiProductRegPathFor(string prodGuid)
			=> MsiProductsRegPath.GetChild(prodGuid);

		private static TRegKey GetMsiProductRegKeyFor(TRegKey root, string prodGuid)
			=> root.GetChild(GetMsiProductRegPathFor(prodGuid));

		private static object GetMsiProductRegValueFor(TRegKey root, string prodGuid, string valueName)
			=> GetMsiProductRegKeyFor(root, prodGuid).GetValue(valueName);

		private static TRegKey GetMsiProductSourceRegKeyFor(TRegKey root, string prodGuid)
			=> GetMsiProductRegKeyFor(root, prodGuid).GetChild("SourceList");

		private static bool MsiProductGuidExists(TRegKey root, string prodGuid)
			=> GetMsiProductRegKeyFor(root, prodGuid).KeyExists();

		/// <summary>
		/// The input is first tried directly as a product GUID key. If no such key exists, each
		/// product's ProductName is compared case-insensitively, and the first matching GUID is
		/// returned. Null means no match.
		/// </summary>
		private static string resolveMsiProductGuid(TRegKey root, string prodNameOrGuid)
		{
			if (MsiProductGuidExists(root, prodNameOrGuid))
				return prodNameOrGuid;

			foreach (var guid in GetMsiProductGuids(root))
			{
				var prodName = GetMsiProductRegValueFor(root, guid, "ProductName") as string;
				if (!string.IsNullOrEmpty(prodName) && string.Compare(prodNameOrGuid, prodName, ignoreCase: true) == 0)
					return guid;
			}
			return null;
		}

		/// <summary>
		/// The 32-bit view is searched first; the 64-bit view is searched only if it finds nothing.
		/// </summary>
		public static string ResolveMsiProductGuidLM(string prodNameOrGuid)
			=> resolveMsiProductGuid(TRegKey.LM32, prodNameOrGuid) ?? resolveMsiProductGuid(TRegKey.LM64, prodNameOrGuid);

		public static string ResolveMsiProductGuidCU(string prodNameOrGuid)
			=> resolveMsiProductGuid(TRegKey.CU32, prodNameOrGuid) ?? resolveMsiProductGuid(TRegKey.CU64, prodNameOrGuid);

		public static string ResolveMsiProductGuid(string prodNameOrGuid, bool isCU)
			=> isCU ? ResolveMsiProductGuidCU(prodNameOrGuid) : ResolveMsiProductGuidLM(prodNameOrGuid);

		public static string ResolveMsiProductGuid(string prodNameOrGuid)
			=> ResolveMsiProductGuidCU(prodNameOrGuid) ?? ResolveMsiProductGuidLM(prodNameOrGuid);

		public static string ResolveMsiFile(string prodNameOrGuid, bool isCU)
		{
			var guid    = ResolveMsiProductGuid(prodNameOrGuid, isCU);

			var root    = isCU ? TRegKey.CU : TRegKey.LM;
			var srcKey  = GetMsiProductSourceRegKeyFor(root, guid);
			var lusrc   = srcKey.GetValue("LastUsedSource") as string;
			var pkgName = srcKey.GetValue("PackageName") as string;
			var prefix  = "n;1;";

			if (string.IsNullOrEmpty(lusrc) || string.IsNullOrEmpty(pkgName))
				return null;

			// Only a LastUsedSource starting with the "n;1;" prefix is accepted. The text after
			// those four characters is taken as the directory. For example, "n;1;C:\Setup\" with
			// PackageName "a.msi" gives "C:\Setup\a.msi".
			if (!lusrc.StartsWith(prefix))
				return null;

			var dirPath = lusrc.Substring(prefix.Length);
			var filName = pkgName;

			return FileUtil.Combine(dirPath, filName);
		}

		public static bool UninstallMsiFile(string prodNameOrGuid, bool isCU)
		{
			var filePath	= ResolveMsiFile(prodNameOrGuid, isCU);

			if (filePath == null)
				return true;

			// The path is wrapped in double quotes so that a path containing spaces reaches
			// msiexec as one argument.
			filePath		= StrView.DQuote(filePath);
			var prog		= "msiexec.exe";
			var cmdline		= "/x " + filePath + " /qn";

			return ProcUtil.Start(prog, cmdline);
		}

		public static bool IsInstalledMsi(string prodName)
			=> ResolveMsiProductGuid(prodName) != null;

		public static bool UninstallMsi(string prodName)
		{
			var guid		= ResolveMsiProductGuid(prodName);

			if (guid == null)
				return true;

			var prog		= "msiexec.exe";
			// Here the product GUID itself is passed to /x instead of a package path, so no cached
			// source file is needed.
			var cmdline		= "/x " + guid + " /qn";

			return ProcUtil.Start(prog, cmdline);
		}

		public static bool IsInstalledString(string progName)
			=> GetUninstallString(progName) != null;

		/// <summary>
		/// extraParam is appended after the stored arguments, or used alone when the stored command
		/// has none.
		/// </summary>
		public static bool UninstallString(string progName, string extraParam = null)
		{
			var progCmdFull = GetUninstallString(progName);

			if (progCmdFull == null)
				return true;

			if (!CmdLineSplitter.Split(progCmdFull, out string prog, out string cmdline))
				return false;

			//
			//	Not appending here for silent mode. Special actions needed.
			//	Use ExecuteUninstallNSIS() instead.
			//
			if (cmdline == null)			cmdline = extraParam;
			else if (extraParam != null)	cmdline = cmdline + " " + extraParam;

			return ProcUtil.Start(prog, cmdline);
		}

		public static bool IsInstalledLM(string progName)
		{
			var str = GetUninstallStringLM(progName);
			var msi = ResolveMsiProductGuidLM(progName);

			return (str != null) || (msi != null);
		}

		public static bool IsInstalledCU(string progName)
		{
			var str = GetUninstallStringCU(progName);
			var msi = ResolveMsiProductGuidCU(progName);

			return (str != null) || (msi != null);
		}

		public static bool IsInstalled(string progName)
		{
			var lm = IsInstalledLM(progName);
			var cu = IsInstalledCU(progName);

			return lm || cu;
		}

		/// <summary>
		/// Both attempts are made before the results are combined, so the uninstall string still
		/// runs even when the MSI removal fails.
		/// </summary>
		public static bool Uninstall(string progName)
		{
			var msi = UninstallMsi(progName);
			var str = UninstallString(progName);

			return msi && str;
		}

		#region ListPrograms, UninstallProgram

		/// <summary>
		/// The method lists the names of all products registered with Windows Installer.
		/// Returns the names collected so far if a failure occurs.
		/// </summary>
		/// <returns>A list of strings containing the names of the installed programs</returns>
		public static List<string> ListPrograms()
		{
			var myList	= new List<string>();
			try
			{
				// Enumerates products registered with Windows Installer through WMI.
				var myQuery = new ManagementObjectSearcher("SELECT * FROM Win32_Product");

				foreach (ManagementObject obj in myQuery.Get())
				{
					try
					{
						// An entry whose Name cannot be read is skipped, and the loop continues
						// with the next entry.
						myList.Add(obj["Name"].ToString());
					}
					catch (Exception)
					{
						// Do nothing
					}
				}

				return myList;
			}
			catch (Exception)
			{
				return myList;
			}
		}

		/// <summary>
		/// The method uninstalls a product registered with Windows Installer.
		/// Returns true on success, false on failure or if the program doesn't exist.
		/// </summary>
		/// <param name="ProgramName">Name of the software to be uninstalled</param>
		/// <returns>True if success, false otherwise</returns>
		public static bool UninstallProgram(String ProgramName)
		{
			try
			{
				// Backslashes are doubled and single quotes escaped so the name stays inside the
				// WQL string literal; for example, O'Neil becomes O\'Neil. A null name becomes an
				// empty string.
				var safeName = (ProgramName ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
				var uninstaller = new ManagementObjectSearcher
					("SELECT * FROM Win32_Product WHERE Name = '" + safeName + "'");

				foreach (ManagementObject obj in uninstaller.Get())
				{
					try
					{
						var curName = obj["Name"].ToString();

						// The WMI match is checked again here with an exact, case-sensitive
						// comparison, and only the first exact match is uninstalled.
						if (curName == ProgramName)
						{
							var uninstallResult = obj.InvokeMethod("Uninstall", null);
							// The Uninstall method's return value counts as success only when it
							// is zero.
							return uninstallResult != null && Convert.ToUInt32(uninstallResult) == 0;
						}
					}
					catch (Exception)
					{
						// Error uninstalling - Do nothing
					}
				}

				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		#endregion ListPrograms, UninstallProgram
		#region Legacy RTD

		private static bool UninstallLegacyRtdNSIS(bool isCU)
		{
			var progCmdFull = GetUninstallString(LegacyRtdName, isCU);

			if (progCmdFull == null)
				return true;

			if (!CmdLineSplitter.Split(progCmdFull, out string prog, out string cmdline))
				return false;

			// A "/S" found anywhere in the arguments, as a substring, counts as present; otherwise
			// "/S" is prepended.
			if (cmdline == null)			cmdline = "/S";
			else if (!cmdline.Contains("/S"))	cmdline = "/S " + cmdline;

			return ProcUtil.Start(prog, cmdline);
		}

		private static bool UninstallLegacyRtdMSI(bool isCU)
			=> UninstallMsiFile(LegacyRtdName, isCU);

		/// <summary>
		/// Both removals always run, MSI first, and the result is true only if both report success.
		/// </summary>
		public static bool UninstallLegacyRtd(bool isCU)
		{
			var msi = UninstallLegacyRtdMSI(isCU);
			var nsis = UninstallLegacyRtdNSIS(isCU);
			return msi && nsis;
		}

		public static bool IsInstalledLegacyRTD(bool isCU)
			=> isCU ? IsInstalledCU(LegacyRtdName) : IsInstalledLM(LegacyRtdName);

		public static bool IsInstalledLegacyRTD()
			=> IsInstalled(LegacyRtdName);

		/// <summary>
		/// Polls every 500 ms. Installation is checked before the timeout, so an already-removed
		/// product returns true at once even with a zero timeout.
		/// </summary>
		public static bool WaitForNotInstalledLegacyRTD(bool isCU, int toutMs)
		{
			var countdown = new TCountdown(toutMs);

			while (true)
			{
				if (!IsInstalledLegacyRTD(isCU))
					return true;

				if (countdown.IsExpired)
					return false;

				System.Threading.Thread.Sleep(500);
			}
		}

		public static bool WaitForNotInstalledLegacyRTD(int toutMs)
		{
			var countdown = new TCountdown(toutMs);

			while (true)
			{
				if (!IsInstalledLegacyRTD())
					return true;

				if (countdown.IsExpired)
					return false;

				System.Threading.Thread.Sleep(500);
			}
		}

		/// <summary>
		/// The callback runs at least once before expiry is checked, and again every cbPeriod
		/// milliseconds (100 by default) until it returns true or the countdown expires.
		/// </summary>
		public static bool WaitFor(Func<bool> cb, int toutMs, int cbPeriod = 100)
		{
			var countdown = new TCountdown(toutMs);

			while (true)
			{
				if (cb())
					return true;

				if (countdown.IsExpired)
					return false;

				System.Threading.Thread.Sleep(cbPeriod);
			}
		}

		public static bool UninstallLegacyRtd()
		{
			var isAdmin	= WindowsProfile.IsAdminUser;
			var hint	= TRegUnit.CmdLineHive;
			// A command-line hive hint of all-users or machine limits removal to the machine
			// scope, whatever the user's admin status.
			var lm		= hint.IsAU || hint.IsLM;
			// The result stays false unless an uninstall call succeeds and the product then
			// disappears within 30 seconds.
			var ret     = false;

			if (lm)
			{
				//
				//	UNINSTALL LM
				//
				if (UninstallLegacyRtd(isCU: false))
					ret = WaitForNotInstalledLegacyRTD(isCU: false, toutMs: 30000);
			}
			else if (isAdmin)
			{
				//
				//	UNINSTALL ALL FOUND
				//
				var b1 = UninstallLegacyRtd(isCU: false);
				// The machine and current-user removals are both attempted before the results are
				// checked, and the wait then covers both scopes.
				var b2 = UninstallLegacyRtd(isCU: true);

				if (b1 && b2)
					ret = WaitForNotInstalledLegacyRTD(toutMs: 30000);
			}
			else
			{
				//
				//	LM MAY NOT BE ACCESSED BY THIS USER:
				//	INIT TO FALSE AND DO NOT CHECK ACCESS BEFORE UNINSTALL CALL
				//
				//	UNINSTALL CU
				//
				if (UninstallLegacyRtd(isCU: true))
					ret = WaitForNotInstalledLegacyRTD(isCU: true, toutMs: 30000);
			}
			return ret;
		}

		#endregion Legacy RTD
		#region Helper Classes

		/// <summary>A set of methods for MSI products</summary>
		public class MSI
		{
			public static bool IsInstalled(string prodNameOrGuid, bool isCU)
				=> InstallerUtil.ResolveMsiProductGuid(prodNameOrGuid, isCU) != null;

			public static bool Uninstall(string prodNameOrGuid, bool isCU)
				=> InstallerUtil.UninstallMsiFile(prodNameOrGuid, isCU);
		}

		/// <summary>A set of methods for NSIS products</summary>
		public class NSIS
		{
			public static bool IsInstalled(string prodName, bool isCU)
				=> InstallerUtil.GetUninstallString(prodName, isCU) != null;

			public static bool Uninstall(string prodName, bool isCU)
				=> InstallerUtil.ExecuteUninstallNSIS(prodName, isCU, silent: true);
		}

		/// <summary>A set of methods for Legacy RTD</summary>
		public class LegacyRTD
		{
			private const string ProdName = LegacyRtdName;

			public static bool IsInstalled(bool isCU)
				=> MSI.IsInstalled(ProdName, isCU) ||
				   NSIS.IsInstalled(ProdName, isCU);

			/// <summary>
			/// The &amp;&amp; short-circuits, so the NSIS uninstaller runs only after the MSI
			/// removal returns true.
			/// </summary>
			public static bool Uninstall(bool isCU)
				=> MSI.Uninstall(ProdName, isCU) &&
				   NSIS.Uninstall(ProdName, isCU);

			public static bool WaitForNotInstalled(bool isCU, int toutMs)
				=> InstallerUtil.WaitFor(() => !IsInstalled(isCU), toutMs);

			public static bool UninstallAndWait(bool isCU, int toutMS)
			{
				return Uninstall(isCU) && WaitForNotInstalled(isCU, toutMS);
			}

			public static bool IsInstalled()
				=> IsInstalled(isCU: true) || IsInstalled(isCU: false);

			/// <summary>
			/// The machine scope is removed first; the current-user scope is tried only if the
			/// machine removal succeeds.
			/// </summary>
			public static bool Uninstall()
				=> Uninstall(isCU: false) && Uninstall(isCU: true);

			public static bool WaitForNotInstalled(int toutMs)
				=> InstallerUtil.WaitFor(() => !IsInstalled(), toutMs);

			public static bool UninstallAndWait(int toutMS)
			{
				return Uninstall() && WaitForNotInstalled(toutMS);
			}
		}

		/// <summary>A set of methods for FSXL</summary>
		public class FSXL
		{
			private const string ProdName = "FSXL";

			public static bool IsInstalled(bool isCU)
				=> MSI.IsInstalled(ProdName, isCU);

			public static bool Uninstall(bool isCU)
				=> MSI.Uninstall(ProdName, isCU);

			public static bool WaitForNotInstalled(bool isCU, int toutMs)
				=> InstallerUtil.WaitFor(() => !IsInstalled(isCU), toutMs);

			public static bool UninstallAndWait(bool isCU, int toutMS)
			{
				return Uninstall(isCU) && WaitForNotInstalled(isCU, toutMS);
			}

			public static bool IsInstalled()
				=> IsInstalled(isCU: true) || IsInstalled(isCU: false);

			public static bool Uninstall()
				=> Uninstall(isCU: false) && Uninstall(isCU: true);

			public static bool WaitForNotInstalled(int toutMs)
				=> InstallerUtil.WaitFor(() => !IsInstalled(), toutMs);

			public static bool UninstallAndWait(int toutMS)
			{
				return Uninstall() && WaitForNotInstalled(toutMS);
			}
		}

		/// <summary>A set of methods for ICEXL</summary>
		public class ICEXL
		{
			private const string ProdName1 = "ICE XL";
			private const string ProdName2 = "ICEXL";

			/// <summary>
			/// The product may be registered under either name; a match on either one counts as
			/// installed.
			/// </summary>
			public static bool IsInstalled(bool isCU)
				=> MSI.IsInstalled(ProdName1, isCU) ||
				   MSI.IsInstalled(ProdName2, isCU);

			public static bool Uninstall(bool isCU)
				=> MSI.Uninstall(ProdName1, isCU) &&
				   MSI.Uninstall(ProdName2, isCU);

			public static bool WaitForNotInstalled(bool isCU, int toutMs)
				=> InstallerUtil.WaitFor(() => !IsInstalled(isCU), toutMs);

			public static bool UninstallAndWait(bool isCU, int toutMS)
			{
				return Uninstall(isCU) && WaitForNotInstalled(isCU, toutMS);
			}

			public static bool IsInstalled()
				=> IsInstalled(isCU: true) || IsInstalled(isCU: false);

			public static bool Uninstall()
				=> Uninstall(isCU: false) && Uninstall(isCU: true);

			public static bool WaitForNotInstalled(int toutMs)
				=> InstallerUtil.WaitFor(() => !IsInstalled(), toutMs);

			public static bool UninstallAndWait(int toutMS)
			{
				return Uninstall() && WaitForNotInstalled(toutMS);
			}
		}

		/// <summary>A set of methods for ALL of the known installations</summary>
		public class ALL
		{
			public static bool IsInstalled(bool isCU)
				=> LegacyRTD.IsInstalled(isCU) ||
				   FSXL.IsInstalled(isCU) ||
				   ICEXL.IsInstalled(isCU);

			/// <summary>
			/// Products are removed in order: legacy RTD, then FSXL, then ICEXL. The chain stops at
			/// the first failure.
			/// </summary>
			public static bool Uninstall(bool isCU)
				=> LegacyRTD.Uninstall(isCU) &&
				   FSXL.Uninstall(isCU) &&
				   ICEXL.Uninstall(isCU);

			public static bool WaitForNotInstalled(bool isCU, int toutMs)
				=> InstallerUtil.WaitFor(() => !IsInstalled(isCU), toutMs);

			public static bool UninstallAndWait(bool isCU, int toutMS)
			{
				return Uninstall(isCU) && WaitForNotInstalled(isCU, toutMS);
			}

			public static bool IsInstalled()
				=> IsInstalled(isCU: true) || IsInstalled(isCU: false);

			public static bool Uninstall()
				=> Uninstall(isCU: false) && Uninstall(isCU: true);

			public static bool WaitForNotInstalled(int toutMs)
				=> InstallerUtil.WaitFor(() => !IsInstalled(), toutMs);

			public static bool UninstallAndWait(int toutMS)
			{
				return Uninstall() && WaitForNotInstalled(toutMS);
			}
		}

		#endregion
	}
}
