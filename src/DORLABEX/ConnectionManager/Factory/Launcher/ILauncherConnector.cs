/*
 * Declares a connector that authenticates, focuses the launcher, checks installation for an
 * EnvironmentName, and raises events for received quotes, market subscriptions and messages.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.Recognition.Data;
using ICE.Launcher.SDK.Data;
using ICE.Launcher.SDK.Data.Enums;
using System;

namespace DORLABEX.ConnectionManager.Factory.Launcher
{
    public interface ILauncherConnector : Common.IConnector, IDisposable
    {
        event QuotesReceivedDelegate OnQuotesReceived;
        event EventHandler<MessageEventArgs> OnSubscribedToMarkets;
        event EventHandler<MessageEventArgs> OnMessageReceived;
        void Authenticate();
        void FocusLauncher();
        bool IsInstalled(EnvironmentName name);
    }
}
