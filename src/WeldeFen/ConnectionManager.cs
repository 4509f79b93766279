/*
 * Holds one process-wide wrapper around an inner CM instance and forwards the connection-manager
 * and connector interfaces to it. Start disposes any earlier inner instance, builds a new one from
 * the given settings and starts it. If a callback is given, Start first attaches a handler that
 * runs the callback once the inner instance reports itself initialized. Most members pass calls
 * straight through. Those using null-conditional forwarding return null, false or -100 before
 * Start has run. Event adds, Connect, the parameterless Start and the setters dereference the
 * field directly and so need Start to have run first.
 */
using CommonUtility;

using DORLABEX.Common.Attributes;

using DalleZo.Utility.NetworkProxies;

using DradaVo.ConnectionManager.CScreen.Interfaces;
using DradaVo.ConnectionManager.Common;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.ELJ.Interfaces;
using DradaVo.ConnectionManager.Entities;
using DradaVo.ConnectionManager.IDAPI.Interfaces;
using DradaVo.ConnectionManager.IPA.Interfaces;
using DradaVo.ConnectionManager.WELSALIO.Interfaces;
using DradaVo.ConnectionManager.Launcher.Interfaces;
using DradaVo.ConnectionManager.SSO.Interfaces;
using DradaVo.ConnectionManager.Zephyr.Interfaces;
using DradaVo.ConnectionManager.ZE.Interfaces;

using System;
using System.Collections.Generic;

using CM = DradaVo.ConnectionManager.ConnectionManager;
using IConnector = DORLABEX.ConnectionManager.Factory.Common.IConnector;
using IFactoryConnector = DORLABEX.ConnectionManager.Factory.IConnector;
using ConnectorStatusChanged = DORLABEX.ConnectionManager.Factory.Common.StatusChanged;
using StatusChanged = DradaVo.ConnectionManager.Common.Interfaces.StatusChanged;
using ICommonConnectionManager = DradaVo.ConnectionManager.Common.Interfaces.IConnectionManager;

namespace WeldeFen
{
    internal class ConnectionManager : DradaVo.ConnectionManager.Interfaces.IConnectionManager, IFactoryConnector
    {
        /// <summary>
        /// Created eagerly and, with the private constructor, the only instance, so every caller of
        /// Instance shares the same inner connection manager.
        /// </summary>
        private static readonly ConnectionManager _instance = new ConnectionManager();

        /// <summary>
        /// Volatile so that threads reading these fields see the latest reference written by Start
        /// or Dispose.
        /// </summary>
        private volatile Action _onStarted;
        private volatile CM _connectionManager;
        private volatile bool _disposedValue;

        public static ConnectionManager Instance
        {
            get
            {
                return _instance;
            }
        }

        private ConnectionManager() { }

        public void Start(Dictionary<string, object> SAMLConnectionInfo, FSSettings fsSettings, CscreenSettings csSettings, IPASettings ipaSettings, ZESettings zeSettings, string deviceId = null,
            string otpCode = null, ProxySettings proxySettings = null, bool overrideSSO = false, EServerConnectionType connType = EServerConnectionType.ESCTDefault,
            bool useNewProtocol = false, NetworkProxyHandler networkProxy = null, Action onStarted = null)
        {
            // Replacing the inner instance without disposing it would leave the earlier connection
            // running. On the first call the field is null and this does nothing.
            _connectionManager?.Dispose();

            _onStarted = onStarted;

            // 180000 is passed through unchanged as the final constructor argument.
            _connectionManager = new CM(SAMLConnectionInfo, fsSettings, csSettings, ipaSettings, zeSettings, deviceId, otpCode, proxySettings, overrideSSO, connType, useNewProtocol, networkProxy, 180000);

            // Attached only when a callback exists and before the inner Start call, so a status
            // change raised during startup is still seen.
            if (_onStarted != null)
            {
                _connectionManager.OnStatusChanged += OnInitialized;
            }

            _connectionManager.Start();
        }

        /// <summary>
        /// Called on every status change until initialization. Once IsInitialized is true it
        /// detaches itself before invoking the callback, so the callback runs at most once per
        /// subscription even if more status changes follow.
        /// </summary>
        private void OnInitialized(ICommonConnectionManager sender, int statusId)
        {
            if (_connectionManager.IsInitialized)
            {
                _connectionManager.OnStatusChanged -= OnInitialized;

                _onStarted?.Invoke();
            }
        }

        /// <summary>
        /// Casting a null field to an interface yields null, so reading this before Start throws
        /// NullReferenceException.
        /// </summary>
        public bool IsConnected { get { return ((IConnector)_connectionManager).IsConnected; } }

        /// <summary>
        /// Handlers go onto the current inner instance only. A later Start that replaces that
        /// instance leaves them on the disposed one, so callers must subscribe again.
        /// </summary>
        event ConnectorStatusChanged IConnector.OnStatusChanged
        {
            add
            {
                ((IConnector)_connectionManager).OnStatusChanged += value;
            }

            remove
            {
                ((IConnector)_connectionManager).OnStatusChanged -= value;
            }
        }

        public event ConnectorStatusChanged OnConnected
        {
            add
            {
                ((IConnector)_connectionManager).OnConnected += value;
            }

            remove
            {
                ((IConnector)_connectionManager).OnConnected -= value;
            }
        }

        /// <summary>
        /// Lookup of a typed connector is done entirely by the inner instance through the factory
        /// interface; the IsInterface attribute marks T as expected to be an interface type.
        /// </summary>
        public T Get<[IsInterface] T>() where T : IConnector
        {
            return ((IFactoryConnector)_connectionManager).Get<T>();
        }

        public bool TryGet<[IsInterface] T>(out T connectionManager) where T : IConnector
        {
            return ((IFactoryConnector)_connectionManager).TryGet<T>(out connectionManager);
        }

        public IEnumerable<IConnector> GetAll()
        {
            return ((IFactoryConnector)_connectionManager).GetAll();
        }

        /// <summary>
        /// This explicit connector WakeUp returns nothing and forwards through the connector
        /// interface. The public WakeUp below calls the inner instance's own method and returns
        /// false when there is no inner instance.
        /// </summary>
        void IConnector.WakeUp()
        {
            ((IConnector)_connectionManager).WakeUp();
        }

        public void Sleep()
        {
            ((IConnector)_connectionManager).Sleep();
        }

        /// <summary>
        /// This and the sub-manager properties below return null until Start has created the inner
        /// instance.
        /// </summary>
        public ILauncherConnectionManager LauncherConnectionManager
        {
            get
            {
                return _connectionManager?.LauncherConnectionManager;
            }
        }

        public ISSOConnectionManager SSOConnectionManager
        {
            get
            {
                return _connectionManager?.SSOConnectionManager;
            }
        }

        public IZephyrConnectionManager ZephyrConnectionManager
        {
            get
            {
                return _connectionManager?.ZephyrConnectionManager;
            }
        }

        public IELJConnectionManager ELJConnectionManager
        {
            get
            {
                return _connectionManager?.ELJConnectionManager;
            }
        }

        public ICScreenConnectionManager CScreenConnectionManager
        {
            get
            {
                return _connectionManager?.CScreenConnectionManager;
            }
        }

        public IIPAConnectionManager IPAConnectionManager
        {
            get
            {
                return _connectionManager?.IPAConnectionManager;
            }
        }

        public IITDSConnectionManager WELSALIOConnectionManager
        {
            get
            {
                return _connectionManager?.WELSALIOConnectionManager;
            }
        }    

        public IIDAPIConnectionManager IDAPIConnectionManager
        {
            get
            {
                return _connectionManager?.IDAPIConnectionManager;
            }
        }

        public IZEConnectionManager ZEConnectionManager
        {
            get
            {
                return _connectionManager?.ZEConnectionManager;
            }
        }

        public Input Input
        {
            get
            {
                return _connectionManager?.Input;
            }
        }

        public Output Output
        {
            get
            {
                return _connectionManager?.Output;
            }
        }

        /// <summary>
        /// Add dereferences the field, so subscribing before Start throws. Remove checks for null,
        /// so unsubscribing during teardown is tolerated.
        /// </summary>
        public event StatusChanged OnStatusChanged
        {
            add
            {
                _connectionManager.OnStatusChanged += value;
            }

            remove
            {
                if (_connectionManager != null)
                {
                    _connectionManager.OnStatusChanged -= value;
                }
            }
        }

        public event LogUpdated OnLogUpdated
        {
            add
            {
                _connectionManager.OnLogUpdated += value;
            }

            remove
            {
                if (_connectionManager != null)
                {
                    _connectionManager.OnLogUpdated -= value;
                }
            }
        }

        public event CredentialsSourceSet OnCredentialsSourceSet
        {
            add
            {
                _connectionManager.OnCredentialsSourceSet += value;
            }

            remove
            {
                if (_connectionManager != null)
                {
                    _connectionManager.OnCredentialsSourceSet -= value;
                }
            }
        }

        /// <summary>
        /// Like Connect and the parameterless Start below, this calls the inner instance directly
        /// and throws if Start(…) with settings has not run.
        /// </summary>
        public void SetRecurringRefreshFrequency(int recurringRefreshFrequency)
        {
            _connectionManager.SetRecurringRefreshFrequency(recurringRefreshFrequency);
        }

        public void SetSAMLConnectionInfo(Dictionary<string, object> connInfo)
        {
            _connectionManager.SetSAMLConnectionInfo(connInfo);
        }

        /// <summary>
        /// Restarts the existing inner instance without rebuilding it or reattaching the onStarted
        /// handler.
        /// </summary>
        public void Start()
        {
            _connectionManager.Start();
        }

        public void Stop()
        {
            _connectionManager?.Stop();
        }

        public string GetStatus()
        {
            return _connectionManager?.GetStatus();
        }

        public string GetStatusDescription()
        {
            return _connectionManager?.GetStatusDescription();
        }

        public void Connect()
        {
            _connectionManager.Connect();
        }

        public void Disconnect()
        {
            _connectionManager?.Disconnect();
        }

        /// <summary>
        /// After the listener is created, the inner instance is forced asleep with force set to
        /// true. A plain FallAsleep() call would pass false instead.
        /// </summary>
        public void CreateWSListener()
        {
            _connectionManager?.CreateWSListener();

            _connectionManager?.FallAsleep(true);
        }

        public bool FallAsleep(bool force = false)
        {
            return _connectionManager?.FallAsleep(force) ?? false;
        }

        public bool WakeUp()
        {
            return _connectionManager?.WakeUp() ?? false;
        }

        public void Step(int tickCount)
        {
            _connectionManager?.Step(tickCount);
        }

        public void Step()
        {
            _connectionManager?.Step();
        }

        public void Poke()
        {
            _connectionManager?.Poke();
        }

        public int PostNotificationsRequest(Dictionary<string, object> options, Action<int, string, string> callback)
        {
            // With no inner instance, -100 is returned in place of a request id from the inner
            // manager.
            return _connectionManager?.PostNotificationsRequest(options, callback) ?? -100;
        }

        public bool CancelNotificationsRequest(int requestId)
        {
            return _connectionManager?.CancelNotificationsRequest(requestId) ?? false;
        }

        /// <summary>
        /// Gives callers the raw inner instance, which is null before Start; Inner below returns
        /// the same field.
        /// </summary>
        public static explicit operator CM(ConnectionManager connectionManager)
        {
            return connectionManager._connectionManager;
        }

        /// <summary>
        /// _disposedValue turns repeated calls into no-ops. The field is not cleared here, so Inner
        /// and the cast still return the disposed instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {   // Dispose any managed objects.
                    _connectionManager?.Dispose();
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public CM Inner
        {
            get
            {
                return _connectionManager;
            }
        }
    }
}
