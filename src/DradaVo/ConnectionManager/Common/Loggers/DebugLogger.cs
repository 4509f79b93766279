/*
 * Provides one shared debug logger that forwards to RFLogger.Debug only when debug logging is
 * enabled; unlike the other level loggers it writes nothing to System.Diagnostics.Trace.
 */
using DradaVo.Core.Logging;

namespace DradaVo.ConnectionManager.Common.Loggers
{
    public class DebugLogger : AbstractLogger
    {
        private const string _LEVEL = "Debug";

        /// <summary>
        /// Private constructor, so Instance is the only object.
        /// </summary>
        private DebugLogger() { }


        public void Append(string[] lines)
        {
            if (RFLogger.DebugLoggingEnabled)
            {
                RFLogger.Debug(lines, LOG_MESSAGE_HEADER);
            }
        }


        public override void Append(string line)
        {
            if (RFLogger.DebugLoggingEnabled)
            {
                RFLogger.Debug(line, LOG_MESSAGE_HEADER);
            }
        }


        public static DebugLogger Instance => _instance;
        private static readonly DebugLogger _instance = new DebugLogger();
    }
}
