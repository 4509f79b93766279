/*
 * Declares the connection manager contract: events that report status ids, log messages and
 * credentials-source ids together with the sending manager, plus connect, status and Step calls; a
 * generic variant adds typed Input and Output endpoints.
 */
using System;

namespace DradaVo.ConnectionManager.Common.Interfaces
{
    public delegate void StatusChanged(IConnectionManager sender, int statusId);
    public delegate void LogUpdated(IConnectionManager sender, string message);
    public delegate void CredentialsSourceSet(IConnectionManager sender, int credentialsSourceId);

    public interface IConnectionManager :IDisposable
    {
        #region Events
        event StatusChanged OnStatusChanged;
        event LogUpdated OnLogUpdated;
        event CredentialsSourceSet OnCredentialsSourceSet;
        #endregion

        string GetStatus();
        string GetStatusDescription();

        void Connect();
        void Disconnect();

        void Step(int tickCount);
        /// <summary>
        /// ConnectionManager implements this by passing Environment.TickCount to Step(int).
        /// </summary>
        void Step();
    }

    public interface IConnectionManager<TIn, TOut> : IConnectionManager where TIn : IInput where TOut : IOutput
    {
        TIn Input { get; }
        TOut Output { get; }
    }
}
