/*
 * Answers a symbol-search request once the kit is connected. KitConnected starts a
 * BasicSymbolLookupHandler with the request's query, filter, start and rows. handler_EvCompleted
 * then either sets an error or copies the handler's results and filters into the reply and flushes
 * it. The handler is kept in myHandler and disposed on disconnect or release; a completion that
 * arrives after that finds myHandler null and is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using CU.ShMem;
using DORLABEX.Base.SymbolSearch;
using static DORLABEX.Base.TSymbolSearch;
using DORLABEX.Common.DLValues;
using DalleZo.Avalanche.SymbolSearch;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
	public class SymbolSearchSvcLink : SymbolSearchSvcLinkBase, KitListener
	{
		private BasicSymbolLookupHandler myHandler;

		public SymbolSearchSvcLink (NodeSvcLink link) : base (link)
		{
			KitProvider.Instance.AddListener (this);
		}

		public void KitConnected()
		{
			if (KitProvider.Instance.Kit.ConnectionStatus != EConnectionStatus.Connected)
				return;

			string filter = this.RqView.Filter.Value;
			this.myHandler = new BasicSymbolLookupHandler (this.RqView.Query.Value, filter, this.RqView.Start.Value, this.RqView.Rows.Value);
			// If the lookup has already finished, the completion is handled right away; otherwise
			// it is handled when EvCompleted fires.
			if (this.myHandler.IsCompleted)
				handler_EvCompleted (this.myHandler);
			else
				this.myHandler.EvCompleted += handler_EvCompleted;
		}

		private void handler_EvCompleted (BasicSymbolLookupHandler src)
		{
			if (this.myHandler == null)
				return;

			if (this.myHandler.IsError)
			{
				SetError (this.myHandler.ErrorDesc);
				return;
			}

			// Both sequences are lazy, so the records are built as they are appended.
			IEnumerable<TSymbol> items = toResultsRecords (src);
			foreach (TSymbol item in items)
				this.ReplyBuilder.Symbols.Append (item);

			IEnumerable<TFilter> filters = toFiltersRecords (src);
			foreach (TFilter filter in filters)
				this.ReplyBuilder.Filters.Append (filter);

			this.ReplyBuilder.TotalCount.Set (src.TotalCount);
			FlushReply();
		}

		private static IEnumerable<TSymbol> toResultsRecords (BasicSymbolLookupHandler slh)
		{
			// Record indexes continue from the handler's Offset: with Offset 20 and three results,
			// they are 20, 21 and 22.
			int index = slh.Offset;
			if (slh.Results != null)
			{
				foreach (SLResult res in slh.Results)
				{
					TSymbol record = SMValueFactory.Instance.ConstructRecord<TSymbol> ();
					record.HDR.Set (index++);
					record.Symbol.Set (res.Symbol);
					record.Type.Set (res.SymType);
					record.Exchange.Set (res.Exchange);
					record.Name.Set (res.Name);
          yield return record;
        }
			}
		}

		private static IEnumerable<TFilter> toFiltersRecords (BasicSymbolLookupHandler slh)
		{
			if (slh.Filters != null)
			{
				foreach (FilterItemInfo res in slh.Filters)
				{
					TFilter record = SMValueFactory.Instance.ConstructRecord<TFilter> ();
					record.Key.Set (res.Key);
					record.Level.Set (res.Level);
					record.DisplayName.Set (res.DisplayName);
					record.Path.Set (res.Path);
					record.HasChildren.Set (res.HasChildren);
					yield return record;
				}
			}
		}

		public void KitDisconnected()
		{
			if (this.myHandler != null)
			{
				this.myHandler.Dispose ();
				this.myHandler = null;
			}
		}

		public override void Release()
		{
			if (this.myHandler != null)
			{
				this.myHandler.Dispose ();
				this.myHandler = null;
			}

			// Unregistering before the base release keeps later connect calls from reaching this
			// link.
			KitProvider.Instance.RemoveListener (this);
			base.Release ();
		}
	}
}
