/*
 * Resolves the data, log and backup folders, plus the fallback folder names used when those cannot
 * be resolved. Data and log paths come from values under a per-user registry key named after
 * Branding.Company.Name, and a default is written there on first use. The backup path sits under
 * the temp folder. Each path is computed once through Lazy, while the public getters recreate the
 * directory on every access if it has gone missing.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using CU.Core;

namespace CommonUtility
{
	public static class Constants
	{
		#region Constants

		public const string WeldeFenFolderName = "NewWeldeFen";

		// Operating status codes of the market-data objects (records, series): 3 is disconnected.
		public const int OPERATING_STATUS_OK = 0;
		public const int OPERATING_STATUS_DOWNLOADING = 1;
		public const int OPERATING_STATUS_ERROR = 2;

		public enum FolderType
		{
			Default,
			Bin,
			Data,
			Log
		}

		#endregion

		#region Public fields

		public static string DataFolder
		{
			get
			{
				var folder = ourDataFolder.Value;
				// A null folder means the registry lookup failed; directory creation errors are
				// not caught here and reach the caller.
				if (folder != null && !Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				}
				return folder;
			}
		}

		public static string BackupFolder
		{
			get
			{
				var folder = ourBackupFolder.Value;
				if (!Directory.Exists(folder))
				{
					// Unlike DataFolder and LogFolder, a creation failure is logged and yields
					// null, unless the folder exists by then.
					try
					{
						Directory.CreateDirectory(folder);
					}
					catch (Exception ex)
					{
						Trace.TraceWarning($"[Warning]: Unable to create backup folder. Reason: {ex?.Message}.");
						return Directory.Exists(folder) ? folder : null;
					}
				}
				return folder;
			}
		}

		public static string LogFolder
		{
			get
			{
				var folder = ourLogFolder.Value;
				if (folder != null && !Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				}
				return folder;
			}
		}

		#endregion

		#region Private statics

		private static string myAddinFolderPath;

		private static readonly Lazy<string> ourDataFolder;
		private static readonly Lazy<string> ourBackupFolder;
		private static readonly Lazy<string> ourLogFolder;

		#endregion

		public static string GetWeldeFenFolderPath(FolderType folderType = FolderType.Default)
		{
			// When the data or log folder cannot be resolved, the bare folder name is returned as
			// a relative fallback; GetAddinFolderPath follows the same pattern.
			switch (folderType)
			{
				case FolderType.Data:
					return Constants.DataFolder ?? WeldeFenFolderName;
				case FolderType.Log:
					return Constants.LogFolder ?? WeldeFenFolderName;
				case FolderType.Bin:
				default:
					return WeldeFenFolderName;
			}
		}

		public static string GetAddinFolderPath(FolderType folderType = FolderType.Default)
		{
			switch (folderType)
			{
				case FolderType.Data:
					return Constants.DataFolder ?? myAddinFolderPath;
				case FolderType.Log:
					return Constants.LogFolder ?? myAddinFolderPath;
				case FolderType.Bin:
				default:
					return myAddinFolderPath;
			}
		}

		#region Ctor

		static Constants()
		{
			// Joins the company name with a branded folder name, giving a relative path that
			// serves as the add-in fallback.
			myAddinFolderPath = Path.Combine(Branding.Company.Name, "New" + Branding.Folder.FSXL);

			ourDataFolder = new Lazy<string>(() =>
			{
				RegistryKey regKey = null;
				try
				{
					string subKey = $@"{Branding.Company.Name}\ICE XL";
					regKey = Registry.CurrentUser.OpenSubKey(subKey, false);
					if (regKey != null)
					{
						var value = regKey.GetValue("Data");
						if (value != null)
						{
							var strValue = value.ToString();
							// A value that starts with its own root, like "D:\Data" with root
							// "D:\", is used as is. A relative value such as "X\data" has no root
							// and is placed under Branding.Folder.LocalRoot.
							var root = Path.GetPathRoot(strValue);
							if (!string.IsNullOrWhiteSpace(root)
							    && strValue.StartsWith(root, StringComparison.InvariantCultureIgnoreCase))
								return strValue;

							return Path.Combine(Branding.Folder.LocalRoot, strValue);
						}
						// The first key was opened read-only, so it is closed and reopened
						// writable, or created, before the default is stored.
						regKey.Dispose();
						regKey = Registry.CurrentUser.OpenSubKey(subKey, true) ?? Registry.CurrentUser.CreateSubKey(subKey);
					}
					else
						regKey = Registry.CurrentUser.CreateSubKey(subKey);

					// Only the relative default is stored, and LocalRoot is combined with it at
					// read time.
					var path = Path.Combine(Branding.Company.Name, "DORDAZO", "data");
					regKey.SetValue("Data", path);
					return Path.Combine(Branding.Folder.LocalRoot, path);
				}
				catch (Exception ex)
				{
					// Errors are logged and turned into null, so the Lazy caches null rather than
					// an exception.
					Trace.TraceError($"[Error]: An unexpected exception ({ex}) has been thrown while reading DataFolder registry.");
					return null;
				}
				finally
				{
					regKey?.Dispose();
				}
			});

			// Built from the temp path alone, so this value is never null and needs no registry
			// access.
			ourBackupFolder = new Lazy<string>(() => Path.Combine(Path.GetTempPath(), Branding.Company.Name, "DORDAZO", "backup"));

			// Mirrors ourDataFolder, but reads the "Log" value and falls back to a log default
			// path.
			ourLogFolder = new Lazy<string>(() =>
			{
				RegistryKey regKey = null;
				try
				{
					string subKey = $@"{Branding.Company.Name}\ICE XL";
					regKey = Registry.CurrentUser.OpenSubKey(subKey, false);
					if (regKey != null)
					{
						var value = regKey.GetValue("Log");
						if (value != null)
						{
							var strValue = value.ToString();
							var root = Path.GetPathRoot(strValue);
							if (!string.IsNullOrWhiteSpace(root)
							    && strValue.StartsWith(root, StringComparison.InvariantCultureIgnoreCase))
								return strValue;
							return Path.Combine(Branding.Folder.LocalRoot, strValue);
						}
						regKey.Dispose();
						regKey = Registry.CurrentUser.OpenSubKey(subKey, true) ?? Registry.CurrentUser.CreateSubKey(subKey);
					}
					else
						regKey = Registry.CurrentUser.CreateSubKey(subKey);

					var path = Path.Combine(Branding.Company.Name, "DORDAZO", "log");
					regKey.SetValue("Log", path);
					return Path.Combine(Branding.Folder.LocalRoot, path);
				}
				catch (Exception ex)
				{
					Trace.TraceError($"[Error]: An unexpected exception ({ex}) has been thrown while reading LogFolder registry.");
					return null;
				}
				finally
				{
					regKey?.Dispose();
				}
			});
		}
		#endregion
	}
}
