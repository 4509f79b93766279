/*
 * Answers a symbol-list request by splitting the request text on commas and giving each item a
 * handler chosen by its star prefix. Once all handlers report ready, their results are appended in
 * item order, the handlers are disposed and a single reply is flushed. Release disposes any
 * handlers still waiting.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.PlugIn;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.SymbolSearch;
using System;
using System.Collections.Generic;
using System.Linq;

using CommonUtility;
using DORLABEX.Base;
using DORLABEX.Base.Quotes;
using RenviRio;

using Kit = DalleZo.Avalanche.KitSupport.Kit;
using ShMem = CU.ShMem;
using DORLABEX.Base.SymbolSearch;
using CU.ShMem;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    public class SymbolListSvcLink : DORLABEX.Base.SymbolListSvcLinkBase, KitListener
    {
        private List<ListHandler> myHandlers;

        public SymbolListSvcLink(ShMem.NodeSvcLink link) : base(link)
        {
            KitProvider.Instance.AddListener(this);
        }

        public void KitConnected()
        {
            var kit = KitProvider.Instance.Kit;
            if (kit.ConnectionStatus != EConnectionStatus.Connected) return;

            var value = RqView;
            // Empty items between commas are dropped, and each remaining item is trimmed below.
            string[] list = value.Value.Split(new char[]{ ',' }, StringSplitOptions.RemoveEmptyEntries);

            // Results from an earlier connection are cleared before new handlers are made.
            ReplyBuilder.RemoveAll();
            myHandlers = new List<ListHandler>();
            foreach (var item in list)
            {
                var trimmed_item = item.Trim();

                // The longest prefix is tested first, because "***" and "**" also start with "*":
                // "**ES" goes to SpreadsHandler and "*ES" goes to FuturesHandler.
                if (trimmed_item.StartsWith("***"))
                {
                    myHandlers.Add(new OptionsHandler(kit as Kit, trimmed_item));
                }
                else if (trimmed_item.StartsWith("**"))
                {
                    myHandlers.Add(new SpreadsHandler(kit as Kit, trimmed_item));
                }
                else if (trimmed_item.StartsWith("*"))
                {
                    myHandlers.Add(new FuturesHandler(kit as Kit, trimmed_item));
                }
                else
                {
                    myHandlers.Add(new DefaultHandler(kit as Kit, trimmed_item));
                }
            }


            foreach (var handler in myHandlers )
            {
                handler.ReadyChanged += Handler_ReadyChanged;
            }

            // Called once directly, so handlers that are ready at once, or an empty list, still
            // produce a reply.
            Handler_ReadyChanged();
        }

        private void Handler_ReadyChanged()
        {
            // All is true for an empty list, so an empty request gets an empty reply.
            if( myHandlers.All( x => x.IsReady ))
            {
                foreach (var handler in myHandlers)
                {
                    ReplyBuilder.AppendRange(handler.Result);
                    handler.ReadyChanged -= Handler_ReadyChanged;
                    handler.Dispose();
                }

                FlushReply();
                // Release then finds an empty list and has nothing to dispose.
                myHandlers.Clear();
            }
        }

        /// <summary>
        /// Handlers are kept across a disconnect; only completion or Release removes them.
        /// </summary>
        public void KitDisconnected()
        {
        }

        public override void Release()
        {
            KitProvider.Instance.RemoveListener(this);

            if (myHandlers != null)
            {
                foreach (var handler in myHandlers)
                {
                    handler.ReadyChanged -= Handler_ReadyChanged;
                    handler.Dispose();
                }
                myHandlers.Clear();
            }

            base.Release();
        }
    }
}
