/*
 * Builds one-line text dumps of an object's fields and properties for logging. Members are marked
 * with LoggableInvariant or LoggableState attributes, or supplied by a LoggableProperties object.
 * GetState and GetInvariants collect these members once per runtime type into a shared cache, then
 * read their values by reflection. The values are joined as "Name: value" pairs after the object's
 * type name and ID. A LoggableObject bypasses the cache and produces its own text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using RCM.Infrastructure;

namespace CommonUtility.Logger
{
    /// <summary>
    /// One cached entry: the member, its kind, its sort order, its format string and an optional
    /// formatter instance.
    /// </summary>
    public class LoggableMemberWithFormat
    {
        public LoggableMemberType LoggableType;
        public MemberInfo MemberInfo;
        public int Order;
        public string Format;
        public LogFormatter Formatter;
    }

    /// <summary>
    /// Format is a .NET format specifier without braces. FormatterType must implement LogFormatter
    /// and have a public parameterless constructor; otherwise the as-cast yields null and Format is
    /// used. An Order of -1 means unordered, and such members sort last.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class LoggableMemberAttribute : Attribute
    {
        public readonly LoggableMemberType Type;
        public readonly string Format;
        public readonly int Order;
        public readonly Type FormatterType;

        public LoggableMemberAttribute(LoggableMemberType type, string format = "", Type formatterType = null, int order = -1)
        {
            Type = type;
            Format = format;
            Order = order;
            FormatterType = formatterType;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class LoggableInvariantAttribute : LoggableMemberAttribute
    {
        public LoggableInvariantAttribute(string format = "", int order = -1)
            : base(LoggableMemberType.Invariant, format, order: order)
        { }

        /// <summary>
        /// Leaves Format empty, so the formatter alone decides the text.
        /// </summary>
        public LoggableInvariantAttribute(Type formatterType, int order = -1)
            : base(LoggableMemberType.Invariant, "", formatterType, order)
        { }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class LoggableStateAttribute : LoggableMemberAttribute
    {
        public LoggableStateAttribute(string format = "", int order = -1)
            :base(LoggableMemberType.State, format,  order: order)
        { }

        /// <summary>
        /// Leaves Format empty, so the formatter alone decides the text.
        /// </summary>
        public LoggableStateAttribute(Type formatterType, int order = -1)
            : base(LoggableMemberType.State, "", formatterType, order)
        { }
    }

    public class LoggableObjectHelpers
    {
        /// <summary>
        /// The cache is keyed by runtime type and holds both state and invariant members; every
        /// access locks on the dictionary itself.
        /// </summary>
        private static Dictionary<Type, List<LoggableMemberWithFormat>> stateMembers = new Dictionary<Type, List<LoggableMemberWithFormat>>();

        /// <summary>
        /// On the first call for a type this fills the cache, and later calls only read it. With
        /// skipID set, the type name and ID prefix is left out.
        /// </summary>
        public static string GetState(object source, bool skipID = false)
        {
            Param.NotNull(source);

            if (source is LoggableObject)
            {
                return (source as LoggableObject).GetState();

            }
            else
            {
                // The lock covers only the check-and-fill statement; extractLoggables takes the
                // lock again for its read.
                lock (stateMembers)
                if (!stateMembers.ContainsKey(source.GetType()))
                {
                    extractLoggableMembers(source);
                }

                return extractLoggables(source, LoggableMemberType.State, skipID);
            }
        }

        public static string GetInvariants(object source, bool skipID = false)
        {
            Param.NotNull(source);

            if (source is LoggableObject)
            {
                return (source as LoggableObject).GetInvariants();
            }
            else
            {
                lock (stateMembers)
                if (!stateMembers.ContainsKey(source.GetType()))
                {
                    extractLoggableMembers(source);
                }

                return extractLoggables(source, LoggableMemberType.Invariant, skipID);
            }
        }

        /// <summary>
        /// Example: for a type named Order that implements IdentifiedObject with ID 42, this
        /// returns "Order - ID::42"; for any other type it returns just the type name.
        /// </summary>
        internal static string extractObjectId(object source)
        {
            string result = source.GetType().Name;

            if(source is IdentifiedObject)
            {
                result = result + " - ID::" + ((IdentifiedObject)source).ID.ToString();
            }
            return result;
        }

        private static string extractLoggables(object source, LoggableMemberType loggableType, bool skipID = false)
        {
            Param.NotNull(source);
            Param.Check(source is IdentifiedObject);

            List<LoggableMemberWithFormat> members;
            lock (stateMembers)
            {
                Param.Check(stateMembers.ContainsKey(source.GetType()));
                members = stateMembers[source.GetType()];
            }
            Param.NotNull(members);

            StringBuilder result = new StringBuilder();

            if (!skipID)
            {
                result.Append(extractObjectId(source));
            }

            foreach (LoggableMemberWithFormat lm in members)
            {
                if (lm.LoggableType == loggableType)
                {
                    MemberInfo mi = lm.MemberInfo;

                    // A member named ID is skipped because the ID already appears through
                    // extractObjectId. With skipID set, the ID is therefore absent altogether.
                    if (mi.Name != "ID")
                    {
                        // Example: a Format of "F2" gives "{0:F2}", which prints 3.14159 as
                        // "3.14".
                        string format = string.IsNullOrEmpty(lm.Format) ? "{0}" : "{0:" + lm.Format + "}";
                        object value = null;
                        if (mi is PropertyInfo)
                            value = (mi as PropertyInfo).GetValue(source, null);
                        if (mi is FieldInfo)
                            value = (mi as FieldInfo).GetValue(source);

                        if (value != null)
                        {
                            // A nested LoggableObject is replaced by its ID, so the child is not
                            // dumped in full; that ID then goes through the branches below.
                            if (value is LoggableObject)
                            {
                                value = (value as LoggableObject).ID;
                            }
                        }

                        String formattedValue = String.Empty;

                        // Precedence is formatter, then format string, then the null text, then
                        // the identified-object text, then ToString. The formatter is called even
                        // when the value is null.
                        if (lm.Formatter != null)
                        {
                            formattedValue = lm.Formatter.FormatObject(value);
                        }
                        else if (!string.IsNullOrEmpty(lm.Format))
                        {
                            formattedValue = string.Format(format, value);
                        }
                        else if (value == null)
                        {
                            formattedValue = LogFormatterHelpers.NullString;
                        }
                        else if (value is IdentifiedObject)
                        {
                            formattedValue = extractObjectId(value);
                        }
                        else
                        {
                            formattedValue = value.ToString();
                        }

                        appendProperty(mi.Name, formattedValue, ref result);
                    }
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// The ", " separator is added only when the builder already has text, so with skipID the
        /// first pair has no leading comma. Example: "Order - ID::42, Price: 3.14".
        /// </summary>
        private static void appendProperty(string propertyName, string propertyValue, ref StringBuilder result)
        {
            Param.NotNull(result);

            if (result.Length > 0)
            {
                result.Append(", ");
            }

            result.Append(propertyName);
            if (propertyName == "ID")
            {
                result.Append("::");
            }
            else
            {
                result.Append(": ");
            }
            result.Append(propertyValue);
        }


        /// <summary>
        /// The caller holds the lock; the ContainsKey recheck makes a repeated call for a cached
        /// type do nothing.
        /// </summary>
        private static void extractLoggableMembers(object source)
        {
            Param.NotNull(source);

            Type sourceType = source.GetType();

            if (stateMembers.ContainsKey(sourceType))
                return;

            // Union drops duplicate entries by reference, since LoggableMemberWithFormat does not
            // override Equals.
            if (source is LoggableProperties)
                stateMembers[sourceType] = (source as LoggableProperties).GetInvariantMembers().Union((source as LoggableProperties).GetStateMembers()).ToList();
            else
                stateMembers[sourceType] = LoggableObjectHelpers.GetLoggableMembers(sourceType);
        }

        /// <summary>
        /// Scans both public and non-public instance members and keeps those with a loggable
        /// attribute, including inherited attributes. A member marked with both a state and an
        /// invariant attribute makes Single throw.
        /// </summary>
        public static List<LoggableMemberWithFormat> GetLoggableMembers(Type sourceType)
        {
            var loggableMembers =
               sourceType.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.GetProperty)
                 .Where(mi => mi.GetCustomAttributes(typeof(LoggableMemberAttribute), true).Length > 0).ToList();

            var metaData = loggableMembers.Select(lm => lm.GetCustomAttributes(typeof(LoggableMemberAttribute), true).Single() as LoggableMemberAttribute);

            // OrderBy is stable, so members with explicit orders come first in ascending order,
            // and those left at -1 follow in reflection order. Example: orders 2, -1, 0 become 0,
            // 2, -1. Each formatter instance is created once, when its type is first cached, and
            // is shared by all later calls.
            var zipped =
                loggableMembers.Zip(metaData,
                               (lm, la) => new LoggableMemberWithFormat { LoggableType = la.Type, MemberInfo = lm, Order = la.Order, Format = la.Format, Formatter = la.FormatterType != null ? Activator.CreateInstance(la.FormatterType) as LogFormatter : null }).ToList().OrderBy(sm => sm.Order != -1 ? sm.Order : Int32.MaxValue);

            return zipped.ToList();
        }
    }
}
