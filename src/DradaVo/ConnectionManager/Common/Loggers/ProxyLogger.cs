using RenviRio;

using System;

namespace DradaVo.ConnectionManager.Common.Loggers
{
    //
    // Summary:
    //     logger that implements logging with RenviRio's loggers.
    public class ProxyLogger: RenviRio.Logger, IConnectionManagerLogger
    {
        /// <summary>
        /// Each constructor chains to the next, so the connection manager is always set. The FS
        /// logger and the fallback logger may remain null.
        /// </summary>
        public ProxyLogger(ConnectionManager connectionManager, RenviRio.Logger renviRio, IConnectionManagerLogger connectionManagerLogger): this(connectionManager, renviRio) => _connectionManagerLogger = connectionManagerLogger;
        public ProxyLogger(ConnectionManager connectionManager, RenviRio.Logger renviRio): this(connectionManager) => _renviRio = renviRio;
        public ProxyLogger(ConnectionManager connectionManager) => _connectionManager = connectionManager;


        #region RenviRio.Logger
        //
        // Summary:
        //     Is the logger set to DEBUG mode.
        public bool DebugEnabled => _renviRio?.DebugEnabled ?? false;
        //
        // Summary:
        //     Is the logger set to TRACE mode.
        public bool TraceEnabled => _renviRio?.TraceEnabled ?? false;


        //
        // Summary:
        //     Logs an debug message.
        //
        // Parameters:
        //   where:
        //
        //   exc:
        //     may be null.
        public void debug(string where, Exception exc = null)
        {
            // The FS logger takes priority, and the fallback logger is used only when it is
            // absent. Listeners are notified in both cases.
            if (_renviRio != null)
            {
                _renviRio.debug(where, exc);
            }
            else
            {
                // With exc null the text ends in ": " with nothing after it. If both loggers are
                // null, nothing is written, but listeners still get the message.
                _connectionManagerLogger?.DebugLogger.Append($"{where}: " + exc?.Message);
            }
            _connectionManager.NotifyLogListeners($"{where}: {exc?.Message}");
        }

        //
        // Summary:
        //     Logs a formatted debug message.
        //
        // Parameters:
        //   format:
        //     formatted message to log.
        //
        //   args:
        //     object array of format arguments.
        public void debug(string format, params object[] args)
        {
            // A null args array skips formatting, so a literal message containing braces does not
            // throw. A non-null args array with stray braces throws FormatException.
            var message = args != null ? string.Format(format, args) : format;
            if (_renviRio != null)
            {
                _renviRio.debug(message);
            }
            else
            {
                _connectionManagerLogger?.DebugLogger.Append(message);
            }
            _connectionManager.NotifyLogListeners(message);
        }

        //
        // Summary:
        //     Logs an error.
        //
        // Parameters:
        //   where:
        //
        //   exc:
        //     may be null.
        public void error(string where, Exception exc = null)
        {
            if (_renviRio != null)
            {
                _renviRio.error(where, exc);
            }
            else
            {
                // The message and the exception are both passed, so the fallback error log records
                // the full exception as well as its message.
                _connectionManagerLogger?.ErrorLogger.Append($"{where}: " + exc?.Message, exc);
            }
            _connectionManager.NotifyLogListeners($"{where}: {exc?.Message}");
        }

        //
        // Summary:
        //     Logs an info message.
        //
        // Parameters:
        //   msg:
        //     the message to log.
        public void info(string msg)
        {
            if (_renviRio != null)
            {
                _renviRio.info(msg);
            }
            else
            {
                _connectionManagerLogger?.InformationLogger.Append(msg);
            }
            _connectionManager.NotifyLogListeners(msg);
        }

        //
        // Summary:
        //     Logs a formatted trace message.
        //
        // Parameters:
        //   format:
        //     formatted message to log.
        //
        //   args:
        //     object array of format arguments.
        public void trace(string format, params object[] args)
        {
            // Trace messages fall back to the debug logger, because the connection manager loggers
            // have no trace level.
            var message = args != null && args.Length > 0 ? string.Format(format, args) : format;
            if (_renviRio != null)
            {
                _renviRio.trace(message);
            }
            else
            {
                // Like the other methods, this one needs _connectionManager to be non-null:
                // notification happens even when no logger is set.
                _connectionManagerLogger?.DebugLogger.Append(message);
            }
            _connectionManager.NotifyLogListeners(message);
        }

        //
        // Summary:
        //     Logs a warning message.
        //
        // Parameters:
        //   msg:
        //     message to log.
        public void warn(string msg)
        {
            if (_renviRio != null)
            {
                _renviRio.warn(msg);
            }
            else
            {
                _connectionManagerLogger?.WarningLogger.Append(msg);
            }
            _connectionManager.NotifyLogListeners(msg);
        }

        //
        // Summary:
        //     Flushes the logger.
        public void Flush() => _renviRio?.Flush();
        #endregion

        #region IConnectionManagerLogger
        /// <summary>
        /// These return null when no fallback logger was supplied.
        /// </summary>
        DebugLogger IConnectionManagerLogger.DebugLogger => _connectionManagerLogger?.DebugLogger;
        InformationLogger IConnectionManagerLogger.InformationLogger => _connectionManagerLogger?.InformationLogger;
        ErrorLogger IConnectionManagerLogger.ErrorLogger => _connectionManagerLogger?.ErrorLogger;
        WarningLogger IConnectionManagerLogger.WarningLogger => _connectionManagerLogger?.WarningLogger;
        #endregion


        private readonly RenviRio.Logger _renviRio;
        private readonly ConnectionManager _connectionManager;
        private readonly IConnectionManagerLogger _connectionManagerLogger;
    }
}
