/*
 * Gathers environment, Excel, VSTO and user details as strings and writes them to the log as
 * labelled entries. The values are read from Environment, the registry helpers and the VSTO
 * helpers each time a property is accessed. LogAll writes everything inside one "System
 * Information" block.
 */
using System;
using System.Diagnostics;

using CU.Core;
using CU.Logger;

namespace CU.RegUtil
{
	internal class SystemInfo
	{
		public static string ProductVersionStr
			=> "Not Supported";

		/// <summary>
		/// "Missing" is logged when no installation ID can be read.
		/// </summary>
		public static string InstallationID
			=> RegUtil.InstallationID.Read() ?? "Missing";

		public static string OSVersionStr
			=> Environment.OSVersion.VersionString;

		public static string OSBitCountStr
			=> NBits.OS.ToString();

		public static string ExcelPath
			=> RegUtil.Excel.AppPath;

		public static string ExcelVersionInfoStr
			=> RegUtil.Excel.VersionInfoString;

		public static string ExcelVersionStr
			=> RegUtil.Excel.CurVerRegString;

		public static string ExcelBitCountStr
			=> NBits.Excel.ToString();

		public static string ProcBitCountStr
			=> NBits.Process.ToString();

		public static string ProcessorCountStr
			=> Environment.ProcessorCount.ToString();

		public static string MachineName
			=> Environment.MachineName;

		public static string UserName
			=> Environment.UserName;

		public static string IsAdminUser
			=> WindowsProfile.IsAdminUser.ToString();

		public static string IsInteractiveUser
			=> Environment.UserInteractive.ToString();

		public static string UserDomainName
			=> Environment.UserDomainName;

		public static string CommandLine
			=> Environment.CommandLine;

		public static string CurrentDirectory
			=> Environment.CurrentDirectory;

		public static string SystemDirectory
			=> Environment.SystemDirectory;

		public static bool isVSTOValid
			=> VSTO.ConsiderValid;

		public static bool IsVSTOVersionVerified
			=> VSTO.IsValidVersionInstalled;

		public static string VSTOVersion
			=> VSTO.InstalledVersionString;

		/// <summary>
		/// The registry-permission check runs only when no valid VSTO version was verified.
		/// </summary>
		public static bool IsVSTOPermissionIssue
			=> !IsVSTOVersionVerified && VSTO.IsRegistryPermissionIssue();

		public static void LogXllAddIns()
		{
			using (Log.GetAutoBlock("XLL Add-ins"))
			{
				XLLUtil.LogOpenValues();
			}
		}

		public static void LogComAddIns()
		{
		}

		public static void LogAll()
		{
			// A single try covers every write, so an exception logs the error and ends the
			// remaining entries, while the log block still closes.
			using (Log.GetAutoBlock("System Information"))
			{
				try
				{
					Log.Write("Product",				ProductVersionStr);
					Log.Write("InstallationID",			InstallationID);
					
					Log.Write("OSVersion",				OSVersionStr);
					Log.Write("OSBitCount",				OSBitCountStr);

					Log.Write("ExcelVersion",			ExcelVersionInfoStr);
					Log.Write("ExcelBitCount",			ExcelBitCountStr);
					Log.Write("ExcelPath",				ExcelPath);
					LogXllAddIns();
					LogComAddIns();
					Excel.LogPermissionIssues();
					Log.Write("IsVSTOValid",			isVSTOValid.ToString());
					Log.Write("IsVSTOVersionVerified",	IsVSTOVersionVerified.ToString());
					Log.Write("VSTOVersion",			VSTOVersion);
					Log.Write("IsVSTOPermissionIssue",	IsVSTOPermissionIssue.ToString());

					Log.Write("ProcBitCount",			ProcBitCountStr);
					Log.Write("ProcessorCount",			ProcessorCountStr);

					Log.Write("MachineName",			MachineName);
					Log.Write("UserDomainName",			UserDomainName);
					Log.Write("UserName",				UserName);
					Log.Write("IsAdminUser",			IsAdminUser);
					Log.Write("IsInteractiveUser",		IsInteractiveUser);

					Log.Write("CommandLine",			CommandLine);
					Log.Write("CurrentDirectory",		CurrentDirectory);
					Log.Write("SystemDirectory",		SystemDirectory);

					WindowsProfile.LogAll("Windows Profiles");
				}
				catch (Exception exc)
				{
					Log.Write(exc);
				}
			}
		}
	}
}
