namespace DalleZo.Avalanche.HistoricRecord
{
    using CommonUtility;
    using CU.ShMem;
    using DORLABEX.Base.TimeAndSales;
    using DalleZo.Avalanche.RecordSuite;
    using DalleZo.Avalanche.TimeSeriesSuite;
    using DalleZo.Avalanche.Utility;
    using DalleZo.Utility;
    using fastJSON;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Time-and-sales of several symbols as one table: one TickRecord per symbol fetches the
    /// filtered trades (through the time-and-sales facet, as its alternate source), and once all are
    /// ready the rows go out keyed "SYMBOL.FIELD", either as a TimeAndSalesJSONRecord in JsonSnapshot
    /// or, with a reply builder, as a data table with the progress in the info record.
    /// </summary>
    public class TimeAndSalesAggregateRecord : RefCountedStatusSource, Record
    {
        private readonly List<TickRecord> myParts = new List<TickRecord>();
        private readonly TTimeAndSalesReplyBuilder myReplyBuilder;
        private readonly TVarRecord myInfoBuilder;
        private readonly Dictionary<string, Record> myPythonSymbolRecords = new Dictionary<string, Record>();
        private string myResponse;
        private bool myDone;

        public TimeAndSalesAggregateRecord(TimeAndSalesFacet kit, Dictionary<string, List<string>> symbolsWithFields, string start, string end, string count, bool bigTrade)
            : this(kit, symbolsWithFields, start, end, count, null, null, null, null, ETimeAndSalesTickTypeFilter.ETSTFAllData, bigTrade, null, null, null)
        {
        }

        public TimeAndSalesAggregateRecord(TimeAndSalesFacet kit, Dictionary<string, List<string>> symbolsWithFields, string start, string end, string count,
            string priceFilter, string sizeFilter, string valueFilter, string brokerID, ETimeAndSalesTickTypeFilter typeFilter, bool bigTrade,
            string conditionsFilter, string conditionsLogic, string clientID, TTimeAndSalesReplyBuilder replyBuilder = null, TVarRecord infoBuilder = null)
            : this(replyBuilder, infoBuilder)
        {
            var filter = new TimeAndSalesFilter
            {
                PriceFilter = priceFilter, SizeFilter = sizeFilter, ValueFilter = valueFilter, BrokerIDFilter = brokerID,
                TickTypeFilter = typeFilter, ConditionsFilter = conditionsFilter, ConditionsLogic = conditionsLogic
            };
            var facet = new FilteredFacet(kit, filter, bigTrade);
            foreach (var symbol in symbolsWithFields)
            {
                // Python clients get only the symbols EnablementsHandler allows; the symbol's record
                // gives the exchange that check needs.
                if (clientID == "python")
                    myPythonSymbolRecords[symbol.Key] = ((RecordFacet)kit).GetRecordFor(new SymbolName(symbol.Key));
                // Generic ticks carry none of the standard fields, so no native field is asked for.
                AddPart(new TickRecord(kit as TimeSeriesFacet, facet, TickRecord.ALT_PREFIX + symbol.Key, string.Join(";", symbol.Value), new List<object>(), start, end, count));
            }
            PartsAdded();
        }

        protected TimeAndSalesAggregateRecord(TTimeAndSalesReplyBuilder replyBuilder, TVarRecord infoBuilder)
            : base(StatusCode.Downloading, new SimpleStatusDescription(StatusCode.Downloading))
        {
            myReplyBuilder = replyBuilder;
            myInfoBuilder = infoBuilder;
        }

        /// <summary>
        /// Called by a constructor once its parts are added: the posted action runs on the posting thread, which may
        /// come before the parts are (a post from the base constructor found none and finished with an empty table).
        /// </summary>
        protected void PartsAdded()
        {
            // Without any symbol there is nothing to wait for; otherwise every counter starts at -1.
            MessageQueuePoster.Post(new Action(() => { if (myParts.Count == 0) finish(); else if (!myDone) fireProgress(null); }));
        }

        protected void AddPart(TickRecord part)
        {
            part.ProgressUpdate += fireProgress;
            part.DataReady += part_DataReady;
            myParts.Add(part);
        }

        /// <summary>
        /// Standard time-and-sales fields by their field-list names; an unknown name reads null.
        /// </summary>
        protected virtual object ReadValue(TickRecord part, TimeAndSalesInfo info, string field)
        {
            switch (field)
            {
                case "DATE": return info.DateTime.ToLocalTime().Date;
                case "TIME": return info.DateTime.ToLocalTime();
                case "TYPE": return info.ShortType;
                case "PRICE": return info.Price;
                case "SIZE": return info.Size;
                case "VALUE": return info.Price * info.Size;
                case "EXCH": return info.Exchange;
                case "BID": return info.Bid?.Price;
                case "BIDEXCH": return info.Bid?.Exchange;
                case "ASK": return info.Ask?.Price;
                case "ASKEXCH": return info.Ask?.Exchange;
                case "SIZES": return info.ShortType == "T" ? "" : info.Bid?.Size + " / " + info.Ask?.Size;
                case "SEQUENCENUMBER": return info.SequenceNumber;
                case "CONDITIONS": return info.Qualifiers;
                case "BUYERID": return info.BuyerID;
                case "SELLERID": return info.SellerID;
                default: return null;
            }
        }

        private bool UseDataTable => myReplyBuilder != null;

        private void fireProgress(TickRecord source)
        {
            // Each counter is the sum over the symbols that report it; -1 while none does.
            var progress = myParts.Select(p => p.Progress).Where(p => p != null).ToList();
            Func<Func<TimeAndSalesJSONProgress, int>, int> sum = get => progress.Any(p => get(p) >= 0) ? progress.Where(p => get(p) >= 0).Sum(get) : -1;
            var total = new TimeAndSalesJSONProgress
            {
                Downloaded = sum(p => p.Downloaded), Unfiltered = sum(p => p.Unfiltered),
                CurrentProgress = sum(p => p.CurrentProgress), TotalProgress = sum(p => p.TotalProgress)
            };
            if (UseDataTable)
            {
                myInfoBuilder.Set(@"Downloaded", new TScalar<int>(total.Downloaded));
                myInfoBuilder.Set(@"Unfiltered", new TScalar<int>(total.Unfiltered));
                myInfoBuilder.Set(@"Current", new TScalar<int>(total.CurrentProgress));
                myInfoBuilder.Set(@"Total", new TScalar<int>(total.TotalProgress));
                FieldsChangedEvent?.Invoke(this, new[] { HistoricSnapshotRTDRecord.FHProgressRecord });
            }
            else
            {
                myResponse = JSON.Instance.ToJSON(new TimeAndSalesJSONRecord { Progress = total }, false);
                FieldsChangedEvent?.Invoke(this, new[] { HistoricSnapshotRTDRecord.JsonSnapshot });
            }
        }

        private void part_DataReady(TickRecord part)
        {
            // Posted, so the status a part sets right after its data is ready is read below.
            if (myParts.All(p => p.IsDataReady))
                MessageQueuePoster.Post(new Action(finish));
        }

        private void finish()
        {
            if (myDone)
                return;
            myDone = true;

            if (myParts.Count > 0 && myParts.All(p => p.StatusCode == StatusCode.Error))
            {
                SetStatus(StatusCode.Error, myParts[0].StatusDescription);
                myResponse = "<*Error*>" + myParts[0].StatusDescription;
                if (!UseDataTable)
                    FieldsChangedEvent?.Invoke(this, new[] { HistoricSnapshotRTDRecord.JsonSnapshot });
                releaseParts();
                return;
            }

            var notEntitled = myPythonSymbolRecords
                .Where(r => !EnablementsHandler.Instance.CheckPythonSymbol(r.Key, r.Value.ReadField(StandardRecordFields.EXCHANGE) as string))
                .Select(r => r.Key.ToUpperInvariant()).ToList();
            var parts = myParts.Where(p => !notEntitled.Contains(p.Symbol)).ToList();
            var times = parts.SelectMany(p => p.Times).Distinct().OrderBy(t => t).ToList();
            var values = new Dictionary<string, ArrayList>();
            foreach (var part in parts)
            {
                foreach (var field in part.Fields)
                {
                    var column = values[part.Symbol + "." + field] = new ArrayList();
                    foreach (var time in times)
                    {
                        var info = part.GetInfoFor(time);
                        object value = info == null ? null : ReadValue(part, info, field);
                        if (value is double && double.IsNaN((double)value))
                            value = null;
                        if (UseDataTable)
                        {
                            if (value != null)
                                myReplyBuilder.MergeCell(part.Symbol, field, time, value);
                        }
                        else
                            column.Add(value is DateTime ? ((DateTime)value).ToOADate() : value);
                    }
                }
            }
            string warning = myParts.Any(p => p.myMaximumNumberOfRecordsExceeded) ? "Maximum number of Time&Sales records exceeded" : null;

            SetStatus(StatusCode.Ok, new SimpleStatusDescription(StatusCode.Ok));
            if (UseDataTable)
            {
                myReplyBuilder.SetExternalTimeline(times, -1);
                if (myPythonSymbolRecords.Count > 0)
                    myReplyBuilder.Properties.Set(@"NotEntitledforPython", string.Join(@",", notEntitled));
                if (warning != null)
                    myInfoBuilder.Set(@"Warning", warning);
                FieldsChangedEvent?.Invoke(this, new[] { HistoricSnapshotRTDRecord.FHProgressRecord, HistoricSnapshotRTDRecord.FHDataTable });
            }
            else
            {
                myResponse = JSON.Instance.ToJSON(new TimeAndSalesJSONRecord
                {
                    Progress = null, Warning = warning, NotEntSymbols = notEntitled,
                    TimeLine = times.Select(TickRecord.dateTimeToString).ToList(), Values = values
                }, false);
                FieldsChangedEvent?.Invoke(this, new[] { HistoricSnapshotRTDRecord.JsonSnapshot });
            }
            releaseParts();
        }

        private void releaseParts()
        {
            foreach (var part in myParts)
            {
                part.ProgressUpdate -= fireProgress;
                part.DataReady -= part_DataReady;
                part.DecrementRefCount();
            }
            myParts.Clear();
            foreach (var record in myPythonSymbolRecords.Values)
                record.DecrementRefCount();
            myPythonSymbolRecords.Clear();
        }

        protected override void dispose()
        {
            myDone = true;
            releaseParts();
        }

        public RecordField[] GetFields()
            => UseDataTable
                ? new[] { HistoricSnapshotRTDRecord.FHProgressRecord, HistoricSnapshotRTDRecord.FHDataTable }
                : new[] { HistoricSnapshotRTDRecord.JsonSnapshot };

        public object ReadField(RecordField field)
        {
            if (field == HistoricSnapshotRTDRecord.JsonSnapshot)
                return myResponse;
            if (UseDataTable && field == HistoricSnapshotRTDRecord.FHProgressRecord)
                return myInfoBuilder.GetHandle(true);
            if (UseDataTable && field == HistoricSnapshotRTDRecord.FHDataTable)
                return myReplyBuilder.GetHandle(true);
            return null;
        }

        public event FieldsChangedDelegate FieldsChangedEvent;

        public bool Initialized => true;

        public bool IsSnapshot
        {
            get { return true; }
            set { }
        }

        public void Refresh() { }

        /// <summary>
        /// The kit's time-and-sales facet with the request's filter and combine setting applied to
        /// the plain request TickRecord makes for its alternate source.
        /// </summary>
        private class FilteredFacet : TimeAndSalesFacet
        {
            private readonly TimeAndSalesFacet myKit;
            private readonly TimeAndSalesFilter myFilter;
            private readonly bool myCombineTicks;

            public FilteredFacet(TimeAndSalesFacet kit, TimeAndSalesFilter filter, bool combineTicks)
            {
                myKit = kit;
                myFilter = filter;
                myCombineTicks = combineTicks;
            }

            public TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars)
                => myKit.GetTimeAndSalesFor(symbol, startTime, endTime, snapshot, myCombineTicks, nBars, myFilter);

            public TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars, TimeAndSalesFilter valueFilter)
                => myKit.GetTimeAndSalesFor(symbol, startTime, endTime, snapshot, combineTicks, nBars, valueFilter);

            public TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars, int segmentSize, Action<string> debugCallback, string optionsString, bool littleEndian)
                => myKit.GetTimeAndSalesFor(symbol, startTime, endTime, snapshot, combineTicks, nBars, segmentSize, debugCallback, optionsString, littleEndian);

            public LiveConditionFlags GetConditionFlags() => myKit.GetConditionFlags();

            public WaterfallSeries GetWaterfallFor(SymbolName[] symbols, int nBars, TimeAndSalesFilter valueFilter)
                => myKit.GetWaterfallFor(symbols, nBars, valueFilter);
        }
    }
}
