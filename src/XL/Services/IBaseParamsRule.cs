using DORLABEX.Base;

namespace XL.Services
{
    /// <summary>
    /// A rule that writes one of the base parameters (XLBaseParams: IsSnapshot, Precision, Plot ...)
    /// of a function into its formula; GetBaseRuleSet lists them in formula order.
    /// </summary>
    internal interface IBaseParamsRule : XLFunctionParam.IRule<XLBaseParamsView>
    {
    }
}
