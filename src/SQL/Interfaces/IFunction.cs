/*
 * Contract for calling a function with IFunctionParameter arguments and getting back a scalar, a
 * DbDataReader, or the value from Return.
 */
using System.Data.Common;

namespace SQL.Interfaces
{
    public interface IFunction
    {
        object ExecuteScalar(params IFunctionParameter[] parameters);

        DbDataReader ExecuteReader(params IFunctionParameter[] parameters);

        object Return(params IFunctionParameter[] parameters);
    }
}
