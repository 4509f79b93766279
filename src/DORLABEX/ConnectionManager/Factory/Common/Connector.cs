/*
 * Defines the base contract that each connector interface here extends: connect, disconnect, sleep
 * and wake, a status string, a tick-driven Step, and status notifications whose delegate receives
 * the raising connector.
 */
using System;

namespace DORLABEX.ConnectionManager.Factory.Common
{
    public delegate void StatusChanged(IConnector sender);
    public interface IConnector : IDisposable
    {
        event StatusChanged OnStatusChanged;
        event StatusChanged OnConnected;
        bool IsConnected { get; }
        void Connect();

        void Disconnect();

        void WakeUp();
        void Sleep();
        string GetStatus();
        void Step(int tickCount);
    }
}
