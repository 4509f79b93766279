using CU.ShMem;
using DORLABEX.Clients.CScreen.Requests;
using DORLABEX.ConnectionManager.Factory.CScreen;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CScreenProvider.Services
{
    /// <summary>
    /// The CScreenDefaultFieldList service
    /// </summary>
    internal class CScreenDefaultFieldListSvc : Service
    {
        /// <summary>
        /// Construct a new CScreenDefaultFieldList service
        /// </summary>
        /// <param name="request">The request object</param>
        /// <param name="service">The service link</param>
        /// <param name="provider">The provider</param>
        internal CScreenDefaultFieldListSvc(CScreenDefaultFieldListRequest request, NodeSvcLink service, Clients.Common.Interfaces.IClient<ICScreenConnector> provider)
            : base(request, service, provider)
        {
        }
    }
}
