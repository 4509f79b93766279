/*
 * Describes Windows user profiles listed as subkeys of HKLM\SOFTWARE\Microsoft\Windows
 * NT\CurrentVersion\ProfileList, read through the LM32 registry view. An instance wraps one
 * profile key, a SID string with any .bak suffix removed. On each access it resolves the folder
 * from ProfileImagePath, the NTUSER.DAT path, a user name taken from the folder name, and whether
 * the key from TRegKey.GetUser32 can be read or written. Static helpers list the subkeys that
 * parse as account SIDs, build instances from them and log them; UserCount, the length of that
 * list, is what XLLUtil checks before writing all-users entries. The current user's SID is read
 * once by the static constructor and cached for comparisons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using CU.Logger;


namespace CU.RegUtil {
	// ---------------------------------------------------------------------------
	// WindowsProfile ------------------------------------------------------------
	// ---------------------------------------------------------------------------
	internal class
	WindowsProfile
	// ---------------------------------------------------------------------------
	{
		// .........................................................................
		public WindowsProfile(
			string profileKey
		) {
			// Both forms are kept: the key as given, and a trimmed one used for every lookup, so a
			// key ending in .bak is looked up without those four characters.
			this.OriginalProfileKey = profileKey;
			this.TrimmedProfileKey = trimBakFromProfileKey(profileKey);
		}


		public readonly string OriginalProfileKey;
		public readonly string TrimmedProfileKey;
		// .........................................................................
		public string ProfileKey {
			get { return TrimmedProfileKey; }
		}
		// .........................................................................
		public bool IsAccount {
			get { return IsAccountSid(ProfileKey); }
		}
		// .........................................................................
		public string Dir {
			get { return GetDirFor(ProfileKey); }
		}
		// .........................................................................
		public string File {
			get { return GetFileFor(ProfileKey); }
		}
		// .........................................................................
		public string UserName {
			get {
				// The trailing backslash is trimmed so GetFileName returns the last folder, e.g.
				// C:\Users\User1\ gives User1; a null Dir yields null.
				string str = Path.GetFileName(Dir?.TrimEnd('\\'));
				return str;
			}
		}
		// .........................................................................
		public bool CanRead {
			get { return CanReadFor(ProfileKey); }
		}
		// .........................................................................
		public bool CanWrite {
			get { return CanWriteFor(ProfileKey); }
		}
		// .........................................................................
		public bool IsAvailable {
			get {
				return TRegUserHiveLoader.IsAvailable(ProfileKey);
			}
		}
		// .........................................................................
		public bool IsCurrentUser {
			get { return IsCurrentUserSid(ProfileKey); }
		}
		// .........................................................................
		public bool LoadHive() {
			return TRegUserHiveLoader.Load(ProfileKey);
		}
		// .........................................................................
		public bool UnloadHive() {
			return TRegUserHiveLoader.Unload(ProfileKey);
		}
		// .........................................................................
		public static bool IsAccountSid(string profileKey) {
			try {
				// The constructor throws for text that is not SID syntax, such as a key still
				// ending in .bak; the exception is logged and the result is false.
				SecurityIdentifier sid = new SecurityIdentifier(profileKey);
				// True for domain and local account SIDs, so built-in service profiles such as
				// LocalSystem (S-1-5-18) are left out.
				return sid.IsAccountSid();
			}
			catch (Exception ex) {
				string str = profileKey == null ? "null" : profileKey;
				using (Log.GetAutoBlock("SecurityIdentifier ctor exception for profile key " + str)) {
					Log.Write(ex);
				}
			}
			return false;
		}
		// .........................................................................
		public static bool IsCurrentUserSid(string profileKey) {
			// Ordinal, case-sensitive comparison with the cached SID string.
			return string.Equals(profileKey, CurrentProfileKey);
		}
		// .........................................................................
		public static string[] GetProfileKeys(
			bool excludeCurrentUser = false
		) {
			List<string> list = new List<string>();
			TRegKey key = GetProfileListKey();
			// Only subkeys that parse as account SIDs are kept; each name that fails the parse
			// also writes a logged exception.
			foreach (string subkey in key.GetSubKeyNames()) {
				if (IsAccountSid(subkey)) {
					if (!excludeCurrentUser || !IsCurrentUserSid(subkey)) {
						list.Add(subkey);
					}
				}
			}
			return list.ToArray();
		}
		// .........................................................................
		public static int UserCount {
			get {
				// Recomputed from the registry on every access and includes the current user, so 1
				// means a single account profile is listed.
				int n = GetProfileKeys().Length;
				return n;
			}
		}
		// .........................................................................
		public static string[] GetUserNamesFor(
			IEnumerable<string> profileKeys
		) {
			List<string> list = new List<string>();
			foreach (WindowsProfile profile in GetFor(profileKeys)) {
				list.Add(profile.UserName);
			}
			return list.ToArray();
		}
		// .........................................................................
		public static string[] GetAllUserNames() {
			string[] names = GetUserNamesFor(GetProfileKeys());
			return names;
		}
		// .........................................................................
		public static WindowsProfile[] GetFor(
			IEnumerable<string> profileKeys
		) {
			List<WindowsProfile> list = new List<WindowsProfile>();
			foreach (string profileKey in profileKeys) {
				list.Add(new WindowsProfile(profileKey));
			}
			return list.ToArray();
		}
		// .........................................................................
		public static WindowsProfile[] GetAll() {
			return GetFor(GetProfileKeys());
		}
		// .........................................................................
		public static WindowsProfile GetCurrent() {
			return new WindowsProfile(CurrentProfileKey);
		}
		// .........................................................................
		public static WindowsProfile[] GetOtherUsers() {
			return GetFor(GetProfileKeys(excludeCurrentUser: true));
		}
		// .........................................................................
		public void LogInstance() {
			using (Log.GetAutoBlock(ProfileKey)) {
				Log.Write("ProfileKey   : " + ProfileKey);
				Log.Write("UserName     : " + UserName);
				Log.Write($"IsCurrentUser: {IsCurrentUser}");
				Log.Write("File         : " + File);
				Log.Write($"CanRead      : {CanRead}");
				Log.Write($"CanWrite     : {CanWrite}");
				// The IsLoaded label reports IsAvailable.
				Log.Write($"IsLoaded     : {IsAvailable}");
			}
		}
		// .........................................................................
		public static void LogFor(
			IEnumerable<string> profileKeys,
			string title = "Windows Profiles"
		) {
			WindowsProfile[] profiles = GetFor(profileKeys);
			using (Log.GetAutoBlock(title)) {
				foreach (WindowsProfile profile in profiles) {
					profile.LogInstance();
				}
			}
		}
		// .........................................................................
		public static void LogAll(string title = "Windows Profiles") {
			LogFor(GetProfileKeys(), title);
		}
		// .........................................................................
		static TRegKey GetProfileListKey() {
			TRegKey key =
				TRegKey.LM32.GetChild("SOFTWARE", "Microsoft", "Windows NT", "CurrentVersion", "ProfileList");
			return key;
		}
		// .........................................................................
		public static void LogProfileKeyList() {
			LogList("ProfileKeyList", GetProfileKeys());
		}
		// .........................................................................
		public static string[] GetUserEntries() {
			TRegKey key = TRegKey.USERS32;
			// Returns the same TRegKey.USERS32 subkey list as GetUsersKeyList.
			return key.GetSubKeyNames();
		}
		// .........................................................................
		public static void LogUserEntries() {
			using (Log.GetAutoBlock("UserEntries")) {
				foreach (string entry in GetUserEntries()) {
					Log.Write(entry);
				}
			}
		}
		// .........................................................................
		public static string GetDirFor(string profileKey) {
			TRegKey key = GetProfileListKey();
			// The as-cast yields null when ProfileImagePath is missing or not a string.
			string dir = key.GetChild(profileKey).GetValue("ProfileImagePath") as string;
			return dir;
		}
		// .........................................................................
		public static string GetFileFor(string profileKey) {
			// Path.Combine throws ArgumentNullException when GetDirFor returns null, so File needs
			// a profile with ProfileImagePath set.
			string file = Path.Combine(GetDirFor(profileKey), "NTUSER.DAT");
			return file;
		}
		// .........................................................................
		public static bool IsFileLoadedFor(string profileKey) {
			TRegKey key = TRegKey.GetUser32(profileKey);
			return key.KeyExists();
		}
		// .........................................................................
		public static string GetClassesDirFor(string profileKey) {
			string file = Path.Combine(GetDirFor(profileKey), @"AppData\Local\Microsoft\Windows");
			return file;
		}
		// .........................................................................
		public static string GetClassesFileFor(string profileKey) {
			string file = Path.Combine(GetClassesDirFor(profileKey), "USRCLASS.DAT");
			return file;
		}
		// .........................................................................
		public static string[] GetDirList() {
			List<string> list = new List<string>();
			foreach (string profileKey in GetProfileKeys()) {
				string dir = GetDirFor(profileKey);
				// Profiles without a string ProfileImagePath are left out, so this list can be
				// shorter than GetProfileKeys.
				if (dir != null) {
					list.Add(dir);
				}
			}
			return list.ToArray();
		}
		// .........................................................................
		public static void LogDirList() {
			LogList("WindowsProfile.DirList", GetDirList());
		}
		// .........................................................................
		public static string[] GetUsersKeyList() {
			TRegKey key = TRegKey.USERS32;
			return key.GetSubKeyNames();
		}
		// .........................................................................
		public static void LogUsersKeyList() {
			LogList("HKU.KeyList", GetUsersKeyList());
		}
		// .........................................................................
		public static bool CanReadFor(string profileKey) {
			TRegKey key = TRegKey.GetUser32(profileKey);
			return key.CanRead;
		}
		// .........................................................................
		public static bool CanWriteFor(string profileKey) {
			TRegKey key = TRegKey.GetUser32(profileKey);
			return key.CanWrite;
		}
		// .........................................................................
		public static bool IsAdminUser {
			get {
				// Evaluated on each access; under UAC an administrator's non-elevated token
				// reports false for the Administrator role.
				return checkIsAdminUser();
			}
		}
		// .........................................................................
		public static string CurrentProfileKey {
			get {
				// Null when the static constructor could not read the current identity.
				return ourCurrentUserProfileKey;
			}
		}


		static WindowsProfile() {
			// Runs once, before the first use of any static member, so the cached SID stays fixed
			// for the life of the process.
			ourCurrentUserProfileKey = getCurrentProfileKey();
		}

		private static string getCurrentProfileKey() {
			try {
				using (var identity = WindowsIdentity.GetCurrent()) {
					// The user's SID in its S-1-... text form, the same form as the ProfileList
					// subkey names it is compared with.
					return identity.User.ToString();
				}
			}
			catch (Exception ex) {
				Log.Write(ex);
				return null;
			}
		}

		private static bool checkIsAdminUser() {
			try {
				using (var identity = WindowsIdentity.GetCurrent()) {
					var principal = new WindowsPrincipal(identity);
					return principal.IsInRole(WindowsBuiltInRole.Administrator);
				}
			}
			catch (Exception ex) {
				LogDebug.Write(ex);
				return false;
			}
		}
		// .........................................................................
		static void LogList(string name, IEnumerable<string> list) {
			using (Log.GetAutoBlock(name)) {
				foreach (string s in list) {
					Log.Write(s);
				}
			}
		}
		// .........................................................................
		private static string trimBakFromProfileKey(string profileKey) {
			StrView sv = new StrView(profileKey);
			// TrimRight(4) drops the four characters of .bak; keys without the suffix are returned
			// unchanged.
			if (sv.EndsWith(".bak", true)) {
				return sv.TrimRight(4).ToString();
			}
			return profileKey;
		}
		// .........................................................................
		private static string ourCurrentUserProfileKey;
	}
	// ---------------------------------------------------------------------------
	// end WindowsProfile --------------------------------------------------------
	// ---------------------------------------------------------------------------
}
