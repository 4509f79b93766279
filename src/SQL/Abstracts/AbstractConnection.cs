/*
 * Base implementation of IConnection whose members all throw NotSupportedException until a derived
 * class overrides them, including the ConnectionString, Database and IsConnected getters. Disposal
 * works as in the other disposable bases: the public Dispose passes true to the protected
 * overload, which records disposal in disposedValue.
 */
using SQL.Interfaces;
using System;

namespace SQL.Abstracts
{
    public abstract class AbstractConnection : IConnection
    {
        private bool disposedValue;

        public virtual string ConnectionString => throw new NotSupportedException();

        public virtual string Database => throw new NotSupportedException();

        public virtual ITransaction BeginTransaction() => throw new NotSupportedException();

        public virtual void ChangeDatabase(string newDatabase) => throw new NotSupportedException();

        public virtual void CreateDatabase(string database) => throw new NotSupportedException();

        public virtual void Connect() => throw new NotSupportedException();

        public virtual void Disconnect() => throw new NotSupportedException();

        public virtual bool IsConnected => throw new NotSupportedException();

        /// <summary>
        /// Only the first call changes the flag; repeated calls leave it set and do nothing more.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
