/*
 * Describes a COM class registration under Software\Classes\CLSID: a default name, plus
 * LocalServer32, InprocServer32, ProgID and TypeLib subkeys that each hold one default string.
 */
namespace CU.RegUtil
{
    public class TRegNode_ClsID : TRegNode
    {
        public static readonly TRegPath ParentPath = new TRegPath(new[] { "Software", "Classes", "CLSID" });
        public readonly TRegString Default;
        public readonly TRegString LocalServerFilePath;
        public readonly TRegString InProcServerFilePath;
        public readonly TRegString ProgID;
        public readonly TRegString TypeLib;
        public static TRegNode_ClsID Load(string clsID, TRegRoot root)
        {
            // The node is built before LoadIf sees the condition, so the constructor and
            // TRegGuid.Encode run even for a null or empty id.
            return LoadIf(!string.IsNullOrEmpty(clsID), new TRegNode_ClsID(clsID), root);
        }
        public TRegNode_ClsID(string clsId)
            : base(ParentPath, TRegGuid.Encode(clsId))
        {
            Default = AddDefaultString();
            LocalServerFilePath = AddSubNode("LocalServer32").AddDefaultString(true);
            InProcServerFilePath = AddSubNode("InprocServer32").AddDefaultString();
            ProgID = AddSubNode("ProgID").AddDefaultString();
            TypeLib = AddSubNode("TypeLib").AddDefaultString();
        }
        public string ClsID => NodeName;
    }
}
