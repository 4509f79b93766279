/*
 * Hands out loggers per type and formats leveled messages for them. LoggerFactory returns the
 * logger registered for a type, or else a new TraceLogger tagged with the type's name. TraceLogger
 * checks each call against the shared LoggerSettings.Instance level and prefixes a timestamp. It
 * sends the line to System.Diagnostics.Trace and, when file logging is on, to LoggerSettings for
 * the file writer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace RenviRio
{
    public class LoggerFactory
    {        
        public static Logger GetLogger(System.Type type)
        {            
            // Unregistered types get a new TraceLogger on every call. It is not stored, so a later
            // RegisterLogger for the type takes effect on the next call.
            if (!ourLoggers.ContainsKey(type))
            {
                return new TraceLogger(type.Name);
            }
            return ourLoggers[type];
        }

        private static readonly IDictionary<System.Type, Logger> ourLoggers = new Dictionary<System.Type, Logger>();

        public static void RegisterLogger(System.Type type, Logger logger)
        {
            // Indexer assignment replaces any logger already registered for the type instead of
            // throwing.
            ourLoggers[type] = logger;
        }

        public static bool IsRegistered(System.Type type)
        {
            return ourLoggers.ContainsKey(type);
        }
    }

    public interface Logger
    {
        void error(string where, System.Exception exc = null);
        void warn(string msg);
        void info(string msg);
        void trace(string format, params object[] args);
        void debug(string where, System.Exception exc = null);
        void debug(string format, params object[] args);
        bool DebugEnabled { get; }
        bool TraceEnabled { get; }
        void Flush();
    }

    public class TraceLogger : Logger
    {
        private string myType = null;
        /// <summary>
        /// Levels are compared by enum order, None lowest and Trace highest, so Debug is enabled at
        /// Debug or Trace.
        /// </summary>
        public bool DebugEnabled => LoggerSettings.Instance.LogLevel >= ELogLevel.ELLDebug;
        public bool TraceEnabled => LoggerSettings.Instance.LogLevel >= ELogLevel.ELLTrace;

        public TraceLogger(string type = null)
        {
            this.myType = type;
        }

        /// <summary>
        /// With type Foo a line reads "Error [Foo]: msg"; with no type it reads "Error : msg".
        /// </summary>
        private string TypeString => string.IsNullOrEmpty(myType) ? " " : " [" + myType + "]";

        public void error(string where, System.Exception exc = null)
        {
            // At the default Warn level, error and warn are written, while info, debug and trace
            // return at their checks.
            if (LoggerSettings.Instance.LogLevel < ELogLevel.ELLError)
            {
                return;
            }
            if (exc != null)
            {
                // Only the exception's Message is logged, not its type or stack trace.
                WriteLine("Error" + TypeString + ": " + where + ": " + exc.Message);
            }
            else
            {
                WriteLine("Error" + TypeString + ": " + where);
            }
        }

        public void warn(string msg)
        {
            if (LoggerSettings.Instance.LogLevel < ELogLevel.ELLWarn)
            {
                return;
            }
            WriteLine("Warning" + TypeString + ": " + msg);
        }

        public void info(string msg)
        {
            if (LoggerSettings.Instance.LogLevel < ELogLevel.ELLInfo)
            {
                return;
            }
            WriteLine("Info" + TypeString + ": " + msg);
        }

        public void debug(string where, System.Exception exc = null)
        {
            if (LoggerSettings.Instance.LogLevel < ELogLevel.ELLDebug)
            {
                return;
            }
            if (exc != null)
            {
                WriteLine("Debug" + TypeString + ": " + where + ": " + exc.Message);
            }
            else
            {
                WriteLine("Debug" + TypeString + ": " + where);
            }
        }

        public void debug(string format, params object[] args)
        {
            if (LoggerSettings.Instance.LogLevel < ELogLevel.ELLDebug)
            {
                return;
            }
            // With no arguments the text is used as is, so braces in a plain message do not reach
            // string.Format and cannot make it throw.
            var str = args == null || args.Length == 0 ? format : string.Format(format, args);
            WriteLine("Debug" + TypeString + ": " + str);
        }

        public void trace(string format, params object[] args)
        {
            if (LoggerSettings.Instance.LogLevel < ELogLevel.ELLTrace)
            {
                return;
            }
            var str = args == null || args.Length == 0 ? format : string.Format(format, args);
            WriteLine("Trace" + TypeString + ": " + str);
        }

        private void WriteLine(string line)
        {
            // Example line: "14:03:07:042| Warning [Foo]: msg", with the milliseconds after a
            // colon.
            var msg = DateTime.Now.ToString("HH:mm:ss:fff") + "| " + line;
            Trace.WriteLine(msg);
            if (LoggerSettings.Instance.LogToFile)
            {
                LoggerSettings.Instance.LogLine(msg);
            }
        }

        public void Flush()
        {
            // Only the file writer's queue is drained here; Trace output is not flushed.
            if (LoggerSettings.Instance.LogToFile)
            {
                LoggerSettings.Instance.Flush();
            }
        }
    }
}
