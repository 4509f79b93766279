using System;
using System.ComponentModel;
using System.Reflection;
using System.Linq;

namespace CommonUtility
{
    public static class EnumerationExtension
    {
        public static string Description(this Enum value)
        {
            // For a value with no named field, such as a combined flags value, GetField returns
            // null and this line throws.
            var attributes = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (!attributes.Any())
            {
                // A missing attribute yields placeholder text, not an exception.
                return "Description Not Found";
            }
            // Only the first DescriptionAttribute is used.
            return ((DescriptionAttribute) attributes.ElementAt(0)).Description;
        }
		
		/// <summary>
        /// Similarly to Description, the below extension method, TryGetDescription,
        /// will return the decsription of the Enum value if found. If not, it will try to
        /// return null rather than an exception. This is necessary when an Enum isn't 
        /// expected to have a decsription and we don't want to clutter the logs with exceptions.
        /// </summary>
        /// <param name="value">Enum to find a description for.</param>
        /// <returns>String description for an Enum if found, otherwise null.</returns>
        public static string TryGetDescription(this Enum value)
        {
            // Returns null only when the attribute is missing. A value with no named field still
            // throws here.
            var attributes = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (!attributes.Any())
            {
                return null;
            }

            return ((DescriptionAttribute)attributes.ElementAt(0)).Description;
        }
    }
}
