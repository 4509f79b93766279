/*
 * Contract for a disposable connection that can connect, disconnect, report its state, switch or
 * create a database, and begin an ITransaction.
 */
using System;

namespace SQL.Interfaces
{
    public interface IConnection : IDisposable
    {
        string ConnectionString { get;  }

        string Database { get; }

        void ChangeDatabase(string newDatabase);

        void CreateDatabase(string database);

        bool IsConnected { get; }

        void Connect();

        ITransaction BeginTransaction();

        void Disconnect();
    }
}
