/*
 * A disposable transaction that is ended by calling Commit or Rollback.
 */
using System;

namespace SQL.Interfaces
{
    public interface ITransaction : IDisposable
    {
        void Commit();

        void Rollback();
    }
}
