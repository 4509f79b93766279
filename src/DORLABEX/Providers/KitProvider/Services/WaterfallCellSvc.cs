using DORLABEX.Clients.Kit.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Providers.Common.Services;

using DORLABEX.Clients.Common.Interfaces;
using CU.ShMem;


namespace DORLABEX.Providers.KitProvider.Services
{
    /// <summary>
    /// Service to get Waterfall values for the WaterfallCellLink
    /// </summary>
    internal class WaterfallCellSvc : Service
    {
        /// <summary> Constructor </summary>
        /// <exception cref="System.ArgumentNullException">Thrown if either request, service or 
        /// provider is null. </exception>
        internal WaterfallCellSvc(WaterfallCellRequest request, NodeSvcLink service,
            IClient<IKitConnector> provider) : base(request, service, provider)
        { }
    }
}
