/*
 * Column definition: an index definition plus the column's value FlatType view.
 */
using System;

namespace CU.ShMem
{
	public interface IDataColumnDef : IDataIndexDef
    {
        TScalarView<FlatType> ValueType { get; }
    }
}
