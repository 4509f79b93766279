/*
 * An immutable pair of timeout settings passed into the launcher connector, which only code in the
 * same assembly can construct.
 */
namespace DORLABEX.ConnectionManager.Launcher.Entities
{
	public class Input : Common.Interfaces.IInput
	{
		public int ReconnectionTimeout { get; }

		public int MarketsResubscriptionTimeout { get; }

		internal Input (int reconnectionTimeout, int marketsResubscriptionTimeout)
		{
			ReconnectionTimeout = reconnectionTimeout;
			MarketsResubscriptionTimeout = marketsResubscriptionTimeout;
		}
	}
}
