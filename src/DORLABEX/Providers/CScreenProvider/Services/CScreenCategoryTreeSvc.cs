using CU.ShMem;
using DORLABEX.Clients.CScreen.Requests;
using DORLABEX.ConnectionManager.Factory.CScreen;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CScreenProvider.Services
{
    /// <summary>
    /// The CScreenCategoryTree service
    /// </summary>
    internal class CScreenCategoryTreeSvc : Service
    {
        /// <summary>
        /// Construct a new CScreenCategoryTree service
        /// </summary>
        /// <param name="request">The request object</param>
        /// <param name="service">The service link</param>
        /// <param name="provider">The provider</param>
        internal CScreenCategoryTreeSvc(CScreenCategoryTreeRequest request, NodeSvcLink service, Clients.Common.Interfaces.IClient<ICScreenConnector> provider)
            : base(request, service, provider)
        {
        }
    }
}
