/*
 * Base for the level loggers: subclasses supply the single-line Append, while the CreateMessage
 * helpers build the text from local time, the level name and the fixed header, joining several
 * lines with newlines.
 */
using System;
using System.Linq;

namespace DORLABEX.ConnectionManager.Common.Loggers
{
    public abstract class AbstractLogger
    {
        protected internal const string LOG_MESSAGE_HEADER = "(IceXL5.ConnectionManager)";

        public abstract void Append(string line);

        protected string CreateMessage(string level, string[] lines)
        {
            return String.Format("{0} [{1}] {2}: {3}",
                DateTime.Now, level, LOG_MESSAGE_HEADER, String.Join(Environment.NewLine, lines));
        }

        protected string CreateMessage(string level, string line)
        {
            return String.Format("{0} [{1}] {2}: {3}", DateTime.Now, level, LOG_MESSAGE_HEADER, line);
        }

        /// <summary>
        /// The format is applied before the subclass sees the text, so a format string that does
        /// not match args throws here.
        /// </summary>
        public void Append(string format, params Object[] args)
        {
            Append(String.Format(format, args));
        }
    }
}
