/*
 * Answers a request for the names of the symbol search facets. If SymbolLookupQuery already holds
 * facets, the reply is sent at once. Otherwise a lookup with an empty query is started on a
 * connected kit, and setReply runs when it completes. Release and disconnect dispose that lookup.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.PlugIn;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.SymbolSearch;
using System.Linq;

using DORLABEX.Base;
using DORLABEX.Base.Quotes;
using RenviRio;

using Kit = DalleZo.Avalanche.KitSupport.Kit;
using ShMem = CU.ShMem;
using DORLABEX.Base.SymbolSearch;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    public class SymbolSearchFacetsSvcLink : DORLABEX.Base.SymbolSearch.SymbolSearchFacetsSvcLinkBase, KitListener
    {
        DalleZo.Avalanche.SymbolSearch.BasicSymbolLookupHandler myHandler;

        public SymbolSearchFacetsSvcLink(ShMem.NodeSvcLink link) : base(link)
        {
            KitProvider.Instance.AddListener(this);
        }

        public void KitConnected()
        {
            // Facets that are already present need no kit connection.
            if( SymbolLookupQuery.Facets != null)
            {
                setReply();
                return;
            }

            var kit = KitProvider.Instance.Kit;
            if (kit.ConnectionStatus != CommonUtility.EConnectionStatus.Connected) return;

            // Only the completion of this lookup is used; its own results are not read here.
            myHandler = new DalleZo.Avalanche.SymbolSearch.BasicSymbolLookupHandler("", "", 0, 0);
            myHandler.EvCompleted += handler_EvCompleted;
        }

        private void handler_EvCompleted(DalleZo.Avalanche.SymbolSearch.BasicSymbolLookupHandler src)
        {
            setReply();
        }

        private void setReply()
        {
            // If the facets are still null after completion, nothing is sent.
            if(SymbolLookupQuery.Facets != null)
            {
                ReplyBuilder.RemoveAll();
                // The "path" facet is left out, and the others are sent by their display names.
                ReplyBuilder.AppendRange( SymbolLookupQuery.Facets.Where(x => x != "path").Select(x => DalleZo.Avalanche.SymbolSearch.FilterItemInfo.DisplayNameForFacet(x)) );
                FlushReply();
            }
        }

        public void KitDisconnected()
        {
            if (myHandler != null)
            {
                myHandler.Dispose();
                myHandler = null;
            }
        }

        public override void Release()
        {
            if (myHandler != null)
            {
                myHandler.Dispose();
                myHandler = null;
            }

            KitProvider.Instance.RemoveListener(this);

            base.Release();
        }
    }
}
