/*
 * Snapshot form of the conditions service for the ELJ connector. It passes the conditions request,
 * node link and client to SnapshotService and adds no behaviour of its own.
 */
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class SnapshotConditionsSvc : SnapshotService
    {
        #region Constructors

        internal SnapshotConditionsSvc(ConditionsRequest request, CU.ShMem.NodeSvcLink service, DORLABEX.Clients.Common.Interfaces.IClient<IELJConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion
    }
}
