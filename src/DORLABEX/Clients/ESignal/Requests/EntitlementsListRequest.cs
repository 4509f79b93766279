/*
 * A connectionless eSignal request whose snapshot flag goes to the base; GetResponse builds an
 * EntitlementsListResponse from this request and the given connector.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.ESignal.Responses;
using DORLABEX.ConnectionManager.Factory.ESignal;

namespace DORLABEX.Clients.ESignal.Requests
{
    public class EntitlementsListRequest : ConnectionlessRequest<IESignalConnector>
    {
      public EntitlementsListRequest(bool isSnapshot) : base(isSnapshot) { }
      protected override IResponse GetResponse(IESignalConnector dp) => new EntitlementsListResponse(this, dp);
    }
}
