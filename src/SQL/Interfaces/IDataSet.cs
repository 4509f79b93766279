/*
 * Contract for filling a data set from command text, a procedure or a function, and for adding or
 * removing DataTable objects.
 */
using System.Data;
using System.Data.Common;

namespace SQL.Interfaces
{
    public interface IDataSet
    {
        void FillDataSet(string sqlCommand);

        /// <summary>
        /// Because IParameter extends IFunctionParameter, arguments typed as IParameter bind to
        /// this overload rather than the function overload.
        /// </summary>
        void FillDataSet(string procedureName, params IParameter[] parameters);

        void FillDataSet(string procedureName, out DbParameterCollection parameterCollection, params IParameter[] parameters);

        void FillDataSet(string functionName, params IFunctionParameter[] parameters);

        void AddTable(DataTable table);

        void RemoveTable(int index);

        void RemoveTable(DataTable table);

        void RemoveTable(string tableName);

        void RemoveTable(string tableName, string tableNamespace);
    }
}
