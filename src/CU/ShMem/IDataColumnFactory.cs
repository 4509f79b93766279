/*
 * Creates named data columns, with one method per value kind. ByType takes a System.Type instead
 * of naming the kind.
 */
using System;

namespace CU.ShMem
{
    /// <summary>
    /// Every method takes only the column name and returns the untyped IDataColumn.
    /// </summary>
    public interface IDataColumnFactory
    {
        IDataColumn Bool(string name);
        IDataColumn Byte(string name);
        IDataColumn Short(string name);
        IDataColumn Int(string name);
        IDataColumn Long(string name);
        IDataColumn Date(string name);
        IDataColumn DateTime(string name);
        IDataColumn Double(string name);
        IDataColumn FlatType(string name);
        IDataColumn String(string name);
        IDataColumn Blob(string name);
        IDataColumn ByType(string name, Type type);
    }
}
