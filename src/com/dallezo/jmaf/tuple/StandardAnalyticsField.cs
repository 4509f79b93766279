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
    public class StandardAnalyticsField : StandardAdditionalyProvidedActiveField
    {
        /// <summary>
        /// Goes straight to the parent's six-argument constructor with displayName repeated as the
        /// description.
        /// </summary>
        public StandardAnalyticsField(int ordinal, String name, String abbreviatedName, String displayName, Type type)
            : base(ordinal, name, abbreviatedName, displayName, displayName, type)
        {
        }
        public StandardAnalyticsField(int ordinal, String name, String abbreviatedName, String displayName, String description, Type type)
            : base(ordinal, name, abbreviatedName, displayName, description, type)
        {
        }

        /// <summary>
        /// Analytics model to employ for the field.
        /// </summary>
	    private AnalyticsModel myAnalyticsModel;

        /// <summary>
        /// Gets/Sets the analytics model for this field.
        /// </summary>
        public virtual AnalyticsModel AnalyticsModel
        {
            get
            {
                return myAnalyticsModel;
            }
            set
            {
                myAnalyticsModel = value;
            }
        }
        
    }
}
