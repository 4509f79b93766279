/*
 * Connection status service for the ELJ connector. Its only member hands the connection status
 * request, node link and client to the Service base, which supplies all of its behaviour.
 */
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class ELJConnectionStatusSvc : Service
    {
        #region Constructors

        internal ELJConnectionStatusSvc(ConnectionStatusRequest request, CU.ShMem.NodeSvcLink service, DORLABEX.Clients.Common.Interfaces.IClient<IELJConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion
    }
}
