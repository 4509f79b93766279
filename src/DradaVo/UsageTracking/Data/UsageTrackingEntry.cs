/*
 * Records one data request, typed "DataRequest" with id "HistoryRequest", holding the entry type,
 * a fresh Guid, an optional widget name, symbols, optional fields, a single source and optional
 * parameters. Every public constructor chains into the last one, filling in the source "ELJ", a
 * null widget name, or null parameters or fields as needed. Null widget name, fields and
 * parameters are left out of the JSON, while Symbol and Source are always written.
 */
using System;
using System.Collections.Generic;
using DradaVo.Utility;
using Newtonsoft.Json;
using DradaVo.UsageTracking.Enum;


namespace DradaVo.UsageTracking.Data
{
    /// <summary>
    /// Base for more specific request records such as the time-series entry; the source, symbol and
    /// field lists are protected so subclasses can read them.
    /// </summary>
    public class UsageTrackingEntry : UsageTrackingData
    {
        private const string DEFAULT_SOURCE = "ELJ";

        private const string DATA_REQUEST_TYPE = "DataRequest";

        private const string DATA_REQUEST_ID = "HistoryRequest";

        [JsonProperty(Order = -1)]
        public string EntryType
        {
            // The enum value is turned into text through PluginHelper.GetEnumDescription on each
            // read, so the description is what gets serialized.
            get { return PluginHelper.GetEnumDescription(_entryType); }
        }

        [JsonProperty(Order = -1)]
        public Guid GuidId
        {
            // GuidId is separate from the base Id, which is the constant "HistoryRequest" for
            // every entry; GuidId is what tells individual requests apart.
            get { return _id; }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, Order = -1)]
        public string WidgetName
        {
            get { return _widgetName; }
        }

        /// <summary>
        /// Symbol has no null handling, so a null list is written as null rather than omitted.
        /// </summary>
        [JsonProperty(Order = -1)]
        public IList<string> Symbol
        {
            get { return _symbol; }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, Order = -1)]
        public IList<string> Field
        {
            get { return _field; }
        }

        [JsonProperty(Order = -1)]
        public IList<string> Source
        {
            get { return _source; }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, Order = -1)]
        public IList<string> Parameters
        {
            get { return _parameters; }
        }

        private readonly System.Guid _id;
        private readonly string _widgetName;
        private readonly UsageTrackingEntryType _entryType;
        protected readonly IList<string> _source;
        protected readonly IList<string> _symbol;
        protected readonly IList<string> _field;
        private readonly IList<string> _parameters;

        public UsageTrackingEntry(UsageTrackingEntryType entryType, IList<string> symbols)
            : this(null, entryType, DEFAULT_SOURCE, symbols, null)
        {
        }

        public UsageTrackingEntry(UsageTrackingEntryType entryType, IList<string> symbols, IList<string> parameters, IList<string> fields)
            : this(null, entryType, DEFAULT_SOURCE, symbols, parameters, fields)
        {
        }

        public UsageTrackingEntry(UsageTrackingEntryType entryType, IList<string> symbols, string source)
            : this(null, entryType, source, symbols, null)
        {
        }

        /// <summary>
        /// Widget-only requests get a new empty symbol list, so Symbol is written as [] instead of
        /// null.
        /// </summary>
        public UsageTrackingEntry(string widgetName, UsageTrackingEntryType entryType, IList<string> parameters)
            : this(widgetName, entryType, DEFAULT_SOURCE, new List<string>(), parameters)
        {
        }

        public UsageTrackingEntry(string widgetName, UsageTrackingEntryType entryType, IList<string> symbol, IList<string> parameters)
            : this(widgetName, entryType, DEFAULT_SOURCE, symbol, parameters)
        {
        }

        /// <summary>
        /// The full constructor that every other overload reaches. When called directly, field is
        /// optional and defaults to null, so Field is omitted from the JSON unless provided.
        /// </summary>
        public UsageTrackingEntry(string widgetName, UsageTrackingEntryType entryType, string source, IList<string> symbol, IList<string> parameters, IList<string> field = null)
            : base(DATA_REQUEST_TYPE, DATA_REQUEST_ID)
        {
            // A new Guid is generated for each instance, so two entries built from identical
            // inputs still have different GuidId values.
            _id = Guid.NewGuid();
            // Source is always a list of exactly one item, even though the property is a list; a
            // null source gives [null].
            _source = new List<string> { source };
            _widgetName = widgetName;
            _entryType = entryType;
            _symbol = symbol;
            _parameters = parameters;
            _field = field;
        }
    }
}
