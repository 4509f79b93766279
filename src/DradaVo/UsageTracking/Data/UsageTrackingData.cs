/*
 * Base for every usage-tracking record, carrying a record type, an id, a timestamp and an
 * installation id that are all fixed when the object is created. Subclasses pass their type and id
 * strings to the constructor and add their own properties. ToJson serializes the whole object,
 * including subclass properties, with a custom contract resolver.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;


namespace DradaVo.UsageTracking.Data
{
    public abstract class UsageTrackingData
    {
        [JsonProperty(Order = -2)]
        public string Type
        {
            get { return _type; }
        }

        [JsonProperty(Order = -2)]
        public string Id
        {
            get { return _id; }
        }

        [JsonProperty(Order = -2)]
        public string TimeStamp
        {
            // The local time captured in the constructor is converted to UTC and written in the
            // round-trip "o" format with invariant culture, so the text does not depend on the
            // user's locale.
            get { return _time.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture); }
        }

        [JsonProperty(Order = -2)]
        public string InstallationId
        {
            get { return _installationId; }
        }

        private readonly string _type;
        private readonly string _id;
        private readonly DateTime _time;
        private string _installationId;

        public UsageTrackingData(string type, string id)
        {
            _type = type;
            _id = id;
            // Time and installation id are read once here, so they describe when the record was
            // created rather than when it is serialized or sent.
            _time = DateTime.Now;
            _installationId = UsageTrackingInstalationIdAdapter.InstalationId;
        }

        /// <summary>
        /// Any serialization failure is swallowed and the method returns an empty string, so
        /// callers must treat an empty result as a failed record.
        /// </summary>
        public string ToJson()
        {
            string res = string.Empty;
            try
            {
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.ContractResolver = new KeysInLowerCaseContractResolver();
                res = JsonConvert.SerializeObject(this, settings);
            }
            catch (Exception)
            {
                // Ignore
            }
            return res;
        }
    }
}
