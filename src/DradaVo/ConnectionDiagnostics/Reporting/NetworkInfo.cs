using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;

namespace DradaVo.ConnectionDiagnostics.Reporting
{
    /// <summary>
    /// Collects non-sensitive network configuration from the local host.
    /// </summary>
    internal static class NetworkInfo
    {
        public static string Collect()
        {
            var sb = new StringBuilder();
            // Any failure stops collection at that point and appends the message, keeping whatever
            // was already written.
            try
            {
                sb.AppendLine("  Host FQDN  : " + GetFqdn());
                sb.AppendLine();

                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // Loopback and tunnel adapters are left out of the report.
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
                        nic.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                    {
                        continue;
                    }

                    IPInterfaceProperties ipProps = nic.GetIPProperties();
                    sb.AppendLine("  Adapter    : " + nic.Name);
                    sb.AppendLine("    Description  : " + nic.Description);
                    sb.AppendLine($"    Status       : {nic.OperationalStatus}");
                    sb.AppendLine("    MAC          : " + FormatMac(nic.GetPhysicalAddress()));

                    foreach (IPAddress dns in ipProps.DnsAddresses)
                    {
                        sb.AppendLine($"    DNS Server   : {dns}");
                    }

                    foreach (GatewayIPAddressInformation gateway in ipProps.GatewayAddresses)
                    {
                        sb.AppendLine($"    Gateway      : {gateway.Address}");
                    }

                    foreach (UnicastIPAddressInformation unicast in ipProps.UnicastAddresses)
                    {
                        // Families other than IPv4 and IPv6 print their enum name.
                        string family = unicast.Address.AddressFamily ==
                            System.Net.Sockets.AddressFamily.InterNetwork ? "IPv4" :
                            unicast.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 ? "IPv6" :
                            unicast.Address.AddressFamily.ToString();

                        sb.AppendLine($"    {family,-4}         : {unicast.Address}");
                        // Only IPv4 entries have a subnet mask to print.
                        if (unicast.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            sb.AppendLine($"    Subnet Mask  : {unicast.IPv4Mask}");
                        }
                    }

                    sb.AppendLine();
                }
            }
            catch (Exception ex)
            {
                sb.AppendLine("  (Failed to collect network info: " + ex.Message + ")");
            }

            return sb.ToString();
        }

        private static string GetFqdn()
        {
            try
            {
                // Falls back to the bare machine name when name resolution fails.
                return Dns.GetHostEntry(Environment.MachineName).HostName;
            }
            catch
            {
                return Environment.MachineName;
            }
        }

        private static string FormatMac(PhysicalAddress address)
        {
            byte[] bytes = address.GetAddressBytes();
            // Adapters without a hardware address return no bytes and show N/A; otherwise
            // "00-1A-2B" becomes "00:1A:2B".
            return bytes.Length > 0 ? BitConverter.ToString(bytes).Replace("-", ":") : "N/A";
        }
    }
}
