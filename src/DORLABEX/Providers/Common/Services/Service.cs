using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.Core;

namespace DORLABEX.Providers.Common.Services
{
    /// <summary>
    /// Live service: retrieves one response through the client and replies with its value each
    /// time the response reports a new status, until the link is released.
    /// </summary>
    public class Service : ProxyService
    {
        private readonly IResponse _response;

        public Service(IRequest<IConnector> request, NodeSvcLink service, IClient<IConnector> provider)
            : base(service)
        {
            _response = provider.Retrieve(request);
            // A response that is already done reports its status as soon as the handler is added.
            _response.StatusChanged += OnResponseStatusChanged;
        }

        protected IResponse Response => _response;

        protected virtual IFlatObject GetValue(IResponse response)
        {
            return response.Value;
        }

        private void OnResponseStatusChanged(object sender, IDLStatus status)
        {
            if (IsDisposed || status == null || status.IsBusy)
                return;
            if (status.IsError)
            {
                SetError(status.StatusText);
                return;
            }
            SetReply();
        }

        /// <summary>
        /// Takes the response's current value and sends it.
        /// </summary>
        protected override void SetReply()
        {
            if (IsDisposed)
                return;
            SetValue(GetValue(_response));
            base.SetReply();
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed && disposing && _response != null)
            {
                _response.StatusChanged -= OnResponseStatusChanged;
                _response.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
