/*
 * Singleton error logger. Every Append overload ends in one of the two header-taking methods. When
 * RFLogger reports error logging enabled, those methods write the text to Trace as an error and
 * pass it to RFLogger.Error under the caller's header.
 */
using System;
using DradaVo.Core.Logging;

namespace DORLABEX.ConnectionManager.Common.Loggers
{
    public class ErrorLogger : AbstractLogger
    {
        private static readonly ErrorLogger _instance = new ErrorLogger();
        private const string _LEVEL = "Error";

        public static ErrorLogger Instance
        {
            get { return _instance; }
        }

        private ErrorLogger() { }

        public void Append(string[] lines,
            string messageHeader = LOG_MESSAGE_HEADER)
        {
            if (RFLogger.ErrorLoggingEnabled)
            {
                // The Trace text always carries LOG_MESSAGE_HEADER, even when another
                // messageHeader is passed, so only RFLogger sees a custom header such as the
                // traffic one.
                System.Diagnostics.Trace.TraceError(CreateMessage(_LEVEL, lines));
                RFLogger.Error(lines, messageHeader);
            }
        }

        public void Append(string line,
            string messageHeader = LOG_MESSAGE_HEADER)
        {
            if (RFLogger.ErrorLoggingEnabled)
            {
                System.Diagnostics.Trace.TraceError(CreateMessage(_LEVEL, line));
                RFLogger.Error(line, messageHeader);
            }
        }

        public override void Append(string line)
        {
            Append(line, LOG_MESSAGE_HEADER);
        }

        /// <summary>
        /// Logs two lines: the message and the exception's full ToString text, which includes the
        /// stack trace; a null ex gives just "Exception: ".
        /// </summary>
        public void Append(string line, Exception ex)
        {
            Append(new[] { line, String.Format("Exception: {0}", ex) }, LOG_MESSAGE_HEADER);
        }
    }
}
