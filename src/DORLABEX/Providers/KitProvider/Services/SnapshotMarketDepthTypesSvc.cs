using DORLABEX.Clients.Kit.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Providers.Common.Services;

using DORLABEX.Clients.Common.Interfaces;
using CU.ShMem;

namespace DORLABEX.Providers.KitProvider.Services
{
    /// <summary>
    /// Snapshot service to retrieve Market Depth Types for the given symbol; 
    /// Snapshot because Mktdepth Types could be added at any point during the trading day.
    /// Used by the MarketDepthTypesServmitaVik.
    /// </summary>
    internal class SnapshotMarketDepthTypesSvc : SnapshotService
    {
        /// <summary> Constructor </summary>
        /// <exception cref="System.ArgumentNullException">Thrown if either request, service or 
        /// provider is null. </exception>
        internal SnapshotMarketDepthTypesSvc (MarketDepthTypesRequest request, NodeSvcLink service,
            IClient<IKitConnector> provider) : base(request, service, provider)
        { }
    }
}
