/*
 * Pairs a plugin's parameter object with the worksheet position it belongs to, with one small
 * class for each parameter type. Each class implements IParamsAndPosition<T> with two settable
 * properties and does nothing else. Both properties stay null until a caller sets them.
 * QuoteBoardXL.CreateParamsAndPosition, for example, builds a QuoteBoardParamsAndPosition from the
 * parsed XLCScreenTableParams and the formula's XLPosition.
 */
using DORLABEX.Base;
using XL.Common;
using XL.Common.Params;

namespace XL.Services;

public class FITableParamsAndPosition : IParamsAndPosition<XLFixedIncomeParams>
{
    public XLFixedIncomeParams Params { get; set; }
    public XLPosition Position { get; set; }
}

public class DataPointParamsAndPosition : IParamsAndPosition<XLDataPointParams>
{
    public XLDataPointParams Params { get; set; }
    public XLPosition Position { get; set; }
}

public class OptionsParamsAndPosition : IParamsAndPosition<XLOptionsParams>
{
    public XLOptionsParams Params { get; set; }
    public XLPosition Position { get; set; }
}

public class MarketDepthParamsAndPosition : IParamsAndPosition<XLMarketDepthParams>
{
    public XLMarketDepthParams Params { get; set; }
    public XLPosition Position { get; set; }
}

public class TimeAndSalesParamsAndPosition : IParamsAndPosition<XLTimeAndSalesParams>
{
    public XLTimeAndSalesParams Params { get; set; }
    public XLPosition Position { get; set; }
}

public class BondAnalyticsParamsAndPosition : IParamsAndPosition<XLIPATableParams>
{
    public XLIPATableParams Params { get; set; }
    public XLPosition Position { get; set; }
}

public class IceChatParamsAndPosition : IParamsAndPosition<XLRecognitionTableParams>
{
    public XLRecognitionTableParams Params { get; set; }
    public XLPosition Position { get; set; }
}

public class FormulaBuilderParamsAndPosition : IParamsAndPosition<XLFormulaBuilderParams>
{
    public XLFormulaBuilderParams Params { get; set; }
    public XLPosition Position { get; set; }
}

public class WaterfallParamsAndPosition : IParamsAndPosition<WaterfallParams>
{
    public WaterfallParams Params { get; set; }
    public XLPosition Position { get; set; }
}

public class ForwardCurvesParamsAndPosition : IParamsAndPosition<XLForwardCurvesParams>
{
    public XLForwardCurvesParams Params { get; set; }
    public XLPosition Position { get; set; }
}

/// <summary>
/// Holds the quote-board parameters that QuoteBoardXL.FillParams parsed from a formula, together
/// with the cell that formula sits in.
/// </summary>
public class QuoteBoardParamsAndPosition : IParamsAndPosition<XLCScreenTableParams>
{
    public XLCScreenTableParams Params { get; set; }
    public XLPosition Position { get; set; }
}
