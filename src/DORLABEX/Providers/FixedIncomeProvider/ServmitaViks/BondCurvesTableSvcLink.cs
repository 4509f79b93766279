/*
 * Serves a Bond Curves table request. Once the shared IDAPIProvider reports a connection,
 * APIConnected reads the requested curves and fields from RqView, merges curves by their first
 * token into one identifier list and issues a single curve data request. The request's first
 * status change runs OnRequest_StatusChangedEvent. That handler filters and reshapes the returned
 * rows into a sorted timeline, writes each requested field as a cell per curve and time, adds
 * curve descriptions and error curves as reply properties, and flushes. myReplySent limits that
 * handling to one pass per request. Refresh, Release and APIDisconnected all drop the request
 * through DisposeRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonUtility;
using CU.ShMem;
using DORLABEX.Base.BondCurves;
using DORLABEX.Base.Enums;
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;
using RenviRio;
using DalleZo.Avalanche;
using Value = DalleZo.Avalanche.Value;

namespace DORLABEX.Providers.FixedIncomeProvider.ServmitaViks
{
    public class BondCurvesTableSvcLink : BondCurvesTableSvcLinkBase, APIListener
    {
        private static Logger log = LoggerFactory.GetLogger(typeof(FITableSvcLink));
        private Dictionary<string, IIDAPIField> myFields;
        private string myFirstFieldName; 
        private List<string> myIdentifiers;
        /// <summary>
        /// Set false just before a request is issued and true once handling starts or a
        /// not-entitled error is sent; while it is true, status events return at once.
        /// </summary>
        private bool myReplySent;
        private bool myIsPython;
        private IIDAPIBondCurveRequest myRequest;
        /// <summary>
        /// Maps each uppercased requested curve string, possibly followed by tenors, to its
        /// distinct uppercased field names; both reply passes iterate it.
        /// </summary>
        private Dictionary<string, List<string>> myCurvesAndFields;

        public BondCurvesTableSvcLink(NodeSvcLink link)
            : base(link)
        {
            IDAPIProvider.Instance.AddListener(this);
        }

        public void APINotEntitled()
        {
            myFirstFieldName = "";
            SetError("Not entitled for Bond Curves Data");
            // Marking the reply as sent makes any later request status event return without
            // writing.
            myReplySent = true;
            FlushReply();
        }

        public void APIConnected()
        {
            DateTime MakeUtcIfNeeded(DateTime dt)
            {
                // Only times after DateTime.MinValue are converted to UTC; the minimum passes
                // through unchanged.
                return dt > DateTime.MinValue ? dt.ToUniversalTime() : dt;
            }

            var dataSource = IDAPIProvider.Instance.DataSource;
            if (dataSource.ConnectionStatus != EConnectionStatus.Connected) return;

            var curvesAndFields = new Dictionary<string, List<string>>();

            // The curve list and field list run in parallel: entry i of CurveFieldsList holds the
            // fields for curve i. Repeated curves share one uppercased entry, and their fields are
            // merged without duplicates.
            for (uint i = 0; i < RqView.CurveList.Count; i++)
            {
                var curveName = RqView.CurveList.GetStringAt(i).ToUpperInvariant();
                var fields = new List<string>();
                if (curvesAndFields.ContainsKey(curveName))
                {
                    fields = curvesAndFields[curveName];
                }
                else
                {
                    curvesAndFields[curveName] = fields;
                }

                var curveFieldsView = RqView.CurveFieldsList.GetViewAt(i);
                for (uint j = 0; j < curveFieldsView.Count; j++)
                {
                    var fieldName = curveFieldsView.GetStringAt(j).ToUpperInvariant();
                    if (!fields.Contains(fieldName))
                    {
                        fields.Add(fieldName);
                    }
                }
            }              

            // With no curves, an empty reply is flushed and no request is made.
            if (curvesAndFields.Count == 0)
            {
                FlushReply();
                return;
            }

            myCurvesAndFields = curvesAndFields;
            // The client ID is compared after trimming and lowercasing, so " Python " also
            // matches.
            var clientId = RqView.Base.ClientID.Value?.Trim().ToLowerInvariant();
            myIsPython = clientId == "python";
            myFields = new Dictionary<string, IIDAPIField>();

            var startTime = -1 > 0 ? DateTime.MinValue : RqView.StartPeriod.Time.Value;
            var endTime = RqView.EndPeriod.Time.Value;

            var  utcStartTime = MakeUtcIfNeeded(startTime);
            var utcEndTime = MakeUtcIfNeeded(endTime);

            var allIdentifiers = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
            Dictionary<string, HashSet<string>> curveToTenors = new Dictionary<string, HashSet<string>>(System.StringComparer.OrdinalIgnoreCase);
            // Each key splits on spaces into a curve name and optional tenors. Tenors for the same
            // name are unioned, and a key with no tenors marks the name ALL.
            foreach (var key in curvesAndFields.Keys)
            {
                var split = key.Split(new string[]{" "}, StringSplitOptions.RemoveEmptyEntries);
                if (split.Length == 0) continue;
                allIdentifiers.Add(split[0]);
                if (!curveToTenors.ContainsKey(split[0]))
                {
                    curveToTenors[split[0]] = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
                }

                if (split.Length > 1)
                {
                    curveToTenors[split[0]].UnionWith(split.Skip(1)); // skip the curve name
                }
                else
                {
                    curveToTenors[split[0]].Add("ALL");
                }
            }

            HashSet<string>  consolidatedTenorArray = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

            // Builds one request identifier per curve name: keys "ABC 2Y" and "ABC 5Y" give "ABC"
            // followed by both tenors, while any bare "ABC" key collapses it to "ABC" for the
            // whole curve.
            foreach (var name in allIdentifiers)
            {
                HashSet<string> tenors;
                if (curveToTenors.TryGetValue(name, out tenors))
                {
                    if (tenors.Contains("ALL"))
                    {
                        consolidatedTenorArray.Add(name);
                    }
                    else
                    {
                        consolidatedTenorArray.Add(name + " " + string.Join(" ", tenors));
                    }
                }
            }


            myIdentifiers = new List<string>(consolidatedTenorArray);
            // Reset before the request is issued so that its status event gets handled.
            myReplySent = false;
            
            // Only Intraday aggregation requests intraday data; every other aggregation requests
            // daily rows, and months and years are built from those rows below.
            myRequest = dataSource.GetCurvesDataFor(myIdentifiers, null, utcStartTime, utcEndTime,
                RqView.BondCurvesAggregation.Value == EBondCurvesAggregation.Intraday ? ECurveDataRequestType.Intraday : ECurveDataRequestType.Daily);
            myRequest.StatusChangedEvent += OnRequest_StatusChangedEvent;
        }

        private void OnRequest_StatusChangedEvent(StatusSource source)
        {
            // The flag is set first so a repeated status event cannot run this body twice.
            if (myReplySent) return;
            myReplySent = true;

            // An error status becomes the link's error, and nothing else is written.
            if (myRequest.StatusCode == StatusCode.Error)
            {
                SetError(myRequest.StatusDescription.ToString());
                FlushReply();
                return;
            }

            IIDAPIField tenorField = IDAPIHistoryFields.GetBondCurvesFieldByName("Tenor");

            var monthFilterSet = new HashSet<int>();
            var dayOfWeekFilterSet = new HashSet<DayOfWeek>();

            var isMonthlyAgg = RqView.BondCurvesAggregation.Value == EBondCurvesAggregation.Months;
            var isYearlyAgg = RqView.BondCurvesAggregation.Value == EBondCurvesAggregation.Years;

            if (!(RqView.Months.Value is null))
            {
                var months = RqView.Months.Value.ToUpper();
                // Each letter's position in the string plus one gives a month, so F is 1 and Z is
                // 12; other characters are ignored.
                for (int i = 0; i < months.Length; i++)
                {
                    char c = months[i];
                    if ("FGHJKMNQUVXZ".IndexOf(c) >= 0)
                    {
                        int month = "FGHJKMNQUVXZ".IndexOf(c) + 1;
                        monthFilterSet.Add(month);
                    }
                }
            }


            // not empty does not imply valid.
            if (monthFilterSet.Count == 12) // all
            {
                // An empty set means no month filter, so selecting all twelve months behaves the
                // same as selecting none.
                monthFilterSet.Clear();
            }

            if (!(RqView.DayOfWeek.Value is null))
            {
                var dayOfWeeks = RqView.DayOfWeek.Value;
                for (int i = 0; i < dayOfWeeks.Length; i++)
                {
                    // Digits 0 to 6 map directly onto System.DayOfWeek, where 0 is Sunday; other
                    // characters are skipped.
                    int day = (int)dayOfWeeks[i] - (int)'0';
                    if (day >= 0 && day <= 6)
                    {
                        dayOfWeekFilterSet.Add((DayOfWeek)day);
                    }
                }
            }

            // not empty does not imply valid.
            if (dayOfWeekFilterSet.Count == 7) // all
            {
                // As with months, seven days clear the set so that no weekday filter applies.
                dayOfWeekFilterSet.Clear();
            }

            // timeLine collects the adjusted bar time of every kept row over all curves, sorted
            // and without duplicates.
            var timeLine = new SortedSet<DateTime>();
            var curveMonthlyDates = new Dictionary<string, Dictionary<DateTime, DateTime>>();
            var curveYearlyDates = new Dictionary<string, Dictionary<DateTime, DateTime>>();
            var curveAndTenors = new Dictionary<string, HashSet<string>>();

            // Regroups the requested keys by curve name, passing tenors through
            // BondCurveIntradayIdentifier.ProcessTenors before they are compared with each row's
            // Tenor value.
            foreach (var curvename in myCurvesAndFields.Keys)
            {
                var keyName = curvename;
                var qualifiers = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
                if (curvename.Contains(" "))
                {
                    var split = curvename.Split(new string[] {" "}, StringSplitOptions.RemoveEmptyEntries);
                    keyName = split[0];
                    qualifiers.UnionWith(BondCurveIntradayIdentifier.ProcessTenors(split.Skip(1).ToList()));
                }
                else
                {
                    qualifiers.Add("ALL");
                }

                if (!curveAndTenors.ContainsKey(keyName))
                {
                    curveAndTenors[keyName] = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
                }
                curveAndTenors[keyName].UnionWith(qualifiers);
            }

            // A curve requested anywhere without tenors gets an empty set, which turns off tenor
            // filtering for that curve.
            foreach (var key in curveAndTenors.Keys)
            {
                if (curveAndTenors[key].Contains("ALL"))
                {
                    curveAndTenors[key].Clear();
                }
            }

            foreach (var curveName in curveAndTenors.Keys)
            {
                var keyName = curveName;
                var qualifiers = curveAndTenors[curveName];

                // Holds, for each period start, the first kept date in that period for this curve;
                // a new map is made for each curve.
                var innerMonthlyDates = new Dictionary<DateTime, DateTime>();

                if ((isMonthlyAgg || isYearlyAgg) && !curveMonthlyDates.ContainsKey(keyName))
                {
                    curveMonthlyDates[keyName] = innerMonthlyDates;
                }

                var data = myRequest.GetValues(keyName);
                var minDate = DateTime.MinValue;
                var time = DateTime.MinValue;
                var yearTime = DateTime.MinValue;

                if (data != null)
                {
                    // First pass: drops rows outside the month, weekday or tenor filters, then
                    // rewrites each kept row's BarTime in place so the second pass can match it
                    // against the timeline.
                    foreach (var row in data)
                    {
                        object o;
                        if (row.TryGetValue(IDAPIHistoryFields.BarTime, out o) && o is DateTime)
                        {
                            var date = (DateTime) o;

                            if (monthFilterSet.Count > 0 && !monthFilterSet.Contains(date.Month)) continue;
                            if (dayOfWeekFilterSet.Count > 0 && !dayOfWeekFilterSet.Contains(date.DayOfWeek)) continue;

                            // A row with no Tenor value, or a non-string one, is kept even when
                            // tenors are filtered.
                            if (qualifiers.Count > 0)
                            {
                                object ten;
                                if (row.TryGetValue(tenorField, out ten))
                                {
                                    var qualifier = ten as string;
                                    if (qualifier != null)
                                    {
                                        if (!qualifiers.Contains(qualifier))
                                        {
                                            continue;
                                        }
                                    }
                                }
                            }

                            Node.KeepProviderAlive();

                            // Every bar time is moved to noon of its own day before aggregation.
                            date = date.Date + TimeSpan.FromHours(12);

                            if (isMonthlyAgg)
                            {
                                // monthly
                                time = new DateTime(date.Year, date.Month, 1, 12, 0, 0);
                                // In monthly mode the first date stored for a month wins: a later
                                // row dated more than an hour before it is dropped, and the other
                                // rows fold onto the first of the month at noon.
                                if (innerMonthlyDates.ContainsKey(time))
                                {
                                    if (date + TimeSpan.FromHours(1) < innerMonthlyDates[time])
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    innerMonthlyDates[time] = date;
                                }
                            }
                            else if (isYearlyAgg)
                            {
                                //yearly
                                yearTime = new DateTime(date.Year, 1, 1, 12, 0, 0);
                                // Yearly mode compares against midnight of the stored date, so
                                // only rows from a day earlier than the first stored one are
                                // dropped.
                                if (innerMonthlyDates.ContainsKey(yearTime) && date + TimeSpan.FromHours(1) < innerMonthlyDates[yearTime].Date)
                                {
                                    continue;
                                }
                                else if (!innerMonthlyDates.ContainsKey(yearTime))
                                {
                                    innerMonthlyDates[yearTime] = date;
                                }
                            }

                            if (isMonthlyAgg)
                            {
                                date = time;
                            }
                            else if (isYearlyAgg)
                            {
                                date = yearTime;
                            }

                            // A row landing on the same day as this curve's previous kept row is
                            // moved one second from it, later for ascending sort and earlier
                            // otherwise, so each row keeps a distinct time. Under monthly
                            // aggregation, two March rows become 1 March 12:00:00 and 12:00:01.
                            if (date.Date == minDate.Date)
                            {
                                date = minDate + (RqView.Sort.Value == DORLABEX.Base.Enums.ESortDirection.Ascending ? TimeSpan.FromSeconds(1) : -TimeSpan.FromSeconds(1));
                                row[IDAPIHistoryFields.BarTime] = date;
                                minDate = date;
                            }
                            else
                            {
                                row[IDAPIHistoryFields.BarTime] = date;
                                minDate = date;
                            }

                            // can't stream because it is not sorted
                            // we'll sort later
                            timeLine.Add(date);
                        }
                    }
                }
            }


            // An empty timeline gets DateTime.MinValue so that the reply timeline and the First
            // and Last calls below have an entry.
            if (timeLine.Count == 0)
            {
                timeLine.Add(DateTime.MinValue);
            }
            
            // Requested names are split into per-row fields and header fields read once per curve;
            // names that IDAPIHistoryFields does not know are dropped.
            var fields = new Dictionary<string, IIDAPIField>(System.StringComparer.OrdinalIgnoreCase);
            var headerFields = new Dictionary<string, IIDAPIField>(System.StringComparer.OrdinalIgnoreCase);

            foreach (var fieldName in myCurvesAndFields.Values.SelectMany(x => x).Distinct())
            {
                var field = IDAPIHistoryFields.GetBondCurvesFieldByName(fieldName);
                if (field != null)
                {
                    if (IDAPIHistoryFields.IsBondCurvesHeaderField(field))
                    {
                        headerFields[fieldName] = field;
                    }
                    else
                    {
                        fields[fieldName] = field;
                    }
                }
            }

            var curveDescriptions = new StringBuilder();
            var curvesWithNoData = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

            //Fill historical data
            var primaryDescriptionField = IDAPIHistoryFields.GetBondCurvesFieldByName("Primary Name");
            // Second pass, for each requested key: records the description, notes curves whose
            // header carries an error, and writes cells for rows whose adjusted time is in the
            // timeline.
            foreach (var identifier in myCurvesAndFields.Keys)
            {
                var keyName = identifier;
                var qualifiers = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
                if (identifier.Contains(" "))
                {
                    var split = identifier.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    keyName = split[0];
                    qualifiers.UnionWith(BondCurveIntradayIdentifier.ProcessTenors(split.Skip(1).ToList()));
                }
                
                var description = myRequest.ReadHeaderField(keyName, primaryDescriptionField) as string;
                // Falls back to the curve name when no Primary Name is available; entries take the
                // form key::description.
                if (string.IsNullOrWhiteSpace(description)) description = keyName;
                curveDescriptions.Append(identifier + "::" + description + "|");

                if (!string.IsNullOrEmpty(myRequest.ReadHeaderField(keyName, IDAPIFields.ErrorMessage)?.ToString()))
                {
                    curvesWithNoData.Add(identifier);
                }

                var data = myRequest.GetValues(keyName);

                // With no rows, a curve that reported an error gets its error message in its first
                // requested field: at the first timeline time for ascending sort, the last
                // otherwise.
                if (data == null)
                {
                    if (curvesWithNoData.Contains(identifier))
                    {
                        MergeCell(identifier, myCurvesAndFields[identifier].First(), RqView.Sort.Value == DORLABEX.Base.Enums.ESortDirection.Ascending ? timeLine.First() : timeLine.Last(),
                            myRequest.ReadHeaderField(keyName, IDAPIFields.ErrorMessage));
                    }
                    continue;
                }

                foreach (var row in data)
                {
                    object o;
                    if (row.TryGetValue(IDAPIHistoryFields.BarTime, out o) && o is DateTime)
                    {
                        var rawTime = (DateTime) o;
                        object ten;
                        // Month and weekday filters are not repeated here; rows are matched by
                        // their rewritten BarTime against the timeline instead. Tenor filtering is
                        // repeated per key.
                        if (qualifiers.Count > 0 && row.TryGetValue(tenorField, out ten))
                        {
                            var qualifier = ten as string;
                            if (qualifier != null)
                            {
                                if (!qualifiers.Contains(qualifier))
                                {
                                    continue;
                                }
                            }
                        }

                        Node.KeepProviderAlive();

                        if (timeLine.Contains(rawTime)) // as long as we have it in the timeline - show it 
                        {
                            foreach (var fieldName in myCurvesAndFields[identifier])
                            {
                                if (fields.ContainsKey(fieldName))
                                {
                                    object val;
                                    if (row.TryGetValue(fields[fieldName], out val))
                                    {
                                        MergeCell(identifier, fieldName, rawTime, NullIfInvalid(val));
                                    }
                                }
                                else if (headerFields.ContainsKey(fieldName))
                                {
                                    // A header field repeats the curve-level value at every row
                                    // time.
                                    var val = myRequest.ReadHeaderField(keyName, headerFields[fieldName]);
                                    MergeCell(identifier, fieldName, rawTime, NullIfInvalid(val));
                                }
                            }
                        }
                    }
                }

            }

            //POPULATE Curve Metadata
            ReplyBuilder.Properties.Set("CurveDescriptions", curveDescriptions.ToString().TrimEnd(new char[] {'|'}));
            // Descriptions are joined with "|" and the trailing separator is trimmed; curves with
            // errors are listed with the same separator.
            ReplyBuilder.Properties.Set("CurvesWithNoValues", string.Join("|", curvesWithNoData));

            // The reply uses this sorted set as its timeline, whatever order the rows arrived in.
            ReplyBuilder.SetExternalTimeline(timeLine.ToList());

            FlushReply();
        }

        /// <summary>
        /// Maps the undefined sentinel of each listed type to null so MergeCell receives null for
        /// undefined values; any other value or type is returned unchanged.
        /// </summary>
        public static object NullIfInvalid(object val)
        {
            if (val != null)
            {
                if (val is int && Value.IsUndefined((int) val))
                {
                    val = null;
                }
                else if (val is long && Value.IsUndefined((long) val))
                {
                    val = null;
                }
                else if (val is double && Value.IsUndefined((double) val))
                {
                    val = null;
                }
                else if (val is Price && Value.IsUndefined((Price) val))
                {
                    val = null;
                }
                else if (val is DateTime && Value.IsUndefined((DateTime) val))
                {
                    val = null;
                }
                else if (val is DalleZo.Utility.Date && Value.IsUndefined((DalleZo.Utility.Date) val))
                {
                    val = null;
                }
                else if (val is DalleZo.Utility.DateOrDateTime && Value.IsUndefined((DalleZo.Utility.DateOrDateTime) val))
                {
                    val = null;
                }
            }
            return val;
        }

        /// <summary>
        /// Detaches the handler before releasing the request's reference, so no status event
        /// reaches this link afterwards; a second call does nothing because myRequest is then null.
        /// </summary>
        void DisposeRequest()
        {
            if (myRequest != null)
            {                
                myRequest.StatusChangedEvent -= OnRequest_StatusChangedEvent;
                myRequest.DecrementRefCount();
                myRequest = null;
            }
        }

        public override void Release()
        {
            // Releases in order: the request first, then the listener registration, then the base
            // link.
            DisposeRequest();
            IDAPIProvider.Instance.RemoveListener(this);
            base.Release();            
        }

        /// <summary>
        /// Refresh releases the request, then rebuilds and reissues the
        /// request with the current view.
        /// </summary>
        public override void Refresh()
        {
            // APIConnected returns without issuing a request when the data source is not
            // Connected, so Refresh can leave the link with no request.
            DisposeRequest();
            APIConnected();
        }

        public void APIDisconnected()
        {
            // Only the request is dropped; the link stays registered, so a reconnect runs
            // APIConnected and issues a new request.
            DisposeRequest();            
        }
    }
}
