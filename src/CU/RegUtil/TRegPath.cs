/*
 * Holds a registry path relative to a hive as one backslash-separated string, and derives parent,
 * child and leaf paths as new instances without changing the stored text. Paths convert implicitly
 * to string, so they can be passed straight to RegistryKey methods. The logging members expand a
 * TRegRoot into single roots and log the key at this path under each one.
 */
using System;
using System.IO;
using System.Text;

namespace CU.RegUtil
{
    public class TRegPath
    {
        /// <summary>
        /// Shared instance holding the empty path; strJoin returns it, as a string, for an empty
        /// argument list.
        /// </summary>
        public static TRegPath Empty = new TRegPath();

        public readonly string StrPath;

        /// <summary>
        /// Lets a TRegPath stand wherever a string is expected, such as RegistryKey.OpenSubKey.
        /// </summary>
        public static implicit operator string(TRegPath path)
        {
            return path.StrPath;
        }
        public TRegPath()
        {
            StrPath = string.Empty;
        }
        public TRegPath(params string[] paths)
        {
            StrPath = strJoin(paths);
        }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(StrPath); }
        }

        /// <summary>
        /// The parent of a one-segment or empty path is the empty path: getStrParent gives null and
        /// the joining constructor drops it.
        /// </summary>
        public TRegPath GetParent()
        {
            return new TRegPath(getStrParent(StrPath));
        }
        /// <summary>
        /// Segments are joined below the current path with empty ones skipped: "Software" plus
        /// ("A", "B") gives "Software\A\B".
        /// </summary>
        public TRegPath GetChild(params string[] regPaths)
        {
            return new TRegPath(strCombine(StrPath, regPaths));
        }

        /// <summary>
        /// The last segment, or null for an empty path.
        /// </summary>
        public string Leaf
        {
            get { return getStrLeaf(StrPath); }
        }

        public override string ToString()
        {
            return StrPath;
        }

        public string ToLogString(TRegRoot root)
        {
            return $"[{root}\\{StrPath}]";
        }
        private static void logWriteValue(string name, object objValue)
        {
            string sname = !string.IsNullOrEmpty(name) ? name : "@";
            string svalue = (objValue != null) ? objValue.ToString() : "<null>";
            CU.Logger.Log.Write(sname, svalue);
        }

        private bool logWriteSingleRoot(TRegRoot sroot)
        {
            var key = sroot.ToRegKey(StrPath);

            if (!key.KeyExists())
                return false;

            using (CU.Logger.Log.GetAutoBlock(ToLogString(sroot)))
            {
                foreach (var name in key.GetValueNames())
                    logWriteValue(name, key.GetValue(name));

                foreach (var subKey in key.GetSubKeyNames())
                    GetChild(subKey).logWriteSingleRoot(sroot);
            }

            return true;
        }
        /// <summary>
        /// Returns true when the key exists under at least one single root; the output for each
        /// root is nested in a block titled with this path.
        /// </summary>
        public bool LogWrite(TRegRoot root, bool skipIfMissing = false)
        {
            bool foundAny = false;
            var listRoot = root.ToSingleList();

            using (CU.Logger.Log.GetAutoBlock("RegPath: " + StrPath))
            {
                foreach (var singleRoot in listRoot)
                    if (singleRoot.ToRegKey(StrPath).LogAll(skipIfMissing))
                        foundAny = true;
            }

            return foundAny;
        }
        /// <summary>
        /// Checks every single root without stopping at the first hit, so each one is logged.
        /// </summary>
        public bool LogExists(TRegRoot root, bool skipIfMissing = false)
        {
            bool foundAny = false;
            var listRoot = root.ToSingleList();

            foreach (var singleRoot in listRoot)
                if (singleRoot.ToRegKey(StrPath).LogExists(skipIfMissing))
                    foundAny = true;

            return foundAny;
        }

        /// <summary>
        /// Trailing backslashes are removed first, so "Software\A\" has the parent "Software".
        /// </summary>
        private static string getStrParent(string keyPath)
        {
            if (string.IsNullOrWhiteSpace(keyPath))
                return null;

            string part1 = Path.GetDirectoryName(keyPath.TrimEnd('\\'));

            if (string.IsNullOrWhiteSpace(part1))
                return null;

            return part1;
        }
        /// <summary>
        /// Null and empty segments are skipped, so no doubled or leading backslashes appear: ("",
        /// "A", null, "B") gives "A\B".
        /// </summary>
        private static string strJoin(params string[] paths)
        {
            if (paths.Length == 0)
                return Empty;

            var sb = new StringBuilder();

            foreach (var entry in paths)
            {
                if (!string.IsNullOrEmpty(entry))
                {
                    if (sb.Length > 0)
                        sb.Append('\\');

                    sb.Append(entry);
                }
            }

            return sb.ToString();
        }
        /// <summary>
        /// The base path is joined with the already-joined extension, so an empty base or an empty
        /// extension simply yields the other.
        /// </summary>
        private static string strCombine(string path0, params string[] pathExt)
        {
            if (string.IsNullOrEmpty(path0))
                return strJoin(pathExt);

            if (pathExt.Length == 0)
                return path0;

            return strJoin(path0, strJoin(pathExt));
        }
        /// <summary>
        /// Trims like getStrParent, so "Software\A\" gives "A".
        /// </summary>
        private static string getStrLeaf(string keyPath)
        {
            if (string.IsNullOrWhiteSpace(keyPath))
                return null;

            string part1 = Path.GetFileName(keyPath.TrimEnd('\\'));

            if (string.IsNullOrWhiteSpace(part1))
                return null;

            return part1;
        }
    }
}
