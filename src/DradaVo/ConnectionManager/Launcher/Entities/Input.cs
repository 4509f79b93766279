using DradaVo.ConnectionManager.Common.Interfaces;

namespace DradaVo.ConnectionManager.Launcher.Entities
{
  /// <summary>
  /// Launcher connection manager input setting object. 
  /// It is used to set the reconnection timeout and the market resubscription timeout.
  /// </summary>
  public class Input : IInput
  {
    public int ReconnectionTimeout { get; private set; }
    public int MarketsResubscriptionTimeout { get; private set; }
    /// <summary>
    /// Only this assembly can build it, and no range is checked here, so callers must pass
    /// meaningful timeout values.
    /// </summary>
    internal Input(int reconnectionTimeout, int marketsResubscriptionTimeout)
    {
      ReconnectionTimeout = reconnectionTimeout;
      MarketsResubscriptionTimeout = marketsResubscriptionTimeout;
    }
  }
}
