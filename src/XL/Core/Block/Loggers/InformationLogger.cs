/*
 * Single shared Information-level logger; both overloads format through the base class and write
 * through Trace.TraceInformation, so output reaches whatever trace listeners are configured.
 */
using System.Diagnostics;

namespace XL.Core.Block.Loggers
{
    public class InformationLogger : Logger
    {
        private const string _LEVEL = "Information";

        #region Singletone

        private static readonly InformationLogger _instance = new InformationLogger();
        public static InformationLogger Instance { get { return _instance; } }

        private InformationLogger() { }

        #endregion

        public void Append(string[] lines)
        {
            Trace.TraceInformation(CreateMessage(_LEVEL, lines));
        }

        public override void Append(string line)
        {
            Trace.TraceInformation(CreateMessage(_LEVEL, line));
        }
    }
}
