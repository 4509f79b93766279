/*
 * Exposes a connector's quote event through the QuoteMessageProvider base class without holding
 * handlers of its own.
 */
using DORLABEX.ConnectionManager.Launcher.Interfaces;
using DORLABEX.Recognition.Data;

namespace DORLABEX.ConnectionManager.Launcher.Entities
{
	public class QuoteMessageDispatcher : QuoteMessageProvider
	{
		private readonly ILauncherConnector _launcher;

		/// <summary>
		/// Add and remove forward straight to the connector, so subscriptions live on the
		/// connector.
		/// </summary>
		protected override event QuotesReceivedDelegate OnQuotesReceived
		{
			add => _launcher.OnQuotesReceived += value;
			remove => _launcher.OnQuotesReceived -= value;
		}

		internal QuoteMessageDispatcher(ILauncherConnector launcher)
		{
			_launcher = launcher;
		}
	}
}
