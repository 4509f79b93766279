/*
 * Exposes a launcher connector's quotes through the recognition quote-provider base type by
 * forwarding handler subscriptions to the connector's event.
 */
using DORLABEX.ConnectionManager.Factory.Launcher;

namespace DradaVo.ConnectionManager.Launcher.Entities
{
  public class QuoteMessageDispatcher : DORLABEX.Recognition.Data.QuoteMessageProvider
  {
    private readonly ILauncherConnector _launcher;

    protected override event DORLABEX.Recognition.Data.QuotesReceivedDelegate OnQuotesReceived
    {
      // Handlers are attached to the connector itself, so nothing is stored or raised again here.
      add { _launcher.OnQuotesReceived += value; }
      remove { _launcher.OnQuotesReceived -= value; }
    }

    internal QuoteMessageDispatcher(ILauncherConnector launcher)
    {
      _launcher = launcher;
    }
  }
}
