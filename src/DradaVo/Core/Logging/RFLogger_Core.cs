/*
 * Defines the three log channels and RFLogger, which routes lines to them. RFLogger holds one
 * RFLogEvent per channel, and targets subscribe to one channel or to all three. Append, Clear and
 * the static shortcuts on Instance forward to the matching channel, which fans out to every
 * subscriber. Lines get their prefix, and exceptions are flattened into message, stack and
 * inner-exception lines, before they reach the targets. A static constructor sets four enable
 * flags from a log.log file beside the application.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace DradaVo.Core.Logging
{

    public enum ELogType
    {
        Debug,
        Info,
        Error
    }
    /// <summary>
    /// A log target that also fans out to other targets; RFLogEvent implements it.
    /// </summary>
    public interface ILogEvent : ILogTarget
    {
        void AddLogTarget(ILogTarget logTarget);
        void RemoveLogTarget(ILogTarget logTarget);
    }

    public interface ILogger
    {
        //
        // logger attach/detach
        //
        // defines which logger we fan to
        void AddLogTarget(ELogType logType, ILogTarget logTarget);
        void RemoveLogTarget(ELogType logType, ILogTarget logTarget);

        // fan-to-all (one for each type)
        void AddLogTarget(ILogTarget logTarget);
        void RemoveLogTarget(ILogTarget logTarget);

        //
        // logging
        //
        bool IsLogging(ELogType logType);
        bool IsLogging();

        void Clear(ELogType logType);

        void Append(ELogType logType, string line, string linePrefix = null);
        void Append(ELogType logType, string[] lines, string linePrefix = null);
        void Append(ELogType logType, Exception ex, string linePrefix = null);
    }

    public class RFLogger : ILogger
    {
        /// <summary>
        /// Written only by the static constructor below; all stay false when the file is missing or
        /// unreadable.
        /// </summary>
        public static bool ErrorLoggingEnabled = false;
        public static bool WarningLoggingEnabled = false;
        public static bool InfoLoggingEnabled = false;
        public static bool DebugLoggingEnabled = false;

        static RFLogger()
        {
            var logFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.log");
            if(!File.Exists(logFileName))
                return;

            try
            {
                // Each flag turns on when its letter appears anywhere in the file, in either case;
                // a file containing "ei" enables Error and Info only.
                var txt = File.ReadAllText(logFileName).ToUpperInvariant().Trim();
                ErrorLoggingEnabled = txt.IndexOf('E') >= 0;
                WarningLoggingEnabled = txt.IndexOf('W') >= 0;
                InfoLoggingEnabled = txt.IndexOf('I') >= 0;
                DebugLoggingEnabled = txt.IndexOf('D') >= 0;
            }
            catch { }
        }

        private RFLogEvent myDebug = new RFLogEvent();
        private RFLogEvent myInfo = new RFLogEvent();
        private RFLogEvent myError = new RFLogEvent();

        /// <summary>
        /// Shared instance the target constructors register with; the public constructor still
        /// allows separate loggers with their own channels.
        /// </summary>
        public static readonly RFLogger Instance = new RFLogger();
        public RFLogger() { }

        /// <summary>
        /// Returns null for a value outside the three members, e.g. (ELogType)7, and every caller
        /// then does nothing.
        /// </summary>
        private ILogEvent getLogEvent(ELogType logType)
        {
            switch(logType)
            {
                case ELogType.Debug:
                    return myDebug;

                case ELogType.Info:
                    return myInfo;

                case ELogType.Error:
                    return myError;
            }
            return null;
        }

        //
        // logger attach/detach
        //
        public void AddLogTarget(ELogType logType, ILogTarget logTarget)
        {
            ILogEvent log = getLogEvent(logType);
            if(log != null)
            {
                log.AddLogTarget(logTarget);
            }
        }

        public void RemoveLogTarget(ELogType logType, ILogTarget logTarget)
        {
            ILogEvent log = getLogEvent(logType);
            if(log != null)
            {
                log.RemoveLogTarget(logTarget);
            }
        }

        // fan-to-all (one for each type)
        public void AddLogTarget(ILogTarget logTarget)
        {
            // A target added this way receives lines from all three channels, with nothing marking
            // which channel each came from.
            AddLogTarget(ELogType.Debug, logTarget);
            AddLogTarget(ELogType.Info, logTarget);
            AddLogTarget(ELogType.Error, logTarget);
        }
        public void RemoveLogTarget(ILogTarget logTarget)
        {
            RemoveLogTarget(ELogType.Debug, logTarget);
            RemoveLogTarget(ELogType.Info, logTarget);
            RemoveLogTarget(ELogType.Error, logTarget);
        }

        //
        // logging
        //
        public bool IsLogging(ELogType logType)
        {
            ILogEvent log = getLogEvent(logType);
            // True when the channel has at least one subscriber.
            return log != null && log.IsLogging;
        }

        public bool IsLogging()
        {
            return IsLogging(ELogType.Debug) || IsLogging(ELogType.Info) || IsLogging(ELogType.Error);
        }

        public void Clear(ELogType logType)
        {
            ILogEvent log = getLogEvent(logType);
            if(log != null)
            {
                log.Clear();
            }
        }

        public void Append(ELogType logType, string line, string linePrefix = null)
        {
            logLineTo(getLogEvent(logType), line, linePrefix);
        }

        public void Append(ELogType logType, string[] lines, string linePrefix = null)
        {
            logLinesTo(getLogEvent(logType), lines, linePrefix);
        }

        public void Append(ELogType logType, Exception ex, string linePrefix = null)
        {
            logExceptionTo(getLogEvent(logType), ex, linePrefix);
        }

        public static void Write(ELogType logType, string line, string linePrefix = null)
        {
            Instance.Append(logType, line, linePrefix);
        }

        public static void Write(ELogType logType, string[] lines, string linePrefix = null)
        {
            Instance.Append(logType, lines, linePrefix);
        }

        public static void Write(ELogType logType, Exception ex, string linePrefix = null)
        {
            Instance.Append(logType, ex, linePrefix);
        }

        public static void DebugClear()
        {
            Instance.Clear(ELogType.Debug);
        }

        public static void Debug(string line, string linePrefix = null)
        {
            Instance.Append(ELogType.Debug, line, linePrefix);
        }

        public static void Debug(string[] lines, string linePrefix = null)
        {
            Instance.Append(ELogType.Debug, lines, linePrefix);
        }

        public static void Debug(Exception ex, string linePrefix = null)
        {
            Instance.Append(ELogType.Debug, ex, linePrefix);
        }

        public static void InfoClear()
        {
            Instance.Clear(ELogType.Info);
        }

        public static void Info(string line, string linePrefix = null)
        {
            Instance.Append(ELogType.Info, line, linePrefix);
        }

        public static void Info(string[] lines, string linePrefix = null)
        {
            Instance.Append(ELogType.Info, lines, linePrefix);
        }

        public static void Info(Exception ex, string linePrefix = null)
        {
            Instance.Append(ELogType.Info, ex, linePrefix);
        }

        public static void ErrorClear()
        {
            Instance.Clear(ELogType.Error);
        }

        public static void Error(string line, string linePrefix = null)
        {
            Instance.Append(ELogType.Error, line, linePrefix);
        }

        public static void Error(string[] lines, string linePrefix = null)
        {
            Instance.Append(ELogType.Error, lines, linePrefix);
        }

        public static void Error(Exception ex, string linePrefix = null)
        {
            Instance.Append(ELogType.Error, ex, linePrefix);
        }

        /// <summary>
        /// A null or empty prefix returns the line unchanged; otherwise prefix "[net] " and line
        /// "up" give "[net] up".
        /// </summary>
        static string applyPrefix(string line, string prefix)
        {
            if(String.IsNullOrEmpty(prefix))
                return line;
            return prefix + line;
        }

        /// <summary>
        /// Without a prefix the caller's own array is passed on; with one, a new array is built.
        /// </summary>
        static string[] applyPrefix(string[] lines, string prefix)
        {
            if(String.IsNullOrEmpty(prefix))
                return lines;

            var linesWithPrefix = new List<string>();
            foreach(var it in lines)
            {
                linesWithPrefix.Add(applyPrefix(it, prefix));
            }
            return linesWithPrefix.ToArray();
        }

        static void logLineTo(ILogTarget logTarget, string line, string linePrefix = null)
        {
            if(logTarget == null)
                return;
            logTarget.Append(applyPrefix(line, linePrefix));
        }

        static void logLinesTo(ILogTarget logTarget, string[] lines, string linePrefix = null)
        {
            if(logTarget == null)
                return;
            logTarget.Append(applyPrefix(lines, linePrefix));
        }

        /// <summary>
        /// Splits on any line break via StringReader and prefixes each line here, then passes the
        /// lines on with no second prefix. Null text, such as the StackTrace of an exception never
        /// thrown, logs nothing.
        /// </summary>
        static void logTextTo(ILogTarget logTarget, string text, string linePrefix = null)
        {
            if(logTarget == null || text == null)
                return;

            var lines = new List<string>();

            var reader = new StringReader(text);
            while(true)
            {
                var line = reader.ReadLine();
                if(line == null)
                    break;
                lines.Add(applyPrefix(line, linePrefix));
            }

            logLinesTo(logTarget, lines.ToArray());
        }

        /// <summary>
        /// The message line never carries the prefix; stack lines and the inner header do, and each
        /// nested inner exception adds four spaces. With no prefix the order is: outer message,
        /// outer stack, "=&gt; Inner Exception:", inner message, then inner stack indented by four
        /// spaces.
        /// </summary>
        static void logExceptionTo(ILogTarget logTarget, Exception ex, string linePrefix = null)
        {
            if(linePrefix == null)
                linePrefix = String.Empty;
            logLineTo(logTarget, "Exception: " + ex.Message);
            logTextTo(logTarget, ex.StackTrace, linePrefix);
            if(ex.InnerException != null)
            {
                logLineTo(logTarget, "=> Inner Exception:", linePrefix);
                logExceptionTo(logTarget, ex.InnerException, linePrefix + "    ");
            }
        }
    }


}
