/*
 * Returns an enum value's DescriptionAttribute text, or its ToString name when no matching field
 * or attribute exists.
 */
using System;
using System.ComponentModel;

namespace CommonUtility
{
    public class Reflection
    {
        public static string GetEnumDescription(Enum value)
        {
            var attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;

            return value.ToString();
        }
    }
}
