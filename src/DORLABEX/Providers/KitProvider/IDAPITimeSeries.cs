/*
 * Serves daily history for one symbol by turning requested field names into historic data requests
 * and merging their replies into one sorted list of bars. The static constructor builds the
 * name-to-service-field maps once. Each instance posts sendRequests to the message queue, which
 * resolves names by pricing snapshot and asset type code and issues price, NAV, coupon, step,
 * factor, CMO or MBS requests. Every request reports back through onRequest_StatusChanged, which
 * turns rows into bars, collapses NAV duplicates, merges by date into myBars and applies the fill
 * code. setStatusAsyncOnRequest derives the series status from all requests and starts another
 * round when AddFieldToRequest queued names in the meantime.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DORLABEX.ConnectionManager.Factory.IDAPI;
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace DORLABEX.Providers.KitProvider
{
    public partial class IDAPITimeSeries : RefCountedStatusSource, HistoryTimeSeries, DynamicFieldsTimeSeries
    {
        /// <summary>
        /// Source of the data source behind every request. Calls go through the null-conditional
        /// operator, so with no connector each attempt yields a null request and the series reports
        /// Error with "Disconnected".
        /// </summary>
        private IIDAPIConnector? myConnector;
        /// <summary>
        /// Its Decoded form is the key sent with the price, coupon, step, factor and statistics
        /// requests, and the key used to read rows back from each reply.
        /// </summary>
        private SymbolName mySymbolName;
        /// <summary>
        /// Supplies the aggregation, which commonInit reads once, and the fill code that
        /// onRequest_StatusChanged and fillBars read after each reply.
        /// </summary>
        private TimeSeriesProperties myTimeSeriesProperties;
        /// <summary>
        /// One slot per request type. Each held request is subscribed to onRequest_StatusChanged,
        /// which tells replies apart by comparing the sender with these fields. disposeRequests
        /// unsubscribes, releases and nulls every slot.
        /// </summary>
        private IIDAPIHistoricRequest? myPriceMasterRequest;
        /// <summary>
        /// Issued at most once per send round, for the first requested name that is a NAV field.
        /// </summary>
        private IIDAPIHistoricRequest? myNAVRequest;
        private IIDAPIHistoricRequest? myCouponRequest;
        private IIDAPIHistoricRequest? myFactorRequest;
        private IIDAPIHistoricRequest? myCMOMonthlyRequest;
        private IIDAPIHistoricRequest? myMBSMonthlyRequest;
        private IIDAPIHistoricRequest? myStepCorpRequest;
        private IIDAPIHistoricRequest? myStepMuniRequest;
        private IIDAPIHistoricRequest? myPrincipalFactorRequest;
        private IIDAPIHistoricRequest? myInflationFactorRequest;
        /// <summary>
        /// Chooses the snapshot that plain price names resolve to and that
        /// FilterPriceMasterValuesForSnapshot keeps. A value outside the five known snapshots is
        /// treated as New York 1600.
        /// </summary>
        private EHistoricPricingSnapshot mySnapshot;
        /// <summary>
        /// Gates both the field groups getAllFields lists and the non-price requests sendRequests
        /// may issue. A change to one of these code tests usually needs the matching change in the
        /// other.
        /// </summary>
        private Int32 myAssetTypeCode;
        /// <summary>
        /// The first constructor also uses it as the requested start.
        /// </summary>
        private DateTime myIssueDate;
        private String? myPrimarySedol;
        private String? myCountryOfQuotation;
        /// <summary>
        /// Start and end are passed to requests, and the end is passed in full only when
        /// myIsHistoric is set. Without a range the end stays DateTime.MinValue, which fillBars
        /// treats as no end and replaces with today for EC filling.
        /// </summary>
        private DateTime myRequestedStartTime;
        private DateTime myRequestedEndTime;
        /// <summary>
        /// Stored only to be returned by RequestedNBars. The requests built here do not pass it.
        /// </summary>
        private Int32 myRequestedNBars;
        /// <summary>
        /// Copied from the properties in commonInit. Only Daily leads sendRequests to issue
        /// anything.
        /// </summary>
        private Aggregation myAggregation;
        /// <summary>
        /// Set by the range constructor. It decides whether requests carry the requested end or
        /// DateTime.MinValue.
        /// </summary>
        private Boolean myIsHistoric;
        /// <summary>
        /// True from the start of a send round until setStatusAsyncOnRequest finds no request
        /// downloading, or until a round ends with nothing to request. While it is true, posted
        /// sendRequests calls return at once.
        /// </summary>
        private Boolean myRequestSent;
        private Boolean myFieldsAdded;
        /// <summary>
        /// Binary search helper over myBars. It is created in commonInit because it needs this
        /// instance, and the null-forgiving initializer only covers the nullable check until then.
        /// </summary>
        private FinderSmallerOrEqual myFinderSmallerOrEqual = null!;
        /// <summary>
        /// Kept in ascending date order with one bar per date by the merge step in
        /// onRequest_StatusChanged. fillBars completes bars or adds new ones in place.
        /// </summary>
        private List<Bar> myBars = new List<Bar>();
        /// <summary>
        /// Reported as it stands by GetDataInfo.
        /// </summary>
        private Boolean myIsExhausted = true;
        /// <summary>
        /// Every name ever passed to AddFieldToRequest, compared case-insensitively. It stops
        /// repeats and decides which fields Fields reports.
        /// </summary>
        private HashSet<String> myRequestedFields = new HashSet<String>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Legacy names seen by sendRequests. getAllFields lists a hidden legacy field only when
        /// its name is here.
        /// </summary>
        private HashSet<String> myRequestedLegacyPMFields = new HashSet<String>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Names waiting for the next send round. The set is also the lock object that
        /// AddFieldToRequest, sendRequests and setStatusAsyncOnRequest take around their access.
        /// </summary>
        private HashSet<String> myFieldsToRequest = new HashSet<String>(StringComparer.OrdinalIgnoreCase);
        private HashSet<String> myReceivedFields = new HashSet<String>(StringComparer.OrdinalIgnoreCase);

        #region field definition arrays
        /// <summary>
        /// After initializeFields this holds the 9 end-of-day fields, then the snapshot-specific
        /// fields, then the three hidden legacy fields. Index 0 is "Bid Price EOD Close", which
        /// DefaultField returns.
        /// </summary>
        private static TimeSeriesField[] ourPricingTimeSeriesFields;
        /// <summary>
        /// Holds only NAV, update time and currency. sendRequests issues the NAV request when a
        /// requested name maps to one of these.
        /// </summary>
        private static TimeSeriesField[] ourNAVTimeSeriesFields;
        /// <summary>
        /// Holds all six NAV fields in insertion order. The duplicate filter reads entries 1, 3, 4
        /// and 5 by index.
        /// </summary>
        private static TimeSeriesField[] ourAllNAVTimeSeriesFields;
        /// <summary>
        /// sendRequests tests membership in these group arrays, and the static properties at the
        /// end of the class expose them.
        /// </summary>
        private static TimeSeriesField[] ourCouponTimeSeriesFields;
        private static TimeSeriesField[] ourStepScheduleCorpTimeSeriesFields;
        private static TimeSeriesField[] ourStepScheduleMuniTimeSeriesFields;
        private static TimeSeriesField[] ourPrincipalFactorTimeSeriesFields;
        private static TimeSeriesField[] ourInflationFactorTimeSeriesFields;
        private static TimeSeriesField[] ourCMOTimeSeriesFields;
        private static TimeSeriesField[] ourMBSTimeSeriesFields;
        /// <summary>
        /// Case-insensitive lookup from published name to series field. It is first built from the
        /// price fields and then extended group by group. Add throws on a repeated name, while the
        /// inflation, CMO and MBS helpers overwrite through the indexer.
        /// </summary>
        private static Dictionary<string, TimeSeriesField> ourNameToTimeSeriesFields;
        #endregion

        #region static methods and properties
        /// <summary>
        /// Orders bars by DateTime only, so two bars on the same date compare as equal whatever
        /// their values.
        /// </summary>
        private class BarDateComparer : Comparer<Bar>
        {
            #region Comparer<Bar> Members

            public override Int32 Compare(Bar x, Bar y)
            {
                return (DateTime.Compare(x.DateTime, y.DateTime));
            }

            #endregion
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "The complexity is within the class.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
            Justification = "We don't want to add unnecessary indirection.")]
        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline",
            Justification = "Inline initialization done only on static initializer method..")]
        static IDAPITimeSeries()
        {
            // C# runs every static field initializer of the class before this body, whatever their
            // position in the text. The dictionaries and lists declared below therefore already
            // exist when initializeFields fills them.
            initializeFields();
        }

        /// <summary>
        /// Reverse map from a service field to the series field its values are stored under.
        /// Several service fields can share one target, for example the five snapshot fields of one
        /// end-of-day price, or the fixed and floating coupon fields.
        /// </summary>
        internal static Dictionary<IIDAPIField, TimeSeriesField> ourFromFields =
            new Dictionary<IIDAPIField, TimeSeriesField>();

        /// <summary>
        /// Forward maps from each of the 9 end-of-day series fields to the service field of one
        /// snapshot. ourToSnapFields instead maps each snapshot-specific series field to its single
        /// service field.
        /// </summary>
        private static readonly Dictionary<TimeSeriesField, IIDAPIField> ourToLondon1300Fields = new Dictionary<TimeSeriesField, IIDAPIField>();
        private static readonly Dictionary<TimeSeriesField, IIDAPIField> ourToLondon1615Fields = new Dictionary<TimeSeriesField, IIDAPIField>();
        private static readonly Dictionary<TimeSeriesField, IIDAPIField> ourToNewYork1500Fields = new Dictionary<TimeSeriesField, IIDAPIField>();
        private static readonly Dictionary<TimeSeriesField, IIDAPIField> ourToNewYork1600Fields = new Dictionary<TimeSeriesField, IIDAPIField>();
        private static readonly Dictionary<TimeSeriesField, IIDAPIField> ourToAustraliaFields = new Dictionary<TimeSeriesField, IIDAPIField>();
        private static readonly Dictionary<TimeSeriesField, IIDAPIField> ourToSnapFields = new Dictionary<TimeSeriesField, IIDAPIField>();


        /// <summary>
        /// The same forward maps keyed by name, which is how sendRequests resolves requested names.
        /// Each map also holds an extra "BarTime" key for its snapshot's evaluation date field.
        /// </summary>
        private static readonly Dictionary<string, IIDAPIField> ourNameToLondon1300Fields = new Dictionary<string, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, IIDAPIField> ourNameToLondon1615Fields = new Dictionary<string, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, IIDAPIField> ourNameToNewYork1500Fields = new Dictionary<string, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, IIDAPIField> ourNameToNewYork1600Fields = new Dictionary<string, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Backs the EHPSAsiaPacific snapshot and holds the "- 1730 Asia" service fields.
        /// </summary>
        private static readonly Dictionary<string, IIDAPIField> ourNameToAsiaFields = new Dictionary<string, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps each snapshot-specific name, such as "Mid Yield EOD 1615 LDN Close", to its one
        /// service field. A name found here bypasses mySnapshot.
        /// </summary>
        private static readonly Dictionary<string, IIDAPIField> ourNameToSnapFields = new Dictionary<string, IIDAPIField>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Replaced in initializeFields by the name-to-snapshot table built there. Its keys are
        /// then exactly the snapshot-specific names, so sendRequests can index it for any name
        /// found in ourNameToSnapFields.
        /// </summary>
        private static Dictionary<string, EHistoricPricingSnapshot> ourNameToSnap = new Dictionary<string, EHistoricPricingSnapshot>(StringComparer.OrdinalIgnoreCase);

        // Legacy PM price fields for backward compatibility
        private static Dictionary<string, string> ourLegacyPMTSFieldNamesMapping =
            new (StringComparer.OrdinalIgnoreCase)
            {
                { "Bid EOD Close", "Bid Price EOD Close" },
                { "Ask EOD Close", "Ask Price EOD Close" },
                { "Mid EOD Close", "Mid Price EOD Close" },
            };

        /// <summary>
        /// Holds the three hidden fields "Bid EOD Close", "Mid EOD Close" and "Ask EOD Close", in
        /// that order. The position mapping in initializeFields depends on that order.
        /// </summary>
        private static List<TimeSeriesField> ourLegacyPMTimeSeriesFields = new ();
        /// <summary>
        /// Pairs each hidden legacy field with the current end-of-day field at the same position.
        /// GetPMTSFieldForLegacyPMTSField reads it.
        /// </summary>
        private static readonly Dictionary<TimeSeriesField, TimeSeriesField> ourLegacyPMTSFieldsMapping =
            new ();

        /// <summary>
        /// Tags each generic snapshot service field with its snapshot. Only the lookups for the 9
        /// end-of-day fields across the five snapshots are registered, so snapshot-specific and
        /// date fields pass the filter untouched.
        /// </summary>
        private static readonly Dictionary<IIDAPIField, EHistoricPricingSnapshot> ourGenericEvalFieldsToSnap = new Dictionary<IIDAPIField, EHistoricPricingSnapshot>();

        /// <summary>
        /// Tag-to-field maps per data type, set once by initializeFields and then published on
        /// IDAPIHistoryFields. The null-forgiving initializers cover the time before the static
        /// constructor body runs.
        /// </summary>
        internal static Dictionary<String, IIDAPIField> ourNAVFieldsByTag = null!;
        internal static Dictionary<String, IIDAPIField> ourCouponFieldsByTag = null!;
        internal static Dictionary<String, IIDAPIField> ourStepScheduleCorpFieldsByTag = null!;
        internal static Dictionary<String, IIDAPIField> ourStepScheduleMuniFieldsByTag = null!;
        internal static Dictionary<String, IIDAPIField> ourPrincipalFactorFieldsByTag = null!;
        internal static Dictionary<String, IIDAPIField> ourInflationFactorFieldsByTag = null!;
        internal static Dictionary<String, IIDAPIField> ourCMOFieldsByTag = null!;
        internal static Dictionary<String, IIDAPIField> ourMBSFieldsByTag = null!;

        /// <summary>
        /// Membership in these maps is what marks a requested name as needing the CMO, MBS or
        /// inflation request.
        /// </summary>
        internal static Dictionary<TimeSeriesField, IIDAPIField> ourCMOFields = null!;
        internal static Dictionary<TimeSeriesField, IIDAPIField> ourMBSFields = null!;
        internal static Dictionary<TimeSeriesField, IIDAPIField> ourInflationFields = null!;

        /// <summary>
        /// For each service tag carried by more than one CMO or MBS field, lists every field that
        /// shares it, with the first registered field first.
        /// </summary>
        internal static Dictionary<String, List<IIDAPIField>> ourDuplicateFieldsByTag = null!;
        #endregion //static methods and properties

        #region instance methods

        /// <summary>
        /// Builds a series without an explicit range. myIsHistoric stays false, the start is the
        /// issue date and the end stays DateTime.MinValue, so the price request is sent with
        /// MinValue for both bounds. The base class starts in Downloading.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "The complexity is within the class.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
            Justification = "We don't want to add unnecessary indirection.")]
        public IDAPITimeSeries(IIDAPIConnector connector, SymbolName symbolName, TimeSeriesProperties tsp, EHistoricPricingSnapshot snap, int assetTypeCode, DateTime issueDate, string? primarySedol, string? countryOfQuotation)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            myConnector = connector;
            mySymbolName = symbolName;
            myTimeSeriesProperties = tsp;
            mySnapshot = snap;
            myAssetTypeCode = assetTypeCode;
            myIssueDate = issueDate;
            // Non-price requests still pass this start even when the series is not historic.
            myRequestedStartTime = issueDate;
            myPrimarySedol = primarySedol;
            myCountryOfQuotation = countryOfQuotation;
            // Must come after the assignments above, because commonInit reads the properties and
            // the posted send round reads the rest.
            commonInit();
        }

        /// <summary>
        /// Builds a series for an explicit range. startTime, endTime and nBars are stored as given,
        /// and myIsHistoric makes every request carry both bounds.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "The complexity is within the class.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
            Justification = "We don't want to add unnecessary indirection.")]
        public IDAPITimeSeries(IIDAPIConnector connector, SymbolName symbolName,
                               TimeSeriesProperties tsp, EHistoricPricingSnapshot snap, int assetTypeCode, DateTime issueDate, string? primarySedol, string? countryOfQuotation,
                               DateTime startTime, DateTime endTime,
                               Int32 nBars)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            myConnector = connector;
            mySymbolName = symbolName;
            myTimeSeriesProperties = tsp;
            myRequestedStartTime = startTime;
            myRequestedEndTime = endTime;
            myRequestedNBars = nBars;
            myIsHistoric = true;
            mySnapshot = snap;
            myAssetTypeCode = assetTypeCode;
            myIssueDate = issueDate;
            myPrimarySedol = primarySedol;
            myCountryOfQuotation = countryOfQuotation;
            commonInit();
        }

        /// <summary>
        /// Shared tail of both constructors. Posting sendRequests instead of calling it lets the
        /// constructor return first, so names added with AddFieldToRequest before the queue runs
        /// join the first round. If none were added by then, that round reports OK without
        /// requesting anything.
        /// </summary>
        private void commonInit()
        {
            myFinderSmallerOrEqual = new FinderSmallerOrEqual(this);
            // Read once here. sendRequests tests this copy rather than the properties.
            myAggregation = myTimeSeriesProperties.Aggregation;
            MessageQueuePoster.Post(new Action(sendRequests));
        }

        /// <summary>
        /// Runs on the message queue. It drains the pending names and resolves them into one price
        /// request holding all price fields and date fields, at most one NAV request, and one
        /// request per other data type that the asset type code allows. When nothing qualifies, the
        /// series reports OK and the flag is cleared.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "The complexity is within the class.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
            Justification = "We don't want to add unnecessary indirection.")]
        private void sendRequests()
        {
            // Guards against running twice while requests are in flight. setStatusAsyncOnRequest
            // and the no-request path clear the flag.
            if (myRequestSent) return;
            // Only daily aggregation is served. For any other aggregation, or when nothing is
            // pending, the series reports OK at once and announces the full range.
            if (myAggregation != Aggregation.Daily || myFieldsToRequest.Count == 0)
            {
                // The flag is still false here, so the next AddFieldToRequest can start a real
                // round.
                SetStatus(StatusCode.Ok, new SimpleStatusDescription("OK"));
                if (BarsInRangeChanged != null)
                {
                    // Posting MinValue to MaxValue with a null argument tells listeners that any
                    // part of the series may have changed.
                    MessageQueuePoster.Post(BarsInRangeChanged, this, DateTime.MinValue,
                                            DateTime.MaxValue, null);
                }
                return;
            }
            // Set before any request is issued, so a sendRequests call arriving while this round
            // downloads returns at the guard.
            myRequestSent = true;
            Boolean hasRequest = false;
            List<String> requestedFields;
            // Copy-and-clear happens under the same lock that AddFieldToRequest uses, so fields
            // added meanwhile either join this batch or wait for the next one.
            lock (myFieldsToRequest)
            {
                // Duplicate the legacy PM fields and map the name
                myRequestedLegacyPMFields.UnionWith(myFieldsToRequest.Where(fld => ourLegacyPMTSFieldNamesMapping.ContainsKey(fld)));                
                // The set is materialised with ToHashSet before UnionWith runs. This matters
                // because changing myFieldsToRequest while it is still being enumerated would
                // throw. Both the legacy name and its current name stay requested.
                myFieldsToRequest.UnionWith(myFieldsToRequest.Where(fld => ourLegacyPMTSFieldNamesMapping.ContainsKey(fld))
                    .Select(fld => ourLegacyPMTSFieldNamesMapping[fld])
                    .ToHashSet());

                // For example, a queue holding only "Bid EOD Close" gives the list "Bid EOD Close"
                // and "Bid Price EOD Close". Later only the second resolves to a service field,
                // and the first stays visible through getAllFields.
                requestedFields = myFieldsToRequest.ToList();
                myFieldsToRequest.Clear();
            }

            HashSet<IIDAPIField> priceMasterReqFields = new HashSet<IIDAPIField>();
            // A lone "DEFAULT" request expands to every field this asset type supports.
            if (requestedFields.Count == 1 && requestedFields.First() == "DEFAULT")
            {
                // "DEFAULT" must match exactly and be the only name in the round. The expansion
                // takes names from getAllFields and removes case-insensitive repeats. It includes
                // legacy names only if they were requested before.
                requestedFields = getAllFields().Select(x => x.Name).ToHashSet(StringComparer.OrdinalIgnoreCase).ToList();
            }

            // Go over requested fields and find the needed flavors to request
            foreach (string requestedFieldName in requestedFields)
            {
                // Each name yields at most one price field. Names that are not price names end up
                // null here and are handled by the NAV loop and the group loop below.
                IIDAPIField? priceMasterFld = null;
                // A snapshot-specific field fixes its own snapshot, so that snapshot's date field
                // is requested with it. Any other field resolves through the series snapshot, and
                // New York 1600 is the fallback when no snapshot is set.
                if (ourNameToSnapFields.ContainsKey(requestedFieldName))
                {
                    // For example, "Mid Yield EOD 1500 NYC Close" adds its own service field and,
                    // through the switch, the New York 1500 evaluation date, whatever mySnapshot
                    // is.
                    priceMasterFld = ourNameToSnapFields[requestedFieldName];
                    switch (ourNameToSnap[requestedFieldName])
                    {
                        case EHistoricPricingSnapshot.EHPSNewYork1500:
                            priceMasterReqFields.Add(ourNameToNewYork1500Fields["BarTime"]);
                            break;
                        case EHistoricPricingSnapshot.EHPSNewYork1600:
                            priceMasterReqFields.Add(ourNameToNewYork1600Fields["BarTime"]);
                            break;
                        case EHistoricPricingSnapshot.EHPSLondon1300:
                            priceMasterReqFields.Add(ourNameToLondon1300Fields["BarTime"]);
                            break;
                        case EHistoricPricingSnapshot.EHPSLondon1615:
                            priceMasterReqFields.Add(ourNameToLondon1615Fields["BarTime"]);
                            break;
                        case EHistoricPricingSnapshot.EHPSAsiaPacific:
                            priceMasterReqFields.Add(ourNameToAsiaFields["BarTime"]);
                            break;
                    }
                }
                else
                {
                    // A plain name such as "Mid Yield EOD Close" takes the service field of
                    // mySnapshot. With London 1615 as the snapshot, that is the London 1615 mean
                    // yield field.
                    switch (mySnapshot)
                    {
                        case EHistoricPricingSnapshot.EHPSNewYork1500:
                            priceMasterFld = ourNameToNewYork1500Fields.ContainsKey(requestedFieldName) ? ourNameToNewYork1500Fields[requestedFieldName] : null;
                            break;
                        case EHistoricPricingSnapshot.EHPSNewYork1600:
                            priceMasterFld = ourNameToNewYork1600Fields.ContainsKey(requestedFieldName) ? ourNameToNewYork1600Fields[requestedFieldName] : null;
                            break;
                        case EHistoricPricingSnapshot.EHPSLondon1300:
                            priceMasterFld = ourNameToLondon1300Fields.ContainsKey(requestedFieldName) ? ourNameToLondon1300Fields[requestedFieldName] : null;
                            break;
                        case EHistoricPricingSnapshot.EHPSLondon1615:
                            priceMasterFld = ourNameToLondon1615Fields.ContainsKey(requestedFieldName) ? ourNameToLondon1615Fields[requestedFieldName] : null;
                            break;
                        case EHistoricPricingSnapshot.EHPSAsiaPacific:
                            priceMasterFld = ourNameToAsiaFields.ContainsKey(requestedFieldName) ? ourNameToAsiaFields[requestedFieldName] : null;
                            break;
                        default:
                            priceMasterFld = ourNameToNewYork1600Fields.ContainsKey(requestedFieldName) ? ourNameToNewYork1600Fields[requestedFieldName] : null;
                            break;
                    }
                }
                if (priceMasterFld != null)
                {
                    priceMasterReqFields.Add(priceMasterFld);
                }
            }

            //Add snap datetime to requested fields.
            if (priceMasterReqFields.Count > 0)
            {
                // This date field follows mySnapshot. A request that mixes plain names with a
                // snapshot-specific name for another snapshot therefore carries two date fields.
                switch(mySnapshot)
                {
                    case EHistoricPricingSnapshot.EHPSNewYork1500:
                        priceMasterReqFields.Add(ourNameToNewYork1500Fields["BarTime"]);
                        break;
                    case EHistoricPricingSnapshot.EHPSNewYork1600:
                        priceMasterReqFields.Add(ourNameToNewYork1600Fields["BarTime"]);
                        break;
                    case EHistoricPricingSnapshot.EHPSLondon1300:
                        priceMasterReqFields.Add(ourNameToLondon1300Fields["BarTime"]);
                        break;
                    case EHistoricPricingSnapshot.EHPSLondon1615:
                        priceMasterReqFields.Add(ourNameToLondon1615Fields["BarTime"]);
                        break;
                    case EHistoricPricingSnapshot.EHPSAsiaPacific:
                        priceMasterReqFields.Add(ourNameToAsiaFields["BarTime"]);
                        break;
                    default:
                        priceMasterReqFields.Add(ourNameToNewYork1600Fields["BarTime"]);
                        break;
                }
            }

            if (priceMasterReqFields.Count > 0)
            {
                if (myIsHistoric)
                {
                    // One call asks for all resolved price fields and date fields together, for
                    // the single decoded symbol.
                    myPriceMasterRequest = myConnector?.GetDataSource().GetHistoricDataFor(new[] { mySymbolName.Decoded },
                                                                                                       priceMasterReqFields.ToArray(), myRequestedStartTime,
                                                                                                       myRequestedEndTime,
                                                                                                       EHistoricDataRequestType.Pricing);
                }
                else
                {
                    // A non-historic series passes MinValue for both start and end.
                    myPriceMasterRequest = myConnector?.GetDataSource().GetHistoricDataFor(new[] { mySymbolName.Decoded },
                                                                                                        priceMasterReqFields.ToArray(), DateTime.MinValue,
                                                                                                        DateTime.MinValue,
                                                                                                        EHistoricDataRequestType.Pricing);
                }
                // Later requests in this round, or the no-request branch at the end, call
                // SetStatus again and replace this Error.
                if (myPriceMasterRequest == null)
                {
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
                }
                else
                {
                    // The status is copied from the request at once, and later changes arrive
                    // through the subscription.
                    SetStatus(myPriceMasterRequest.StatusCode, myPriceMasterRequest.StatusDescription);
                    myPriceMasterRequest.StatusChangedEvent += onRequest_StatusChanged;
                    hasRequest = true;
                }
            }

            // A single NAV request covers all NAV fields, hence the break after the first match.
            // It is keyed by the primary SEDOL when one is known, and by the symbol otherwise.
            foreach (string requestedFieldName in requestedFields)
            {
                // Only the three fields in ourNAVTimeSeriesFields count here. Source priority,
                // volume rank and country are not resolvable by name, so they cannot start this
                // request.
                TimeSeriesField? field = ourNameToTimeSeriesFields.ContainsKey(requestedFieldName) ? ourNameToTimeSeriesFields[requestedFieldName] : null;
                if (field != null && Array.IndexOf(ourNAVTimeSeriesFields, field) >= 0)
                {
                    if (myIsHistoric)
                    {
                        // The NAV request names no fields, so the request type alone decides what
                        // comes back.
                        myNAVRequest = myConnector?.GetDataSource().GetHistoricDataFor(new[] { myPrimarySedol ?? mySymbolName.Decoded },
                            new IIDAPIField[0], myRequestedStartTime, myRequestedEndTime, EHistoricDataRequestType.NAV);
                    }
                    else
                    {
                        myNAVRequest = myConnector?.GetDataSource().GetHistoricDataFor(new[] { myPrimarySedol ?? mySymbolName.Decoded },
                            new IDAPIField[0], myRequestedStartTime, DateTime.MinValue, EHistoricDataRequestType.NAV);
                    }
                    if (myNAVRequest == null)
                    {
                        SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
                    }
                    else
                    {
                        SetStatus(myNAVRequest.StatusCode, myNAVRequest.StatusDescription);
                        myNAVRequest.StatusChangedEvent += onRequest_StatusChanged;
                        hasRequest = true;
                    }
                    break;
                }
            }

            // Each flag records that at least one requested name belongs to a group. One name can
            // set several flags, since the checks are independent.
            Boolean has_coupon = false;
            Boolean has_step_corp = false;
            Boolean has_step_muni = false;
            Boolean has_principal_factor = false;
            Boolean has_inflation_factor = false;
            Boolean has_cmo = false;
            Boolean has_mbs = false;
            // For example, requesting "Principal Factor" and "Step Rate" for asset type code 1
            // sets two flags. Below, that issues a principal factor request and a corporate step
            // request.
            foreach (string requestedFieldName in requestedFields)
            {
                TimeSeriesField? field = ourNameToTimeSeriesFields.ContainsKey(requestedFieldName) ? ourNameToTimeSeriesFields[requestedFieldName] : null;
                if (field == null) continue;
                if (Array.IndexOf(ourCouponTimeSeriesFields, field) >= 0)
                {
                    has_coupon = true;
                }
                if (Array.IndexOf(ourStepScheduleCorpTimeSeriesFields, field) >= 0)
                {
                    has_step_corp = true;
                }
                if (Array.IndexOf(ourStepScheduleMuniTimeSeriesFields, field) >= 0)
                {
                    has_step_muni = true;
                }
                if (Array.IndexOf(ourPrincipalFactorTimeSeriesFields, field) >= 0)
                {
                    has_principal_factor = true;
                }
                if (ourInflationFields.ContainsKey(field))
                {
                    has_inflation_factor = true;
                }
                if (ourCMOFields.ContainsKey(field))
                {
                    has_cmo = true;
                }
                if (ourMBSFields.ContainsKey(field))
                {
                    has_mbs = true;
                }
            }
            // The asset type codes gate each request. Coupons are requested for every code except
            // 4 and 5. Corporate steps need 1, 2 or 6; municipal steps need 3; factors need 1 to
            // 6; CMO needs 4; MBS needs 5.
            if (has_coupon && myAssetTypeCode != 4 && myAssetTypeCode != 5 && TryGetHistoricData(ref myCouponRequest, EHistoricDataRequestType.Coupon))
            {
                hasRequest = true;
            }
            // TryGetHistoricData comes last in each condition. The short-circuit && therefore
            // issues no request unless the flag and the code test both pass.
            if (((myAssetTypeCode == 1 || myAssetTypeCode == 2 || myAssetTypeCode == 6)) && has_step_corp && TryGetHistoricData(ref myStepCorpRequest, EHistoricDataRequestType.StepScheduleRateCorp))
            {
                hasRequest = true;
            }
            if (((myAssetTypeCode == 3)) && has_step_muni && TryGetHistoricData(ref myStepMuniRequest, EHistoricDataRequestType.StepScheduleRateMuni))
            {
                hasRequest = true;
            }
            if ((myAssetTypeCode >= 1 && myAssetTypeCode <= 6) && has_principal_factor && TryGetHistoricData(ref myPrincipalFactorRequest, EHistoricDataRequestType.PrincipalFactor))
            {
                hasRequest = true;
            }
            if ((myAssetTypeCode >= 1 && myAssetTypeCode <= 6) && has_inflation_factor && TryGetHistoricData(ref myInflationFactorRequest, EHistoricDataRequestType.InflationFactor))
            {
                hasRequest = true;
            }
            if (has_cmo && myAssetTypeCode == 4 && TryGetHistoricData(ref myCMOMonthlyRequest, EHistoricDataRequestType.CMOStatistics))
            {
                hasRequest = true;
            }
            if (has_mbs && myAssetTypeCode == 5 && TryGetHistoricData(ref myMBSMonthlyRequest, EHistoricDataRequestType.MBSStatistics))
            {
                hasRequest = true;
            }
            // When nothing was requested, the flag is cleared so a later AddFieldToRequest can
            // trigger a new attempt. The series still reports OK with the full range.
            if (!hasRequest)
            {
                myRequestSent = false;
                SetStatus(StatusCode.Ok, new SimpleStatusDescription("OK"));
                if (BarsInRangeChanged != null)
                {
                    MessageQueuePoster.Post(BarsInRangeChanged, this, DateTime.MinValue,
                                            DateTime.MaxValue, null);
                }
            }
        }

        /// <summary>
        /// Issues one request of the given type with no explicit fields and subscribes to its
        /// status. It returns false and sets Error when no request object is obtained, for example
        /// when there is no connector.
        /// </summary>
        private Boolean TryGetHistoricData(ref IIDAPIHistoricRequest? request, EHistoricDataRequestType type)
        {
            // A non-historic series still passes its start, which defaults to the issue date, but
            // DateTime.MinValue as the end.
            if (myIsHistoric)
            {
                request = myConnector?.GetDataSource().GetHistoricDataFor(new[] { mySymbolName.Decoded }, new IIDAPIField[0],
                    myRequestedStartTime, myRequestedEndTime, type);
            }
            else
            {
                request = myConnector?.GetDataSource().GetHistoricDataFor(new[] { mySymbolName.Decoded }, new IDAPIField[0],
                    myRequestedStartTime, DateTime.MinValue, type);
            }
            if (request == null)
            {
                SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
                return false;
            }
            SetStatus(request.StatusCode, request.StatusDescription);
            // The status is copied before subscribing, and every later change is routed through
            // onRequest_StatusChanged.
            request.StatusChangedEvent += onRequest_StatusChanged;
            return true;
        }

        /// <summary>
        /// Reacts to the connector going up or down. On reconnect it asks only for the three named
        /// fields with MinValue bounds and reports status through SetStatusAsync. The disconnect
        /// branch runs only while a price request is held.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "The complexity is within the class.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
            Justification = "We don't want to add unnecessary indirection.")]
        public void ConnectorStatusChanged(Boolean isConnected)
        {
            if (isConnected)
            {
                // On reconnect, only a price request for asset type, issuer name and evaluation
                // snap is issued.
                myPriceMasterRequest = myConnector?.GetDataSource().GetHistoricDataFor(new[] { mySymbolName.Decoded },
                                                                            new[]
                                                                            {
                                                                                IDAPIFields.GetFieldByName(
                                                                                    "Asset Type")
                                                                                ,
                                                                                IDAPIFields.GetFieldByName(
                                                                                    "Primary Name (Issuer)")
                                                                                ,
                                                                                IDAPIFields.GetFieldByName(
                                                                                    "Evaluation Snap")
                                                                            }, DateTime.MinValue, DateTime.MinValue,
                                                                            EHistoricDataRequestType.Pricing);
                // A null result means the data source gave no request, so the series shows Error.
                if (myPriceMasterRequest == null)
                {
                    SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
                }
                else
                {
                    SetStatusAsync(myPriceMasterRequest.StatusCode, myPriceMasterRequest.StatusDescription);
                    myPriceMasterRequest.StatusChangedEvent += onRequest_StatusChanged;
                }
            }
            else if (myPriceMasterRequest != null)
            {
                // After this every slot is null, so later status events from the released requests
                // no longer match any slot.
                disposeRequests(); //dispose request here
                SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
            }
        }

        /// <summary>
        /// Single handler for every subscribed request. It finds the sender among the slots by
        /// reference, reads its rows for the symbol, turns them into bars, merges them into myBars
        /// and applies fill. It then recomputes the series status from all requests.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "The complexity is within the class.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
            Justification = "We don't want to add unnecessary indirection.")]
        private void onRequest_StatusChanged(StatusSource source)
        {
            // Stays null when the sender matches no slot or returns no rows. In that case no bars
            // change, but the status is still recomputed.
            List<Dictionary<IIDAPIField, Object>>? values = null;
            
            // Each request is routed by reference. A request in Error stops processing here, and
            // overall status is recomputed from all requests.
            if (source == myPriceMasterRequest)
            {
                // An errored request adds no bars. The series status becomes Error only if no
                // other request ends OK.
                if (myPriceMasterRequest.StatusCode == StatusCode.Error)
                {
                    setStatusAsyncOnRequest();
                    return;
                }
                // GetValues returns one dictionary per row, keyed by service field.
                values = myPriceMasterRequest.GetValues(mySymbolName.Decoded);
                // Drops per-snapshot evaluation fields that belong to other snapshots, so only the
                // series snapshot's values reach the bars.
                values = FilterPriceMasterValuesForSnapshot(values);
            }
            else if (source == myNAVRequest)
            {
                if (myNAVRequest.StatusCode == StatusCode.Error)
                {
                    setStatusAsyncOnRequest();
                    return;
                }
                values = myNAVRequest.GetValues(mySymbolName.Decoded);
                // NAV data may be keyed by the SEDOL instead of the symbol, so that key is tried
                // when the first lookup returns nothing.
                if (values == null && !String.IsNullOrEmpty(myPrimarySedol))
                {
                    values = myNAVRequest.GetValues(myPrimarySedol);
                }
            }
            else if (myCouponRequest != null && source == myCouponRequest)
            {
                if (myCouponRequest.StatusCode == StatusCode.Error)
                {
                    setStatusAsyncOnRequest();
                    return;
                }
                values = myCouponRequest.GetValues(mySymbolName.Decoded);
            }
            else if (myFactorRequest != null && source == myFactorRequest)
            {
                if (myFactorRequest.StatusCode == StatusCode.Error)
                {
                    setStatusAsyncOnRequest();
                    return;
                }
                values = myFactorRequest.GetValues(mySymbolName.Decoded);
            }
            else if (myCMOMonthlyRequest != null && source == myCMOMonthlyRequest)
            {
                if (myCMOMonthlyRequest.StatusCode == StatusCode.Error)
                {
                    setStatusAsyncOnRequest();
                    return;
                }
                values = myCMOMonthlyRequest.GetValues(mySymbolName.Decoded);
            }
            else if (myMBSMonthlyRequest != null && source == myMBSMonthlyRequest)
            {
                if (myMBSMonthlyRequest.StatusCode == StatusCode.Error)
                {
                    setStatusAsyncOnRequest();
                    return;
                }
                values = myMBSMonthlyRequest.GetValues(mySymbolName.Decoded);
            }
            else if (myPrincipalFactorRequest != null && source == myPrincipalFactorRequest)
            {
                if (myPrincipalFactorRequest.StatusCode == StatusCode.Error)
                {
                    setStatusAsyncOnRequest();
                    return;
                }
                values = myPrincipalFactorRequest.GetValues(mySymbolName.Decoded);
            }
            else if (myInflationFactorRequest != null && source == myInflationFactorRequest)
            {
                if (myInflationFactorRequest.StatusCode == StatusCode.Error)
                {
                    setStatusAsyncOnRequest();
                    return;
                }
                values = myInflationFactorRequest.GetValues(mySymbolName.Decoded);
            }
            else if (myStepCorpRequest != null && source == myStepCorpRequest)
            {
                if (myStepCorpRequest.StatusCode == StatusCode.Error)
                {
                    setStatusAsyncOnRequest();
                    return;
                }
                values = myStepCorpRequest.GetValues(mySymbolName.Decoded);
            }
            else if (myStepMuniRequest != null && source == myStepMuniRequest)
            {
                if (myStepMuniRequest.StatusCode == StatusCode.Error)
                {
                    setStatusAsyncOnRequest();
                    return;
                }
                values = myStepMuniRequest.GetValues(mySymbolName.Decoded);
            }

            // Computed after the branches because only NAV rows go through the duplicate filter.
            Boolean isNAV = (source == myNAVRequest);
            List<Bar> bars = new();
            if (values != null)
            {
                foreach (Dictionary<IIDAPIField, Object> d in values)
                {
                    // Each row becomes one bar. Several rows may share a date, which the NAV
                    // filter and the merge below handle.
                    Bar bar = new(d);
                    bars.Add(bar);
                }

                // Municipal step rows are sorted fully. Other sources are assumed to be ordered
                // and are only flipped when they arrive newest first.
                if (source == myStepMuniRequest)
                {
                    // this series is sorted by time explicitly
                    bars.Sort((x, y) => x.DateTime.CompareTo(y.DateTime));
                }
                else
                {
                    // Only the first and last bars are compared, so a list that is out of order in
                    // the middle is kept as it came.
                    if (bars.Count > 0 && (bars[0].DateTime > bars[bars.Count - 1].DateTime))
                    {
                        //In case of reversed request flip it
                        bars.Reverse();
                    }
                }

                if (isNAV)
                {
                    // These indexes depend on the order of the NAV fields added in
                    // initializeFields: 1 is update time, 3 is source priority, 4 is volume rank
                    // and 5 is country of quotation. Reordering those additions breaks the
                    // duplicate filter.
                    TimeSeriesField navReceivedTimeField = ourAllNAVTimeSeriesFields[1];
                    TimeSeriesField navSourcePriorityField = ourAllNAVTimeSeriesFields[3];
                    TimeSeriesField navVolumeRankField = ourAllNAVTimeSeriesFields[4];
                    TimeSeriesField countryOfQuotationField = ourAllNAVTimeSeriesFields[5];
                    Int32 ix = 0;
                    // Collapses bars that share a date, keeping one per day. The rules in order:
                    // higher source priority wins, then higher volume rank, then a country
                    // matching myCountryOfQuotation, then the later received time when both
                    // countries are equal, and otherwise the country that sorts greater. ix
                    // advances only when neighbours differ, so three or more bars on one date
                    // collapse step by step.
                    while (ix<bars.Count-1)
                    {
                        // Neighbours are compared, which works because the bars are ordered by
                        // date. For example, three bars on one date with priorities 2, 1 and 3:
                        // the first step removes the 1, the next compares 2 with 3 and removes the
                        // 2, leaving the 3.
                        if (bars[ix].DateTime == bars[ix + 1].DateTime)
                        {
                            //We try to filter out the data but also preserve data that does not have country
                            if ((Int32)bars[ix].Values[navSourcePriorityField] > (Int32)bars[ix + 1].Values[navSourcePriorityField])
                            {
                                // The first bar has the higher source priority. ix does not move,
                                // so the survivor is next compared with any further bar on the
                                // same date.
                                bars.RemoveAt(ix + 1);
                            }
                            else if ((Int32)bars[ix].Values[navSourcePriorityField] == (Int32)bars[ix + 1].Values[navSourcePriorityField])
                            {
                                if ((Int32)bars[ix].Values[navVolumeRankField] > (Int32)bars[ix + 1].Values[navVolumeRankField])
                                {
                                    bars.RemoveAt(ix + 1);
                                }
                                else if ((Int32)bars[ix].Values[navVolumeRankField] == (Int32)bars[ix + 1].Values[navVolumeRankField])
                                {
                                    // A missing country is read as null, and String.Compare treats
                                    // null as smaller than any string. A bar without a country
                                    // therefore loses to one that has a country, unless the
                                    // received-time rule applies.
                                    String? bar1Qu = bars[ix].Values.ContainsKey(countryOfQuotationField) ? (String?)bars[ix].Values[countryOfQuotationField] : null;
                                    String? bar2Qu = bars[ix + 1].Values.ContainsKey(countryOfQuotationField) ? (String?)bars[ix + 1].Values[countryOfQuotationField] : null;
                                    // For example, with a series country of "GB", bars on one date
                                    // from "US" and "GB" with equal priority and rank keep the
                                    // "GB" bar whichever of them comes first.
                                    if (myCountryOfQuotation != null)
                                    {
                                        if (String.Compare(bar1Qu, myCountryOfQuotation) == 0)
                                        {
                                            bars.RemoveAt(ix + 1);
                                            // continue restarts the loop at the same ix and skips
                                            // the received-time and ordering rules.
                                            continue;
                                        }
                                        else if (String.Compare(bar2Qu, myCountryOfQuotation) == 0)
                                        {
                                            bars.RemoveAt(ix);
                                            continue;
                                        }
                                    }

                                    // String.Compare here uses the current culture. Two null
                                    // countries compare as equal, so two bars lacking a country
                                    // are decided by received time.
                                    if (String.Compare(bar1Qu, bar2Qu) == 0)
                                    {
                                        // This unboxes the nullable received time, so it throws if
                                        // either value is null.
                                        if ((DateTime)bars[ix].Values[navReceivedTimeField] >= (DateTime)bars[ix + 1].Values[navReceivedTimeField])
                                        {
                                            bars.RemoveAt(ix + 1);
                                        }
                                        else
                                            bars.RemoveAt(ix);
                                    }
                                    else
                                    {
                                        // For example, "FR" against "DE" keeps "FR", since it
                                        // sorts greater.
                                        if (String.Compare(bar1Qu, bar2Qu) > 0)
                                            bars.RemoveAt(ix + 1);
                                        else
                                            bars.RemoveAt(ix);
                                    }
                                }
                                else
                                {
                                    // Reached when the second bar has the higher volume rank. The
                                    // first bar is dropped and the second moves into position ix.
                                    bars.RemoveAt(ix);
                                }
                            }
                            else
                            {
                                // Reached when the second bar has the higher source priority.
                                bars.RemoveAt(ix);
                            }
                        }
                        else
                        {
                            // The dates differ, so bar ix is final for its date.
                            ix++;
                        }
                    }   
                }

                //Now we have a deterministically sorted list, we add the bars
                if (bars.Count > 0)
                {
                    foreach (Bar bar in bars)
                    {
                        // Binary search for the last stored bar at or before this date. An equal
                        // date merges into that bar, and any other date is inserted right after
                        // it, which keeps myBars sorted. A position of -1 inserts at the front.
                        Int32 pos = FindBarPositionSmallerThanOrEqualTo(bar.DateTime);
                        // For example, stored dates on the 1st, 3rd and 5th and an incoming bar
                        // for the 4th give pos 1, so the bar is inserted at 2. An incoming 3rd
                        // also gives pos 1, with an equal date, so it is merged into that bar.
                        if (pos >= 0 && pos < myBars.Count && myBars[pos].DateTime == bar.DateTime)
                        {
                            myBars[pos].Merge(bar);
                        }
                        else
                        {
                            myBars.Insert(pos + 1, bar);
                        }
                    }
                    // Filling runs only for the codes F, B, E, FC and EC. Any other value leaves
                    // gaps as received.
                    if (myTimeSeriesProperties.Fill.Length > 0 && Array.IndexOf(new[] { "F", "B", "E", "FC", "EC" }, myTimeSeriesProperties.Fill) >= 0)
                    {
                        // fillBars walks all of myBars, not only the new bars. Each reply with
                        // rows therefore refills the whole series, including clones made by
                        // earlier rounds.
                        fillBars();
                    }
                }
            }

            // Runs even when values is null, so an empty reply still moves the series towards OK
            // or Error.
            setStatusAsyncOnRequest();
            // The range change is announced only once no request is still downloading.
            if (BarsInRangeChanged != null && lastStatusCode != StatusCode.Downloading)
            {
                // Posted rather than raised, so listeners run later on the message queue.
                MessageQueuePoster.Post(BarsInRangeChanged, this, DateTime.MinValue, DateTime.MaxValue, null);
            }
        }

        //Filter PM data per requested snapshot
        private List<Dictionary<IIDAPIField, object>>? FilterPriceMasterValuesForSnapshot(List<Dictionary<IIDAPIField, object>>? rawValues)
        {
            // Null and empty input return the same reference, so callers still see null when
            // GetValues found nothing.
            if (rawValues == null || rawValues.Count == 0)
            {
                return rawValues;
            }

            List<Dictionary<IIDAPIField, object>> filteredValues = new List<Dictionary<IIDAPIField, object>>(rawValues.Count);

            // Without one of the five snapshots, requests use the New York 1600 fields.
            EHistoricPricingSnapshot effectiveSnapshot = mySnapshot;
            if (mySnapshot != EHistoricPricingSnapshot.EHPSNewYork1500 && mySnapshot != EHistoricPricingSnapshot.EHPSNewYork1600 &&
                mySnapshot != EHistoricPricingSnapshot.EHPSLondon1300 && mySnapshot != EHistoricPricingSnapshot.EHPSLondon1615 &&
                mySnapshot != EHistoricPricingSnapshot.EHPSAsiaPacific)
            {
                effectiveSnapshot = EHistoricPricingSnapshot.EHPSNewYork1600;
            }

            foreach (Dictionary<IIDAPIField, object> row in rawValues)
            {
                // Null rows pass through unchanged, so the output keeps the input's count and
                // order.
                if (row == null)
                {
                    filteredValues.Add(row!);
                    continue;
                }

                // A new dictionary per row leaves the rows held by the request as they were.
                Dictionary<IIDAPIField, object> filteredRow = new Dictionary<IIDAPIField, object>(row.Count);
                foreach (KeyValuePair<IIDAPIField, object> kv in row)
                {
                    EHistoricPricingSnapshot snapEnum;

                    // Fields not tied to a snapshot, such as the date fields, are always kept.
                    if (ourGenericEvalFieldsToSnap.TryGetValue(kv.Key, out snapEnum))
                    {
                        // For example, with a London 1300 series the New York 1600 mean price is
                        // dropped and the London 1300 one is kept. A snapshot-specific service
                        // field is not in the map, so it stays.
                        if (snapEnum != effectiveSnapshot)
                        {
                            continue;
                        }
                    }

                    filteredRow[kv.Key] = kv.Value;
                }

                filteredValues.Add(filteredRow);
            }

            return filteredValues;
        }

        /// <summary>
        /// Applies the fill code to all of myBars in place. F, E, FC and EC copy values forward, FC
        /// and EC add clones for calendar gaps, EC adds trailing clones up to the end, and B copies
        /// values backward.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "The complexity is within the class.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
            Justification = "We don't want to add unnecessary indirection.")]
        private void fillBars()
        {
            // Codes starting with F or E copy forward every field that the next bar lacks. Because
            // the loop runs in ascending order, values cascade: a value present only on day 1
            // reaches every later bar.
            if (myTimeSeriesProperties.Fill[0] == 'F' || myTimeSeriesProperties.Fill[0] == 'E')
            {
                //Forward Fill
                for (Int32 ix = 0; ix < myBars.Count - 1; ix++)
                {
                    // Every code that reaches fillBars except B starts with F or E, so F, E, FC
                    // and EC all forward fill. Values are copied as the stored object references.
                    Bar bar1 = myBars[ix];
                    Bar bar2 = myBars[ix + 1];
                    foreach (TimeSeriesField field in bar1.Values.Keys)
                    {
                        if (!bar2.Values.ContainsKey(field))
                            bar2.Values[field] = bar1.Values[field];
                    }
                }
            }
            // The calendar codes FC and EC insert one clone per missing calendar day, weekends
            // included. For example, bars on the 1st and 4th gain clones for the 2nd and 3rd. ix is
            // advanced before each insert so the new bar lands between bar1 and bar2, and the next
            // clone is made from it.
            if (myTimeSeriesProperties.Fill == "FC" || myTimeSeriesProperties.Fill == "EC")
            {
                //Add missing dates
                for (Int32 ix = 0; ix + 1 < myBars.Count; ix++)
                {
                    // Forward fill runs first, so clones made here from bar1 already carry the
                    // copied values.
                    Bar bar1 = myBars[ix];
                    Bar bar2 = myBars[ix + 1];
                    // The test compares full DateTime values, and each clone is bar1's time plus
                    // one day. Bars with a time of day therefore produce clones at that same time
                    // of day.
                    while (bar1.DateTime + TimeSpan.FromDays(1) < bar2.DateTime)
                    {
                        ix++;
                        Bar newBar = bar1.CloneWithTime(bar1.DateTime + TimeSpan.FromDays(1));
                        myBars.Insert(ix, newBar);
                        bar1 = newBar;
                    }
                }
            }
            // EC also extends the last bar daily up to the requested end. If no end was given
            // (MinValue or MaxValue), it extends to today's date.
            if (myTimeSeriesProperties.Fill == "EC")
            {
                // Clone dates are at midnight, so a requested end date is itself included whatever
                // its time of day.
                DateTime dtm = myRequestedEndTime == DateTime.MinValue ||
                                   myRequestedEndTime == DateTime.MaxValue
                                   ? DateTime.Now.Date
                                   : myRequestedEndTime;
                if (myBars.Count > 0)
                {
                    Bar lastBar = myBars[myBars.Count - 1];
                    // For example, a last bar on the 10th and a requested end on the 13th add
                    // clones for the 11th, 12th and 13th. An end at or before the last bar adds
                    // none.
                    for (DateTime dt = lastBar.DateTime.Date + TimeSpan.FromDays(1); dt <= dtm;
                         dt += TimeSpan.FromDays(1))
                    {
                        Bar bar = lastBar.CloneWithTime(dt);
                        myBars.Add(bar);
                    }
                }
            }
            else if (myTimeSeriesProperties.Fill == "B")
            {
                //Backward fill the bars
                for (Int32 ix = myBars.Count - 1; ix > 0; ix--)
                {
                    // Backward fill walks from the newest bar down, so a value present only on the
                    // last day reaches every earlier bar that lacks it.
                    Bar bar1 = myBars[ix];
                    Bar bar2 = myBars[ix - 1];
                    foreach (TimeSeriesField field in bar1.Values.Keys)
                    {
                        if (!bar2.Values.ContainsKey(field))
                            bar2.Values[field] = bar1.Values[field];
                    }
                }
            }
        }

        /// <summary>
        /// Derives the series status from every held request and is the place where a send round
        /// ends. A downloading request keeps Downloading. Otherwise queued names start a new round,
        /// and only when none are queued is OK or Error set.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "The complexity is within the class.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
            Justification = "We don't want to add unnecessary indirection.")]
        private void setStatusAsyncOnRequest()
        {
            // All held requests count, including ones that finished in earlier rounds. An earlier
            // OK therefore keeps the series OK after a later request fails.
            List<StatusSource> sources = new List<StatusSource>();
            if (myPriceMasterRequest != null) sources.Add(myPriceMasterRequest);
            if (myNAVRequest != null) sources.Add(myNAVRequest);
            if (myCouponRequest != null) sources.Add(myCouponRequest);
            if (myFactorRequest != null) sources.Add(myFactorRequest);
            if (myCMOMonthlyRequest != null) sources.Add(myCMOMonthlyRequest);
            if (myMBSMonthlyRequest != null) sources.Add(myMBSMonthlyRequest);
            if (myPrincipalFactorRequest != null) sources.Add(myPrincipalFactorRequest);
            if (myInflationFactorRequest != null) sources.Add(myInflationFactorRequest);
            if (myStepCorpRequest != null) sources.Add(myStepCorpRequest);
            if (myStepMuniRequest != null) sources.Add(myStepMuniRequest);
            // Any request still downloading keeps the whole series in Downloading.
            foreach (StatusSource statusSource in sources)
            {
                if (statusSource.StatusCode == StatusCode.Downloading)
                {
                    // onRequest_StatusChanged reads lastStatusCode to hold back the range change
                    // until downloading ends.
                    lastStatusCode = StatusCode.Downloading;
                    SetStatusAsync(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
                    return;
                }
            }
            // Cleared before the queue check so that the sendRequests posted by
            // checkForMoreRequests gets past its guard.
            myRequestSent = false;
            // Fields queued during the download start a new round instead of producing a final
            // status.
            lock (myFieldsToRequest)
            {
                if (myFieldsToRequest.Count > 0)
                {
                    // Returns without setting a final status, and the next round reports its own.
                    checkForMoreRequests();
                    return;
                }
            }

            // The final status is OK if at least one request succeeded, and Error otherwise,
            // including when there are no requests at all.
            Boolean okStatus = false;
            foreach (StatusSource statusSource in sources)
            {
                if (statusSource.StatusCode == StatusCode.Ok)
                    okStatus = true;
            }
            if (okStatus)
            {
                lastStatusCode = StatusCode.Ok;
                SetStatusAsync(StatusCode.Ok, new SimpleStatusDescription("OK"));
            }
            else
            {
                lastStatusCode = StatusCode.Error;
                SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Error"));
            }
        }

        /// <summary>
        /// Posts a send round only when names are queued. If a round is already downloading, the
        /// posted sendRequests stops at its guard, and the names wait until setStatusAsyncOnRequest
        /// sees every request finish.
        /// </summary>
        private void checkForMoreRequests()
        {
            if (myFieldsToRequest.Count > 0)
            {
                MessageQueuePoster.Post(new Action(sendRequests));
            }
        }

        internal List<Bar> Bars
        {
            // Returns the live list, so callers see merges and fills as they happen.
            get { return myBars; }
        }

        #region TimeSeries Members

        public Int32 BarCount
        {
            get { return myBars != null ? myBars.Count : 0; }
        }

        public Boolean Expired => false;

        public DateTime LastTime
        {
            // Both LastTime and FirstTime return DateTime.MinValue when there are no bars.
            get { return (myBars != null) && (myBars.Count > 0) ? myBars[myBars.Count - 1].DateTime : DateTime.MinValue; }
        }
        public DateTime FirstTime
        {
            get { return (myBars != null) && (myBars.Count > 0) ? myBars[0].DateTime : DateTime.MinValue; }
        }

        public Boolean HasFirstTime => false;

        /// <summary>
        /// Only names that were both requested and offered for the asset type appear, in
        /// getAllFields order. Requesting "Bid EOD Close" lists the hidden legacy field, while its
        /// mapped name "Bid Price EOD Close" is listed only if it was requested itself.
        /// </summary>
        public TimeSeriesField[] Fields =>
            getAllFields().Where(field => myRequestedFields.Contains(field.Name)).ToArray();

        /// <summary>
        /// Field groups depend on the asset type code: pricing for 1 to 8 except 7, NAV for 17 to
        /// 19, inflation for 1 to 6 except 3, and so on. Legacy fields are listed only when they
        /// were asked for by name.
        /// </summary>
        private TimeSeriesField[] getAllFields()
        {
            // For example, code 1 gives PRICING, COUPON, STEPSCHRATECORP, PRIFACTOR and INFFACTOR.
            // Code 3 gives PRICING, COUPON, STEPSCHRATEMUNI and PRIFACTOR, and code 4 gives
            // PRICING, PRIFACTOR, INFFACTOR and CMOMONTHLYSTATISTICS. Code 18 gives NAV, and code
            // 7 gives none.
            List<String> fieldGroups = new List<String>();
            if (myAssetTypeCode >= 1 && myAssetTypeCode <= 8 && myAssetTypeCode != 7)
                fieldGroups.Add("PRICING");
            if (myAssetTypeCode == 1 || myAssetTypeCode == 2 || myAssetTypeCode == 3 || myAssetTypeCode == 6)
                fieldGroups.Add("COUPON");
            if (myAssetTypeCode >= 17 && myAssetTypeCode <= 19)
                fieldGroups.Add("NAV");
            if (myAssetTypeCode == 1 || myAssetTypeCode == 2 || myAssetTypeCode == 6)
                fieldGroups.Add("STEPSCHRATECORP");
            if (myAssetTypeCode == 3)
                fieldGroups.Add("STEPSCHRATEMUNI");
            if (myAssetTypeCode >= 1 && myAssetTypeCode <= 6)
                fieldGroups.Add("PRIFACTOR");
            if (myAssetTypeCode >= 1 && myAssetTypeCode <= 6 && myAssetTypeCode != 3)
                fieldGroups.Add("INFFACTOR");
            if (myAssetTypeCode == 4)
                fieldGroups.Add("CMOMONTHLYSTATISTICS");
            if (myAssetTypeCode == 5)
                fieldGroups.Add("MBSMONTHLYSTATISTICS");

            var fields = new List<TimeSeriesField>();
            foreach (var group in fieldGroups)
            {
                // The group name is passed as a symbol to the shared facets object with daily
                // properties, and a null or empty answer adds nothing. The facets are asked on
                // every call, so Fields and a DEFAULT expansion repeat this work each time.
                var fdlds = IDAPIFacets.Instance.GetFieldsFor(new SymbolName(group), new SimpleTimeSeriesProperties(Aggregation.Daily));
                if (fdlds != null && fdlds.Length > 0)
                {
                    fields.AddRange(fdlds);
                }
            }

            // Hidden legacy fields are appended last, and only for names that sendRequests
            // recorded.
            fields.AddRange(ourLegacyPMTimeSeriesFields.Where(fld => myRequestedLegacyPMFields.Contains(fld.Name)));

            return fields.ToArray();
        }

        public TimeSeriesField? DefaultField
        {
            get
            {
                // Prefers "bid eod close", but that name is never put into the name lookup, so
                // this falls back to the first pricing field, "Bid Price EOD Close".
                return (ourPricingTimeSeriesFields.Length > 0) ? (ourNameToTimeSeriesFields.ContainsKey("bid eod close") ? ourNameToTimeSeriesFields["bid eod close"] : ourPricingTimeSeriesFields[0]) : null;
            }
        }

        public DateTime RequestedStartTime { get { return myRequestedStartTime; } }
        public DateTime RequestedEndTime { get { return myRequestedEndTime; } }

        public Int32 RequestedNBars { get { return myRequestedNBars; } }

        /// <summary>
        /// Fields can be added after creation through AddFieldToRequest.
        /// </summary>
        public Boolean IsDynamic => true;

        /// <summary>
        /// Raised only through MessageQueuePoster, always with the full DateTime range.
        /// </summary>
        public event BarsInRangeChanged? BarsInRangeChanged;

        public event FieldsChanged? FieldsChanged;

        public event TimelineIdentityChanged? TimelineIdentityChanged;
        public event TimelineChanged? TimelineChanged;
        public event LastTimeChanged? LastTimeChanged;
        public event FirstTimeChanged? FirstTimeChanged;

        /// <summary>
        /// Releases the requests before the series is removed from the facets.
        /// </summary>
        protected override void dispose()
        {
            disposeRequests();
            IDAPIFacets.Instance.RemoveSeries(this);
        }

        /// <summary>
        /// Each request is unsubscribed before its reference count is released, so no status event
        /// reaches a released request. Fields are nulled so a later dispose skips them.
        /// </summary>
        private void disposeRequests()
        {
            if (myPriceMasterRequest != null)
            {
                myPriceMasterRequest.StatusChangedEvent -= onRequest_StatusChanged;
                myPriceMasterRequest.DecrementRefCount();
                myPriceMasterRequest = null;
            }
            if (myNAVRequest != null)
            {
                myNAVRequest.StatusChangedEvent -= onRequest_StatusChanged;
                myNAVRequest.DecrementRefCount();
                myNAVRequest = null;
            }
            if (myCouponRequest != null)
            {
                myCouponRequest.StatusChangedEvent -= onRequest_StatusChanged;
                myCouponRequest.DecrementRefCount();
                myCouponRequest = null;
            }
            if (myFactorRequest != null)
            {
                myFactorRequest.StatusChangedEvent -= onRequest_StatusChanged;
                myFactorRequest.DecrementRefCount();
                myFactorRequest = null;
            }
            if (myCMOMonthlyRequest != null)
            {
                myCMOMonthlyRequest.StatusChangedEvent -= onRequest_StatusChanged;
                myCMOMonthlyRequest.DecrementRefCount();
                myCMOMonthlyRequest = null;
            }
            if (myMBSMonthlyRequest != null)
            {
                myMBSMonthlyRequest.StatusChangedEvent -= onRequest_StatusChanged;
                myMBSMonthlyRequest.DecrementRefCount();
                myMBSMonthlyRequest = null;
            }
            if (myPrincipalFactorRequest != null)
            {
                myPrincipalFactorRequest.StatusChangedEvent -= onRequest_StatusChanged;
                myPrincipalFactorRequest.DecrementRefCount();
                myPrincipalFactorRequest = null;
            }
            if (myInflationFactorRequest != null)
            {
                myInflationFactorRequest.StatusChangedEvent -= onRequest_StatusChanged;
                myInflationFactorRequest.DecrementRefCount();
                myInflationFactorRequest = null;
            }
            if (myStepCorpRequest != null)
            {
                myStepCorpRequest.StatusChangedEvent -= onRequest_StatusChanged;
                myStepCorpRequest.DecrementRefCount();
                myStepCorpRequest = null;
            }
            if (myStepMuniRequest != null)
            {
                myStepMuniRequest.StatusChangedEvent -= onRequest_StatusChanged;
                myStepMuniRequest.DecrementRefCount();
                myStepMuniRequest = null;
            }
        }
        #endregion TimeSeries Members


        #region Timeline Members

        public Aggregation GetAggregation()
        {
            // Reads the properties each time rather than the copy in myAggregation.
            return myTimeSeriesProperties.Aggregation;
        }

        public TimeSeriesDataInfo GetDataInfo()
        {
            // The count and times reflect myBars at the moment of the call.
            TimeSeriesDataInfo tsdi = new()
            {
                BarCount = myBars == null ? 0 : myBars.Count, 
                FirstBarTime = FirstTime, 
                LastBarTime = LastTime, 
                IsExhausted = myIsExhausted
            };

            return tsdi;
        }

        public object GetIdentity()
        {
            // The series object itself serves as its timeline identity.
            return this;
        }

        #endregion Timeline Members

        #region Iterators
        internal Bar GetSeriesElement(Int32 pos)
        {
            // Indexes myBars directly, so a position out of range throws, unlike GetBarAt.
            return myBars[pos];
        }

        /// <summary>
        /// Adapts the shared search in FindSmallerOrEqual to myBars. One instance per series keeps
        /// the target between the Target setter and Find, so each search sets Target first.
        /// </summary>
        private class FinderSmallerOrEqual : FindSmallerOrEqual
        {
            private readonly IDAPITimeSeries myTimeSeries;
            protected internal DateTime myTarget;

            public FinderSmallerOrEqual(IDAPITimeSeries timeSeries)
            {
                myTimeSeries = timeSeries;
            }

            /// <summary>
            /// Returns 1 when the element is earlier than the target, 2 when it is later, and 0 on
            /// an exact match.
            /// </summary>
            protected internal override Int32 CompareElementAt(Int32 pos)
            {
                // Positions refer to myBars, read through GetSeriesElement.
                DateTime d = myTimeSeries.GetSeriesElement(pos).DateTime;
                if (d < myTarget)
                    return 1;
                if (d > myTarget)
                    return 2;
                return 0;
            }

            public virtual DateTime Target
            {
                set
                {
                    myTarget = value;
                }
            }
        }

        private int FindBarPositionSmallerThanOrEqualTo(DateTime d)
        {
            myFinderSmallerOrEqual.Target = d;
            // Searches the whole list from 0 to BarCount - 1. With no bars the range is empty.
            return myFinderSmallerOrEqual.Find(0, BarCount - 1);
        }

        public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            // The iterator starts at the found position, the last bar at or before d.
            int pos = FindBarPositionSmallerThanOrEqualTo(d);
            return new IDAPITimeSeriesIterator(this, pos);
        }

        public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            // The time iterator walks every day of the week independently of the stored bars.
            DayTraverser dtr = new DayTraverser(DayOfWeek.Monday, DayOfWeek.Sunday);
            return new SimulatedTimeIterator(d, dtr);
        }

        internal Bar? GetBarAt(Int32 pos)
        {
            // Out-of-range positions, including -1, give null instead of throwing.
            if (myBars == null || pos < 0 || pos >= myBars.Count)
                return null;
            return myBars[pos];
        }

        #endregion

        #endregion instance methods

        #region message dispatch

        /// <summary>
        /// Starts as Downloading and changes only in setStatusAsyncOnRequest.
        /// onRequest_StatusChanged reads it to decide whether to announce the range change.
        /// </summary>
        private StatusCode lastStatusCode = StatusCode.Downloading;
        /// <summary>
        /// Names already requested are ignored, case-insensitively. New names are queued, status
        /// switches to Downloading, and sending happens on the message queue.
        /// </summary>
        public void AddFieldToRequest(string fieldName)
        {
            // Repeats stop here, so a name is queued only once while it stays in
            // myRequestedFields.
            if(myRequestedFields.Contains(fieldName))
            {
                return;
            }
            myRequestedFields.Add(fieldName);
            lock (myFieldsToRequest)
            {
                // Added under the lock, so it cannot fall between the copy and the Clear in
                // sendRequests.
                myFieldsToRequest.Add(fieldName);
            }
            if (StatusCode != StatusCode.Downloading)
            {
                // Switching to Downloading right away tells listeners that data for the new name
                // is on its way before any request exists.
                SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
            }
            // If a round is running, the posted call ends at the sendRequests guard and the name
            // waits for that round to finish.
            MessageQueuePoster.Post(new Action(checkForMoreRequests));
        }

        public bool IsFieldRequested(string fieldName)
        {
            return myRequestedFields.Contains(fieldName);
        }
        #endregion

        /// <summary>
        /// Builds every static field definition and map once, in a fixed order that later code
        /// depends on. End-of-day price, yield and spread fields come first, then the
        /// snapshot-specific fields, the name lookup, the legacy fields and the date keys. The NAV,
        /// coupon, step, factor, inflation, CMO and MBS groups follow, each published to
        /// IDAPIHistoryFields.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "The complexity is within the class.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
            Justification = "We don't want to add unnecessary indirection.")]
        private static void initializeFields()
        {
            #region initialize normal fields
            // Each array yields one end-of-day field per entry, giving Bid, Mid and Ask in that
            // order for prices, yields and spreads.
            String[] bidMeanAsk = new[] { "Bid", "Mean", "Ask" };
            String[] evalMeans = new[] { "Bid Yield", "Mean Yield", "Ask Yield" };
            String[] spreadValues = new[] { "Bid Spread", "Mean Spread", "Ask Spread" };
            // The five tagsEvalMarket lists are filled in the same order as tagsInEOD, so one
            // index addresses one end-of-day field in all six lists.
            List<String> tagsInEOD = new List<string>();
            List<String> tagsEvalMarket1300 = new List<string>();
            List<String> tagsEvalMarket1615 = new List<string>();
            List<String> tagsEvalMarket1500 = new List<string>();
            List<String> tagsEvalMarket1600 = new List<string>();
            List<String> tagsEvalMarket1730 = new List<string>();
            Dictionary<String, String> tagEvalToDateTimePos = new Dictionary<string, string>(); // maps each snapshot field name to its source field name
            // Case-insensitive because it becomes ourNameToSnap, which is looked up with requested
            // names.
            Dictionary<String, EHistoricPricingSnapshot> tagEvalToDateTimeSnap = new Dictionary<string, EHistoricPricingSnapshot>(StringComparer.OrdinalIgnoreCase);
            // Records a flavor code per published name. That is "MC" for end-of-day prices and
            // "AE" for end-of-day yields and spreads. Snapshot prices get a code such as "UC 1300
            // LDN", and snapshot yields and spreads get the bare snapshot code.
            Dictionary<string, String> ourEvalFieldsByFlavor = new Dictionary<string, string>();

            // The short code and the long suffix of each pair build snapshot field names. For
            // example, "Bid Price EOD UC 1300 LDN Close" maps to "Bid Evaluation Clean - 1300
            // London".
            List<(String, String)> snaps = new List<(String, String)>()
            {
                new ("1300 LDN", "- 1300 London"),
                new ("1615 LDN", "- 1615 London"),
                new ("1500 NYC", "- 1500 New York"),
                new ("1600 NYC", "- 1600 New York"),
                new ("1930 AUS", "- 1730 Asia")
            };



            // Links each short code in snaps to the snapshot value used by sendRequests and the
            // filter.
            Dictionary<string, EHistoricPricingSnapshot> snapsMapping = new Dictionary<string, EHistoricPricingSnapshot>()
            {
                { "1300 LDN", EHistoricPricingSnapshot.EHPSLondon1300 },
                { "1615 LDN", EHistoricPricingSnapshot.EHPSLondon1615 },
                { "1500 NYC", EHistoricPricingSnapshot.EHPSNewYork1500 },
                { "1600 NYC", EHistoricPricingSnapshot.EHPSNewYork1600 },
                { "1930 AUS", EHistoricPricingSnapshot.EHPSAsiaPacific }
            };

            // Order matters, because a later loop pairs these by position with the first three
            // pricing fields.
            ourLegacyPMTimeSeriesFields.Add(new HiddenTimeSeriesField("Bid EOD Close", typeof(Double), true));
            ourLegacyPMTimeSeriesFields.Add(new HiddenTimeSeriesField("Mid EOD Close", typeof(Double), true));
            ourLegacyPMTimeSeriesFields.Add(new HiddenTimeSeriesField("Ask EOD Close", typeof(Double), true));

            // For example, "Mean" adds "Mid Price EOD Close" with flavor "MC" and the service name
            // "Mean Evaluation Market Convention - 1300 London" with its siblings. It also adds
            // four snapshot names per snapshot, such as "Mid Price EOD AD 1600 NYC Close" for
            // "Adjusted Mean Evaluation Dirty - 1600 New York".
            foreach (String ev_mean in bidMeanAsk)
            {
                // "Mean" becomes "Mid" in the published names but stays "Mean" in the service
                // names. This gives 9 end-of-day fields in total: 3 prices, 3 yields and 3
                // spreads.
                tagsInEOD.Add(ev_mean.Replace("Mean", "Mid") + " Price EOD Close");
                ourEvalFieldsByFlavor[ev_mean.Replace("Mean", "Mid") + " Price EOD Close"] = "MC";
                tagsEvalMarket1300.Add(ev_mean + " Evaluation Market Convention - 1300 London");
                tagsEvalMarket1615.Add(ev_mean + " Evaluation Market Convention - 1615 London");
                tagsEvalMarket1500.Add(ev_mean + " Evaluation Market Convention - 1500 New York");
                tagsEvalMarket1600.Add(ev_mean + " Evaluation Market Convention - 1600 New York");
                tagsEvalMarket1730.Add(ev_mean + " Evaluation Market Convention - 1730 Asia");

                var priceField = ev_mean.Replace("Mean", "Mid") + " Price EOD";
                foreach (var snap in snaps)
                {
                    // Add throws on a repeated key. The names differ by flavor and snapshot code,
                    // so 3 prices times 5 snapshots times 4 flavors give 60 distinct entries.
                    tagEvalToDateTimePos.Add(priceField + " UC " + snap.Item1 + " Close", ev_mean + " Evaluation Clean " + snap.Item2);
                    tagEvalToDateTimeSnap.Add(priceField + " UC " + snap.Item1 + " Close", snapsMapping[snap.Item1]);
                    ourEvalFieldsByFlavor[priceField + " UC " + snap.Item1 + " Close"] = "UC " + snap.Item1;

                    tagEvalToDateTimePos.Add(priceField + " UD " + snap.Item1 + " Close", ev_mean + " Evaluation Dirty " + snap.Item2);
                    tagEvalToDateTimeSnap.Add(priceField + " UD " + snap.Item1 + " Close", snapsMapping[snap.Item1]);
                    ourEvalFieldsByFlavor[priceField + " UD " + snap.Item1 + " Close"] = "UD " + snap.Item1;

                    tagEvalToDateTimePos.Add(priceField + " AC " + snap.Item1 + " Close", "Adjusted " + ev_mean + " Evaluation Clean " + snap.Item2);
                    tagEvalToDateTimeSnap.Add(priceField + " AC " + snap.Item1 + " Close", snapsMapping[snap.Item1]);
                    ourEvalFieldsByFlavor[priceField + " AC " + snap.Item1 + " Close"] = "AC " + snap.Item1;

                    tagEvalToDateTimePos.Add(priceField + " AD " + snap.Item1 + " Close", "Adjusted " + ev_mean + " Evaluation Dirty " + snap.Item2);
                    tagEvalToDateTimeSnap.Add(priceField + " AD " + snap.Item1 + " Close", snapsMapping[snap.Item1]);
                    ourEvalFieldsByFlavor[priceField + " AD " + snap.Item1 + " Close"] = "AD " + snap.Item1;
                }
            }

            // For example, "Bid Yield" gives "Bid Yield EOD Close" with flavor "AE". It also gives
            // "Bid Yield EOD 1500 NYC Close" for the service name "Bid Yield Clean - 1500 New
            // York".
            foreach (String ev_mean in evalMeans)
            {
                tagsInEOD.Add(ev_mean.Replace("Mean", "Mid") + " EOD Close");
                ourEvalFieldsByFlavor[ev_mean.Replace("Mean", "Mid") + " EOD Close"] = "AE";
                tagsEvalMarket1300.Add(ev_mean + " - 1300 London");
                tagsEvalMarket1615.Add(ev_mean + " - 1615 London");
                tagsEvalMarket1500.Add(ev_mean + " - 1500 New York");
                tagsEvalMarket1600.Add(ev_mean + " - 1600 New York");
                tagsEvalMarket1730.Add(ev_mean + " - 1730 Asia");

                var evalDesc = ev_mean.Replace("Mean", "Mid") + " EOD";
                foreach (var snap in snaps)
                {
                    tagEvalToDateTimePos.Add(evalDesc + " " + snap.Item1 + " Close", ev_mean + " Clean " + snap.Item2);
                    tagEvalToDateTimeSnap.Add(evalDesc + " " + snap.Item1 + " Close", snapsMapping[snap.Item1]);
                    ourEvalFieldsByFlavor[evalDesc + " " + snap.Item1 + " Close"] = snap.Item1;
                }
            }

            // For example, "Ask Spread" gives "Ask Spread EOD Close" with flavor "AE". It also
            // gives "Ask Spread EOD 1300 LDN Close" for the service name "Ask Spread - 1300
            // London".
            foreach (String ev_mean in spreadValues)
            {
                tagsInEOD.Add(ev_mean.Replace("Mean", "Mid") + " EOD Close");
                ourEvalFieldsByFlavor[ev_mean.Replace("Mean", "Mid") + " EOD Close"] = "AE";
                tagsEvalMarket1300.Add(ev_mean + " - 1300 London");
                tagsEvalMarket1615.Add(ev_mean + " - 1615 London");
                tagsEvalMarket1500.Add(ev_mean + " - 1500 New York");
                tagsEvalMarket1600.Add(ev_mean + " - 1600 New York");
                tagsEvalMarket1730.Add(ev_mean + " - 1730 Asia");

                var spreadDesc = ev_mean.Replace("Mean", "Mid") + " EOD";
                foreach (var snap in snaps)
                {
                    tagEvalToDateTimePos.Add(spreadDesc + " " + snap.Item1 + " Close", ev_mean + " " + snap.Item2);
                    tagEvalToDateTimeSnap.Add(spreadDesc + " " + snap.Item1 + " Close", snapsMapping[snap.Item1]);
                    ourEvalFieldsByFlavor[spreadDesc + " " + snap.Item1 + " Close"] = snap.Item1;
                }
            }
            // Yields and spreads add 15 snapshot names each, so this table ends with 90 entries,
            // all of them snapshot-specific.
            ourNameToSnap = tagEvalToDateTimeSnap;

            List<TimeSeriesField> pricingFields = new List<TimeSeriesField>();
            foreach (String s in tagsInEOD)
            {
                // Every name in tagsInEOD has a flavor entry from the loops above, so the indexer
                // lookup finds it.
                TimeSeriesFieldWithParentAndEvalFlavor fld = new TimeSeriesFieldWithParentAndEvalFlavor(s, typeof(Double), false);
                fld.EvalFlavor = ourEvalFieldsByFlavor[s];
                // Parent is the name cut just after "EOD", for example "Bid Price EOD Close" gives
                // "Bid Price EOD".
                fld.Parent = s.Substring(0, s.IndexOf("EOD")) + "EOD";
                pricingFields.Add(fld);
            }
            // Pairs legacy and current fields by position. The legacy list is Bid, Mid, Ask, and
            // the first three pricing fields are "Bid Price EOD Close", "Mid Price EOD Close" and
            // "Ask Price EOD Close", so both lists must keep that order.
            for (Int32 i = 0; i < ourLegacyPMTimeSeriesFields.Count; i++)
            {
                ourLegacyPMTSFieldsMapping[ourLegacyPMTimeSeriesFields[i]] = pricingFields[i];
            }
            // At this point the array holds only the 9 end-of-day fields, which bounds the loop
            // below.
            ourPricingTimeSeriesFields = pricingFields.ToArray();

            // This runs over only the 9 end-of-day fields, so entry ix lines up with entry ix of
            // each tagsEvalMarket list, which were filled in the same order.
            for (Int32 ix = 0; ix < ourPricingTimeSeriesFields.Length; ix++)
            {
                // Each lookup goes through IDAPIHistoryFields by service name, in the same way as
                // the snapshot-specific and date fields below.
                IIDAPIField london1300Field = IDAPIHistoryFields.GetFieldByName(tagsEvalMarket1300[ix]);
                IIDAPIField london1615Field = IDAPIHistoryFields.GetFieldByName(tagsEvalMarket1615[ix]);
                IIDAPIField newYork1500Field = IDAPIHistoryFields.GetFieldByName(tagsEvalMarket1500[ix]);
                IIDAPIField newYork1600Field = IDAPIHistoryFields.GetFieldByName(tagsEvalMarket1600[ix]);
                IIDAPIField asia1730Field = IDAPIHistoryFields.GetFieldByName(tagsEvalMarket1730[ix]);

                ourToLondon1300Fields[ourPricingTimeSeriesFields[ix]] = london1300Field;
                ourToLondon1615Fields[ourPricingTimeSeriesFields[ix]] = london1615Field;
                ourToNewYork1500Fields[ourPricingTimeSeriesFields[ix]] = newYork1500Field;
                ourToNewYork1600Fields[ourPricingTimeSeriesFields[ix]] = newYork1600Field;
                ourToAustraliaFields[ourPricingTimeSeriesFields[ix]] = asia1730Field;

                ourNameToLondon1300Fields[ourPricingTimeSeriesFields[ix].Name] = london1300Field;
                ourNameToLondon1615Fields[ourPricingTimeSeriesFields[ix].Name] = london1615Field;
                ourNameToNewYork1500Fields[ourPricingTimeSeriesFields[ix].Name] = newYork1500Field;
                ourNameToNewYork1600Fields[ourPricingTimeSeriesFields[ix].Name] = newYork1600Field;
                ourNameToAsiaFields[ourPricingTimeSeriesFields[ix].Name] = asia1730Field;

                // All five snapshot fields map back to one end-of-day field, so incoming values
                // land in the same column whichever snapshot sent them.
                ourFromFields[london1300Field] = ourPricingTimeSeriesFields[ix];
                ourFromFields[london1615Field] = ourPricingTimeSeriesFields[ix];
                ourFromFields[newYork1500Field] = ourPricingTimeSeriesFields[ix];
                ourFromFields[newYork1600Field] = ourPricingTimeSeriesFields[ix];
                ourFromFields[asia1730Field] = ourPricingTimeSeriesFields[ix];

                ourGenericEvalFieldsToSnap[london1300Field] = EHistoricPricingSnapshot.EHPSLondon1300;
                ourGenericEvalFieldsToSnap[london1615Field] = EHistoricPricingSnapshot.EHPSLondon1615;
                ourGenericEvalFieldsToSnap[newYork1500Field] = EHistoricPricingSnapshot.EHPSNewYork1500;
                ourGenericEvalFieldsToSnap[newYork1600Field] = EHistoricPricingSnapshot.EHPSNewYork1600;
                ourGenericEvalFieldsToSnap[asia1730Field] = EHistoricPricingSnapshot.EHPSAsiaPacific;
            }

            //Now add the snapshot-specific fields
            foreach (var kv in tagEvalToDateTimePos)
            {
                // For example, the key "Mid Spread EOD 1930 AUS Close" gets parent "Mid Spread
                // EOD", flavor "1930 AUS" and the service field "Mean Spread - 1730 Asia".
                var tag = kv.Key;
                var fld = new TimeSeriesFieldWithParentAndEvalFlavor(tag, typeof(Double), false);
                fld.Parent = tag.Substring(0, tag.IndexOf("EOD")) + "EOD";
                fld.EvalFlavor = ourEvalFieldsByFlavor[tag];
                var idapiField = IDAPIHistoryFields.GetFieldByName(kv.Value);
                ourNameToSnapFields[fld.Name] = idapiField;
                ourToSnapFields[fld] = idapiField;
                // Each snapshot-specific service field gets its own target, unlike the five
                // generic fields that share one end-of-day target.
                ourFromFields[idapiField] = fld;

                pricingFields.Add(fld);
            }

            ourPricingTimeSeriesFields = pricingFields.ToArray();
            // The name lookup is built before the legacy fields are appended, so legacy names such
            // as "Bid EOD Close" are never resolved through it. Those names are handled through
            // the legacy name mapping instead.
            ourNameToTimeSeriesFields = ourPricingTimeSeriesFields.ToDictionary(x => x.Name, x => x, StringComparer.OrdinalIgnoreCase);
            // Appended after the name lookup was built. The final array is the 9 end-of-day
            // fields, the 90 snapshot-specific fields and the 3 hidden legacy fields.
            pricingFields.AddRange(ourLegacyPMTimeSeriesFields);
            ourPricingTimeSeriesFields = pricingFields.ToArray();

            //Add datetime base fields
            IIDAPIField field1300 = IDAPIHistoryFields.GetFieldByName("Evaluation Date - 1300 London");
            IIDAPIField field1615 = IDAPIHistoryFields.GetFieldByName("Evaluation Date - 1615 London");
            IIDAPIField field1500 = IDAPIHistoryFields.GetFieldByName("Evaluation Date - 1500 New York");
            IIDAPIField field1600 = IDAPIHistoryFields.GetFieldByName("Evaluation Date - 1600 New York");
            IIDAPIField field1730 = IDAPIHistoryFields.GetFieldByName("Evaluation Date - 1730 Asia");
            // "BarTime" is a lookup key only and has no time series field of its own. It selects
            // each snapshot's evaluation date field.
            ourNameToLondon1300Fields["BarTime"] = field1300;
            ourNameToLondon1615Fields["BarTime"] = field1615;
            ourNameToNewYork1500Fields["BarTime"] = field1500;
            ourNameToNewYork1600Fields["BarTime"] = field1600;
            ourNameToAsiaFields["BarTime"] = field1730;

            #region NAV fields
            // Each service field gets a display name, a value type and a dotted path into the
            // reply. AllTags[0] of each field keys the by-tag map below.
            IDAPIField navTag = new IDAPIField("NAV", typeof(Double), "navHistory.navHistory.nav", "", true);
            // "NAV Date" has no series field and no reverse mapping, and appears only in the
            // by-tag map.
            IDAPIField navDateTag = new IDAPIField("NAV Date", typeof(DateTime), @"navHistory.navHistory.navDate", "", true);
            IDAPIField navrcvdtm = new IDAPIField("NAV Update Date Time (UTC)", typeof(DateTime?), "navHistory.navHistory.receivedTime", "", true);
            IDAPIField navSourcePriority = new IDAPIField("NAV Source Priority", typeof(Int32), "navHistory.navHistory.sourcePriority", "", true);
            IDAPIField navVolumeRank = new IDAPIField("NAV Volume Rank", typeof(Int32), "navHistory.navHistory.volumeRank", "", true);
            IDAPIField navCountryOfQuotation = new IDAPIField("NAV Country of Quotation", typeof(string), "navHistory.navHistory.countryOfQuotation", "", true);
            IDAPIField navCurISO = new IDAPIField("NAV Currency ISO", typeof(String), "navHistory.navHistory.currency", "", true);
            pricingFields = new List<TimeSeriesField>();
            pricingFields.Add(new TimeSeriesField("NAV", typeof(Double), false, ""));
            pricingFields.Add(new TimeSeriesField("NAV Update Date Time (UTC)", typeof(DateTime?), false, ""));
            pricingFields.Add(new TimeSeriesField("NAV Currency ISO", typeof(String), false, ""));
            pricingFields.Add(new TimeSeriesField("NAV Source Priority", typeof(Int32), false, ""));
            pricingFields.Add(new TimeSeriesField("NAV Volume Rank", typeof(Int32), false, ""));
            pricingFields.Add(new TimeSeriesField("NAV Country of Quotation", typeof(String), false, ""));
            // Links each service field to the series field at the matching position.
            ourFromFields[navTag] = pricingFields[0];
            ourFromFields[navrcvdtm] = pricingFields[1];
            ourFromFields[navCurISO] = pricingFields[2];
            ourFromFields[navSourcePriority] = pricingFields[3];
            ourFromFields[navVolumeRank] = pricingFields[4];
            ourFromFields[navCountryOfQuotation] = pricingFields[5];
            ourAllNAVTimeSeriesFields = pricingFields.ToArray();
            // Only NAV, update time and currency count as NAV fields when requests are built.
            // Source priority, volume rank and country are kept only in the full array, where the
            // duplicate filter reads them.
            ourNAVTimeSeriesFields = pricingFields.Take(3).ToArray();
            // Add throws on a duplicate name, so these names must not already be registered. Only
            // the first three NAV fields become resolvable by name.
            ourNameToTimeSeriesFields.Add(navTag.Name, pricingFields[0]);
            ourNameToTimeSeriesFields.Add(navrcvdtm.Name, pricingFields[1]);
            ourNameToTimeSeriesFields.Add(navCurISO.Name, pricingFields[2]);
            ourNAVFieldsByTag = new Dictionary<String, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
            // Lists seven service fields, one more than the series fields, because the date field
            // is included.
            ourNAVFieldsByTag[navTag.AllTags[0]] = navTag;
            ourNAVFieldsByTag[navDateTag.AllTags[0]] = navDateTag;
            ourNAVFieldsByTag[navrcvdtm.AllTags[0]] = navrcvdtm;
            ourNAVFieldsByTag[navSourcePriority.AllTags[0]] = navSourcePriority;
            ourNAVFieldsByTag[navVolumeRank.AllTags[0]] = navVolumeRank;
            ourNAVFieldsByTag[navCountryOfQuotation.AllTags[0]] = navCountryOfQuotation;
            ourNAVFieldsByTag[navCurISO.AllTags[0]] = navCurISO;
            IDAPIHistoryFields.NAVFieldsByTag = ourNAVFieldsByTag;
            #endregion

            #region Coupon fields
            // The type-specific blocks follow one pattern: service fields, series fields, reverse
            // mapping, name registration, and a by-tag map published to IDAPIHistoryFields.
            IDAPIField couponTag = new IDAPIField("Coupon", typeof(Double), "debt.currentCouponRateHistory.currentCouponRate", "", true);
            IDAPIField couponDateTag = new IDAPIField("Coupon Date", typeof(DateTime), "debt.currentCouponRateHistory.startDate", "", true);
            // Fixed and floating coupon histories both feed the single "Coupon" column.
            IDAPIField couponFlTag = new IDAPIField("Coupon", typeof(Double), "debt.floatingRateHistory.rate", "", true);
            IDAPIField couponFlDateTag = new IDAPIField("Coupon Date", typeof(DateTime), "debt.floatingRateHistory.date", "", true);
            pricingFields = new List<TimeSeriesField>();
            pricingFields.Add(new TimeSeriesField("Coupon", typeof(Double), false, ""));
            ourFromFields[couponTag] = pricingFields[0];
            ourFromFields[couponFlTag] = pricingFields[0];
            ourCouponTimeSeriesFields = pricingFields.ToArray();
            ourNameToTimeSeriesFields.Add(couponTag.Name, pricingFields[0]);
            ourCouponFieldsByTag = new Dictionary<String, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
            ourCouponFieldsByTag[couponTag.AllTags[0]] = couponTag;
            ourCouponFieldsByTag[couponDateTag.AllTags[0]] = couponDateTag;
            ourCouponFieldsByTag[couponFlTag.AllTags[0]] = couponFlTag;
            ourCouponFieldsByTag[couponFlDateTag.AllTags[0]] = couponFlDateTag;
            IDAPIHistoryFields.CouponFieldsByTag = ourCouponFieldsByTag;
            #endregion

            #region Step corp fields
            IDAPIField stepCorpTag = new IDAPIField("Step Rate", typeof(Double), "debt.stepSchedule.stepRate", "", true);
            IDAPIField stepCorpDateTag = new IDAPIField("Step Date", typeof(DateTime), "debt.stepSchedule.stepDate", "", true);
            pricingFields = new List<TimeSeriesField>();
            pricingFields.Add(new TimeSeriesField("Step Rate", typeof(Double), false, ""));
            ourFromFields[stepCorpTag] = pricingFields[0];
            ourStepScheduleCorpTimeSeriesFields = pricingFields.ToArray();
            ourNameToTimeSeriesFields.Add(stepCorpTag.Name, pricingFields[0]);
            ourStepScheduleCorpFieldsByTag = new Dictionary<String, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
            ourStepScheduleCorpFieldsByTag[stepCorpTag.AllTags[0]] = stepCorpTag;
            ourStepScheduleCorpFieldsByTag[stepCorpDateTag.AllTags[0]] = stepCorpDateTag;
            IDAPIHistoryFields.StepCorpFieldsByTag = ourStepScheduleCorpFieldsByTag;
            #endregion

            #region Step muni fields
            // Only "Conversion Rate" is registered by name, so that name is what starts a
            // municipal step request. "Conversion Type" still receives values through the reverse
            // map.
            IDAPIField stepMuniTag = new IDAPIField("Conversion Rate", typeof(Double), "globalInformation.instrumentDetails.conversionDetails.conversionScheduleRate", "", true);
            IDAPIField stepMuniTypeTag = new IDAPIField("Conversion Type", typeof(String), "globalInformation.instrumentDetails.conversionDetails.conversionScheduleType", "", true);
            IDAPIField stepMuniDateTag = new IDAPIField("Conversion Date", typeof(DateTime), "globalInformation.instrumentDetails.conversionDetails.conversionScheduleDate", "", true);
            pricingFields = new List<TimeSeriesField>();
            pricingFields.Add(new TimeSeriesField("Conversion Rate", typeof(Double), false, ""));
            pricingFields.Add(new TimeSeriesField("Conversion Type", typeof(String), false, ""));
            ourFromFields[stepMuniTag] = pricingFields[0];
            ourFromFields[stepMuniTypeTag] = pricingFields[1];
            ourStepScheduleMuniTimeSeriesFields = pricingFields.ToArray();
            ourNameToTimeSeriesFields.Add(stepMuniTag.Name, pricingFields[0]);
            ourStepScheduleMuniFieldsByTag = new Dictionary<String, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
            ourStepScheduleMuniFieldsByTag[stepMuniTag.AllTags[0]] = stepMuniTag;
            ourStepScheduleMuniFieldsByTag[stepMuniTypeTag.AllTags[0]] = stepMuniTypeTag;
            ourStepScheduleMuniFieldsByTag[stepMuniDateTag.AllTags[0]] = stepMuniDateTag;
            IDAPIHistoryFields.StepMuniFieldsByTag = ourStepScheduleMuniFieldsByTag;
            #endregion

            #region Principal factor fields
            IDAPIField priFactTag = new IDAPIField("Principal Factor", typeof(Double), "debt.principalFactorHistory.principalFactor", "", true);
            IDAPIField priFactDateTag = new IDAPIField("Principal Factor Date", typeof(DateTime), "debt.principalFactorHistory.principalFactorDate", "", true);
            pricingFields = new List<TimeSeriesField>();
            pricingFields.Add(new TimeSeriesField("Principal Factor", typeof(Double), false, ""));
            ourFromFields[priFactTag] = pricingFields[0];
            ourPrincipalFactorTimeSeriesFields = pricingFields.ToArray();
            ourNameToTimeSeriesFields.Add(priFactTag.Name, pricingFields[0]);
            ourPrincipalFactorFieldsByTag = new Dictionary<String, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
            ourPrincipalFactorFieldsByTag[priFactTag.AllTags[0]] = priFactTag;
            ourPrincipalFactorFieldsByTag[priFactDateTag.AllTags[0]] = priFactDateTag;
            IDAPIHistoryFields.PrincipalFactorFieldsByTag = ourPrincipalFactorFieldsByTag;
            #endregion

            #region Inflation factor fields
            // The value and date fields both get series fields and names through
            // InitNewInflationField, so either name can start the inflation request.
            pricingFields = new List<TimeSeriesField>();

            ourInflationFactorFieldsByTag = new Dictionary<String, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
            ourInflationFields = new Dictionary<TimeSeriesField, IIDAPIField>();
            InitNewInflationField("Inflation Factor Value", typeof(double), "debt.inflationRatioHistory.inflationRatio", pricingFields);
            InitNewInflationField("Inflation Factor Date", typeof(DateTime), "debt.inflationRatioHistory.inflationRatioDate", pricingFields);
            ourInflationFactorTimeSeriesFields = pricingFields.ToArray();
            IDAPIHistoryFields.InflationFactorFieldsByTag = ourInflationFactorFieldsByTag;
            #endregion

            #region CMO fields
            pricingFields = new List<TimeSeriesField>();

            // CMO and MBS share this duplicates map. Their tags differ in prefix, so they do not
            // collide.
            ourDuplicateFieldsByTag = new(StringComparer.OrdinalIgnoreCase);
            ourCMOFieldsByTag = new Dictionary<String, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
            ourCMOFields = new Dictionary<TimeSeriesField, IIDAPIField>();

            // The MBS group later replaces every name it repeats from this group in the name
            // lookup. That covers Begin Accrual Date, End Accrual Date, Factor Date and the
            // interest and principal paid fields, as well as Factor and Coupon.
            InitNewCMOField("Accrual Days", typeof(double), "debt.cmoStatistics.monthlyHistory.accrualDays", pricingFields);
            InitNewCMOField("Begin Accrual Date", typeof(DateTime), "debt.cmoStatistics.monthlyHistory.beginAccrualDate", pricingFields);
            InitNewCMOField("Current Payment Date", typeof(DateTime), "debt.cmoStatistics.monthlyHistory.paymentDate", pricingFields);
            InitNewCMOField("Effective Coupon Rate", typeof(double), "debt.cmoStatistics.monthlyHistory.effectiveCouponRate", pricingFields);
            InitNewCMOField("Effective Date", typeof(DateTime), "debt.cmoStatistics.monthlyHistory.effectiveDate", pricingFields);
            InitNewCMOField("End Accrual Date", typeof(DateTime), "debt.cmoStatistics.monthlyHistory.endAccrualDate", pricingFields);
            InitNewCMOField("Factor", typeof(double), "debt.cmoStatistics.monthlyHistory.factor", pricingFields);
            // Shares its tag with "Current Payment Date", so the duplicates map lists both, with
            // "Current Payment Date" first.
            InitNewCMOField("Factor Date", typeof(DateTime), "debt.cmoStatistics.monthlyHistory.paymentDate", pricingFields);
            InitNewCMOField("Floater Coupon Rate", typeof(double), "debt.cmoStatistics.monthlyHistory.floaterCouponRate", pricingFields);
            InitNewCMOField("Interest Deferred (Amount Of Face)", typeof(double), "debt.cmoStatistics.monthlyHistory.interestDeferredMof", pricingFields);
            InitNewCMOField("Interest Extra (Amount Of Face)", typeof(double), "debt.cmoStatistics.monthlyHistory.interestExtraMof", pricingFields);
            InitNewCMOField("Interest Paid (Amount Of Face)", typeof(double), "debt.cmoStatistics.monthlyHistory.interestPaidMof", pricingFields);
            InitNewCMOField("Interest Shortfall (Amount Of Face)", typeof(double), "debt.cmoStatistics.monthlyHistory.interestShortfallMof", pricingFields);
            InitNewCMOField("Next End Accrual Date", typeof(DateTime), "debt.cmoStatistics.monthlyHistory.nextEndAccrualDate", pricingFields);
            InitNewCMOField("Next Interest Payment Date", typeof(DateTime), "debt.cmoStatistics.monthlyHistory.nextInterestPaymentDate", pricingFields);
            InitNewCMOField("Outstanding Amount", typeof(double), "debt.cmoStatistics.monthlyHistory.outstandingAmount", pricingFields);
            InitNewCMOField("Previous Factor", typeof(double), "debt.cmoStatistics.monthlyHistory.previousFactor", pricingFields);
            InitNewCMOField("Previous Factor Date", typeof(DateTime), "debt.cmoStatistics.monthlyHistory.previousPrincipalPaymentDate", pricingFields);
            // Shares its tag with "Previous Factor Date", which stays in the by-tag map.
            InitNewCMOField("Previous Principal Payment Date", typeof(DateTime), "debt.cmoStatistics.monthlyHistory.previousPrincipalPaymentDate", pricingFields);
            InitNewCMOField("Principal Accreted (Amount Of Face)", typeof(double), "debt.cmoStatistics.monthlyHistory.principalAccretedMof", pricingFields);
            InitNewCMOField("Principal Loss (Amount Of Face)", typeof(double), "debt.cmoStatistics.monthlyHistory.principalLossMof", pricingFields);
            InitNewCMOField("Principal Paid (Amount Of Face)", typeof(double), "debt.cmoStatistics.monthlyHistory.principalPaidMof", pricingFields);
            InitNewCMOField("Record Day", typeof(DateTime), "debt.cmoStatistics.monthlyHistory.recordDay", pricingFields);
            //Accummulate into a coupon field
            InitNewCMOField("Coupon", typeof(double), "debt.cmoStatistics.monthlyHistory.effectiveCouponRate", pricingFields);
            // The "Coupon" field just above shares the effective coupon rate tag with "Effective
            // Coupon Rate", which makes a third duplicates entry for this group.
            ourCMOTimeSeriesFields = pricingFields.ToArray();
            IDAPIHistoryFields.CMOFieldsByTag = ourCMOFieldsByTag;
            #endregion

            #region MBS fields
            pricingFields = new List<TimeSeriesField>();
            ourMBSFieldsByTag = new Dictionary<String, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
            ourMBSFields = new Dictionary<TimeSeriesField, IIDAPIField>();

            InitNewMBSField("Balance", typeof(double), "debt.mbsStatistics.monthlyHistory.balance", pricingFields);
            InitNewMBSField("Begin Accrual Date", typeof(DateTime), "debt.mbsStatistics.monthlyHistory.beginAccrualDate", pricingFields);
            InitNewMBSField("Coupon Rate", typeof(double), "debt.mbsStatistics.monthlyHistory.couponRate", pricingFields);
            InitNewMBSField("End Accrual Date", typeof(DateTime), "debt.mbsStatistics.monthlyHistory.endAccrualDate", pricingFields);
            InitNewMBSField("Factor", typeof(double), "debt.mbsStatistics.monthlyHistory.factor", pricingFields);
            InitNewMBSField("Factor Date", typeof(DateTime), "debt.mbsStatistics.monthlyHistory.statisticDate", pricingFields);
            InitNewMBSField("Interest Paid (Amount Of Face)", typeof(double), "debt.mbsStatistics.monthlyHistory.interestPaidMof", pricingFields);
            InitNewMBSField("Payment Date", typeof(DateTime), "debt.mbsStatistics.monthlyHistory.currentPaymentDate", pricingFields);
            InitNewMBSField("Principal Paid (Amount Of Face)", typeof(double), "debt.mbsStatistics.monthlyHistory.principalPaidMof", pricingFields);
            InitNewMBSField("WAC", typeof(double), "debt.mbsStatistics.monthlyHistory.WAC", pricingFields);
            InitNewMBSField("WALA", typeof(double), "debt.mbsStatistics.monthlyHistory.WALA", pricingFields);
            InitNewMBSField("WAM", typeof(double), "debt.mbsStatistics.monthlyHistory.WAM", pricingFields);
            //Accummulate into a coupon field
            InitNewMBSField("Coupon", typeof(double), "debt.mbsStatistics.monthlyHistory.couponRate", pricingFields);
            ourMBSTimeSeriesFields = pricingFields.ToArray();
            IDAPIHistoryFields.MBSFieldsByTag = ourMBSFieldsByTag;
            #endregion
            // Published after both groups, so the shared map holds the CMO and MBS duplicates
            // together.
            IDAPIHistoryFields.DuplicateHistoricFieldsByTag = ourDuplicateFieldsByTag;
            #endregion
        }

        /// <summary>
        /// Registers one inflation field pair under the same name and type. The service field
        /// carries the tag and the series field goes into the caller's list. Both are entered in
        /// the reverse map, name lookup, inflation membership map and by-tag map.
        /// </summary>
        private static void InitNewInflationField(string name, Type fieldType, string tag, List<TimeSeriesField> fields)
        {
            IDAPIField f = new IDAPIField(name, fieldType, tag, "", true);
            TimeSeriesField tsf = new TimeSeriesField(name, fieldType, false, "");
            fields.Add(tsf);
            ourFromFields[f] = tsf;
            // The indexer is used here, so a name registered later replaces an earlier entry. For
            // example, "Coupon" from the CMO and MBS groups replaces the coupon group's entry, and
            // the MBS "Factor" replaces the CMO one.
            ourNameToTimeSeriesFields[f.Name] = tsf;
            ourInflationFields[tsf] = f;
            ourInflationFactorFieldsByTag[tag] = f;
        }

        /// <summary>
        /// Does the same for a CMO field, and also tracks service tags that more than one CMO field
        /// uses.
        /// </summary>
        private static void InitNewCMOField(string name, Type fieldType, string tag, List<TimeSeriesField> fields)
        {
            IDAPIField f = new IDAPIField(name, fieldType, tag, "", true);
            TimeSeriesField tsf = new TimeSeriesField(name, fieldType, false, "");
            fields.Add(tsf);
            ourFromFields[f] = tsf;
            ourNameToTimeSeriesFields[f.Name] = tsf;
            ourCMOFields[tsf] = f;
            // Several CMO names share one service tag, such as the payment date or the effective
            // coupon rate. The first field stays in the by-tag map, and all fields sharing the tag
            // are listed in the duplicates map.
            if (ourCMOFieldsByTag.ContainsKey(tag) && !ReferenceEquals(ourCMOFieldsByTag[tag], f))
            {
                if (!ourDuplicateFieldsByTag.ContainsKey(tag))
                {
                    // The list starts with the field already in the by-tag map, followed by the
                    // new one. A third field on the same tag is appended.
                    ourDuplicateFieldsByTag.Add(tag, new List<IIDAPIField>{ourCMOFieldsByTag[tag],f});
                }
                else
                {
                    ourDuplicateFieldsByTag[tag].Add(f);
                }
            }
            else
            {
                ourCMOFieldsByTag[tag] = f;
            }
        }

        /// <summary>
        /// Same pattern for MBS fields, sharing the duplicates map with the CMO group.
        /// </summary>
        private static void InitNewMBSField(string name, Type fieldType, string tag, List<TimeSeriesField> fields)
        {
            IDAPIField f = new IDAPIField(name, fieldType, tag, "", true);
            TimeSeriesField tsf = new TimeSeriesField(name, fieldType, false, "");
            fields.Add(tsf);
            ourFromFields[f] = tsf;
            ourNameToTimeSeriesFields[f.Name] = tsf;
            ourMBSFields[tsf] = f;
            // The same duplicate-tag handling as the CMO fields. For example, "Coupon" and "Coupon
            // Rate" share one tag.
            if (ourMBSFieldsByTag.ContainsKey(tag) && !ReferenceEquals(ourMBSFieldsByTag[tag], f))
            {
                if (!ourDuplicateFieldsByTag.ContainsKey(tag))
                {
                    ourDuplicateFieldsByTag.Add(tag, new List<IIDAPIField>{ourMBSFieldsByTag[tag],f});
                }
                else
                {
                    ourDuplicateFieldsByTag[tag].Add(f);
                }
            }
            else
            {
                ourMBSFieldsByTag[tag] = f;
            }
        }
        /// <summary>
        /// Returns the stored array itself, which holds the end-of-day, snapshot-specific and
        /// hidden legacy fields.
        /// </summary>
        public static TimeSeriesField[] PricingFields => ourPricingTimeSeriesFields;
        /// <summary>
        /// Returns only the three request-starting NAV fields, not all six.
        /// </summary>
        public static TimeSeriesField[] NAVFields => ourNAVTimeSeriesFields;
        public static TimeSeriesField[] CouponFields => ourCouponTimeSeriesFields;
        public static TimeSeriesField[] StepScheduleRateCorpFields => ourStepScheduleCorpTimeSeriesFields;
        public static TimeSeriesField[] StepScheduleRateMuniFields => ourStepScheduleMuniTimeSeriesFields;
        public static TimeSeriesField[] PrincipalFactorFields => ourPrincipalFactorTimeSeriesFields;
        public static TimeSeriesField[] InflationFactorFields => ourInflationFactorTimeSeriesFields;
        public static TimeSeriesField[] CMOTimeSeriesFields => ourCMOTimeSeriesFields;
        public static TimeSeriesField[] MBSTimeSeriesFields => ourMBSTimeSeriesFields;


        internal static Boolean IsLegacyPMTSField(TimeSeriesField fld)
        {
            // Membership is tested against the three hidden legacy fields.
            return ourLegacyPMTimeSeriesFields.Contains(fld);
        }

        /// <summary>
        /// Returns non-legacy fields unchanged.
        /// </summary>
        internal static TimeSeriesField GetPMTSFieldForLegacyPMTSField(TimeSeriesField fld)
        {
            if (!ourLegacyPMTimeSeriesFields.Contains(fld))
                return fld;
            // For example, the hidden "Mid EOD Close" field returns "Mid Price EOD Close".
            return ourLegacyPMTSFieldsMapping[fld];
        }

        public CanonicalSession[] GetSessions()
        {
            // No trading sessions are defined, so callers get an empty array.
            return new CanonicalSession[0];
        }
    }
}
