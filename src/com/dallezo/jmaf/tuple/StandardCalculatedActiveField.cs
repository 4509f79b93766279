using System;

namespace com.dallezo.jmaf.tuple
{
    /// <summary>
    /// This field is NOT AdditionalyProvided.
    /// This field configuration should intidcate that value is not coming from the data source but
    /// calculated based on other fields.
    /// </summary>
    public class StandardCalculatedActiveField : StandardActiveField
    {
        /// <summary>
        /// Uses the base five-argument constructor, so the description comes from whatever default
        /// StandardActiveField applies.
        /// </summary>
        public StandardCalculatedActiveField(int ordinal, String name, String abbreviatedName, String displayName, Type type)
            : base(ordinal, name, abbreviatedName, displayName, type)
        {

        }
    }
}
