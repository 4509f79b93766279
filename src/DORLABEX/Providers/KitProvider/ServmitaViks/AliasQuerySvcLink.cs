/*
 * Answers alias requests. When the Kit reports a connection, the requested symbols go to the
 * symbol-info facet, and each symbol in the reply is replaced by its alias or kept in normalized
 * form. The link registers as a Kit listener on construction, and Release unregisters it.
 */
using System.Collections.Generic;

using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.Base.Aliases;

using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;

using CU.ShMem;

using CommonUtility;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    /// <summary>
    /// Service link for alias requests. 
    /// </summary>
    public class AliasQuerySvcLink : AliasQuerySvcLinkBase, KitListener
    {
        /// <summary> Constructor </summary>
        /// <param name="link"> NodeSvcLink for this instance </param>
        public AliasQuerySvcLink (NodeSvcLink link) : base(link)
        {
            KitProvider.Instance.AddListener(this);
        }

        public void KitConnected()
        {
            IConnectionStatus kit = KitProvider.Instance.Kit;
            // Notifications can arrive while the Kit is not connected. Nothing is requested until
            // a later call finds it connected.
            if(kit.ConnectionStatus != EConnectionStatus.Connected)
            { return; }

            ((SymbolInfoFacet)kit).RequestAliasesFor(RqView.Symbols.GetStringList(), RqView.AreRoots.Value, onAliasesReply);
        }

        private void onAliasesReply(Dictionary<string, string> values)
        {
            List<string> outputAliases = new List<string>();

            foreach(string intputSymbol in RqView.Symbols.GetStringList())
            {
                // Symbols are trimmed and upper-cased before lookup, so " abc " is looked up as
                // "ABC". An empty symbol or a missing key puts the normalized symbol itself in the
                // reply, which keeps one output per input in the same order.
                string normalizedSymbol = intputSymbol.Trim().ToUpperInvariant();
                if(!string.IsNullOrEmpty(normalizedSymbol) && values.ContainsKey(normalizedSymbol))
                {
                    outputAliases.Add(values[normalizedSymbol]);
                }
                else
                {
                    outputAliases.Add(normalizedSymbol);
                }
            }

            // Clearing first means each alias reply replaces the previous list instead of adding
            // to it.
            ReplyBuilder.RemoveAll();
            ReplyBuilder.AppendRange(outputAliases);

            FlushReply();
        }

        public void KitDisconnected()
        {
            //Not needed here   
        }

        public override void Release()
        {
            KitProvider.Instance.RemoveListener(this);
            base.Release();
        }
    }
}
