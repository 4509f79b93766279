/*
 * Declares an active field type that passes a fixed ordinal, plus its given names, description and
 * type, to its base class.
 */
namespace com.dallezo.jmaf.tuple
{
    public class CloudQuantActiveField : StandardAdditionalyProvidedActiveField
    {

        public CloudQuantActiveField(string name, string abbreviatedName, string displayName, string description, System.Type type) : base(9876, name, abbreviatedName, displayName, description, type)
        {
        }
    }
}
