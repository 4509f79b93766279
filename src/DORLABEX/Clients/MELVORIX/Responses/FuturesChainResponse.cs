/*
 * Fetches the futures chain for Request.Root, wraps it in a SourceStatus and listens for its
 * status changes. The contract list is built once, the first time the status reports OK, and is
 * kept afterwards. Skip and Take pick a window of the contracts, limited to live ones when
 * requested. Dispose detaches the listener and disposes the chain.
 */
using CU.ShMem;
using com.dallezo.jmaf.futureschain;
using DORLABEX.Base;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Clients.MELVORIX.Statuses;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Core;
using DORLABEX.Common.DLValues;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Clients.MELVORIX.Responses
{
	public class FuturesChainResponse : MELVORIXResponse<FuturesChainRequest, TFlatList<TFuturesChain, TFuturesChainView>>
	{
		private volatile FuturesChain _chain;

		private volatile bool _disposedValue;
		internal FuturesChainResponse(FuturesChainRequest request, IELJConnector dp) : base(request, dp) { }
		protected override void Initialize(IELJConnector dp, out TFlatList<TFuturesChain, TFuturesChainView> value, out IDLStatus status)
		{
			// A null value marks the contract list as not yet built, which is what OnStatusChanged
			// checks.
			value = null;
			_chain = dp.GetFuturesChainFor(Request.Root);
			if (_chain == null)
			{
				status = Status;
				return;
			}
			status = new SourceStatus(_chain);
			_chain.AddStatusListener(this);
			// This is called right away so that a chain already OK gets its records built without
			// waiting for a change.
			OnStatusChanged();
		}

		protected override void OnStatusChanged()
		{
			// Busy changes are not forwarded. Once Value is set, later OK changes are ignored, so
			// the list never refreshes.
			if (Status.IsOK && Value == null)
			{
				var request = Request;
				var onlyLiveContracts = request.OnlyLiveContracts;
				var skip = request.Skip;
				var take = request.Take;
				var items = _chain.GetContracts(onlyLiveContracts);
				// A skip of zero or less skips nothing, and a negative take means no limit. For
				// example, skip 2 and take 3 over 10 contracts yields the third through fifth.
				IEnumerable<FuturesChainItem> selectedItems = (skip > 0 ? items.Skip(skip) : items);
				if (take >= 0)
				{
					selectedItems = selectedItems.Take(take);
				}
				Value = SMValueFactory.Instance.ConstructRecordSet<TFuturesChain, TFuturesChainView>(
					ToRecords(selectedItems));
				base.OnStatusChanged();
			}
			else if (Status.IsError)
			{
				base.OnStatusChanged();
			}
		}

		/// <summary>
		/// Records are produced lazily, one per chain item, as the sequence is enumerated.
		/// </summary>
		private static IEnumerable<TFuturesChain> ToRecords(IEnumerable<FuturesChainItem> futuresChainItems)
		{
			foreach (var futureChainItem in futuresChainItems)
			{
				var record = SMValueFactory.Instance.ConstructRecord<TFuturesChain>();
				record.IsActive.Set(futureChainItem.Active);
				record.AlternateSymbol.Set(futureChainItem.AlternateSymbol);
				record.DeliveryDate.Set(futureChainItem.DeliveryDate);
				record.Expiration.Set(futureChainItem.Expiration);
				record.IsNewStyle.Set(futureChainItem.IsNewStyle);
				record.Period.Set(futureChainItem.Period);
				record.Symbol.Set(futureChainItem.Symbol);
				yield return record;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (!_disposedValue)
			{
				if (disposing)
				{
					if (_chain != null)
					{
						_chain.RemoveStatusListener(this);
						// The response owns the chain it fetched, so it disposes it after removing
						// its listener.
						_chain.Dispose();
					}
				}

				_disposedValue = true;
			}

			base.Dispose(disposing);
		}
	}
}
