/*
 * Serves connection status and connection details for every connector held by the connection
 * manager. The first service request subscribes to the manager's status events. The handler then
 * tracks when each connector connected and passes a name and status string to
 * OnConnectionStatusChanged listeners. The two service methods return a live service that keeps
 * this provider, or a snapshot service without it, and both build their data from the enumerator
 * methods here. Names come from a connector's own interface, and details are read by reflection
 * from its Input and Output properties.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.ProviderKit;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Providers.CompositeProvider.Services;
using Newtonsoft.Json;

namespace DORLABEX.Providers.CompositeProvider
{
    public class ConnectionDetailsProvider : Provider
    {
        public event Action<string, string> OnConnectionStatusChanged
        {
            // A new handler is called once at once with two nulls before any real status change
            // arrives.
            add
            {
                _onConnectionStatusChanged += value;

                value(null, null);
            }
            remove { _onConnectionStatusChanged -= value; }
        }
        public const string HK_INPUT = "Input";
        public const string HK_OUTPUT = "Output";
        public const string HK_CONNECTED_AT = "ConnectedAt";

        /// <summary>
        /// Null until the first service request; Dispose unsubscribes only if it was set.
        /// </summary>
        private volatile ConnectionManager.Factory.IConnector _connectionManager;

        /// <summary>
        /// Connect time per connector in UTC; an entry exists only while that connector reports
        /// connected.
        /// </summary>
        private readonly IDictionary<IConnector, DateTime> _connectedAt
            = new ConcurrentDictionary<IConnector, DateTime>();

        public ConnectionDetailsProvider()
            : base(null, true)
        {
            // Initializes at construction, so the instance is set up by the time CompositeProvider
            // adds it.
            Initialize();
        }

        private void InitializeConnectionMonitor()
        {
            // Subscribes on the first service request that finds the field null, later calls reuse
            // the same manager.
            if (_connectionManager == null)
            {
                _connectionManager = ConnectionManager.Factory.ConnectionManager.Instance;

                _connectionManager.OnStatusChanged += OnConnectionManagerStatusChanged;
            }
        }

        private void OnConnectionManagerStatusChanged(IConnector sender)
        {
            switch (sender.IsConnected)
            {
                // Only the first connected report stores a time, so repeat reports keep the
                // original connect time.
                case true when (_connectedAt.ContainsKey(sender) == false):
                    _connectedAt[sender] = DateTime.UtcNow;
                    break;

                // A disconnect removes the entry, so a later reconnect records a new time.
                case false:
                    _connectedAt.Remove(sender);
                    break;
            }

            _onConnectionStatusChanged?.Invoke(GetConnectorName(sender.GetType()), sender.GetStatus());
        }

        /// <summary>
        /// Takes the first non-generic interface other than IConnector that itself extends
        /// IConnector, and trims it. For example IFooConnector, 13 characters, gives Substring(1,
        /// 13 - 9 - 1), which is "Foo". Names not starting with 'I' are returned as they are, and
        /// null when no interface matches.
        /// </summary>
        private static string GetConnectorName(Type type)
        {
            var iConnectorType = typeof(ConnectionManager.Factory.IConnector);

            var name = type.GetInterfaces()?
                    .FirstOrDefault(
                        it => (it.IsGenericType == false)
                              && (it != iConnectorType)
                              && (it.GetInterface(iConnectorType.Name) != null)
                    )?
                    .Name;

            return (name?.FirstOrDefault()) == 'I'
                ? name.Substring(1, name.Length - "Connector".Length - 1)
                : name;
        }

        /// <summary>
        /// Builds a fresh list on each call: one entry per connector with its IsConnected flag,
        /// plus a Recognition entry for recognition connectors.
        /// </summary>
        private IEnumerable<KeyValuePair<string, object>> ProvideConnectionStatus()
        {
            var result = new List<KeyValuePair<string, object>>();

            foreach (var it in _connectionManager.GetAll())
            {
                result.Add(new KeyValuePair<string, object>(GetConnectorName(it.GetType()), it.IsConnected));

                if (it is IRecognitionConnector)
                {
                    result.Add(new KeyValuePair<string, object>("Recognition",
                        ((IRecognitionConnector)it).IsConnected));
                }
            }

            var connectedAt = _connectedAt.Values;
            // The most recent connect time across connectors, or null when none is connected.
            result.Add(new KeyValuePair<string, object>(
                HK_CONNECTED_AT,
                (connectedAt.Count > 0) ? connectedAt.Max() : (DateTime?)null
            ));

            return result;
        }

        [ServiceMethod(34)]
        public virtual ISMService ProvideConnectionStatus(NodeSvcLink svc)
        {
            InitializeConnectionMonitor();

            var rqData = new XLConnectionStatusParamsView(svc.RqData);
            // A false IsSnapshot gives the live service, which receives this provider; true gives
            // a one-off snapshot.
            return (rqData.IsSnapshot.Value == false)
                ? new ConnectionDetailsSvc<object>(svc, ProvideConnectionStatus, this)
                : new SnapshotConnectionDetailsSvc<object>(svc, ProvideConnectionStatus);
        }

        /// <summary>
        /// Turns each public property into a pair keyed prefix.Name with an indented JSON value.
        /// Properties whose name contains "pass" in any case are masked, so a value of "abc"
        /// becomes "***". A null value yields no pairs.
        /// </summary>
        static IEnumerable<KeyValuePair<string, string>> ToPropertyValuePairs(string prefix, object value)
        {
            if (value == null)
                yield break;

            var propertyInfoList = value.GetType().GetProperties();

            if (propertyInfoList == null)
                yield break;

            foreach (var it in propertyInfoList)
                yield return new KeyValuePair<string, string>(
                    $"{prefix}.{it.Name}",
                    JsonConvert.SerializeObject(
                        (it.Name != null) && it.Name.ToLowerInvariant().Contains("pass")
                            ? string.Join(string.Empty, it.GetValue(value)?.ToString()?.Select(_ => "*") ?? Enumerable.Empty<string>())
                            : it.GetValue(value),
                        Formatting.Indented
                    )
                );
        }

        /// <summary>
        /// Lazy enumeration, so property values are read each time a consumer iterates rather than
        /// once per request.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> ProvideConnectionDetails()
        {
            foreach (var it in _connectionManager.GetAll())
            {
                var type = it.GetType();
                var key = GetConnectorName(type);

                // Input and Output are found by name through reflection, and connectors without
                // them contribute no pairs.
                object input = type.GetProperty(HK_INPUT)?.GetValue(it);

                if (input != null)
                    foreach (var pair in ToPropertyValuePairs($"{key}.Input", input))
                        yield return pair;

                object output = type.GetProperty(HK_OUTPUT)?.GetValue(it);

                if (output != null)
                    foreach (var pair in ToPropertyValuePairs($"{key}.Output", output))
                        yield return pair;
            }
        }

        [ServiceMethod(35)]
        public virtual ISMService ProvideConnectionDetails(NodeSvcLink svc)
        {
            InitializeConnectionMonitor();

            var rqData = new XLConnectionDetailsParamsView(svc.RqData);
            return (rqData.IsSnapshot.Value == false)
                ? new ConnectionDetailsSvc<string>(svc, ProvideConnectionDetails, this)
                : new SnapshotConnectionDetailsSvc<string>(svc, ProvideConnectionDetails);
        }

        private event Action<string, string> _onConnectionStatusChanged;
        private volatile bool _disposedValue = false;

        /// <summary>
        /// Removes the status handler once, so later manager events no longer reach this provider.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (_connectionManager != null)
                        _connectionManager.OnStatusChanged -= OnConnectionManagerStatusChanged;
                }

                _disposedValue = true;
            }

            base.Dispose(disposing);
        }
    }
}
