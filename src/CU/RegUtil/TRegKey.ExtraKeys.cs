/*
 * Gathers one TRegKey for every combination of the chosen hive roots and registry views under a
 * single relative path, and runs key and value operations across all of them. The constructor
 * expands the hive and view selections once into a fixed list, and the list is not changed
 * afterwards. Queries answer true as soon as any entry matches, and modifying methods report
 * success when at least one entry succeeded, so an empty list answers false everywhere. The static
 * helpers build a throwaway list per call and forward to the matching instance method.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;

namespace CU.RegUtil
{
    public class TRegKeyList : IEnumerable<TRegKey>
    {
        /// <summary>
        /// Filled only by the constructor through AddList, in hive order LM, CU, then each user,
        /// with the 32-bit key before the 64-bit key for each root.
        /// </summary>
        private List<TRegKey> myList = new List<TRegKey>();

        public TRegKeyList(TRegView view, TRegHive hive, TRegPath path)
        {
            AddList(view, hive, path);
        }

        public bool IsEmpty { get { return myList.Count == 0; } }
        public bool NotEmpty { get { return myList.Count > 0; } }
        public int Count { get { return myList.Count; } }
        public TRegKey this[int index]
        {
            get { return myList[index]; }
        }

        public bool VerifyNotEmpty()
        {
            if (NotEmpty)
                return true;

            return false;
        }

        public IEnumerator<TRegKey> GetEnumerator()
        {
            return myList.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return myList.GetEnumerator();
        }

        /// <summary>
        /// Stops at the first entry whose key opens for reading; an empty list returns false.
        /// </summary>
        public bool KeyExists()
        {
            foreach (var entry in myList)
            {
                if (entry.KeyExists())
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Each entry deletes its whole subtree independently, and one failure does not stop the
        /// rest. Example: three entries where only the first exists give one success, so the result
        /// is true.
        /// </summary>
        public bool DeleteKey()
        {
            int cntKeysDeleted = 0;

            foreach (var entry in myList)
            {
                if (entry.DeleteKey())
                    cntKeysDeleted++;
            }

            // Succeeds if any deletion was successful

            return (cntKeysDeleted > 0);
        }

        public bool ValueExists(string name)
        {
            foreach (var entry in myList)
            {
                if (entry.ValueExists(name))
                    return true;
            }

            return false;
        }
        public bool DeleteValue(string name)
        {
            int cntValuesDeleted = 0;

            foreach (var entry in myList)
            {
                if (entry.DeleteValue(name))
                    cntValuesDeleted++;
            }

            // Succeeds if any deletion was successful

            return (cntValuesDeleted > 0);
        }
        /// <summary>
        /// An entry counts only if TRegKey.DeleteValues removed every name on it, so a key lacking
        /// one of the names does not count even if others were removed. With an empty names list
        /// every entry counts, so any non-empty list returns true.
        /// </summary>
        public bool DeleteValues(IEnumerable<string> names)
        {
            int cntKeysDeleted = 0;

            foreach (var entry in myList)
            {
                if (entry.DeleteValues(names))
                    cntKeysDeleted++;
            }

            // Succeeds if any deletion is successful

            return (cntKeysDeleted > 0);
        }
        /// <summary>
        /// TRegKey.DeleteAllValues on a missing key reads no names and counts as success, so this
        /// returns true whenever the list has any entry.
        /// </summary>
        public bool DeleteAllValues()
        {
            int cntKeysDeleted = 0;

            foreach (var entry in myList)
            {
                if (entry.DeleteAllValues())
                    cntKeysDeleted++;
            }

            // Succeeds if any deletion was successful

            return (cntKeysDeleted > 0);
        }

        /// <summary>
        /// TRegKey.CreateEmptyKey wipes each entry first, so existing values and subkeys at every
        /// combination are deleted before the key is recreated.
        /// </summary>
        public bool CreateEmptyKey()
        {
            int cntKeysCreated = 0;

            foreach (var entry in myList)
            {
                if (entry.CreateEmptyKey())
                    cntKeysCreated++;
            }

            // Succeeds if any creation was successful

            return (cntKeysCreated > 0);
        }

        /// <summary>
        /// The hive tests are independent, so a selection answering true to several of them adds
        /// keys for each, and one answering none adds nothing.
        /// </summary>
        private void AddList(TRegView view, TRegHive hive, TRegPath path)
        {
            if (hive.IsLM)
                AddList(view, TRegKey.LM, path);

            if (hive.IsCU)
                AddList(view, TRegKey.CU, path);

            if (hive.IsAU)
            {
                // Every subkey of the users hive is treated as a user root, read in the default
                // view at construction time.
                foreach (var userID in TRegKey.GetUserEntries())
                    AddList(view, TRegKey.GetUser(userID), path);
            }
        }
        private void AddList(TRegView view, TRegKey root, TRegPath path)
        {
            // The path is joined below the root's own path, so for a user root it lands beneath
            // the user entry.
            var keyPath = root.GetChild(path);

            // A view answering true to both Is32 and Is64 adds two keys for the same path; one
            // answering neither adds none.
            if (view.Is32)
                myList.Add(keyPath.ForceView32());

            if (view.Is64)
                myList.Add(keyPath.ForceView64());
        }

        public static TRegKeyList Construct(TRegView view, TRegHive hive, TRegPath path)
        {
            return new TRegKeyList(view, hive, path);
        }
        public static bool KeyExists(TRegView view, TRegHive hive, TRegPath path)
        {
            return Construct(view, hive, path).KeyExists();
        }
        public static bool DeleteKey(TRegView view, TRegHive hive, TRegPath path)
        {
            return Construct(view, hive, path).DeleteKey();
        }
        public static bool ValueExists(TRegView view, TRegHive hive, TRegPath path, string valueName)
        {
            return Construct(view, hive, path).ValueExists(valueName);
        }
        public static bool DeleteValue(TRegView view, TRegHive hive, TRegPath path, string valueName)
        {
            return Construct(view, hive, path).DeleteValue(valueName);
        }
        public static bool DeleteValues(TRegView view, TRegHive hive, TRegPath path, IEnumerable<string> names)
        {
            return Construct(view, hive, path).DeleteValues(names);
        }
        public static bool DeleteAllValues(TRegView view, TRegHive hive, TRegPath path)
        {
            return Construct(view, hive, path).DeleteAllValues();
        }
        public static bool CreateEmptyKey(TRegView view, TRegHive hive, TRegPath path)
        {
            return Construct(view, hive, path).CreateEmptyKey();
        }
    }
}
