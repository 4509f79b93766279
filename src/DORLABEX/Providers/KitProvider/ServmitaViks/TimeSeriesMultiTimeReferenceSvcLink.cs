/*
 * Publishes the list of multi time reference names. On each Connected callback it fetches a single
 * '|'-separated string from the time-series facet. It then replaces the reply with the non-empty
 * entries and flushes it. Disconnect keeps the last list, and Release only stops connection
 * callbacks.
 */
using DORLABEX.Base.TimeSeries;
using DalleZo.Avalanche;
using CU.ShMem;
using CommonUtility;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{

    public class TimeSeriesMultiTimeReferenceSvcLink : TimeSeriesMultiTimeReferenceSvcLinkBase,
        KitListener
    {
        public TimeSeriesMultiTimeReferenceSvcLink(NodeSvcLink link) : base(link)
        {
            KitProvider.Instance.AddListener(this);
        }

        public void KitConnected()
        {
            IConnectionStatus connectionStatus = KitProvider.Instance.Kit;

            if (connectionStatus.ConnectionStatus != EConnectionStatus.Connected) return;

            
            // Fetched once per connection; a reconnect clears the earlier list before filling the reply again.
            string str = (connectionStatus as TimeSeriesFacet).GetMultiTimeRefList();

            ReplyBuilder.RemoveAll();
            // Empty entries are dropped, so "A||B|" gives [A, B].
            ReplyBuilder.AppendRange(str.Split(new[] {'|'}, System.StringSplitOptions.RemoveEmptyEntries));
            FlushReply();
        }

     
        /// <summary>
        /// Nothing is held per connection, so the last list stays in the reply after a disconnect.
        /// </summary>
        public void KitDisconnected()
        {
            
        }

        public override void Release()
        {
            KitProvider.Instance.RemoveListener(this);

            base.Release();
        }
    }
}
