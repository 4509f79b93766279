/*
 * Singleton information logger: when RFLogger reports info logging enabled, each Append writes the
 * text to Trace with time, level and fixed header, then passes it to RFLogger.Info under the
 * header the caller chose.
 */
using DradaVo.Core.Logging;

namespace DORLABEX.ConnectionManager.Common.Loggers
{
    public class InformationLogger : AbstractLogger
    {
        private static readonly InformationLogger _instance = new InformationLogger();
        private const string _LEVEL = "Information";

        public static InformationLogger Instance
        {
            get { return _instance; }
        }

        private InformationLogger() { }

        public void Append(string[] lines,
            string messageHeader = LOG_MESSAGE_HEADER)
        {
            if (RFLogger.InfoLoggingEnabled)
            {
                // Trace always gets the fixed header, while RFLogger gets messageHeader, which
                // lets TrafficLogger tag its entries.
                System.Diagnostics.Trace.TraceInformation(CreateMessage(_LEVEL, lines));
                RFLogger.Info(lines, messageHeader);
            }
        }

        public void Append(string line,
            string messageHeader = LOG_MESSAGE_HEADER)
        {
            if (RFLogger.InfoLoggingEnabled)
            {
                System.Diagnostics.Trace.TraceInformation(CreateMessage(_LEVEL, line));
                RFLogger.Info(line, messageHeader);
            }
        }

        /// <summary>
        /// Goes through the header overload, so a plain call behaves like a call with the default
        /// header.
        /// </summary>
        public override void Append(string line)
        {
            Append(line, LOG_MESSAGE_HEADER);
        }
    }

}
