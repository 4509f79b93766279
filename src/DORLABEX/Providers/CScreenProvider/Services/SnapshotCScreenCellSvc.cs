using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.CScreen.Requests;
using DORLABEX.ConnectionManager.Factory.CScreen;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CScreenProvider.Services
{
    /// <summary>
    /// The snapshot CScreenCell service
    /// </summary>
    internal class SnapshotCScreenCellSvc : SnapshotService
    {
        /// <summary>
        /// Construct a new CScreenCell service
        /// </summary>
        /// <param name="request">The request object</param>
        /// <param name="service">The service link</param>
        /// <param name="provider">The provider</param>
        internal SnapshotCScreenCellSvc(CScreenCellRequest request, NodeSvcLink service, Clients.Common.Interfaces.IClient<ICScreenConnector> provider)
            : base(request, service, provider)
        {
        }
    }
}
