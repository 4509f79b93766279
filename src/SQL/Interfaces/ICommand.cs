/*
 * Contract for running command text with IParameter arguments as a non-query returning an int, a
 * scalar, or an IDataReader. The command is disposable.
 */
using System;
using System.Data;

namespace SQL.Interfaces
{
    public interface ICommand : IDisposable
    {
        /// <summary>
        /// Write-only: a transaction can be assigned but not read back through this interface.
        /// </summary>
        ITransaction Transaction { set; }

        int ExecuteNonQuery(string command, params IParameter[] parameters);

        object ExecuteScalar(string command, params IParameter[] parameters);

        IDataReader ExecuteReader(string command, params IParameter[] parameters);
    }
}
