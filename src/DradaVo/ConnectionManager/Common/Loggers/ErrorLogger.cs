/*
 * Provides one shared error logger: when RFLogger error logging is enabled, each message goes to
 * Trace.TraceError formatted with the default header and to RFLogger.Error with the caller's
 * header.
 */
using DradaVo.Core.Logging;

using System;
using System.Diagnostics;

namespace DradaVo.ConnectionManager.Common.Loggers
{
    public class ErrorLogger : AbstractLogger
    {
        private const string _LEVEL = "Error";

        private ErrorLogger() { }


        /// <summary>
        /// The messageHeader argument reaches only RFLogger; the Trace line always uses the default
        /// header.
        /// </summary>
        public void Append(string[] lines, string messageHeader = LOG_MESSAGE_HEADER)
        {
            if (RFLogger.ErrorLoggingEnabled)
            {
                Trace.TraceError(CreateMessage(_LEVEL, lines));
                RFLogger.Error(lines, messageHeader);
            }
        }

        public void Append(string line, string messageHeader = LOG_MESSAGE_HEADER)
        {
            if (RFLogger.ErrorLoggingEnabled)
            {
                Trace.TraceError(CreateMessage(_LEVEL, line));
                RFLogger.Error(line, messageHeader);
            }
        }


        public override void Append(string line) => Append(line, LOG_MESSAGE_HEADER);


        /// <summary>
        /// Sends two lines, the text and the exception; ex.ToString includes type, message and
        /// stack trace, and a null ex leaves only the label.
        /// </summary>
        public void Append(string line, Exception ex) => Append(new string[] { line, $"Exception: {ex}" }, LOG_MESSAGE_HEADER);


        public static ErrorLogger Instance => _instance;
        private static readonly ErrorLogger _instance = new ErrorLogger();
    }
}
