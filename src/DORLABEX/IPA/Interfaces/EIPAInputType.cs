using System.ComponentModel;

namespace DORLABEX.IPA.Interfaces
{
    /// <summary>
    /// What a symbol's input value is; the descriptions are the texts users see and type.
    /// </summary>
    public enum EIPAInputType
    {
        PriceClean,
        YieldToMaturity,
        YieldToWorst,
        CepBid,
        CepMid,
        Value,
        Percent,
        PV01,
        [Description("P Bid")] P_Bid,
        [Description("P Ask")] P_Ask,
        [Description("P Average")] P_Average,
        [Description("P Clean")] P_Clean,
        [Description("P Dirty")] P_Dirty,
        [Description("P Discount Margin")] P_Discount_Margin,
        [Description("P FR CM Spread")] P_FRCM_Spread,
        [Description("P G Spread")] P_G_Spread,
        [Description("P I Spread")] P_I_Spread,
        [Description("P Yield")] P_Yield,
        [Description("P Yield To Next Call")] P_Yield_To_Next_Call,
        [Description("P Yield To Next Put")] P_Yield_To_Next_Put,
        [Description("P Yield To Worst")] P_Yield_To_Worst,
        [Description("P Z Spread")] P_Z_Spread,
        [Description("P Best Fit Curve Base Swap Spread")] P_Best_Fit_Curve_Base_Swap_Spread,
        [Description("P Best Fit Curve Funding Spread")] P_Best_Fit_Curve_Funding_Spread,
        [Description("P Best Fit Curve KRSC")] P_Best_Fit_Curve_Key_Rate_Shift_Curve_Creation,
        [Description("P Clean KRD")] P_Clean_Key_Rate_Duration,
        [Description("P Clean KRDCvx")] P_Clean_Key_Rate_Duration_Cvx,
        [Description("P Clean KRDCvxSpread")] P_Clean_Key_Rate_Duration_Cvx_Spread
    }
}
