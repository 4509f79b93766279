/*
 * Builds a forward-curve table reply from snapshot expression values while a kit is connected.
 * KitConnected checks entitlement and snapshot mode, then passes the formulas and contract
 * settings to a chain calculator. Its callback parses the returned XML into symbols, chain
 * expressions and per-curve counts, converts request parameters into time-series settings and
 * opens a historic time record over the symbols. Once the record is Ok, calculateSnapshot wraps
 * each chain expression in a Snapshot node over the record's bar times. tryMergeValues gathers
 * node results until none is pending, then createReply writes the table. disposeRecords resets
 * this state on reconnect, disconnect and Release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Providers.KitProvider.Utility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.HistoricRecord;
using DalleZo.Avalanche.KitSupport;
using JaltaZa.Interfaces;
using JaltaZa.Implementation.Values;
using JaltaZa.Implementation.ExpressionNodes;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;
using CommonUtility;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.ProxyKitSupport;
using DORLABEX.Base.Enums;
using DORLABEX.Clients.Common;
using System.Xml.Linq;
using DalleZo.Avalanche.Utility;
using DORLABEX.Base.ForwardCurves;
using System.Xml.XPath;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    /// <summary>
    /// Registered as a kit listener in the constructor and removed in Release, so KitConnected and
    /// KitDisconnected drive the whole life cycle of the request.
    /// </summary>
    public class ForwardCurvesTableSvcLink : ForwardCurvesTableSvcLinkBase, KitListener
    {
        /// <summary>
        /// Bar-time record opened in the chain callback; its BAR_TIME field supplies the timeline
        /// for every snapshot node, and disposeRecords drops its reference.
        /// </summary>
        private HistoricTimeRTDRecord myTimeRecord;
        /// <summary>
        /// Bar times split from BAR_TIME into an array value; calculateSnapshot shares it with
        /// every Snapshot node, and createReply parses it back into the reply timeline.
        /// </summary>
        private IExpValue myTimes;
        /// <summary>
        /// Every snapshot node created for the current connection, kept so disposeRecords can
        /// unsubscribe and dispose them.
        /// </summary>
        private List<IExpNode> mySnapshotNodes = new List<IExpNode>();

        /// <summary>
        /// Once-only guards: the first stops calculateSnapshot from running twice and is reset by
        /// disposeRecords; the second stops tryMergeValues from building the reply more than once.
        /// </summary>
        private bool myIsSnapshotCalculated, myIsReplyCreated;

        /// <summary>
        /// Request formulas joined with ';'; calculateSnapshot only tests whether it is empty and
        /// what its first character is.
        /// </summary>
        private String myExpression;

        private List<String> mySymbols;
        /// <summary>
        /// Chain expressions in XML order; myFormulasPerCurve below holds the same expressions
        /// grouped under each curve name.
        /// </summary>
        private List<String> myFormulas;
        private List<Tuple<String, List<String>>> myFormulasPerCurve;
        private EFillOption myFillOpt;
        private DayOfWeekMask myDowMask;
        private Aggregation myAggregation;
        private TimeOfDayRange myIntradayTimeRange;
        private MonthMask myMonthMask;
        private String myTimeRefType;
        private TimelineSpec myTimeline;
        private TimeRangeSpec myTimeRange;

        /// <summary>
        /// Calculation state per key, where the key is either a preprocessor field name or a
        /// Snapshot(...) string; formulas that yield the same key share one entry.
        /// </summary>
        private Dictionary<String, SnapshotNodeCalculationInfo> mySnapshotInfo = new Dictionary<String, SnapshotNodeCalculationInfo>();

        public ForwardCurvesTableSvcLink(NodeSvcLink link) : base(link)
        {
            KitProvider.Instance.AddListener(this);
        }

        public void KitConnected()
        {
            // Nothing happens unless the kit reports Connected.
            var kit = KitProvider.Instance.Kit;
            if (kit.ConnectionStatus != EConnectionStatus.Connected)
                return;

            // Keeps the shared factory's current kit in step with the provider; the as-cast stores
            // null when the kit is not a Kit.
            if (CommonExpressionEngineValueLinkFactory.CurrentKit != kit)
                CommonExpressionEngineValueLinkFactory.CurrentKit = kit as Kit;

            // Drops any record and nodes from an earlier connection before the checks, so a failed
            // check leaves nothing running.
            disposeRecords();
            
            if (!EnablementsHandler.Instance.AllowForwardCurves)
            {
                SetError("Not entitled for Forward Curves");
                return;
            }

            if (!this.RqView.Base.IsSnapshot.Value)
            {
                SetError("Supporting only snapshot values");
                return;
            }

            var frm = this.RqView.Formulas.GetStringList();
            myExpression = String.Join(";", frm);

            // The four request values become the calculator's arguments: formulas as an array, the
            // rest as single values.
            IExpValue expContract = new ExpValue(this.RqView.ContractFilter.Value);
            IExpValue expSymCount = new ExpValue(this.RqView.ContractCount.Value.ToString());
            IExpValue expFormulas = new ExpValue(frm, ExpressionValueType.Array);
            IExpValue expRelative = new ExpValue(this.RqView.ContractRollingRelative.Value.ToString());

            var calc = new ChainExpressionCalculator();
            // Setup continues in chainExpressionCalculator_ValueCalculated when this calculator
            // raises ValueCalculated.
            calc.ValueCalculated += chainExpressionCalculator_ValueCalculated;
            calc.CalculateValue(expFormulas, expContract, expSymCount, expRelative);
        }

        private void chainExpressionCalculator_ValueCalculated(IFunctionValueCalculator sender, IExpValue result)
        {
            // Detaches and disposes the calculator that raised the event, so each calculator
            // reports to this link once.
            sender.ValueCalculated -= chainExpressionCalculator_ValueCalculated;
            if (sender is IDisposable)
                (sender as IDisposable).Dispose();

            if (String.IsNullOrEmpty(result.AsString))
            {
                SetError("Invalid Symbols");
                return;
            }

            List<String> fcSymbols = null;
            List<String> chainExpressions = null;
            List<Tuple<String, int>> expressionCounts = null;
            // Any of the three lists may come back shorter than expected when the XML lacks a
            // section; see ParseFCXML.
            ParseFCXML(result.AsString, out fcSymbols, out chainExpressions, out expressionCounts);

            // The record namespace is the symbol list joined with ';', e.g. symbols A and B give
            // "A;B".
            string fcNameSpace = String.Join(";", fcSymbols);

            myFormulas = chainExpressions;
            mySymbols = fcSymbols;
            myFormulasPerCurve = new List<Tuple<string, List<string>>>();
            // Slices the flat expression list into per-curve groups in order; e.g. counts
            // (X,2),(Y,1) over [f1,f2,f3] give X:[f1,f2] and Y:[f3]. The counts must not sum past
            // the number of chain expressions, or indexing throws.
            int nextExpression = 0;
            foreach (var e in expressionCounts)
            {
                var l = new List<string>();
                for (int i = 0; i < e.Item2; i++)
                {
                    l.Add(myFormulas[nextExpression++]);
                }
                myFormulasPerCurve.Add(new Tuple<string, List<string>>(e.Item1, l));
            }

            myFillOpt = ParamsConversionUtility.EFillOptionFromEFill(this.RqView.Fill.Value);

            myDowMask = new DayOfWeekMask(ParamsConversionUtility.DayOfWeekMaskFromString(this.RqView.DayOfWeek.Value));
            // The aggregation conversion can throw; its message becomes the error reply and no
            // record is opened.
            try
            {
                myAggregation = ParamsConversionUtility.AggregationFromEAggregation(this.RqView.AggregationType.Value,
                    this.RqView.AggregationCount.Value);
            }
            catch (Exception e)
            {
                SetError(e.Message);
                return;
            }

            String timeRange = this.RqView.IntradayTimeRange.Value;
            if (!String.IsNullOrEmpty(timeRange))
            {
                // E.g. "09:00-17:00" becomes "09:00-17:00 L", while a value already ending in l or
                // L is kept; an empty or unparsable range falls back to FULL just below.
                if (!timeRange.ToUpperInvariant().EndsWith("L", StringComparison.InvariantCulture))
                    timeRange += " L";
            }
            if (!ParamsConversionUtility.ParseTimeOfDayRange(timeRange, out myIntradayTimeRange))
                myIntradayTimeRange = TimeOfDayRange.FULL;
            myMonthMask = new MonthMask(this.RqView.Months.Value);

            myTimeline = new TimelineSpec(ParamsConversionUtility.MergingStrategyFromEMergeOption(this.RqView.TimelineMerge.Value),
                "", null);

            // When the start period is given in bars, the count goes into the time range and the
            // start time becomes MinValue; a zero count is turned into -1, the same as not using
            // bars.
            int bars = -1;
            // now check if the bars option is byBar selected, for the fastest loading
            if (this.RqView.StartPeriod.Unit.Value == "B")
                bars = this.RqView.StartPeriod.Bars.Value;
            if (bars == 0)
                bars = -1;

            bool isIntradayOrLess = this.RqView.AggregationType.NotNull && EAggregationUtil.IsIntraday(this.RqView.AggregationType.Value);
            // Converts to UTC only for intraday aggregation, and never converts MinValue, so an
            // open start stays MinValue.
            Func<DateTime, DateTime> MakeUtcIfNeeded = fc => isIntradayOrLess && fc > DateTime.MinValue ? fc.ToUniversalTime() : fc;
            var startDT = bars > 0 ? DateTime.MinValue : this.RqView.StartPeriod.Time.Value;
            var endDT = this.RqView.EndPeriod.Time.Value;
            var start = MakeUtcIfNeeded(startDT);
            var end = MakeUtcIfNeeded(endDT);

            myTimeRange = new TimeRangeSpec(start, end, bars, false);
            myTimeRange.Aggregation = myAggregation;

            if (myAggregation.IsIntraday || myAggregation.IsTickBar)
                // In case an intraday aggregation was selected and the time range is not specified, set it to full day
                if (myIntradayTimeRange == null && myFillOpt != EFillOption.None)
                    myIntradayTimeRange = TimeOfDayRange.FULL;

            // Checked before the record is created, so an oversized request opens nothing.
            if (!ValueLinkSource.IsValidNumberOfBars(myTimeRange, myAggregation, myIntradayTimeRange, myDowMask, myMonthMask))
            {
                SetError("Too many bars requested.");
                return;
            }

            myTimeRecord = new HistoricTimeRTDRecord(CommonExpressionEngineValueLinkFactory.CurrentKit,
                fcNameSpace, myFillOpt, myDowMask, myAggregation, myIntradayTimeRange,
                myMonthMask, myTimeRefType, myTimeline, myTimeRange);

            myTimeRecord.FieldsChangedEvent += onTimeRecordFieldsChanged;
            myTimeRecord.StatusChangedEvent += onTimeRecordStatusChanged;

            // If the record is already Ok the snapshot is computed now; otherwise
            // onTimeRecordFieldsChanged starts it when the record turns Ok.
            if (myTimeRecord.StatusCode == StatusCode.Ok)
            {
                calculateSnapshot();
            }
        }

        /// <summary>
        /// Reads a ChainInfo document: ExpressionCount entries under MetaData/Order give (name,
        /// Count) pairs, Chain elements give expressions, and Symbol/Name give symbols. A missing
        /// ChainInfo root yields three empty lists; a missing Chains or Symbols section, a Chain
        /// without an Expression child or a Symbol without a Name stops parsing and returns what
        /// was collected so far. A non-numeric Count makes Int32.Parse throw.
        /// </summary>
        private void ParseFCXML(String result, out List<String> fcSymbols, out List<String> chainExpressions, out List<Tuple<String, int>> expressionCounts)
        {
            fcSymbols = new List<string>();
            chainExpressions = new List<string>();
            expressionCounts = new List<Tuple<String, int>>();

            XDocument doc = XDocument.Parse(result);
            var root = doc.Element("ChainInfo");
            if (root is null)
            {
                return;
            }
            foreach (var exp in root.Element("MetaData").Element("Order").Elements("ExpressionCount"))
            {
                var name = exp.Value;
                var count = Int32.Parse(exp.Attribute("Count").Value);
                expressionCounts.Add(new Tuple<string, int>(name, count));
            }
            var chains = root.Element("Chains");
            if (chains is null)
            {
                return;
            }
            foreach (var chain in chains.Elements("Chain"))
            {
                if (chain.Element("Expression") is null)
                {
                    return;
                }
                // Takes the whole text content of the Chain element, not only its Expression
                // child.
                chainExpressions.Add(chain.Value);
            }

            var symbols = root.Element("Symbols");
            if (symbols is null)
            {
                return;
            }
            foreach (var sym in symbols.Elements("Symbol"))
            {
                var name = sym.Element("Name");
                if (name is null)
                {
                    return;
                }
                fcSymbols.Add(name.Value);
            }
        }

        /// <summary>
        /// Runs at most once per kit connection. The flag is set before any work, so repeated OK field
        /// events and an "N/A" outcome never trigger a second run.
        /// </summary>
        private void calculateSnapshot()
        {
            if (myIsSnapshotCalculated)
                return;

            myIsSnapshotCalculated = true;

            // BAR_TIME holds the bar times as one '|'-separated string; "N/A" means no times are
            // available.
            string barTimes = myTimeRecord.ReadField(StandardRecordFields.BAR_TIME) as string;
            if (barTimes == "N/A")
            {
                SetError("N/A");
                return;
            }

            // E.g. "t1|t2|" gives [t1, t2]; empty entries are dropped.
            myTimes = new ExpValue(barTimes.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries), ExpressionValueType.Array);
            var array = myTimes.AsArray;
            // endDate stays MinValue when the time range has no end.
            DateTime endDate = DateTime.MinValue;
            if (myTimeRange.IsEndDefined)
                endDate = myTimeRange.EndTime.Value;

            foreach (var no in myFormulas)
            {
                // The result of DecodeSeparatorString is both the OriginalFormula shown in the
                // reply and the input to the preprocessor.
                var noSep = EncryptionManager.DecodeSeparatorString(no);
                // A preprocessor is built per formula, with the aggregation code followed by
                // "[tl:" and the timeline merge strategy.
                ExpPreprocessorTimeSeries pred = new ExpPreprocessorTimeSeries(
                    CommonExpressionEngineValueLinkFactory.NameProvider,
                    myAggregation.ToCode() + "[tl:" + myTimeline.Merge.ToString() + "]",
                    null, null);
                string exp = myExpression;
                String fieldName = null;
                if (!String.IsNullOrEmpty(myExpression))
                {
                    // The test reads the first character of the joined expression, so the first
                    // formula's prefix selects this branch for every formula.
                    if (myExpression[0] != '@')
                    {
                        exp = pred.Preprocess(noSep, new ExpPreprocessTSOptions()
                        {
                            GenerateIndexOrDate = false,
                            EndDate = endDate,
                            IntradayTimeRange = (myIntradayTimeRange != null) &&
                                                (myIntradayTimeRange != TimeOfDayRange.FULL)
                                ? myIntradayTimeRange.ToString()
                                : null
                        }, out fieldName);
                    }
                    else
                    {
                        // some algorithms, for optimization, cease the by bar tokenization process, so they are "already computed"
                        // that's why there is a '@' before they expression; at this point we remove that '@', because it would be an error
                        // for the expression engine
                        exp = noSep.StartsWith("@") ? noSep.Substring(1) : noSep;
                    }
                }
                // Without a field name, the key embeds expression, bar times and fill option, so
                // identical expressions over the same times collapse into one entry.
                string key;
                if (!String.IsNullOrEmpty(fieldName))
                {
                    key = fieldName;
                }
                else
                {
                    key = String.Format("Snapshot({0},{1},{2})", exp, barTimes, myFillOpt);
                }

                // On a duplicate key the first formula's OriginalFormula and PreprocessFormula are
                // kept.
                if (!mySnapshotInfo.ContainsKey(key))
                {
                    mySnapshotInfo.Add(key, new SnapshotNodeCalculationInfo()
                    {
                        Status = StatusCode.Downloading,
                        OriginalFormula = noSep,
                        PreprocessFormula = exp
                    });
                }
            }

            foreach (string key in mySnapshotInfo.Keys)
            {
                IExpFunction snapshot = CommonExpressionEngineValueLinkFactory.ExpNodeFactory.Functions.Get("Snapshot");

                IExpNode content;
                // Only Snapshot( keys get a parsed expression; field-name keys get an invalid node
                // carrying the key as its error message and definition.
                if (key.StartsWith("Snapshot("))
                {
                    content = CommonExpressionEngineValueLinkFactory.ExpNodeFactory.BuildExpression(mySnapshotInfo[key].PreprocessFormula);
                }
                else
                {
                    var invalid = new ExpNodeInvalid() { ErrorMessage = key };
                    invalid.Definition = key;
                    content = invalid;
                }
                IExpNode times = new ExpNodeConst(myTimes);
                times.Definition = barTimes;
                IExpNode fill = new ExpNodeConst(new ExpValue(myFillOpt.ToString()));
                fill.Definition = myFillOpt.ToString();

                // The times node and the Snapshot node are wrapped in proxy nodes only when the
                // factory is the concrete ExpNodeFactory.
                if (CommonExpressionEngineValueLinkFactory.ExpNodeFactory is ExpNodeFactory)
                {
                    times = (CommonExpressionEngineValueLinkFactory.ExpNodeFactory as ExpNodeFactory).NodeManager.CreateProxyExpressionNode(times as ExpNodeConst);
                }

                IExpNode snapshotExpNode = snapshot.Create(
                    content,
                    times,
                    fill);

                // The key is set as Definition before any proxy wrapping; tryMergeValues finds the
                // entry by the node's Definition.
                snapshotExpNode.Definition = key;
                if (CommonExpressionEngineValueLinkFactory.ExpNodeFactory is ExpNodeFactory && snapshotExpNode is ExpNode)
                {
                    snapshotExpNode = (CommonExpressionEngineValueLinkFactory.ExpNodeFactory as ExpNodeFactory).NodeManager.CreateProxyExpressionNode(snapshotExpNode as ExpNode);
                }
                mySnapshotNodes.Add(snapshotExpNode);
                // Subscribed before reading Value, and a value already present is merged at once,
                // so results that arrive either way are counted.
                snapshotExpNode.ValueChanged += onSnapshotNodeValueChanged;
                IExpValue val = snapshotExpNode.Value;
                if (val != null)
                {
                    if (!ExpValue.IsEmpty(val))
                    {
                        tryMergeValues(snapshotExpNode, val);
                    }
                }
            }
        }

        /// <summary>
        /// Every fields event reports progress; Ok starts the snapshot, which runs at most once,
        /// and Error gives an "N/A" error reply.
        /// </summary>
        private void onTimeRecordFieldsChanged(Record record, RecordField[] changedFields)
        {
            if (record is HistoricTimeRTDRecord)
            {
                reportProgress((record as HistoricTimeRTDRecord).ProgressMessage);
            }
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
        /// Expects at least five '|'-separated tokens; the first is ignored, tokens 1 to 3 are
        /// integers and token 4 is text. E.g. "p|100|40|10|Loading" gives Total 100, Current 40,
        /// MinRows 10 and Message "Loading". Shorter strings are ignored, and a non-numeric count
        /// makes Int32.Parse throw.
        /// </summary>
        private void reportProgress(String progress)
        {
            if (String.IsNullOrEmpty(progress))
                return;

            if (!String.IsNullOrWhiteSpace(progress))
            {
                String[] toks = progress.Split(new char[] { '|' });
                if (toks.Length >= 5)
                {
                    int total = Int32.Parse(toks[1]);
                    int current = Int32.Parse(toks[2]);
                    int minRows = Int32.Parse(toks[3]);
                    String message = toks[4];
                    InfoBuilder.Set((TStringParam)"Total", new TScalar<int>(total));
                    InfoBuilder.Set((TStringParam)"Current", new TScalar<int>(current));
                    InfoBuilder.Set((TStringParam)"MinRows", new TScalar<int>(minRows));
                    InfoBuilder.Set((TStringParam)"Message", (FlatHandle)message);
                    FlushInfo();
                }
            }
        }

        private void onSnapshotNodeValueChanged(JaltaZa.Interfaces.IExpNode node, Object value)
        {
            tryMergeValues(node, value);
        }

        /// <summary>
        /// Records one node's result in its entry and builds the reply once no entry is still
        /// Downloading.
        /// </summary>
        private void tryMergeValues(IExpNode node, object value)
        {
            if (myIsReplyCreated) return;

            ExpValue valMain = value as ExpValue;
            // Null or empty values leave every status unchanged.
            if (value == null || ExpValue.IsEmpty(value as ExpValue))
            {
                // The ExpValue could be empty or reflect an error
                return;
            }
            SnapshotNodeCalculationInfo nodeInfo;
            // Values from nodes whose Definition matches no key are ignored.
            if (!mySnapshotInfo.TryGetValue(node.Definition, out nodeInfo))
            {
                return;
            }
            // An error value marks the entry Error, a calculated value marks it Ok, and a
            // not-yet-calculated value leaves it Downloading.
            if (valMain.IsError)
            {
                nodeInfo.Status = StatusCode.Error;
                nodeInfo.Result = valMain;
            }
            else if (!ExpValue.IsNotCalculated(valMain))
            {
                nodeInfo.Status = StatusCode.Ok;
                nodeInfo.Result = valMain;
            }
            int nPending = 0;
            int nError = 0;
            int nOk = 0;
            foreach (SnapshotNodeCalculationInfo nodeInfo2 in mySnapshotInfo.Values)
            {

                switch (nodeInfo2.Status)
                {
                    case StatusCode.Downloading:
                        nPending++;
                        break;
                    case StatusCode.Error:
                        nError++;
                        break;
                    case StatusCode.Ok:
                        nOk++;
                        break;
                    default:
                        break;
                }
            }
            // E.g. three entries at Ok, Error and Ok give nPending 0, so the reply is built even
            // though one entry failed.
            if (nPending == 0)
            {
                // Set before createReply so value events arriving afterwards return at once.
                myIsReplyCreated = true;
                createReply();
                FlushReply();
            }
        }

        private void createReply()
        {
            // Every bar time is parsed with DateTime.Parse; one failure reports an error and
            // writes no cells.
            List<DateTime> times = new List<DateTime>();
            try
            {
                foreach (var d in myTimes.AsArray.Select(d => DateTime.Parse(d.AsString)))
                {
                    times.Add(d);
                }
            }
            catch
            {
                SetError("Error parsing reply times");
                return;
            }

            foreach (SnapshotNodeCalculationInfo nodeInfo in mySnapshotInfo.Values)
            {
                // Ok array results pair times[i] with arr[Length-1-i]; e.g. values v0, v1, v2 put
                // v2 at times[0] and v0 at times[2]. Undefined markers become empty cells through
                // NullIfInvalid.
                if (nodeInfo.Status == StatusCode.Ok && nodeInfo.Result.AsArray != null)
                {
                    var arr = nodeInfo.Result.AsArray;
                    //In order for the timeline merging to work, start with the last bar
                    for (int i = 0; i < arr.Length; i++)
                    {
                        ReplyBuilder.MergeCell(nodeInfo.OriginalFormula, times[i], NullIfInvalid(arr[arr.Length - 1 - i].ObjectValue));
                    }
                }
                else
                {
                    // Error case - fill the cells with the error
                    for (int i = 0; i < times.Count; i++)
                    {
                        // Error or non-array results write the result's string text into every
                        // time row of that formula.
                        ReplyBuilder.MergeCell(nodeInfo.OriginalFormula, times[i], (nodeInfo.Result as object).ToString());
                    }
                }
            }
            // Besides the cells, the reply carries the timeline, the flat formula list, the
            // per-curve grouping and the symbols read from the chain XML.
            ReplyBuilder.SetExternalTimeline(times);
            ReplyBuilder.SetFormulas(myFormulas);
            ReplyBuilder.SetFormulasPerCurve(myFormulasPerCurve);
            ReplyBuilder.SetTimelineSymbols(mySymbols);
        }

        /// <summary>
        /// Unsubscribes before releasing the record and nodes; clearing the flag and entries lets
        /// the next KitConnected compute the snapshot again.
        /// </summary>
        private void disposeRecords()
        {
            if (myTimeRecord != null)
            {
                myTimeRecord.StatusChangedEvent -= onTimeRecordStatusChanged;
                myTimeRecord.FieldsChangedEvent -= onTimeRecordFieldsChanged;
                // The record is released by lowering its reference count, not disposed here.
                myTimeRecord.DecrementRefCount();
                myTimeRecord = null;
            }
            if (mySnapshotNodes != null)
            {
                foreach (IExpNode node in mySnapshotNodes)
                {
                    if (node != null)
                    {
                        node.ValueChanged -= onSnapshotNodeValueChanged;
                        (node as IDisposable).Dispose();
                    }
                }
                mySnapshotNodes.Clear();
            }
            myIsSnapshotCalculated = false;
            mySnapshotInfo.Clear();
        }

        private void onTimeRecordStatusChanged(StatusSource source)
        {
            // Events from any other source are ignored; an error on this record becomes the error
            // reply with its status description.
            if (source != myTimeRecord)
                return;

            if (myTimeRecord.StatusCode == StatusCode.Error)
                SetError(source.StatusDescription.ToString());
        }

        /// <summary>
        /// Replaces the undefined marker of each listed value type with null; other values, and
        /// null, are returned unchanged.
        /// </summary>
        private static Object NullIfInvalid(Object val)
        {
            if (val != null)
            {
                if ((val is int) && DalleZo.Avalanche.Value.IsUndefined((int)val))
                    val = null;
                else if ((val is long) && DalleZo.Avalanche.Value.IsUndefined((long)val))
                    val = null;
                else if ((val is double) && DalleZo.Avalanche.Value.IsUndefined((double)val))
                    val = null;
                else if ((val is Price) && ((Price)val).IsUndefined())
                    val = null;
                else if ((val is DateTime) && DalleZo.Avalanche.Value.IsUndefined((DateTime)val))
                    val = null;
                else if ((val is Date) && ((Date)val).IsUndefined)
                    val = null;
                else if ((val is DateOrDateTime) && ((DateOrDateTime)val).IsUndefined)
                    val = null;
            }
            return val;
        }

        public void KitDisconnected()
        {
            disposeRecords();
        }

        /// <summary>
        /// Tears down records and nodes, stops listening to the kit, then lets the base class
        /// release.
        /// </summary>
        public override void Release()
        {
            disposeRecords();
            KitProvider.Instance.RemoveListener(this);
            base.Release();
        }
    }
}
