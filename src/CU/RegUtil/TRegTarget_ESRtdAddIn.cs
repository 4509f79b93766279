/*
 * XLL add-in unit with separate 32-bit and 64-bit files, taken from the RF collected folder.
 */
namespace CU.RegUtil
{
    public class TRegTarget_ESRtdAddIn : TRegUnit_XLL
    {
        public TRegTarget_ESRtdAddIn()
            : base("ESRTDAddIn", "ESRTDAddIn.xll", "ESRTDAddIn_x64.xll")
        {
            DevDir = TBuildFolder.RFCollected;
        }
    }
}
