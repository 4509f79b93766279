/*
 * Base implementation of ICommand in which every member throws NotSupportedException. A derived
 * class overrides only the operations it supports, and callers of the rest get that exception. The
 * public Dispose passes true to the protected Dispose(bool).
 */
using SQL.Interfaces;
using System;
using System.Data;

namespace SQL.Abstracts
{
    public abstract class AbstractCommand : ICommand
    {
        private bool disposedValue;

        public virtual ITransaction Transaction { set => throw new NotSupportedException(); }

        public virtual int ExecuteNonQuery(string command, params IParameter[] parameters) => throw new NotSupportedException();

        public virtual IDataReader ExecuteReader(string command, params IParameter[] parameters) => throw new NotSupportedException();

        public virtual object ExecuteScalar(string command, params IParameter[] parameters) => throw new NotSupportedException();

        /// <summary>
        /// Sets disposedValue on the first call only; later calls find it set and do nothing.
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
