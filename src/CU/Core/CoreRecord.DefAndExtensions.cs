/*
 * CoreRecordDef describes a record's fields by position: a name and a type for each. ExtCoreRecord
 * reads and writes a record's values by field position or by name, and turns a missing field into
 * null or false instead of an exception.
 */
using System.Collections.Generic;

namespace CU.Core {

    #region (*) ICoreRecordDefView

    public interface ICoreRecordDefView {
        int Count { get; }
        int IndexOfName(string name);
        bool ContainsName(string name);
        string GetNameAt(int index);
        System.Type GetTypeAt(int index);
    }

    public interface ICoreRecordDef : ICoreRecordDefView {
        bool Add(string name, System.Type type);
        bool Remove(string name);
        bool RemoveAt(int index);
        void Clear();
    }
    #endregion
    #region (*) ICoreRecordView

    public interface ICoreRecordView {
        ICoreRecordDef RecordDef { get; }
        ICoreArrayView Values { get; }
    }
    #endregion

    #region (*) CoreRecordDef

    /// <summary>
    /// Keeps three structures in step: a names list, a types list at the same positions, and a
    /// dictionary from name to position. Names are compared ignoring case.
    /// </summary>
    public class CoreRecordDef : ICoreRecordDef, ICoreRecordDefView {
        public int Count {
            get { return myNames.Count; }
        }

        public int IndexOfName(string name) {
            int index;
            if (!myIndexer.TryGetValue(name, out index)) {
                return -1;
            }

            return index;
        }
        public bool ContainsName(string name) {
            return myIndexer.ContainsKey(name);
        }
        public string GetNameAt(int index) {
            return myNames[index];
        }
        public System.Type GetTypeAt(int index) {
            return myTypes[index];
        }

        /// <summary>
        /// Duplicates are detected ignoring case, so after adding "Id", adding "ID" returns false
        /// and changes nothing.
        /// </summary>
        public bool Add(string name, System.Type type) {
            if (ContainsName(name)) {
                return false;
            }

            int index = Count;

            myNames.Add(name);
            myTypes.Add(type);
            myIndexer[name] = index;

            return true;
        }
        public bool Remove(string name) {
            int index = IndexOfName(name);
            if (index < 0) {
                return false;
            }

            internalRemove(name, index);

            return true;
        }
        /// <summary>
        /// The position is not checked, so a bad index makes the list indexer throw instead of
        /// returning false.
        /// </summary>
        public bool RemoveAt(int index) {
            var name = myNames[index];
            internalRemove(name, index);

            return true;
        }
        public void Clear() {
            myNames.Clear();
            myTypes.Clear();
            myIndexer.Clear();
        }

        /// <summary>
        /// Rebuilds every name-to-position entry from the names list.
        /// </summary>
        private void Reindex() {
            myIndexer.Clear();
            for (int ii = 0; ii < Count; ii++) {
                myIndexer[myNames[ii]] = ii;
            }
        }
        private void internalRemove(string name, int index) {
            myNames.RemoveAt(index);
            myTypes.RemoveAt(index);
            // Removing the last field shifts no other positions, so dropping one entry is enough.
            // Removing any other field shifts every later position: for names [a, b, c], removing
            // b leaves [a, c], and c must now map to 1, not 2.
            if (index == myNames.Count) {
                myIndexer.Remove(name);
            } else {
                Reindex();
            }
        }

        private List<string> myNames = new List<string>();
        private List<System.Type> myTypes = new List<System.Type>();
        private Dictionary<string, int> myIndexer = new Dictionary<string, int>(System.StringComparer.InvariantCultureIgnoreCase);
    }

    #endregion
    #region (*) ExtCoreRecord

    public static class ExtCoreRecord {
        /// <summary>
        /// An out-of-range index gives null, which a caller cannot tell apart from a stored null
        /// value.
        /// </summary>
        public static object GetObjValueAt(this ICoreRecordView recView, int index) {
            if (index < 0 || index >= recView.Values.Count) {
                return null;
            }
            return recView.Values.GetObjAt(index);
        }
        public static object GetObjValue(this ICoreRecordView recView, string name) {
            int index = recView.RecordDef.IndexOfName(name);
            if (index < 0) {
                return null;
            }
            return recView.Values.GetObjAt(index);
        }

        public static bool SetObjValueAt(this ICoreRecord rec, int index, object objValue) {
            if (index < 0 || index >= rec.Values.Count) {
                return false;
            }
            rec.SetValueAt(index, objValue);
            return true;
        }
        /// <summary>
        /// An unknown name returns false and writes nothing.
        /// </summary>
        public static bool SetObjValue(this ICoreRecord rec, string name, object objValue) {
            int index = rec.IndexOfName(name);
            if (index < 0) {
                return false;
            }
            rec.SetValueAt(index, objValue);
            return true;
        }
    }

    #endregion
}
