using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Providers.Common.Services;
using DORLABEX.Base;

using CU.ShMem;


namespace DORLABEX.Providers.KitProvider.Services
{
    /// <summary>
    /// Service for fetching the available timeseries fields from the KitProvider plug-in.
    /// </summary>
    internal class TimeSeriesFieldListSvc : Service
    {
        /// <summary>
        /// Constructor with no body of its own; all request, link and provider handling is left to
        /// the base Service.
        /// </summary>
        internal TimeSeriesFieldListSvc (Request<IKitConnector> request, NodeSvcLink service,
            IClient<IKitConnector> provider) : base(request, service, provider)
        {}
    }
}
