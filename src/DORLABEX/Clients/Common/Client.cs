/*
 * Holds one connector and passes it to requests. Retrieve on the base class asks the subclass for
 * its connector through GetConnector, then lets the request build the response from it.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Common;

namespace DORLABEX.Clients.Common
{
    public class Client<TConnector> : Client, IClient<TConnector>
        where TConnector : IConnector
    {
        #region IClient implementation

        public TConnector Connector { get; }
        #endregion

        #region Constructors

        public Client(TConnector connector) => Connector = connector;
        #endregion

        #region Auxiliary methods
        protected override IConnector GetConnector() => Connector;
        #endregion
    }

    public abstract class Client : IClient<IConnector>
    {
        #region Abstract methods
        protected abstract IConnector GetConnector();
        #endregion

        #region IClient implementation
        IConnector IClient<IConnector>.Connector => GetConnector();

        /// <summary>
        /// The request, not the client, chooses the response type. A connector of the wrong type
        /// fails inside the request's own GetResponse.
        /// </summary>
        public IResponse Retrieve(IRequest<IConnector> request) => request.GetResponse(GetConnector());
        #endregion
    }
}
