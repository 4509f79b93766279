namespace ICE.Launcher.SDK.Data
{
    using System;

    /// <summary>
    /// Carries an exception to handlers; the constructor is internal, so only this assembly creates
    /// it.
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        /// <summary>
        /// Exception.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionEventArgs"/> class.
        /// </summary>
        /// <param name="exception">The exception.</param>
        internal ExceptionEventArgs(Exception exception)
        {
            this.Exception = exception;
        }
    }
}
