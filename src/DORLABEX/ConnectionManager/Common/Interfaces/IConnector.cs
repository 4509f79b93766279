using System;
using DORLABEX.ConnectionManager.Common;

namespace DORLABEX.ConnectionManager.Common.Interfaces
{
    /// <summary>Updates log tasks with information about all the data being sent and received.</summary>
    /// <param name="message">The data sent or received.</param>
    public delegate void LogUpdated(IConnector sender, string message);
    /// <summary>Notifies when the status of an application has changed.</summary>
    public delegate void StatusChanged(IConnector sender);

    /// <summary>Communicate with selected house applications.</summary>
    public interface IConnector : IDisposable
    {
        /// <summary>Fires when the application's status has changed.</summary>
        event StatusChanged OnStatusChanged;
        /// <summary>Fires when the application's status has changed to connected</summary>
        event StatusChanged OnConnected;
        /// <summary>Fires each time data is sent or received from the account.</summary>
        event LogUpdated OnLogUpdated;
        /// <summary>Retrieves the connection state.</summary>
        Boolean IsConnected { get; }

        /// <summary>Attempts to establish a connection to the application.</summary>
        void Connect();

        /// <summary>
        /// Closes the connection to the application.
        /// </summary>
        void Disconnect();
        /// <summary>
        /// Resumes activity after Sleep.
        /// </summary>
        void WakeUp();
        void Sleep();
        /// <summary>
        /// Returns a readable description of the current state.
        /// </summary>
        String GetStatus();

        /// <summary>
        /// Driven periodically by the host with a tick count so the connector can do timed work.
        /// </summary>
        void Step(int tickCount);
    }

    /// <summary>
    /// Connector that also exposes typed input and output objects.
    /// </summary>
    public interface IConnector<TIn, TOut> : IConnector
        where TIn : IInput
        where TOut : IOutput
    {
        TIn Input { get; }
        TOut Output { get; }
    }
}
