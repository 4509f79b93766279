using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;

namespace RENNEZA {
    /// <summary>
    /// A local (i.e. within the current process) repository for shared strings, with ID's
    /// </summary>
    internal class SharedStringRepository_Local {
        /// <summary>
        /// Shared by the whole process; there is no locking, so callers must not use it from
        /// several threads at once.
        /// </summary>
        public static readonly SharedStringRepository_Local Instance = new SharedStringRepository_Local();

        /// <summary>
        /// ID 0 is reserved for the empty string, so new strings start at 1.
        /// </summary>
        public SharedStringRepository_Local() {
            myStringToID[string.Empty] = 0;
            myIDToString[0] = string.Empty;
            myNextID = 1;
        }

        public bool ContainsID(int id) {
            return myIDToString.ContainsKey(id);
        }

        public bool ContainsString(string s) {
            return myStringToID.ContainsKey(s);
        }

        /// <summary>
        /// Get the string for the given ID
        /// </summary>
        /// <returns>null if the ID doesn't exist</returns>
        public string GetString(int id) {
            string result;
            return myIDToString.TryGetValue(id, out result) ? result : null;
        }

        /// <summary>
        /// Get the ID for a string, without adding if it doesn't already exist
        /// </summary>
        /// <returns>-1 if not added yet</returns>
        public int GetExistingID(string s) {
            int result;
            // A miss returns -1, which GetID treats as "not yet added".
            return myStringToID.TryGetValue(s, out result) ? result : -1;
        }

        /// <summary>
        /// Get the ID for a given string, adding it first if not there yet
        /// </summary>
        /// <returns>The ID</returns>
        public int GetID(string s) {
            int id = GetExistingID(s);
            // Null or empty input is never added, so null gives -1 and empty gives 0.
            if (id < 0 && !string.IsNullOrEmpty(s)) {
                id = myNextID++;
                myStringToID[s] = id;
                // Lookup ignores case, so "abc" and "ABC" share one ID, and GetString returns the
                // form that was added first.
                myIDToString[id] = s;
            }
            return id;
        }

        private int myNextID;
        Dictionary<string, int> myStringToID
            = new Dictionary<string, int>(System.StringComparer.InvariantCultureIgnoreCase);
        Dictionary<int, string> myIDToString
            = new Dictionary<int, string>();
    }


    /// <summary>
    /// Strings stored in shared memory
    /// </summary>
    internal class SharedStringRepository_ShMem {
        public static readonly SharedStringRepository_ShMem Instance = new SharedStringRepository_ShMem();

        TIndexedStringArray myData = new TIndexedStringArray(0);
        public string GetString(int id) {
            // myData is set at construction and only replaced when null, so this guard only
            // matters if it is cleared elsewhere.
            if (myData == null) {
                return null;
            }
            return myData.GetStringAt((uint)id);
        }

        /// <summary>
        /// Get the ID for a given string, adding it first if not there yet
        /// </summary>
        /// <returns>The ID</returns>
        public int GetID(string s) {
            initData();
            int id = myData.IndexOf(s);
            if (id < 0) {
                // New strings go at the end, so the ID equals the count before appending: with 3
                // strings stored, the next gets 3.
                id = (int)myData.Count;
                myData.Append(s);
            }
            return id;
        }

        /// <summary>
        /// The ID is cast to uint, so a negative ID becomes a very large index.
        /// </summary>
        public CU.ShMem.FlatHandle GetFlatHandle(int id) {
            return myData != null ? myData.GetStringViewAt((uint)id).FlatHandle : FlatHandle.Null;
        }

        // Get the given string's ID, creating it if it doesn't exist
        // and return its FlatHandle
        public CU.ShMem.FlatHandle GetFlatHandle(string s) {
            return GetFlatHandle(GetID(s));
        }

        public static string EncodeFlatHandle(CU.ShMem.FlatHandle h) {
            return FlatHandle.StrEncode(h);
        }

        public static FlatHandle DecodeFlatHandle(string s) {
            return FlatHandle.StrDecode(s);
        }

        private void initData() {
            if (myData == null) {
                myData = new TIndexedStringArray(0);
            }
        }
    }
}
