/*
 * Interfaces for building time-and-sales replies. The reply builder deletes or merges cells keyed
 * by symbol, field and bar time. It also hands out per-column builders, accepts an external
 * timeline and returns a FlatHandle. The object matrix builder fills a sized two-dimensional
 * object array.
 */
using System;
using System.Collections.Generic;
using CU.ShMem;


namespace DORLABEX.Base.TimeAndSales
{
    public interface IObjMatrixBuilder
    {
        void SetSize(int nRows, int nCols);
        int NRows { get; }
        int NCols { get; }
        void SetCell(int rowIndex, int colIndex, object value);
        /// <summary>
        /// SetCell has both int and UInt32 overloads for the same row and column addressing.
        /// </summary>
        void SetCell(UInt32 rowIndex, UInt32 colIndex, object value);

        object[,] GetResult();
    }

    public interface ITimeAndSalesColumnBuilder
    {
        string Symbol
        {
            get;
        }
        string Field
        {
            get;
        }
        Type FieldType
        {
            get;
        }
        bool MergeCell(DateTime barTime, object value);
    }

    public interface ITimeAndSalesReplyBuilder: IDisposable
    {
        EKeyMerge KeyMerge
        {
            get;
        }
        bool DeleteCell(string symbolName, string fieldName, DateTime barTime);
        bool DeleteCells(string symbolName, string fieldName);
        bool DeleteCells(string symbolName);
        void DeleteAllCells();

        /// <summary>
        /// fieldType defaults to null, so callers may leave out the type.
        /// </summary>
        ITimeAndSalesColumnBuilder GetColumnBuilder(string symbolName, string fieldName, Type fieldType = null);
        bool MergeCell(string symbolName, string fieldName, DateTime barTime, object value);
        bool MergeRow(string symbolName, IEnumerable<string> fieldNames, DateTime barTime, IEnumerable<object> values);
        bool MergeCol(string symbolName, string fieldName, IEnumerable<DateTime> barTimes, IEnumerable<object> values);

        /// <summary>
        /// count defaults to -1 when the caller does not pass one.
        /// </summary>
        bool SetExternalTimeline(IEnumerable<DateTime> timeline, Int32 count = -1);
        FlatHandle GetHandle(bool addRef);
    }
}
