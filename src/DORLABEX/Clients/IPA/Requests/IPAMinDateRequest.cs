/*
 * Carries no parameters and creates an IPAMinDateResponse over the supplied connector.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.IPA;

namespace DORLABEX.Clients.IPA.Requests
{
  public class IPAMinDateRequest: Request<IIPAConnector>
  {
    public IPAMinDateRequest()
    {
    }

    protected override IResponse GetResponse(IIPAConnector dp) => new Responses.IPAMinDateResponse(this, dp);
  }
}
