/*
 * Adds a SqlDbType, a size and a ParameterDirection to IFunctionParameter.
 */
using System.Data;

namespace SQL.Interfaces
{
    public interface IParameter : IFunctionParameter
    {
        SqlDbType Type { get; }

        int Size { get; }

        ParameterDirection Direction { get; }
    }
}
