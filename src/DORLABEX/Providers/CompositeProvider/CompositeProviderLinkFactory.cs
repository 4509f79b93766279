/*
 * Supplies the concrete service-link types used by the composite provider. Each override of
 * ProviderLinkFactory takes the incoming NodeSvcLink and wraps it in a new link object of the
 * matching kind, returned as the base type its signature names. CompositeProvider calls the
 * inherited OnAdded, OnRemoving and OnRefresh on one instance of this class. When those return
 * false, the link goes to ServiceProcessor or to the base provider instead. None of these methods
 * keeps state, so each call builds a fresh link around the given NodeSvcLink.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Aliases;
using DORLABEX.Base.AutoUpdate;
using DORLABEX.Base.Conversion;
using DORLABEX.Base.DataPoint;
using DORLABEX.Base.FixedIncome;
using DORLABEX.Base.FormulaBuilder;
using DORLABEX.Base.ForwardCurves;
using DORLABEX.Base.BondCurves;
using DORLABEX.Base.Misc;
using DORLABEX.Base.Quotes;
using DORLABEX.Base.SymbolSearch;
using DORLABEX.Base.TimeAndSales;
using DORLABEX.Base.TimeSeries;
using DORLABEX.Base.Connection;
using DORLABEX.Base.ProviderKit;
using DORLABEX.Base.WebIce;
using DORLABEX.Providers.WELSALIOProvider.ServmitaViks;
using DORLABEX.Providers.KitProvider.ServmitaViks;
using DORLABEX.Providers.FixedIncomeProvider.ServmitaViks;

namespace DORLABEX.Providers.CompositeProvider
{
    //////////////////////////////////////////////////////////////////////////////
    internal class CompositeProviderLinkFactory : ProviderLinkFactory
    {
        /// <summary>
        /// Data-point and expression links; the two expression kinds get separate concrete types
        /// even though both take the same NodeSvcLink.
        /// </summary>
        protected override DataPointSvcLinkBase DataPoint(NodeSvcLink link) => new DataPointSvcLink(link);
        protected override ExpressionPointSvcLinkBase ExpressionPoint(NodeSvcLink link) => new ExpressionPointSvcLink(link);
        protected override ExpressionTimelineParserSvcLinkBase ExpressionTimelineParser(NodeSvcLink link) => new ExpressionTimelineParserSvcLink(link);
        /// <summary>
        /// Currency and unit lists map one-to-one onto link classes of the same name.
        /// </summary>
        protected override CurrencyListSvcLinkBase CurrencyList(NodeSvcLink link) => new CurrencyListSvcLink(link);
        protected override UnitListSvcLinkBase UnitList(NodeSvcLink link) => new UnitListSvcLink(link);
        /// <summary>
        /// The time-series group covers tables, symbol fields, timelines, timeline length and
        /// cells, columns and multi-time references, each with its own concrete link.
        /// </summary>
        protected override TimeSeriesTableSvcLinkBase TimeSeriesTable(NodeSvcLink link) => new TimeSeriesTableSvcLink(link);
        protected override TimeSeriesSymbolFieldsSvcLinkBase TimeSeriesSymbolFields(NodeSvcLink link) => new TimeSeriesSymbolFieldsSvcLink(link);
        protected override TimeSeriesTimelineSvcLinkBase TimeSeriesTimeline(NodeSvcLink link) => new TimeSeriesTimelineSvcLink(link);
        protected override TimeSeriesTimelineLengthSvcLinkBase TimeSeriesTimelineLength(NodeSvcLink link) => new TimeSeriesTimelineLengthSvcLink(link);
        protected override TimeSeriesTimelineCellSvcLinkBase TimeSeriesTimelineCell(NodeSvcLink link) => new TimeSeriesTimelineCellSvcLink(link);
        protected override TimeSeriesColumnSvcLinkBase TimeSeriesColumn(NodeSvcLink link) => new TimeSeriesColumnSvcLink(link);
        protected override TimeSeriesMultiTimeReferenceSvcLinkBase TimeSeriesMultiTimeReference(NodeSvcLink link) => new TimeSeriesMultiTimeReferenceSvcLink(link);
        /// <summary>
        /// Tick symbol fields sit among the time-series kinds but have their own base type.
        /// </summary>
        protected override TickSymbolFieldsSvcLinkBase TickSymbolFields(NodeSvcLink link) => new TickSymbolFieldsSvcLink(link);
        protected override TimeSeriesCellSvcLinkBase TimeSeriesCell(NodeSvcLink link) => new TimeSeriesCellSvcLink(link);
        /// <summary>
        /// Formula-builder and forward-curve tables each have one concrete link.
        /// </summary>
        protected override FormulaBuilderTableSvcLinkBase FormulaBuilderTable(NodeSvcLink link) => new FormulaBuilderTableSvcLink(link);
        protected override ForwardCurvesTableSvcLinkBase ForwardCurvesTable(NodeSvcLink link) => new ForwardCurvesTableSvcLink(link);
        /// <summary>
        /// Quote cells, records, field lists and field trees map to links of the same name.
        /// </summary>
        protected override QuoteCellSvcLinkBase QuoteCell(NodeSvcLink link) => new QuoteCellSvcLink(link);
        protected override QuoteRecordSvcLinkBase QuoteRecord(NodeSvcLink link) => new QuoteRecordSvcLink(link);
        /// <summary>
        /// Quote tables are the one quote kind whose concrete class name differs from the base: it
        /// is the Direct variant.
        /// </summary>
        protected override QuoteTableSvcLinkBase QuoteTable(NodeSvcLink link) => new QuoteTableDirectSvcLink(link);
        protected override QuoteFieldListSvcLinkBase QuoteFieldList(NodeSvcLink link) => new QuoteFieldListSvcLink(link);
        protected override QuoteFieldTreeSvcLinkBase QuoteFieldTree(NodeSvcLink link) => new QuoteFieldTreeSvcLink(link);
        /// <summary>
        /// Connection info, hibernation and test-run requests are built here like every other link
        /// kind.
        /// </summary>
        protected override ConnectionInfoSvcLinkBase ConnectionInfo(NodeSvcLink link) => new ConnectionInfoSvcLink(link);
        protected override HibernationSvcLinkBase Hibernation(NodeSvcLink link) => new HibernationSvcLink(link);
        protected override ConnectionTestRunSvcLinkBase ConnectionTestRun(NodeSvcLink link) => new ConnectionTestRunSvcLink(link);
        /// <summary>
        /// Auto-update info and external commands each map to a single concrete link.
        /// </summary>
        protected override AutoUpdateInfoSvcLinkBase AutoUpdateInfo(NodeSvcLink link) => new AutoUpdateInfoSvcLink(link);
        protected override ExternalCommandSvcLinkBase ExternalCommand(NodeSvcLink link) => new ExternalCommandSvcLink(link);
        /// <summary>
        /// Time-and-sales tables and symbol lists each map to a link of the same name.
        /// </summary>
        protected override TimeAndSalesTableSvcLinkBase TimeAndSalesTable(NodeSvcLink link) => new TimeAndSalesTableSvcLink(link);
        protected override SymbolListSvcLinkBase SymbolList(NodeSvcLink link) => new SymbolListSvcLink(link);
        /// <summary>
        /// Alias query, symbol cross-reference and the three symbol-search kinds (facets, filters,
        /// search) each get their own link.
        /// </summary>
        protected override AliasQuerySvcLinkBase AliasQuery(NodeSvcLink link) => new AliasQuerySvcLink(link);
        protected override SymbolXRefSvcLinkBase SymbolXRef(NodeSvcLink link) => new SymbolXRefSvcLink(link);
        protected override SymbolSearchFacetsSvcLinkBase SymbolSearchFacets(NodeSvcLink link) => new SymbolSearchFacetsSvcLink(link);
        protected override SymbolSearchFiltersSvcLinkBase SymbolSearchFilters(NodeSvcLink link) => new SymbolSearchFiltersSvcLink(link);
        protected override SymbolSearchSvcLinkBase SymbolSearch(NodeSvcLink link) => new SymbolSearchSvcLink(link);
        /// <summary>
        /// WebIce cells map to a link of the same name.
        /// </summary>
        protected override WebIceCellSvcLinkBase WebIceCell(NodeSvcLink link) => new WebIceCellSvcLink(link);
        /// <summary>
        /// Python quote and deltas requests each have a dedicated link type.
        /// </summary>
        protected override PythonQuoteSvcLinkBase PythonQuote(NodeSvcLink link) => new PythonQuoteSvcLink(link);
        protected override PythonDeltasSvcLinkBase PythonDeltas(NodeSvcLink link) => new PythonDeltasSvcLink(link);
        /// <summary>
        /// Fixed-income field lists and trees keep their names, while table, limits and cell links
        /// use the shorter FI-prefixed classes.
        /// </summary>
        protected override FIFieldListSvcLinkBase FIFieldList(NodeSvcLink link) => new FIFieldListSvcLink(link);
        protected override FIFieldTreeSvcLinkBase FIFieldTree(NodeSvcLink link) => new FIFieldTreeSvcLink(link);
        protected override FixedIncomeTableSvcLinkBase FixedIncomeTable(NodeSvcLink link) => new FITableSvcLink(link);
        protected override FixedIncomeLimitsSvcLinkBase FixedIncomeLimits(NodeSvcLink link) => new FILimitsSvcLink(link);
        protected override FixedIncomeCellSvcLinkBase FixedIncomeCell(NodeSvcLink link) => new FICellSvcLink(link);
        /// <summary>
        /// Bond-curve field trees, tenor lists and tables complete the mapping.
        /// </summary>
        protected override BCFieldTreeSvcLinkBase BCFieldTree(NodeSvcLink link) => new BCFieldTreeSvcLink(link);
        protected override BondCurvesTenorsListSvcLinkBase BondCurvesTenorsList(NodeSvcLink link) => new BondCurvesTenorsListSvcLink(link);
        protected override BondCurvesTableSvcLinkBase BondCurvesTable(NodeSvcLink link) => new BondCurvesTableSvcLink(link);
    }
}
