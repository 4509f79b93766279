/*
 * Writes and removes an installer command in a current-user registry key. Both methods open the
 * same subkey for writing and touch the same named value. Both return false instead of throwing.
 */
using System;

using Microsoft.Win32;

using System.Security.AccessControl;
using System.Security.Principal;

namespace CommonUtility
{
    public static class AutoUpgradeManagerRunOnce
    {
        public static bool DeleteRunOnceRegistry()
        {
            try
            {
                var registryKey = Registry.CurrentUser.OpenSubKey(AutoUpgradeManagerSettings.REG_RUN_ONCE, true);
                if (registryKey != null)
                {
                    // DeleteValue throws when the value is absent, and the catch turns that into
                    // false. So false means either the key or the value was missing.
                    registryKey.DeleteValue(AutoUpgradeManagerSettings.REG_RUN_ONCE_INSTALLER_KEY);
                    registryKey.Close();
                    return true;
                }
                return false;
            }
            catch (Exception) { return false; }
        }

        public static bool CreateOrUpdateRunOnceRegistry(string installerPath)
        {
            try
            {
                var registryKey = Registry.CurrentUser.OpenSubKey(AutoUpgradeManagerSettings.REG_RUN_ONCE, true);
                if (registryKey == null)
                {
                    registryKey = Registry.CurrentUser.CreateSubKey(AutoUpgradeManagerSettings.REG_RUN_ONCE);
                }
                // The path is trimmed and quoted so spaces stay inside one argument, e.g. " C:\A
                // B\setup.exe" becomes "\"C:\A B\setup.exe\" /q"; a null path throws and yields
                // false.
                registryKey.SetValue(AutoUpgradeManagerSettings.REG_RUN_ONCE_INSTALLER_KEY, $"\"{installerPath.Trim()}\" /q");
                registryKey.Close();
                return true;
            }
            catch (Exception) { return false; }
        }
    }
}
