using System.ComponentModel;

namespace DORLABEX.IPA.Interfaces
{
    /// <summary>
    /// What a symbol's quantity is; the descriptions are the texts users see and type.
    /// </summary>
    public enum EIPAQuantityType
    {
        Value,
        Percent,
        [Description("Face Value (Mio)")] FaceValue,
        [Description("Market Value (Mio)")] MarketValue,
        [Description("NPV (Mio)")] NPV,
        [Description("Remaining Notional Per Unit (Mio)")] Remaining_Notional_Per_Unit,
        [Description("KRD Curve Creation Portfolio (Mio)")] KRD_Curve_Creation_Portfolio,
        [Description("Best Fit Curve Creation Portfolio (Mio)")] Best_Fit_Curve_Creation_Portfolio,
        [Description("Best Fit KRD Curve Creation Portfolio (Mio)")] Best_Fit_KRD_Curve_Creation_Portfolio
    }
}
