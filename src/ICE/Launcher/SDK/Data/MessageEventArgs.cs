namespace ICE.Launcher.SDK.Data
{
    using ICE.Launcher.Messaging;
    using System;
    using System.Linq;

    /// <summary>
    /// Event arg for message received from websocket.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        /// <summary>
        /// Websocket message.
        /// </summary>
        public Message Message { get; private set; }

        /// <summary>
        /// Websocket message response callback.
        /// </summary>
        public Action<ResponseMessage> ResponseCallback { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="responseCallback">The response callback.</param>
        internal MessageEventArgs(Message message, Action<ResponseMessage> responseCallback)
        {
            // Both values are stored as given without checks, so a handler sees whatever the
            // raiser passed, including a null callback.
            this.Message = message;
            this.ResponseCallback = responseCallback;
        }
    }
}
