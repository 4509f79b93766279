/*
 * Answers symbol-search filter requests from the filter list of a lookup handler that exists only
 * while the kit is connected. The class registers itself as a kit listener on construction. On
 * connect it creates the handler, and when the handler raises `EvCompleted`, `setReply` rebuilds
 * and flushes the reply. Disconnecting or `Release` disposes the handler, and `Release` also
 * unregisters the listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DORLABEX.Base;
using DORLABEX.Base.SymbolSearch;

using DalleZo.Avalanche;
using DalleZo.Avalanche.SymbolSearch;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
	{
	public class SymbolSearchFiltersSvcLink : SymbolSearchFiltersSvcLinkBase, KitListener
		{
		/// <summary>
		/// Set only while connected and cleared on disconnect or release. `setReply` does nothing
		/// while it is null.
		/// </summary>
		private BasicSymbolLookupHandler myHandler;

		public
			SymbolSearchFiltersSvcLink(CU.ShMem.NodeSvcLink link) :
			base(link)
			{
			KitProvider.Instance.AddListener(this);
			}

		public void KitConnected()
			{
			// The handler is created only if the kit reports `Connected` at the time of the
			// callback.
			if (KitProvider.Instance.Kit.ConnectionStatus != CommonUtility.EConnectionStatus.Connected)
				return;

			myHandler = new BasicSymbolLookupHandler("", "", 0, 0);
			myHandler.EvCompleted += new BasicSymbolLookupHandler.EvHandler(this.handler_EvCompleted);
			}

		void handler_EvCompleted(BasicSymbolLookupHandler src)
			{
			setReply();
			}

		private void setReply()
			{
			// The field is read once so the whole method works on one handler, even if the field
			// is cleared meanwhile.
			var myHand = myHandler;
			if (myHand?.Filters != null)
				{
				HashSet<String> levelZeroFilters = null;
				HashSet<string> levelOneFilters = null;

				bool checkLevelOne = false;
				if (RqView.IsNull == false
					&& RqView.Count > 0)
					{
					// Requested names are lowercased and matched case-insensitively against the
					// names of level-1 filters. Each match contributes that filter's key.
					levelZeroFilters = new HashSet<String>(RqView.GetStringArray().Select(x => x.ToLowerInvariant()));
					levelOneFilters = new HashSet<string>();
					foreach (FilterItemInfo filter in myHand.Filters)
						{
						if (filter.Level == 1 && levelZeroFilters.Contains(filter.Name.ToLowerInvariant()))
							{
							levelOneFilters.Add(filter.Key);
							}
						}
					// If no requested name matches, no narrowing happens and every filter above
					// level 0 is returned.
					if(levelOneFilters.Count > 0)
						{
						checkLevelOne = true;
						}
					}
				ReplyBuilder.RemoveAll();
				foreach (FilterItemInfo filter in myHand.Filters)
					{
					// When narrowing is active, a filter is kept only if its key starts with a
					// matched level-1 key. With matched key "A1", the keys "A1" and "A1.3" pass
					// and "B2" is skipped.
					if(checkLevelOne && levelOneFilters.Where(x => filter.Key.StartsWith(x)).Any() == false)
						continue;

					// Level-0 filters are never sent.
					if (filter.Level > 0)
						{
						TSymbolSearch.TFilter item = new TSymbolSearch.TFilter();
						item.Key.Value = filter.Key;
						item.Level.Value = filter.Level;
						item.DisplayName.Value = filter.Name;
						item.Path.Value = filter.Path;
						item.HasChildren.Value = filter.HasChildren;
						ReplyBuilder.Append(item);
						}
					}

				// The reply is flushed even when no filter was appended.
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
			if(myHandler != null)
				{
				myHandler.Dispose();
				myHandler = null;
				}

			KitProvider.Instance.RemoveListener(this);
			base.Release();
			}
		}
	}
