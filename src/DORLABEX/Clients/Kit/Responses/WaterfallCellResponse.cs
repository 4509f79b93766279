/*
 * Serves one waterfall cell. Initialize checks entitlement, symbols and field, builds a
 * time-and-sales filter and gets a waterfall record for the symbols and row. It then subscribes to
 * the record's field changes, pushing the field's value into Value and raising OnStatusChanged
 * when that value appears or changes. The handler and Dispose rerun themselves on the ProviderNode
 * thread when called from another thread.
 */
using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.Core;
using DORLABEX.Common;
using DORLABEX.Common.Processors;
using System;

using System.Linq;

using static DORLABEX.Common.Extensions;

using DORLABEX.Common.DLValues;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Waterfall;
using CommonUtility;
using DORLABEX.Clients.Kit.Statuses;

namespace DORLABEX.Clients.Kit.Responses
{
    public class WaterfallCellResponse : Response<WaterfallCellRequest, IKitConnector, IFlatObject>
    {
        /// <summary>
        /// Set in Initialize and read by the event handler and Dispose.
        /// </summary>
        private volatile Record _record;
        private volatile RecordField _field;
        internal WaterfallCellResponse(WaterfallCellRequest request, IKitConnector dp) : base(request, dp) { }

        /// <summary>
        /// Each failure path sets an error status, raises OnStatusChanged and returns with Value
        /// still null, without requesting a record.
        /// </summary>
        protected override void Initialize(IKitConnector dp, out IFlatObject value, out IDLStatus status)
        {
            value = null;
            if (!EnablementsHandler.Instance.AllowWaterfall)
            {
                var notEntitledStatus = new SourceStatus(null);
                notEntitledStatus.SetError("Not Entitled for Waterfall");
                status = notEntitledStatus;
                OnStatusChanged();
                return;
            }

            var symbols = Request.Symbols;
            if (symbols == null || symbols.FirstOrDefault() == null)
            {
                var missingSymbolStatus = new SourceStatus(null);
                missingSymbolStatus.SetError("Missing Symbol Name");
                status = missingSymbolStatus;
                OnStatusChanged();
                return;
            }
            _field = WaterfallFields.GetFieldByName(Request.Field);
            if (_field == null)
            {
                var invalidFieldStatus = new SourceStatus(null);
                invalidFieldStatus.SetError("Invalid field name");
                status = invalidFieldStatus;
                OnStatusChanged();
                return;
            }
            var tokens = symbols.Select(x => new SymbolName(x)).ToArray();
            WaterfallRecordFactory.InitializeIfNeeded(Connector.GetKit().ParentKit);
            TimeAndSalesFilter timeAndSalesFilter = new TimeAndSalesFilter();
            timeAndSalesFilter.TickTypeFilter = (CommonUtility.ETimeAndSalesTickTypeFilter)Request.TypeFilter;
            // For example, "'>100'" becomes ">100".
            timeAndSalesFilter.PriceFilter = RemoveQuotes(Request.PriceFilter);
            timeAndSalesFilter.SizeFilter = RemoveQuotes(Request.SizeFilter);
            timeAndSalesFilter.ValueFilter = RemoveQuotes(Request.ValueFilter);
            timeAndSalesFilter.BrokerIDFilter = RemoveQuotes(Request.BrokerIDFilter);
            timeAndSalesFilter.ConditionsFilter = string.Join(",", Request.ConditionsFilter ?? Enumerable.Empty<string>());
            timeAndSalesFilter.ConditionsLogic = Request.ConditionsLogic;
            _record = WaterfallRecordFactory.Instance.GetWaterfallRecordFor(tokens, Request.Row, timeAndSalesFilter);
            // Status wraps the record even when it is null, but only a non-null record is
            // subscribed.
            status = new SourceStatus(_record);
            if (_record != null)
            {
                _record.FieldsChangedEvent += FieldsChangedEvent;
                // Runs the handler once with all fields so that a value already present is
                // published at once.
                FieldsChangedEvent(_record, _record.GetFields ());
            }
        }

        /// <summary>
        /// Removes one enclosing pair of single quotes; null, blank or unquoted values are returned
        /// unchanged.
        /// </summary>
        private string RemoveQuotes(string value)
        {
            if (!string.IsNullOrWhiteSpace(value) && value.StartsWith("'") && value.EndsWith("'"))
                return value.Substring(1, value.Length - 2);
            else return value;
        }

        private void FieldsChangedEvent(Record record, RecordField[] changedFields)
        {
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(() => FieldsChangedEvent(record, changedFields));
            }
            else
                if (changedFields?.Contains(_field) == true)
            {
                // While this error stands, only the status is raised again and the field is not
                // read.
                if (Status.IsError && "symbol limit reached".Equals(Status.StatusText, StringComparison.OrdinalIgnoreCase))
                {
                    OnStatusChanged();
                    return;
                }
                var newValue = _record.ReadField(_field);
                // The first non-null reading creates the scalar Value; after that, the status is
                // raised only when Set returns true.
                if (Value == null)
                {
                    if (newValue != null)
                    {
                        Value = SMValueFactory.Instance.ConstructScalar(newValue);
                        OnStatusChanged();
                    }
                }
                else if (Value.Set(newValue))
                    OnStatusChanged();
            }
        }
        volatile bool _disposedValue;
        /// <summary>
        /// _disposedValue limits the unsubscribe and the ref-count release to one call, but
        /// base.Dispose runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(() => Dispose(disposing));
                return;
            }
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // A local copy makes the unsubscribe and DecrementRefCount act on the same
                    // record.
                    var record = _record;
                    if (record != null)
                    {
                        record.FieldsChangedEvent -= FieldsChangedEvent;
                        record.DecrementRefCount();
                    }
                }

                _disposedValue = true;
            }
            base.Dispose(disposing);
        }
    }
}
