/*
 * Records HTTP request and response exchanges in one text file per local day and can forward them
 * to the connection manager's log listeners. Append builds a text block, switches the shared file
 * target when the date has changed, and writes through InformationLogger with the traffic header.
 * The nested LogTarget, registered with RFLogger for info messages, keeps only entries that start
 * with that header, strips it and flushes. The file state is static and shared by all instances;
 * each instance holds only the ConnectionManager used to notify listeners.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DORLABEX.ConnectionManager.Common;
using static CU.Core.Branding;
using DradaVo.Core.Logging;
using DORLABEX.ConnectionManager.Common.Loggers;

namespace DORLABEX.ConnectionManager.Common.Loggers
{
    public class TrafficLogger : IDisposable
    {
        /// <summary>
        /// Tag for traffic entries: it is passed as the header to InformationLogger and
        /// ErrorLogger, and LogTarget accepts only text that begins with it and removes it before
        /// writing.
        /// </summary>
        private const string _LOG_MESSAGE_HEADER = "(IceXL5.ConnectionManager):Traffic";

        /// <summary>
        /// Base path without date or extension; CreateNewLogFile appends an underscore, the
        /// eight-digit year-month-day and ".txt".
        /// </summary>
        private static readonly string _logFile =
            Path.Combine(Folder.Log, "SSO.Traffic");

        private static volatile string _currentLogFile;
        /// <summary>
        /// Starts at MinValue, so the first Append sees a date change and creates the first file.
        /// </summary>
        private static DateTime _creationDate = DateTime.MinValue;
        private static volatile LogTarget _logTarget = null;
        /// <summary>
        /// Guards the file switch; Append uses TryEnter, so a thread that finds the lock taken
        /// skips the switch and logs without waiting.
        /// </summary>
        private static object _syncObj = new object();

        private readonly ConnectionManager _connectionManager;
        private bool _disposedValue;

        /// <summary>
        /// File target that creates its directory when built and, through the explicit ILogTarget
        /// methods, writes only traffic-tagged entries and flushes after each one.
        /// </summary>
        private class LogTarget: RFLogTarget_File, ILogTarget
        {
            public LogTarget(String filePath, bool autoRegister = true, bool ignoreClear = false)
                : base(filePath, autoRegister, ignoreClear)
            {
                if (filePath != null)
                {
                    String directory = Path.GetDirectoryName(filePath);
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }
                }
            }
            
            void ILogTarget.Append(string line)
            {
                if (line.StartsWith(_LOG_MESSAGE_HEADER))
                {
                    base.Append(line.Substring(_LOG_MESSAGE_HEADER.Length));
                    base.Flush();
                }
            }

            void ILogTarget.Append(string[] lines)
            {
                // In a multi-line entry only the first line is checked and stripped, and the other
                // lines pass through unchanged; a null or empty array writes nothing.
                if (lines != null
                    && lines.Length > 0
                    && lines[0].StartsWith(_LOG_MESSAGE_HEADER))
                {
                    base.Append(
                        lines.Select((line, index) =>
                            index == 0 ? line.Substring(_LOG_MESSAGE_HEADER.Length) : line).ToArray());
                    base.Flush();
                }
            }
        }

        public TrafficLogger(ConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }

        private static DateTime GetCurrentTime()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Called only while _syncObj is held. It unregisters the previous target, builds the file
        /// name from the day passed in, and registers a new target for Info messages; autoRegister
        /// is passed as false and the target is added explicitly here.
        /// </summary>
        private static void CreateNewLogFile(DateTime creationDate)
        {
            if (_logTarget != null)
            {
                RFLogger.Instance.RemoveLogTarget(_logTarget);
            }

            _creationDate = creationDate;
            _currentLogFile = String.Format("{0}_{1}.txt", _logFile,
                _creationDate.ToString("yyyyMMdd"));

            _logTarget = new LogTarget(_currentLogFile, false, false);

            RFLogger.Instance.AddLogTarget(ELogType.Info, _logTarget);
        }

        /// <summary>
        /// The error goes to ErrorLogger under the traffic header, and the listener copy is
        /// prefixed with a UTC time, whereas Append stamps its blocks with local time.
        /// </summary>
        public void AppendError(string message, bool globalLog = true)
        {
            Loggers.ErrorLogger.Instance.Append(message, _LOG_MESSAGE_HEADER);

            if (globalLog)
            {
                _connectionManager.NotifyLogListeners(
                    String.Format("{0}: {1}", DateTime.UtcNow, message));
            }
        }

        /// <summary>
        /// Null or empty parts are left out, and the block sits between two separator lines after a
        /// local timestamp. Example: with only url and response given, the block is separator,
        /// time, "URL: …", the response, separator, with no blank line because no request part was
        /// written.
        /// </summary>
        public void Append(string url, string requestHeader, string request,
            string responseHeader, string response, bool globalLog = true)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("_________________________________________");
                sb.AppendLine(GetCurrentTime().ToString());

                // Set by a request header or body so that one blank line separates the request
                // part from any response part; it is reset after the response header so the
                // response body does not get a second blank line.
                bool lineBreakNeedded = false;

                if (!String.IsNullOrEmpty(requestHeader))
                {
                    sb.Append("Request(").Append(requestHeader).AppendLine("):");
                    lineBreakNeedded = true;
                }

                if (!String.IsNullOrEmpty(url))
                {
                    sb.Append("URL: ").AppendLine(url);
                }
                
                if (!String.IsNullOrEmpty(request))
                {
                    sb.AppendLine(request);
                    lineBreakNeedded = true;
                }

                if (!String.IsNullOrEmpty(responseHeader))
                {
                    if (lineBreakNeedded)
                    {
                        sb.AppendLine();
                        lineBreakNeedded = false;
                    }

                    sb.Append("Response(").Append(responseHeader).AppendLine("):");
                }
                
                if (!String.IsNullOrEmpty(response))
                {
                    if (lineBreakNeedded)
                    {
                        sb.AppendLine();
                    }

                    sb.AppendLine(response);
                }

                sb.AppendLine("_________________________________________");

                DateTime currentDate = GetCurrentTime().Date;

                // Day rollover: when the local date differs from the current file's date, the
                // thread that wins TryEnter switches files, and the others write on without
                // blocking.
                if (currentDate != _creationDate &&
                    Monitor.TryEnter(_syncObj))
                {
                    try
                    {
                        CreateNewLogFile(currentDate);
                    }
                    finally
                    {
                        Monitor.Exit(_syncObj);
                    }
                }

                string composedMessage = sb.ToString();

                // The whole block goes as one string, tagged with the traffic header that
                // LogTarget filters on.
                InformationLogger.Instance.Append(composedMessage, _LOG_MESSAGE_HEADER);

                if (globalLog)
                {
                    _connectionManager.NotifyLogListeners(composedMessage);
                }
            }
            catch (Exception ex)
            {
                // Any failure while composing, switching files or notifying goes only to Trace, so
                // the caller does not see logging exceptions.
                Trace.TraceError(String.Format("[Error]: Failed to log a message. Reason: {0}.", ex?.Message));
            }
        }
        
        /// <summary>
        /// This only marks the instance disposed; the shared static target stays registered with
        /// RFLogger.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                _disposedValue = true;
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
