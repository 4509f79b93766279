/*
 * Reports whether a connector is connected as a boolean scalar and, unless the request is a
 * snapshot, keeps that value current. Initialize reads the value, sets OK and subscribes to the
 * connector's status event. Each event, moved onto the ProviderNode thread when needed, re-reads
 * the value and raises StatusChanged. Dispose removes the subscription.
 */
using CU.ShMem;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Processors;
using DORLABEX.Core;
using DORLABEX.ConnectionManager.Factory.Common;

namespace DORLABEX.Clients.Common.Responses
{
    public class ConnectionStatusResponse<TConnector> : ConnectionStatusResponse<ConnectionStatusRequest<TConnector>, TConnector, TScalar<bool>>
        where TConnector : IConnector

    {
        public ConnectionStatusResponse(ConnectionStatusRequest<TConnector> request, TConnector dp) : base(request, dp)
        {
        }
        protected override TScalar<bool> GetResponseValue() => SMValueFactory.Instance.ConstructScalar(Connector.IsConnected);
    }

    public abstract class ConnectionStatusResponse<TRequest, TConnector, TValue> : Response<TRequest, TConnector, TValue>
        where TRequest : ConnectionStatusRequest<TConnector>
        where TConnector : IConnector
        where TValue : class, IFlatObject
    {
        #region Volatile fields
        private volatile bool _disposedValue;
        #endregion

        public ConnectionStatusResponse(TRequest request, TConnector dp) : base(request, dp)
        {
            // When the connector is connected, the base constructor has already run Initialize.
            // Otherwise it runs here, so a disconnected connector still ends with OK status and a
            // false value.
            if (dp.IsConnected) return;

            Initialize();
            OnStatusChanged();
        }
        protected sealed override void Initialize(TConnector provider, out TValue value, out IDLStatus status)
        {
            value = GetResponseValue();
            status = OKStatus.Instance;

            if (Request.IsSnapshot) return;

            // Removing the handler first keeps a single subscription even if Initialize runs more
            // than once.
            provider.OnStatusChanged -= OnConnectionStatusChanged;
            provider.OnStatusChanged += OnConnectionStatusChanged;
        }
        private void OnConnectionStatusChanged(IConnector sender)
        {
            // Updates must run on the ProviderNode thread. A call from another thread is re-posted
            // there and the current call returns.
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(new TCallback0.DCallback(() => OnConnectionStatusChanged(sender)));
                return;
            }

            Value = GetResponseValue();
            OnStatusChanged();
        }
        #region IResponse implementation.
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    var connector = Connector;
                    if (connector != null) connector.OnStatusChanged -= OnConnectionStatusChanged;
                }

                _disposedValue = true;
            }
            base.Dispose(disposing);
        }
        #endregion
        protected abstract TValue GetResponseValue();
    }
}
