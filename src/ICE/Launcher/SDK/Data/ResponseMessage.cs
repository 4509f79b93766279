/*
 * Carries either a data string or a ResponseError for SDK callers. Each argument constructor fills
 * exactly one side and rejects empty input. The parameterless one leaves both null.
 */
using ICE.Launcher.Messaging.Messages;
using System;
using System.Text;

namespace ICE.Launcher.SDK.Data
{
    public class ResponseMessage
    {
        public string Data { get; private set; }

        public ResponseError Error { get; private set; }

        public ResponseMessage()
        {
        }

        public ResponseMessage(string data)
        {
            // Whitespace-only text counts as empty and is rejected.
            if (string.IsNullOrWhiteSpace(data))
            {
                throw new Exception("Response data should not be null or empty!");
            }

            this.Data = data;
        }

        public ResponseMessage(ResponseError error)
        {
            if (error == null)
            {
                throw new Exception("Response error should not be null or empty!");
            }

            this.Error = error;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Data is printed even when null, which leaves "Data: " blank; Error's text ends with
            // line breaks, so an error-only message spans several lines.
            sb.AppendFormat("Data: {0}", Data);

            if (Error != null)
            {
                sb.AppendFormat(", Error:{0}", Error);
            }

            return sb.ToString();
        }
    }
}
