/*
 * Interfaces for time series replies and field metadata. A column reply builder is initialised
 * with a value type and a field name, then deletes or merges values by bar time. A field info
 * exposes metadata. A table reply builder edits cells by symbol, field and bar time.
 */
using System;
using System.Collections.Generic;
using CU.ShMem;

namespace DORLABEX.Base.TimeSeries
{
    public interface ITimeSeriesColumnReplyBuilder
    {
        bool InitReply(Type valueType, string fieldName);
        /// <summary>
        /// Generic form of InitReply that takes the value type as T instead of a Type object.
        /// </summary>
        bool InitReply<T>(string fieldName);
        bool Delete(DateTime barTime);
        void DeleteAll();
        bool Merge(DateTime barTime, object objValue);
    }

    /// <summary>
    /// Field metadata: ID, names, field and display FlatType, exchange and target strings, parent
    /// name, unit, conversion flags, default flag, EvalFlavor and tree path.
    /// </summary>
    public interface ITimeSeriesFieldInfo
    {
        Int32 ID
        {
            get;
        }
        string Name
        {
            get;
        }
        string Caption
        {
            get;
        }
        string Description
        {
            get;
        }
        FlatType FieldType
        {
            get;
        }    
        FlatType DisplayType
        {
            get;
        }
        string ExcSuffixes
        {
            get;
        }
        string TargetsAndExchanges
        {
            get;
        }
        string ParentName
        {
            get;
        }
        string Unit
        {
            get;
        }
        bool IsForexConvertible
        {
            get;
        }
        bool IsUnitConvertible
        {
            get;
        }

        string Targets
        {
            get;
        }
        bool IsDefault
        {
            get;
        }
        string EvalFlavor
        {
            get;
        }
        string TreePath
        {
            get;
        }
    }

    /// <summary>
    /// Has the same cell operations as the time-and-sales reply builder, but no column builder
    /// accessor.
    /// </summary>
    public interface ITimeSeriesReplyBuilder: IDisposable
    {
        EKeyMerge KeyMerge
        {
            get;
        }
        bool DeleteCell(string symbolName, string fieldName, DateTime barTime);
        bool DeleteCells(string symbolName, string fieldName);
        bool DeleteCells(string symbolName);
        void DeleteAllCells();
        bool MergeCell(string symbolName, string fieldName, DateTime barTime, object value);
        bool MergeRow(string symbolName, IEnumerable<string> fieldNames, DateTime barTime, IEnumerable<object> values);
        bool MergeCol(string symbolName, string fieldName, IEnumerable<DateTime> barTimes, IEnumerable<object> values);

        /// <summary>
        /// count defaults to -1 when omitted.
        /// </summary>
        bool SetExternalTimeline(IEnumerable<DateTime> timeline, Int32 count = -1);
        FlatHandle GetHandle(bool addRef);
    }
}
