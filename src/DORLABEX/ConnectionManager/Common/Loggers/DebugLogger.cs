/*
 * Singleton debug logger that passes lines to RFLogger.Debug under the shared header, and only
 * while RFLogger reports debug logging enabled; unlike the information, error and warning loggers,
 * it writes nothing to Trace.
 */
using DradaVo.Core.Logging;

namespace DORLABEX.ConnectionManager.Common.Loggers
{
    public class DebugLogger : AbstractLogger
    {
        private static readonly DebugLogger _instance = new DebugLogger();
        private const string _LEVEL = "Debug";

        public static DebugLogger Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The private constructor leaves Instance as the only object.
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
    }
}
