/*
 * Contract for a disposable launcher connector that takes Input and yields Output, raises quote,
 * market-subscription and message events, and can initialize, authenticate, bring the launcher
 * into focus and check whether it is installed for a given environment.
 */
using System;
using ICE.Launcher.SDK.Data;
using ICE.Launcher.SDK.Data.Enums;
using DORLABEX.ConnectionManager.Common.Interfaces;
using DORLABEX.ConnectionManager.Launcher.Entities;
using DORLABEX.Recognition.Data;

namespace DORLABEX.ConnectionManager.Launcher.Interfaces
{
	public interface ILauncherConnector : IConnector<Input, Output>, IDisposable
	{
		event QuotesReceivedDelegate OnQuotesReceived;
		event EventHandler<MessageEventArgs> OnSubscribedToMarkets;
		event EventHandler<MessageEventArgs> OnMessageReceived;

		void Initialize();

		void Authenticate();
		
		void FocusLauncher();
		
		bool IsInstalled(EnvironmentName name);
	}
}
