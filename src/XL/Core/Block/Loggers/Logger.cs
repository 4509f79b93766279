/*
 * Base for the level loggers: each message starts with the local time, the level in brackets and a
 * fixed header, and several lines are joined with the platform newline.
 */
using System;

namespace XL.Core.Block.Loggers
{
    public abstract class Logger
    {
        protected const string LOG_MESSAGE_HEADER = "(XL.Core.Block)";

        public abstract void Append(string line);

        protected string CreateMessage(string level, string[] lines)
            => $"{DateTime.Now} [{level}] {LOG_MESSAGE_HEADER}: {string.Join(Environment.NewLine, lines)}";

        protected string CreateMessage(string level, string line)
            => $"{DateTime.Now} [{level}] {LOG_MESSAGE_HEADER}: {line}";

        /// <summary>
        /// Formatting overload that routes to the subclass's single-line Append, so it carries that
        /// subclass's level.
        /// </summary>
        public void Append(string format, params object[] args) => Append(string.Format(format, args));
    }
}
