/*
 * Provides a process-wide, lazily created connector that picks its real connector once, from the
 * "connector" app setting, and forwards each member to it. With no setting it uses a built-in
 * connection manager. Otherwise it loads the named assembly, takes the first concrete type that
 * implements the factory IConnector, and gets an instance from a public static Instance property
 * or else from a parameterless constructor. If the assembly has no such type, it falls back to the
 * built-in choice.
 */
using System;
using DORLABEX.ConnectionManager.Factory.CScreen;
using DORLABEX.ConnectionManager.Factory.CloudQuant;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.ConnectionManager.Factory.ESignal;
using DORLABEX.ConnectionManager.Factory.IDAPI;
using DORLABEX.ConnectionManager.Factory.IPA;
using DORLABEX.ConnectionManager.Factory.WELSALIO;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.ConnectionManager.Factory.Launcher;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.ConnectionManager.Factory.Zephyr;
using DORLABEX.Common.Attributes;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DORLABEX.ConnectionManager.Factory
{
    public class ConnectionManager : IConnector
    {
        /// <summary>
        /// Passing true makes the Lazy thread-safe, so the private constructor runs at most once,
        /// along with the config read and any assembly load, even when first accesses race. An
        /// exception thrown during construction is cached and rethrown on each later Instance
        /// access.
        /// </summary>
        private static readonly Lazy<ConnectionManager> _instance = new Lazy<ConnectionManager>(() => new ConnectionManager(), true);

        public static ConnectionManager Instance => _instance.Value;
        /// <summary>
        /// Reports whether the instance exists without triggering construction, so no config is
        /// read and no assembly is loaded.
        /// </summary>
        public static bool IsCreated => _instance.IsValueCreated;
        private ConnectionManager()
        {
            var connectorPath = ConfigurationManager.AppSettings["connector"];
            Initialize(connectorPath);
        }

        /// <summary>
        /// Only Initialize assigns this field. It stays null when the Instance value or the
        /// constructor result is not an IConnector, and each forwarding member then fails on the
        /// null reference.
        /// </summary>
        private volatile IConnector _connector;
        private void Initialize(string connector)
        {
            // Empty or whitespace setting falls back to the default module, DL.ConnectionManager.dll
            // (DORLABEX.ConnectionManager.ConnectionManager), which is built into this assembly: its hub is
            // the connector. In the publisher, whose connection manager (WeldeFen's over DradaVo's, also built
            // in) is started before its providers ask, that connection manager is the connector.
            if (string.IsNullOrWhiteSpace(connector))
            {
                // A non-null Inner on the global connection manager selects that manager;
                // otherwise this assembly's own ConnectionManager singleton is used.
                _connector = global::WeldeFen.ConnectionManager.Instance.Inner != null
                    ? global::WeldeFen.ConnectionManager.Instance
                    : (IConnector)DORLABEX.ConnectionManager.ConnectionManager.Instance;
                return;
            }

            // Path.Combine resolves a relative setting against the application base directory and
            // keeps an absolute one as is; LoadFrom throws if the file cannot be loaded, and that
            // exception leaves the Lazy factory.
            var connectorAssembly = System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, connector));
            var connectorType = typeof(IConnector);
            // Abstract types, which include interfaces, are skipped. When several concrete types
            // qualify, the first in GetTypes order wins; GetTypes throws
            // ReflectionTypeLoadException if some types fail to load.
            var connectorAssemblyType = connectorAssembly?.GetTypes()?.FirstOrDefault(it => !it.IsAbstract && connectorType.IsAssignableFrom(it));
            if (connectorAssemblyType != null)
            {
                // The static Instance property is read with a null target, the same singleton
                // shape this class uses.
                var propertyInfo = connectorAssemblyType.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
                if (propertyInfo != null)
                {
                    _connector = propertyInfo.GetValue(null) as IConnector;
                }
                else
                {
                    // Non-public constructors are included, so a type whose only parameterless
                    // constructor is private can still be created.
                    var ctor = connectorAssemblyType.GetConstructor(
                        BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                        null,
                        Type.EmptyTypes,
                        null);
                    _connector = ctor?.Invoke(null) as IConnector;
                }
            }
            else
            {
                // No matching type: fall back to the default connector.
                if (!string.IsNullOrWhiteSpace(connector))
                    Initialize(null);
            }
        }


        public bool IsConnected => _connector.IsConnected;

        public event StatusChanged OnStatusChanged
        {
            add => _connector.OnStatusChanged += value;
            remove => _connector.OnStatusChanged -= value;
        }

        public event StatusChanged OnConnected
        {
            add => _connector.OnConnected += value;
            remove => _connector.OnConnected -= value;
        }

        public void Connect() => _connector.Connect();

        public void Disconnect() => _connector.Disconnect();

        public void Dispose() => _connector.Dispose();

        /// <summary>
        /// Typed lookup and enumeration are handled entirely by the loaded connector.
        /// </summary>
        public T Get<[IsInterface] T>() where T : Common.IConnector => _connector.Get<T>();
        public System.Collections.Generic.IEnumerable<Common.IConnector> GetAll() => _connector.GetAll();

        public string GetStatus() => _connector.GetStatus();

        public void Sleep() => _connector.Sleep();

        public void Step(int tickCount) => _connector.Step(tickCount);

        public bool TryGet<[IsInterface] T>(out T connectionManager) where T : Common.IConnector =>
            _connector.TryGet(out connectionManager);

        public void WakeUp() => _connector.WakeUp();
    }
}
