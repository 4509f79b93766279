    /*
     * Moves a cursor over the rows of a table set stored in a flat block and reads cell data for
     * the current row. The constructor takes its own reference on the block and wraps it in a
     * TDataTableSetView. The cursor is a plain int that starts at -1, before the first row. The
     * Move and Find methods only set that int and report whether it lies in [0, RowCount). Every
     * cell or record read fetches the key at the cursor and asks the view for data under that key,
     * so one reader serves as its own record, its own enumerator and its own Current. Each
     * GetEnumerator call hands out a new reader on the same block, so nested enumerations keep
     * separate positions.
     */
    using System.Collections; 
    using System.Collections.Generic; 
    //--------------------------------------------------------------------------
    namespace CU.ShMem {
    //--------------------------------------------------------------------------
    public class TDataTableSetReader<TKey, TKeyView, TXKey> :
        IEnumerable<IDataRecordReader<TKey, TKeyView, TXKey>>,
        IEnumerator<IDataRecordReader<TKey, TKeyView, TXKey>>,
        IDataRecordReader<TKey, TKeyView, TXKey>
        where TKey : unmanaged
        where TKeyView : unmanaged
    
        {
        //----------------------------------------------------------------------
        public TDataTableSetReader(FlatPtr ptr) {
            // AddRef gives this reader its own reference, which Dispose releases; the FlatHandle
            // constructor first wraps the handle in a new FlatPtr.
            myDataView = new TDataTableSetView<TKey, TKeyView, TXKey>(ptr.AddRef());
            // Starting before the first row lets the first MoveNext land on row 0, as foreach
            // expects.
            Reset();
            }
        //----------------------------------------------------------------------
        public TDataTableSetReader(FlatHandle h)
            : this(new FlatPtr(h)) {
            }
        //----------------------------------------------------------------------
        public virtual void Dispose() {
            // Releases the reference taken in the constructor.
            myDataView.FlatPtr.Release();
            // After disposal the reader holds the Null view, so later reads go to that view
            // instead of the released block.
            myDataView = TDataTableSetView<TKey, TKeyView, TXKey>.Null;
            }
        //----------------------------------------------------------------------
        public TDataTableSetView<TKey, TKeyView, TXKey> DataView =>
            myDataView;
        //----------------------------------------------------------------------
        public uint RowCount =>
            DataView.RowCount;
        //----------------------------------------------------------------------
        public uint ColumnCount =>
            DataView.ColumnCount;
        //----------------------------------------------------------------------
        public int CurrentIndex =>
            myCurrentIndex;
        //----------------------------------------------------------------------
        public int LastIndex =>
            (int)RowCount - 1;
        //----------------------------------------------------------------------
        public bool IsCurrentValid =>
            0 <= myCurrentIndex && myCurrentIndex < RowCount;  
        //----------------------------------------------------------------------
        public TXKey CurrentKey => IsCurrentValid ?
            DataView.Keys.GetAtX((uint)myCurrentIndex) : default;
        //----------------------------------------------------------------------
        public TVarView GetCurrentVarView(string tableName, string columnName) =>
            DataView.GetCellVarView(CurrentKey, tableName, columnName);
        //----------------------------------------------------------------------
        public TVarView GetCurrentVarViewAt(uint colIndex) =>
            DataView.GetCellVarView(CurrentKey, colIndex);
        //----------------------------------------------------------------------
        public bool GetCurrentRecordData(TVarView[] recordData) =>
            DataView.GetRecordData(CurrentKey, recordData);
        //----------------------------------------------------------------------
        public object GetCurrentObjValue(string tableName, string columnName) =>
            GetCurrentVarView(tableName, columnName).ToValueObject(false, false);
        //----------------------------------------------------------------------
        public object GetCurrentObjValueAt(uint colIndex) =>
            GetCurrentVarViewAt(colIndex).ToValueObject(false, false);
        //----------------------------------------------------------------------
        public bool GetCurrentRecordData(object[] recordData) =>
            DataView.GetRecordData(CurrentKey, recordData);
        //----------------------------------------------------------------------
        public void Reset() {
            // Returns the cursor to -1, the position before the first row, where CurrentKey is
            // default.
            myCurrentIndex = -1;
            }
        //----------------------------------------------------------------------
        public bool MoveNext() {
            // There is no upper clamp, so calls past the end keep climbing and keep returning
            // false. Example: with RowCount 3, successive calls give indices 0, 1 and 2 (true),
            // then 3 (false).
            myCurrentIndex++;
            return IsCurrentValid;
            }
        //----------------------------------------------------------------------
        public bool MovePrev() {
            // From row 0 this steps to -1 and returns false; further calls keep going down.
            myCurrentIndex--;
            return IsCurrentValid;
            }
        //----------------------------------------------------------------------
        public bool MoveTo(int index) {
            // Any int is stored, including a negative result from the Find lookups or LastIndex of
            // -1 on an empty set; the return value says whether the new position is a real row.
            myCurrentIndex = index;
            return IsCurrentValid;
            }
        //----------------------------------------------------------------------
        public bool MoveToLast() =>
            MoveTo(LastIndex);
        //----------------------------------------------------------------------
        public bool Find(TXKey key) =>
            MoveTo(DataView.Keys.IndexOfEQX(key));
        //----------------------------------------------------------------------
        public bool FindGE(TXKey key) =>
            MoveTo(DataView.Keys.IndexOfGEX(key));
        //----------------------------------------------------------------------
        public bool FindLE(TXKey key) =>
            MoveTo(DataView.Keys.IndexOfLEX(key));
        //----------------------------------------------------------------------
        TXKey IDataRecordReader<TKey, TKeyView, TXKey>.Key =>
            CurrentKey;
        //----------------------------------------------------------------------
        TVarView IDataRecordReader<TKey, TKeyView, TXKey>.GetVarView(string tableName, string columnName) =>
            GetCurrentVarView(tableName, columnName);
        //----------------------------------------------------------------------
        TVarView IDataRecordReader<TKey, TKeyView, TXKey>.GetVarViewAt(uint colIndex) =>
            GetCurrentVarViewAt(colIndex);
        //----------------------------------------------------------------------
        bool IDataRecordReader<TKey, TKeyView, TXKey>.GetRecordData(TVarView[] recordData) =>
            GetCurrentRecordData(recordData);
        //----------------------------------------------------------------------
        object
            IDataRecordReader<TKey, TKeyView, TXKey>.GetObjValue(string tableName, string columnName) =>
                GetCurrentObjValue(tableName, columnName);
        //----------------------------------------------------------------------
        object IDataRecordReader<TKey, TKeyView, TXKey>.GetObjValueAt(uint colIndex) =>
            GetCurrentObjValueAt(colIndex);
        //----------------------------------------------------------------------
        bool IDataRecordReader<TKey, TKeyView, TXKey>.GetRecordData(object[] recordData) =>
            GetCurrentRecordData(recordData);
        //----------------------------------------------------------------------
        IEnumerator<IDataRecordReader<TKey, TKeyView, TXKey>>
            IEnumerable<IDataRecordReader<TKey, TKeyView, TXKey>>.GetEnumerator() =>
            new TDataTableSetReader<TKey, TKeyView, TXKey>(myDataView.FlatPtr);
        //----------------------------------------------------------------------
        IEnumerator IEnumerable.GetEnumerator() =>
            new TDataTableSetReader<TKey, TKeyView, TXKey>(myDataView.FlatPtr);
        //----------------------------------------------------------------------
        IDataRecordReader<TKey, TKeyView, TXKey> IEnumerator<IDataRecordReader<TKey, TKeyView, TXKey>>.Current =>
            this;
        //----------------------------------------------------------------------
        object IEnumerator.Current =>
            this;
        //----------------------------------------------------------------------
        private TDataTableSetView<TKey, TKeyView, TXKey> myDataView;
        /// <summary>
        /// Stays signed so it can hold -1 and other out-of-range values; it is only checked when
        /// read, through IsCurrentValid.
        /// </summary>
        private int myCurrentIndex;
        //----------------------------------------------------------------------
        }
    //--------------------------------------------------------------------------
    }
