/*
 * Mounts the registry hives of Windows profiles that are not currently readable under HKEY_USERS,
 * and unmounts them again. Each load and unload runs inside a TRegPrivilege scope and calls
 * RegLoadKey or RegUnLoadKey on the HKEY_USERS base key, with the profile key as the subkey name.
 * An instance loads every missing hive in its constructor and remembers only the ones it loaded.
 * Disposing it, best through using, unloads exactly those hives and leaves any that were already
 * present.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using CU.Logger;
namespace CU.RegUtil
{
    internal class TRegUserHiveLoader : IDisposable
    {
        // The strings array corresponds to keys in the forked user hives.
        // This array is not empty iff at least one forked hive is loaded.
        private string[] myLoadedProfileKeys = null;

        /// <summary>
        /// Each returns a Win32 error code, and Load and Unload treat only 0 as success.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)] static extern int RegLoadKey(IntPtr hKey, string lpSubKey, string lpFile);
        [DllImport("advapi32.dll", SetLastError = true)] static extern int RegSaveKey(IntPtr hKey, string lpFile, uint securityAttrPtr = 0);
        [DllImport("advapi32.dll", SetLastError = true)] static extern int RegUnLoadKey(IntPtr hKey, string lpSubKey);

        // Constructor 

        public TRegUserHiveLoader()
        {
            // Holds only the keys this call actually mounted; the array is empty, not null, when
            // none were mounted.
            myLoadedProfileKeys = LoadMissingUserHives();
        }

        public void Dispose()
        {
            // Clearing the field after unloading makes a second Dispose do nothing; keys that fail
            // to unload are still dropped from the list.
            if (myLoadedProfileKeys != null)
            {
                UnloadList(myLoadedProfileKeys);
                myLoadedProfileKeys = null;
            }
        }

        // Static methods

        public static string[] GetProfileKeyList()
        {
            return WindowsProfile.GetProfileKeys(false);
        }
        public static bool IsAvailable(string profileKey)
        {
            return WindowsProfile.CanReadFor(profileKey);
        }
        public static bool AreAvailable(IEnumerable<string> profileKeys)
        {
            // Stops at the first unreadable key; an empty sequence gives true.
            foreach (var key in profileKeys)
            {
                if (!IsAvailable(key))
                {
                    return false;
                }
            }
            return true;
        }
        public static bool Load(string profileKey)
        {
            using (new TRegPrivilege())
            {
                try
                {
                    // The hive file is mounted under HKEY_USERS at a subkey named by profileKey,
                    // the same name that IsAvailable and Unload use.
                    string file = WindowsProfile.GetFileFor(profileKey);
                    IntPtr hKey = RegistryKey.OpenBaseKey(RegistryHive.Users, RegistryView.Default).Handle.DangerousGetHandle();
                    // A nonzero error code returns false without logging; only thrown exceptions
                    // are logged.
                    return RegLoadKey(hKey, profileKey, file) == 0;
                }
                catch (Exception ex)
                {
                    // Usually access denied
                    Log.Write(ex);
                    return false;
                }
            }
        }
        public static bool Unload(string profileKey)
        {
            using (new TRegPrivilege())
            {
                try
                {
                    // RegUnLoadKey returns ERROR_SUCCESS (same as NO_ERROR) on success but
                    // even upon success of the operation the handle is still open; so CLOSE IT.
                    RegistryKey hKeyBase = RegistryKey.OpenBaseKey(RegistryHive.Users, RegistryView.Default);
                    // The handle is read before the key is closed on the next line, because
                    // RegUnLoadKey needs it open.
                    int result = RegUnLoadKey(hKeyBase.Handle.DangerousGetHandle(), profileKey);
                    hKeyBase.Close();
                    return result == 0;
                }
                catch (Exception ex)
                {
                    // Usually access denied
                    Log.Write(ex);
                    return false;
                }
            }
        }
        public static string[] LoadList(IEnumerable<string> profileKeys)
        {
            using (new TRegPrivilege())
            {
                var loadedKeys = new List<string>();
                foreach (string key in profileKeys)
                {
                    // The short-circuit order matters: Load runs only for keys that are not
                    // already readable, so hives mounted elsewhere are neither loaded twice nor
                    // reported as loaded here.
                    if (!IsAvailable(key) && Load(key))
                    {
                        loadedKeys.Add(key);
                    }
                }
                return loadedKeys.ToArray();
            }
        }
        public static string[] UnloadList(IEnumerable<string> profileKeys)
        {
            using (new TRegPrivilege())
            {
                var unloadedKeys = new List<string>();
                foreach (string key in profileKeys)
                {
                    // Every key is attempted even after a failure, and the result lists only the
                    // successes.
                    if (Unload(key))
                    {
                        unloadedKeys.Add(key);
                    }
                }
                return unloadedKeys.ToArray();
            }
        }
        public static string[] LoadMissingUserHives()
        {
            using (new TRegPrivilege())
            {
                var loadedKeys = new List<string>();
                foreach (WindowsProfile profile in WindowsProfile.GetAll())
                {
                    string key = profile.ProfileKey;
                    // Same rule as in LoadList, applied to every profile that
                    // WindowsProfile.GetAll reports.
                    if (!IsAvailable(key) && Load(key))
                    {
                        loadedKeys.Add(key);
                    }
                }
                return loadedKeys.ToArray();
            }
        }
        public static string[] UnloadOtherUserHives()
        {
            using (new TRegPrivilege())
            {
                var unloadedKeys = new List<string>();
                foreach (WindowsProfile profile in WindowsProfile.GetAll())
                {
                    // Skips profiles that are not accounts, and skips the current user, whose hive
                    // is left mounted.
                    if (profile.IsAccount && !profile.IsCurrentUser)
                    {
                        string key = profile.ProfileKey;
                        // Unlike Dispose, this unloads any readable hive of those profiles,
                        // including hives this class did not load.
                        if (IsAvailable(key) && Unload(key))
                        {
                            unloadedKeys.Add(key);
                        }
                    }
                }
                return unloadedKeys.ToArray();
            }
        }
    }
}
