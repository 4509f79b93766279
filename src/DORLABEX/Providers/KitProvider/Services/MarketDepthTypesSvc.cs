using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Providers.Common.Services;
using CU.ShMem;

namespace DORLABEX.Providers.KitProvider.Services
{
    /// <summary>
    /// This service determines at which levels (bid and/or ask) different types of
    /// Market Depth information (LMM, MPID, MMSN) is available for the given symbol.
    /// The number of levels (in each side of the order book) is not reported.
    /// 
    /// Used by the MarketDepthTypesProxy.
    /// </summary>
    internal class MarketDepthTypesSvc : Service
    {
        /// <summary> Constructor </summary>
        /// <exception cref="System.ArgumentNullException">Thrown if either request, service or 
        /// provider is null. </exception>
        internal MarketDepthTypesSvc(MarketDepthTypesRequest request, NodeSvcLink service,
            IClient<IKitConnector> provider) : base(request, service, provider)
        { }
    }
}
