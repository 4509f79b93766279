/*
 * Resolves one time-series value for a symbol and field and keeps a single-value reply current.
 * The constructor rejects a blank symbol before it registers for connection callbacks. On each
 * Connected callback it parses the field and its unit-of-measure postfixes and validates them. It
 * converts the interval, fill, time-of-day, day and month settings into history parameters and has
 * SymbolWithUoM create the historic record. It then reads a value at once unless the record is
 * still downloading. SetValue runs on connect and on every field change. It turns library value
 * types into doubles or dates, turns undefined values into null and sends the reply.
 */
using CommonUtility;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.TimeSeries;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.HistoricRecord;
using DalleZo.Avalanche.PlugIn;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using ValueHelpers = DORLABEX.Providers.KitProvider.ValueHelpers;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    public class TimeSeriesCellSvcLink : TimeSeriesCellSvcLinkBase,
        KitListener
    {
        /// <summary>
        /// Forces the first SetValue result to be sent whatever ReplyBuilder.IsValue reports.
        /// </summary>
        private bool myFirstReplySent = false;
        private Record myRecord;

        /// <summary>
        /// myRecordField is read from most records, while myUoMRecordField is used when the record
        /// is a HistoricRTDRecord.
        /// </summary>
        private RecordField myRecordField;
        private FieldWithUoM myUoMRecordField;


        public TimeSeriesCellSvcLink(NodeSvcLink link) : base(link)
        {
            // With a blank symbol the error is set and registration is skipped, so this link never
            // gets connection callbacks.
            if (string.IsNullOrWhiteSpace(RqView.Symbol.Value))
            {
                SetError("Missing Symbol Name");
                return;
            }
            KitProvider.Instance.AddListener(this);
        }

        public void KitConnected()
        {
            IConnectionStatus connectionStatus = KitProvider.Instance.Kit;

            // Callbacks arriving while the kit is not Connected are ignored, and any existing
            // record stays in place.
            if (connectionStatus.ConnectionStatus != EConnectionStatus.Connected) return;

            DisposeRecord();

            if (!EnablementsHandler.Instance.AllowTimeSeries)
            {
                SetError("Not entitled for Time Series");
                return;
            }

            string symName = RqView.Symbol.Value;

            // Names that start with "=" are expressions and keep their whitespace; plain symbols
            // are trimmed.
            bool isExpression = symName.StartsWith("=");
            if (!isExpression)
            {
                symName = symName.Trim();
            }

            // Convert to FS name (it was converted before to string for avalanche, but the name might contain / such as the mRics contract name)
            SymbolName symbolName = new SymbolName(symName);


            // Get the field. 
            string fStr = RqView.Field.Value;
            // A blank field falls back to LAST.
            if (string.IsNullOrWhiteSpace(fStr))
            {
                fStr = "LAST";
            }

            HashSet<string> requsetedCurrencies = new HashSet<string>();
            HashSet<string> requsetedUnits = new HashSet<string>();

            // FieldWithUoM splits the field text into a record field plus optional currency and
            // unit postfixes. A false status aborts before any record is built.
            FieldWithUoM uomRecordField = new FieldWithUoM(fStr, true);
            if (!uomRecordField.status)
            {
                SetError("Error in unit of measure");
                return;
            }
            
            // Whether the field is an analytics field is passed to SymbolWithUoM together with the
            // requested currencies.
            bool haveExpressionField = RecordAnalyticsManager.Instance.IsAnalyticsRecordField(uomRecordField.recordField);

            if (uomRecordField.hasPostfixCurrency)
            {
                requsetedCurrencies.Add(uomRecordField.postfixCurrency);
            }

            if (uomRecordField.hasPostfixUnit)
            {
                requsetedUnits.Add(uomRecordField.postfixUnit);
            }

            string sym = RqView.Symbol.Value;

            bool defaultRealTime = false;

            // The symbol wrapper is built from the possibly trimmed name before the item and field
            // checks below run.
            SymbolWithUoM symbolWithUnit = new SymbolWithUoM(symName, connectionStatus as DalleZo.Avalanche.KitSupport.Kit, defaultRealTime, haveExpressionField, requsetedCurrencies);
            


            if (uomRecordField.item == "")
            {
                SetError("Missing Field Name");
                return;
            }

            // An unknown field is accepted only for expressions, in which case myRecordField stays
            // null.
            if (uomRecordField.recordField == null && !isExpression)
            {
                SetError("Field " + uomRecordField.item + " not found");
                return;
            }

            myRecordField = uomRecordField.recordField;
            myUoMRecordField = uomRecordField;


            Aggregation aggregation;
            // A failed interval conversion throws, and its message becomes the link error.
            try
            {
                aggregation = ParamsConversionUtility.AggregationFromEAggregation(
                                RqView.Interval.Value,
                                RqView.IntervalCount.Value);
            }
            catch (Exception ex)
            {
                SetError(ex.Message);
                return;
            }

            EFillOption fillOption = ParamsConversionUtility.EFillOptionFromEFill(RqView.Fill.Value);

            TimeOfDayRange timeOfDayRange = null;
            {
                var rangeStr = RqView.TimeOfDayRange.Value;
                // A non-empty range string R is parsed as R + "L" unless it already ends in "l" or
                // "L". An empty string leaves timeOfDayRange null.
                if (!string.IsNullOrEmpty(rangeStr) && !rangeStr.EndsWith("L", StringComparison.InvariantCultureIgnoreCase))
                    rangeStr += "L";
                if (!string.IsNullOrEmpty(rangeStr))
                    ParamsConversionUtility.ParseTimeOfDayRange(rangeStr, out timeOfDayRange);
            }

            DayOfWeekMask dayFilter = ParamsConversionUtility.DayOfWeekMaskFromString(RqView.DayFilter.Value);
            // A null month filter means no month mask is applied.
            MonthMask monthFilter = RqView.MonthFilter.IsNull ? null : new MonthMask(RqView.MonthFilter.Value);

            new TimelineSpec(MergingStrategy.Calendar, ""); ;

            // Intraday and tick-bar requests with a fill option but no range get the FULL
            // time-of-day range.
            if (aggregation.IsIntraday || aggregation.IsTickBar)
            {
                if (timeOfDayRange == null && fillOption != EFillOption.None)
                    timeOfDayRange = TimeOfDayRange.FULL;
            }
            bool isExpressionCalcDependent = aggregation.IsIntraday || aggregation.TickBarType == TickBarType.Volume;
            DateTime effectiveDateTime = Value.UndefinedDateTime;

            // The undefined default is replaced straight away by the requested time.
            effectiveDateTime = RqView.Time.Value;

            SHistoryCurrentParam histCurParam = new SHistoryCurrentParam(
                                null,
                                monthFilter,
                                ParamsConversionUtility.StringFromETimeRefType(RqView.TimeRefType.Value),
                                aggregation,
                                fillOption,
                                dayFilter,
                                timeOfDayRange,
                                effectiveDateTime);



            // The record built here is read back from SymbolWithUoM.Record on the next line.
            symbolWithUnit.CreateHistoricRecord(histCurParam,
                                                uomRecordField,
                                                null);
            myRecord = symbolWithUnit.Record;

            myRecord.FieldsChangedEvent += OnRecordFieldsChanged;
            myRecord.StatusChangedEvent += OnRecordStatusChanged;


            myRecord.ReadField(myRecordField); // scheduling a read


            // While the record is still downloading, the first value arrives later through
            // OnRecordFieldsChanged.
            if (myRecord.StatusCode != StatusCode.Downloading)
            {
                // record might be ready
                SetValue();
            }
            
            
        }

        private void OnRecordStatusChanged(StatusSource source)
        {
            if (!ReferenceEquals(source, myRecord))
                return;

            if (myRecord.StatusCode == StatusCode.Error)
            {
                SetError(source.StatusDescription.ToString());
            }

        }

        /// <summary>
        /// Any field change triggers a full re-read; which fields changed is not examined.
        /// </summary>
        private void OnRecordFieldsChanged(Record record, RecordField[] changedFields)
        {
            SetValue();
        }


        private void SetValue()
        {
            // An error status wins over any value, so nothing is read once the record has failed.
            if (myRecord.StatusCode == StatusCode.Error)
            {
                SetError(myRecord.StatusDescription.ToString());
                return;
            }
            // Only RecordUoM and HistoricIndexedRTDRecord wait for the download to finish. Other
            // record types are read even while they are downloading.
            if (myRecord is RecordUoM ||
                myRecord is HistoricIndexedRTDRecord)
            {
                if (myRecord.StatusCode == StatusCode.Downloading)
                {
                    //Indicates record that still is not ready
                    return;
                }
            }


            object value;
            // HistoricRTDRecord is read through the FieldWithUoM, so its currency and unit
            // postfixes go with the read.
            if (myRecord is HistoricRTDRecord)
            {
                value = ((HistoricRTDRecord) myRecord).ReadField(myUoMRecordField);
            }
            else
            {
                value = myRecord.ReadField(myRecordField);
            }

            // Price, greek and volatility values become doubles and a library Date becomes a
            // CU.Date. Any other type passes through unchanged.
            if (value is Price)
            {
                value = (double)(Price)value;
            }
            else if (value is TGreek)
            {
                value = ((TGreek)value).DoubleValue;
            }
            else if (value is TVolatility)
            {
                value = ((TVolatility)value).DoubleValue;
            }
            else if (value is DalleZo.Utility.Date)
            {
                var d = (DalleZo.Utility.Date) value;
                value = new CU.Date(d.ToDateTime());
            }


            // Undefined sentinel values become null before the reply is compared or set.
            value = ValueHelpers.NullIfInvalid(value);

            // The first call always sends. Later calls send only when ReplyBuilder.IsValue returns
            // false for the new value.
            if (!ReplyBuilder.IsValue(value) || !myFirstReplySent)
            {
                ReplyBuilder.Set(value);
                FlushReply();
                myFirstReplySent = true;
            }
        }

        /// <summary>
        /// Handlers are detached before the reference is released, and the field is nulled so that
        /// a repeat call does nothing.
        /// </summary>
        private void DisposeRecord()
        {
            if (myRecord != null)
            {
                myRecord.FieldsChangedEvent -= OnRecordFieldsChanged;

                myRecord.StatusChangedEvent -= OnRecordStatusChanged;
                myRecord.DecrementRefCount();
                myRecord = null;
            }
        }

        public void KitDisconnected()
        {
            DisposeRecord();
        }



        public override void Release()
        {
            DisposeRecord();

            KitProvider.Instance.RemoveListener(this);

            base.Release();
        }
    }
}
