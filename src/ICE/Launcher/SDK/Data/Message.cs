/*
 * Holds a required message type and an optional data string, both checked when the object is built
 * and fixed afterwards. ToString gives a one-line summary.
 */
using System;
using System.Text;

namespace ICE.Launcher.SDK.Data
{
    public class Message
    {
        public string MessageType { get; private set; }

        public string Data { get; private set; }

        /// <summary>
        /// Data stays null with this constructor.
        /// </summary>
        public Message(string messageType)
        {
            if (string.IsNullOrWhiteSpace(messageType))
            {
                throw new Exception("MessageType should not be null or empty !");
            }

            this.MessageType = messageType;
        }

        public Message(string messageType, string data)
        {
            if (string.IsNullOrWhiteSpace(messageType))
            {
                throw new Exception("MessageType should not be null or empty !");
            }

            // Whitespace-only data is rejected too, so a caller without data has to use the
            // type-only constructor.
            if (string.IsNullOrWhiteSpace(data))
            {
                throw new Exception("Either message data should not be null or empty or  consider use the constructor with messageType paramweter only !");
            }

            this.MessageType = messageType;
            this.Data = data;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("MessageType: {0}", MessageType);

            // The constructors leave Data either null or non-blank, so this only skips messages
            // made without data; Message("ping") prints "MessageType: ping".
            if (!string.IsNullOrEmpty(Data))
            {
                sb.AppendFormat(", Data: {0}", Data);
            }

            return sb.ToString();
        }
    }
}
