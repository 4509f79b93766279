/*
 * Gets the market depth display types for a symbol and exposes them as a string array. Initialize
 * asks the kit's parent, when it is a MarketDepthFacet, for the symbol's depth info, subscribes to
 * its status and runs the handler once. On the ProviderNode thread the handler ignores
 * Downloading. On Ok it rebuilds the array of formatted descriptions and, for snapshot requests,
 * releases the info so no later updates arrive. Every status the handler does not ignore is
 * forwarded to listeners, and Dispose releases the info if it is still held.
 */
using System.Linq;

using CU.ShMem;

using DalleZo.Avalanche;
using DalleZo.Avalanche.MarketDepth;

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
	public class MarketDepthTypesResponse : Response<MarketDepthTypesRequest, IKitConnector, TStringArray>
	{
		private volatile IMarketDepthInfo m_MarketDepthInfo = null;
		private volatile bool m_isDisposed = false;

		internal MarketDepthTypesResponse(MarketDepthTypesRequest request, IKitConnector dp) : base(request, dp)
		{
			return;
		}

		protected override void Initialize(IKitConnector dp, out TStringArray value, out IDLStatus status)
		{
			value = null;

			// If the parent is not a MarketDepthFacet, the cast gives null, the status wraps null
			// and nothing is subscribed.
			var marketFacet = Connector.GetKit().ParentKit as MarketDepthFacet;
			m_MarketDepthInfo = marketFacet?.GetMarketDepthInfoFor(new SymbolName(Request.Symbol));

			status = new SourceStatus(m_MarketDepthInfo);
			if(m_MarketDepthInfo != null) {
				m_MarketDepthInfo.StatusChangedEvent += StatusChangedEvent;
				StatusChangedEvent(m_MarketDepthInfo);
			}

			return;
		}

		private void StatusChangedEvent(StatusSource source)
		{
			if(ProviderNode.Instance.InvokeRequired) {
				ProviderNode.Instance.Invoke(() => { StatusChangedEvent(source); });
				return;
			}

			var marketDepthInfo = m_MarketDepthInfo;
			// Downloading means no data yet, so nothing is reported until the status moves on.
			if(marketDepthInfo == null || marketDepthInfo.StatusCode == StatusCode.Downloading) {
				return;
			}

			if(marketDepthInfo.StatusCode == StatusCode.Ok) {
				var displayTypesIter = marketDepthInfo.GetDisplayTypes();
				// Example: a default, client-aggregate type with source id S and type id 2 gives
				// "*::S_2_T::" followed by the source description, " - " and the type description;
				// non-default types start with "::" and use F.
				var typeDescriptions = from typeInfo in displayTypesIter
														 let isDefault = typeInfo.IsDefault ? "*" : ""
														 select isDefault + "::" + typeInfo.SourceInfo.Id + "_" + typeInfo.Id + "_" + (typeInfo.IsClientAggregate ? "T" : "F") + "::"
														 + typeInfo.SourceInfo.Description
														 + " - " + typeInfo.Description;

				// The first Ok creates the array; a later Ok clears and refills the same Value
				// object instead of replacing it.
				if(Value == null) {
					Value = SMValueFactory.Instance.ConstructStringArray(typeDescriptions);
				}
				else {
					Value.Clear();
					Value.AppendRange(typeDescriptions);
				}

				// This makes the response appear as a snapshot. Very important to do this AFTER the Value has been updated
				if(Request.IsSnapshot == true) {
					ReleaseMarketDepthInfo();
				}
			}

			// Errors and any other status except Downloading reach listeners, even though only Ok
			// changes Value.
			OnStatusChanged();
			return;
		}

		private void ReleaseMarketDepthInfo()
		{
			// The field is cleared first, so a repeated call does nothing and a queued handler
			// call sees null and returns.
			var marketDepthInfo = m_MarketDepthInfo;
			m_MarketDepthInfo = null;
			if(marketDepthInfo != null) {
				marketDepthInfo.StatusChangedEvent -= StatusChangedEvent;
				marketDepthInfo.DecrementRefCount();
			}
			return;
		}

		#region IDisposable Support
		protected override void Dispose(bool disposing)
		{
			// Marshalled like the handler, so the release cannot run while the handler is in
			// progress.
			if(ProviderNode.Instance.InvokeRequired) {
				ProviderNode.Instance.Invoke(() => { Dispose(disposing); });
				return;
			}

			if(!m_isDisposed) {
				ReleaseMarketDepthInfo();
				m_isDisposed = true;
			}

			base.Dispose(disposing);
		}
		#endregion
	}
}
