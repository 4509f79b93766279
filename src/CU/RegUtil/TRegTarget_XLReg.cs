/*
 * Auto-run unit for XLReg.exe, launched with the single argument U.
 */
namespace CU.RegUtil
{
    public class TRegTarget_XLReg : TRegUnit_AutoRun
    {
        public TRegTarget_XLReg()
            : base("XLReg", "XLReg.exe", new[] { "U" })
        {
            DevDir = TBuildFolder.RFCollected;
        }
    }
}
