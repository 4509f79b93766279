/*
 * Provides one shared warning logger gated on RFLogger's warning switch; it writes to
 * Trace.TraceWarning and forwards the message to RFLogger.Info with the default header.
 */
using DradaVo.Core.Logging;

using System.Diagnostics;

namespace DradaVo.ConnectionManager.Common.Loggers
{
    public class WarningLogger: AbstractLogger
    {
        private const string _LEVEL = "Warning";

        private WarningLogger() { }


        /// <summary>
        /// The lines are joined with newlines for Trace but passed to RFLogger as an array.
        /// </summary>
        public void Append(string[] lines)
        {
            if (RFLogger.WarningLoggingEnabled)
            {
                Trace.TraceWarning(CreateMessage(_LEVEL, lines));
                RFLogger.Info(lines, LOG_MESSAGE_HEADER);
            }
        }


        public override void Append(string line)
        {
            if (RFLogger.WarningLoggingEnabled)
            {
                Trace.TraceWarning(CreateMessage(_LEVEL, line));
                RFLogger.Info(line, LOG_MESSAGE_HEADER);
            }
        }


        public static WarningLogger Instance => _instance;
        private static readonly WarningLogger _instance = new WarningLogger();
    }
}
