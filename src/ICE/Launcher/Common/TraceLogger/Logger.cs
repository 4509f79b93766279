/*
 * Sends every log call through System.Diagnostics.Trace by way of one process-wide instance
 * created by the static constructor. Init attaches a FileTraceListener, after which Info, Warn and
 * Error output reaches that file as well as any other listener registered with Trace. Calls made
 * before Init still go to Trace, just not to the file.
 */
using System.Diagnostics;

namespace ICE.Launcher.Common.TraceLogger
{
    public class Logger : ILogger
    {
        private FileTraceListener _fileTraceListener = null;

        public static ILogger Instance { get; private set; }

        static Logger()
        {
            Instance = new Logger();
        }

        private Logger()
        {
        }

        public void Init(string fileName)
        {
            // Only the first Init takes effect; a later call with another file name is ignored and
            // logging stays on the first file.
            if(_fileTraceListener == null)
            {
                _fileTraceListener = new FileTraceListener(fileName);
                Trace.Listeners.Add(_fileTraceListener);
            }
        }

        public void Info(string message)
        {
            Trace.TraceInformation(message);
        }

        public void Info(string messagePattern, params string[] values)
        {
            // Trace formats the pattern with string.Format rules, so {0}, {1} and so on pick from
            // values in order.
            Trace.TraceInformation(messagePattern, values);
        }

        public void Warn(string message)
        {
            Trace.TraceWarning(message);
        }

        public void Warn(string messagePattern, params string[] values)
        {
            Trace.TraceWarning(messagePattern, values);
        }

        public void Error(string message)
        {
            Trace.TraceError(message);
        }

        public void Error(string messagePattern, params string[] values)
        {
            Trace.TraceError(messagePattern, values);
        }
    }
}
