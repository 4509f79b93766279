/*
 * Keeps one installation ID cached in a static field. It loads the ID from the registry, then from
 * a text file in the data folder, and creates a new GUID written to both when neither holds one.
 * Read triggers Init on first use.
 */
using System;
using IO = System.IO;

namespace CU.RegUtil
{
	/// <summary>Unique ID that identifies an installation copy.
	///		It is kept in the registry and in a file in the data folder.</summary>
	public class InstallationID
	{
		private static readonly TRegKey RegKey_InstallationID = new TRegKey(TRegKey.CU, "Software", "ICE Data Services", "ICEXL");
		private static readonly string FilePath_InstallationID = FileUtil.Combine(CU.Core.Branding.Folder.Data, "InstallationID.txt");

		private static string ourValue;

		public static bool Init()
		{
			if (ourValue != null)
				return true;
			ourValue = RegRead(true);
			if (ourValue != null)
				return true;
			ourValue = FileRead(true);
			if (ourValue != null)
				return true;
			// The new value is cached before writing, so Read returns it for this process even if
			// both writes fail; Init reports true when at least one store accepted it.
			ourValue = Guid.NewGuid().ToString();
			bool r1 = RegWrite(ourValue, true);
			bool r2 = FileWrite(ourValue, true);
			return r1 || r2;
		}

		public static string Read()
		{
			if (ourValue != null)
				return ourValue;
			Init();
			return ourValue;
		}

		private static bool Exists => Read(false) != null;

		/// <summary>
		/// Bypasses the cache and prefers the registry over the file.
		/// </summary>
		private static string Read(bool logError)
		{
			string id = RegRead(logError);
			if (id == null)
				id = FileRead(logError);
			return id;
		}
		
		private static bool Write(string s, bool logError)
		{
			bool r = RegWrite(s, logError);
			bool f = FileWrite(s, logError);
			return r && f;
		}

		private static bool RegExists => RegRead(false) != null;

		/// <summary>
		/// logError has no effect here; a missing value or a non-string value reads as null.
		/// </summary>
		private static string RegRead(bool logError)
		{
			return RegKey_InstallationID.GetValue("InstallationID") as string;
		}

		private static bool RegWrite(string s, bool logError)
		{
			return RegKey_InstallationID.SetValue("InstallationID", s);
		}

		private static bool FileExists => FileRead(false) != null;

		private static string FileRead(bool logError)
		{
			if (!IO.File.Exists(FilePath_InstallationID))
				return null;
			try
			{
				// Trimmed, so surrounding whitespace or a trailing newline in the file is not part
				// of the ID.
				return IO.File.ReadAllText(FilePath_InstallationID).Trim();
			}
			catch (Exception e)
			{
				if (logError)
					using (Logger.Log.GetAutoBlock("InstallationID.FileRead failed"))
						Logger.Log.Write(e);
				return null;
			}
		}

		private static bool FileWrite(string s, bool logError)
		{
			try
			{
				IO.File.WriteAllText(FilePath_InstallationID, s);
				return true;
			}
			catch (Exception e)
			{
				if (logError)
					using (Logger.Log.GetAutoBlock("InstallationID.FileWrite failed"))
						Logger.Log.Write(e);
				return false;
			}
		}
	}
}
