/*
 * Turns a comma-separated parameter string into one published value, choosing a mode by prefix:
 * symbol names, a chain expression whose string result is passed straight through, or the default
 * snapshot mode. In the default mode, a chain calculator returns ChainInfo XML, which yields
 * symbols and formulas. The callback then validates aggregation and bar count and opens a
 * HistoricTimeRTDRecord for those symbols. When the record reports Ok, CalculateSnapshot builds
 * one Snapshot node per distinct formula over the record's bar times. TryMergeValues collects each
 * node's result in mySnapshotInfo and publishes a single XML document once none is still
 * Downloading, with progress XML published until then. Value plus ValueChangedEvent carry every
 * output, and Dispose unhooks and releases the record and the nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JaltaZa.Implementation.ExpressionNodes;
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;

using DalleZo.Avalanche.HistoricRecord;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;

using System.Xml.Linq;
using CommonUtility;

namespace DalleZo.Avalanche.Utility
{
    public class ForwardCurvesSnapshotValueLink : IValueLink, StatusSource, IDisposable
    {
        /// <summary>
        /// Inner text of a prefixed parameter string in the prefix modes, or the first comma field
        /// (the ';'-separated formula list) in the default mode; it is also exposed as
        /// CreationString.
        /// </summary>
        private string myExpression;
        private string myFilter;
        /// <summary>
        /// Every Snapshot node created, kept so Dispose can unhook and dispose them.
        /// </summary>
        private List<IExpNode> snapshotNodes = new List<IExpNode>();
        /// <summary>
        /// One entry per distinct Snapshot node definition; TryMergeValues finds an entry by the
        /// node's Definition, so keys and node definitions must match exactly.
        /// </summary>
        private Dictionary<string, SnapshotNodeCalculationInfo> mySnapshotInfo;
        /// <summary>
        /// Name of the fill option parsed from the aggregation, or None when the aggregation gives
        /// none.
        /// </summary>
        private string myFill;
        private string myTimeRangeString;
        private string myAggregation;
        /// <summary>
        /// Formulas read from the Chain elements of the ChainInfo XML, filled before
        /// CalculateSnapshot runs.
        /// </summary>
        private List<string> myFormulas;
        private Aggregation agg;
        private HistoricTimeRTDRecord historicRecord;
        /// <summary>
        /// Bar times from the record's BAR_TIME field, used both as the Snapshot date argument and
        /// as the XML timeline.
        /// </summary>
        private IExpValue myDates;
        /// <summary>
        /// Set on the first CalculateSnapshot call so later record updates do not rebuild nodes,
        /// and so progress messages stop overwriting the value.
        /// </summary>
        private bool isSnapshotCalculated = false;
        /// <summary>
        /// Set after the final XML is published; later node changes are then ignored.
        /// </summary>
        private bool bResponseHasBeenSent = false;
        /// <summary>
        /// Expects "__PROGRESS__|total|current|rows|nextSymbols"; for example
        /// "__PROGRESS__|10|3|120|A;B" gives Total="10", Current="3", CalculatedRows="120",
        /// NextSymbols="A;B". Parts past the fifth are ignored, and a wrong marker or fewer than
        /// five parts returns null.
        /// </summary>
        private string CreateProgressXML(string progress)
        {
            if (string.IsNullOrEmpty(progress))
                return null;

            string[] parts = progress.Split(new char[] { '|' });

            // Split always returns at least one element, so parts[0] is readable before the length
            // test.
            if (parts[0] != "__PROGRESS__" || parts.Length < 5)
                return null;

            string Total = parts[1];
            string Current = parts[2];
            string CalculatedRows = parts[3];
            string NextSymbols = parts[4];

            XElement roott = new XElement("Root");
            XElement xprogress = new XElement("Progress",
                              new XAttribute("NextSymbols", NextSymbols),
                              new XAttribute("Total", Total),
                              new XAttribute("Current", Current),
                              new XAttribute("CalculatedRows", CalculatedRows)
                              );
            roott.Add(xprogress);

            return roott.ToString();
        }

        /// <summary>
        /// Only the default branch creates mySnapshotInfo; the two prefixed branches return early
        /// and never reach the snapshot path.
        /// </summary>
        public ForwardCurvesSnapshotValueLink(string agreggatedParameters)
        {
            FieldNamesManager.Instance.Touch();
            if (agreggatedParameters.StartsWith("@SYMBOLNAMES"))
            {
                // Skips the 12-character prefix plus two more characters and drops the last two;
                // an input too short for this makes Substring throw.
                myExpression = agreggatedParameters.Substring(14, agreggatedParameters.Length - 16);
                ExpValue expression = new ExpValue(myExpression);
                TSSymbolNamesCalculator kitCalc = new TSSymbolNamesCalculator();
                kitCalc.ValueCalculated += new ValueCalculatedEventHandler(symbolNamesCalculator_ValueCalculated);
                kitCalc.CalculateValue(expression);
                return;
            }
            if (agreggatedParameters.StartsWith("@CHAINEXPRESSION"))
            {
                // Skips the 16-character prefix plus one character and drops the final character.
                myExpression = agreggatedParameters.Substring(17, agreggatedParameters.Length - 18);
                // Parameters are comma-separated with surrounding quotes and spaces trimmed; with
                // fewer than four the constructor returns and no value is ever published.
                var paramStringArr = myExpression.Split(new string[] { "," }, StringSplitOptions.None).Select(e => e.Trim('"', ' ')).ToArray();
                if (paramStringArr.Length < 4)
                    return;

                string expression = paramStringArr[0];
                myFilter = paramStringArr[1];
                string currentTime = paramStringArr[2];
                string symbolRoot = paramStringArr[3];

                if (myExpression.Length < 2)
                    return;
                // Symbols inside the first parameter are ';'-separated, and each one is decoded
                // separately by DecodeSeparatorString.
                List<string> symbolList = expression.Split(';').Select(e => CommonUtility.EncryptionManager.DecodeSeparatorString(e.Trim('"'))).ToList();

                ExpValue filter = new ExpValue(myFilter);
                ExpValue time = new ExpValue(currentTime);
                ExpValue symbols = new ExpValue(symbolList, ExpressionValueType.String);
                ExpValue root = new ExpValue(symbolRoot);
                ChainExpressionCalculator chainExpCalc = new ChainExpressionCalculator();
                chainExpCalc.ValueCalculated += new ValueCalculatedEventHandler(chainExpressionCalculator_ValueCalculated);
                chainExpCalc.CalculateValue(symbols, filter, time, root);
                return;
            }
            // Default mode needs six comma fields: formulas, aggregation, time range, filter,
            // current time and root; with fewer it returns and nothing is calculated.
            string[] str = agreggatedParameters.Split(new string[] { "," }, StringSplitOptions.None);
            if (str.Length < 6)
                return;
            mySnapshotInfo = new Dictionary<string, SnapshotNodeCalculationInfo>();
            myFill = EFillOption.None.ToString();
            myExpression = "";
            myTimeRangeString = "";
            myExpression = str[0];
            myAggregation = str[1];
            Aggregation parentAggregation;
            EFillOption? parentFillOptions;
            string[] additionalOptions;
            // At this point the aggregation is parsed only for its fill option; the callback
            // parses it again for bars and decorators.
            ValueLinkSource.parseAggregation(myAggregation, out parentAggregation, out parentFillOptions, out additionalOptions);
            myFill = (parentFillOptions.HasValue ? parentFillOptions.Value.ToString() : EFillOption.None.ToString());
            myTimeRangeString = str[2];
            myFilter = str[3];
            string currentTime1 = str[4];
            string symbolRoot1 = str[5];
            // Each ';'-separated formula is trimmed of quotes and decoded, then passed as a string
            // list.
            ExpValue expression1 = new ExpValue(myExpression.Split(new char[] { ';' }).Select(e => CommonUtility.EncryptionManager.DecodeSeparatorString(e.Trim('"'))).ToList(), ExpressionValueType.String);
            ExpValue filter1 = new ExpValue(myFilter);
            ExpValue time1 = new ExpValue(currentTime1);
            ExpValue root1 = new ExpValue(symbolRoot1);
            ChainExpressionCalculator chainExpCalc1 = new ChainExpressionCalculator();
            // The default mode uses a different handler from the chain-expression mode, so the
            // result is parsed as ChainInfo XML instead of being published as text.
            chainExpCalc1.ValueCalculated += new ValueCalculatedEventHandler(chainExpressionCalculator_FCValueCalculated);
            chainExpCalc1.CalculateValue(expression1, filter1, time1, root1);
        }

        /// <summary>
        /// Needs historicRecord, myFormulas and mySnapshotInfo to be set, which happens only
        /// through chainExpressionCalculator_FCValueCalculated.
        /// </summary>
        private void CalculateSnapshot()
        {
            if (isSnapshotCalculated == true)
                return;
            // The flag is set before any work, so a FieldsChanged event raised during the build
            // cannot start a second build.
            isSnapshotCalculated = true;
            // BAR_TIME holds the bar times joined by '|'; "N/A" means no data, and that is
            // published as is.
            string field = historicRecord.ReadField(StandardRecordFields.BAR_TIME) as string;

            if (field == "N/A")
            {
                Value = "N/A";
                FireValueChanged();
                return;
            }
            // Empty entries are dropped, so "t1||t2" yields two dates.
            myDates = new ExpValue(field.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries), ExpressionValueType.String);
            foreach (string str in myFormulas)
            {
                string expressionString = CommonUtility.EncryptionManager.DecodeSeparatorString(str);
                ExpPreprocessorTimeSeries expPreprocessorTimeSeries = new ExpPreprocessorTimeSeries(CommonExpressionEngineValueLinkFactory.NameProvider, myAggregation, null, null);
                string preprocessSnapshotFormula = myExpression;
                string replacer = null;
                // An empty myExpression leaves the formula empty; one starting with '@' supplies
                // its own remainder as the formula for every chain formula, skipping
                // preprocessing.
                if (!string.IsNullOrEmpty(myExpression))
                {
                    if (myExpression[0] != '@')
                        preprocessSnapshotFormula = expPreprocessorTimeSeries.Preprocess(expressionString, new ExpPreprocessTSOptions { GenerateIndexOrDate = false }, out replacer);
                    else
                        preprocessSnapshotFormula = preprocessSnapshotFormula.Substring(1);
                }
                string parameterDefinition;
                // A non-empty replacer from preprocessing becomes the key; otherwise the key is
                // "Snapshot(formula,times,fill)".
                if (!string.IsNullOrEmpty(replacer))
                    parameterDefinition = replacer;
                else
                    parameterDefinition = string.Format("Snapshot({0},{1},{2})", (object)preprocessSnapshotFormula, (object)field, (object)myFill);
                // Formulas that produce the same key share one entry and one node, so duplicates
                // are calculated once.
                if (!mySnapshotInfo.ContainsKey(parameterDefinition))
                {
                    mySnapshotInfo.Add(parameterDefinition, new SnapshotNodeCalculationInfo()
                    {
                        Status = DalleZo.Avalanche.StatusCode.Downloading,
                        OriginalFormula = expressionString,
                        PreprocessFormula = preprocessSnapshotFormula
                    });
                }
            }
            foreach (string key in mySnapshotInfo.Keys)
            {
                IExpFunction expFunction = CommonExpressionEngineValueLinkFactory.ExpNodeFactory.Functions.Get("Snapshot");
                IExpNode parNode1;
                // Only keys built here as "Snapshot(" get a parsed formula; a replacer key becomes
                // an invalid node carrying the key as its error message.
                if (key.StartsWith("Snapshot("))
                {
                    parNode1 = CommonExpressionEngineValueLinkFactory.ExpNodeFactory.BuildExpression(mySnapshotInfo[key].PreprocessFormula);
                }
                else
                {
                    ExpNodeInvalid invalidNode = new ExpNodeInvalid() { ErrorMessage = key };
                    invalidNode.Definition = key;
                    parNode1 = invalidNode;
                }
                IExpNode parNode2 = new ExpNodeConst(myDates);
                // The date argument's Definition is the raw '|'-joined field, matching the text
                // used in the key.
                parNode2.Definition = field;
                IExpNode parNode3 = new ExpNodeConst(new ExpValue(myFill));
                parNode3.Definition = myFill;
                if (CommonExpressionEngineValueLinkFactory.ExpNodeFactory is ExpNodeFactory f)
                {
                    parNode2 = f.NodeManager.CreateProxyExpressionNode(parNode2 as ExpNodeConst);
                }

                IExpNode expNode = expFunction.Create(new IExpNode[3] { parNode1, parNode2, parNode3 });
                // The key is written into Definition so TryMergeValues can map this node's results
                // back to its entry.
                expNode.Definition = key;
                if (CommonExpressionEngineValueLinkFactory.ExpNodeFactory is ExpNodeFactory f2 && expNode is ExpNode)
                {
                    expNode = f2.NodeManager.CreateProxyExpressionNode(expNode as ExpNode);
                }
                snapshotNodes.Add(expNode);
                // The handler is attached before the current value is read, so a result is caught
                // whether it was already computed or arrives later.
                expNode.ValueChanged += new JaltaZa.Interfaces.ValueChangedEventHandler(snapshotNode_ValueChanged);

                if (expNode != null)
                {
                    var value = expNode.Value;
                    if (!ExpValue.IsNotCalculated(value) && value != null && !ExpValue.IsEmpty(value))
                        TryMergeValues(expNode, value);
                }  
            }
        }

        /// <summary>
        /// Output is a Root holding a Timeline of Time elements, then one Formula per entry with
        /// one Value per result item.
        /// </summary>
        public string CreateXML()
        {
            XDocument xdoc = new XDocument();
            XElement roott = new XElement("Root");
            XElement xtimeline = new XElement("Timeline");
            try
            {
                // Any bar time that DateTime.Parse rejects makes the whole result the plain string
                // "Error".
                foreach (DateTime dt in myDates.AsArray.Select(d => DateTime.Parse(d.AsString)))
                {
                    XElement xtime = new XElement("Time", dt.ToString());
                    xtimeline.Add(xtime);
                }
            }
            catch
            {
                return "Error";
            }
            roott.Add(xtimeline);
            foreach (SnapshotNodeCalculationInfo item in mySnapshotInfo.Values)
            {
                XElement xformula = new XElement("Formula", new XAttribute("Name", item.OriginalFormula));
                XElement xdata = new XElement("Data");
                if (item.Status == DalleZo.Avalanche.StatusCode.Ok)
                {
                    foreach (IExpValue v in item.Result.AsArray)
                        xdata.Add(new XElement("Value", v.ObjectValue));
                }
                else
                {
                    // A formula that is not Ok repeats its result text once per date, so every
                    // Data row has as many Values as the timeline; three dates and an error give
                    // three identical Values.
                    for (int i = 0; i < myDates.AsArray.Length; i++)
                        xdata.Add(new XElement("Value", item.Result.ToString()));
                }
                xformula.Add(xdata);
                roott.Add(xformula);
            }
            xdoc.Add(roott);
            return xdoc.ToString(SaveOptions.None);
        }

        private void snapshotNode_ValueChanged(IExpNode node, object value)
        {
            TryMergeValues(node, value);
        }

        /// <summary>
        /// Both node change events and the initial read in CalculateSnapshot end here.
        /// </summary>
        private void TryMergeValues(IExpNode node, object value)
        {
            ExpValue expValue = value as ExpValue;
            // Null, empty and not-yet-calculated values are skipped, and so is everything after
            // the final response.
            if (value == null || ExpValue.IsEmpty(value as ExpValue) || ExpValue.IsNotCalculated(expValue) || bResponseHasBeenSent)
                return;

            SnapshotNodeCalculationInfo calculationInfo;
            // Values from a node whose Definition is not a key are dropped.
            if (!mySnapshotInfo.TryGetValue(node.Definition, out calculationInfo))
                return;
            // Errors and successes both leave Downloading, so a failed formula does not block the
            // final response.
            if (expValue.IsError)
            {
                calculationInfo.Status = DalleZo.Avalanche.StatusCode.Error;
                calculationInfo.Result = expValue;
            }
            else
            {
                calculationInfo.Status = DalleZo.Avalanche.StatusCode.Ok;
                calculationInfo.Result = expValue;
            }

            // Publishes only when every entry has left Downloading; with two formulas, the first
            // result updates its status and only the second triggers the XML.
            if (mySnapshotInfo.Values.All(v => v.Status != DalleZo.Avalanche.StatusCode.Downloading))
            {
                Value = CreateXML();
                FireValueChanged();
                bResponseHasBeenSent = true;
            }
        }

        /// <summary>
        /// The calculator is one-shot: the handler is detached and the calculator disposed before
        /// the result is used.
        /// </summary>
        private void chainExpressionCalculator_FCValueCalculated(IFunctionValueCalculator sender, IExpValue result)
        {
            sender.ValueCalculated -= new ValueCalculatedEventHandler(chainExpressionCalculator_FCValueCalculated);
            if (sender is IDisposable)
             (sender as IDisposable).Dispose();

            // An empty result string, meaning no ChainInfo XML, is reported as "Invalid symbols".
            if (string.IsNullOrEmpty(result.AsString))
            {
                myValue = "Invalid symbols";
                FireValueChanged();
                return;
            }

            List<string> symbolsList;

            ParseFCXML(result.AsString, out symbolsList, out myFormulas);

            // Symbols are joined with ';' to form the single symbol string the record and the
            // decorator parser take.
            string multipleSymbolString = string.Join(";", symbolsList);

            string calculatedStringAggregation = myAggregation;

            // agg is stored even when parsing fails, but the method returns before it is used.
            bool parseAggregationString = ValueLinkSource.parseAggregation(calculatedStringAggregation, out Aggregation aggregation, out EFillOption? fillOptions, out string[] additionalOptions);
            agg = aggregation;
            if (!parseAggregationString)
            {
                StatusCode = DalleZo.Avalanche.StatusCode.Error;
                myValue = ExpValue.CreateError("Invalid aggregation string");
                FireValueChanged();
                return;
            }

            // Checks run in this order: aggregation, decorators, empty symbol string, bar count.
            // The first failure sets Error status and publishes its message.
            bool parseAggDecoratorsResult = ValueLinkSource.parseAggDecorators(additionalOptions, multipleSymbolString,
                out TimeOfDayRange timeOfDayRange, out DayOfWeekMask dayOfWeekMask, out MonthMask monthMask, out TimelineSpec timeLine);

            TimeRangeSpec timeRange = TimeRangeSpec.FromString(myTimeRangeString, aggregation);

            timeRange.Aggregation = aggregation;

            if (!parseAggDecoratorsResult)
            {
                StatusCode = DalleZo.Avalanche.StatusCode.Error;
                myValue = ExpValue.CreateError("Invalid aggregation string");
                FireValueChanged();
                return;
            }

            if (string.IsNullOrWhiteSpace(multipleSymbolString))
            {
                StatusCode = DalleZo.Avalanche.StatusCode.Error;
                // No symbols at all gives an error with an empty message; symbols that join to
                // whitespace give "Invalid symbol".
                if (symbolsList?.Count == 0)
                {
                    myValue = ExpValue.CreateError(string.Empty);
                }
                else
                {
                    myValue = ExpValue.CreateError("Invalid symbol");
                }
                FireValueChanged();
                return;
            }

            // Rejects the request before any record is created when the time range with these
            // filters would need too many bars.
            if (!ValueLinkSource.IsValidNumberOfBars(timeRange, agg, timeOfDayRange, dayOfWeekMask, monthMask))
            {
                StatusCode = DalleZo.Avalanche.StatusCode.Error;
                myValue = ExpValue.CreateError("Too many bars requested.");
                FireValueChanged();
                return;
            }

            historicRecord = new HistoricTimeRTDRecord(CommonExpressionEngineValueLinkFactory.CurrentKit, multipleSymbolString, fillOptions, dayOfWeekMask,
                aggregation, timeOfDayRange, monthMask, null, timeLine, timeRange, false, null, false);

            historicRecord.FieldsChangedEvent += new FieldsChangedDelegate(historicRecord_FieldsChangedEvent);

            // A record already Ok is processed at once; otherwise the FieldsChanged handler calls
            // CalculateSnapshot when it turns Ok.
            if (historicRecord.StatusCode == DalleZo.Avalanche.StatusCode.Ok)
                CalculateSnapshot();
        }

        /// <summary>
        /// Reads ChainInfo/Chains/Chain and ChainInfo/Symbols/Symbol/Name; malformed XML makes
        /// XDocument.Parse throw, and a missing ChainInfo or Chains leaves both lists empty.
        /// </summary>
        private void ParseFCXML(string result, out List<string> fcSymbols, out List<string> chainExpressions)
        {
            fcSymbols = new List<string>();
            chainExpressions = new List<string>();

            XDocument doc = XDocument.Parse(result);

            XElement root = doc.Element("ChainInfo");
            if (root == null)
                return;

            XElement eChains = root.Element("Chains");
            if (eChains == null)
                return;
            
            foreach (XElement eChain in eChains.Elements("Chain"))
            {
                XElement expression = eChain.Element("Expression");
                // A Chain without an Expression child ends the whole parse, so later chains and
                // all symbols are left out.
                if (expression == null)
                    return;

                // The Chain element's full text is stored, which includes the text of its
                // Expression child.
                chainExpressions.Add(eChain.Value);
            }
            
            XElement symbols = root.Element("Symbols");
            if (symbols == null)
                return;
            
            foreach (XElement item in symbols.Elements("Symbol"))
            {
                XElement nameElement = item.Element("Name");
                // A Symbol without a Name ends parsing, keeping only the names read so far.
                if (nameElement == null)
                    return;

                fcSymbols.Add(nameElement.Value);
            }
        }

        private void historicRecord_FieldsChangedEvent(Record record, RecordField[] changedFields)
        {
            // Progress is reported on every change; ReportProgress ignores it once the snapshot
            // has started.
            if (record is HistoricTimeRTDRecord)
            {
                ReportProgress((record as HistoricTimeRTDRecord).ProgressMessage);
            }
            // Ok triggers the one-time snapshot build, and Error publishes "N/A"; other statuses
            // wait for a later event.
            if (record.StatusCode == DalleZo.Avalanche.StatusCode.Ok)
            {
                CalculateSnapshot();
            }
            else if (record.StatusCode == DalleZo.Avalanche.StatusCode.Error)
            {
                Value = "N/A";
                FireValueChanged();
            }
        }

        private void ReportProgress(string progress)
        {
            if (string.IsNullOrEmpty(progress))
                return;

            string xml = CreateProgressXML(progress);
            if (string.IsNullOrEmpty(xml))
                return;

            // Checked after the XML is built, so progress never replaces a value once snapshot
            // calculation has begun.
            if (isSnapshotCalculated)
                return;

            Value = xml;
            FireValueChanged();
        }
        /// <summary>
        /// Chain-expression mode publishes the calculator's string result as is.
        /// </summary>
        private void chainExpressionCalculator_ValueCalculated(IFunctionValueCalculator sender, IExpValue result)
        {
            Value = result.AsString;
            FireValueChanged();
        }

        private void symbolNamesCalculator_ValueCalculated(IFunctionValueCalculator sender, IExpValue result)
        {

        }

        protected void FireValueChanged()
        {
            if (ValueChangedEvent != null)
                ValueChangedEvent(this);
        }

        /// <summary>
        /// Holds progress XML, the final XML, "N/A" or an error value, depending on how far the
        /// calculation got.
        /// </summary>
        public object Value
        {
            get => myValue;
            set => myValue = value;
        }

        private object myValue;

        public string CreationString
        {
            get => myExpression;
        }

        /// <summary>
        /// Always reports true; assignments are ignored.
        /// </summary>
        public bool IsSnapshot
        {
            get => true;
            set { }
        }

        public event ValueChangedEventHandler ValueChangedEvent;

        #region StatusSource Members
        public void Refresh()
        {
        }

        public StatusCode StatusCode
        {
            get => myStatusCode;
            set => myStatusCode = value;
        }

        /// <summary>
        /// Built on every read from the current status code.
        /// </summary>
        public StatusDescription StatusDescription
        {
            get => new SimpleStatusDescription(myStatusCode);
        }

        public event StatusChanged StatusChangedEvent;
        #endregion
        private StatusCode myStatusCode;

        /// <summary>
        /// Disposes the value if it is disposable, releases the record's reference after unhooking
        /// its handler, and disposes each node after detaching its handler.
        /// </summary>
        public void Dispose()
        {
            if (myValue is IDisposable)
            {
                (myValue as IDisposable).Dispose();
                myValue = null;
            }

            if (historicRecord != null)
            {
                historicRecord.FieldsChangedEvent -= new FieldsChangedDelegate(historicRecord_FieldsChangedEvent);
                historicRecord.DecrementRefCount();
                historicRecord = null;
            }

            if (snapshotNodes != null)
            {
                foreach (IExpNode node in snapshotNodes)
                {
                    if (node != null)
                    {
                        node.ValueChanged -= new JaltaZa.Interfaces.ValueChangedEventHandler(snapshotNode_ValueChanged);
                        (node as IDisposable).Dispose();
                    }
                }
                snapshotNodes.Clear();
                // The list is set to null after clearing, so the null check above makes a second
                // Dispose skip the node loop.
                snapshotNodes = null;
            }
        }
    }
}
