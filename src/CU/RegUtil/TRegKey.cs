/*
 * Locates a registry key by view, hive and relative path, and wraps Microsoft.Win32.RegistryKey
 * access so callers get null, false or an empty array instead of exceptions, which are written to
 * a log. A TRegKey only describes a location and holds no open handle: each operation opens the
 * key, works on it and disposes it before returning. OpenBaseKey, OpenKey, OpenOrCreateKey and
 * their subkey forms hand out an open RegistryKey, and the caller must dispose it. Parent and
 * child keys are new instances built on the path.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using ACU = CU;

namespace CU.RegUtil
{
    public partial class TRegKey
    {
        /// <summary>
        /// Shared result for failed name listings, so callers can enumerate without null checks.
        /// </summary>
        private static readonly string[] EmptyStringArray = new string[0];

        public readonly RegistryView View;

        public readonly RegistryHive Hive;

        public readonly TRegPath RegPath;

        /// <summary>
        /// Segments are joined with backslashes and null or empty ones are dropped, so ("Software",
        /// "", "A") gives "Software\A".
        /// </summary>
        public TRegKey(RegistryView view, RegistryHive hive, params string[] paths)
        {
            View = view;
            Hive = hive;
            RegPath = new TRegPath(paths);
        }
        public TRegKey(RegistryHive hive, params string[] paths)
        {
            View = RegistryView.Default;
            Hive = hive;
            RegPath = new TRegPath(paths);
        }
        /// <summary>
        /// Takes the parent's view and hive and appends the segments to its path.
        /// </summary>
        public TRegKey(TRegKey parent, params string[] subPaths)
        {
            View = parent.View;
            Hive = parent.Hive;
            RegPath = parent.RegPath.GetChild(subPaths);
        }

        public bool IsRoot { get { return RegPath.IsEmpty; } }
        public bool HasParent { get { return !RegPath.IsEmpty; } }

        /// <summary>
        /// Returns null at the hive root; otherwise drops the last segment, so "Software\A\B" gives
        /// "Software\A" and "Software" gives the root.
        /// </summary>
        public TRegKey GetParent()
        {
            if (IsRoot)
                return null;

            return new TRegKey(View, Hive, RegPath.GetParent());
        }
        public TRegKey GetChild(params string[] subKeys)
        {
            return new TRegKey(View, Hive, RegPath.GetChild(subKeys));
        }
        /// <summary>
        /// Any failure to open the hive is written to the debug log and turned into null.
        /// </summary>
        public RegistryKey OpenBaseKey()
        {
            try
            {
                return RegistryKey.OpenBaseKey(Hive, View);
            }
            catch (Exception ex)
            {
                ACU.Logger.LogDebug.Write(ex);
                return null;
            }
        }
        public RegistryKey OpenKey(bool writable = false)
        {
            try
            {
                var keyBase = OpenBaseKey();
                if (keyBase == null)
                    return null;

                // With an empty path the hive key itself is returned, so it passes to the caller
                // and must not be disposed here.
                if (RegPath.IsEmpty)
                    return keyBase;

                // The base key is no longer needed once the subkey is opened; OpenSubKey returns
                // null for a missing path, and that null is passed on.
                var keySub = keyBase.OpenSubKey(RegPath, writable);
                keyBase.Dispose();

                return keySub;
            }
            catch (Exception ex)
            {
                ACU.Logger.LogDebug.Write(ex);
                return null;
            }
        }
        /// <summary>
        /// Opens the key for writing, or creates it level by level. Example: for "Software\A\B"
        /// where only "Software" exists, the recursion reaches "Software", opens it writable,
        /// creates "A", then creates "B" under it. Each intermediate parent handle is disposed
        /// after its child is made, and only the final key is returned.
        /// </summary>
        public RegistryKey OpenOrCreateKey()
        {
            var key = OpenKey(true);
            if (key != null)
                return key;

            var parent = GetParent();
            // At the hive root there is no parent to create from, so a root that can't be opened
            // writable fails.
            if (parent == null)
                return null;

            using (var keyParent = parent.OpenOrCreateKey())
            {
                if (keyParent == null)
                    return null;

                try
                {
                    // CreateSubKey opens the leaf if it already exists and creates it otherwise,
                    // returning it writable.
                    key = keyParent.CreateSubKey(RegPath.Leaf);
                    return key;
                }
                catch (Exception ex)
                {
                    ACU.Logger.LogDebug.Write(ex);
                    return null;
                }
            }
        }
        public RegistryKey OpenSubKey(string subKey, bool writable = false)
        {
            return GetChild(subKey).OpenKey(writable);
        }
        public RegistryKey OpenOrCreateSubKey(string subKey)
        {
            return GetChild(subKey).OpenOrCreateKey();
        }

        public bool TestOpenKey(bool writable)
        {
            using (var key = OpenKey(writable))
            {
                return (key != null);
            }
        }
        /// <summary>
        /// Opens the key directly rather than through OpenBaseKey so exceptions reach the handlers
        /// below. Only access-denied and security exceptions give true; the key opening, being
        /// missing, or failing any other way gives false.
        /// </summary>
        public bool TestPermissionIssue(bool writable)
        {
            try
            {
                using (var keyBase = RegistryKey.OpenBaseKey(Hive, View))
                {
                    using (var keySub = keyBase.OpenSubKey(RegPath, writable))
                    {
                        return false;
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
            catch (System.Security.SecurityException)
            {
                return true;
            }
            catch
            {
                return false;
            }
        }
        public void LogIfPermissionIssue(bool writable = false)
        {
            if (TestPermissionIssue(writable))
            {
                var strRW = writable ? "Write" : "Read";
                ACU.Logger.Log.Write($"{strRW} permission issue for {RegPath}");
            }
        }

        /// <summary>
        /// Existence means the key opens read-only, so a key that is present but unreadable counts
        /// as missing; CanRead gives the same answer.
        /// </summary>
        public bool KeyExists()
        {
            return TestOpenKey(false);
        }
        public bool CanRead { get { return TestOpenKey(false); } }
        public bool CanWrite { get { return TestOpenKey(true); } }

        /// <summary>
        /// Removes the key and its whole subtree through its parent. Fails for a missing key, for
        /// the hive root since it has no parent, or when the parent can't be opened for writing.
        /// </summary>
        public bool DeleteKey()
        {
            if (!KeyExists())
                return false;

            var parent = GetParent();
            if (parent == null)
                return false;

            using (var keyParent = parent.OpenKey(true))
            {
                if (keyParent == null)
                    return false;

                try
                {
                    keyParent.DeleteSubKeyTree(RegPath.Leaf);
                    return true;
                }
                catch (Exception ex)
                {
                    ACU.Logger.LogDebug.Write(ex);
                    return false;
                }
            }
        }
        /// <summary>
        /// Wipes any existing key first, so the result has no values or subkeys. The return reports
        /// only whether the key could be opened or created afterwards, not whether the delete
        /// succeeded.
        /// </summary>
        public bool CreateEmptyKey()
        {
            DeleteKey();

            using (var key = OpenOrCreateKey())
            {
                return (key != null);
            }
        }
        /// <summary>
        /// A missing or unreadable key gives the shared empty array.
        /// </summary>
        public string[] GetSubKeyNames()
        {
            using (var key = OpenKey())
            {
                if (key == null)
                    return EmptyStringArray;

                try
                {
                    return key.GetSubKeyNames();
                }
                catch (Exception ex)
                {
                    ACU.Logger.LogDebug.Write(ex);
                    return EmptyStringArray;
                }
            }
        }
        public bool SubKeyExists(string subKey)
        {
            return GetChild(subKey).KeyExists();
        }
        public bool DeleteSubKey(string subKey)
        {
            return GetChild(subKey).DeleteKey();
        }
        public bool CreateSubKey(string subKey)
        {
            return GetChild(subKey).CreateEmptyKey();
        }

        public string[] GetValueNames()
        {
            using (var key = OpenKey())
            {
                if (key == null)
                    return EmptyStringArray;

                try
                {
                    return key.GetValueNames();
                }
                catch (Exception ex)
                {
                    ACU.Logger.LogDebug.Write(ex);
                    return EmptyStringArray;
                }
            }
        }

        /// <summary>
        /// Null stands for a missing key, a missing value or a read failure; ValueExists relies on
        /// this, so a value that exists but can't be read counts as absent.
        /// </summary>
        public object GetValue(string valueName)
        {
            using (var key = OpenKey())
            {
                if (key == null)
                    return null;

                try
                {
                    return key.GetValue(valueName);
                }
                catch (Exception ex)
                {
                    ACU.Logger.LogDebug.Write(ex);
                    return null;
                }
            }
        }
        /// <summary>
        /// Creates the key path if needed. Failures here go to the main log rather than the debug
        /// log.
        /// </summary>
        public bool SetValue(string valueName, object value)
        {
            using (var key = OpenOrCreateKey())
            {
                if (key == null)
                    return false;

                try
                {
                    key.SetValue(valueName, value);
                    return true;
                }
                catch (Exception ex)
                {
                    ACU.Logger.Log.Write(ex);
                    return false;
                }
            }
        }
        public bool ValueExists(string valueName)
        {
            return (GetValue(valueName) != null);
        }
        /// <summary>
        /// RegistryKey.DeleteValue throws for a value that isn't there, so a missing value gives
        /// false here.
        /// </summary>
        public bool DeleteValue(string valueName)
        {
            using (var key = OpenKey(true))
            {
                if (key == null)
                    return false;

                try
                {
                    key.DeleteValue(valueName);
                    return true;
                }
                catch (Exception ex)
                {
                    ACU.Logger.LogDebug.Write(ex);
                    return false;
                }
            }
        }
        /// <summary>
        /// True only when every name was deleted; one missing value makes it false, yet the
        /// remaining names are still tried. An empty list gives true.
        /// </summary>
        public bool DeleteValues(IEnumerable<string> names)
        {
            int cntFailed = 0;

            foreach (var name in names)
            {
                if (!DeleteValue(name))
                    cntFailed++;
            }

            return (cntFailed == 0);
        }
        /// <summary>
        /// A missing key lists no names and therefore reports true.
        /// </summary>
        public bool DeleteAllValues()
        {
            return DeleteValues(GetValueNames());
        }

        /// <summary>
        /// The empty name addresses the key's unnamed default value.
        /// </summary>
        public object GetDefaultValue()
        {
            return GetValue(string.Empty);
        }
        public bool DefaultValueExists()
        {
            return ValueExists(string.Empty);
        }
        public bool DeleteDefaultValue()
        {
            return DeleteValue(string.Empty);
        }
    }
}
