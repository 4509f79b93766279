/*
 * Serves a table of formula results sampled along a bar timeline, rebuilding it each time the kit
 * connects. KitConnected resets state, checks entitlement and snapshot mode, and passes the joined
 * formulas to a symbol-names calculator. Its callback turns the request view into record
 * parameters and opens a HistoricTimeRTDRecord. Once that record reports Ok, calculateSnapshot
 * reads the bar times and wraps each formula in a Snapshot function node, with one
 * SnapshotNodeCalculationInfo per distinct key. Node value changes flow into tryMergeValues, which
 * builds the reply when no entry is still Downloading; disconnect and Release unhook and release
 * the record and nodes.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;

using DalleZo.Utility;
using DalleZo.Avalanche.Utility;
using JaltaZa.Interfaces;
using DalleZo.Avalanche.HistoricRecord;
using DalleZo.Avalanche.TimeSeriesSuite;
using JaltaZa.Implementation.Values;
using JaltaZa.Implementation.ExpressionNodes;
using DalleZo.Avalanche.RecordSuite;
using DORLABEX.Base.Enums;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using Date = DalleZo.Utility.Date;
using DORLABEX.Base.FormulaBuilder;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    /// <summary>
    /// Registered as a kit listener, so the connect and disconnect callbacks below drive its whole
    /// lifecycle.
    /// </summary>
    public class FormulaBuilderTableSvcLink : FormulaBuilderTableSvcLinkBase, KitListener
    {
        /// <summary>
        /// Record supplying the bar times; it is unhooked and its reference count decremented in
        /// disposeRecords.
        /// </summary>
        HistoricTimeRTDRecord myTimeRecord;
        /// <summary>
        /// Makes calculateSnapshot run at most once per connect, although it is reached from
        /// KitConnected's callback and from every Ok fields change.
        /// </summary>
        bool myIsSnapshotCalculated;
        /// <summary>
        /// Set when the reply is built; after that, further node value changes are ignored.
        /// </summary>
        bool myIsReplyCreated;
        /// <summary>
        /// Array of bar-time strings split from the record's BAR_TIME field; it feeds every
        /// Snapshot node and the reply timeline.
        /// </summary>
        IExpValue myTimes;
        /// <summary>
        /// Snapshot nodes kept so disposeRecords can unhook and dispose them.
        /// </summary>
        List<IExpNode> mySnapshotNodes = new List<IExpNode>();

        List<string> myFormulas;
        string myExpression;
        EFillOption myFillOpt;
        DayOfWeekMask myDowMask;
        Aggregation myAggregation;
        TimeOfDayRange myIntradayTimeRange;
        MonthMask myMonthMask;
        string myTimeRefType;
        TimelineSpec myTimeline;
        TimeRangeSpec myTimeRange;
        /// <summary>
        /// Keyed by the Definition given to each Snapshot node, so tryMergeValues can find the
        /// entry for the node that raised ValueChanged.
        /// </summary>
        Dictionary<string, SnapshotNodeCalculationInfo> mySnapshotInfo = new Dictionary<string, SnapshotNodeCalculationInfo>();

        /// <summary>
        /// The listener added here is removed again in Release.
        /// </summary>
        public FormulaBuilderTableSvcLink(NodeSvcLink link) : base(link)
        {
            KitProvider.Instance.AddListener(this);
        }

        #region KitListener Interface

        public void KitConnected()
        {
            // Field names are initialised before any record is created.
            DalleZo.Avalanche.Utility.FieldNamesManager.InitInstance();

            IConnectionStatus kit = KitProvider.Instance.Kit;
            // Any status other than Connected returns without resetting state or reporting an
            // error.
            if (kit.ConnectionStatus != EConnectionStatus.Connected)
                return;

            if (CommonExpressionEngineValueLinkFactory.CurrentKit != kit)
            {
                // The factory's CurrentKit is shared; the record and the expression nodes built
                // later both go through it.
                CommonExpressionEngineValueLinkFactory.CurrentKit = kit as Kit;
            }

            // A reconnect starts over, so the previous record and nodes are released first; the
            // calculated and reply flags and the snapshot info are reset here.
            disposeRecords();
            myIsSnapshotCalculated = false;
            myIsReplyCreated = false;
            mySnapshotInfo.Clear();

            // Entitlement and snapshot checks come after the reset, so a failing request holds no
            // stale record or nodes.
            if (!EnablementsHandler.Instance.AllowFormulaBuilder)
            {
                SetError("Not entitled for Formulas");
                return;
            }

            if (!RqView.Base.IsSnapshot.Value)
            {
                SetError("Supporting only snapshot values");
                return;
            }

            myFormulas = RqView.Formulas.GetStringList();
            // myExpression joins all formulas.
            myExpression = string.Join(";", myFormulas);
            // Joined with a different separator than myExpression; this string is only the input
            // to the symbol-names calculator.
            var originalExpression = new ExpValue(string.Join("/\\", myFormulas));

            var symbolNamesCalculator = new TSSymbolNamesCalculator();
            symbolNamesCalculator.ValueCalculated += symbolNamesCalculator_TSValueCalculated;
            // Work continues in symbolNamesCalculator_TSValueCalculated once the calculator raises
            // ValueCalculated.
            symbolNamesCalculator.CalculateValue(originalExpression);
        }

        /// <summary>
        /// Receives the symbol list, builds every request parameter from RqView, and opens the
        /// historic time record.
        /// </summary>
        void symbolNamesCalculator_TSValueCalculated(IFunctionValueCalculator sender, IExpValue result)
        {
            // Unsubscribing and disposing makes the calculator a one-shot for this request.
            sender.ValueCalculated -= symbolNamesCalculator_TSValueCalculated;
            if (sender is IDisposable)
                (sender as IDisposable).Dispose();

            if (string.IsNullOrEmpty(result.AsString))
            {
                SetError("Invalid Symbols");
                return;
            }
            // Pipe separators become semicolons before ItemWithUnitOfMeasure splits off the item;
            // any remaining "//" also becomes ";", giving the symbol list the record expects.
            string symbol = new ItemWithUnitOfMeasure(result.AsString.Replace('|', ';')).item;
            symbol = symbol.Replace("//", ";");

            myFillOpt = ParamsConversionUtility.EFillOptionFromEFill(RqView.Fill.Value);
            myDowMask = new DayOfWeekMask(ParamsConversionUtility.DayOfWeekMaskFromString(RqView.DayOfWeek.Value));
            // A conversion failure becomes the link's error message, and no record is created.
            try
            {
                myAggregation = ParamsConversionUtility.AggregationFromEAggregation(RqView.AggregationType.Value, RqView.AggregationCount.Value);
            }
            catch (Exception e)
            {
                SetError(e.Message);
                return;
            }
            var tof = RqView.IntradayTimeRange.Value;

            // A non-empty range without a trailing L gets " L" appended, e.g. "09:30-16:00"
            // becomes "09:30-16:00 L"; a range already ending in l or L is left as is.
            if (!string.IsNullOrEmpty(tof) && !tof.ToUpperInvariant().EndsWith("L"))
                tof += " L";

            // A range that does not parse falls back to the full day.
            if (!ParamsConversionUtility.ParseTimeOfDayRange(tof, out myIntradayTimeRange))
                myIntradayTimeRange = TimeOfDayRange.FULL;
            myMonthMask = new MonthMask(RqView.Months.Value);
            myTimeline = new TimelineSpec(ParamsConversionUtility
                .MergingStrategyFromEMergeOption(RqView.TimelineMerge.Value), "", null);
            // A bar count applies only when the start unit is "B"; any other unit, or a count of
            // 0, leaves -1 so the start time is used instead.
            int numberOfPeriods = -1;
            if (RqView.StartPeriod.Unit.Value == "B")
                numberOfPeriods = RqView.StartPeriod.Bars.Value;
            if (numberOfPeriods == 0)
                numberOfPeriods = -1;
            
            var isIntradayOrLess = RqView.AggregationType.NotNull && EAggregationUtil.IsIntraday(RqView.AggregationType.Value);
            // For intraday or finer aggregation, real times are converted to UTC;
            // DateTime.MinValue is kept unchanged so it still means unbounded.
            DateTime MakeUtcIfNeeded(DateTime dt) {
                return isIntradayOrLess && dt > DateTime.MinValue ? dt.ToUniversalTime() : dt;
            }

            // When a positive bar count is given, the start time is dropped and the range is
            // limited by the count.
            DateTime requestedStart = (numberOfPeriods > 0) ? DateTime.MinValue : RqView.StartPeriod.Time.Value;
            DateTime requestedEnd = RqView.EndPeriod.Time.Value;
            var start = MakeUtcIfNeeded(requestedStart);
            var end = MakeUtcIfNeeded(requestedEnd);
            myTimeRange = new TimeRangeSpec(start, end, numberOfPeriods);
            myTimeRange.Aggregation = myAggregation;
            // Intraday and tick-bar requests with a fill option need an explicit time-of-day
            // range, so a null range becomes FULL.
            if (myAggregation.IsIntraday || myAggregation.IsTickBar)
            {
                if (myIntradayTimeRange == null && myFillOpt != EFillOption.None)
                    myIntradayTimeRange = TimeOfDayRange.FULL;
            }
            // The bar count is checked before any subscription is made; too large a request ends
            // with an error.
            if (!ValueLinkSource.IsValidNumberOfBars(myTimeRange, myAggregation, myIntradayTimeRange, myDowMask, myMonthMask))
            {
                SetError("Too many bars requested.");
                return;
            }

            myTimeRecord = new HistoricTimeRTDRecord(CommonExpressionEngineValueLinkFactory.CurrentKit,
                symbol, myFillOpt, myDowMask, myAggregation, myIntradayTimeRange, myMonthMask,
                myTimeRefType, myTimeline, myTimeRange);

            // Handlers are attached before the status check so a later transition to Ok or Error
            // is not missed; if the record is already Ok, the snapshot is calculated at once.
            myTimeRecord.FieldsChangedEvent += onTimeRecordFieldsChanged;
            myTimeRecord.StatusChangedEvent += onTimeRecordStatusChanged;
            if (myTimeRecord.StatusCode == StatusCode.Ok)
                calculateSnapshot();
        }

        #region private methods

        /// <summary>
        /// Builds one Snapshot node per distinct formula key from the record's bar times, then
        /// merges any values that are already available.
        /// </summary>
        void calculateSnapshot()
        {
            if (myIsSnapshotCalculated)
                return;

            // The flag is set before the work, so the N/A path below also counts as done and is
            // not retried on later field changes.
            myIsSnapshotCalculated = true;

            //Builed structures
            var timeStr = myTimeRecord.ReadField(StandardRecordFields.BAR_TIME) as string;
            // The literal "N/A" in BAR_TIME means no times are available, and it is reported as
            // the error.
            if (timeStr == "N/A")
            {
                SetError("N/A");
                return;
            }
            // Times are separated by '|', and empty pieces are dropped.
            myTimes = new ExpValue(timeStr.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries), ExpressionValueType.Array);
            var discard = ((ExpValue)myTimes).AsArray;

            // Stays DateTime.MinValue when the range has no end; it is passed as the
            // preprocessor's EndDate.
            var finalDate = DateTime.MinValue;
            if (myTimeRange.IsEndDefined)
                finalDate = myTimeRange.EndTime.Value;


            foreach (string formula in myFormulas)
            {
                string encryptedFormula = CommonUtility.EncryptionManager.DecodeSeparatorString(formula);

                // The preprocessor context is the aggregation code followed by "[tl:" plus the
                // timeline merge strategy and a closing bracket.
                var expPreProc = new ExpPreprocessorTimeSeries(CommonExpressionEngineValueLinkFactory.NameProvider,
                    myAggregation.ToCode() + "[tl:" + myTimeline.Merge.ToString() + "]", null, null);

                var exp = encryptedFormula;
                string preprocessFormula = null;
                if (!string.IsNullOrEmpty(encryptedFormula))
                {
                    // A formula starting with '@' skips preprocessing and only loses its '@', e.g.
                    // "@X" becomes "X"; the intraday range is passed only when it is set and is
                    // not FULL.
                    if (encryptedFormula[0] != '@')
                        exp = expPreProc.Preprocess(encryptedFormula, new ExpPreprocessTSOptions { GenerateIndexOrDate = false, EndDate = finalDate,
                            IntradayTimeRange = myIntradayTimeRange != null && myIntradayTimeRange != TimeOfDayRange.FULL ? myIntradayTimeRange.ToString() : null }, out preprocessFormula);
                    else
                        exp = exp.Substring(1);
                }

                // If the preprocessor returned a formula, that formula is the key; otherwise the
                // key is "Snapshot(exp,times,fill)". A repeated key keeps its first entry, so
                // identical formulas share one entry and one reply column.
                var nodeKey = !string.IsNullOrEmpty(preprocessFormula) ? preprocessFormula : string.Format("Snapshot({0},{1},{2})", exp, timeStr, myFillOpt);
                if (!mySnapshotInfo.ContainsKey(nodeKey))
                    mySnapshotInfo.Add(nodeKey, new SnapshotNodeCalculationInfo() { Status = StatusCode.Downloading, OriginalFormula = encryptedFormula, PreprocessFormula = exp });
            }

            // Each entry starts as Downloading; it leaves that state only in tryMergeValues.
            foreach (string formula in mySnapshotInfo.Keys)
            {
                var func = CommonExpressionEngineValueLinkFactory.ExpNodeFactory.Functions.Get("Snapshot");
                IExpNode node;

                // Keys of the "Snapshot(" form build an expression from the stored formula; every
                // other key becomes an invalid node whose error message is the key itself.
                if (formula.StartsWith("Snapshot("))
                {
                    node = CommonExpressionEngineValueLinkFactory.ExpNodeFactory.BuildExpression(mySnapshotInfo[formula].PreprocessFormula);
                }
                else
                {
                    var invalidNode = new ExpNodeInvalid() { ErrorMessage = formula };
                    invalidNode.Definition = formula;
                    node = invalidNode;
                }

                // The times constant keeps the raw time string as its Definition and is wrapped in
                // a proxy when the factory is an ExpNodeFactory.
                IExpNode timesNode = new ExpNodeConst(myTimes);
                timesNode.Definition = timeStr;

                IExpNode fillNode = new ExpNodeConst(new ExpValue(myFillOpt.ToString()));
                fillNode.Definition = myFillOpt.ToString();

                if (CommonExpressionEngineValueLinkFactory.ExpNodeFactory is ExpNodeFactory)
                {
                    timesNode = (CommonExpressionEngineValueLinkFactory.ExpNodeFactory as ExpNodeFactory).NodeManager.CreateProxyExpressionNode(timesNode as ExpNodeConst);
                }

                // Snapshot takes the formula node, the times and the fill option, in that order.
                IExpNode snapArrayFunc = func.Create(new IExpNode[] { node, timesNode, fillNode });
                // The key becomes the Definition, which is the value tryMergeValues looks up.
                snapArrayFunc.Definition = formula;

                if (CommonExpressionEngineValueLinkFactory.ExpNodeFactory is ExpNodeFactory && snapArrayFunc is ExpNode)
                {
                    snapArrayFunc = (CommonExpressionEngineValueLinkFactory.ExpNodeFactory as ExpNodeFactory).NodeManager.CreateProxyExpressionNode(snapArrayFunc as ExpNode);
                }

                // The handler is attached before Value is read, so values arriving later are
                // caught and a value already present is merged at once.
                mySnapshotNodes.Add(snapArrayFunc);
                snapArrayFunc.ValueChanged += onSnapshotNodeValueChanged;

                if (snapArrayFunc != null)
                {
                    var value = snapArrayFunc.Value;
                    if (value != null && !ExpValue.IsEmpty(value))
                    {
                        tryMergeValues(snapArrayFunc, value);
                    }
                }
            }
        }

        /// <summary>
        /// Reports progress on each change; an Ok status starts the snapshot, which is guarded
        /// against repeats, and an Error status reports N/A.
        /// </summary>
        void onTimeRecordFieldsChanged(Record record, RecordField[] changedFields)
        {
            if (record is HistoricTimeRTDRecord)
                reportProgress((record as HistoricTimeRTDRecord).ProgressMessage);

            if (record.StatusCode == StatusCode.Ok)
            {
                calculateSnapshot();
            }
            else if (record.StatusCode == StatusCode.Error)
            {
                SetError("N/A");
            }
        }

        /// <summary>
        /// Expects at least five '|'-separated parts and ignores the first. For example,
        /// "x|100|40|10|Loading" sets Total 100, Current 40, MinRows 10 and Message "Loading";
        /// shorter strings are ignored.
        /// </summary>
        void reportProgress(string progress)
        {
            if (string.IsNullOrEmpty(progress))
                return;
            if (!string.IsNullOrWhiteSpace(progress))
            {
                var progressParts = progress.Split('|');
                if (progressParts.Length >= 5)
                {
                    int ntotalbars = int.Parse(progressParts[1]);
                    int ncurrent = int.Parse(progressParts[2]);
                    int nminrows = int.Parse(progressParts[3]);
                    string strmessage = progressParts[4];

                    InfoBuilder.Set("Total", new TScalar<int>(ntotalbars));
                    InfoBuilder.Set("Current", new TScalar<int>(ncurrent));
                    InfoBuilder.Set("MinRows", new TScalar<int>(nminrows));
                    InfoBuilder.Set("Message", strmessage);
                    FlushInfo();
                }
            }
        }

        void onSnapshotNodeValueChanged(IExpNode node, object value)
        {
            tryMergeValues(node, value);
        }

        /// <summary>
        /// Records one node's final value and builds the reply once every entry is Ok or Error.
        /// </summary>
        void tryMergeValues(IExpNode node, object value)
        {
            if (myIsReplyCreated)
                return;

            var val = value as ExpValue;
            // Null, empty and unknown-definition values leave every entry unchanged.
            if (value == null || ExpValue.IsEmpty(value as ExpValue))
                return;

            SnapshotNodeCalculationInfo snapInfo;
            if (!mySnapshotInfo.TryGetValue(node.Definition, out snapInfo))
                return;

            // Error values mark the entry Error, and calculated values mark it Ok; a
            // not-calculated value leaves it Downloading, so the reply keeps waiting.
            if (val.IsError)
            {
                snapInfo.Status = StatusCode.Error;
                snapInfo.Result = val;
            }
            else if (!ExpValue.IsNotCalculated(val))
            {
                snapInfo.Status = StatusCode.Ok;
                snapInfo.Result = val;
            }

            if (mySnapshotInfo.Values.All(v => v.Status != StatusCode.Downloading))
            {
                myIsReplyCreated = true;
                createReply();
                FlushReply();
            }
        }

        /// <summary>
        /// Parses the bar times into the reply timeline and writes one column per entry, keyed by
        /// its original formula.
        /// </summary>
        void createReply()
        {
            List<DateTime> timeline = new List<DateTime>();
            try
            {
                // Daily-or-greater times keep their ticks but are tagged Local; intraday times are
                // used as parsed.
                if (myAggregation.IsDailyOrGreater)
                {
                    foreach (var d in (from IExpValue d in myTimes.AsArray select DateTime.Parse(d.AsString)))
                    {
                        timeline.Add(new DateTime(d.Ticks, DateTimeKind.Local));
                    }
                }
                else
                {
                    foreach (var d in (from IExpValue d in myTimes.AsArray select DateTime.Parse(d.AsString)))
                    {
                        timeline.Add(d);
                    }
                }
            }
            catch
            {
                SetError("Error parsing reply times");
                return;
            }

            foreach (var info in mySnapshotInfo.Values)
            {
                if (info.Status == StatusCode.Ok && info.Result.AsArray != null)
                {
                    var vals = info.Result.AsArray;
                    // Values are in the reverse order of the timeline: with three values,
                    // timeline[0] gets vals[2] and timeline[2] gets vals[0].
                    for (int i = 0; i < vals.Length; i++)
                        ReplyBuilder.MergeCell(info.OriginalFormula, timeline[i], NullIfInvalid(vals[vals.Length - 1 - i].ObjectValue));
                }
                else
                    for (int i = 0; i < timeline.Count; i++)
                        ReplyBuilder.MergeCell(info.OriginalFormula, timeline[i], info.Result.ToString());
            }

            ReplyBuilder.SetExternalTimeline(timeline);
            FlushReply();
        }

        /// <summary>
        /// Turns the library's undefined sentinel for each listed type into null, so such cells
        /// stay empty; values of other types pass through unchanged.
        /// </summary>
        static object NullIfInvalid(object val)
        {
            if (val != null)
            {
                if (val is int && Value.IsUndefined((int)val))
                    val = null;
                else if (val is long && Value.IsUndefined((long)val))
                    val = null;
                else if (val is double && Value.IsUndefined((double)val))
                    val = null;
                else if (val is Price && Value.IsUndefined((Price)val))
                    val = null;
                else if (val is DateTime && Value.IsUndefined((DateTime)val))
                    val = null;
                else if (val is Date && Value.IsUndefined((Date)val))
                    val = null;
                else if (val is DateOrDateTime && Value.IsUndefined((DateOrDateTime)val))
                    val = null;
            }
            return val;
        }

        /// <summary>
        /// Handlers are removed before the reference is released, so the record and the nodes raise
        /// nothing into this link afterwards. A second call finds nothing left to release.
        /// </summary>
        void disposeRecords()
        {
            if (myTimeRecord != null)
            {
                myTimeRecord.StatusChangedEvent -= onTimeRecordStatusChanged;
                myTimeRecord.FieldsChangedEvent -= onTimeRecordFieldsChanged;
                myTimeRecord.DecrementRefCount();
                myTimeRecord = null;
            }

            if (mySnapshotNodes != null)
            {
                foreach (var item in mySnapshotNodes)
                    if (item != null)
                    {
                        item.ValueChanged -= onSnapshotNodeValueChanged;
                        item.Dispose();
                    }
                mySnapshotNodes.Clear();
            }
        }

        /// <summary>
        /// Ignores sources other than the current record; only Error is handled here, because Ok is
        /// acted on in onTimeRecordFieldsChanged.
        /// </summary>
        void onTimeRecordStatusChanged(StatusSource source)
        {
            if ((object)source != myTimeRecord)
                return;

            if (myTimeRecord.StatusCode == StatusCode.Error)
                SetError(source.StatusDescription.ToString());

        }

        #endregion

        #endregion

        #region ISvcLink Members

        /// <summary>
        /// Flags and snapshot info are left as they are; the next KitConnected resets them.
        /// </summary>
        public void KitDisconnected()
        {
            disposeRecords();
        }

        /// <summary>
        /// Records are released and the listener removed before the base release.
        /// </summary>
        public override void Release()
        {
            disposeRecords();

            KitProvider.Instance.RemoveListener(this);

            base.Release();
        }

        #endregion
    }
}
