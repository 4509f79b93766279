using System;
using System.Collections;

namespace CommonUtility
{
    /// <summary>
    /// Marks a member whose arguments are checked with Param on entry.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class ParametersCheckedAttribute : Attribute
    {
    }

    /// <summary>
    /// Argument checks: each throws an ArgumentException (or a subclass) when the condition fails.
    /// Classes may derive from it (State) to call the checks unqualified.
    /// </summary>
    public class Param
    {
        protected Param()
        {
        }

        public static void Check(bool condition)
        {
            if (!condition)
                throw new ArgumentException("Invalid argument");
        }

        public static void Check(bool condition, string message)
        {
            if (!condition)
                throw new ArgumentException(message);
        }

        /// <summary>Checks that min &lt;= value &lt;= max.</summary>
        public static void Check(int value, int min, int max)
        {
            if (value < min || value > max)
                throw new ArgumentOutOfRangeException(nameof(value), value, "Expected a value from " + min + " to " + max);
        }

        public static void check(bool condition)
        {
            Check(condition);
        }

        public static void NotNull<T>(T obj)
        {
            if (obj == null)
                throw new ArgumentNullException();
        }

        public static void NotNull(object obj1, object obj2, params object[] more)
        {
            NotNull(obj1);
            NotNull(obj2);
            if (more != null)
                foreach (object o in more)
                    NotNull(o);
        }

        /// <summary>Checks that the array and each of its elements are not null.</summary>
        public static void ArrayNotNull(object[] array)
        {
            NotNull(array);
            foreach (object o in array)
                NotNull(o);
        }

        public static void NotEmpty(string s)
        {
            if (string.IsNullOrEmpty(s))
                throw new ArgumentException("Expected a non-empty string");
        }

        public static void CheckEnum(Enum value)
        {
            NotNull(value);
            if (!Enum.IsDefined(value.GetType(), value))
                throw new ArgumentOutOfRangeException(nameof(value), value, "Undefined value of " + value.GetType().Name);
        }

        public static void PartOf(IEnumerable collection, object item)
        {
            if (!Contains(collection, item))
                throw new ArgumentException("The item is not part of the collection");
        }

        public static void NotPartOf(IEnumerable collection, object item)
        {
            if (Contains(collection, item))
                throw new ArgumentException("The item is already part of the collection");
        }

        private static bool Contains(IEnumerable collection, object item)
        {
            NotNull(collection);
            foreach (object o in collection)
                if (Equals(o, item))
                    return true;
            return false;
        }
    }
}
