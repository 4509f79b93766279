/*
 * Contract for running a procedure with IParameter arguments as a non-query, a scalar or a reader,
 * or through Execute and Return. Those last two hand back a DbParameterCollection or an int.
 */
using System.Data.Common;

namespace SQL.Interfaces
{
    public interface IProcedure
    {
        int ExecuteNonQuery(params IParameter[] parameters);

        object ExecuteScalar(params IParameter[] parameters);

        DbDataReader ExecuteReader(params IParameter[] parameters);

        DbParameterCollection Execute(params IParameter[] parameters);

        int Return(params IParameter[] parameters);

        int Return(out DbParameterCollection parameterCollection, params IParameter[] parameters);
    }
}
