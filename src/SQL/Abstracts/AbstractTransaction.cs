/*
 * Base implementation of ITransaction in which Commit and Rollback throw NotSupportedException
 * until overridden. Dispose() calls the protected Dispose(true), which sets disposedValue on the
 * first call and does nothing on later ones.
 */
using SQL.Interfaces;
using System;

namespace SQL.Abstracts
{
    public abstract class AbstractTransaction : ITransaction
    {
        private bool disposedValue;

        public virtual void Commit() => throw new NotSupportedException();

        public virtual void Rollback() => throw new NotSupportedException();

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
