namespace DORLABEX.Providers.KitProvider.Services
{
    using DORLABEX.Providers.Common.Services;
    using DORLABEX.ConnectionManager.Factory.Kit;
    using DORLABEX.Clients.Common.Requests;
    using DORLABEX.Clients.Common.Interfaces;

    /// <summary>
    /// Snapshot TimeSeries field List service.
    /// </summary>
    internal class SnapshotTimeSeriesFieldListSvc : SnapshotService
    {
        #region Constructors and destructor.
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="request">Given Request.</param>
        /// <param name="service">Given Service.</param>
        /// <param name="provider">Given provider.</param>
        internal SnapshotTimeSeriesFieldListSvc(Request<IKitConnector> request, CU.ShMem.NodeSvcLink service, IClient<IKitConnector> provider)
            : base(request, service, provider)
        {
        }
        #endregion
    }
}
