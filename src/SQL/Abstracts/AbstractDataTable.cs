/*
 * Base implementation of IDataTable in which each FillDataTable overload throws
 * NotSupportedException until overridden. The overloads mirror the fill overloads of IDataSet: raw
 * command text, function parameters, or procedure parameters with or without an out parameter
 * collection.
 */
using SQL.Interfaces;
using System;
using System.Data.Common;

namespace SQL.Abstracts
{
    public abstract class AbstractDataTable : IDataTable
    {
        public virtual void FillDataTable(string command) => throw new NotSupportedException();

        public virtual void FillDataTable(string functionName, params IFunctionParameter[] parameters) => throw new NotSupportedException();

        public virtual void FillDataTable(string procedureName, params IParameter[] parameters) => throw new NotSupportedException();

        public virtual void FillDataTable(string procedureName, out DbParameterCollection parameterCollection, params IParameter[] parameters) => throw new NotSupportedException();
    }
}
