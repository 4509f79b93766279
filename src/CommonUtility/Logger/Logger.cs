/*
 * Declares severity levels and a logger contract that writes messages and holds a configured
 * level, categories and types.
 */
using System.Collections.Generic;
using System.Security;
using System.Security.Policy;

namespace CommonUtility.Logger
{
    public enum Level
    {
        /// <summary>
        /// Default values run 0 to 3 in the listed order.
        /// </summary>
        Debug,
        Info,
        Warning,
        Error
    }

    public interface Logger
    {
        void Write(string message);

        void ConfigureLevel(Level level);

        void ConfigureCategories(params string[] categories);

        void ConfigureTypes(params System.Type[] types);

        Level Level { get; set; }

        IEnumerable<string> Categories { get; }

        IEnumerable<System.Type> Types { get; }
    }
}
