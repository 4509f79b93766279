/*
 * Declares a client as its connector plus Retrieve. Covariance lets a client of a specific
 * connector act as IClient<IConnector>.
 */
using CU.ShMem;
using DORLABEX.Core;
using DORLABEX.ConnectionManager.Factory.Common;

namespace DORLABEX.Clients.Common.Interfaces
{
    public interface IClient<out TConnector> where TConnector : IConnector
    {
        #region Public properties
        TConnector Connector { get; }
        #endregion

        #region Public services
        IResponse Retrieve(IRequest<IConnector> request);
        #endregion
    }
}
