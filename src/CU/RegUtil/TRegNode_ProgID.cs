/*
 * Describes a ProgID key directly under Software\Classes, with a default string and a CLSID subkey
 * whose default names a class id.
 */
namespace CU.RegUtil
{
    public class TRegNode_ProgID : TRegNode
    {
        public static readonly TRegPath ParentPath = new TRegPath(new[] { "Software", "Classes" });
        public readonly TRegString Default;
        public readonly TRegString ClsId;
        public static TRegNode_ProgID Load(string progID, TRegRoot root)
        {
            return LoadIf(!string.IsNullOrEmpty(progID), new TRegNode_ProgID(progID), root);
        }
        public TRegNode_ProgID(string progID)
            : base(ParentPath, progID)
        {
            Default = AddDefaultString(true);
            ClsId = AddSubNode("CLSID").AddDefaultString();
        }
        public string ProgID => NodeName;
    }
}
