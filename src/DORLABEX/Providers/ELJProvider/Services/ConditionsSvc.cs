/*
 * Conditions service for the ELJ connector. Its only member hands the conditions request, node
 * link and client to the Service base, which supplies all of its behaviour.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class ConditionsSvc : Service
    {
        #region Constructors

        internal ConditionsSvc(ConditionsRequest request, CU.ShMem.NodeSvcLink service, DORLABEX.Clients.Common.Interfaces.IClient<IELJConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion
    }
}
