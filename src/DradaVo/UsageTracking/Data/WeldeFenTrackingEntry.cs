/*
 * Records a WeldeFen request as a usage-tracking entry whose optional details are each written to
 * the JSON only when set. One constructor takes every detail. The other takes just symbols,
 * method, snapshot flag and optional fields: it passes the fields and a null third argument to the
 * base class and leaves every other detail null. The snapshot flag is not written as given but
 * mapped to a request-type string.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DradaVo.UsageTracking.Enum;

namespace DradaVo.UsageTracking.Data
{
    public class WeldeFenTrackingEntry : UsageTrackingEntry
    {
        private readonly string _method;
        /// <summary>
        /// This flag has three states. Null hides DataRequestType, true maps to "Snapshot" and
        /// false maps to "Live".
        /// </summary>
        private readonly bool? _isSnapshot;
        private readonly string _aggregation;
        private readonly DateTime? _startTime;
        private readonly DateTime? _endTime;
        private readonly int? _nBars;
        private readonly string _timeAndSalesValueFilter;
        private readonly string _futuresOptionsChainRoot;
        private readonly bool? _futuresChainLiveOnly;
        private readonly string _optionsChainType;

        [JsonProperty(Order = 1, NullValueHandling = NullValueHandling.Ignore)]
        public string WeldeFenMethod => _method;

        /// <summary>
        /// Derived from _isSnapshot on each read. Returning null for an unset flag lets Ignore drop
        /// the member from the JSON instead of writing a mode.
        /// </summary>
        [JsonProperty(Order = 1, NullValueHandling = NullValueHandling.Ignore)]
        public string DataRequestType
        {
            get
            {
                if (!_isSnapshot.HasValue)
                    return null;

                return _isSnapshot.Value ? "Snapshot" : "Live";
            }
        }

        [JsonProperty(Order = 1, NullValueHandling = NullValueHandling.Ignore)]
        public string Aggregation => _aggregation;

        /// <summary>
        /// This and the other nullable details are omitted only when null. For example, a bar count
        /// of 0 is written as 0, while a null bar count leaves NumberOfBars out entirely.
        /// </summary>
        [JsonProperty(Order = 1, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? StartTime => _startTime;

        [JsonProperty(Order = 1, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? EndTime => _endTime;

        [JsonProperty(Order = 1, NullValueHandling = NullValueHandling.Ignore)]
        public int? NumberOfBars => _nBars;

        [JsonProperty(Order = 1, NullValueHandling = NullValueHandling.Ignore)]
        public string TimeAndSalesValueFilter => _timeAndSalesValueFilter;

        [JsonProperty(Order = 1, NullValueHandling = NullValueHandling.Ignore)]
        public string FuturesOptionsChainRoot => _futuresOptionsChainRoot;

        [JsonProperty(Order = 1, NullValueHandling = NullValueHandling.Ignore)]
        public bool? FuturesChainLiveOnly => _futuresChainLiveOnly;

        [JsonProperty(Order = 1, NullValueHandling = NullValueHandling.Ignore)]
        public string OptionsChainType => _optionsChainType;

        /// <summary>
        /// Stores every detail as given. It calls the two-argument base overload, so no fields list
        /// is passed on from here.
        /// </summary>
        public WeldeFenTrackingEntry(IList<string> symbols, string method, bool? isSnapshot, string aggregation, DateTime? startTime, DateTime? endTime, int? nBars,
            string timeAndSalesValueFilter, string futuresOptionsChainRoot, bool? futuresChainLiveOnly, string optionsChainType) : base(UsageTrackingEntryType.WeldeFenRequest, symbols)
        {
            _method = method;
            _isSnapshot = isSnapshot;
            _aggregation = aggregation;
            _startTime = startTime;
            _endTime = endTime;
            _nBars = nBars;
            _timeAndSalesValueFilter = timeAndSalesValueFilter;
            _futuresOptionsChainRoot = futuresOptionsChainRoot;
            _futuresChainLiveOnly = futuresChainLiveOnly;
            _optionsChainType = optionsChainType;
        }

        /// <summary>
        /// Short form for requests without range or chain details. fields defaults to null and goes
        /// to the base class after a null third argument, and the eight extra details are set to
        /// null so that their JSON members are omitted.
        /// </summary>
        public WeldeFenTrackingEntry(IList<string> symbols, string method, bool? isSnapshot, IList<string> fields = null) :
            base(UsageTrackingEntryType.WeldeFenRequest, symbols, null, fields)
        {
            _method = method;
            _isSnapshot = isSnapshot;
            _aggregation = null;
            _startTime = null;
            _endTime = null;
            _nBars = null;
            _timeAndSalesValueFilter = null;
            _futuresOptionsChainRoot = null;
            _futuresChainLiveOnly = null;
            _optionsChainType = null;
        }
    }
}
