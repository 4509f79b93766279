/*
 * Describes an Excel add-in entry under the same Addins parent as TRegNode_ExcelComAddIn, named by
 * add-in id. It adds a Manifest string to the description, friendly name and LoadBehavior values.
 */
namespace CU.RegUtil
{
    public class TRegNode_VSTO : TRegNode
    {
        public static readonly TRegPath ParentPath = new TRegPath(new[] { "Software", "Microsoft", "Office", "Excel", "Addins" });
        public readonly TRegString Description;
        public readonly TRegString FriendlyName;
        public readonly TRegDWord LoadBehavior;
        public readonly TRegString Manifest;
        public static TRegNode_VSTO Load(string addInID, TRegRoot root)
        {
            return LoadIf(!string.IsNullOrEmpty(addInID), new TRegNode_VSTO(addInID), root);
        }
        public TRegNode_VSTO(string addInID)
            : base(ParentPath, addInID)
        {
            Description = AddString("Description", true);
            FriendlyName = AddString("FriendlyName", true);
            // LoadBehavior gets no preset here, unlike in TRegNode_ExcelComAddIn.
            LoadBehavior = AddDWord("LoadBehavior");
            Manifest = AddString("Manifest");
        }
        public string AddInID => NodeName;
    }
}
