/*
 * Fetches a futures chain for the request's root and turns it, once, into a record set holding a
 * skip/take window of its items. Initialize gets the chain from the connector and subscribes to
 * its status changes. The handler runs on the ProviderNode thread. The first time the status is OK
 * and no value exists yet, it builds the records, notifies listeners and releases the chain, so
 * the response keeps a fixed snapshot. Error statuses are only forwarded. Dispose releases the
 * chain if it is still held.
 */
using System.Linq;
using System.Collections.Generic;

using CU.ShMem;

using DalleZo.Avalanche;

using DORLABEX.Base;
using DORLABEX.Core;
using DORLABEX.Common;
using DORLABEX.Common.Processors;
using DORLABEX.Common.DLValues;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.Clients.Kit.Statuses;
using DORLABEX.Clients.Common.Responses;

namespace DORLABEX.Clients.Kit.Responses
{
	public class FuturesChainResponse : Response<FuturesChainRequest, IKitConnector, TFlatList<TFuturesChain, TFuturesChainView>>
	{
		/// <summary>
		/// Holds a chain only from a successful Initialize until ReleaseFuturesChain; the handler
		/// reads items from it while building the value.
		/// </summary>
		private volatile IFuturesChain m_FuturesChain = null;
		private volatile bool m_isDisposed = false;

		internal FuturesChainResponse(FuturesChainRequest request, IKitConnector dp) : base(request, dp)
		{
			return;
		}

		protected override void Initialize(IKitConnector dp, out TFlatList<TFuturesChain, TFuturesChainView> value, out IDLStatus status)
		{
			value = null;

			m_FuturesChain = dp.GetFuturesChainFor(Request.Root, Request.OnlyLiveContracts);
			// With no chain, the base Status is returned and nothing is subscribed, so this
			// response never gets a value.
			if(m_FuturesChain == null) {
				status = Status;
				return;
			}

			status = new FuturesChainStatus(m_FuturesChain);
			m_FuturesChain.StatusChanged += StatusChangedEvent;
			OnStatusChanged();

			return;
		}

		private void StatusChangedEvent(object sender, System.EventArgs e)
		{
			// Events can arrive on another thread; the handler re-queues itself on ProviderNode so
			// every read and write of Value happens on that thread.
			if(ProviderNode.Instance.InvokeRequired) {
				ProviderNode.Instance.Invoke(() => { StatusChangedEvent(sender, e); });
				return;
			}

			// The null Value check means the record set is built at most once, even if OK is
			// reported again before the chain is released.
			if(Status.IsOK && Value == null) {
				var request = Request;
				_ = request.OnlyLiveContracts;
				var skip = request.Skip;
				var take = request.Take;
				var count = m_FuturesChain.Count;

				// The query is lazy: it reads m_FuturesChain[it] only when enumerated, which
				// happens before ReleaseFuturesChain clears the field.
				var fullList = Enumerable.Range(0, count).Select(it => m_FuturesChain[it]);
				var skipPortion = skip > 0 ? fullList.Skip(skip) : fullList;
				// Example: Count 10, Skip 3, Take 4 gives items 3 to 6. A Skip of zero or less
				// starts at item 0, a negative Take means no limit, and a Take of 0 gives an empty
				// set.
				var takePortion = take >= 0 ? skipPortion.Take(take) : skipPortion;

				Value = SMValueFactory.Instance.ConstructRecordSet<TFuturesChain, TFuturesChainView>(ToRecords(takePortion));
				OnStatusChanged();
				ReleaseFuturesChain();
				return;
			}

			// Errors are passed on without a value; any other status is ignored.
			if(Status.IsError) {
				OnStatusChanged();
				return;
			}
		}

		/// <summary>
		/// Each item becomes a new TFuturesChain record holding its alternate symbol, expiration
		/// date and symbol, made lazily as the caller enumerates.
		/// </summary>
		private static IEnumerable<TFuturesChain> ToRecords(IEnumerable<IFuturesChainItem> futuresChainItems)
		{
			foreach(var item in futuresChainItems) {
				var record = SMValueFactory.Instance.ConstructRecord<TFuturesChain>();
				record.AlternateSymbol.Set(item.AlternateSymbol);
				record.Expiration.Set(item.ExpirationDate);
				record.Symbol.Set(item.Symbol);
				yield return record;
			}
		}

		/// <summary>
		/// The field is cleared before unsubscribing and disposing, so a second call (after the
		/// handler has released the chain, then from Dispose) does nothing.
		/// </summary>
		private void ReleaseFuturesChain()
		{
			var futureChain = m_FuturesChain;
			m_FuturesChain = null;
			if(futureChain != null) {
				futureChain.StatusChanged -= StatusChangedEvent;
				futureChain.Dispose();
			}
		}

		#region IDisposable Support
		/// <summary>
		/// Runs on the ProviderNode thread like the handler, so the release cannot interleave with
		/// building the value.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(ProviderNode.Instance.InvokeRequired) {
				ProviderNode.Instance.Invoke(() => { Dispose(disposing); });
				return;
			}

			if(!m_isDisposed) {
				ReleaseFuturesChain();
				m_isDisposed = true;
			}

			base.Dispose(disposing);
		}
		#endregion
	}
}
