/*
 * Holds an error code, a description and an optional reference, which Newtonsoft.Json maps to the
 * keys "code", "description" and "reference", and renders them as multi-line text. The
 * parameterless constructor lets the deserializer fill the private setters. The other constructors
 * refuse code zero.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace ICE.Launcher.Messaging.Messages
{
    public class ResponseError
    {
        [JsonProperty(PropertyName = "code")]
        public int Code { get; private set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; private set; }

        [JsonProperty(PropertyName = "reference")]
        public string Reference { get; private set; }

        public ResponseError()
        {
        }

        public ResponseError(int code, string description)
        {
            this.Code = code;
            this.Description = description;

            // The check runs after the fields are set, but the throw means the caller never
            // receives the object; negative codes pass.
            if (code == 0)
            {
                throw new Exception("Error code should not be empty or zero");
            }
        }

        /// <summary>
        /// Chains to the two-argument constructor, so the zero-code check runs before Reference is
        /// set.
        /// </summary>
        public ResponseError(int code, string description, string reference) : this(code, description)
        {           
            this.Reference = reference;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Code is always printed, even 0 on a deserialized instance, while blank parts are
            // left out; code 5, description "x" and no reference give "Code: 5" and "Description:
            // x" on two lines.
            sb.AppendLine(string.Format("Code: {0}", Code));

            if (!string.IsNullOrWhiteSpace(Description))
            {
                sb.AppendLine(string.Format("Description: {0}", Description));
            }

            if (!string.IsNullOrWhiteSpace(Reference))
            {
                sb.AppendLine(string.Format("Reference: {0}", Reference));
            }

            return sb.ToString();
        }
    }
}
