
/*
 * Declares the array writer interfaces, plus two implementations built on them.
 * CoreArrayWriterDemo is backed by a generic List. CoreArrayFilter reads through to a source view:
 * an index array maps each of its positions to a source position, so it holds no items of its own.
 * The object-typed overloads cast to T and then call the typed members.
 */
namespace CU.Core {

    #region (*) ICoreArrayWriter

    public interface ICoreArrayWriterCommon : ICoreWriter {
        System.Type GetItemType();
        int Count { get; }
        object GetAt(int index);

        void RemoveAt(int index);
        void RemoveAll();
        void Reserve(int totalCount);
    }

    public interface ICoreArrayWriterCommon<T> : ICoreArrayWriterCommon, ICoreWriter {
        T GetAt(int index);
    }

    public interface ICoreArrayWriter : ICoreArrayView {
        int Append(object objValue);
        void ReplaceAt(int index, object objValue);

        void RemoveAt(int index);
        void RemoveAll();
        void Reserve(int totalCount);
    }

    public interface ICoreArrayWriterT<T> : ICoreArrayWriter, ICoreArrayView, ICoreArrayViewT<T> {
        int Append(T value);
        void ReplaceAt(int index, T value);
    }

    #endregion
    #region (*) ICoreArrayWriterDemo

    public class CoreArrayWriterDemo<T> : CoreNotRefCounted, ICoreArrayWriterT<T>, ICoreArrayViewT<T> {

        #region ICoreArrayWriter
        public System.Type GetItemType() {
            return typeof(T);
        }
        public int Count {
            get { return myList.Count; }
        }
        public T GetAt(int index) {
            return myList[index];
        }
        object ICoreArrayView.GetObjAt(int index) {
            return GetAt(index);
        }

        /// <summary>
        /// The new item goes at the end, so the returned index is the count after adding minus one:
        /// appending to an empty writer returns 0.
        /// </summary>
        public int Append(T value) {
            myList.Add(value);
            return myList.Count - 1;
        }
        /// <summary>
        /// An argument that is not a T makes the cast throw before anything is added.
        /// </summary>
        public int Append(object objValue) {
            return Append((T)objValue);
        }
        public void ReplaceAt(int index, T value) {
            myList[index] = value;
        }
        public void ReplaceAt(int index, object objValue) {
            myList[index] = (T)objValue;
        }

        public void RemoveAt(int index) {
            myList.RemoveAt(index);
        }
        public void RemoveAll() {
            myList.Clear();
        }
        /// <summary>
        /// Does nothing; the List grows by itself as items are appended.
        /// </summary>
        public void Reserve(int totalCount) { }
        #endregion

        private System.Collections.Generic.List<T> myList = new System.Collections.Generic.List<T>();
    }
    #endregion

    #region (*) CoreArrayFilter

    public class CoreArrayFilter<T> : CoreNotRefCounted, ICoreArrayViewT<T> {

        /// <summary>
        /// The predicate runs once, here, so the index list is a snapshot: items added to the
        /// source or changed later are not reflected.
        /// </summary>
        public CoreArrayFilter(ICoreArrayViewT<T> src, System.Func<T, bool> dInclude) {
            mySrc = src;
            reindex(dInclude);
        }
        /// <summary>
        /// The indexer is used as given; its entries are not checked against the source's Count.
        /// </summary>
        public CoreArrayFilter(ICoreArrayViewT<T> src, ICoreArrayViewT<int> indexer) {
            mySrc = src;
            myIndexer = indexer;
        }

        public System.Type GetItemType() {
            return mySrc.GetItemType();
        }
        public int Count {
            get { return myIndexer.Count; }
        }
        public T GetAt(int index) {
            return mySrc.GetAt(srcIndex(index));
        }
        public object GetObjAt(int index) {
            return mySrc.GetObjAt(srcIndex(index));
        }

        /// <summary>
        /// For example, if the source is [5, 8, 3, 9] and the filter is x &gt; 4, the indexer is
        /// [0, 1, 3], so Count is 3 and position 2 reads source position 3, which is 9.
        /// </summary>
        private int srcIndex(int index) {
            return myIndexer.GetAt(index);
        }
        /// <summary>
        /// Scans the source in order, so the kept indices ascend and the filtered view keeps the
        /// source order.
        /// </summary>
        private void reindex(System.Func<T, bool> dInclude) {
            var idx = new CoreArray<int>();
            for (int ii = 0; ii < mySrc.Count; ii++) {
                if (dInclude(mySrc.GetAt(ii))) {
                    idx.Append(ii);
                }
            }
            myIndexer = idx;
        }

        private ICoreArrayViewT<T> mySrc;
        private ICoreArrayViewT<int> myIndexer;
    }
    #endregion

}
