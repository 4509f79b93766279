/*
 * Models a reply message that Newtonsoft.Json writes with the keys messageId, time, timeString,
 * requestMessageId, payload and error. TargetAppId and RawMessage stay out of the JSON. Time is
 * held as milliseconds since the Unix epoch in UTC, and TimeStampString is derived from that
 * number. One constructor creates a new id and stamps the current time, and another takes every
 * field, while the two others build on the first. RequestMessageId links the reply to the Request
 * it answers and is the key TwoWayRequestManagerBase matches on.
 */
using ICE.Launcher.Messaging.Messages;
using Newtonsoft.Json;
using System;
using System.Text;

namespace ICE.Launcher.Messaging
{
    public class Response
    {
        [JsonIgnore]
        public string TargetAppId { get; internal set; }

        [JsonProperty(PropertyName = "messageId")]
        public string MessageId { get; internal set; }

        [JsonProperty(PropertyName = "time")]
        public long TimeStamp { get; internal set; }

        [JsonProperty(PropertyName = "timeString")]
        public string TimeStampString { get; internal set; }

        [JsonProperty(PropertyName = "requestMessageId")]
        public string RequestMessageId { get; internal set; }

        [JsonProperty(PropertyName = "payload")]
        public string Data { get; set; }

        [JsonProperty(PropertyName = "error")]
        public ResponseError Error { get; internal set; }

        [JsonIgnore]
        public string RawMessage { get; internal set; }

        /// <summary>
        /// The same epoch is used to encode TimeStamp and to decode it in GetTimeStamp, which keeps
        /// the two conversions symmetric.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        
        public Response()
        {
            MessageId = Guid.NewGuid().ToString();
            // The cast drops fractions of a millisecond; 1.5 seconds after the epoch stores 1500.
            TimeStamp = (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
            // Formatting goes through GetTimeStamp, so the string shows UTC on a 24-hour clock
            // without milliseconds; 1500 gives "1970-01-01 00:00:01".
            TimeStampString = GetTimeStamp().ToString("yyyy-MM-dd HH:mm:ss");
        }
        
        public Response(string messageId, string requestMessageId, DateTime timeStamp, string data, ResponseError error)
        {
            MessageId = messageId;
            RequestMessageId = requestMessageId;
            // DateTime subtraction ignores DateTimeKind, so the caller's value is counted as if it
            // were UTC.
            TimeStamp = (long)(timeStamp - UnixEpoch).TotalMilliseconds;
            TimeStampString = GetTimeStamp().ToString("yyyy-MM-dd HH:mm:ss");
            Data = data;
            this.Error = error;
        }

        /// <summary>
        /// this() runs first, so the new id and the current time are set before the request id and
        /// payload.
        /// </summary>
        public Response(string requestMessageId, string data) : this()
        {
            RequestMessageId = requestMessageId;            
            this.Data = data;
        }

        public Response(string requestMessageId, ResponseError error) : this()
        {
            RequestMessageId = requestMessageId;
            this.Error = error;
        }

        /// <summary>
        /// The result has DateTimeKind.Utc, because it is built from the UTC epoch.
        /// </summary>
        public DateTime GetTimeStamp()
        {
            return UnixEpoch.AddMilliseconds(TimeStamp);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // A blank TargetAppId prints as the word NULL, so the field stays visible in logs.
            sb.AppendFormat("TargetAppId:{0};", string.IsNullOrWhiteSpace(TargetAppId) ? "NULL" : TargetAppId);
            sb.AppendFormat("MessageId:{0};", MessageId.ToString());
            sb.AppendFormat("RequestMessageId:{0};", RequestMessageId.ToString());
            sb.AppendFormat("TimeStamp:{0};", TimeStampString);

            if (!string.IsNullOrEmpty(Data))
            {
                sb.AppendFormat("Payload:[{0}]", Data);
            }

            if (Error != null)
            {
                sb.AppendFormat("ResponseError:[{0}]", Error.ToString());
            }

            return sb.ToString();
        }
    }
}
