/*
 * Describes an active field that carries another ActiveField, set through Field, alongside its own
 * ordinal, names and type.
 */
namespace com.dallezo.jmaf.tuple
{
    public class CompositeActiveField : StandardActiveField
    {
        /// <summary>
        /// Null until Field is set.
        /// </summary>
        protected internal ActiveField field;

        /// <summary>
        /// When no description is given, displayName doubles as the description; both constructors
        /// pass name as the base's sixth argument.
        /// </summary>
        public CompositeActiveField(int ordinal, string name, string abbreviatedName, string displayName, System.Type type)
            : base(ordinal, name, abbreviatedName, displayName, displayName, name, type)
        {
        }

        public CompositeActiveField(int ordinal, string name, string abbreviatedName, string displayName, string description, System.Type type)
            : base(ordinal, name, abbreviatedName, displayName, description, name, type)
        {
        }

        public virtual ActiveField Field
        {
            get
            {
                return field;
            }
            set
            {
                field = value;
            }
        }
    }
}
