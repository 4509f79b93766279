using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.Core;

namespace DORLABEX.Providers.Common.Services
{
    /// <summary>
    /// One-shot service over several responses, one per request: once none of them is busy it
    /// replies with the value GetValue builds from all of them (or the first error) and disposes
    /// itself.
    /// </summary>
    public abstract class SnapshotCompositeService : ProxyService
    {
        private readonly IList<IResponse> _responses;
        private volatile bool _isSubscribed;

        protected SnapshotCompositeService(IEnumerable<IRequest<IConnector>> requests, NodeSvcLink service, IClient<IConnector> provider)
            : base(service)
        {
            _responses = requests.Select(provider.Retrieve).ToList();
            // Responses that are already done report as soon as the handler is added; the first
            // reply waits until every response is subscribed.
            foreach (var response in _responses)
                response.StatusChanged += OnResponseStatusChanged;
            _isSubscribed = true;
            Update();
        }

        protected IList<IResponse> Responses => _responses;

        protected abstract IFlatObject GetValue(IList<IResponse> responses);

        private void OnResponseStatusChanged(object sender, IDLStatus status)
        {
            if (!_isSubscribed || IsDisposed || status == null || status.IsBusy)
                return;
            Update();
        }

        private void Update()
        {
            if (IsDisposed || _responses.Any(it => it.Status.IsBusy))
                return;
            var error = _responses.FirstOrDefault(it => it.Status.IsError);
            if (error != null)
                SetError(error.Status.StatusText);
            else
                SetReply(GetValue(_responses));
            Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed && disposing)
            {
                foreach (var response in _responses)
                {
                    response.StatusChanged -= OnResponseStatusChanged;
                    response.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
