/*
 * Builds a reply holding a record's bar time, driven by kit connection events. On each connect it
 * drops any earlier record and checks entitlement. It then turns the symbol list into a request
 * string and optional per-symbol column selections, parses the aggregation, decorators and time
 * range, and asks the historic record factory for a record. Field changes on that record publish
 * its bar time, and error statuses become error replies. Disconnect and Release both give the
 * record back by unsubscribing and decrementing its reference count.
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
    public class TimeSeriesTimelineCellSvcLink : TimeSeriesTimelineCellSvcLinkBase, KitListener
    {
        private Record myRecord;

        public TimeSeriesTimelineCellSvcLink(NodeSvcLink link) : base(link)
        {
            // Registered here and removed again in Release, so every connect and disconnect of the
            // kit reaches this instance.
            KitProvider.Instance.AddListener(this);
        }

        public void KitConnected()
        {
            // Any other status does nothing at all, and any current record is kept.
            if (KitProvider.Instance.Kit.ConnectionStatus == CommonUtility.EConnectionStatus.Connected)
            {
                // Dropping the earlier record first stops a reconnect from leaving two records
                // subscribed and both writing replies.
                DisposeRecord();

                if (!EnablementsHandler.Instance.AllowTimeSeries)
                {
                    SetError("Not entitled for Time Series");
                    return;
                }

                string symbolsParameter;
                Dictionary<string, HashSet<string>> selections = null;
                var symbols = RqView.SymbolList.Value;
                if (symbols == null)
                {
                    SetError("Null symbol list");
                    return;
                }

                if (RqView.HasFormulas.Value)
                {
                    // Each ';'-separated entry is expanded by the extractor, its symbols are
                    // joined with "//", and the entries are rejoined with ';'; if the extractor
                    // returns [A, B] for the first entry and [C] for the second, the result is
                    // "A//B;C".
                    var symbolSet = symbols.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    var parsedSymbols = new List<List<string>>(); 
                    foreach (var symbol in symbolSet)
                    {
                        var parsedResult = FormulaSymbolsExtractor.Instance.GetSymbols(symbol);
                        parsedSymbols.Add(parsedResult);
                    }
                    symbols = parsedSymbols.Select(s => string.Join("//", s)).Aggregate((a, b) => a + ";" + b);
                }

                if (symbols.StartsWith("="))
                {
                    SetError("Unexpected expression");
				}
				symbolsParameter = symbols.Trim();
                var items = symbolsParameter.Split(new[] { ';' });
				// This whole-string check only decides whether selection parsing runs; each item
				// is then checked on its own.
				int startIndex = symbolsParameter.IndexOf('<');
				int endIndex = symbolsParameter.IndexOf('>');
				if (startIndex > 0 && endIndex > 0 && endIndex > startIndex)
				{
					selections = new Dictionary<string, HashSet<string>>();
					var newItemsList = new List<string>();
					foreach (string item in items)
					{
						int stIndex = item.IndexOf('<');
						int edIndex = item.IndexOf('>');
						// An item qualifies only with exactly one '<' placed before exactly one
						// '>'; for example "IBM <Open|Close>" gives the symbol "IBM" and adds Open
						// and Close to its column set, and duplicate symbols merge their columns.
						// Once this branch runs, items that do not qualify or have a blank symbol
						// are left out of the request.
						if (stIndex >= 0 && edIndex > stIndex && stIndex == item.LastIndexOf('<') && edIndex == item.LastIndexOf('>'))
						{
							string newItem = item.Substring(0, stIndex).Trim();
							if (!string.IsNullOrWhiteSpace(newItem))
							{
								newItemsList.Add(newItem);
								var columns = item.Substring(stIndex + 1, edIndex - stIndex - 1).Trim().Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
								if (columns.Length > 0)
								{
									if (!selections.ContainsKey(newItem))
									{
										selections[newItem] = new HashSet<string>();
									}
									selections[newItem].UnionWith(columns);
								}
							}

						}
					}
					items = newItemsList.ToArray();
				}
				// Each item is cut down to the item part of ItemWithUnitOfMeasure before the items
				// are rejoined with ';'.
				symbolsParameter = string.Join(";", items.Select(item => new ItemWithUnitOfMeasure(item).item).ToList());

                var fieldSet = "BarTime";
                RecordField field = null;

                // A missing BarTime field in the master set stops the request with an error.
                if ((field = RecordFieldSet.MasterSet.FindByRtdName(fieldSet)) == null)
                {
                    SetError("Field " + fieldSet + " not found");
                    return;
                }

                Aggregation aggregation;
                EFillOption? fillOption;
                string[] aggregationParts;
                // The aggregation string yields the aggregation, an optional fill option and
                // leftover parts, which parseAggDecorators reads together with the symbols.
                TimeSeriesHelpers.parseAggregation(RqView.Aggregation.Value, out aggregation, out fillOption, out aggregationParts);

                TimeOfDayRange timeOfDayRange;
                DayOfWeekMask dayOfWeekMask;
                TimelineSpec timelineSpec;
                MonthMask monthMask;
                TimeSeriesHelpers.parseAggDecorators(aggregationParts, symbolsParameter, out timeOfDayRange, out dayOfWeekMask, out monthMask, out timelineSpec);

                // A null fill option also differs from None, so intraday requests without a
                // time-of-day range get the full range unless the fill is explicitly None.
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

                int? push = RqView.Index.Value;
                string timeRefType = ParamsConversionUtility.StringFromETimeRefType(RqView.TimeRefType.Value);

                // The factory must hold the kit before it can hand out a record.
                HistoricRTDRecordFactory.InitializeIfNeeded(KitProvider.Instance.Kit as DalleZo.Avalanche.KitSupport.Kit);
                bool allow_null = false;
                // The bar count is checked before any record is created, so an oversized request
                // never reaches the factory.
                if (TimeSeriesHelpers.IsValidNumberOfBars(timeRangeSpec, aggregation, timeOfDayRange, dayOfWeekMask, monthMask))
                {
                    myRecord = HistoricRTDRecordFactory.Instance.GetHistoricTimeRecordFor(symbolsParameter, aggregation, fillOption, dayOfWeekMask, timeOfDayRange, monthMask, timeRefType, timelineSpec, timeRangeSpec, push, allow_null, selections);
                    // These handlers stay attached until DisposeRecord removes them.
                    myRecord.FieldsChangedEvent += OnRecordFieldsChanged;
                    myRecord.StatusChangedEvent += OnRecordStatusChanged;

                } else
                {
                    SetError("Too many bars requested.");
                    return;
                }
            }
        }

        private void OnRecordStatusChanged(DalleZo.Avalanche.StatusSource source)
        {
            // Events from a record that has already been replaced are ignored.
            if (source != myRecord) return;

            if (myRecord.StatusCode == StatusCode.Error)
                SetError(myRecord.StatusDescription.ToString());
        }

        private void OnRecordFieldsChanged(Record record, RecordField[] changedFields)
        {
            if (record != myRecord) return;

            // Only time-value records produce a reply; any other record type is passed over
            // without a reply.
            var timeValueRecord = myRecord as HistoricTimeValueRTDRecord;
            if (timeValueRecord == null) { return; }
            var barTime = timeValueRecord.ReadField(StandardRecordFields.BAR_TIME);
            // A missing or non-DateTime bar time still flushes a reply, carrying
            // DateTime.MinValue.
            if (barTime != null && barTime is DateTime)
            {
                ReplyBuilder.Set((DateTime)barTime);
                FlushReply();
            }
            else
            {
                ReplyBuilder.Set(DateTime.MinValue);
                FlushReply();
            }
        }

        private void DisposeRecord()
        {
            // Handlers come off before the reference is released, and clearing the field makes
            // repeated calls do nothing.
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
            DisposeRecord();
            SetError("Disconnected");
        }

        /// <summary>
        /// The record is released first, then listening stops, and the base class is released last.
        /// </summary>
        public override void Release()
        {
            DisposeRecord();
            KitProvider.Instance.RemoveListener(this);
            base.Release();
        }
    }
}
