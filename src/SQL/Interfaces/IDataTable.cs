/*
 * Contract for filling a single table from command text, from a function, or from a procedure with
 * or without an out parameter collection.
 */
using System.Data.Common;

namespace SQL.Interfaces
{
    public interface IDataTable
    {
        void FillDataTable(string command);

        void FillDataTable(string procedureName, params IParameter[] parameters);

        void FillDataTable(string procedureName, out DbParameterCollection parameterCollection, params IParameter[] parameters);

        void FillDataTable(string functionName, params IFunctionParameter[] parameters);
    }
}
