/*
 * Specializes the common client base for kit connectors, handing the connector to the base.
 */
using DORLABEX.ConnectionManager.Factory.Kit;

namespace DORLABEX.Clients.Kit
{
    public class Client : Common.Client<IKitConnector>
    {
        public Client(IKitConnector connector) : base(connector) { }
    }
}
