/*
 * Record cursor keyed by TXKey. MoveNext or MoveTo sets CurrentIndex. Cells are then read by table
 * and column name, by column index, or as a whole record into an array the caller supplies, either
 * as TVarView or as object.
 */
using System;

namespace CU.ShMem
{
    public interface IDataRecordReader<TKey, TKeyView, TXKey>
        where TKey : unmanaged where TKeyView : unmanaged
    {
        int CurrentIndex { get; }
        bool MoveNext();
        bool MoveTo(int index);

        TXKey Key { get; }

        TVarView GetVarView(string tableName, string columnName);
        TVarView GetVarViewAt(UInt32 colIndex);
        /// <summary>
        /// Fills the array the caller passes in and returns a bool.
        /// </summary>
        bool GetRecordData(TVarView[] recordData);

        object GetObjValue(string tableName, string columnName);
        object GetObjValueAt(UInt32 colIndex);
        bool GetRecordData(object[] recordData);
    }
}
