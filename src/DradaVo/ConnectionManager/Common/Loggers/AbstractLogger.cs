/*
 * Base for the level loggers: subclasses implement Append(string), and the helpers build trace
 * lines as local time, bracketed level, shared header, then body.
 */
using System;

namespace DradaVo.ConnectionManager.Common.Loggers
{
    public abstract class AbstractLogger
    {
        internal protected const string LOG_MESSAGE_HEADER = "(DradaVo.ConnectionManager)";

        public abstract void Append(string line);


        /// <summary>
        /// Multiple lines are joined with Environment.NewLine into one body.
        /// </summary>
        protected string CreateMessage(string level, string[] lines) => $"{DateTime.Now} [{level}] {LOG_MESSAGE_HEADER}: {string.Join(Environment.NewLine, lines)}";
        protected string CreateMessage(string level, string line) => $"{DateTime.Now} [{level}] {LOG_MESSAGE_HEADER}: {line}";

        /// <summary>
        /// A format whose placeholders exceed args throws FormatException.
        /// </summary>
        public void Append(string format, params object[] args) => Append(String.Format(format, args));
    }
}
