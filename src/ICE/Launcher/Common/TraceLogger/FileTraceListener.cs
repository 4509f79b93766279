using System;
using System.Diagnostics;

namespace ICE.Launcher.Common.TraceLogger
{
    /// <summary>
    /// Appends each trace message to the log file as one line, stamped with the local time, and flushes at once
    /// so the file is complete when the process ends.
    /// </summary>
    public class FileTraceListener : TextWriterTraceListener
    {
        public FileTraceListener(string fileName) : base(fileName)
        {
        }

        public override void WriteLine(string message)
        {
            base.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}", DateTime.Now, message));
            Flush();
        }
    }
}
