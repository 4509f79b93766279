// The servers' stand-ins program (stubs/Servers; README, "Server stand-ins"):
//   Servers.exe <data.json> [name ...]
// starts the named stand-ins (all of them when none is named) on loopback, answering from the data file, prints
// where each listens and points the publisher's own settings at them, then runs until Enter is pressed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static class Program
    {
        /// <summary>The stand-ins by name, in the order they start.</summary>
        public static readonly Dictionary<string, Func<StandInData, IStandIn>> Known = new Dictionary<string, Func<StandInData, IStandIn>>(StringComparer.OrdinalIgnoreCase)
        {
            ["symbolsearch"] = data => new SymbolSearch(data),
            ["marketcenter"] = data => new MarketCenter(data),
            ["idapi"] = data => new IDAPI(data),
            ["welsalio"] = data => new Welsalio(data),
            ["usage"] = data => new UsageTracking(data),
            ["ze"] = data => new ZE(data),
            ["sso"] = data => new SSO(data),
            ["zephyr"] = data => new Zephyr(data),
            ["cscreen"] = data => new CScreen(data),
            ["ipa"] = data => new IPA(data),
            ["xref"] = data => new XRef(data),
        };

        /// <summary>The server-info services (ServerInfoConfigurationManager's configuration, "Configuration") each stand-in serves, by name.</summary>
        public static readonly Dictionary<string, string[]> Services = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            ["sso"] = new[] { "SSO" },
            ["zephyr"] = new[] { "Zephyr", "ZephyrCF", "ZephyrIR" },
            ["idapi"] = new[] { "IDAPI", "FIELDCATALOG" },
            ["welsalio"] = new[] { "WELSALIO" },
            ["usage"] = new[] { "UsageTracking" },
            ["ze"] = new[] { "ZE" },
            ["cscreen"] = new[] { "CScreen" },
            ["ipa"] = new[] { "BNDLYTCS" },
            ["xref"] = new[] { "XRef" },
        };

        /// <summary>
        /// Points the publisher's own settings at the started stand-ins: ServerInfoConfigurationManager's forced server-info file
        /// (Data/ForcedServerInfoConfig.json, read once when the publisher starts) gets each one's address as its
        /// services' DEFAULT url.
        /// </summary>
        public static void WriteServerInfo(IDictionary<string, IStandIn> started, string path)
        {
            var configuration = new JObject();
            foreach (var it in started)
                if (Services.TryGetValue(it.Key, out var services))
                    foreach (var service in services)
                        configuration[service] = new JObject { ["DEFAULT"] = new JObject { ["url"] = it.Value.Address.TrimEnd('/') } };
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, new JObject { ["Active"] = true, ["Version"] = "1.0.0", ["Configuration"] = configuration }.ToString());
        }

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Servers.exe <data.json> [" + string.Join(" | ", Known.Keys) + "] ...");
                return 1;
            }
            using (var data = new StandInData(args[0]))
            {
                var names = args.Length > 1 ? args.Skip(1) : Known.Keys;
                var started = new Dictionary<string, IStandIn>(StringComparer.OrdinalIgnoreCase);
                foreach (var name in names)
                {
                    if (!Known.TryGetValue(name, out var make)) { Console.WriteLine($"unknown stand-in: {name}"); return 1; }
                    var standIn = make(data);
                    standIn.Start();
                    started[name] = standIn;
                    Console.WriteLine($"{name}: {standIn.Address}");
                }
                var serverInfo = Path.Combine(CU.Core.Branding.Folder.Data, "ForcedServerInfoConfig.json");
                WriteServerInfo(started, serverInfo);
                Console.WriteLine($"server info: {serverInfo}");
                Console.WriteLine("Enter stops them.");
                Console.ReadLine();
                foreach (var standIn in started.Values) standIn.Dispose();
            }
            return 0;
        }
    }
}
