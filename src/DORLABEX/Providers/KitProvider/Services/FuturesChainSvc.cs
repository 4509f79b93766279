namespace DORLABEX.Providers.KitProvider.Services
{
    using DORLABEX.ConnectionManager.Factory.Kit;
    using DORLABEX.Providers.Common.Services;
    using DORLABEX.Clients.Kit.Requests;
    using DORLABEX.Clients.Common.Interfaces;

    /// <summary>
    /// Futures chain snapshot service.
    /// </summary>
    internal class FuturesChainSvc : SnapshotService
    {
        #region Constructors and destructor.
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="request">Given Request.</param>
        /// <param name="service">Given Service.</param>
        /// <param name="provider">Given provider.</param>
        internal FuturesChainSvc(FuturesChainRequest request, CU.ShMem.NodeSvcLink service, IClient<IKitConnector> provider)
            : base(request, service, provider)
        {
        }
        #endregion
    }
}
