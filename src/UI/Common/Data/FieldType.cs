/*
 * Categories of fields, one per kind of data such as quotes, time series or market depth.
 */
namespace UI.Common.Data
{
    public enum FieldType { Quotes, TimeSeries, CScreen, IceChat, Tick, MarketDepth, MarketDepthBonds, TimeAndSalesShort, TimeAndSalesLong, Waterfall,
    BondAnalytics, CScreenStrategies, FixedIncome, BondCurves }
}
