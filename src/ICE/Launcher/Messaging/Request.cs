/*
 * Holds one message as a JSON envelope with an id, a type, a payload and a send time. The send
 * time is stored as milliseconds since the Unix epoch, with a copy formatted to whole seconds. The
 * constructors fill the id and time from a new GUID and the current UTC clock, or from values the
 * caller passes in. GetTimeStamp turns the stored milliseconds back into a DateTime.
 */
namespace ICE.Launcher.Messaging
{
    using Newtonsoft.Json;
    using System;
    using System.Text;

    public class Request
    {
        /// <summary>
        /// DateTime subtraction ignores Kind, so any time subtracted from this is read as UTC.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        ///    Identifies the message sent by the sender
        /// </summary>
        [JsonProperty(PropertyName = "messageId")]
        public string MessageId { get; set; }

        /// <summary>
        ///     Indicates the delivery time for the request command.
        /// </summary>
        [JsonProperty(PropertyName = "timeStamp")]
        public long TimeStamp { get; internal set; }

        [JsonProperty(PropertyName = "timeStampString")]
        public string TimeStampString { get; internal set; }

        /// <summary>
        ///     Message type sent by message.
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string MessageType { get; set; }

        /// <summary>
        ///     Data associated with the message.
        /// </summary>
        [JsonProperty(PropertyName = "payload")]
        public string Data { get; set; }

        [JsonIgnore]
        public string RawMessage { get; internal set; }

        /// <summary>
        /// Chains to the parameterless constructor first, so a fresh id and the current time are
        /// set before the type and data.
        /// </summary>
        public Request(string messageType, string data) : this()
        {
            this.MessageType = messageType;
            this.Data = data;
        }

        /// <summary>
        /// Does not chain: the given id is kept as is, e.g. a time one second after the epoch gives
        /// TimeStamp 1000.
        /// </summary>
        public Request(string messageType, string data, string messageId, DateTime timeStamp)
        {
            this.MessageType = messageType;
            this.Data = data;
            this.MessageId = messageId;
            // The cast truncates fractional milliseconds.
            this.TimeStamp = (long)(timeStamp - UnixEpoch).TotalMilliseconds;//ms
            // Built from the stored milliseconds, so the sub-second part is dropped.
            this.TimeStampString = this.GetTimeStamp().ToString("yyyy-MM-dd HH:mm:ss");
        }

        public Request()
        {
            this.MessageId = Guid.NewGuid().ToString();
            this.TimeStamp =(long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
            this.TimeStampString = this.GetTimeStamp().ToString("yyyy-MM-dd HH:mm:ss");
        }

        public DateTime GetTimeStamp()
        {
            // Gives back a DateTime of Kind Utc.
            return UnixEpoch.AddMilliseconds(this.TimeStamp);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("MessageType:{0};\n", this.MessageType);
            builder.AppendFormat("MessageId:{0};\n", this.MessageId.ToString());
            builder.AppendFormat("TimeStamp:{0};\n", this.TimeStampString);
            builder.AppendFormat("Data:{0}\n", this.Data);
            return builder.ToString();
        }

    }
}
