/*
 * Maps the server's reply to a sent message, binding the JSON names "success" and "errorcode" to
 * Success and ErrorCode.
 */
using Newtonsoft.Json;

namespace DradaVo.UsageTracking.Data
{
    public class UsageTrackingServerResponse
    {
        [JsonProperty("success")]
        public bool Success { get; set; }
        [JsonProperty("errorcode")]
        public string ErrorCode { get; set; }
    }
}
