/*
 * Singleton warning logger: when RFLogger reports warning logging enabled, each Append writes a
 * Trace warning with time, level and header, then passes the same text to RFLogger.Info, not to a
 * warning method, under the fixed header.
 */
using DradaVo.Core.Logging;

namespace DORLABEX.ConnectionManager.Common.Loggers
{
    public class WarningLogger : AbstractLogger
    {
        private static readonly WarningLogger _instance = new WarningLogger();
        private const string _LEVEL = "Warning";

        public static WarningLogger Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The private constructor leaves Instance as the only object.
        /// </summary>
        private WarningLogger() { }

        public void Append(string[] lines)
        {
            if (RFLogger.WarningLoggingEnabled)
            {
                System.Diagnostics.Trace.TraceWarning(CreateMessage(_LEVEL, lines));
                RFLogger.Info(lines, LOG_MESSAGE_HEADER);
            }
        }
        
        public override void Append(string line)
        {
            if (RFLogger.WarningLoggingEnabled)
            {
                System.Diagnostics.Trace.TraceWarning(CreateMessage(_LEVEL, line));
                RFLogger.Info(line, LOG_MESSAGE_HEADER);
            }
        }
    }
}
