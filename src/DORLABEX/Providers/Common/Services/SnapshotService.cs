using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.Core;

namespace DORLABEX.Providers.Common.Services
{
    /// <summary>
    /// One-shot service: retrieves one response through the client and, once the response is no
    /// longer busy, replies with its value (or its error) and disposes itself.
    /// </summary>
    public class SnapshotService : ProxyService
    {
        private IResponse _response;

        public SnapshotService(IRequest<IConnector> request, NodeSvcLink service, IClient<IConnector> provider)
            : base(service)
        {
            Initialize(provider.Retrieve(request));
        }

        /// <summary>
        /// For services that retrieve the response themselves and hand it on through Initialize.
        /// </summary>
        protected SnapshotService(NodeSvcLink service)
            : base(service)
        {
        }

        protected IResponse Response => _response;

        /// <summary>
        /// Starts listening to the response; a null response is answered with an error.
        /// </summary>
        protected void Initialize(IResponse response)
        {
            _response = response;
            if (response == null)
            {
                SetError("No response.");
                Dispose();
                return;
            }
            // A response that is already done reports its status as soon as the handler is added.
            response.StatusChanged += OnResponseStatusChanged;
        }

        protected virtual IFlatObject GetValue(IResponse response)
        {
            return response.Value;
        }

        protected void OnResponseStatusChanged(object sender, IDLStatus status)
        {
            if (IsDisposed || status == null || status.IsBusy)
                return;
            if (status.IsError)
            {
                SetError(status.StatusText);
                Dispose();
                return;
            }
            SetReply();
        }

        /// <summary>
        /// Replies with the response's value, then the service is done.
        /// </summary>
        protected override void SetReply()
        {
            if (IsDisposed)
                return;
            SetValue(GetValue(_response));
            base.SetReply();
            Dispose();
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
