using CU.ShMem;
using DORLABEX.Clients.CScreen.Requests;
using DORLABEX.ConnectionManager.Factory.CScreen;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CScreenProvider.Services
{
    /// <summary>
    /// The snapshot CScreenDefaultFieldList service
    /// </summary>
    internal class SnapshotCScreenDefaultFieldListSvc : SnapshotService
    {
        /// <summary>
        /// Construct a new CScreenDefaultFieldList service
        /// </summary>
        /// <param name="request">The request object</param>
        /// <param name="service">The service link</param>
        /// <param name="provider">The provider</param>
        internal SnapshotCScreenDefaultFieldListSvc(CScreenDefaultFieldListRequest request, NodeSvcLink service, Clients.Common.Interfaces.IClient<ICScreenConnector> provider)
            : base(request, service, provider)
        {
        }
    }
}
