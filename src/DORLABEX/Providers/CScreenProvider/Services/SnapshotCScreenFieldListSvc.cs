using CU.ShMem;
using DORLABEX.Clients.CScreen.Requests;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.ConnectionManager.Factory.CScreen;
using Services = DORLABEX.Providers.Common.Services;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CScreenProvider.Services
{
    /// <summary>
    /// The snapshot CScreenFieldList service
    /// </summary>
    internal class SnapshotCScreenFieldListSvc : SnapshotService
    {
        /// <summary>
        /// Construct a new CScreenFieldList service
        /// </summary>
        /// <param name="request">The request object</param>
        /// <param name="service">The service link</param>
        /// <param name="provider">The provider</param>
        internal SnapshotCScreenFieldListSvc(CScreenFieldListRequest request, NodeSvcLink service, Clients.Common.Interfaces.IClient<ICScreenConnector> provider)
            : base(request, service, provider)
        {
        }
    }
}
