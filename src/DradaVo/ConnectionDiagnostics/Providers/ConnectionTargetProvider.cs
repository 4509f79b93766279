using System;
using System.Collections.Generic;
using DradaVo.ConnectionDiagnostics.Models;
using SC = ServerInfoConfigurations;

namespace DradaVo.ConnectionDiagnostics.Providers
{
    /// <summary>
    /// Reads configured connection targets from ServerInfoConfigurationManager.
    /// Synchronous only.
    /// </summary>
    public static class ConnectionTargetProvider
    {
        private const string CONFIG_DOWNLOAD_URL = "https://download.vendor.example/products/xladdin";
        private const string CONFIG_DOWNLOAD_FILE = "ServerInfoConfig.json";

        /// <summary>
        /// configKey is the lookup name in server configuration; displayName becomes ConnectionKey,
        /// which the service and reporter match on ("SSO", "Zephyr", "WELSALIO").
        /// </summary>
        private static readonly (string configKey, string displayName)[] _connections = new[]
        {
            ("sso",            "SSO"),
            ("Zephyr",         "Zephyr"),
            ("CScreen",        "CScreen"),
            ("ZephyrIR",       "ZephyrIR"),
            ("ZephyrCF",       "ZephyrCF"),
            ("BNDLYTCS",       "Bond Analytics"),
            ("WELSALIO",           "WELSALIO"),
            ("FIELDCATALOG",   "Field Catalog"),
            ("IDAPI",          "IDAPI"),
        };

        public static IEnumerable<ConnectionTarget> GetAvailableTargets()
        {
            var targets = new List<ConnectionTarget>();

            // Ensures the Config Download target is added once, right after SSO; if SSO has no URL
            // it is never added.
            var ssoDown = false;

            foreach (var (configKey, displayName) in _connections)
            {
                string url = TryGetUrl(() => SC.ServerInfoConfigurationManager.GetServerInfo(configKey, "DEFAULT", false)?.Url);
                // Entries without a configured URL, or whose lookup throws, are left out.
                if (string.IsNullOrEmpty(url))
                {
                    continue;
                }

                targets.Add(new ConnectionTarget
                {
                    ConnectionKey = displayName,
                    Environment = "Default",
                    Url = url,
                    PingPort = url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ||
                              url.StartsWith("wss://", StringComparison.OrdinalIgnoreCase) ? 443 : 80
                });

                if (!ssoDown && string.Equals(displayName, "SSO", StringComparison.OrdinalIgnoreCase))
                {
                    ssoDown = true;
                    targets.Add(new ConnectionTarget
                    {
                        ConnectionKey = "Config Download",
                        Environment = "Default",
                        Url = CONFIG_DOWNLOAD_URL + "/" + CONFIG_DOWNLOAD_FILE,
                        PingPort = 443
                    });
                }
            }

            var endpoints = SC.ServerInfoConfigurationManager.GetConnectionTestEndpoints();
            if (endpoints != null)
            {
                foreach (var kvp in endpoints)
                {
                    string name = kvp.Key;
                    string hostPorts = kvp.Value;
                    if (string.IsNullOrEmpty(hostPorts))
                    {
                        continue;
                    }

                    if (hostPorts.StartsWith("wss://", StringComparison.OrdinalIgnoreCase))
                    {
                        // A wss endpoint becomes one https target with no explicit Port, so it is
                        // probed over HTTP rather than per-port TCP.
                        string hostForProbe = "https://" + hostPorts.Substring("wss://".Length);
                        targets.Add(new ConnectionTarget
                        {
                            ConnectionKey = "ELJ - " + name,
                            Environment = "Default",
                            Url = hostForProbe,
                            PingPort = 443,
                            RequiresParent = true,
                            ParentKey = "Zephyr"
                        });
                        continue;
                    }

                    // Expected form "host:port1,port2"; "relay:2812,2813" gives two targets on the
                    // same host. Port entries that don't parse are dropped.
                    var parts = hostPorts.Split(':');
                    string host = parts[0];
                    var ports = new List<int>();
                    if (parts.Length > 1)
                    {
                        foreach (var p in parts[1].Split(','))
                        {
                            if (int.TryParse(p.Trim(), out var port))
                            {
                                ports.Add(port);
                            }
                        }
                    }

                    if (ports.Count == 0)
                    {
                        // With no valid port the host gets one target on 2812.
                        ports.Add(2812);
                    }

                    foreach (var port in ports)
                    {
                        targets.Add(new ConnectionTarget
                        {
                            ConnectionKey = "ELJ - " + name + ":" + port,
                            Environment = "Default",
                            Url = host,
                            Port = port,
                            PingPort = port,
                            RequiresParent = true,
                            ParentKey = "Zephyr"
                        });
                    }
                }
            }

            return targets;
        }

        private static string TryGetUrl(Func<string> getter)
        {
            try { return getter(); }
            catch { return null; }
        }
    }
}
