using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.CScreen.Requests;
using DORLABEX.ConnectionManager.Factory.CScreen;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CScreenProvider.Services
{
    /// <summary>
    /// The CScreenSubscription service
    /// </summary>
    internal class CScreenSubscriptionSvc : Service
    {
        /// <summary>
        /// Construct a new CScreenSubscription service
        /// </summary>
        /// <param name="request">The request object</param>
        /// <param name="service">The service link</param>
        /// <param name="provider">The provider</param>
        internal CScreenSubscriptionSvc(CScreenSubscriptionRequest request, NodeSvcLink service, Clients.Common.Interfaces.IClient<ICScreenConnector> provider)
            : base(request, service, provider)
        {
        }
    }
}
