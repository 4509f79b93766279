/*
 * Numbers every service type as a ushort. StartFrom is pinned to 0x100, so DataPoint is 0x101 and
 * each later member is one higher, in declaration order.
 */
namespace DORLABEX.Base.ProviderKit
{
    public enum ESvcTypeID : ushort
    {
        StartFrom = 0x100,

        DataPoint,
        TimeSeriesTable,
        TimeSeriesTimeline,
        TimeSeriesTimelineCell,
        TimeSeriesSymbolFields,
        TickSymbolFields,
        TimeSeriesColumn,
        TimeSeriesMultiTimeReference,
        TimeSeriesCell,
        CurrencyList,
        UnitList,
        QuoteRecord,
        QuoteCell,
        QuoteTable,
        QuoteFieldList,
        QuoteFieldTree,
        TimeAndSalesTable,
        SymbolList,
        ExpressionPoint,
        ExpressionTimelineParser,
        TimeSeriesTimelineLength,
        ConnectionInfo,
        Hibernation,
        AutoUpdateInfo,
        ExternalCommand,

        FormulaBuilderTable,
        ForwardCurvesTable,

        /// <summary>
        /// Works out to 0x11C (284), the value AliasQuerySvc casts into its TSvcType. Inserting a
        /// member above it would change that number.
        /// </summary>
        AliasQuery,

        SymbolXRef,
        SymbolSearch,
        SymbolSearchFacets,
        SymbolSearchFilters,

        WebIceCell,

        PythonQuote,
        PythonDeltas,

        IdentifierType,

        FIFieldList,
        FIFieldTree,
        FixedIncomeTable,
        FixedIncomeLimits,
        FixedIncomeCell,

        BCFieldList,
        BCFieldTree,
        BondCurvesTenorsList,
        BondCurvesTable,

        /// <summary>
        /// Last member; new members added after it leave all earlier values unchanged.
        /// </summary>
        ConnectionTestRun
    }
}
