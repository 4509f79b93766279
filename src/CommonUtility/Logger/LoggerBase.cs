using System;
using System.Collections.Generic;

namespace CommonUtility.Logger
{
    /// <summary>
    /// Common state for loggers: a level defaulting to Info, plus category and type filters that
    /// each Configure call replaces.
    /// </summary>
    internal abstract class LoggerBase : Logger
    {
        public Level Level { get; set; }
        public LoggerBase()
        {
            Level = Level.Info;
        }
        public abstract void Write(string message);
        /// <summary>
        /// Make sure ConfigureLevel is just used for primary logger much likely earlier in the code.
        /// Otherwise in duplicated log class level will be partially filtered eliminating important log lines.
        /// </summary>
        public void ConfigureLevel(Level level)
        {
            this.Level = level;
        }

        private HashSet<string> categories = new HashSet<string>();
        public IEnumerable<string> Categories { get { return categories; } }
        private HashSet<Type> types = new HashSet<Type>();
        public IEnumerable<Type> Types { get { return types; } }

        public void ConfigureCategories(params string[] categories)
        {
            // Clearing first means each call replaces the filter set rather than adding to it; a
            // null argument leaves it empty.
            this.categories.Clear();
            if (categories != null)
            {
                foreach (string c in categories)
                {
                    // The set already ignores duplicates, so this check only skips the redundant
                    // add.
                    if (!this.categories.Contains(c))
                        this.categories.Add(c);
                }
            }
        }

        public void ConfigureTypes(params Type[] types)
        {
            // Same replace-not-merge rule as categories; passing null clears all type filters.
            this.types.Clear();
            if (types != null)
            {
                foreach (Type c in types)
                {
                    if (!this.types.Contains(c))
                        this.types.Add(c);
                }
            }
        }
    }
}
