/*
 * Fetches time and sales or tick history for one or more symbol fields and exposes it as a
 * shared-memory record. Initialize parses the function parameters, builds an aggregate record and
 * subscribes to its field changes. Each change carries a JSON snapshot, which is parsed into
 * progress counters, a time line and one row of values per time line point. Bad parameters, error
 * snapshots and parse failures set an error status. Event handling and disposal are moved onto the
 * provider node's thread when called from another thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.TimeAndSales;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Processors;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Core;
using DalleZo.Avalanche;
using DalleZo.Avalanche.HistoricRecord;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using fastJSON;

namespace DORLABEX.Clients.Kit.Responses
{
    public class TimeAndSalesResponse : Response<TimeAndSalesRequest, IKitConnector, TTimeAndSales>
    {
        /// <summary>
        /// Key under which each row stores its time line entry, next to the requested field values.
        /// </summary>
        public const string HK_TIME_LINE = "TimeLine";

        internal TimeAndSalesResponse(TimeAndSalesRequest request, IKitConnector dp)
            : base(request, dp)
        {
        }

        protected override void Initialize(IKitConnector dp, out TTimeAndSales value, out IDLStatus status)
        {
            // The value starts null and the status starts busy; data arrives later through
            // FieldsChangedEvent.
            value = null;
            status = new BusyStatus();
            GetRtdTimeAndSalesLink((BusyStatus)status, base.Request.GetFnParams().ToArray(), base.Connector.GetKit());
        }

        private void GetRtdTimeAndSalesLink(BusyStatus status, string[] fnParams, DalleZo.Avalanche.KitSupport.Kit kit)
        {
            // Parameter 0 is the mode and parameter 1 the symbol list. Each validation failure
            // sets an error and notifies straight away.
            if (fnParams.Length < 2)
            {
                status.SetError("Expected at least 2 parameters");
                OnStatusChanged();
                return;
            }

            if (fnParams[1].Trim() == "")
            {
                status.SetError("Missing Symbol Name");
                OnStatusChanged();
                return;
            }

            bool isLong = false;
            bool isTick = false;
            string mode = fnParams[0].ToUpper();
            // The mode is compared in upper case: LONG or TRUE selects the long form, TICK selects
            // tick aggregation, and anything else gives the default short form.
            if (mode == "LONG" || mode == "TRUE")
            {
                isLong = true;
            }
            else if (mode == "TICK")
            {
                isTick = true;
            }

            // Entries are separated by //, then trimmed and uppercased; each must have the form
            // symbol.field.
            string[] entries = fnParams[1].Split(new string[1] { "//" }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, List<string>> symbolsWithFields = new Dictionary<string, List<string>>();
            string[] upperEntries = entries.Select((string x) => x.Trim().ToUpper()).ToArray();
            foreach (string entry in upperEntries)
            {
                int fieldDot = -1;
                bool quoted = entry.Trim().StartsWith("'");
                // Unquoted entries split at the last dot, so "ABC.LAST" gives symbol "ABC" and
                // field "LAST". A quoted symbol may contain dots: for "'X.Y'.BID" the closing
                // quote is at index 4, the dot must be at 5, and the symbol keeps its quotes as
                // "'X.Y'".
                int splitSearchStart = ((!quoted) ? entry.LastIndexOf('.') : entry.IndexOf('\'', 1));
                if (splitSearchStart >= 0)
                {
                    fieldDot = entry.IndexOf('.', splitSearchStart);
                }

                // Entries without a dot, and quoted entries whose dot does not directly follow the
                // closing quote, are skipped without an error.
                if (fieldDot < 0 || (quoted && fieldDot != splitSearchStart + 1))
                {
                    continue;
                }

                string symbol = entry.Substring(0, fieldDot);
                string field = entry.Substring(fieldDot + 1);
                List<string> fields = new List<string>();
                // Repeated symbols share one field list, and a field already in the list is not
                // added again.
                if (symbolsWithFields.ContainsKey(symbol))
                {
                    fields = symbolsWithFields[symbol];
                }
                else
                {
                    symbolsWithFields[symbol] = fields;
                }

                if (!fields.Contains(field))
                {
                    fields.Add(field);
                }
            }

            // If every entry was skipped, the request fails.
            if (symbolsWithFields.Keys.Count == 0)
            {
                status.SetError("<*Error*>Found no valid symbols");
                OnStatusChanged();
                return;
            }

            string interval = ((fnParams.Length > 2) ? fnParams[2].Trim() : "");
            // Only uppercase unit names are mapped, since the parameter is not uppercased first:
            // "5MIN" becomes "5m", "1H" becomes "1h" and "30SEC" becomes "30s".
            interval = interval.Replace("MIN", "m").Replace("H", "h").Replace("SEC", "s");
            string startDate = ((fnParams.Length > 3) ? fnParams[3].Trim() : "");
            string endDate = ((fnParams.Length > 4) ? fnParams[4].Trim() : "");
            // Optional parameters 5 to 8 become empty strings when they are missing or blank.
            string marketDelay = ((fnParams.Length > 5 && !string.IsNullOrWhiteSpace(fnParams[5])) ? fnParams[5].Trim() : "");
            string noTradeFilter = ((fnParams.Length > 6 && !string.IsNullOrWhiteSpace(fnParams[6])) ? fnParams[6].Trim() : "");
            string tradeFilter = ((fnParams.Length > 7 && !string.IsNullOrWhiteSpace(fnParams[7])) ? fnParams[7].Trim() : "");
            string extra = ((fnParams.Length > 8 && !string.IsNullOrWhiteSpace(fnParams[8])) ? fnParams[8].Trim() : "");
            int filterType = 0;
            // A filter type that is present but not an integer stops the request; when it is
            // absent, it stays 0.
            if (fnParams.Length > 9)
            {
                int result = -1;
                if (int.TryParse(fnParams[9].Trim(), out result))
                {
                    filterType = result;
                }
                else
                {
                    status.SetError("Invalid T&S filter type");
                    OnStatusChanged();
                    return;
                }
            }

            string legArgumentsDef = ((fnParams.Length > 10 && !string.IsNullOrWhiteSpace(fnParams[10])) ? fnParams[10].Trim() : "");
            string strategyName = ((fnParams.Length > 11) ? fnParams[11].Trim() : "");
            string engine = ((fnParams.Length > 12 && !string.IsNullOrWhiteSpace(fnParams[12])) ? fnParams[12].Trim() : "");
            // Asking for the python engine requires the Python enablement.
            if (engine == "python" && !EnablementsHandler.Instance.AllowPython)
            {
                status.SetError("<*Error*>Not Entitled for Python");
                OnStatusChanged();
                return;
            }

            HistoricRTDRecordFactory.InitializeIfNeeded(kit);
            Record record = null;
            // With fewer than six parameters the shorter constructor is used, and the delay,
            // filter, leg, strategy and engine values are not passed.
            if (!isTick)
            {
                record = ((fnParams.Length < 6) ? new TimeAndSalesAggregateRecord(kit as TimeAndSalesFacet, symbolsWithFields, interval, startDate, endDate, isLong) : new TimeAndSalesAggregateRecord(kit as TimeAndSalesFacet, symbolsWithFields, interval, startDate, endDate, marketDelay, tradeFilter, noTradeFilter, extra, (ETimeAndSalesTickTypeFilter)filterType, isLong, legArgumentsDef, strategyName, engine));
            }
            else
            {
                record = new TickAggregateRecord(kit as TimeSeriesFacet, symbolsWithFields, interval, startDate, endDate);
            }

            // After subscribing, the handler is called once with all current fields, so a snapshot
            // already in the record is applied without waiting for a change.
            record.FieldsChangedEvent += FieldsChangedEvent;
            _record = record;
            FieldsChangedEvent(_record, _record.GetFields());
        }

        private void FieldsChangedEvent(Record record, RecordField[] changedFields)
        {
            // Calls from another thread are sent again to the provider node and handled there.
            // Only a non-empty JSON snapshot updates the value.
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(delegate
                {
                    FieldsChangedEvent(record, changedFields);
                });
            }
            else if (record.ReadField(DalleZo.Avalanche.HistoricSnapshotRTDRecord.JsonSnapshot) is string response && !string.IsNullOrEmpty(response))
            {
                UpdateResponseValue(response);
                OnStatusChanged();
            }
        }

        private void UpdateResponseValue(string response)
        {
            // A snapshot that starts with the error marker uses the text after its 9 characters as
            // the error message.
            if (response.StartsWith("<*Error*>"))
            {
                ((BusyStatus)base.Status).SetError(response.Substring(9));
                OnStatusChanged();
                return;
            }

            try
            {
                // The record is created on the first snapshot and reused afterwards. IsDone stays
                // false until a snapshot with a time line has been fully copied.
                TTimeAndSales timeAndSales = Value ?? (Value = SMValueFactory.Instance.ConstructRecord<TTimeAndSales>());
                timeAndSales.IsDone.Set(false);
                TimeAndSalesJSONRecord timeAndSalesJSONRecord = JSON.Instance.ToObject(response, typeof(TimeAndSalesJSONRecord)) as TimeAndSalesJSONRecord;
                string warning = timeAndSalesJSONRecord.Warning;
                if (warning != null)
                {
                    timeAndSales.Warning.Set(warning);
                }

                TimeAndSalesJSONProgress progress = timeAndSalesJSONRecord.Progress;
                if (progress != null)
                {
                    timeAndSales.Downloaded.Set(progress.Downloaded);
                    timeAndSales.Unfiltered.Set(progress.Unfiltered);
                    timeAndSales.CurrentProgress.Set(progress.CurrentProgress);
                    timeAndSales.TotalProgress.Set(progress.TotalProgress);
                }


                List<string> timeLine = timeAndSalesJSONRecord.TimeLine;
                if (timeLine != null)
                {
                    List<string> notEntSymbols = timeAndSalesJSONRecord.NotEntSymbols;
                    // The not-entitled symbols are replaced only when the snapshot lists them.
                    if (notEntSymbols != null)
                    {
                        timeAndSales.NotEntSymbols.Clear();
                        timeAndSales.NotEntSymbols.AppendRange(notEntSymbols);
                    }


                    timeAndSales.TimeLine.Clear();
                    timeAndSales.TimeLine.AppendRange(timeLine);
                    Dictionary<string, ArrayList> values = timeAndSalesJSONRecord.Values;
                    Dictionary<string, ArrayList>.KeyCollection keys = values.Keys;
                    timeAndSales.Values.RemoveAll();
                    // Each time line point becomes one row holding the time and, for every value
                    // key, the element at the same index. A value list shorter than the time line
                    // throws, and this is reported as a JSON parsing error.
                    for (int i = 0; i < timeLine.Count; i++)
                    {
                        TVarRecord tVarRecord = SMValueFactory.Instance.ConstructVarRecord();
                        tVarRecord.Set(HK_TIME_LINE, FlatHandle.AllocString(timeLine[i]));
                        foreach (string item in keys)
                        {
                            tVarRecord.Set(item, values[item][i].GetFlatHandle());
                        }

                        timeAndSales.Values.Append(tVarRecord);
                    }

                    timeAndSales.IsDone.Set(true);
                }

                ((BusyStatus)base.Status).SetOK();
            }
            catch (Exception ex)
            {
                ((BusyStatus)base.Status).SetError("Exception thrown during JSON parsing: " + ex.Message);
                OnStatusChanged();
            }
        }

        /// <summary>
        /// The record whose change events feed this response; it is kept so that Dispose can
        /// unsubscribe.
        /// </summary>
        private volatile Record _record;
        private volatile bool _disposedValue;

        protected override void Dispose(bool disposing)
        {
            // Disposal also runs on the provider node's thread. Unsubscribing happens only once
            // and only when disposing managed state, while the base dispose runs on every call.
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(delegate { Dispose(disposing); });
            }
            else
            {
                if (!_disposedValue)
                {
                    if (disposing)
                    {
                        Record record = _record;
                        if (record != null)
                            record.FieldsChangedEvent -= FieldsChangedEvent;
                    }

                    _disposedValue = true;
                }

                base.Dispose(disposing);
            }
        }
    }
}
