/*
 * Records an unreachable address found by a connectivity check, typed "Status" with id
 * "ConnectivityCheck". The caller's installation id, address and message are stored next to a
 * fixed status text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace DradaVo.UsageTracking.Data
{
    public class UsageTrackingDataConnectivityCheck : UsageTrackingData
    {
        private const string CONNECTIVITY_CHECK_ID = "ConnectivityCheck";

        private const string CONNECTIVITY_CHECK_TYPE = "Status";

        private readonly string _installationID;
        private readonly string _statusDescription;
        private readonly string _address;
        private readonly string _message;

        public string InstallationID
        {
            get { return _installationID; }
        }

        public string StatusDescription
        {
            get { return _statusDescription; }
        }

        public string Address
        {
            get { return _address; }
        }

        public string Message
        {
            get { return _message; }
        }

        public UsageTrackingDataConnectivityCheck(string installationID, string address, string message)
            : base(CONNECTIVITY_CHECK_TYPE, CONNECTIVITY_CHECK_ID)
        {
            // This installation id comes from the caller and is stored separately from the base
            // class InstallationId, which the base constructor sets on its own.
            _installationID = installationID;
            // The status text is always "Unreachable"; the class has no way to record any other
            // result.
            _statusDescription = "Unreachable";
            _address = address;
            _message = message;
        }
    }
}
