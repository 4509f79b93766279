/*
 * Describes a .NET class exposed to COM under Software\Classes\CLSID, the same parent as
 * TRegNode_ClsID, so both can address the same key for one CLSID. The InprocServer32 subkey
 * carries the assembly, class, threading model, code base and runtime version values next to a
 * preset default. An empty category key is added under Implemented Categories.
 */
namespace CU.RegUtil
{
    public class TRegNode_ClsIDCLR : TRegNode
    {
        // The CLR has a single class factory. Its CLSID is listed under ImplementedCategory below.
        public const string ImplementedCategory = "{62C8FE65-4EBB-45e7-B440-6E39B2CDBF29}";

        // The CLR class factory requires a InProcServer32 subkey with default value of this constant. 
        public const string InProcServerDefaultValue = "mscoree.dll";

        public static readonly TRegPath ParentPath = new TRegPath(new[] { "Software", "Classes", "CLSID" });
        public TRegString Default;
        public TRegString ProgID;
        public TRegString InProcServerDefault;
        public TRegString Assembly;
        public TRegString Class;
        public TRegString ThreadingModel;
        public TRegString CodeBase;
        public TRegString RuntimeVersion;
        public static TRegNode_ClsIDCLR Load(string clsID, TRegRoot root)
        {
            // As in the other Load helpers, the node is constructed before the emptiness check is
            // applied.
            return LoadIf(!string.IsNullOrEmpty(clsID), new TRegNode_ClsIDCLR(clsID), root);
        }
        public TRegNode_ClsIDCLR(string clsID) : base(ParentPath, TRegGuid.Encode(clsID))
        {
            Default = AddDefaultString();
            var inProcServer = AddSubNode("InprocServer32");
            InProcServerDefault = inProcServer.AddDefaultString();
            // Preset so that a node with no further setup still carries the value the CLR class
            // factory requires; callers can overwrite it, since the field is not readonly.
            InProcServerDefault.Value = InProcServerDefaultValue;
            Assembly = inProcServer.AddString("Assembly");
            Class = inProcServer.AddString("Class");
            ThreadingModel = inProcServer.AddString("ThreadingModel");
            CodeBase = inProcServer.AddString("CodeBase");
            RuntimeVersion = inProcServer.AddString("RuntimeVersion");
            ProgID = AddSubNode("ProgID").AddDefaultString();
            // Creates only the category key; it is not kept in a field and gets no value.
            AddSubNode("Implemented Categories").AddSubNode(ImplementedCategory);
        }
        public string ClsID => NodeName;
    }
}
