/*
 * Single shared Warning-level logger whose single-line and multi-line Append both write the
 * base-formatted message through Trace.TraceWarning.
 */
using System.Diagnostics;

namespace XL.Core.Block.Loggers
{
    public class WarningLogger : Logger
    {
        private const string _LEVEL = "Warning";

        #region Singletone

        private static readonly WarningLogger _instance = new WarningLogger();
        public static WarningLogger Instance { get { return _instance; } }

        private WarningLogger() { }

        #endregion

        public void Append(string[] lines)
        {
            Trace.TraceWarning(CreateMessage(_LEVEL, lines));
        }

        public override void Append(string line)
        {
            Trace.TraceWarning(CreateMessage(_LEVEL, line));
        }
    }
}
