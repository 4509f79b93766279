/*
 * Two value links that turn a parameter string into expression-engine results.
 * TimeSeriesSnapshotValueLink resolves the symbols named by its formulas through a symbol-name
 * calculator and then opens a HistoricTimeRTDRecord for them. Once that record reports Ok, it
 * builds one Snapshot node per distinct formula over the record's bar times and merges each node's
 * result into mySnapshotInfo. It publishes an XML table when no formula is still downloading, and
 * publishes progress XML until then. ForwardCurvesExpressionValueLink parses "/\"-separated
 * parameters, preprocesses the expression through a shared cache and builds a single expression
 * node from it.
 */
namespace DalleZo.Avalanche.Utility
{
	#region Using Directives

	using CommonUtility;
	using JaltaZa;
	using JaltaZa.Implementation.ExpressionNodes;
	using JaltaZa.Implementation.Values;
	using JaltaZa.Interfaces;
	using DalleZo.Avalanche.BlackScholes;
	using DalleZo.Avalanche.HistoricRecord;
	using DalleZo.Avalanche.RecordSuite;
	using DalleZo.Avalanche.TimeSeriesSuite;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Security;
	using System.Security.Permissions;
	using System.Security.Principal;
	using System.Xml.Linq;

	#endregion Using Directives

	/// <summary>
	/// Produces its value asynchronously, in this order: the symbol-name callback, then the
	/// historic record, then CalculateSnapshot, then each node's value events through
	/// TryMergeValues. Value holds progress XML, an error, "N/A" or the final XML.
	/// </summary>
	public class TimeSeriesSnapshotValueLink : IValueLink, StatusSource, IDisposable
	{
		private string myExpression;
		private string myAggregation;
		private string myTimeRangeString;
		private string myFill;
		private string myTimeRefType;

		private IExpValue myDates;

		/// <summary>
		/// Holds every node subscribed in CalculateSnapshot, so that Dispose can unsubscribe and
		/// dispose each of them.
		/// </summary>
		private List<IExpNode> snapshotNodes = new List<IExpNode>();

		private Aggregation agg;
		private HistoricTimeRTDRecord historicRecord;
		private bool isSnapshotCalculated;
		/// <summary>
		/// Keyed by the full Snapshot(...) formula text, or by a preprocessing error text; the same
		/// string is set as each node's Definition so that results can be found again by node.
		/// </summary>
		private Dictionary<string, SnapshotNodeCalculationInfo> mySnapshotInfo;

		private object myValue = null;

		public TimeSeriesSnapshotValueLink(string agreggatedParameters)
		{
			// Stores the raw parameter string unchanged, whichever of the two modes below is
			// taken.
			this.CreationString = agreggatedParameters;
			FieldNamesManager.Instance.Touch();

			//Fire off request to get symbol names
			if (agreggatedParameters.StartsWith("@SYMBOLNAMES"))
			{
				// Removes the first 14 and the last 2 characters of the parameters; the rest is
				// evaluated, and its string result becomes Value in
				// symbolNamesCalculator_ValueCalculated with no record or snapshot involved.
				myExpression = agreggatedParameters.Substring(14, agreggatedParameters.Length - 16);

				ExpValue ev = new ExpValue(myExpression);

				TSSymbolNamesCalculator calc = new TSSymbolNamesCalculator();
				calc.ValueCalculated += symbolNamesCalculator_ValueCalculated;
				calc.CalculateValue(ev);

				return;
			}

			// Comma-separated fields are expression, aggregation and time range; a missing field
			// keeps its default below, so "X" alone gives aggregation "D" and an empty time range.
			var splitValues = agreggatedParameters.Split(new[] { "," }, StringSplitOptions.None);

			mySnapshotInfo = new Dictionary<string, SnapshotNodeCalculationInfo>();

			myFill = EFillOption.None.ToString();
			myExpression = "";
			myAggregation = "D";
			myTimeRangeString = "";

			if (splitValues.Length >= 1)
			{
				myExpression = splitValues[0];
			}

			if (splitValues.Length >= 2)
			{
				myAggregation = splitValues[1];

				// The aggregation parsed here stays local and only the fill option is kept; the
				// agg field is set later, in symbolNamesCalculator_TSValueCalculated.
				Aggregation agg;
				EFillOption? fill;
				string[] remaining = null;
				ValueLinkSource.parseAggregation(myAggregation, out agg, out fill, out remaining);
				myFill = fill.HasValue ? fill.Value.ToString() : EFillOption.None.ToString();
			}

			if (splitValues.Length >= 3)
			{
				myTimeRangeString = splitValues[2];
			}

			// The formulas are joined with '+' into a single expression so that one calculation
			// returns the symbols for all of them.
			ExpValue joinedFormulas = new ExpValue(CommonUtility.EncryptionManager.DecodeSeparatorString(myExpression.Replace(';', '+')));

			TSSymbolNamesCalculator symbolNamesCalculator = new TSSymbolNamesCalculator();
			symbolNamesCalculator.ValueCalculated += symbolNamesCalculator_TSValueCalculated;
			symbolNamesCalculator.CalculateValue(joinedFormulas);
		}

		private void symbolNamesCalculator_ValueCalculated(IFunctionValueCalculator sender, IExpValue result)
		{
			this.Value = result.AsString;

			FireValueChanged();

			return;
		}

		private void symbolNamesCalculator_TSValueCalculated(IFunctionValueCalculator sender, IExpValue result)
		{
			// The calculator is used for a single result, so it is unsubscribed and disposed
			// before the result is handled.
			sender.ValueCalculated -= symbolNamesCalculator_TSValueCalculated;
			if (sender is IDisposable)
				(sender as IDisposable).Dispose();

			if (string.IsNullOrEmpty(result.AsString))
			{
				StatusCode = StatusCode.Error;
				myValue = "Invalid symbols";
				FireValueChanged();
				return;
			}

			// The symbol result is normalised: '|' becomes ';', it is wrapped in
			// ItemWithUnitOfMeasure and its item is taken, and "//" then becomes ';'.
			var values = result.AsString.Replace('|', ';');

			ItemWithUnitOfMeasure encodedSymbolList = new ItemWithUnitOfMeasure(values);

			string realSymbolList = encodedSymbolList.item;

			realSymbolList = realSymbolList.Replace("//", ";");

			string[] remaining = null;
			EFillOption? fill;

			//Parse aggregation
			bool bParse = ValueLinkSource.parseAggregation(myAggregation, out agg, out fill, out remaining);
			// Stored on the field because CalculateSnapshot later passes it to
			// TimeRangeSpec.FromString.
			this.agg = agg;
			if (!bParse)
			{
				StatusCode = StatusCode.Error;
				myValue = ExpValue.CreateError("Invalid aggregation string");

				FireValueChanged();
				return;
			}

			//Parse aggregation decorators
			TimeOfDayRange timeOfDayRange;
			DayOfWeekMask dayOfWeek;
			MonthMask monthMask;
			TimelineSpec tsm;

			string timeReferenceType = null;

			// Any remaining aggregation tokens are parsed into time-of-day, weekday, month and
			// timeline filters against the resolved symbols.
			bool bParse2 = ValueLinkSource.parseAggDecorators(remaining, realSymbolList, out timeOfDayRange, out dayOfWeek, out monthMask, out tsm);

			TimeRangeSpec timeRngSpec = TimeRangeSpec.FromString(myTimeRangeString, agg);
			timeRngSpec.Aggregation = agg;
			if (!bParse2)
			{
				StatusCode = StatusCode.Error;
				myValue = ExpValue.CreateError("Invalid aggregation string");

				FireValueChanged();
				return;
			}

			// Rejects the request before a record is created if the range and filters would yield
			// more bars than ValueLinkSource allows.
			if (!ValueLinkSource.IsValidNumberOfBars(timeRngSpec, agg, timeOfDayRange, dayOfWeek, monthMask))
			{
				StatusCode = StatusCode.Error;
				myValue = ExpValue.CreateError("Too many bars requested.");

				FireValueChanged();
				return;
			}

			// timeReferenceType is still null at this point and is passed on unchanged.
			historicRecord = new HistoricTimeRTDRecord(CommonExpressionEngineValueLinkFactory.CurrentKit, realSymbolList, fill, dayOfWeek,
													   agg, timeOfDayRange, monthMask, timeReferenceType, tsm, timeRngSpec, false, null, false);

			historicRecord.FieldsChangedEvent += historicRecord_FieldsChangedEvent;

			// The record may already be Ok when constructed; otherwise
			// historicRecord_FieldsChangedEvent calls CalculateSnapshot once the record reaches
			// Ok.
			if (historicRecord.StatusCode == StatusCode.Ok)
			{
				CalculateSnapshot();
			}
		}

		private void CalculateSnapshot()
		{
			// The flag is set before any work, so repeated Ok notifications from the record build
			// the nodes only once, and ReportProgress stops overwriting Value.
			if (isSnapshotCalculated)
				return;

			isSnapshotCalculated = true;

			string barTimeValue = historicRecord.ReadField(StandardRecordFields.BAR_TIME) as string;

			//Invalid symbol
			if (barTimeValue == "N/A")
			{
				Value = "N/A";
				FireValueChanged();
				return;
			}

			// BAR_TIME is a '|'-separated list of bar times with empty entries dropped; the
			// unsplit string is also embedded in every Snapshot formula and used as the dates
			// node's Definition.
			myDates = new ExpValue(barTimeValue.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries), ExpressionValueType.Array);

			//Array of formulas
			string[] formulae = myExpression.Split(new[] { ";" }, StringSplitOptions.None);

			//Build abstract syntac tree
			//Create snapshot formulae
			TimeRangeSpec timeRangeSpec = TimeRangeSpec.FromString(myTimeRangeString, agg);
			// Stays DateTime.MinValue when the time range has no end, and is handed to the
			// preprocessor as its EndDate.
			DateTime endDate = DateTime.MinValue;

			if (timeRangeSpec.IsEndDefined)
				endDate = timeRangeSpec.EndTime.Value;

			foreach (var thisFormula in formulae)
			{
				string expFormula = CommonUtility.EncryptionManager.DecodeSeparatorString(thisFormula);

				var tsPreprocessor = new ExpPreprocessorTimeSeries(CommonExpressionEngineValueLinkFactory.NameProvider, myAggregation, "", "");

				// Defaults to this formula; for '@'-prefixed input the prefix is removed
				// and the text is used without preprocessing.
				string outFormula = expFormula;
				string constError = null;

				if (!string.IsNullOrEmpty(expFormula))
				{
					// Formulas without '@' are rewritten by the time-series preprocessor; a
					// leading '@' marks the text as already final, so only the prefix is removed.
					if (expFormula[0] != '@')
						outFormula = tsPreprocessor.Preprocess(expFormula, new ExpPreprocessTSOptions() { GenerateIndexOrDate = false, EndDate = endDate }, out constError);
					else
						outFormula = outFormula.Substring(1);
				}

				string snapFormula;

				// A preprocessing error text becomes the key itself; the second loop recognises
				// such keys because they lack the "Snapshot(" prefix.
				if (!String.IsNullOrEmpty(constError))
				{
					snapFormula = constError;
				}
				else
				{
					snapFormula = String.Format("Snapshot({0},{1},{2})", outFormula, barTimeValue, myFill);
				}

				// Identical formulas produce the same key and share one entry, so "A;B;A" yields
				// two entries and two nodes.
				if (!mySnapshotInfo.ContainsKey(snapFormula))
				{
					var nodeInfo = new SnapshotNodeCalculationInfo()
					{
						Status = StatusCode.Downloading,
						OriginalFormula = expFormula,
						PreprocessFormula = outFormula,
					};
					mySnapshotInfo.Add(snapFormula, nodeInfo);
				}
			}

			// Each entry becomes Snapshot(node, dates, fill): the inner node comes from the
			// preprocessed formula or, for error keys, from an ExpNodeInvalid that carries the
			// error text.
			foreach (var f in mySnapshotInfo.Keys)
			{
				var fc = CommonExpressionEngineValueLinkFactory.ExpNodeFactory.Functions.Get("Snapshot");

				IExpNode node;

				if (f.StartsWith("Snapshot("))
					node = CommonExpressionEngineValueLinkFactory.ExpNodeFactory.BuildExpression(mySnapshotInfo[f].PreprocessFormula);
				else
					node = new ExpNodeInvalid()
					{
						Definition = f,
						ErrorMessage = f,
					};

				IExpNode datesNode = new ExpNodeConst(myDates) { Definition = barTimeValue };
				IExpNode fillNode = new ExpNodeConst(new ExpValue(myFill)) { Definition = myFill };

				// With the concrete ExpNodeFactory, the dates constant and the Snapshot node are
				// replaced by proxies from its NodeManager.
				if (CommonExpressionEngineValueLinkFactory.ExpNodeFactory is ExpNodeFactory)
				{
					datesNode = (CommonExpressionEngineValueLinkFactory.ExpNodeFactory as ExpNodeFactory).NodeManager.CreateProxyExpressionNode(datesNode as ExpNodeConst);
				}

				IExpNode argumentNode = fc.Create(new[] { node, datesNode, fillNode });
				// Definition must equal the dictionary key, because TryMergeValues looks up the
				// entry by node.Definition.
				argumentNode.Definition = f;

				if (CommonExpressionEngineValueLinkFactory.ExpNodeFactory is ExpNodeFactory && argumentNode is ExpNode)
				{
					argumentNode = (CommonExpressionEngineValueLinkFactory.ExpNodeFactory as ExpNodeFactory).NodeManager.CreateProxyExpressionNode(argumentNode as ExpNode);
				}

				snapshotNodes.Add(argumentNode);

				argumentNode.ValueChanged += snapshotNode_ValueChanged;

				if (argumentNode != null)
				{
					// Reads the current value right after subscribing, so a result that is already
					// available is merged without waiting for a change event.
					var val = argumentNode.Value;
					if (val != null && !ExpValue.IsEmpty(val))
					{
						TryMergeValues(argumentNode, val);
					}
				}
			}
		}

		/// <summary>
		/// Forwards the record's progress text first, then starts the snapshot on Ok or shows "N/A"
		/// on Error.
		/// </summary>
		private void historicRecord_FieldsChangedEvent(Record record, RecordField[] changedFields)
		{
			if (record is HistoricTimeRTDRecord)
			{
				ReportProgress((record as HistoricTimeRTDRecord).ProgressMessage);
			}

			//Status OK
			if (record.StatusCode == StatusCode.Ok)
			{
				CalculateSnapshot();
			}
			else if (record.StatusCode == StatusCode.Error)
			{
				Value = "N/A";
				FireValueChanged();
			}
		}

		/// <summary>
		/// Publishes progress only while the snapshot has not started, so it never replaces the
		/// snapshot's XML or "N/A".
		/// </summary>
		private void ReportProgress(string progress)
		{
			if (string.IsNullOrEmpty(progress))
				return;

			string xml = CreateProgressXML(progress);

			if (string.IsNullOrEmpty(xml))
			{
				return;
			}

			if (isSnapshotCalculated)
				return;

			this.Value = xml;
			FireValueChanged();
		}

		/// <summary>
		/// Expects "__PROGRESS__|total|current|rows|symbols"; for example "__PROGRESS__|10|3|120|X"
		/// gives a Progress element with Total 10, Current 3, CalculatedRows 120 and NextSymbols X.
		/// Any other shape returns null.
		/// </summary>
		string CreateProgressXML(string progress)
		{
			if (string.IsNullOrEmpty(progress))
				return null;

			var split = progress.Split('|');
			if (split[0] != "__PROGRESS__" || split.Length < 5) return null;

			var total = split[1];
			var current = split[2];
			var calculatedRows = split[3];
			var nextSymbols = split[4];

			XElement rootNode = new XElement("Root");

			XElement timelineNode = new XElement("Progress",
				new XAttribute("NextSymbols", nextSymbols),
				new XAttribute("Total", total),
				new XAttribute("Current", current),
				new XAttribute("CalculatedRows", calculatedRows)
				);

			rootNode.Add(timelineNode);

			return rootNode.ToString();
		}

		void snapshotNode_ValueChanged(IExpNode node, object value)
		{
			TryMergeValues(node, value);
		}

		/// <summary>
		/// Empty values are ignored. An error marks the entry Error, and a calculated value marks
		/// it Ok; a not-calculated value leaves it Downloading. Output is published only when no
		/// entry is Downloading: with two formulas, the XML appears only after the second one also
		/// settles.
		/// </summary>
		private void TryMergeValues(IExpNode node, object value)
		{
			var v = value as ExpValue;
			if (value == null || ExpValue.IsEmpty(value as ExpValue)) return;

			SnapshotNodeCalculationInfo nodeInfo;

			//Should not be able to get node info
			if (!mySnapshotInfo.TryGetValue(node.Definition, out nodeInfo)) return;

			//Set the error
			if (v.IsError)
			{
				nodeInfo.Status = StatusCode.Error;
				nodeInfo.Result = v;
			}
				//Otherwise check if value has been caluclated or not
			else if (!ExpValue.IsNotCalculated(v))
			{
				nodeInfo.Status = StatusCode.Ok;
				nodeInfo.Result = v;
			}

			if (mySnapshotInfo.Values.All(info => info.Status != StatusCode.Downloading))
			{
				Value = CreateXML();
				FireValueChanged();
			}
		}

		/// <summary>
		/// Builds Root with a Timeline of parsed dates followed by one Formula element per entry,
		/// named by its original formula; if any date fails to parse, the whole result is "Error".
		/// </summary>
		public string CreateXML()
		{
			var doc = new XDocument();
			var rootNode = new XElement("Root");
			var timelineNode = new XElement("Timeline");

			try
			{
				var dates = myDates.AsArray.Select(d => DateTime.Parse(d.AsString));
				foreach (var dt in dates)
				{
					timelineNode.Add(new XElement("Time", dt.ToString()));
				}
			}
			catch
			{
				return "Error";
			}

			rootNode.Add(timelineNode);

			foreach (var formula in mySnapshotInfo.Values)
			{
				XElement formulaNode = new XElement("Formula", new XAttribute("Name", formula.OriginalFormula));
				XElement dataNode = new XElement("Data");
				// Ok results contribute their array elements; any other entry repeats its result
				// text once per date, so that each Data element lines up with the Timeline.
				if (formula.Status == StatusCode.Ok && formula.Result.AsArray != null)
				{
					foreach (var value in formula.Result.AsArray)
					{
						dataNode.Add(new XElement("Value", value.ObjectValue));
					}
				}
				else
				{
					for (int i = 0; i < myDates.AsArray.Length; i++)
					{
						dataNode.Add(new XElement("Value", formula.Result.ToString()));
					}
				}
				formulaNode.Add(dataNode);
				rootNode.Add(formulaNode);
			}

			doc.Add(rootNode);

			return doc.ToString(SaveOptions.None);
		}

		#region IValueLink Members

		public object Value
		{
			get
			{
				return myValue;
			}
			set
			{
				myValue = value;
			}
		}

		public event ValueChangedEventHandler ValueChangedEvent;

		protected void FireValueChanged()
		{
			if (ValueChangedEvent != null)
			{
				ValueChangedEvent(this);
			}
		}

		public string CreationString { get; protected set; }

		/// <summary>
		/// Always reports true; assignments are ignored.
		/// </summary>
		public bool IsSnapshot
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public void Refresh()
		{
		}

		#endregion IValueLink Members

		#region StatusSource Members

		private StatusCode myStatusCode;

		public StatusCode StatusCode
		{
			get
			{
				return myStatusCode;
			}
			set
			{
				myStatusCode = value;
			}
		}

		public StatusDescription StatusDescription
		{
			get
			{
				return new SimpleStatusDescription(myStatusCode);
			}
		}

		public event StatusChanged StatusChangedEvent;

		#endregion StatusSource Members

		#region IDisposable Members

		/// <summary>
		/// Releases the value if it is disposable, detaches from the record and decrements its
		/// reference count, then unsubscribes and disposes every snapshot node.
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
				historicRecord.FieldsChangedEvent -= historicRecord_FieldsChangedEvent;
				historicRecord.DecrementRefCount();
				historicRecord = null;
			}

			if (snapshotNodes != null)
			{
				foreach (var node in snapshotNodes)
				{
					if (node != null)
					{
						node.ValueChanged -= snapshotNode_ValueChanged;
						node.Dispose();
					}
				}
				snapshotNodes.Clear();
				snapshotNodes = null;
			}
		}

		#endregion IDisposable Members
	}

	/// <summary>
	/// Per-formula state; Status starts as Downloading and is moved to Ok or Error by
	/// TryMergeValues, which also stores the Result.
	/// </summary>
	public class SnapshotNodeCalculationInfo
	{
		public StatusCode Status { get; set; }
		public IExpValue Result { get; set; }
		public string OriginalFormula { get; set; }
		public string PreprocessFormula { get; set; }
	}

	public class ForwardCurvesExpressionValueLink : IValueLink, StatusSource, IDisposable
	{
		#region Public Methods

		private IExpNode myExpNode;

		public ForwardCurvesExpressionValueLink(string agreggatedParameters)
		{
			FieldNamesManager.Instance.Touch();

			// Fields are expression, aggregation, ATM date and strike range, separated by the
			// two-character sequence "/\"; missing fields keep the defaults below.
			string[] splitValues = agreggatedParameters.Split(new[] { "/\\" }, StringSplitOptions.None);

			string myExpression = "";
			string myAggregation = "D";
			string myATMDate = "";
			string myStrikeRange = "0";

			if (splitValues.Length >= 1)
			{
				myExpression = splitValues[0];
			}

			if (splitValues.Length >= 2)
			{
				myAggregation = splitValues[1];
			}

			Aggregation agg;
			EFillOption? fill;
			string[] remaining = null;
			ValueLinkSource.parseAggregation(myAggregation, out agg, out fill, out remaining);
			string myFill = fill.HasValue ? fill.Value.ToString() : EFillOption.None.ToString();

			if (splitValues.Length >= 3)
			{
				double atmDate = Double.MinValue;
				DateTime atmDateTime = DateTime.MinValue;

				if (!string.IsNullOrEmpty(splitValues[2]))
				{
					// A numeric ATM date is taken as an OLE Automation date; otherwise it is
					// parsed as a seasonal date and converted to a local OA date. Any parse
					// failure leaves it undefined, and the ATM date then becomes empty.
					if (!Double.TryParse(splitValues[2], NumberStyles.Any, CultureInfo.InvariantCulture, out atmDate))
					{
						atmDate = DalleZo.Avalanche.Value.UndefinedDouble;
						try
						{
							atmDateTime = ValueLinkSource.ParseSeasonalDate(splitValues[2], agg.IsIntraday);
							if (atmDateTime != DalleZo.Avalanche.Value.UndefinedDateTime)
								atmDate = atmDateTime.ToLocalTime().ToOADate();
						}
						catch
						{
						}
					}

					if (DalleZo.Avalanche.Value.IsDefined(atmDate))
					{
						// Daily-or-coarser aggregations keep the number as given; intraday ones
						// are converted from local time to a UTC OA date, so "45000.5" shifts by
						// the machine's UTC offset.
						if (agg.IsDailyOrGreater)
						{
							myATMDate = atmDate.ToString(CultureInfo.InvariantCulture);
						}
						else
						{
							atmDateTime = DateTime.FromOADate(atmDate).ToUniversalTime();
							myATMDate = atmDateTime.ToOADate().ToString(CultureInfo.InvariantCulture);
						}
					}
					else
					{
						myATMDate = string.Empty;
					}
				}
			}

			if (splitValues.Length >= 4)
			{
				myStrikeRange = splitValues[3];
			}

			string tsAstString = null;

			string tsExpression = myExpression;
			if (!string.IsNullOrEmpty(myExpression))
			{
				if (myExpression[0] != '@')
				{
					DateTime calcDate = DateTime.MinValue;
					double atmDateDouble;
					if (Double.TryParse(myATMDate, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out atmDateDouble))
					{
						calcDate = DateTime.FromOADate(atmDateDouble);
					}

					DateTime startDate;
					// Looks up the preprocessed code by expression, aggregation and date. A
					// non-empty tsAstString from the cache or from Preprocess is treated as an
					// error message and produces an ExpNodeInvalid below.
					string cachedResult = ExpPreprocessorCache.Instance.GetCode(myExpression, myAggregation, calcDate, out tsAstString, out startDate);
					if (string.IsNullOrEmpty(tsAstString))
					{
						if (string.IsNullOrEmpty(cachedResult))
						{
							var tsPreprocessor = new ExpPreprocessorTimeSeries(CommonExpressionEngineValueLinkFactory.NameProvider, myAggregation, myStrikeRange, myATMDate);
							tsExpression = tsPreprocessor.Preprocess(myExpression, new ExpPreprocessTSOptions() { GenerateIndexOrDate = false, EndDate = calcDate }, out tsAstString);
							// Fresh results are stored so that later links with the same key skip
							// preprocessing.
							ExpPreprocessorCache.Instance.SetCode(myExpression, myAggregation, calcDate, tsAstString, tsExpression);
						}
						else
						{
							tsExpression = cachedResult;
						}
					}
					else
					{
						tsExpression = cachedResult;
					}

					// Expressions that mention TimeSeries, in any case, are wrapped to pick one
					// element; for example, TimeSeries(X) with fill None, ATM "45000" and strike
					// "0" becomes ElementAt(TimeSeries(X), 'None', '45000', '0').
					if (tsExpression != null && tsExpression.IndexOf("TimeSeries", StringComparison.InvariantCultureIgnoreCase) >= 0)
					{
						tsExpression = string.Format("ElementAt({0}, '{1}', '{2}', '{3}')", tsExpression, myFill, myATMDate, myStrikeRange);
					}
				}
				else if (tsExpression != null)
				{
					// A leading '@' marks the expression as final, so only the prefix is removed.
					tsExpression = tsExpression.Substring(1);
				}
			}

			if (string.IsNullOrEmpty(tsAstString))
				myExpNode = CommonExpressionEngineValueLinkFactory.ExpNodeFactory.BuildExpression(tsExpression);
			else
				myExpNode = new ExpNodeInvalid()
				{
					Definition = tsExpression,
					ErrorMessage = tsAstString,
				};

			if (myExpNode != null)
			{
				if (myExpNode.Value != null && ValueChangedEvent != null)
				{
					ValueChangedEvent(this);
				}

				myExpNode.ValueChanged += myExpNode_ValueChanged;
			}
		}

		#endregion Public Methods

		#region Private Methods

		void myExpNode_ValueChanged(IExpNode node, object value)
		{
		}

		#endregion Private Methods

		#region IValueLink Members

		public object Value { get; set; }

		public event ValueChangedEventHandler ValueChangedEvent;

		/// <summary>
		/// Returns the built node's Definition, that is, the processed expression rather than the
		/// raw parameter string.
		/// </summary>
		public string CreationString
		{
			get
			{
				return myExpNode.Definition;
			}
		}

		public bool IsSnapshot
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public void Refresh()
		{
		}

		#endregion IValueLink Members

		#region StatusSource Members

		/// <summary>
		/// Always reports Ok, regardless of the node's state.
		/// </summary>
		public StatusCode StatusCode
		{
			get
			{
				return StatusCode.Ok;
			}
		}

		public StatusDescription StatusDescription
		{
			get
			{
				return new SimpleStatusDescription("OK");
			}
		}

		public event StatusChanged StatusChangedEvent;

		#endregion StatusSource Members

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion IDisposable Members
	}
}
