/*
 * Lists the input kinds for IPA, each with a display label in its Description attribute.
 */
namespace DradaVo.Utility
{
    public enum EIPAInputType
    {
        [System.ComponentModel.Description("Price")]
        PRICE,
        [System.ComponentModel.Description("Yield to Maturity")]
        YTM,
        [System.ComponentModel.Description("Yield to Worst")]
        YTW,
        [System.ComponentModel.Description("CEP Bid")]
        CEP_BID,
        [System.ComponentModel.Description("CEP Mid")]
        CEP_MID
    }
}
