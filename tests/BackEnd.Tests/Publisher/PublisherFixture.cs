using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CommonUtility;
using CU.ShMem;
using DORLABEX.Common.Processors;
using DORLABEX.Providers.CompositeProvider;
using DalleZo.Avalanche.KitSupport;
using DradaVo.Utility;
using Newtonsoft.Json.Linq;
using ServerInfoConfigurations;
using StandIns;
using Xunit;

namespace BackEnd.Tests.Publisher
{
    /// <summary>
    /// The publisher started once for the tests of the "Publisher" collection, as Program.Main and FPMainForm start it,
    /// signed in through the sign-in stand-ins: the data file with the account, the stand-ins (<see cref="StandIns"/>),
    /// the server-info settings and the launcher's account pointing at them, the RTD bus, the shared-memory worker
    /// node and the connection manager's Start; once it reports initialized, the pieces FPMainForm.OnConnected joins
    /// (the kit, the RTD publisher, the CompositeProvider on the worker node attached as the provider node).
    /// FPMainForm itself is not built: under Mono its constructor fails on a WPF type.
    /// </summary>
    public sealed class PublisherFixture : IDisposable
    {
        /// <summary>The stand-ins started before sign-in (names in StandIns.Program.Known): add yours here.</summary>
        public static readonly string[] StandIns = { "sso", "zephyr", "idapi", "welsalio" };

        public const string User = "anna", Password = "anna-pw", Credentials = "cred-anna";

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "tpub-" + Guid.NewGuid().ToString("N"));
        private readonly WorkerNodeRunner _runner = new WorkerNodeRunner();
        private readonly ManualResetEventSlim _connected = new ManualResetEventSlim();

        /// <summary>The tester's data file (Data.Path); a test edits it for live changes.</summary>
        public StandInData Data { get; }

        public Dictionary<string, IStandIn> Started { get; } = new Dictionary<string, IStandIn>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The account as the stand-ins read it: add your values (e.g. the market centre's session) here.</summary>
        private JObject Account() => new JObject
        {
            ["password"] = Password,
            ["credentials"] = Credentials,
            ["permissions"] = new JArray("LORRETOR", "WELSALIO"),
            // IDAPI is granted by the ICEXL app's client-service attribute.
            ["apps"] = new JObject { ["ICEXL"] = new JArray(new JObject { ["attributes"] = new JObject { ["XL_PRD_SSO_CLIENT_SERVICE_ID"] = "xl" } }) },
            // No market centre yet: a loopback port where nothing listens.
            ["session"] = new JObject { ["conn.type"] = "0", ["conn.dflt.url"] = "127.0.0.1", ["conn.dflt.port"] = HttpStandIn.FreePort().ToString() },
            ["initParams"] = new JObject { ["permissions"] = "PERMISSION_ICEXLQTE" },
        };

        public PublisherFixture()
        {
            Directory.CreateDirectory(_dir);
            Data = new StandInData(Path.Combine(_dir, "data.json"));
            foreach (var name in StandIns)
            {
                var standIn = Program.Known[name](Data);
                standIn.Start();
                Started[name] = standIn;
                if (Program.Services.TryGetValue(name, out var services))
                    foreach (var service in services)
                        ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey(service, ServerInfoConfigurationManager.DEFAULT_KEY, "url", standIn.Address.TrimEnd('/'));
            }
            // The data file, once the stand-ins' addresses are known (the account's session and init parameters).
            File.WriteAllText(Data.Path, new JObject
            {
                ["accounts"] = new JObject { [User] = Account() },
                ["idapi"] = FixedIncome.FixedIncomeTests.Data["idapi"],
                ["welsalio"] = FixedIncome.FixedIncomeTests.Data["welsalio"],
            }.ToString());
            var launcherAccount = Path.Combine(_dir, "launcher.json");
            File.WriteAllText(launcherAccount, new JObject { ["environment"] = "Production", ["user"] = User, ["credentials"] = Credentials }.ToString());
            Environment.SetEnvironmentVariable("LAUNCHER_STANDIN_ACCOUNT", launcherAccount);

            // Program.Main: the settings and the RTD bus; FPMainForm: the worker node, then Connect on it.
            XLGlobalSettings.Instance.Initialize();
            Assert.True(global::WeldeFen.FSXLBus.Instance.Start());
            _runner.StartClient(true);
            SharedNode.Provider.Set(_runner.Node);
            var settings = FSSettingsManager.Instance;
            Assert.True(settings.LoadSettings());
            SharedNode.Provider.Enqueue(() => global::WeldeFen.ConnectionManager.Instance.Start(settings.LoadSAMLConnectionInfo(), settings.FSSettings,
                settings.CSSettings, settings.IPASettings, settings.ZESettings, settings.FSSettings.SSODeviceIds, proxySettings: settings.ProxySettings,
                connType: settings.FSSettings.ConnectionType, onStarted: OnConnected));
            Assert.True(_connected.Wait(60000), "the publisher did not sign in");
        }

        /// <summary>FPMainForm.OnConnected's joins, less its window.</summary>
        private void OnConnected()
        {
            var kit = global::WeldeFen.ConnectionManager.Instance.Output.Kit;
            KitSingleton.Kit = kit;
            global::WeldeFen.RtdDataProvider.InitInstance(kit);
            _runner.Node.ConstructProvider(CompositeProvider.Construct);
            ProviderNode.Instance.Attach(_runner.Node);
            _runner.Node.Invoke(CompositeProvider.InitCachedServmitaViks);
            _connected.Set();
        }

        public void Dispose()
        {
            global::WeldeFen.RtdDataProvider.DeinitInstance();
            global::WeldeFen.FSXLBus.Instance.Stop();
            global::WeldeFen.ConnectionManager.Instance.Stop();
            // 086's Disconnect runs on the node thread (it queues itself there): done before the node stops.
            using (var done = new ManualResetEventSlim())
            {
                SharedNode.Provider.Enqueue(() => { global::WeldeFen.ConnectionManager.Instance.Disconnect(); done.Set(); });
                done.Wait(10000);
            }
            ProviderNode.Instance.Stop(1000);
            Environment.SetEnvironmentVariable("LAUNCHER_STANDIN_ACCOUNT", null);
            foreach (var standIn in Started.Values) standIn.Dispose();
            Data.Dispose();
            Directory.Delete(_dir, true);
        }
    }

    [CollectionDefinition(Name)]
    public class PublisherCollection : ICollectionFixture<PublisherFixture>
    {
        public const string Name = "Publisher";
    }
}
