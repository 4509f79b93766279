/*
 * Passes market depth queries unchanged to the wrapped facet, adding only a Clone that shares that
 * facet and a Dispose that does nothing.
 */
using System;
using DalleZo.Utility.CommonCollections;
using DalleZo.Avalanche.MarketDepth;

namespace DalleZo.Avalanche.ProxyKitSupport {
    public class ProxyMarketDepthFacet : IDisposable, MarketDepthFacet {
        /// <summary>
        /// Stores the facet as given; there is no null check.
        /// </summary>
        public ProxyMarketDepthFacet(MarketDepthFacet baseMDFacet) {
            myBaseMDFacet = baseMDFacet;
        }

        /// <summary>
        /// The copy forwards to the same underlying facet instance.
        /// </summary>
        public ProxyMarketDepthFacet Clone() {
            return new ProxyMarketDepthFacet(myBaseMDFacet);
        }

        public void Dispose() {
        }

    #region MarketDepth

        public IMarketDepthInfo GetMarketDepthInfoFor(SymbolName symbol) {
            return myBaseMDFacet.GetMarketDepthInfoFor(symbol);
        }

        public IMarketDepthData GetMarketDepthFor(SymbolName symbol, int sourceId, int typeId, int filterId, int view, int grouping, bool isClientAggregate) {
            return myBaseMDFacet.GetMarketDepthFor(symbol, sourceId, typeId, filterId, view, grouping, isClientAggregate);
        }

    #endregion /MarketDepth

        private MarketDepthFacet myBaseMDFacet;
        private ObjectCollection myMarketDepths = new ObjectCollection();
    }
}
