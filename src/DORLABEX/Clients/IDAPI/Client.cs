/*
 * Passes an injected connector to the common base client and forwards each data source request to
 * it.
 */
using DORLABEX.ConnectionManager.Factory.IDAPI;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.Clients.IDAPI
{
    public class Client : Common.Client<IIDAPIConnector>
    {
        public Client(IIDAPIConnector connector)
            : base(connector) { }

        public IIDAPIDataSource GetDataSource()
        {
            // Nothing is stored in this class; every call asks the connector again.
            return Connector.GetDataSource();
        }
    }
}
