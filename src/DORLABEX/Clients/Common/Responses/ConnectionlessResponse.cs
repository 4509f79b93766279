/*
 * Reports a connector's connected state as a boolean scalar read once, when the response is built.
 * Unlike the status response, it attaches no handler to the connector, so Value stays as read and
 * Dispose has nothing to detach.
 */
using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Common.DLValues;
using DORLABEX.Core;
using DORLABEX.ConnectionManager.Factory.Common;

namespace DORLABEX.Clients.Common.Responses
{
    public class ConnectionlessResponse<TConnector> : ConnectionlessResponse<ConnectionlessRequest<TConnector>, TConnector, TScalar<bool>>
        where TConnector : IConnector
    {
        public ConnectionlessResponse(ConnectionlessRequest<TConnector> request, TConnector dp) : base(request, dp)
        {
        }
        protected override TScalar<bool> GetResponseValue() => SMValueFactory.Instance.ConstructScalar(Connector.IsConnected);
    }

    public abstract class ConnectionlessResponse<TRequest, TConnector, TValue> : Response<TRequest, TConnector, TValue>,
        IConnectionlessResponse
        where TRequest : ConnectionlessRequest<TConnector>
        where TConnector : IConnector
        where TValue : class, IFlatObject
    {
        public ConnectionlessResponse(TRequest request, TConnector dp) : base(request, dp)
        {
            // A connected connector was initialized by the base constructor. A disconnected one is
            // initialized here: IsConnected false gives a scalar of false with OK status.
            if (dp.IsConnected) return;

            Initialize();
            OnStatusChanged();
        }
        protected sealed override void Initialize(TConnector provider, out TValue value, out IDLStatus status)
        {
            value = GetResponseValue();
            status = OKStatus.Instance;
        }
        protected abstract TValue GetResponseValue();
    }
}
