/*
 * Supplies chart metadata for one symbol from a session's symbol info and from the consumer's
 * active record. The constructor fetches the symbol info and registers a listener. If the info is
 * already valid, it also records that the info arrived and builds a holiday checker. The nested
 * handler does the same when the info turns valid later, then asks the consumer to process
 * sessions. MarkBars flags the bars at the yearly high and low dates and then posts the consumer's
 * finish notice to the message queue, while ReadFieldFor answers a few field ordinals from the bar
 * or as formatted text from the active record.
 */
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;

using RenviRio;
using DalleZo.Utility;

using System;

namespace com.dallezo.jmafkit.marketcenter.metadatainfo
{
    public class McMetaDataInfoLoader : MetaDataInfoLoader
    {
        private static readonly Logger m_logger = LoggerFactory.GetLogger(typeof(McMetaDataInfoLoader));

        /// <summary>
        /// The fixed set of fields this loader reports; the same array instance is returned on
        /// every read of Fields.
        /// </summary>
        private readonly TimeSeriesField[] myFields = new TimeSeriesField[] { StandardFields.split, StandardFields.hassplit, StandardFields.opinion, StandardFields.hasopinion, StandardFields.hasrecogniabear, StandardFields.hasrecogniabull, StandardFields.dividend, StandardFields.hasdividend, StandardFields.earnings, StandardFields.hasearnings, StandardFields.yearlyhigh, StandardFields.hasyearlyhigh, StandardFields.yearlylow, StandardFields.hasyearlylow, StandardFields.average, StandardFields.hlcAverage, StandardFields.midpoint, StandardFields.lots, StandardFields.haslots };

        private readonly string mySymbol;
        private readonly Aggregation myAggregation;
        private readonly MetaDataInfoLoader_BarDataSupplierConsumer mySupplierConsumer;
        private readonly ShowAllInfoHandler myShowAllInfoHandler;

        private SymbolInfoProvider mySymbolInfo;
        /// <summary>
        /// Written both by the constructor and by the nested handler, together with
        /// myHolidayChecker.
        /// </summary>
        private bool mySymbolInfoArrived;
        private HolidayChecker myHolidayChecker;
        private bool myHasBarsInFuture;

        public McMetaDataInfoLoader(McSession session, string symbol, bool showAllInfo, Aggregation aggregation, MetaDataInfoLoader_BarDataSupplierConsumer supplierConsumer)
        {
            mySymbol = symbol;
            myAggregation = aggregation;
            mySupplierConsumer = supplierConsumer;

            // The handler keeps a reference back to this loader so it can update the arrival flag
            // and holiday checker when the info changes.
            myShowAllInfoHandler = new ShowAllInfoHandler(this);

            // The symbol info comes from the session, and this loader disposes it in Dispose.
            mySymbolInfo = session.GetSymbolInfoFor(mySymbol);
            // The listener is added before checking validity, so info that turns valid later is
            // still caught. Info that is already valid sets the arrived flag and holiday checker
            // here.
            mySymbolInfo.AddSymbolInfoListener(myShowAllInfoHandler);
            if (mySymbolInfo.SymbolInfoValid)
            {
                mySymbolInfoArrived = true;
                // A symbol with zero holidays gets no checker, so HolidayChecker returns null in
                // that case rather than an empty checker.
                myHolidayChecker = mySymbolInfo.HolidayCount == 0 ? null : new HolidayCheckerImpl(mySymbolInfo.Holidays);
            }
        }

        public virtual TimeSeriesField[] Fields
        {
            get
            {
                return myFields;
            }
        }

        public virtual SymbolInfoProvider SymbolInfo
        {
            get
            {
                return mySymbolInfo;
            }
        }

        public virtual bool SymbolInfoArrived
        {
            get
            {
                return mySymbolInfoArrived;
            }
        }

        public virtual HolidayChecker HolidayChecker
        {
            get
            {
                return myHolidayChecker;
            }
        }

        public virtual bool HasBarsInFuture()
        {
            return myHasBarsInFuture;
        }

        public virtual void Dispose()
        {
            // The listener is removed before the symbol info is disposed, so the handler is not
            // left registered on disposed info.
            mySymbolInfo.RemoveSymbolInfoListener(myShowAllInfoHandler);
            mySymbolInfo.Dispose();
        }

        public virtual void MarkBars()
        {
            // Marking runs first and the finish notice is posted afterwards, so the consumer hears
            // of it only after the yearly flags are set; posting defers the notice instead of
            // calling it inline.
            MarkYearlyHighLowBars();
            MessageQueuePoster.Post(new Action(mySupplierConsumer.NotifyOnFinish));
        }

        public virtual object ReadFieldFor(AbstractBarData e, TimeSeriesField field, ChartFilter chartFilter, int offsetPos)
        {
            // Read once per call; a null or uninitialized record makes the text cases return null
            // or an empty string.
            ActiveRecord activeRecord = mySupplierConsumer.ActiveRecord;
            // Ordinals not listed fall through to null. Cases 22 and 24 read the bar's own boolean
            // value, cases 23 and 25 build text with the symbol and a date, and cases 44 and 45
            // return only the formatted price.
            switch (field.Ordinal)
            {
                case 22:
                    return e.GetBooleanValueFor(field);

                case 23:
                    if (!IsRecordInitialized(activeRecord))
                    {
                        return null;
                    }
                    // The 52-week high is used when defined, otherwise the contract high; the date
                    // follows the same choice. The label uses "&nbsp;" and "<b>" markup and is
                    // null until the record is initialized.
                    return mySymbol + "&nbsp;(" + StandardActiveFieldFormatter.FormatField(activeRecord, Price.IsDefined(activeRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_HIGH)) ? StandardActiveFields.FIFTYTWO_HIGH_DATE : StandardActiveFields.CONTRACT_HIGH_DATE) + "):&nbsp;&nbsp;<b>" + StandardActiveFieldFormatter.FormatField(activeRecord, Price.IsDefined(activeRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_HIGH)) ? StandardActiveFields.FIFTYTWO_HIGH : StandardActiveFields.CONTRACT_HIGH, ((LiveFormatDef)activeRecord).FormatDefinition, false) + "</b>";

                case 44:
                    if (!IsRecordInitialized(activeRecord))
                    {
                        // Unlike the labeled case, this returns an empty string rather than null
                        // when the record is not ready.
                        return "";
                    }
                    return StandardActiveFieldFormatter.FormatField(activeRecord, Price.IsDefined(activeRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_HIGH)) ? StandardActiveFields.FIFTYTWO_HIGH : StandardActiveFields.CONTRACT_HIGH, ((LiveFormatDef)activeRecord).FormatDefinition, false);

                case 24:
                    return e.GetBooleanValueFor(field);

                case 25:
                    if (!IsRecordInitialized(activeRecord))
                    {
                        return null;
                    }
                    // Mirrors the high case with the low fields: the 52-week low and its date when
                    // defined, otherwise the contract low and its date.
                    return mySymbol + "&nbsp;(" + StandardActiveFieldFormatter.FormatField(activeRecord, Price.IsDefined(activeRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_LOW)) ? StandardActiveFields.FIFTYTWO_LOW_DATE : StandardActiveFields.CONTRACT_LOW_DATE) + "):&nbsp;&nbsp;<b>" + StandardActiveFieldFormatter.FormatField(activeRecord, Price.IsDefined(activeRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_LOW)) ? StandardActiveFields.FIFTYTWO_LOW : StandardActiveFields.CONTRACT_LOW, ((LiveFormatDef)activeRecord).FormatDefinition, false) + "</b>";

                case 45:
                    if (!IsRecordInitialized(activeRecord))
                    {
                        return "";
                    }
                    return StandardActiveFieldFormatter.FormatField(activeRecord, Price.IsDefined(activeRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_LOW)) ? StandardActiveFields.FIFTYTWO_LOW : StandardActiveFields.CONTRACT_LOW, ((LiveFormatDef)activeRecord).FormatDefinition, false);
            }
            return null;
        }

        /// <summary>
        /// Flags one bar for the yearly high and one for the yearly low. Example: bars at index 0
        /// to 9 are stamped at midnight of days 1 to 10, and the high date is day 7 at 14:30. That
        /// date is cut to day 7 at midnight. The scan from index 9 downward marks the first bar
        /// whose time is at or before it, which is the day 7 bar at index 6, and then stops
        /// checking the high.
        /// </summary>
        private void MarkYearlyHighLowBars()
        {
            ActiveRecord activeRecord = mySupplierConsumer.ActiveRecord;
            // Without an initialized record there are no dates to match, so no bar is flagged.
            if (activeRecord != null && IsRecordInitialized(activeRecord))
            {
                bool highMarked = false;
                bool lowMarked = false;
                // DateTime.MinValue marks that no usable date was found; it stays so when the
                // field is missing or is not a DateTime.
                DateTime highDate = DateTime.MinValue;
                DateTime lowDate = DateTime.MinValue;
                if (Price.IsDefined(activeRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_HIGH)))
                {
                    object highDateValue = activeRecord.ReadField(StandardActiveFields.FIFTYTWO_HIGH_DATE);
                    if (highDateValue != null && highDateValue is DateTime)
                    {
                        highDate = (DateTime)highDateValue;
                    }
                }
                else
                {
                    object highDateValue = activeRecord.ReadField(StandardActiveFields.CONTRACT_HIGH_DATE);
                    if (highDateValue != null && highDateValue is DateTime)
                    {
                        highDate = (DateTime)highDateValue;
                    }
                }
                if (highDate != DateTime.MinValue)
                {
                    // Only the calendar date is kept, so the bar comparison below is against
                    // midnight of that day.
                    highDate = highDate.Date;
                }
                if (Price.IsDefined(activeRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_LOW)))
                {
                    object lowDateValue = activeRecord.ReadField(StandardActiveFields.FIFTYTWO_LOW_DATE);
                    if (lowDateValue != null && lowDateValue is DateTime)
                    {
                        lowDate = (DateTime)lowDateValue;
                    }
                }
                else
                {
                    object lowDateValue = activeRecord.ReadField(StandardActiveFields.CONTRACT_LOW_DATE);
                    if (lowDateValue != null && lowDateValue is DateTime)
                    {
                        lowDate = (DateTime)lowDateValue;
                    }
                }
                if (lowDate != DateTime.MinValue)
                {
                    lowDate = lowDate.Date;
                }
                // When neither date is usable, the bar scan is skipped.
                if (highDate == DateTime.MinValue && lowDate == DateTime.MinValue)
                {
                    return;
                }
                DateTime barTime = DateTime.MinValue;
                // Each flag is set at most once. If only one date is usable, the other flag never
                // becomes true and the loop visits every bar.
                for (int i = mySupplierConsumer.BarCount - 1; i >= 0; i--)
                {
                    AbstractBarData bar = mySupplierConsumer.GetBar(i);
                    barTime = bar.DateTime;
                    if (!highMarked && highDate != DateTime.MinValue && barTime <= highDate)
                    {
                        bar.SetValueFor(StandardFields.hasyearlyhigh, true);
                        highMarked = true;
                    }
                    if (!lowMarked && lowDate != DateTime.MinValue && barTime <= lowDate)
                    {
                        bar.SetValueFor(StandardFields.hasyearlylow, true);
                        lowMarked = true;
                    }
                    // The scan ends as soon as both flags are set.
                    if (highMarked & lowMarked)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Only McActiveRecord and McSpreadRecord can count as initialized; any other type, and
        /// null, yields false.
        /// </summary>
        private bool IsRecordInitialized(ActiveRecord record)
        {
            if (record is McActiveRecord)
            {
                return ((McActiveRecord)record).Initialized;
            }
            return record is McSpreadRecord && ((McSpreadRecord)record).Initialized;
        }

        /// <summary>
        /// Changes that leave the info invalid are ignored. Each valid change rebuilds the holiday
        /// checker and asks the consumer to process sessions again, a step the constructor path
        /// does not take.
        /// </summary>
        private class ShowAllInfoHandler : SymbolInfoListener
        {
            private readonly McMetaDataInfoLoader outerInstance;

            public ShowAllInfoHandler(McMetaDataInfoLoader outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public virtual void OnSymbolInfoChanged()
            {
                if (outerInstance.mySymbolInfo.SymbolInfoValid)
                {
                    outerInstance.mySymbolInfoArrived = true;
                    outerInstance.myHolidayChecker = outerInstance.mySymbolInfo.HolidayCount == 0 ? null : new HolidayCheckerImpl(outerInstance.mySymbolInfo.Holidays);
                    outerInstance.mySupplierConsumer.ProcessSessions();
                }
            }
        }
    }
}
