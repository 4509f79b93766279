/*
 * Binds the shared client base to the IIPAConnector connector type.
 */
using DORLABEX.ConnectionManager.Factory.IPA;

namespace DORLABEX.Clients.IPA
{
  public class Client: Common.Client<IIPAConnector>
  {
    public Client(IIPAConnector connector): base(connector)
    {}
  }
}
