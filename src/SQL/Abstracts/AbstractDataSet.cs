/*
 * Base implementation of IDataSet in which every overload throws NotSupportedException, so a
 * derived class supplies only the fill and remove operations it supports. It holds no state and
 * has no disposal.
 */
using SQL.Interfaces;
using System;
using System.Data;
using System.Data.Common;

namespace SQL.Abstracts
{
    public abstract class AbstractDataSet : IDataSet
    {
        public virtual void AddTable(DataTable table) => throw new NotSupportedException();

        public virtual void FillDataSet(string sqlCommand) => throw new NotSupportedException();

        /// <summary>
        /// IParameter extends IFunctionParameter, so a call whose arguments are typed as IParameter
        /// binds to the more specific IParameter overload below, not to this one. A call with only
        /// a string binds to the single-argument overload above.
        /// </summary>
        public virtual void FillDataSet(string functionName, params IFunctionParameter[] parameters) => throw new NotSupportedException();

        public virtual void FillDataSet(string procedureName, params IParameter[] parameters) => throw new NotSupportedException();

        /// <summary>
        /// Like the IParameter overload, but it also hands a DbParameterCollection back through the
        /// out argument.
        /// </summary>
        public virtual void FillDataSet(string procedureName, out DbParameterCollection parameterCollection, params IParameter[] parameters) => throw new NotSupportedException();

        /// <summary>
        /// The four RemoveTable overloads pick the table by name, by instance, by index, or by name
        /// and namespace.
        /// </summary>
        public virtual void RemoveTable(string tableName) => throw new NotSupportedException();

        public virtual void RemoveTable(DataTable table) => throw new NotSupportedException();

        public virtual void RemoveTable(int index) => throw new NotSupportedException();

        public virtual void RemoveTable(string tableName, string tableNamespace) => throw new NotSupportedException();
    }
}
