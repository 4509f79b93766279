/*
 * Binds the shared connection-status request to the eSignal connector type and passes the snapshot
 * flag straight to the common base.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.ESignal.Responses;
using DORLABEX.ConnectionManager.Factory.ESignal;

namespace DORLABEX.Clients.ESignal.Requests
{
   public class ConnectionStatusRequest : Common.Requests.ConnectionStatusRequest<IESignalConnector>
   {
      public ConnectionStatusRequest(bool isSnapshot) : base(isSnapshot) { }
   }

}
