using System.Collections.Generic;
using Newtonsoft.Json;
using DradaVo.UsageTracking.Enum;

namespace DradaVo.UsageTracking.Data
{
    /// <summary>
    /// Publisher request tagged with the fixed WELSALIO source. It carries only the method and the
    /// snapshot or live mode, and either one is dropped from the JSON when null.
    /// </summary>
    public class WELSALIOUsageTrackingEntry : UsageTrackingEntry
    {
        private const string DEFAULT_SOURCE = "WELSALIO";

        private readonly string _method;
        private readonly bool? _isSnapshot;

        [JsonProperty(Order = 1, NullValueHandling = NullValueHandling.Ignore)]
        public string WeldeFenMethod => _method;

        [JsonProperty(Order = 1, NullValueHandling = NullValueHandling.Ignore)]
        public string DataRequestType
        {
            get
            {
                // With no flag the property is null and NullValueHandling leaves it out of the
                // JSON entirely.
                if (!_isSnapshot.HasValue)
                    return null;

                return _isSnapshot.Value ? "Snapshot" : "Live";
            }
        }

        public WELSALIOUsageTrackingEntry(IList<string> symbols, string method, bool? isSnapshot) : base(UsageTrackingEntryType.WeldeFenRequest,
            symbols, DEFAULT_SOURCE)
        {
            _method = method;
            _isSnapshot = isSnapshot;
        }
    }
}
