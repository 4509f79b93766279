/*
 * Wraps an IITDSConnector in the common client base and passes each data-source request straight
 * to the connector.
 */
using DORLABEX.ConnectionManager.Factory.WELSALIO;

namespace DORLABEX.Clients.WELSALIO
{
    public class Client : Common.Client<IITDSConnector>
    {
        public Client(IITDSConnector connector)
            : base(connector)
        {
        }

        public DORLABEX.WELSALIO.Data.IITDSDataSource GetDataSource() => this.Connector.GetDataSource();
    }
}
