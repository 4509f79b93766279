/*
 * XLL add-in unit for the packed 32-bit and 64-bit ICE RTD add-in files in the RF collected
 * folder.
 */
namespace CU.RegUtil
{
    public class TRegTarget_ICERtdAddIn : TRegUnit_XLL
    {
        public TRegTarget_ICERtdAddIn()
            : base("ICERTDAddIn", "ICERTD-AddIn-packed.xll", "ICERTD-AddIn64-packed.xll")
        {
            DevDir = TBuildFolder.RFCollected;
        }
    }
}
