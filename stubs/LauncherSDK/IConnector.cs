// Stand-in for the desktop launcher's SDK (the sign-in/launcher host's client library), which no registry
// serves: the connector interface, with only the members the connection managers call.
using System;
using ICE.Launcher.SDK.Data;
using ICE.Launcher.SDK.Data.Enums;

namespace ICE.Launcher.SDK.Interfaces
{
    public interface IConnector
    {
        event EventHandler Connected;
        event EventHandler Disconnected;
        event EventHandler<MessageEventArgs> MessageReceived;

        bool IsICInstalled(EnvironmentName environment);
        bool IsICRunning(EnvironmentName environment);
        void Connect(string appKey, string version, EnvironmentName environment);
        void Disconnect();
        void SendMessage(Message message);
    }
}
