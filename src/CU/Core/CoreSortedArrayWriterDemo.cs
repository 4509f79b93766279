
/*
 * Keeps a List in ascending order by the default comparer of T. Insert places each value at the
 * position CoreFind.BinaryInsert returns, and lookups use CoreFind.Binary over the same list. Only
 * Insert adds items, which keeps the order intact, and every removal keeps it sorted too.
 */
namespace CU.Core {

    #region (*) CoreSortedArrayWriterDemo

    public class CoreSortedArrayWriterDemo<T> : CoreNotRefCounted, ICoreSortedArrayWriterT<T>, ICoreSortedArrayViewT<T> {

        /// <summary>
        /// Both do nothing: writes take effect at once.
        /// </summary>
        public void BeginWrite() { }
        public void EndWrite() { }

        public System.Type GetItemType() {
            return typeof(T);
        }
        public int Count {
            get { return myList.Count; }
        }
        public T GetAt(int index) {
            return myList[index];
        }
        public object GetObjAt(int index) {
            return GetAt(index);
        }

        /// <summary>
        /// Removing by position cannot break the sort order.
        /// </summary>
        public void RemoveAt(int index) {
            myList.RemoveAt(index);
        }
        public void RemoveAll() {
            myList.Clear();
        }

        /// <summary>
        /// The cc argument is not passed on; every call does the same binary search.
        /// </summary>
        /// <summary>
        /// The list is ordered by the default comparer of T.
        /// </summary>
        public int Compare(T x, T y) {
            return System.Collections.Generic.Comparer<T>.Default.Compare(x, y);
        }

        public int IndexOf(T value, ECoreCompare cc = ECoreCompare.EQ) {
            return CoreFind.Binary<T>(this, value);
        }
        /// <summary>
        /// Any non-negative index counts as found.
        /// </summary>
        public bool Contains(T value) {
            return IndexOf(value) >= 0;
        }

        /// <summary>
        /// A value that is not a T returns -1 instead of throwing, unlike the object overloads of
        /// Insert and Remove, which cast.
        /// </summary>
        public int IndexOfObj(object objValue, ECoreCompare cc = ECoreCompare.EQ) {
            if(objValue is T value) {
                return IndexOf(value, cc);
            }
            return -1;
        }
        public bool ContainsObj(object objValue) {
            return IndexOfObj(objValue) >= 0;
        }

        /// <summary>
        /// A negative position from BinaryInsert leaves the list unchanged, and that negative value
        /// is returned to the caller.
        /// </summary>
        public int Insert(T value) {
            int index = CoreFind.BinaryInsert(this, value);
            if (index >= 0) {
                myList.Insert(index, value);
            }
            return index;
        }
        /// <summary>
        /// Returns the position the value had before it was removed, or the negative search result
        /// if it was not found.
        /// </summary>
        public int Remove(T value) {
            int index = IndexOf(value);
            if (index >= 0) {
                myList.RemoveAt(index);
            }

            return index;
        }

        public int Insert(object objValue) {
            return Insert((T)objValue);
        }
        public int Remove(object objValue) {
            return Remove((T)objValue);
        }

        public void Reserve(int totalCount) { }
        private System.Collections.Generic.List<T> myList = new System.Collections.Generic.List<T>();
    }
    #endregion
}
