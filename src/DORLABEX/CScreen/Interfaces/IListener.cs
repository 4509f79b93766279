using System;

namespace DORLABEX.CScreen.Interfaces
{
    /// <summary>
    /// Something the data source pushes rows to.
    /// </summary>
    public interface IListener
    {
    }

    /// <summary>
    /// Base interface for client sessions
    /// </summary>
    public interface ISession : ICSSession, IDisposable
    {
        /// <summary>Subscription handle</summary>
        int Handle { get; set; }

        /// <summary>
        /// Raised with the region and shape on each write. For snapshots the values are included as
        /// well.
        /// </summary>
        event Sessions.WriteMatrixDelegate OnUpdated;
    }

    /// <summary>
    /// Represent real-time matrix session interface
    /// </summary>
    public interface IRTDSession : ISession
    {
        /// <summary>Suspend</summary>
        void Suspend();

        /// <summary>Resume</summary>
        void Resume();
    }

    /// <summary>
    /// Represent real-time matrix session interface
    /// </summary>
    /// <typeparam name="T">Element type</typeparam>
    public interface IRTDSession<T> : IRTDSession
    {
        /// <summary>
        /// Snapshot value
        /// </summary>
        /// <param name="i">Row Index</param>
        /// <param name="j">Col Index</param>
        T this[int i, int j] { get; }
    }

    /// <summary>
    /// Session whose sheet region is rewritten on request instead of on every push.
    /// </summary>
    public interface ISnapshotSession : ISession
    {
        /// <summary>
        /// Refresh
        /// </summary>
        void Refresh();
    }
}
