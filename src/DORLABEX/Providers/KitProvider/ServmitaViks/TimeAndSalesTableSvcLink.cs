/*
 * Serves a time-and-sales or tick table request and rebuilds it each time the kit connects. The
 * constructor registers the link as a connection listener. KitConnected releases any earlier
 * record and checks entitlements and the client ID. It then groups the requested fields by
 * upper-cased symbol, picks tick or big-trade mode from View, creates one aggregate record and
 * subscribes to its field and status events. Field changes flush the info or reply builders, and
 * an error status becomes the link error. Disconnect and Release unsubscribe and drop the record's
 * reference, and Release also stops connection callbacks.
 */
using DalleZo.Avalanche.RecordSuite;
using DORLABEX.Base;
using DORLABEX.Base.TimeAndSales;
using DalleZo.Avalanche;
using CU.ShMem;
using System;
using System.Collections.Generic;
using DORLABEX.Base.TimeSeries;
using CommonUtility;
using DalleZo.Avalanche.HistoricRecord;
using CU;
using DalleZo.Avalanche.TimeSeriesSuite;
using System.Linq;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Expressions;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    public class TimeAndSalesTableSvcLink : TimeAndSalesTableSvcLinkBase,
        KitListener
    {
        /// <summary>
        /// The one aggregate record for the current connection. It is null before the first
        /// connect, after a disconnect or Release, and when an entitlement check fails.
        /// </summary>
        private Record myRecord;

        public TimeAndSalesTableSvcLink(NodeSvcLink link) : base(link)
        {
            // Registering makes the provider call KitConnected and KitDisconnected on this link,
            // and Release removes the registration again.
            KitProvider.Instance.AddListener(this);
        }

        public void KitConnected()
        {
            IConnectionStatus connectionStatus = KitProvider.Instance.Kit;

            // The previous connection's record is released first, so a reconnect does not leave
            // two records feeding the same reply.
            DisposeRecords();

            if (!EnablementsHandler.Instance.AllowTimeAndSales)
            {
                SetError("Not entitled for Time&Sales");
                return;
            }

            // Only case and surrounding whitespace are normalized, so " Python " becomes "python".
            string clientId = RqView.Base.ClientID.Value?.Trim().ToLowerInvariant() ?? null;

            if (!string.IsNullOrWhiteSpace(clientId))
            {
                // Any non-blank client ID other than "python" is rejected, and "python" is
                // rejected unless AllowPython is set. A null or blank ID passes.
                if (clientId == "python" && !EnablementsHandler.Instance.AllowPython ||
                    clientId != "python")
                {
                    SetError("Not entitled for " + clientId);
                    return;
                }
            }


            // Duplicate symbols merge case-insensitively, and fields keep their first-seen order.
            // For example, symbols [ibm, IBM] with fields [[Last], [last, Bid]] give IBM -> [LAST,
            // BID].
            Dictionary<string, List<string>> symbolNameToFields = new Dictionary<string, List<string>>();
            for (uint i = 0; i < RqView.SymbolList.Count; i++)
            {
                string symbolName = RqView.SymbolList.GetStringAt(i).ToUpperInvariant();

                List<string> fields = new List<string>();
                if (symbolNameToFields.ContainsKey(symbolName))
                {
                    fields = symbolNameToFields[symbolName];
                }
                else
                {
                    symbolNameToFields[symbolName] = fields;
                }

                {
                    // SymbolFieldsList is indexed in step with SymbolList, so view i holds the
                    // fields for symbol i.
                    TStringArrayView symbolFields = RqView.SymbolFieldsList.GetViewAt(i);
                    for (uint j = 0; j < symbolFields.Count; j++)
                    {
                        string fieldAlias = symbolFields.GetStringAt(j).ToUpperInvariant();
                        if (!fields.Contains(fieldAlias))
                        {
                            fields.Add(fieldAlias);
                        }
                    }
                }
            }


            bool bigTrade = false;
            bool isTick = false;
            // LONG and TRUE both select big-trade mode and TICK selects the tick record. SHORT and
            // any unlisted value leave both flags false.
            switch (RqView.View.Value.ToUpper())
            {
                case "LONG":
                    bigTrade = true;
                    break;
                case "TICK":
                    isTick = true;
                    break;
                case "TRUE":
                    bigTrade = true;
                    break;
                case "SHORT":
                    break;
            }

            // The replacements are case-sensitive and run in order, so "30MIN" becomes "30m", "2H"
            // becomes "2h" and "10SEC" becomes "10s".
            string start = RqView.Start.Value.Replace("MIN", "m").Replace("H", "h").Replace("SEC", "s");

            if (isTick)
            {
                // Tick mode uses the time-series facet and passes none of the price, size, value,
                // broker, type or condition filters, nor the client ID.
                myRecord = new TickAggregateRecord(
                    connectionStatus as TimeSeriesFacet,
                    symbolNameToFields,
                    start,
                    RqView.End.Value,
                    RqView.Count.Value,
                    ReplyBuilder,
                    InfoBuilder);
            }
            else
                myRecord = new TimeAndSalesAggregateRecord(
                    connectionStatus as TimeAndSalesFacet,
                    symbolNameToFields,
                    start,
                    RqView.End.Value,
                    RqView.Count.Value,
                    RqView.PriceFilter.Value,
                    RqView.SizeFilter.Value,
                    RqView.ValueFilter.Value,
                    RqView.BrokerID.Value,
                    ParamsConversionUtility.TickTypeFilterFromInt(RqView.TypeFilter.Value),
                    bigTrade,
                    RqView.ConditionsFilter.Value,
                    RqView.ConditionsLogic.Value,
                    RqView.Base.ClientID.Value,
                    ReplyBuilder,
                    InfoBuilder);


            // Handlers are attached only after the record is constructed, so any event raised
            // during construction is not seen here.
            myRecord.StatusChangedEvent += OnRecord_StatusChanged;

            myRecord.FieldsChangedEvent += OnRecord_FieldsChanged;
        }



        /// <summary>
        /// A progress change flushes info and a table change flushes the reply. One event can do
        /// both, and info goes first.
        /// </summary>
        private void OnRecord_FieldsChanged(Record record, RecordField[] changedFields)
        {
            bool bProgress = Array.IndexOf(changedFields, HistoricSnapshotRTDRecord.FHProgressRecord) >= 0;
            bool bTable = Array.IndexOf(changedFields, HistoricSnapshotRTDRecord.FHDataTable) >= 0;

            if (bProgress)
            {
                FlushInfo();
            }

            if (bTable)
            {
                FlushReply();
            }
        }

        private void OnRecord_StatusChanged(StatusSource source)
        {
            // Status from any source other than the current record is ignored.
            if (!ReferenceEquals(source, myRecord))
                return;

            if (myRecord.StatusCode == StatusCode.Error)
            {
                SetError(source.StatusDescription.ToString());
            }
        }

        public void KitDisconnected()
        {
            DisposeRecords();
        }

        /// <summary>
        /// Handlers are detached before the reference is released, and the field is nulled so that
        /// a second call does nothing.
        /// </summary>
        private void DisposeRecords()
        {
            if (myRecord != null)
            {
                myRecord.FieldsChangedEvent -= OnRecord_FieldsChanged;

                myRecord.StatusChangedEvent -= OnRecord_StatusChanged;
                myRecord.DecrementRefCount();
                myRecord = null;
            }

        }

        /// <summary>
        /// The record is released and callbacks are stopped before the base class finishes its own
        /// release.
        /// </summary>
        public override void Release()
        {
            DisposeRecords();

            KitProvider.Instance.RemoveListener(this);

            base.Release();
        }
    }
}
