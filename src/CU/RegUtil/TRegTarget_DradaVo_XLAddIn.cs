namespace CU.RegUtil
{
    /// <summary>
    /// VSTO add-in identified by DradaVo.XLAddIn.
    /// </summary>
    public class TRegTarget_DradaVo_XLAddIn : TRegUnit_VSTO
    {
        public TRegTarget_DradaVo_XLAddIn()
            : base("XLAddIn")
        {
            AddInID = "DradaVo.XLAddIn";
            DevDir = TBuildFolder.RFCollected;
        }
    }
}
