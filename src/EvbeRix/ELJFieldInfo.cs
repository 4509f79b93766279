/*
 * Holds descriptive metadata for one field as string properties. Other assemblies can read them
 * but only code in this assembly can set them, because every setter is internal. The parameterless
 * constructor leaves all of them null.
 */
namespace EvbeRix
{
    public class ELJFieldInfo
    {
        public string Identifier
        {
            get;
            internal set;
        }
        public string RtdFieldType
        {
            get;
            internal set;
        }
        public string Name
        {
            get;
            internal set;
        }
        public string Caption
        {
            get;
            internal set;
        }
        public string Description
        {
            get;
            internal set;
        }
        public string ExcSuffixes
        {
            get;
            internal set;
        }
        public string ParentName
        {
            get;
            internal set;
        }
        public string FieldType
        {
            get;
            internal set;
        }

        public ELJFieldInfo()
        {
        }
    }
}
