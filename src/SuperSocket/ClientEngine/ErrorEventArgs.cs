/*
 * Carries one exception to error-event handlers; the constructor fixes it.
 */
using System;

namespace SuperSocket.ClientEngine
{
    public class ErrorEventArgs : EventArgs
    {
        public Exception Exception
        {
            get;
            private set;
        }

        public ErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }
    }
}
