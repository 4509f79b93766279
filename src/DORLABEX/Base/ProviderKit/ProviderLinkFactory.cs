/*
 * Creates and tracks provider-side objects for service links as the node adds, refreshes and
 * removes them. A concrete subclass supplies one abstract method per service kind. Construct reads
 * the request's UserID to decide which of those methods to call. OnAdded builds the object and
 * stores it by ID, and OnRefresh and OnRemoving later find it by the same ID. OnRemoving is the
 * only path that calls Release and drops the entry, so every link added here should end with an
 * OnRemoving call.
 */
using System.Collections.Generic;
using CU;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Quotes;
using DORLABEX.Base.TimeSeries;
using DORLABEX.Base.FormulaBuilder;
using DORLABEX.Base.ForwardCurves;
using DORLABEX.Base.TimeAndSales;
using DORLABEX.Base.Aliases;
using DORLABEX.Base.Connection;
using DORLABEX.Base.AutoUpdate;
using DORLABEX.Base.Misc;
using DORLABEX.Base.SymbolSearch;
using DORLABEX.Base.WebIce;
using DORLABEX.Base.BondCurves;
using DORLABEX.Base.DataPoint;
using DORLABEX.Base.FixedIncome;

namespace DORLABEX.Base.ProviderKit
{
    public abstract class ProviderLinkFactory
    {
        /// <summary>
        /// Live provider links keyed by ID: OnAdded inserts, Find reads and OnRemoving deletes. For
        /// links built on TProviderLinkBase, ID returns the NodeSvcLink's ID, so the key stored by
        /// OnAdded matches the link.ID used by Find.
        /// </summary>
        private Dictionary<uint, IProviderLink> myLinks = new Dictionary<uint, IProviderLink>();

        protected ProviderLinkFactory()
        {
        }

        /// <summary>
        /// Each abstract method builds the provider object for one service kind from the incoming
        /// link, and only Construct calls them. If a subclass returns null for a kind it does not
        /// serve, OnAdded reports false and stores nothing.
        /// </summary>
        protected abstract DataPointSvcLinkBase DataPoint(NodeSvcLink link);
        protected abstract ExpressionPointSvcLinkBase ExpressionPoint(NodeSvcLink link);
        protected abstract ExpressionTimelineParserSvcLinkBase ExpressionTimelineParser(NodeSvcLink link);
        protected abstract Base.Conversion.CurrencyListSvcLinkBase CurrencyList(NodeSvcLink link);
        protected abstract Base.Conversion.UnitListSvcLinkBase UnitList(NodeSvcLink link);
        protected abstract TimeSeriesTableSvcLinkBase TimeSeriesTable(NodeSvcLink link);
        protected abstract TimeSeriesSymbolFieldsSvcLinkBase TimeSeriesSymbolFields(NodeSvcLink link);
        protected abstract TimeSeriesTimelineSvcLinkBase TimeSeriesTimeline(NodeSvcLink link);
        protected abstract TimeSeriesTimelineLengthSvcLinkBase TimeSeriesTimelineLength(NodeSvcLink link);
        protected abstract TimeSeriesTimelineCellSvcLinkBase TimeSeriesTimelineCell(NodeSvcLink link);
        protected abstract TimeSeriesColumnSvcLinkBase TimeSeriesColumn(NodeSvcLink link);
        protected abstract TimeSeriesMultiTimeReferenceSvcLinkBase TimeSeriesMultiTimeReference(NodeSvcLink link);
        protected abstract TickSymbolFieldsSvcLinkBase TickSymbolFields(NodeSvcLink link);
        protected abstract TimeSeriesCellSvcLinkBase TimeSeriesCell(NodeSvcLink link);
        protected abstract FormulaBuilderTableSvcLinkBase FormulaBuilderTable(NodeSvcLink link);
        protected abstract ForwardCurvesTableSvcLinkBase ForwardCurvesTable(NodeSvcLink link);
        protected abstract QuoteCellSvcLinkBase QuoteCell(NodeSvcLink link);
        protected abstract QuoteRecordSvcLinkBase QuoteRecord(NodeSvcLink link);
        protected abstract QuoteTableSvcLinkBase QuoteTable(NodeSvcLink link);
        protected abstract QuoteFieldListSvcLinkBase QuoteFieldList(NodeSvcLink link);
        protected abstract QuoteFieldTreeSvcLinkBase QuoteFieldTree(NodeSvcLink link);
        protected abstract TimeAndSalesTableSvcLinkBase TimeAndSalesTable(NodeSvcLink link);
        protected abstract SymbolListSvcLinkBase SymbolList(NodeSvcLink link);
        protected abstract AliasQuerySvcLinkBase AliasQuery(NodeSvcLink link);
        protected abstract ConnectionInfoSvcLinkBase ConnectionInfo(NodeSvcLink link);
        protected abstract HibernationSvcLinkBase Hibernation(NodeSvcLink link);
        protected abstract ConnectionTestRunSvcLinkBase ConnectionTestRun(NodeSvcLink link);
        protected abstract AutoUpdateInfoSvcLinkBase AutoUpdateInfo(NodeSvcLink link);
        protected abstract ExternalCommandSvcLinkBase ExternalCommand(NodeSvcLink link);
        protected abstract SymbolXRefSvcLinkBase SymbolXRef(NodeSvcLink link);
        protected abstract SymbolSearchFacetsSvcLinkBase SymbolSearchFacets(NodeSvcLink link);
        protected abstract SymbolSearchFiltersSvcLinkBase SymbolSearchFilters(NodeSvcLink link);
        protected abstract SymbolSearchSvcLinkBase SymbolSearch(NodeSvcLink link);
        protected abstract WebIceCellSvcLinkBase WebIceCell(NodeSvcLink link);
        protected abstract PythonQuoteSvcLinkBase PythonQuote(NodeSvcLink link);
        protected abstract PythonDeltasSvcLinkBase PythonDeltas(NodeSvcLink link);
        protected abstract FIFieldListSvcLinkBase FIFieldList(NodeSvcLink link);
        protected abstract FIFieldTreeSvcLinkBase FIFieldTree(NodeSvcLink link);
        protected abstract FixedIncomeTableSvcLinkBase FixedIncomeTable(NodeSvcLink link);
        protected abstract FixedIncomeLimitsSvcLinkBase FixedIncomeLimits(NodeSvcLink link);
        protected abstract FixedIncomeCellSvcLinkBase FixedIncomeCell(NodeSvcLink link);
        protected abstract BondCurvesTableSvcLinkBase BondCurvesTable(NodeSvcLink link);
        protected abstract BCFieldTreeSvcLinkBase BCFieldTree(NodeSvcLink link);
        protected abstract BondCurvesTenorsListSvcLinkBase BondCurvesTenorsList(NodeSvcLink link);

        private IProviderLink Construct(NodeSvcLink link)
        {
            // UserID is a ushort in the request data, and casting it to ESvcTypeID selects the
            // factory method, so the numeric type sent by the requester must match an enum member
            // listed below.
            switch ((ESvcTypeID)link.RqData.UserID)
            {
                case ESvcTypeID.DataPoint: return DataPoint(link);
                case ESvcTypeID.ExpressionPoint: return ExpressionPoint(link);
                case ESvcTypeID.ExpressionTimelineParser: return ExpressionTimelineParser(link);
                case ESvcTypeID.CurrencyList: return CurrencyList(link);
                case ESvcTypeID.UnitList: return UnitList(link);
                case ESvcTypeID.TimeSeriesTable: return TimeSeriesTable(link);
                case ESvcTypeID.TimeSeriesSymbolFields: return TimeSeriesSymbolFields(link);
                case ESvcTypeID.TimeSeriesTimeline: return TimeSeriesTimeline(link);
                case ESvcTypeID.TimeSeriesTimelineCell: return TimeSeriesTimelineCell(link);
                case ESvcTypeID.TimeSeriesTimelineLength: return TimeSeriesTimelineLength(link);
                case ESvcTypeID.TimeSeriesColumn: return TimeSeriesColumn(link);
                case ESvcTypeID.TickSymbolFields: return TickSymbolFields(link);
                case ESvcTypeID.TimeSeriesMultiTimeReference: return TimeSeriesMultiTimeReference(link);
                case ESvcTypeID.TimeSeriesCell: return TimeSeriesCell(link);
                case ESvcTypeID.FormulaBuilderTable: return FormulaBuilderTable(link);
                case ESvcTypeID.ForwardCurvesTable: return ForwardCurvesTable(link);
                case ESvcTypeID.QuoteCell: return QuoteCell(link);
                case ESvcTypeID.QuoteRecord: return QuoteRecord(link);
                case ESvcTypeID.QuoteTable: return QuoteTable(link);
                case ESvcTypeID.QuoteFieldList: return QuoteFieldList(link);
                case ESvcTypeID.QuoteFieldTree: return QuoteFieldTree(link);
                case ESvcTypeID.TimeAndSalesTable: return TimeAndSalesTable(link);
                case ESvcTypeID.SymbolList: return SymbolList(link);
                case ESvcTypeID.AliasQuery: return AliasQuery(link);
                case ESvcTypeID.ConnectionInfo: return ConnectionInfo(link);
                case ESvcTypeID.Hibernation: return Hibernation(link);
                case ESvcTypeID.AutoUpdateInfo: return AutoUpdateInfo(link);
                case ESvcTypeID.ExternalCommand: return ExternalCommand(link);
                case ESvcTypeID.SymbolXRef: return SymbolXRef(link);
                case ESvcTypeID.SymbolSearchFacets: return SymbolSearchFacets(link);
                case ESvcTypeID.SymbolSearchFilters: return SymbolSearchFilters(link);
                case ESvcTypeID.SymbolSearch: return SymbolSearch(link);
                case ESvcTypeID.WebIceCell: return WebIceCell(link);
                case ESvcTypeID.PythonQuote: return PythonQuote(link);
                case ESvcTypeID.PythonDeltas: return PythonDeltas(link);
                case ESvcTypeID.FIFieldList: return FIFieldList(link);
                case ESvcTypeID.FIFieldTree: return FIFieldTree(link);
                case ESvcTypeID.FixedIncomeTable: return FixedIncomeTable(link);
                case ESvcTypeID.FixedIncomeLimits: return FixedIncomeLimits(link);
                case ESvcTypeID.FixedIncomeCell: return FixedIncomeCell(link);
                case ESvcTypeID.BondCurvesTable: return BondCurvesTable(link);
                case ESvcTypeID.BCFieldTree: return BCFieldTree(link);
                case ESvcTypeID.BondCurvesTenorsList: return BondCurvesTenorsList(link);
                case ESvcTypeID.ConnectionTestRun: return ConnectionTestRun(link);
                // Any UserID with no case, including values outside the enum, yields null, and
                // OnAdded then returns false.
                default: return null;
            }
        }

        /// <summary>
        /// Returns null rather than throwing when no link with that ID was added or it was already
        /// removed, so callers can report false.
        /// </summary>
        private IProviderLink Find(NodeSvcLink link)
        {
            IProviderLink svcLink;
            if (myLinks.TryGetValue(link.ID, out svcLink))
                return svcLink;
            return null;
        }

        /// <summary>
        /// Returns true only when an object was built and stored. Dictionary.Add throws
        /// ArgumentException if an entry with the same ID is already present, for example when the
        /// same link is added twice without an OnRemoving in between.
        /// </summary>
        public bool OnAdded(NodeSvcLink link)
        {
            var providerLink = Construct(link);
            if (providerLink == null)
                return false;
            myLinks.Add(providerLink.ID, providerLink);
            return true;
        }

        /// <summary>
        /// Returns false for an unknown ID. The ID is read before Release, and the entry is removed
        /// only after Release returns, so an exception from Release leaves the link still
        /// registered.
        /// </summary>
        public bool OnRemoving(NodeSvcLink link)
        {
            var providerLink = Find(link);
            if (providerLink == null)
                return false;
            uint h = link.ID;

            providerLink.Release();
            myLinks.Remove(h);
            return true;
        }

        /// <summary>
        /// Delegates to the stored object's Refresh and keeps the entry as it is; it returns false
        /// when the ID was never added or has already been removed.
        /// </summary>
        public bool OnRefresh(NodeSvcLink link)
        {
            var providerLink = Find(link);
            if (providerLink == null)
                return false;
            providerLink.Refresh();
            return true;
        }
    }
}
