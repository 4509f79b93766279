using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common;

namespace DORLABEX.Common.Processors
{
    /// <summary>
    /// Routes node links to the providers' service methods. A provider registers its ServiceMethod
    /// methods, keyed by the service number they serve (the request record's user type, carried in
    /// the link's RqData.UserID); a link is served by the method of lowest Order among those
    /// registered for its number. The running services are kept by link until released; a link
    /// that no method serves gets the DummyProvider's error reply.
    /// </summary>
    public sealed class ServiceProcessor : IServiceProcessor
    {
        public static readonly ServiceProcessor Instance = new ServiceProcessor();

        private sealed class Method
        {
            public Provider Provider;
            public int Order;
            public Func<NodeSvcLink, ISMService> Call;
        }

        private readonly object _lock = new object();
        private readonly Dictionary<int, List<Method>> _methods = new Dictionary<int, List<Method>>();
        private readonly Dictionary<NodeSvcLink, ISMService> _services = new Dictionary<NodeSvcLink, ISMService>();
        private readonly DummyProvider _dummyProvider = new DummyProvider();

        private ServiceProcessor() { }

        #region Providers

        public void Register(Provider provider)
        {
            lock (_lock)
            {
                foreach (var pair in provider.GetServiceMethods())
                {
                    if (!_methods.TryGetValue(pair.Key.ID, out var list))
                        _methods[pair.Key.ID] = list = new List<Method>();
                    list.Add(new Method { Provider = provider, Order = pair.Key.Order, Call = pair.Value });
                    list.Sort((a, b) => a.Order.CompareTo(b.Order));
                }
            }
        }

        public void Unregister(Provider provider)
        {
            lock (_lock)
            {
                foreach (var list in _methods.Values)
                    list.RemoveAll(it => it.Provider == provider);
            }
        }

        public bool IsServiceRegistered(int serviceID)
        {
            lock (_lock)
                return _methods.TryGetValue(serviceID, out var list) && list.Count > 0;
        }

        #endregion

        #region Services

        public void Register(ISMService svc)
        {
            if (svc?.SvcLink == null)
                return;
            lock (_lock)
                _services[svc.SvcLink] = svc;
        }

        public void Unregister(ISMService svc)
        {
            if (svc?.SvcLink == null)
                return;
            lock (_lock)
            {
                if (_services.TryGetValue(svc.SvcLink, out var known) && known == svc)
                    _services.Remove(svc.SvcLink);
            }
        }

        /// <summary>
        /// Starts the service for the link; the methods registered for its number are tried in
        /// Order until one gives a service.
        /// </summary>
        public ISMService ExecuteService(NodeSvcLink svcLink)
        {
            Method[] methods;
            lock (_lock)
            {
                methods = _methods.TryGetValue(svcLink.RqData.UserID, out var list) ? list.ToArray() : new Method[0];
            }

            foreach (var method in methods)
            {
                var svc = method.Call(svcLink);
                if (svc != null)
                {
                    Register(svc);
                    return svc;
                }
            }

            _dummyProvider.Execute(svcLink);
            return null;
        }

        public void ReleaseService(NodeSvcLink svcLink)
        {
            ISMService svc;
            lock (_lock)
            {
                if (!_services.TryGetValue(svcLink, out svc))
                    return;
                _services.Remove(svcLink);
            }
            svc.Dispose();
        }

        public void RefreshService(NodeSvcLink svcLink)
        {
            ISMService svc;
            lock (_lock)
                _services.TryGetValue(svcLink, out svc);
            if (svc != null)
                svc.Refresh(this);
            else
                ExecuteService(svcLink);
        }

        /// <summary>
        /// Releases every running service.
        /// </summary>
        public void Clear()
        {
            ISMService[] services;
            lock (_lock)
            {
                services = _services.Values.ToArray();
                _services.Clear();
            }
            foreach (var svc in services)
                svc.Dispose();
        }

        void IServiceProcessor.Execute(NodeSvcLink svcLink) => ExecuteService(svcLink);

        void IServiceProcessor.Release(NodeSvcLink svcLink) => ReleaseService(svcLink);

        #endregion
    }
}
