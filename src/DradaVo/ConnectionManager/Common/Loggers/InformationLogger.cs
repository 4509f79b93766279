/*
 * Provides one shared information logger that, when RFLogger info logging is enabled, writes each
 * message both to Trace.TraceInformation and to RFLogger.Info.
 */
using DradaVo.Core.Logging;

using System.Diagnostics;

namespace DradaVo.ConnectionManager.Common.Loggers
{
    public class InformationLogger : AbstractLogger
    {
        private const string _LEVEL = "Information";

        private InformationLogger() { }


        public void Append(string[] lines, string messageHeader = LOG_MESSAGE_HEADER)
        {
            if (RFLogger.InfoLoggingEnabled)
            {
                Trace.TraceInformation(CreateMessage(_LEVEL, lines));
                RFLogger.Info(lines, messageHeader);
            }
        }

        /// <summary>
        /// The header goes only to RFLogger; the Trace line always carries the default header, so a
        /// caller-supplied header such as the traffic one never appears in Trace output.
        /// </summary>
        public void Append(string line, string messageHeader = LOG_MESSAGE_HEADER)
        {
            if (RFLogger.InfoLoggingEnabled)
            {
                Trace.TraceInformation(CreateMessage(_LEVEL, line));
                RFLogger.Info(line, messageHeader);
            }
        }


        public override void Append(string line) => Append(line, LOG_MESSAGE_HEADER);


        public static InformationLogger Instance => _instance;
        private static readonly InformationLogger _instance = new InformationLogger();
    }
}
