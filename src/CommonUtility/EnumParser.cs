/*
 * Parses enum member names case-insensitively into type T, from either a string or any object's
 * ToString text.
 */
using System;

namespace CommonUtility
{
    public static class EnumParser
    {
        public static T Translate<T>(object value)
        {
            return (T)Enum.Parse(typeof(T), value.ToString(), true);
        }

        public static T Translate<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
