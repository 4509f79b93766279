/*
 * Records a change in connection status, typed "Status" with id "ConnectionStatusChanged",
 * together with the caller's status text and the machine's IPv4 address. The address is looked up
 * once in the constructor.
 */
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net.Sockets;

namespace DradaVo.UsageTracking.Data
{
    public class UsageTrackingDataConnectionStatus : UsageTrackingData
    {
        private const string CONNECTION_STATUS_CHANGED_TYPE = "Status";

        private const string CONNECTION_STATUS_CHANGED_ID = "ConnectionStatusChanged";

        private readonly string _statusDescription;
        private readonly string _ipAddress;

        public string StatusDescription
        {
            get { return _statusDescription; }
        }

        /// <summary>
        /// Null when no IPv4 address was found; the property is then left out of the JSON instead
        /// of being written as null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string IpAddress
        {
            get { return _ipAddress; }
        }

        public UsageTrackingDataConnectionStatus(string statusDescription)
            : base(CONNECTION_STATUS_CHANGED_TYPE, CONNECTION_STATUS_CHANGED_ID)
        {
            _statusDescription = statusDescription;
            _ipAddress = GetLocalIPAddress();
        }

        private string GetLocalIPAddress()
        {
            // Resolves the local host name and keeps only the first InterNetwork (IPv4) address;
            // IPv6 entries are skipped. DNS exceptions are not caught here, so they propagate out
            // of the constructor.
            return Dns.GetHostEntry(Dns.GetHostName()).AddressList.Where(x => x.AddressFamily == AddressFamily.InterNetwork).FirstOrDefault()?.ToString();
        }
    }
}
