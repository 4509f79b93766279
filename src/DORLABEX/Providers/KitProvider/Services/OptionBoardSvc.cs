/*
 * Wraps an OptionBoardRequest as a Kit-connector service. All of its behavior comes from the
 * Service base, which receives the request, node link and provider unchanged.
 */
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Providers.Common.Services;

using DORLABEX.Clients.Common.Interfaces;
using CU.ShMem;


namespace DORLABEX.Providers.KitProvider.Services
{
    /// <summary>
    /// Service to retrieve/update option requests. 
    /// </summary>
    internal class OptionBoardSvc : Service
    {
        internal OptionBoardSvc (OptionBoardRequest request, NodeSvcLink service, 
            IClient<IKitConnector> provider) : base(request, service, provider)
        { }
    }
}
