/*
 * Gives TRegKey a readable "view:hive\path" form and logging helpers that report whether a key
 * exists and dump its values and subkeys. Output goes to ACU.Logger.Log; LogAll and LogValue wrap
 * their lines in auto-blocks so nested output is grouped under the key's title.
 */
using Microsoft.Win32;
using ACU = CU;

namespace CU.RegUtil
{
    public partial class TRegKey
    {
        /// <summary>
        /// Hives not listed here, such as the performance-data or current-config roots, print as
        /// "??" instead of throwing.
        /// </summary>
        private static string tostr(RegistryHive hive)
        {
            switch (hive)
            {
                case RegistryHive.LocalMachine: return "LM";
                case RegistryHive.CurrentUser: return "CU";
                case RegistryHive.ClassesRoot: return "CR";
                case RegistryHive.Users: return "USERS";
                default: return "??";
            }
        }
        private static string tostr(RegistryView view)
        {
            switch (view)
            {
                case RegistryView.Registry32: return "32";
                case RegistryView.Registry64: return "64";
                case RegistryView.Default: return "Default";
                default: return "??";
            }
        }
        /// <summary>
        /// Example: view Registry64, hive LocalMachine and path "Software\A" give
        /// "64:LM\Software\A"; with an empty path the same key gives "64:LM".
        /// </summary>
        public override string ToString()
        {
            string sview = tostr(View);
            string shive = tostr(Hive);

            if (RegPath.IsEmpty)
                return sview + ":" + shive;

            return $"{sview}:{shive}\\{RegPath}";
        }

        private static void logWriteValue(string name, object objValue)
        {
            // An empty or null name is shown as "@" and a null value as "<null>", so a line is
            // still written.
            string sname = string.IsNullOrEmpty(name) ? "@" : name;
            string svalue = (objValue != null) ? objValue.ToString() : "<null>";
            ACU.Logger.Log.Write(sname, svalue);
        }

        private static string strExists(bool exists)
        {
            if (!exists)
                return "Missing";

            return "Exists";
        }
        private string strTitle(bool exists)
        {
            return "[" + ToString() + "] - " + strExists(exists);
        }
        public bool LogExists(bool skipIfMissing = false)
        {
            bool exists = KeyExists();

            // A present key is always logged; a missing one only when skipIfMissing is false.
            if (exists || !skipIfMissing)
                ACU.Logger.Log.Write(strTitle(exists));

            return exists;
        }
        /// <summary>
        /// Logs the key's values, then recurses into each subkey inside the same block, so the log
        /// nesting mirrors the tree depth. Subkeys are visited with skipIfMissing false, so one
        /// that vanishes between listing and visiting is logged as missing.
        /// </summary>
        public bool LogAll(bool skipIfMissing = false)
        {
            if (!KeyExists())
            {
                if (!skipIfMissing)
                    ACU.Logger.Log.Write(strTitle(false));

                return false;
            }

            using (ACU.Logger.Log.GetAutoBlock(strTitle(true)))
            {
                foreach (var name in GetValueNames())
                    logWriteValue(name, GetValue(name));

                foreach (var subKey in GetSubKeyNames())
                    GetChild(subKey).LogAll();
            }

            return true;
        }
        public bool LogValue(string valueName, bool skipIfMissing = false)
        {
            // A null from GetValue stands for a missing key, a missing value and a read error
            // alike, so all three are reported as missing.
            object objValue = GetValue(valueName);
            bool valueFound = (objValue != null);

            if (!valueFound && skipIfMissing)
                return false;

            using (ACU.Logger.Log.GetAutoBlock(strTitle(valueFound)))
            {
                if (valueFound)
                    logWriteValue(valueName, objValue);
            }

            return valueFound;
        }
    }
}
