/*
 * Writes request and response traffic as framed text blocks to a day-stamped file and, when
 * globalLog is true, to the connection manager's log listeners. Append builds each block, starts a
 * new file when the date changes, then passes the text to the shared InformationLogger under the
 * traffic header. The private LogTarget writes only lines carrying that header. The file name,
 * date and target are static, so every instance shares one file at a time.
 */
using DradaVo.Core.Logging;

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace DradaVo.ConnectionManager.Common.Loggers
{
    public class TrafficLogger: IDisposable
    {
        public TrafficLogger(ConnectionManager connectionManager) => _connectionManager = connectionManager;


        private static DateTime GetCurrentTime() => DateTime.Now;
        /// <summary>
        /// Removes the old target before adding the new one, so one file target is active. The name
        /// is the base path, an underscore, the yyyyMMdd date and ".txt". Its only caller holds
        /// _syncObj.
        /// </summary>
        private static void CreateNewLogFile(DateTime creationDate)
        {
            if (_logTarget != null)
            {
                RFLogger.Instance.RemoveLogTarget(_logTarget);
            }
            _creationDate = creationDate;
            _currentLogFile = $"{_logFile}_{_creationDate.ToString("yyyyMMdd")}.txt";
            _logTarget = new LogTarget(_currentLogFile, false, false);
            RFLogger.Instance.AddLogTarget(ELogType.Info, _logTarget);
        }


        /// <summary>
        /// Listeners receive the text prefixed with the UTC time.
        /// </summary>
        public void AppendError(string message, bool globalLog = true)
        {
            ErrorLogger.Instance.Append(message, _LOG_MESSAGE_HEADER);
            if (globalLog)
            {
                _connectionManager.NotifyLogListeners($"{DateTime.UtcNow}: {message}");
            }
        }


        public void Append(string url, string requestHeader, string request, string responseHeader = null, string response = null, bool globalLog = true)
        {
            try
            {
                var logBuilder = new StringBuilder();
                logBuilder.AppendLine("_________________________________________");
                logBuilder.AppendLine(GetCurrentTime().ToString());
                // Tracks whether request content was written, so one blank line separates it from
                // the response part.
                bool requestLogged = false;
                if (!string.IsNullOrEmpty(requestHeader))
                {
                    logBuilder.Append("Request(")
                        .Append(requestHeader)
                        .AppendLine("):");
                    requestLogged = true;
                }
                if (!string.IsNullOrEmpty(url))
                {
                    logBuilder.Append("URL: ")
                        .AppendLine(url);
                }
                if (!string.IsNullOrEmpty(request))
                {
                    logBuilder.AppendLine(request);
                    requestLogged = true;
                }

                // Example: header H, request R, response header RH, response X gives
                // "Request(H):", R, blank, "Response(RH):", X; clearing the flag prevents a second
                // blank before X.
                if (!string.IsNullOrEmpty(responseHeader))
                {
                    if (requestLogged)
                    {
                        logBuilder.AppendLine();
                        requestLogged = false;
                    }
                    logBuilder.Append("Response(")
                        .Append(responseHeader)
                        .AppendLine("):");
                }
                if (!string.IsNullOrEmpty(response))
                {
                    if (requestLogged)
                    {
                        logBuilder.AppendLine();
                    }
                    logBuilder.AppendLine(response);
                }
                logBuilder.AppendLine("_________________________________________");

                // _creationDate starts at DateTime.MinValue, so the first call opens a file.
                // TryEnter lets one thread roll over; a thread that finds the lock taken skips
                // this and logs to the current target.
                DateTime now = GetCurrentTime().Date;
                if (now != _creationDate && System.Threading.Monitor.TryEnter(_syncObj))
                {
                    try
                    {
                        CreateNewLogFile(now);
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(_syncObj);
                    }
                }

                string logMessage = logBuilder.ToString();
                InformationLogger.Instance.Append(logMessage, _LOG_MESSAGE_HEADER);
                if (globalLog)
                {
                    this._connectionManager.NotifyLogListeners(logMessage);
                }
            }
            catch (Exception ex)
            {
                // Failures are traced, not rethrown.
                Trace.TraceError($"[Error]: Failed to log a message. Reason: {ex?.Message}.");
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                _disposedValue = true;
            }
        }

        public void Dispose() => Dispose(true);


        private const string _LOG_MESSAGE_HEADER = "(DradaVo.ConnectionManager):Traffic";

        private static readonly string _logFile = Path.Combine(CU.Core.Branding.Folder.Log, "SSO.Traffic");


        private static volatile string _currentLogFile;
        private static DateTime _creationDate = DateTime.MinValue;
        private static volatile LogTarget _logTarget = null;


        private static object _syncObj = new object();


        private readonly ConnectionManager _connectionManager;
        private bool _disposedValue; // To detect redundant calls


        #region Internal classes
        /// <summary>
        /// Drops lines without the traffic header, strips the 35-character header from the rest,
        /// and flushes after each entry.
        /// </summary>
        private class LogTarget : RFLogTarget_File, ILogTarget
        {
            public LogTarget(string filePath, bool autoRegister = true, bool ignoreClear = false) : base(filePath, autoRegister, ignoreClear)
            {
                if (filePath != null)
                {
                    string logDir = Path.GetDirectoryName(filePath);
                    if (!Directory.Exists(logDir))
                    {
                        Directory.CreateDirectory(logDir);
                    }
                }
            }


            #region ILogTarget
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
                // Only the first line is checked and stripped; null or empty arrays are ignored.
                if (lines != null && lines.Length > 0 && lines[0].StartsWith(_LOG_MESSAGE_HEADER))
                {
                    base.Append(lines.Select((line, index) => index == 0 ? line.Substring(_LOG_MESSAGE_HEADER.Length) : line).ToArray());
                    base.Flush();
                }
            }
            #endregion
        }
        #endregion
    }
}
