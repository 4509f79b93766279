/*
 * VSTO add-in unit for XL.Ribbon, taken from the XL.Ribbon project output.
 */
namespace CU.RegUtil
{
    public class TRegTarget_XLRibbon : TRegUnit_VSTO
    {
        public TRegTarget_XLRibbon()
            : base("XLRibbon5")
        {
            AddInID = "XL.Ribbon";
            DevDir = TBuildFolder.ProjectTargetDir("XL.Ribbon");
        }
    }
}
