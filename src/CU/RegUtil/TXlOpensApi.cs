/*
 * Keeps the list of add-ins that Excel opens at startup, stored as string values OPEN, OPEN1,
 * OPEN2 and so on under the Excel Options key for the current Office version. Public calls come in
 * three layers. Hive wrappers (current user, or all users when more than one account profile
 * exists) build a TRegRoot, root methods walk every registry key that root maps the Options path
 * to, and key methods do the read, filter and rewrite. Every edit reads the existing entries,
 * drops those whose file name matches the target, deletes all OPEN names and writes the survivors
 * back renumbered from OPEN. Matching compares file names only, ignoring folder, case, quotes and
 * /R switches, and never matches /A entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using CU.Logger;
using CU.RegUtil;


namespace CU.RegUtil {

	/// <summary>
	/// =========================================================================
	/// * API to manipulate XLL registrations in Excel options registry keys
	/// =========================================================================
	/// </summary>
	public class
	XLLUtil
	{
		// .........................................................................
		//		AllUsers Options-Open Access & Implementation
		// .........................................................................

		static

		TRegPath
		RegPath_Options {
			// Built fresh on each access from the version string in Excel.CurVerRegString; callers
			// cast it to string to get the relative path that ToRegKeyList expands per key.
			get { return new TRegPath(
				"SOFTWARE", 
				"Microsoft", 
				"Office", 
				Excel.CurVerRegString, 
				"Excel", 
				"Options");
			}
		}

		#region AU Variant
		// .........................................................................
		public static bool
		AppendOpenValue(bool isAU, string filePath) {
			// Routes to the all-users or current-user variant; each returns true only when every
			// write it attempts succeeds.
			if (isAU) {
				return AppendOpenValueAU(filePath);
			}
			else {
				return AppendOpenValueCU(filePath);
			}
		}
		// .........................................................................
		public static bool
		DeleteOpenValue(bool isAU, string filePath) {
			if (isAU) {
				return DeleteOpenValueAU(filePath);
			}
			else {
				return DeleteOpenValueCU(filePath);
			}
		}
		// .........................................................................
		public static bool
		AppendOpenValueAU(string filePath) {

			// The current user is written first; the all-users write below adds to it rather than
			// replacing it.
			bool loc32 = AppendOpenValueCU(filePath);

			// Defaults to true so that with a single account profile the result depends on the
			// current-user write alone.
			bool loc64 = true;
			// UserCount re-reads the ProfileList registry key each time it is evaluated.
			if (WindowsProfile.UserCount > 1) {
				loc64 = AppendOpenValue(new TRegRoot(TRegHive.AU, TRegView.Excel), filePath);
			}
			// Both writes have already run, so a failure in the first does not skip the second.
			return loc32 && loc64;
		}

		// .........................................................................
		public static bool
		DeleteOpenValueAU(string fileNameOrPath) {

			// Mirrors the append: current user first, then all users only when more than one
			// account profile is listed.
			bool loc32 = DeleteOpenValueCU(fileNameOrPath);

			bool loc64 = true;
			if (WindowsProfile.UserCount > 1) {
				loc64 = DeleteOpenValue(new TRegRoot(TRegHive.AU, TRegView.X6432), fileNameOrPath);
			}
			return loc32 && loc64;
		}
		#endregion
		#region Current User Variant
		// .........................................................................
		public static bool
		AppendOpenValueCU(string filePath) {
			return AppendOpenValue(new TRegRoot(TRegHive.CU, TRegView.Excel), filePath);
		}
		// .........................................................................
		public static bool
		DeleteOpenValueCU(string fileNameOrPath) {
			return DeleteOpenValue(new TRegRoot(TRegHive.CU, TRegView.X6432), fileNameOrPath);
		}

		// .........................................................................
		public static string
		FindOpenValueCU(string fileNameOrPath, bool extractPath = false) {
			return FindOpenValue(new TRegRoot(TRegHive.CU, TRegView.Excel),
				fileNameOrPath, extractPath);
		}
		// .........................................................................
		public static bool
		ContainsOpenValueCU(string fileNameOrPath) {
			// Searches without path extraction; only null versus non-null matters here.
			return FindOpenValueCU(fileNameOrPath) != null;
		}
		#endregion
		#region Root Variant
		// .........................................................................
		public static bool
		AppendOpenValue(TRegRoot root, string filePath) {
			
			// Starts true and turns false when any key throws; the exception is logged and the
			// loop moves to the next key.
			bool ok = true;
			foreach (TRegKey x in root.ToRegKeyList((string)RegPath_Options)) {
				try {
					// OpenOrCreateKey means a missing Options key is created before the entry is
					// written.
					using (RegistryKey key = x.OpenOrCreateKey()) {
						// A key-level false ends the whole call at once, leaving later keys in the
						// list unvisited.
						if (!AppendOpenValue(key, filePath)) {
							return false;
						}
					}
				}
				catch (Exception ex) {
					Log.Write(ex);
					ok = false;
				}
			}
			return ok;
		}
		// .........................................................................
		public static bool
		DeleteOpenValue(TRegRoot root, string fileNameOrPath) {
			foreach (TRegKey x in root.ToRegKeyList((string)RegPath_Options)) {
				try {
					// Opened for writing because the key-level delete rewrites the values; a key
					// that comes back null is skipped.
					using (RegistryKey key = x.OpenKey(writable: true)) {
						if (key != null) {
							DeleteOpenValue(key, fileNameOrPath);
						}
					}
				}
				catch (Exception ex) {
					Log.Write(ex);
				}
			}
			// The result ignores how many entries were removed: it searches again and is true
			// whenever no matching entry remains, including when none existed to begin with.
			return !ContainsOpenValue(root, fileNameOrPath);
		}
		// .........................................................................
		public static string
		FindOpenValue(TRegRoot root, string fileNameOrPath, bool extractPath = false) {
			// Keys are searched in the order ToRegKeyList gives them and the first match wins.
			foreach (TRegKey x in root.ToRegKeyList((string)RegPath_Options)) {
				try {
					// This is a read-only search, so it opens the key with writable: false.
					using (RegistryKey key = x.OpenKey(writable: false)) {
						string path = FindOpenValue(key, fileNameOrPath, extractPath);
						if (path != null) {
							return path;
						}
					}
				}
				catch (Exception ex) {
					Log.Write(ex);
				}
			}
			return null;
		}
		// .........................................................................
		public static bool
		ContainsOpenValue(TRegRoot root, string fileNameOrPath) {
			return FindOpenValue(root, fileNameOrPath) != null;
		}
		#endregion

		#region Key Variant
		// .........................................................................
		public static bool
		AppendOpenValue(RegistryKey key, string filePath) {

			// Only OPEN* names holding string values are read, in the order GetValueNames returns
			// them.
			string[] values = readOpenValues(key);
			List<string> list = new List<string>();
			foreach (string value in values) {
				// An existing entry for the same file name is dropped, so re-adding a file from
				// another folder replaces its old entry instead of duplicating it.
				if (!isFileNameMatch(value, filePath)) {
					list.Add(value);
				}
			}
			string value_filePath = quote(filePath);
			// The new entry always goes last, e.g. OPEN="a.xll" and OPEN1="b.xll" plus C:\x\b.xll
			// gives OPEN="a.xll" and OPEN1="C:\x\b.xll".
			list.Add(value_filePath);
			// Old names are removed before writing so the list is renumbered from OPEN with no
			// gaps or leftover higher-numbered names.
			if (values.Length != 0) {
				deleteAllOpenValues(key);
			}
			// writeOpenValues returns true unconditionally; a SetValue failure surfaces as an
			// exception, which the root-level caller catches and logs.
			return writeOpenValues(key, list.ToArray());
		}
		// .........................................................................
		public static bool
		DeleteOpenValue(RegistryKey key, string fileNameOrPath) {
			string[] values = readOpenValues(key);
			List<string> list = new List<string>();
			foreach (string value in values) {
				if (!isFileNameMatch(value, fileNameOrPath)) {
					list.Add(value);
				}
			}
			// Counts the entries filtered out; the key is rewritten only when at least one went,
			// e.g. OPEN, OPEN1, OPEN2 with OPEN1 matching becomes OPEN and OPEN1, the latter
			// holding the former OPEN2.
			int nRemoved = values.Length - list.Count;
			if (nRemoved > 0) {
				deleteAllOpenValues(key);
				writeOpenValues(key, list.ToArray());
			}
			return nRemoved > 0;
		}
		// .........................................................................
		public static string
		FindOpenValue(RegistryKey key, string fileNameOrPath, bool extractPath = false) {
			string[] values = readOpenValues(key);
			foreach (string value in values) {
				if (isFileNameMatch(value, fileNameOrPath)) {
					// With extractPath false the stored text comes back as is, switch and quotes
					// included; otherwise /R "C:\a b\x.xll" gives C:\a b\x.xll.
					if (!extractPath) {
						return value;
					}
					else {
						return extractFilePath(value);
					}
				}
			}
			return null;
		}
		// .........................................................................
		public static bool
		ContainsOpenValue(RegistryKey key, string fileNameOrPath) {
			return FindOpenValue(key, fileNameOrPath) != null;
		}

		#endregion
		#region Logging
		// .........................................................................
		public static void
		LogOpenValues(params string[] fileNameOrPathList) {
			// Read-only pass over the current-user keys; keys that cannot be opened are skipped.
			TRegRoot root = new TRegRoot(TRegHive.CU, TRegView.X6432);
			foreach (TRegKey keyW in root.ToRegKeyList((string)RegPath_Options)) {
				using (RegistryKey key = keyW.OpenKey(writable: false)) {
					if (key == null) {
						continue;
					}
					using (Log.GetAutoBlock(keyW.ToString())) {
						string[] names = readOpenNames(key);
						string[] values = readOpenValues(key);
						// Names and values are paired by position, and the loop stops at the
						// shorter array.
						for (int ii=0; ii<names.Length && ii<values.Length; ii++) {
							// Writes only entries whose file name matches one of the given names
							// or paths; /A entries never match.
							if (isFileNameMatch(values[ii], fileNameOrPathList)) {
								Log.Write(names[ii] + " => " + values[ii]);
							}
						}
					}
				}
			}
		}
		// .........................................................................
		public static void
		LogOpenValues() {
			TRegRoot root = new TRegRoot(TRegHive.CU, TRegView.X6432);
			foreach (TRegKey keyW in root.ToRegKeyList((string)RegPath_Options)) {
				using (RegistryKey key = keyW.OpenKey(writable: false)) { 
					if (key == null) {
						continue;
					}
					using (Log.GetAutoBlock(keyW.ToString())) {
						string[] names = readOpenNames(key);
						string[] values = readOpenValues(key);
						for (int ii=0; ii<names.Length && ii<values.Length; ii++) {
							Log.Write(names[ii] + " => " + values[ii]);
						}
					}
				}
			}
		}
		#endregion
		#region Private Impl
		// .........................................................................
		//							DELETE LOGIC
		// .........................................................................
		private static void
		deleteAllOpenValues(RegistryKey key) {
			// Deletes every OPEN* name, whatever its value kind, ahead of a full rewrite.
			deleteNames(key, readOpenNames(key));
		}
		// .........................................................................
		private static void
		deleteNames(RegistryKey key, params string[] names) {
			foreach (string name in names) {
				key.DeleteValue(name);
			}
		}
		// .........................................................................
		//							READ VALUES
		// .........................................................................
		private static string[]
		readOpenNames(RegistryKey key) {
			List<string> list = new List<string>();
			foreach (string name in key.GetValueNames()) {
				// Case-insensitive prefix test, so open, Open3 or any name beginning with those
				// four letters counts.
				if (isOpenName(name)) {
					list.Add(name);
				}
			}
			return list.ToArray();
		}
		// .........................................................................
		private static string[]
		readOpenValues(RegistryKey key, bool extractPaths = false) {
			string[] names = readOpenNames(key);
			List<string> list = new List<string>();
			foreach (string name in names) {
				// Values of other kinds under OPEN* names are skipped, so this array can be
				// shorter than readOpenNames.
				if (key.GetValueKind(name) == RegistryValueKind.String) {
					string value = key.GetValue(name) as string;
					if (extractPaths) {
						value = extractFilePath(value);
					}
					list.Add(value);
				}
			}
			return list.ToArray();
		}
		// .........................................................................
		private static bool
		writeOpenValues(RegistryKey key, params string[] values) {
			for (int ii=0; ii<values.Length; ii++) {
				// Names come from position, not from the original entries: index 0 is OPEN, index
				// 2 is OPEN2.
				string name = getOpenName(ii);
				string value = autoQuote(values[ii]);
				key.SetValue(name, value);
			}
			return true;
		}
		// .........................................................................
		private static string
		getOpenName(int index) {
			return index == 0 ? 
				"OPEN" : 
				string.Format("OPEN{0}", index);
		}
		// .........................................................................
		private static int
		getOpenIndex(string name) {
			// Inverse of getOpenName: OPEN gives 0, OPEN12 gives 12, and OPENX or a name without
			// the prefix gives -1.
			if (!isOpenName(name)) {
				return -1;
			}
			// Four is the length of the OPEN prefix already confirmed by isOpenName.
			string tail = name.Substring(4);
			if (tail.Length == 0) {
				return 0;
			}
			int index;
			if (!int.TryParse(tail, out index)) {
				return -1;
			}
			return index;
		}
		// .........................................................................
		private static bool
		isOpenName(string name) {
			return name.StartsWith("OPEN", StringComparison.InvariantCultureIgnoreCase );
		}
		// .........................................................................
		private static bool
		isQuoted(string s) {
			// Needs a quote at both ends; a lone " counts as quoted, because it both starts and
			// ends with that character.
			return s.StartsWith("\"") && s.EndsWith("\"");
		}
		// .........................................................................
		private static string
		quote(string s) {
			// Already-quoted text is returned unchanged, so quoting a stored value again does not
			// double its quotes.
			return isQuoted(s) ? s : '\"' + s + '\"';
		}
		// .........................................................................
		private static string
		unquote(string s) {
			// Trim strips every leading and trailing quote character, not just one pair.
			return isQuoted(s) ? s.Trim('"') : s;
		}
		// .........................................................................
		private static string
		unquoteExt(string s) {
			// /R D:\path\to\plain_file_name.xll
			// /R "\\remote share path\file name.xll"
			if (string.IsNullOrWhiteSpace(s)) {
				return string.Empty;
			}
			s = s.Trim();
			// Takes the trimmed text between the first quote and the last quote after it, so "D:\x
			// y.xll" gives D:\x y.xll; with no quote, or only one, the trimmed input is returned.
			int iquote = s.IndexOf('"');
			if (iquote >= 0) {
				string rest = s.Substring(iquote + 1);
				int unq = rest.LastIndexOf('"');
				if (unq >= 0) {
					string path = rest.Substring(0, unq).Trim();
					return path;
				}
			}
			return s;
		}
		// .........................................................................
		private static bool
		startsWithSlashA(string s) {
			return s.StartsWith("/A", StringComparison.InvariantCultureIgnoreCase);
		}
		// .........................................................................
		private static bool
		startsWithSlashR(string s) {
			return s.StartsWith("/R", StringComparison.InvariantCultureIgnoreCase);
		}
		// .........................................................................
		private static string
		trimSlashR(string s) {
			if (string.IsNullOrWhiteSpace(s)) {
				return string.Empty;
			}
			s = s.Trim();
			// Strips leading two-character switches repeatedly, so /R x.xll and /R /A x.xll both
			// give x.xll; the length check stops a lone / from being cut past its end.
			while (s.StartsWith("/") && s.Length >= 2) {
				s = s.Substring(2).Trim();
			}
			return s;
		}
		// .........................................................................
		private static string
		autoQuote(string s) {
			// Entries carrying a /R or /A switch are written exactly as read; everything else is
			// wrapped in quotes.
			if (startsWithSlashR(s)) {
				// JUST LEAVE IT ALONE
				return s;
			}
			if (startsWithSlashA(s)) {
				// 	"/A OLE_COMMUNICATION.XLL"
				return s;
			}
			return quote(s);
		}
		// .........................................................................
		//							Find,  LIB NAME ~ OPEN VALUE
		// .........................................................................
		private static bool
		isFileNameMatch(string openValue, IEnumerable<string> filePathList) {
			// True as soon as any candidate matches; an empty list gives false.
			foreach (string filePath in filePathList) {
				if (isFileNameMatch(openValue, filePath)) {
					return true;
				}
			}
			return false;
		}
		// .........................................................................
		private static bool
		isFileNameMatch(string openValue, string filePath) {
			// /A entries are excluded from every match, so appends and deletes keep them and
			// lookups never return them.
			if (startsWithSlashA(openValue)) {
				return false;
			}
			string fn = extractFileName(openValue);
			try {
				// Only the file-name part of the argument is compared, ignoring case, so addin.xll
				// matches /R "D:\any\ADDIN.xll".
				string fn2 = Path.GetFileName(filePath);
				return string.Compare(fn, fn2, ignoreCase: true) == 0;
			}
			catch {
				return false;
			}
		}
		// .........................................................................
		private static string
		extractFileName(string openValue) {
			string path = extractFilePath(openValue);
			try {
				return Path.GetFileName(path);
			}
			catch {
				return string.Empty;
			}
		}
		// .........................................................................
		private static string
		extractFilePath(string openValue) {
			// Switches are stripped first so an unquoted /R D:\x.xll still yields D:\x.xll, since
			// unquoteExt only removes quotes.
			return unquoteExt(trimSlashR(openValue));
		}
		#endregion
	}//end XLLUtil class
}
