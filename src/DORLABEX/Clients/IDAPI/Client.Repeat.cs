/*
 * Wraps an injected connector in the common client and hands out the connector's data source on
 * request.
 */
using DORLABEX.ConnectionManager.Factory.IDAPI;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.Clients.IDAPI
{
    public class Client : DORLABEX.Clients.Common.Client<IIDAPIConnector>
    {
        public Client(IIDAPIConnector connector) : base(connector) { }
        /// <summary>
        /// Nothing is cached here; each call goes to the connector.
        /// </summary>
        public IIDAPIDataSource GetDataSource() => base.Connector.GetDataSource();
    }
}
