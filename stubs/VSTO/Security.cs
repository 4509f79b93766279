// Stand-in for Microsoft.VisualStudio.Tools.Office.Runtime.Security (the VSTO runtime's trust list; no
// registry serves it). UserInclusionList keeps the current user's trusted add-in manifests where the
// VSTO runtime reads them: HKCU\Software\Microsoft\VSTO\Security\Inclusion\{id} with Url and PublicKey.
using System;
using Microsoft.Win32;

namespace Microsoft.VisualStudio.Tools.Office.Runtime.Security
{
    public class AddInSecurityEntry
    {
        public AddInSecurityEntry(Uri manifestLocation, string publicKey)
        {
            ManifestLocation = manifestLocation ?? throw new ArgumentNullException(nameof(manifestLocation));
            PublicKey = publicKey ?? throw new ArgumentNullException(nameof(publicKey));
        }

        public Uri ManifestLocation { get; }
        public string PublicKey { get; }
    }

    public static class UserInclusionList
    {
        private const string KeyPath = @"Software\Microsoft\VSTO\Security\Inclusion";

        public static void Add(AddInSecurityEntry entry)
        {
            Remove(entry.ManifestLocation);
            using (var root = Registry.CurrentUser.CreateSubKey(KeyPath))
            using (var key = root.CreateSubKey(Guid.NewGuid().ToString()))
            {
                key.SetValue("Url", entry.ManifestLocation.AbsoluteUri);
                key.SetValue("PublicKey", entry.PublicKey);
            }
        }

        public static void Remove(Uri manifestLocation)
        {
            using (var root = Registry.CurrentUser.OpenSubKey(KeyPath, true))
            {
                if (root == null)
                    return;
                foreach (var name in root.GetSubKeyNames())
                {
                    string url;
                    using (var key = root.OpenSubKey(name))
                        url = key?.GetValue("Url") as string;
                    if (string.Equals(url, manifestLocation.AbsoluteUri, StringComparison.OrdinalIgnoreCase))
                        root.DeleteSubKeyTree(name);
                }
            }
        }
    }
}
