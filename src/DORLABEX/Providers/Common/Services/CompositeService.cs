using System.Collections.Generic;
using System.Linq;
using CU;
using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.Core;

namespace DORLABEX.Providers.Common.Services
{
    /// <summary>
    /// Live service over several responses, one per request: once none of them is busy it replies
    /// with the value GetValue builds from all of them, and after that it updates that value with
    /// UpdateValue on each later change. An error in any response is sent as the reply.
    /// </summary>
    public abstract class CompositeService : ProxyService
    {
        private readonly IList<IResponse> _responses;
        private volatile bool _isSubscribed;

        protected CompositeService(IEnumerable<IRequest<IConnector>> requests, NodeSvcLink service, IClient<IConnector> provider)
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

        /// <summary>
        /// By default the value is built again.
        /// </summary>
        protected virtual void UpdateValue(IList<IResponse> responses)
        {
            SetValue(GetValue(responses));
        }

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
            {
                SetError(error.Status.StatusText);
                return;
            }
            if (Value == null)
                SetValue(GetValue(_responses));
            else
                UpdateValue(_responses);
            SetReply();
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

    /// <summary>
    /// Composite service whose value is a list holding each response's value as one item, in
    /// request order.
    /// </summary>
    public class CompositeService<TItem, TItemView> : CompositeService
        where TItem : IFlatObjectT<TItemView>, IStrLoadSave
        where TItemView : unmanaged
    {
        public CompositeService(IEnumerable<IRequest<IConnector>> requests, NodeSvcLink service, IClient<IConnector> provider)
            : base(requests, service, provider)
        {
        }

        protected override IFlatObject GetValue(IList<IResponse> responses)
        {
            var list = new TFlatList<TItem, TItemView>();
            foreach (var response in responses)
                list.Append((TItem)response.Value);
            return list;
        }

        /// <summary>
        /// Rows are replaced in place, new rows appended and surplus rows removed.
        /// </summary>
        protected override void UpdateValue(IList<IResponse> responses)
        {
            var list = (TFlatList<TItem, TItemView>)Value;
            var count = list.Count;
            uint index = 0;
            foreach (var response in responses)
            {
                if (index < count) list.Replace(index, (TItem)response.Value);
                else list.Append((TItem)response.Value);
                index++;
            }
            if (index < count) list.RemoveRange(index, count - index);
        }
    }
}
