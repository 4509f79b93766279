/*
 * Replies with the number of bar times in a historic timeline. Each connected-kit notification
 * drops any earlier record, checks the time-series entitlement, reduces the symbol list to plain
 * items, parses aggregation, decorators and time range, and, if the bar count is allowed, requests
 * a time record from the factory. Field events then reply with a count once data is ready, or with
 * progress info before that, and status events turn an error status into an error reply. The
 * myRecord field is the state these paths share, and DisposeRecord must release it before a new
 * request, on disconnect and on release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base.TimeSeries;
using DalleZo.Avalanche;
using DalleZo.Avalanche.HistoricRecord;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    /// <summary>
    /// Replies with the number of bar times in the timeline and reports loading progress until data
    /// is ready.
    /// </summary>
    public class TimeSeriesTimelineLengthSvcLink : TimeSeriesTimelineLengthSvcLinkBase, KitListener
    {
        /// <summary>
        /// The record currently subscribed to, or null; the event handlers compare their source
        /// against it to ignore records that were already replaced.
        /// </summary>
        private Record myRecord;

        public TimeSeriesTimelineLengthSvcLink(NodeSvcLink link) : base(link)
        {
            KitProvider.Instance.AddListener(this);
        }
        public void KitConnected()
        {
            // With any other connection status the call does nothing and an existing record is
            // kept.
            if (KitProvider.Instance.Kit.ConnectionStatus == CommonUtility.EConnectionStatus.Connected)
            {
                // Releases the record of an earlier connection before any early return below, so a
                // failed check leaves no subscription behind.
                DisposeRecord();

                if (!EnablementsHandler.Instance.AllowTimeSeries)
                {
                    SetError("Not entitled for Time Series");
                    return;
                }

                string symbolsParameter;
                // No column selection parsing happens in this handler, so the factory always
                // receives null selections.
                Dictionary<string, HashSet<string>> selections = null;
                var symbols = RqView.SymbolList.Value;
                // Unlike the cell handler, a null symbol list is not checked here.
                if (symbols.StartsWith("="))
                {
                    SetError("Unexpected expression");
				}
				symbolsParameter = symbols.Trim();
                var items = symbolsParameter.Split(new[] { ';' });
                // Each ';'-separated entry is reduced to its item part; empty entries, as in
                // "A;;B", are not removed by this split and are passed through as well.
                symbolsParameter = string.Join(";", items.Select(item => new ItemWithUnitOfMeasure(item).item).ToList());

                var fieldSet = "BarTime";
				RecordField field = null;

                // The field value found is not used; only its existence is required.
                if ((field = RecordFieldSet.MasterSet.FindByRtdName(fieldSet)) == null)
                {
                    SetError("Field " + fieldSet + " not found");
                    return;
                }

                Aggregation aggregation;
                EFillOption? fillOption;
                string[] aggregationParts;
                // Splits the aggregation text into the aggregation, an optional fill option and
                // leftover parts that feed the decorator parsing below.
                TimeSeriesHelpers.parseAggregation(RqView.Aggregation.Value, out aggregation, out fillOption, out aggregationParts);

                TimeOfDayRange timeOfDayRange;
                DayOfWeekMask dayOfWeekMask;
                TimelineSpec timelineSpec;
                MonthMask monthMask;
                TimeSeriesHelpers.parseAggDecorators(aggregationParts, symbolsParameter, out timeOfDayRange, out dayOfWeekMask, out monthMask, out timelineSpec);

                // Intraday bars get the full day when no time-of-day range was parsed, unless the
                // fill option is None.
                if ((aggregation.IsIntraday) && timeOfDayRange == null && fillOption != EFillOption.None)
                {
                    timeOfDayRange = TimeOfDayRange.FULL;
                }

                TimeRangeSpec timeRangeSpec;
                if (!TimeSeriesHelpers.parseTimeRange(RqView.TimeRange.Value, aggregation, out timeRangeSpec))
                {
                    SetError("Invalid time range");
                    return;
                }

                // Length does not depend on the index or the time reference type, so both are left
                // empty.
                int? push = null;
				string timeRefType = "";
				HistoricRTDRecordFactory.InitializeIfNeeded(KitProvider.Instance.Kit as DalleZo.Avalanche.KitSupport.Kit);
                bool allow_null = false;
                // The bar count is checked before any record is created, so a rejected range
                // subscribes to nothing.
                if (TimeSeriesHelpers.IsValidNumberOfBars(timeRangeSpec, aggregation, timeOfDayRange, dayOfWeekMask, monthMask))
                {
                    myRecord = HistoricRTDRecordFactory.Instance.GetHistoricTimeRecordFor(symbolsParameter, aggregation, fillOption, dayOfWeekMask, timeOfDayRange, monthMask, timeRefType, timelineSpec, timeRangeSpec, push, allow_null, selections);
                    // These handlers are removed in DisposeRecord, which must mirror every
                    // subscription added here.
                    myRecord.FieldsChangedEvent += OnRecordFieldsChanged;
                    myRecord.StatusChangedEvent += OnRecordStatusChanged;
                    // Sends the current count or progress at once instead of waiting for the first
                    // event; passing null works because the handler never reads changedFields.
                    OnRecordFieldsChanged(myRecord, null);

                } else
                {
                    SetError("Too many bars requested.");
                    return;
                }
            }
        }

        private void OnRecordStatusChanged(DalleZo.Avalanche.StatusSource source)
        {
            if (source != myRecord) return;

            if (myRecord.StatusCode == StatusCode.Error)
                SetError(myRecord.StatusDescription.ToString());
        }

        private void OnRecordFieldsChanged(Record record, RecordField[] changedFields)
        {
            if (record != myRecord) return;
            // Any other record type produces no reply or progress at all.
            var timeValueRecord = myRecord as HistoricTimeRTDRecord;
            if (timeValueRecord == null) { return; }
            // Until the data is ready only progress info is sent, never a count.
            if (timeValueRecord.DataReady)
            {
                // The reply is just the count, so a timeline holding 250 bar times replies 250.
                ReplyBuilder.Set(timeValueRecord.DateTimes.Count);
                FlushReply();
            }
            else
            {
                string progressMessage = timeValueRecord.ProgressMessage;
                if (!string.IsNullOrWhiteSpace(progressMessage))
                {
                    // Progress text is split on '|'; fields 1 to 3 are integers and field 4 the
                    // message, while field 0 is ignored.
                    string[] split = progressMessage.Split(new char[] { '|' });
                    // Shorter messages are skipped; a non-numeric field makes int.Parse throw.
                    if (split.Length >= 5)
                    {
                        int total = int.Parse(split[1]);
                        int current = int.Parse(split[2]);
						int minRows = int.Parse(split[3]);
                        string message = split[4];

                        // For "x|100|40|10|Loading" this sets Total 100, Current 40, MinRows 10
                        // and Message "Loading"; fields beyond the fifth are ignored.
                        InfoBuilder.Set((TStringParam)"Total", new TScalar<int>(total));
                        InfoBuilder.Set((TStringParam)"Current", new TScalar<int>(current));
                        InfoBuilder.Set((TStringParam)"MinRows", new TScalar<int>(minRows));
                        InfoBuilder.Set((TStringParam)"Message", (FlatHandle)message);

                        FlushInfo();
                    }
                }
            }
        }

        private void DisposeRecord()
        {
            if (null != myRecord)
            {
                myRecord.FieldsChangedEvent -= OnRecordFieldsChanged;
                myRecord.StatusChangedEvent -= OnRecordStatusChanged;

                myRecord.DecrementRefCount();
                myRecord = null;
            }
        }

        public void KitDisconnected()
        {
            // Unlike the cell handler, disconnection sets no error and the last reply stays in
            // place.
            DisposeRecord();
        }

        public override void Release()
        {
            // The record is released first, then the kit listener, and only then the base class.
            DisposeRecord();
            KitProvider.Instance.RemoveListener(this);
            base.Release();
        }
    }
}
