/*
 * Passes one received text message to handlers; the constructor fixes it.
 */
using System;

namespace WebSocket4Net
{
    public class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
