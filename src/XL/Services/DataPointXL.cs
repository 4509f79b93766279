/*
 * Turns a single market-data value into a spreadsheet formula, and parses such formulas back into
 * XLDataPointParams. On the build side, Write stores the caller's field definitions and hands off
 * to the base writer. GetRootFormula then builds either a live-quote function (TimeType Now) or a
 * time-series function (a date-time or bar index). BuildNullDisplayWrapper wraps that function
 * only when TryGetFieldDefinition can find the field's type. On the parse side, FillParams strips
 * the null-display, NA and ICEFormat wrappers, then reads the symbol, field, interval, time or
 * index, reference type and null display from the arguments. The table-layout overrides describe
 * one cell with no headers, and the snapshot path throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU;
using CU.ShMem;
using XL.Core;
using DORLABEX.Base;
using XL.Common;
using XL.Common.Enums;
using XL.Common.Exceptions;
using XL.Common.Interfaces;
using XL.Common.Params;
using XL.Core.Block;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;
using static XL.Common.XLUdfInfo.TimeSeries;
using DORLABEX.Base.Enums;
using QuoteTableCell = XL.Common.XLUdfInfo.QuoteTable.FNCell;

namespace XL.Services
{
	/// <summary>
	/// Parameter and view types are fixed to the data-point pair, so every override below receives
	/// an XLDataPointParamsView.
	/// </summary>
	public class DataPointXL : BaseXlUsingDlParams<XLDataPointParams, XLDataPointParamsView>
	{
		private const int DEFAULT_DATAPOINT_PRECESION = 3;

		/// <summary>
		/// Snapshot is off by default and fixed, which matches FillSnapshotValues below throwing
		/// NotSupportedException if it is ever reached.
		/// </summary>
		protected override bool IsSnapshotDefault { get { return false; } }
		protected override bool IsSnapshotFixed { get { return true; } }

		// it is required by Field validation
		private volatile IDictionary<string, IFieldInfo> _fieldDefinitions;

		protected override EPluginType EPluginType => EPluginType.eDataPoint;
		protected override ELegacyPluginType ELegacyPluginType => ELegacyPluginType.eDataPoint;
		protected override EFsxlPluginType EFsxlPluginType => EFsxlPluginType.eDataPoint;

		public DataPointXL(IXLContextFactory xlContextFactory) : base(xlContextFactory)
		{
		}

		#region Validation
		/// <summary>
		/// Converts the raw params to their view so that both overloads share one set of checks.
		/// </summary>
		public override bool Validate(ref string errorMessage, XLDataPointParams @params)
		{
			return Validate(ref errorMessage, @params.GetView());
		}

		/// <summary>
		/// Checks run in order: an empty symbol is reported before an empty field, and the base
		/// checks run only when both are present. The first failure sets errorMessage and returns
		/// false.
		/// </summary>
		public override bool Validate(ref string errorMessage, XLDataPointParamsView @params)
		{
			if (String.IsNullOrEmpty(@params.Symbol.Value))
			{
				errorMessage = "Symbol is empty";
				return false;
			}

			if (string.IsNullOrEmpty(@params.Field.Value))
			{
				// in case original remote interface sends just empty string
				errorMessage = "Invalid field";
				return false;
			}

			return base.Validate(ref errorMessage, @params);
		}

		/// <summary>
		/// BarTime is resolved without the stored definitions and matches in any letter case. Its
		/// Type is "D" for daily-or-greater intervals and "DT" otherwise. Other names are looked up
		/// in _fieldDefinitions, with case sensitivity decided by that dictionary's comparer. Null
		/// is returned when there are no definitions or no match.
		/// </summary>
		protected override IFieldInfo TryGetFieldDefinition(string name, XLDataPointParamsView parameters)
		{
			if (name.Equals("BarTime", StringComparison.InvariantCultureIgnoreCase))
			{
				// Type is "TIME" for aggregation less than Daily and "DATE" for Daily and greater.
				// There is no ValueType for these fields.
				return new FieldInfo { ValueType = typeof(DateTime), Type = EAggregationUtil.IsDailyOrGreater(parameters.Interval.Value) ? "D" : "DT"};
			}

			IFieldInfo result = null;
			if (_fieldDefinitions != null)
				_fieldDefinitions.TryGetValue(name, out result);
			return result;
		}
		#endregion

		#region Formula Build
		private static bool isNameMatch(string name1, string name2) =>
			String.Equals(name1, name2, StringComparison.InvariantCultureIgnoreCase);

		/// <summary>
		/// Case-insensitive invariant comparison against each candidate. An empty candidate list
		/// returns false.
		/// </summary>
		private static bool isAnyNameMatch(string name, params string[] names)
		{
			foreach (var it in names)
			{
				if (isNameMatch(name, it))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Accepts the plain function names plus the enum descriptions of both plugin types.
		/// "ICEFORMAT" and "ICEFormat" are equivalent under the case-insensitive match.
		/// </summary>
		protected override bool ValidateFunctionName(string funcName)
		{
			return isAnyNameMatch(funcName,
				"ICEFormat", "ICEQuote", "ICEHistory",
				XL.Common.Helpers.GetEnumDescription(ELegacyPluginType.eDataPoint),
				"ICEFORMAT", XL.Common.Helpers.GetEnumDescription(EFsxlPluginType.eDataPoint));
		}

		/// <summary>
		/// Row and column are ignored; the choice depends only on ShowZero, ShowNA and the field.
		/// ShowZero on a volume field gives ZN, or NZ if ShowNA is also set. ShowZero on any other
		/// field gives Zero, or NoZ with ShowNA. Without ShowZero, ShowNA gives NA, and neither
		/// flag gives None. FillParams applies the reverse mapping when it reads ICEFormat.
		/// </summary>
		protected override ECellFormatType GetCellFormatType(int row, int column, XLDataPointParamsView @params)
		{
			if (@params.Base.ShowZero.Value)
			{
				if (ZeroFields.VolumeFields.Contains(@params.Field.Value))
				{
					if (!@params.Base.ShowNA.Value)
						return ECellFormatType.ZN;
					return ECellFormatType.NZ;
				}

				if (!@params.Base.ShowNA.Value)
					return ECellFormatType.Zero;
				return ECellFormatType.NoZ;
			}

			if (@params.Base.ShowNA.Value)
				return ECellFormatType.NA;

			return ECellFormatType.None;
		}

		/// <summary>
		/// Builds the formula for the top-left position (offset 0,0) and renders it with no root
		/// block.
		/// </summary>
		public string GetRootFormulaString(XLDataPointParamsView pList)
		{
			IXLCell cell = GetRootFormula(0, 0, pList);
			IXLBlock rootBlock = null;
			return cell.ToXLString(rootBlock);
		}

		/// <summary>
		/// When no field definition is found, the function is returned unwrapped, so the
		/// null-display wrapper is added only when the field's value type is known.
		/// </summary>
		private XLFunction BuildNullDisplayWrapper(XLFunction fn, XLDataPointParamsView pView)
		{
			// Null Display effects text format of this data point only.
			// For example, when DataPoint is our of data range, when data is empty due to filter, when DataPoint's payload (referenced address) evaluates to empty, null, numeric, boolean, or text value.
			// Don't apply null display if value is not text (i.e. double) and inherited element/field type is not string (i.e. Date and Time).
			// This is IMPORTANT since XLNullDisplay has data point local formatting logic that will mess-up RTD number format that is applied to the data point.

			var field = pView.Field.Value;
			var fieldInfo = TryGetFieldDefinition(field, pView);

			if (fieldInfo == null)
			{
				return fn; // return original wrapped by FN
			}

			var valueType = fieldInfo.ValueType;
			return XLNullDisplay.BuildWrapper(fn, pView, field, valueType);
		}

		/// <summary>
		/// Two stages: the core data-point function, then the optional null-display wrapper around
		/// it.
		/// </summary>
		protected override IXLCell GetRootFormula(int rowOffset, int colOffset, XLDataPointParamsView parameters)
		{
			// calc data point
			var fnc = GetRootFormula_Internal(rowOffset, colOffset, parameters);
			return BuildNullDisplayWrapper(fnc, parameters);
		}

		/// <summary>
		/// TimeType Now yields the quote-table function with symbol, field and an optional null
		/// display. Any other TimeType yields the time-series function with seven arguments, or
		/// eight when a null display is set.
		/// </summary>
		private XLFunction GetRootFormula_Internal(int rowOffset, int colOffset, XLDataPointParamsView parameters)
		{

            // The symbol is split with RtdParamsCodec.SplitConstant here, and FillParams rejoins
            // it with JoinConstant when reading the formula back.
            var symbol_1 = new XLStringArgument(RtdParamsCodec.SplitConstant(parameters.Symbol.Value));
            var field_2 = new XLStringArgument(parameters.Field.Value);
            if (parameters.TimeType.Value != EDPTimeType.Now)
            {
                // Only Minute takes its count from Minutes; Hour uses 1 and other intervals 0.
                // Because the count is appended only when it exceeds 1, Hour and a 1-minute
                // interval add no digits.
                var minutes_3 = 0;
                if (parameters.Interval.Value == DORLABEX.Base.Enums.EAggregation.Minute)
                    minutes_3 = parameters.Minutes.Value;
                else if (parameters.Interval.Value == DORLABEX.Base.Enums.EAggregation.Hour)
                    minutes_3 = 1;

                var dateTime = parameters.Time.Value;
                // dateTime is passed by ref, so the translator may adjust it before it feeds the
                // DATE/TIME arguments below.
                var interval = UtilityTimeRange.AggregationTranslator(parameters.Interval.Value, ref dateTime, 1);
                var aggregation_minutes = (minutes_3 > 1) ? minutes_3.ToString() : "";
                // The fill code is the first character of the EFill member's name, or empty for
                // None. The interval argument is then interval text + fill letter + minutes; for
                // example, Minute with Minutes = 15 appends "15" after the fill letter.
                var fill = parameters.Fill.Value != EFill.None ? parameters.Fill.Value.ToString().FirstOrDefault().ToString() : string.Empty;
                var interval_4 = new XLStringArgument(interval + fill + aggregation_minutes);

                // Both slots start as null values so that the unused one still occupies its
                // argument position. Index sets only index, DateTime sets only reference, and any
                // other TimeType leaves both null.
                IXLArgument reference = new XLValue(null);
                IXLArgument index = new XLValue(null);
                switch (parameters.TimeType.Value)
                {
                    case EDPTimeType.Index:
                        index = new XLValue(parameters.Index.Value);
                        break;
                    case EDPTimeType.DateTime:
                        // Hour and Minute intervals drop seconds and fractions; for example,
                        // 14:30:45 becomes 14:30:00.
                        if (parameters.Interval.Value == DORLABEX.Base.Enums.EAggregation.Hour
                            || parameters.Interval.Value == DORLABEX.Base.Enums.EAggregation.Minute)
                            dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, 0);
                        var date = new XLFunction("DATE", new XLValue(dateTime.Year), new XLValue(dateTime.Month), new XLValue(dateTime.Day));
                        // A non-midnight value becomes DATE(y,m,d)+TIME(h,m,s); a pure date is
                        // emitted as DATE(...) alone.
                        if (dateTime != dateTime.Date)
                        {
                            var time = new XLFunction("TIME", new XLValue(dateTime.Hour), new XLValue(dateTime.Minute), new XLValue(dateTime.Second));
                            reference = new XLOperator("+", date, time);
                        }
                        else
                            reference = date;
                        break;
                }
                // Argument order here is symbol, field, interval, reference, index, "DP",
                // reference type, then null display. FillParams relies on these positions when
                // reading the formula back.
                var plugin_5 = new XLStringArgument("DP");
                var refType_6 = new XLValue((int)parameters.TimeRefType.Value);
                // Only a null NullDisplay omits the last argument; an empty string is still passed
                // through as an argument.
                switch (parameters.Base.NullDisplay.Value)
                {
                    case null:
                        return FNCell.GetXLFunction(symbol_1, field_2, interval_4, reference, index, plugin_5, refType_6);

                    default:
                        var nullDisplay_7 = new XLStringArgument(parameters.Base.NullDisplay.Value);
                        return FNCell.GetXLFunction(symbol_1, field_2, interval_4, reference, index, plugin_5, refType_6, nullDisplay_7);
                }
            }
            else
            {
                switch (parameters.Base.NullDisplay.Value)
                {
                    case null:
                        return QuoteTableCell.GetXLFunction(symbol_1, field_2);
                    default:
                        var nullDisplay_2 = new XLStringArgument(parameters.Base.NullDisplay.Value);
                        return QuoteTableCell.GetXLFunction(symbol_1, field_2, nullDisplay_2);
                }
            }
		}
		#endregion

		#region QtView Build
		/// <summary>
		/// A data point is a single formula cell, so there is no empty-cell formatting to apply.
		/// </summary>
		protected override void FormatEmptyCell(IXLCell[,] table, int firstRow, int firstColumn, XLDataPointParamsView view)
		{
			// Nothing to do
		}

		/// <summary>
		/// The one column is named after the requested field.
		/// </summary>
		protected override string GetColumnName(int index, XLDataPointParamsView parameters)
		{
			return parameters.Field.Value;
		}

		/// <summary>
		/// Count 1 with span 0 and no cells describes a block of one column and no header rows.
		/// </summary>
		protected override IEnumerable<IXLCell> GetColumnHeaders(out int count, out int headerSpan, XLDataPointParamsView parameters)
		{
			// No Header for DP data.
			count = 1;
			headerSpan = 0;
			return Enumerable.Empty<IXLCell>();
		}

		/// <summary>
		/// Same single-row, header-free shape as the column side.
		/// </summary>
		protected override IEnumerable<IXLCell> GetRowHeaders(out int count, out int headerSpan, XLDataPointParamsView parameters)
		{
			// No Header for DP data.
			count = 1;
			headerSpan = 0;
			return Enumerable.Empty<IXLCell>();
		}

		protected override IXLBlock FillColumnHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int colOffset, IEnumerable<IXLCell> headers, XLDataPointParamsView parameters)
		{
			// Nothing to do, no headers for data point.
			return null;
		}

		protected override IXLBlock FillRowHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int rowOffset, IEnumerable<IXLCell> headers, XLDataPointParamsView parameters)
		{
			// Nothing to do, no headers for data point.
			return null;
		}

		/// <summary>
		/// The data-point value comes only from the root formula, so no non-reference cells are
		/// written here.
		/// </summary>
		protected override void FillNonReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLDataPointParamsView parameters)
		{
			// do not fill, can not fill
		}

		protected override void FillReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLDataPointParamsView parameters, CellAddress rootAddress)
		{
			// do not fill, can not fill
		}

		/// <summary>
		/// Reached only if the snapshot path runs; IsSnapshotDefault and IsSnapshotFixed keep
		/// snapshot off.
		/// </summary>
		protected override void FillSnapshotValues(IXLCell[,] table, int firstRow, int firstColumn, XLDataPointParamsView parameters)
		{
			throw new XL.Common.Exceptions.NotSupportedException("Data point does not support Snapshot-Values concept.");
		}
		#endregion

		#region DropIIn
		protected override IXLBaseParams CreateParams()
		{
			return new XLDataPointParams();
		}

		protected override XLPosition CreateXLPosition(string workbook, string worksheet, string cell)
		{
			return new XLPosition { Workbook = workbook, Worksheet = worksheet, Cell = cell };
		}

		protected override IParamsAndPosition<XLDataPointParams> CreateParamsAndPosition(XLDataPointParams parameters, XLPosition position)
		{
			return new DataPointParamsAndPosition
			{
				Params = parameters,
				Position = position
			};
		}

		/// <summary>
		/// Acts only when NullDisplay is unset. Neither flag leaves it null. ShowZero without
		/// ShowNA sets "TBB". ShowNA, with or without ShowZero, sets "FNN".
		/// </summary>
		private static void fixNullDisplayCompatibility(XLDataPointParams pluginParams)
		{
			if (pluginParams.Base.NullDisplay.IsNull)
			{
				bool show_na = pluginParams.Base.ShowNA.Value;
				bool show_zero = pluginParams.Base.ShowZero.Value;
				if (!show_na && !show_zero)
					// Null Display == Blank for both
					return;
				else if (show_zero && !show_na)
					// Don't show NA, Show 0
					pluginParams.Base.NullDisplay.Value = "TBB";
				else
					// otherwise or both
					pluginParams.Base.NullDisplay.Value = "FNN";
			}
		}

		/// <summary>
		/// Returns null on success; every parse failure throws SyntaxError. Wrappers are removed
		/// outermost-first (null display, NA, ICEFormat), so the function-name checks below see the
		/// inner call.
		/// </summary>
		protected override IList<string> FillParams(XLPosition position, XLDataPointParams pluginParams, string formula, XLContext xlContext)
		{
			formula = XLNullDisplay.StripAnyWrapper(formula);

			bool parsedFormulaWasAnArray = false;

			// Modify formula to strip the NA wrapper
			var naFuncName = Common.Helpers.GetEnumDescription(EExcelFunction.eNA);
			// A leading NA wrapper, after '=' and spaces are trimmed, turns on ShowNA and is
			// replaced by its own arguments. An unparsable wrapper throws.
			if (naFuncName != null && formula != null)
			{
				bool? matchIceNaWrap = formula.TrimStart(new[] {'=', ' '})
					.StartsWith(naFuncName, StringComparison.OrdinalIgnoreCase);
				if (matchIceNaWrap.GetValueOrDefault())
				{
					pluginParams.Base.ShowNA.Value = true;
					string outerFunc = null, outerArgs = null;
					if (XLGenParser.ParseRootFunction(formula, ref outerFunc, ref outerArgs))
					{
						formula = "=" + outerArgs;
					}
					else
						throw new SyntaxError($"Unable to parse formula [{formula}].");
				}
			}

			// ICEFormat
			if (formula.TrimStart(new[] {'=', ' '}).StartsWith(Common.Helpers.GetEnumDescription(EExcelFunction.eIceFormat),
					StringComparison.OrdinalIgnoreCase) ||
				formula.TrimStart(new[] {'=', ' '}).StartsWith("ICEFormat", StringComparison.OrdinalIgnoreCase))
			{
				// The first ICEFormat argument becomes the formula. The second argument, stripped
				// of quotes and spaces, is parsed case-insensitively as an ECellFormatType and
				// mapped back to ShowNA/ShowZero, the reverse of GetCellFormatType; unknown names
				// are ignored. If the arguments cannot be split, the whole argument text is used
				// as the formula.
				string outerFunc = null, outerArgs = null;
				if (XLGenParser.ParseRootFunction(formula, ref outerFunc, ref outerArgs))
				{
					var p = XLGenParser.SplitParameters(outerArgs);
					if (p != null)
					{
						formula = "=" + p[0]; // Will be matched when processing Data points
						var test = p[1].Trim(new[] { '"', ' ' });
						ECellFormatType formatType;

						if (Enum.TryParse(test, true, out formatType))
						{
							switch (formatType)
							{
								case ECellFormatType.NA:
									pluginParams.Base.ShowNA.Value = true;
									break;
								case ECellFormatType.ZN:
								case ECellFormatType.Zero:
									pluginParams.Base.ShowZero.Value = true;
									break;
								case ECellFormatType.NoZ:
								case ECellFormatType.NZ:
									pluginParams.Base.ShowNA.Value = true;
									pluginParams.Base.ShowZero.Value = true;
									break;
								default:
									// If nothing matched for some reason, ignore
									break;
							}
						}
						fixNullDisplayCompatibility(pluginParams);
					}
					else
						formula = "=" + outerArgs; // Will be matched when processing Data points
				}
				else
					throw new SyntaxError($"Unable to parse formula [{formula}].");
			}

			#region Handle Format
			// Set original format back to the cell
			using (var cell = new XLReadOnlyCellProperties(xlContext, position?.Cell, position?.Worksheet, position?.Workbook))
			{
				// Precision is taken from the target cell's local number format. Formats made only
				// of letters are skipped.
				var format = cell.Properties?.NumberFormatLocal?.ToString().Trim();
				if (!String.IsNullOrEmpty(format) && format.Any(it => Char.IsLetter(it) == false))
				{
					// Counts trailing digits. "0.00" gives 2, preceded by '.', so Precision is 2.
					// In "#,##0" the single trailing digit follows '#', so it is an integer digit
					// and the count is reset to 0.
					var backCount = format.Reverse().TakeWhile(it => Char.IsDigit(it)).Count();
					if (backCount < format.Length && format[format.Length - backCount - 1] == '#')
						backCount = 0; // trailing digits belong to the integer part, as in "#,##0"
					// A format made entirely of digits, such as "0", gives a count equal to its
					// length and falls to Precision 0. Otherwise UsePrecision is false for
					// "General" and for any format containing "/".
					if (backCount != format.Length)
					{
						pluginParams.Base.Precision.Value = backCount;
						pluginParams.Base.UsePrecision.Value = cell.Properties.NumberFormat?.ToString() != "General" &&
															   !cell.Properties.NumberFormat.ToString().Contains("/");
					}
					else
					{
						pluginParams.Base.Precision.Value = 0;
					}
				}
			}
			#endregion

			#region ICEHistory
			// The three checks are mutually exclusive, with ICEHistory tested first, then
			// ICEQuote, then the legacy name.
			var isICEHistoryFunction =
				formula.TrimStart(new[] { '=', ' ' }).StartsWith("ICEHistory", StringComparison.OrdinalIgnoreCase);
			#endregion

			#region ICEQuote
			var isIceQuoteFunction = !isICEHistoryFunction &&
				formula.TrimStart(new[] { '=', ' ' }).StartsWith("ICEQuote", StringComparison.OrdinalIgnoreCase);
			#endregion

			#region Legacy Plugin DataPoint
			var isLegacyPluginDataPoint = !isICEHistoryFunction && !isIceQuoteFunction &&
				formula.TrimStart(new[] { '=', ' ' }).StartsWith(Common.Helpers.GetEnumDescription(ELegacyPluginType.eDataPoint), StringComparison.OrdinalIgnoreCase);
			#endregion

			// Formulas that are not one of the three recognised functions are rejected here.
			if (!(isICEHistoryFunction || isIceQuoteFunction || isLegacyPluginDataPoint))
			{
				throw new SyntaxError($"Unable to parse formula [{formula}].");
			}

			string FName = null, FParam = null;

			if (!XLGenParser.ParseRootFunction(formula, ref FName, ref FParam))
				throw new SyntaxError($"Unable to parse formula [{formula}].");
			var FParams = XLGenParser.SplitParameters(FParam);

			if (FParams == null)
				throw new SyntaxError($"Unable to parse formula [{formula}].");

			// Legacy data-point formulas are recognised but not accepted; they fail after parsing,
			// like unknown functions.
			if (isLegacyPluginDataPoint)
			{
				throw new SyntaxError($"Unable to parse formula [{formula}].");
			}

			var sheet = xlContext.GetWorksheetAtOrActive();

			// Symbol and field are required by both ICEQuote and ICEHistory.
			if (FParams.Count < 2)
			{
				throw new SyntaxError("First and second parameters error");
			}

			string symbol;
			{
				// Symbol;
				var fpz = FParams[0];
				// A range reference reads the first cell's value. A split constant is rejoined.
				// Any other text is evaluated on the worksheet.
				if (XLGenParser.IsValidExcelRange(fpz))
				{
					symbol = Common.Extensions.ToXLString(sheet[fpz]?.FirstOrDefault());
				}
				else if (RtdParamsCodec.IsSplitConstant(fpz))
				{
					symbol = RtdParamsCodec.JoinConstant(fpz);
				}
				else
				{
					symbol = Common.Extensions.ToXLString(sheet.Evaluate(fpz));
				}
			}
			pluginParams.Symbol.Value = symbol;

			// Field
			pluginParams.Field.Value = Common.Extensions.ToXLString(XLGenParser.IsValidExcelRange(FParams[1]) ?
				sheet[FParams[1]]?.FirstOrDefault() : sheet.Evaluate(FParams[1]));


			// ICEQuote is always a live value. Its optional third argument is an unquoted
			// null-display string.
			if (isIceQuoteFunction)
			{
				pluginParams.TimeType.Set(EDPTimeType.Now);
				if (FParams.Count > 2) // Null display
				{
					var nullDisplay = StrView.Unquote(FParams[2]).ToString();
					pluginParams.Base.NullDisplay.Set(nullDisplay);
				}
				parsedFormulaWasAnArray = true;
			}
			else
			{
				// For ICEHistory, the third argument carries the interval, any fill letter and any
				// minute count, the same combined text built in GetRootFormula_Internal.
				var fillOrAggregation = Common.Extensions.ToXLString(XLGenParser.IsValidExcelRange(FParams[2]) ? sheet[FParams[2]]?.FirstOrDefault() : sheet.Evaluate(FParams[2]));
				DORLABEX.Base.Enums.EAggregation interval = default(DORLABEX.Base.Enums.EAggregation);
				int minutes = 0;
				EFill fill = default(EFill);
				UtilityTimeRange.TryGetAggregationExt(fillOrAggregation, out interval, out minutes, out fill);
				pluginParams.Fill.Set(fill);
				pluginParams.Interval.Set(interval);

				// A non-zero minute count is stored both as Minutes and as IntervalCount.
				if (minutes != 0)
				{
					pluginParams.Minutes.Set(minutes);
					pluginParams.IntervalCount.Set(minutes);
				}

				// time or index
				if (FParams.Count >= 4)
				{
					// Slot 3 is the date-time. With exactly four arguments it must not be blank;
					// with more, an empty slot defers to the index in slot 4.
					fillOrAggregation = FParams[3];
					if (FParams.Count == 4 &&
						String.IsNullOrWhiteSpace(fillOrAggregation))
					{
						throw new SyntaxError("DateTime or Index have to be defined");
					}
					if (fillOrAggregation != "")
					{
						// Put EDPTimeType.DateTime
						if (XLGenParser.IsValidExcelRange(fillOrAggregation))
						{
							// A range that does not hold a DateTime leaves Time unchanged, but
							// TimeType is still set to DateTime below.
							var dateTime = sheet[fillOrAggregation]?.FirstOrDefault();
							if (dateTime is DateTime dt)
								pluginParams.Time.Value = dt;
							// else ignore this
						}
						else
						{
							// Literal text must parse to one date node or three numbers (year,
							// month, day); any other shape throws.
							var parameters = XLGenParser.GetTimeParams(fillOrAggregation.TrimStart(new[] {'='}));
							if (parameters.Count == 1 && parameters.IsDate)
							{
								pluginParams.Time.Value = ((IListNodeTypes)parameters).GetDateValue;
							}
							else if (parameters.Count == 3) // DP supports 3 numbers (Year, Month, Day) to define time. RTD supports only 1 number to define a moment in time.
							{
								pluginParams.Time.Value = ((IListNodeTypes)parameters).GetDatePlusTimeValue;
							}
							else
							{
								throw new SyntaxError("DateTime parameter error");
							}
						}
						pluginParams.TimeType.Set(EDPTimeType.DateTime);
					}
				}

				// With five or more arguments, exactly one of slot 3 (date-time) and slot 4
				// (index) must be non-empty.
				if (FParams.Count >= 5)
				{
					if (FParams[3] != "" &&
						FParams[4] != "") { throw new SyntaxError("DateTime and Index cannot be both defined"); }
					if (FParams[3] == "" &&
						FParams[4] == "") { throw new SyntaxError("Either DateTime or Index have to be defined"); }
					fillOrAggregation = FParams[4];
					// Put EDPTimeType.Index
					if (fillOrAggregation != "")
					{
						var idx = Common.Extensions.ToXLString(XLGenParser.IsValidExcelRange(fillOrAggregation) ?
	                        sheet[fillOrAggregation]?.FirstOrDefault() : sheet.Evaluate(fillOrAggregation));
						int index;
						// The index must evaluate to text that parses as an int, otherwise
						// SyntaxError is thrown.
						if (int.TryParse(idx, out index))
						{
							pluginParams.Index.Value = index;
						}
						else
						{
							throw new SyntaxError("Index parameter error");
						}
						pluginParams.TimeType.Set(EDPTimeType.Index);
					}
				}

				// ref type
				int posBase = 5;
				// With more than five arguments, slot 5 (the "DP" plugin argument in the build
				// order) is skipped. The reference type is then read from slot 6 and the null
				// display from slot 7.
				if (FParams.Count > posBase) // Don't change next select condition, it is here to support special case when RTD is present
					posBase++;
				if (FParams.Count > posBase)
				{
					fillOrAggregation = FParams[posBase];
					if (!String.IsNullOrWhiteSpace(fillOrAggregation))
					{
						string tmp = Common.Extensions.ToXLString(XLGenParser.IsValidExcelRange(fillOrAggregation) ?
	                        sheet[fillOrAggregation]?.FirstOrDefault() : sheet.Evaluate(fillOrAggregation));

						// A blank or non-integer reference type leaves TimeRefType unchanged.
						int refType = -1;
						if (int.TryParse(tmp, out refType))
							pluginParams.TimeRefType.Set((ETimeRefType)refType);
					}
					posBase++;
				}

				if (FParams.Count > posBase)
				{
					fillOrAggregation = FParams[posBase];
					// The null display is stored unquoted, as in the ICEQuote branch.
					var nullDisplay = StrView.Unquote(fillOrAggregation).ToString();
					pluginParams.Base.NullDisplay.Set(nullDisplay);
				}

				parsedFormulaWasAnArray = true;
			}

			// final validation
			if (!parsedFormulaWasAnArray)
			{
				throw new SyntaxError($"Unable to parse formula [{formula}].");
			}

			return null;
		}


		/// <summary>
		/// This overload parses nothing and leaves pluginParams untouched.
		/// </summary>
		protected override IEnumerable<string> FillParams(XLDataPointParams pluginParams, IList<string> args, Worksheet worksheet)
		{
			return null;
		}
		#endregion

		/// <summary>
		/// Field definitions are stored before base.Write so that TryGetFieldDefinition can see
		/// them while the formula is built. Passing null clears earlier definitions, and
		/// snapshotValues is not forwarded.
		/// </summary>
		public override bool Write(XLPosition wrPosition, XLDataPointParamsView wrParams, IDictionary<string, IFieldInfo> fieldDefinitions = null, IList<IList<object>> snapshotValues = null)
		{
			_fieldDefinitions = fieldDefinitions;
			return base.Write(wrPosition, wrParams);
		}
	}
}
