/*
 * Writes each log message as one line to a single file that is opened in the constructor. If
 * opening fails, stream stays null and every later Write does nothing. Write flushes after each
 * line and discards any exception.
 */
using System;
using System.IO;

namespace CommonUtility.Logger
{
    internal class FileLogger : LoggerBase
    {
        private StreamWriter stream = null;
        private object streamLock = new object();

        public string FileName { get; private set; }
        public FileLogger(string filePath)
        {
            try
            {
                FileName = filePath;
                // The false argument means overwrite, not append, so an existing file with this
                // path is truncated.
                stream = new StreamWriter(filePath, false);
            }
            catch (Exception ex)
            {
            }
        }
        public override void Write(String message)
        {
            if (stream != null)
            {
                try
                {
                    stream.WriteLine(message);
                    stream.Flush();
                }
                catch (Exception ex)
                {
                }
            }
        }
    }
}
