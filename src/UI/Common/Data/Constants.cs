/*
 * Holds UI defaults and a data folder path that is worked out from a per-user registry key the
 * first time DataFolder is read. The Lazy is built thread-safe, so the factory runs at most once
 * per process and every later read returns the same string. When the key has no stored path, the
 * factory writes a relative default there and returns it resolved against
 * CU.Core.Branding.Folder.LocalRoot. Errors are traced and produce null, and because the factory
 * returns that null instead of throwing, Lazy caches it and DataFolder stays null for the rest of
 * the run.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace UI.Common.Data
{
    public class Constants
    {
        /// <summary>
        /// Default width of the sidebar
        /// </summary>
        public static readonly double DefaultSidebarWidth = 200d;
        /// <summary>
        /// New item default name
        /// </summary>
        public static readonly string NewItemName = "New Item";
        /// <summary>
        /// New folder default name
        /// </summary>
        public static readonly string NewFolderName = "New Folder";

        /// <summary>
        /// Default folder for PD Excel data
        /// </summary>
        private static readonly Lazy<string> ourDataFolder =
            new Lazy<string>(() =>
            {
                Microsoft.Win32.RegistryKey key = null;
                try
                {
                    var registryKeyPath = string.Format(@"{0}\{1}",
                        "Northwind Traders",
                        "Northwind Sheets");
                    // The key is first opened read-only, which is enough to read an existing
                    // value; write access is requested only when a default has to be stored.
                    key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryKeyPath, false);
                    if (key != null)
                    {
                        var value = key.GetValue("Data");
                        if (value != null)
                        {
                            var path = value.ToString();
                            var pathRoot = Path.GetPathRoot(path);
                            // A stored path counts as absolute only if it has a non-empty root
                            // that it starts with: "D:\data" has root "D:\" and is returned as is,
                            // while "sub\data" has an empty root and is combined with LocalRoot.
                            if (!string.IsNullOrWhiteSpace(pathRoot) &&
                                path.StartsWith(pathRoot, StringComparison.InvariantCultureIgnoreCase))
                                return path;
                            return Path.Combine(CU.Core.Branding.Folder.LocalRoot, path);
                        }
                        // The key exists but holds no Data value, so the read-only handle is
                        // swapped for a writable one, or the key is created, before SetValue
                        // below.
                        key.Dispose();
                        key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryKeyPath, true)
                            ?? Microsoft.Win32.Registry.CurrentUser.CreateSubKey(registryKeyPath);
                    }
                    else
                    {
                        key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(registryKeyPath);
                    }

                    // The stored default is relative, so later runs take the combine branch above
                    // and resolve it against LocalRoot.
                    var relativePath = Path.Combine("Northwind Traders", "Northwind Sheets", "data");
                    key.SetValue("Data", relativePath);
                    return Path.Combine(CU.Core.Branding.Folder.LocalRoot, relativePath);
                }
                catch (Exception e)
                {
                    Trace.TraceError(
                        $"[Error]: An unexpected exception ({e}) has been thrown while reading DataFolder registry.");
                    // Any registry or path failure ends up here, including a null LocalRoot passed
                    // to Path.Combine.
                    return null;
                }
                finally
                {
                    // Runs after every return above, so the key is released on each path.
                    key?.Dispose();
                }
            }, true);
        public static string DataFolder => ourDataFolder.Value; 
    }
}
