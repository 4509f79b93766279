/*
 * Wraps a batch of usage-tracking records in one envelope for sending. The envelope holds the
 * creation time, user name and ids, installation id, fixed application code and product text, and
 * the branded version. ToJson serializes it the same way the records serialize themselves, and
 * ValidateJson is a static check that a string parses as a JSON object or array.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;

namespace DradaVo.UsageTracking.Data
{
    public class UsageTrackingFullMessage
    {
        private const string APPLICATION_CODE_ON_SERVER = "icexl";
        private const string PRODUCT_DESCRIPTION = "Contoso Spreadsheet Plugin";

        public string Timestamp
        {
            get { return _timeStamp.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture); }
        }

        public string Username
        {
            get { return _userName; }
        }

        public IList<string> Userids
        {
            get { return _userIds; }
        }

        public string Application
        {
            get { return _application; }
        }

        public string Product
        {
            get { return _product; }
        }

        public string Version
        {
            get { return this._version; }
        }

        public string Cobrandid
        {
            get { return this._cobrandid; }
        }

        public string Requestdomain
        {
            get { return this._requestdomain; }
        }

        public string InstallationId
        {
            get { return _installationId; }
        }

        public IList<UsageTrackingData> Data
        {
            get { return _data; }
        }

        private readonly DateTime _timeStamp;
        private readonly string _userName;
        private readonly IList<string> _userIds;
        private readonly string _application;
        private readonly string _product;
        private readonly string _version;
        private readonly string _cobrandid;
        private readonly string _requestdomain;
        private readonly string _installationId;
        private readonly IList<UsageTrackingData> _data;

        /// <summary>
        /// The user ids, data list and installation id are stored as passed, not copied, so records
        /// added to the caller's list before ToJson is called are included. The request domain and
        /// cobrand id default to empty strings rather than null.
        /// </summary>
        public UsageTrackingFullMessage(string userName, IList<string> userIds, string installationId, IList<UsageTrackingData> data, string requestdomain = "", string cobrandid = "")
        {
            // Local time is captured here and converted to UTC only when Timestamp is read.
            _timeStamp = DateTime.Now;
            _application = APPLICATION_CODE_ON_SERVER;
            _product = PRODUCT_DESCRIPTION;
            _version = CU.Core.Branding.Product.Version.MajorMinorRevision;
            _userName = userName;
            _userIds = userIds;
            _requestdomain = requestdomain;
            _cobrandid = cobrandid;
            _data = data;
            _installationId = installationId;
        }

        /// <summary>
        /// Returns an empty string instead of throwing when serialization fails, so check for that
        /// before sending.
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

        /// <summary>
        /// Returns true only for text that, after trimming, starts and ends with matching braces or
        /// brackets and parses as JSON. A bare string such as "abc" is rejected without parsing,
        /// and { "a": } passes the shape check but fails to parse. A null argument throws at Trim,
        /// since that call is outside the try.
        /// </summary>
        public static bool ValidateJson(string strInput)
        {
            strInput = strInput.Trim();
            // This shape check skips the parser for scalars and for text whose first and last
            // characters do not match.
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
                (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
            {
                try
                {
                    var obj = Newtonsoft.Json.Linq.JToken.Parse(strInput);
                    return true;
                }
                catch (JsonReaderException)
                {
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
