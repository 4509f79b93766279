using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CU.ShMem;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Processors;
using DORLABEX.Common.Services;
using DORLABEX.ConnectionManager.Factory.Common;

namespace DORLABEX.Providers.Common
{
    /// <summary>
    /// Base of the providers that CompositeProvider hosts. A provider's public methods tagged with
    /// ServiceMethod take the node link and return the service that answers it; an admin provider
    /// registers them with the service processor when it is first initialized, and takes them out
    /// again when disposed.
    /// </summary>
    public class Provider : INodeProvider
    {
        private readonly bool _admin;
        private volatile bool _isRegistered;
        private volatile bool _isInitialized;
        private volatile bool _isRunning;
        private volatile bool _isDisposed;

        public Provider(bool admin)
            : this(null, admin)
        {
        }

        public Provider(IConnector connector, bool admin)
        {
            Connector = connector;
            _admin = admin;
        }

        /// <summary>
        /// The connector whose data the provider serves, null for providers that need none.
        /// </summary>
        public IConnector Connector { get; }

        public bool IsInitialized => _isInitialized;

        /// <summary>
        /// Raised each time the provider is (re)initialized.
        /// </summary>
        public event Action<INodeProvider> OnInitialized;

        /// <summary>
        /// Initializes once; later calls do nothing.
        /// </summary>
        public virtual void Initialize()
        {
            if (!_isInitialized)
                Reinitialize();
        }

        /// <summary>
        /// Registers the service methods (first time only), then marks the provider initialized and
        /// tells the listeners.
        /// </summary>
        protected void Reinitialize()
        {
            if (_admin && !_isRegistered)
            {
                ServiceProcessor.Instance.Register(this);
                _isRegistered = true;
            }
            _isInitialized = true;
            OnInitialized?.Invoke(this);
        }

        /// <summary>
        /// The provider's service methods with their ServiceMethod tags. Only the methods the
        /// provider's own class declares count (a subclass names again, on its override, each
        /// inherited method it serves), so providers sharing a base do not serve the same numbers.
        /// </summary>
        public IEnumerable<KeyValuePair<ServiceMethodAttribute, Func<NodeSvcLink, ISMService>>> GetServiceMethods()
        {
            foreach (var method in GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                var parameters = method.GetParameters();
                if (!typeof(ISMService).IsAssignableFrom(method.ReturnType) || parameters.Length != 1 || parameters[0].ParameterType != typeof(NodeSvcLink))
                    continue;
                var attributes = method.GetCustomAttributes<ServiceMethodAttribute>(false).ToArray();
                if (attributes.Length == 0)
                    continue;
                var target = method;
                Func<NodeSvcLink, ISMService> call = link => (ISMService)target.Invoke(this, new object[] { link });
                foreach (var attribute in attributes)
                    yield return new KeyValuePair<ServiceMethodAttribute, Func<NodeSvcLink, ISMService>>(attribute, call);
            }
        }

        #region INodeProvider

        public bool IsRunning => _isRunning;

        /// <summary>
        /// The node starts its provider here: Start initializes it (CompositeProvider builds its
        /// providers then), as Stop undoes it.
        /// </summary>
        public virtual bool Start()
        {
            Initialize();
            return _isRunning = true;
        }

        public virtual void Stop()
        {
            _isRunning = false;
        }

        public virtual void OnAdded(NodeSvcLink link)
        {
            ServiceProcessor.Instance.ExecuteService(link);
        }

        public virtual void OnRemoving(NodeSvcLink link)
        {
            ServiceProcessor.Instance.ReleaseService(link);
        }

        public virtual void OnRefresh(NodeSvcLink link)
        {
            ServiceProcessor.Instance.RefreshService(link);
        }

        #endregion

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;
            _isDisposed = true;
            if (disposing && _isRegistered)
            {
                ServiceProcessor.Instance.Unregister(this);
                _isRegistered = false;
            }
            _isRunning = false;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
