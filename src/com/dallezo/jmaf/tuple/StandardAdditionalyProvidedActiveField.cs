using System;

namespace com.dallezo.jmaf.tuple
{
    /// <summary>
    /// This field is marked as AdditionalyProvided, not for Tuples, but for FreshObjets generators.
    /// It means: LegacyDataTransformer should not carry this field with StandardAdaptingActiveTuple.
    /// But should add it to a FreshObject/FreshObjectsGenerator
    ///
    /// Note: by accessing this filed it will access FreshObject, instead of a tuple.
    /// </summary>
    public class StandardAdditionalyProvidedActiveField : StandardActiveField
    {
        /// <summary>
        /// The five-argument form passes displayName a second time, so it also serves as the
        /// description.
        /// </summary>
        public StandardAdditionalyProvidedActiveField(int ordinal, String name, String abbreviatedName, String displayName, Type type)
            : base(ordinal, name, abbreviatedName, displayName, displayName, type)
        {

        }
        public StandardAdditionalyProvidedActiveField(int ordinal, String name, String abbreviatedName, String displayName, String description, Type type)
            : base(ordinal, name, abbreviatedName, displayName, description, type)
        {

        }

        /// <summary>
        /// Static and constant, so it marks the type rather than an instance; it cannot be
        /// overridden per field.
        /// </summary>
        public static bool AdditionallyProvided
        {
            get
            {
                return true;
            }
        }
    }
}
