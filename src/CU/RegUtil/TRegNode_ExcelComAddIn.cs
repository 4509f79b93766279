/*
 * Describes a COM add-in entry under the Excel Addins key, named by ProgID, with a description, a
 * friendly name and a LoadBehavior DWORD.
 */
namespace CU.RegUtil
{
    public class TRegNode_ExcelComAddIn : TRegNode
    {
        private const uint DefaultLoadBehavior = 3; 
        public static readonly TRegPath ParentPath = new TRegPath(new[] { "Software", "Microsoft", "Office", "Excel", "Addins" });
        public readonly TRegString Description;
        public readonly TRegString FriendlyName;
        public readonly TRegDWord LoadBehavior;

        public TRegNode_ExcelComAddIn(string progID)
            : base(ParentPath, progID)
        {
            Description = AddString("Description");
            FriendlyName = AddString("FriendlyName");
            LoadBehavior = AddDWord("LoadBehavior");
            // Preset in the constructor. IsDisabled treats any other value, for example 2, as
            // disabled, so any later change to Value flips it.
            LoadBehavior.Value = DefaultLoadBehavior;
        }
        public string ProgID => NodeName;
        public bool IsDisabled => LoadBehavior.Value != DefaultLoadBehavior;
    }
}
