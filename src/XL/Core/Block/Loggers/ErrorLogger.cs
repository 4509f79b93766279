/*
 * Single shared Error-level logger that sends each message, built by the base class with time,
 * level and header, to Trace.TraceError.
 */
using System;
using System.Diagnostics;

namespace XL.Core.Block.Loggers
{
    public class ErrorLogger : Logger
    {
        private const string _LEVEL = "Error";

        #region Singletone

        private static readonly ErrorLogger _instance = new ErrorLogger();
        public static ErrorLogger Instance { get { return _instance; } }

        private ErrorLogger() { }

        #endregion

        public void Append(string[] lines)
        {
            Trace.TraceError(CreateMessage(_LEVEL, lines));
        }

        public override void Append(string line)
        {
            Trace.TraceError(CreateMessage(_LEVEL, line));
        }

        /// <summary>
        /// Logs the line and the exception's full ToString text as two lines of one message.
        /// </summary>
        public void Append(string line, Exception ex)
        {
            Append(new[] { line, $"Exception: {ex}" });
        }
    }
}
