/*
 * Lays out a forward-curves block on a worksheet and parses such a block's root formula back into
 * request parameters. Two layouts are handled, chosen by CurvesType: FC, with formula-based
 * columns, and BCA, with one column group per curve and one column per field. Write caches the
 * column list (and, for BCA, the curve-to-fields pairs) in fields before calling base.Write, and
 * the header, value and root-formula overrides read those fields together with the timeline and
 * snapshot rows passed to the constructor. GetRootFormula writes six positional arguments and then
 * optional named options, and FillParams reads them back in the same order. Option names it
 * writes, such as CurvesType=BCA and BCOutput, are the ones FillParams looks for.
 */
using CommonUtility;
using System;
using System.Reflection;

namespace XL.Services
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using CU.ShMem;
  using DORLABEX.Base;
  using DORLABEX.Base.DataPoint;
  using DORLABEX.Base.Enums;
  using DORLABEX.Common;
  using UI.Common.Utility;
  using XL.Common;
  using XL.Common.Enums;
  using XL.Common.Interfaces;
  using XL.Common.Params;
  using static XL.Common.XLUdfInfo;
  using static XL.Common.XLUdfInfo.ExpressionBuilder;
  using XL.Core;
  using XL.Core.Block;
  using XL.Core.Block.Components;
  using XL.Core.Block.Interfaces;
  using XLFunction = Core.Block.Components.XLFunction;

  /// <summary>
  /// Cell block writer for forward-curve and bond-curve requests, built on the DL-parameter base
  /// class with the forward-curves parameter and view types.
  /// </summary>
  public class ForwardCurvesXL : BaseXlUsingDlParams<XLForwardCurvesParams, XLForwardCurvesParamsView>
  {
    public const int DEFAULT_FORWARD_CURVES_PRECISION = 3;

    private volatile IDictionary<string, IFieldInfo> _fieldDefinitions;
    /// <summary>
    /// Rows of snapshot values, one inner list per output row; set by the constructor or replaced
    /// by Write when a non-null list is passed.
    /// </summary>
    private volatile IList<IList<object>> _snapshotValues;
    /// <summary>
    /// Time axis of the block, set only by the constructor; the row-header and reference-value
    /// loops run once per entry.
    /// </summary>
    private volatile DateTime[] _timeline;
    /// <summary>
    /// Flattened column names: in FC mode the output of GetColumns, in BCA mode every curve's field
    /// names in curve order. GetRootFormula uses its count as the width of the header ranges.
    /// </summary>
    private IList<string> _columns;
    /// <summary>
    /// Each curve symbol paired with its field names, in curve order; filled by Validate(params)
    /// and by Write in BCA mode.
    /// </summary>
    private IList<KeyValuePair<string, List<string>>> _curvesWithFields;

    protected override bool IsSnapshotDefault
    {
      get
      {
        return true;
      }
    }

    protected override bool IsSnapshotFixed
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Fixed at false, so every UseExpressionBuilder check below takes its else branch.
    /// </summary>
    private static bool UseExpressionBuilder { get => false; }

    /// <summary>
    /// This method returns the time series function (XLLIB.Timeline or FSXLLIB.Timeline) depending on whether
    /// the expression builder feature is active.
    /// </summary>
    private static IXLCell getXLTimelineFunction(params IXLArgument[] args)
    {
      // With the switch off, the TimeSeries timeline function is the one returned.
      if (UseExpressionBuilder)
        return FNTimelineCell.GetXLFunction(args);
      else
        return Common.XLUdfInfo.TimeSeries.FNTimelineCell.GetXLFunction(args);
    }

    /// <summary>
    /// This method returns the cell function.
    /// </summary>
    private static IXLCell getXLCellFunction(params IXLArgument[] args)
    {
      // Both branches make the same call, so the switch has no effect on the cell function.
      if (UseExpressionBuilder)
        return FNCell.GetXLFunction(args);
      else
        return FNCell.GetXLFunction(args);
    }

    protected override EPluginType EPluginType { get { return EPluginType.eForwardCurve; } }

    protected override ELegacyPluginType ELegacyPluginType { get { return ELegacyPluginType.eForwardCurve; } }

    protected override EFsxlPluginType EFsxlPluginType { get { return EFsxlPluginType.eForwardCurve; } }

    /// <summary>
    /// Leaves both the timeline and the snapshot rows null; these must be supplied before any
    /// layout override that reads them runs.
    /// </summary>
    public ForwardCurvesXL(IXLContextFactory xlContextFactory)
      : this(xlContextFactory, null, null)
    {
    }

    public ForwardCurvesXL(IXLContextFactory xlContextFactory, DateTime[] timeline)
      : this(xlContextFactory, timeline, null)
    {
    }

    /// <summary>
    /// Stores the timeline and snapshot rows used later by the row-header, reference-value and
    /// snapshot fill overrides.
    /// </summary>
    public ForwardCurvesXL(IXLContextFactory xlContextFactory, DateTime[] timeline, IList<IList<object>> snapshotValues)
      : base(xlContextFactory)
    {
      _snapshotValues = snapshotValues;
      _timeline = timeline;
    }

    /// <summary>
    /// Field types depend only on the field name; the request view is not consulted.
    /// </summary>
    protected override IFieldInfo TryGetFieldDefinition(string name, XLForwardCurvesParamsView @params)
    {
      return TryGetFieldDefinition_ByName(name);
    }

    private IFieldInfo TryGetFieldDefinition_AllDoubles()
    {
      return new FieldInfo() { ValueType = typeof(double) };
    }

    /// <summary>
    /// Names are compared case-insensitively, so "year" and "YEAR" both give int. Three names map
    /// to int, "Tenor Date" and "Start Date" to DateTime with format tag "D", "Curve Time" to
    /// DateTime with "DT", and any other name falls through to double.
    /// </summary>
    private IFieldInfo TryGetFieldDefinition_ByName(string name)
    {
      if (isNameMatch(name, "Year"))
        return constructFieldInfo(typeof(int));

      if (isNameMatch(name, "Curve ID"))
        return constructFieldInfo(typeof(int));

      if (isNameMatch(name, "ICE Org ID"))
        return constructFieldInfo(typeof(int));

      if (isNameMatch(name, "Tenor Date"))
        return constructFieldInfo(typeof(DateTime), "D");

      if (isNameMatch(name, "Curve Time"))
        return constructFieldInfo(typeof(DateTime), "DT");

      if (isNameMatch(name, "Start Date"))
        return constructFieldInfo(typeof(DateTime), "D");

      return new FieldInfo() { ValueType = typeof(double) };
    }

    private static bool isNameMatch(string a, string b)
    {
      return string.Equals(a, b, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// When strType is omitted the Type tag stays null, as the integer fields rely on.
    /// </summary>
    private static IFieldInfo constructFieldInfo(Type t, string strType = null)
    {
      return new FieldInfo() { ValueType = t, Type = strType };
    }

    /// <summary>
    /// In BCA mode the curve/field pairs are built here, from the view, before delegating. This
    /// lets GetColumnName and GetColumnHeaders work even if they run before Write has filled
    /// _curvesWithFields.
    /// </summary>
    public override bool Validate(ref string errorMessage, XLForwardCurvesParams @params)
    {
      if (@params.GetView().CurvesType.Value == EDLCurvesTypeID.BCA)
        _curvesWithFields = GetCurvesWithFields(@params.GetView());

      return Validate(ref errorMessage, @params.GetView());
    }

    public override bool Validate(ref string errorMessage, XLForwardCurvesParamsView @params)
    {
      // FC requests need at least one formula; every other curves type needs at least one curve.
      // Only after these checks pass is the base validation run.
      if (@params.CurvesType.Value == EDLCurvesTypeID.FC)
      {
        if (@params.Formulas.Count == 0)
        {
          errorMessage = "Formula list is empty.";
          return false;
        }
      }
      else if (@params.CurveList.Count == 0)
      {
        errorMessage = "Curve list is empty.";
        return false;
      }

      return base.Validate(ref errorMessage, @params);
    }

    /// <summary>
    /// In FC mode the index reads _columns directly. In BCA mode all field lists are flattened in
    /// curve order: curves A[f1,f2] and B[f3] give index 2 → "f3". An index past the end returns
    /// null.
    /// </summary>
    protected override string GetColumnName(int index, XLForwardCurvesParamsView @params)
    {
      if (@params.CurvesType.Value == EDLCurvesTypeID.FC)
      {
        if (index < _columns.Count)
          return _columns[index];
      }
      else
      {
        var curveDescsAndFields = _curvesWithFields.SelectMany(x => x.Value).ToList();
        if (index < curveDescsAndFields.Count)
          return curveDescsAndFields[index];
      }

      return null;
    }

    /// <summary>
    /// Builds one or more column names per formula. If ForwardCurvesList has a non-empty entry at
    /// the same position, that entry's strings replace the formula name; otherwise the formula name
    /// itself is used. Example: formulas [X,Y] with ForwardCurvesList [[a,b]] give [a,b,Y]. A null
    /// or empty formula list gives an empty result.
    /// </summary>
    private List<string> GetColumns(XLForwardCurvesParamsView @params)
    {
      var list = new List<string>();
      var fList = @params.ForwardCurvesList.AsEnumerable().ToArray();
      var select = @params.Formulas.GetStringArray();

      if (select != null && select.Any())
        for (int i = 0; i < select.Length; i++)
        {
          // The length check lets ForwardCurvesList be shorter than the formula list.
          if (fList.Length >= i + 1 && fList[i].Count > 0)
          {
            list.AddRange(fList[i].GetStringList());
          }
          else
            list.Add(select[i]);
        }

      return list;
    }

    /// <summary>
    /// Both modes reserve three header rows above the data; the column count must agree with the
    /// number of columns FillColumnHeaders and the value fills write.
    /// </summary>
    protected override IEnumerable<IXLCell> GetColumnHeaders(out int count, out int headerSpan, XLForwardCurvesParamsView @params)
    {
      if (@params.CurvesType.Value == EDLCurvesTypeID.FC)
      {
        headerSpan = 1 + 2; // symbol, description, symbol
        count = _columns.Count;
      }
      else
      {
        headerSpan = 1 + 2; // symbol, formula, chart symbol
        count = _curvesWithFields.SelectMany(x => x.Value).ToList().Count;
      }

      return null;
    }

    /// <summary>
    /// FC counts one row per timeline entry; BCA counts the snapshot rows plus one header row.
    /// </summary>
    protected override IEnumerable<IXLCell> GetRowHeaders(out int count, out int headerSpan, XLForwardCurvesParamsView @params)
    {
      if (@params.CurvesType.Value == EDLCurvesTypeID.FC)
      {
        headerSpan = 1 + 0; // time
        count = _timeline.Length;
      }
      else
      {
        headerSpan = 1 + 0; // time
        count = _snapshotValues.Count + 1; // +1 for header row
      }

      return null;
    }

    /// <summary>
    /// Writes the time column (column 0) of each data row starting at rowOffset and returns extra
    /// formatting blocks.
    /// </summary>
    protected override IXLBlock FillRowHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int rowOffset, IEnumerable<IXLCell> headers,
      XLForwardCurvesParamsView rq)
    {
      if (rq.CurvesType.Value == EDLCurvesTypeID.FC)
      {
        var resultBlocks = new XLBlockCollection();

        // The check is case-sensitive, and only aggregation strings beginning with "I" or "S" get
        // a time part added to the date.
        var hasTime = !string.IsNullOrWhiteSpace(rq.FullAggregationString.Value) &&
            (rq.FullAggregationString.Value.StartsWith("I") || rq.FullAggregationString.Value.StartsWith("S"));

        // With descending sort, snapshot rows read the timeline from its end, and live rows pass
        // ascending index strings.
        var descending = rq.Sort.Value == ESortDirection.Descending;

        for (var i = 0; i < _timeline.Length; i++)
        {
          if (rq.Base.IsSnapshot.Value)
          {
            // Snapshot rows become static DATE(y,m,d) formulas, or SUM(DATE(...),TIME(h,m,s)) when
            // the time part is shown, so the cell holds a serial date value.
            var t = _timeline[descending ? _timeline.Length - i - 1 : i];
            var fd = new XLFunction("DATE", new XLValue(t.Year),
              new XLValue(t.Month),
              new XLValue(t.Day));

            var td = new XLFunction("TIME", new XLValue(t.Hour),
              new XLValue(t.Minute),
              new XLValue(t.Second));

            values[i + rowOffset, 0] = hasTime ? new XLFunction("SUM", new IXLArgument[] { fd, td }) : fd;
          }
          else
          {
            var aggTypeStr = new XLStringArgument(rq.FullAggregationString.Value);
            var rangeTypeStr = new XLStringArgument(rq.RangeString.Value);
            // Live rows instead call the timeline function with a position index as a string. When
            // ascending with a timeline of 3, row 0 gets "2" and row 2 gets "0"; when descending,
            // row i gets "i".
            var argsList = new XLStringArgument(descending ? i.ToString() : (_timeline.Length - i - 1).ToString());
            if (UseExpressionBuilder)
            {
              // This branch would join the header row above the data (rowOffset - 1) across all
              // columns; the else branch below is the one taken.
              var joinRange = Common.XLUdfInfo.XllUtil.FNJoinRange.GetXLFunction(
                new XLRange(
                  new XLAddress(rowOffset - 1, 1),
                  new XLAddress(rowOffset - 1, _columns.Count)
                )
              );
              values[i + rowOffset, 0] = getXLTimelineFunction(joinRange, aggTypeStr, rangeTypeStr, argsList);
            }
            else
            {
              // The forward-curve list is turned into one expression string by
              // ExpressionTimelineParserSvc and passed through StringUtility.BreakLongExcelString
              // before becoming the formula argument.
              var formula = new XLStringArgument(StringUtility.BreakLongExcelString(ExpressionTimelineParserSvc.ToString(rq.GetForwardCurvesListAsStringArray(), 5000)));
              values[i + rowOffset, 0] = getXLTimelineFunction(formula, aggTypeStr, rangeTypeStr, argsList);
            }
          }
        }
        // Applies the date, or date plus time, number format to a timeline-length by 1 block
        // starting three rows down, below the header rows. A null blockAddress passes a null
        // address through.
        resultBlocks.Add(new XLPropertiesBlock(new XLProperties { NumberFormatLocal = hasTime ? rq.Base.DateFormat.Value + " " + rq.Base.TimeFormat.Value : rq.Base.DateFormat.Value }, xlContext, new BlockSize(_timeline.Length, 1), blockAddress?.Add(3, 0), xlPosition.Worksheet, xlPosition.Workbook));
        return resultBlocks;
      }

      // BCA rows always read the timeline in stored order, choose the time part from the Intraday
      // bond aggregation, and return no formatting blocks.
      var bondBlocks = new XLBlockCollection();
      var withTime = rq.BondCurvesAggregation.Value == EBondCurvesAggregation.Intraday;

      for (var i = 0; i < _timeline.Length; i++)
      {
        var t = _timeline[i];
        var fd = new XLFunction("DATE", new XLValue(t.Year),
          new XLValue(t.Month),
          new XLValue(t.Day));

        var td = new XLFunction("TIME", new XLValue(t.Hour),
          new XLValue(t.Minute),
          new XLValue(t.Second));

        values[i + rowOffset, 0] = withTime ? new XLFunction("SUM", new IXLArgument[] { fd, td }) : fd;
      }

      return bondBlocks;
    }

    /// <summary>
    /// A leading apostrophe makes Excel store the text literally. Values starting with a digit or
    /// an apostrophe get one more, e.g. "10Y" → "'10Y". Null and empty strings are returned
    /// unchanged.
    /// </summary>
    private string PrependTickIfNeeded(string val)
    {
      return startsWithDigitOrTick(val) ? "'" + val : val;
    }

    private bool startsWithDigitOrTick(string val)
    {
      var c = string.IsNullOrEmpty(val) ? ' ' : val[0];

      return c == '\'' || char.IsDigit(c);
    }

    /// <summary>
    /// Writes the three header rows, starting at column 1 because column 0 holds the time column.
    /// Each formula or curve takes as many columns as it produces data columns, and the column
    /// counter advances by that width. This keeps the headers aligned with GetColumns and the
    /// flattened BCA field list.
    /// </summary>
    protected override IXLBlock FillColumnHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int colOffset, IEnumerable<IXLCell> headers, XLForwardCurvesParamsView @params)
    {
      if (@params.CurvesType.Value == EDLCurvesTypeID.FC)
      {
        var resultBlocks = new XLBlockCollection();

        var column = 1;
        var fList = @params.ForwardCurvesList.AsEnumerable().ToArray();
        var oList = @params.Formulas.GetStringArray();
        for (int i = 0; i <= oList.Length - 1; i++)
        {
          var tvalues = new XLValue<string>[1, 1];
          var fvalues = new XLValue<string>[1, 1];
          tvalues[0, 0] = new XLValue<string>(PrependTickIfNeeded(oList[i]));
          // FormulaDefinitions may be shorter than Formulas; missing entries give a blank row-0
          // cell.
          fvalues[0, 0] = new XLValue<string>(PrependTickIfNeeded(@params.FormulaDefinitions.Count <= i ? string.Empty : @params.FormulaDefinitions.GetStringAt((uint)i)));
          // Width matches GetColumns: a formula with three forward curves spans three columns, and
          // one without spans one column showing the formula name again in row 2.
          var size = fList.Length >= i + 1 && fList[i].Count > 0 ? (int)fList[i].Count : 1;
          var gvalues = new XLValue<string>[1, size];
          if (fList.Length >= i + 1 && fList[i].Count > 0)
          {
            for (int j = 0; j <= fList[i].Count - 1; j++)
            {
              gvalues[0, j] = new XLValue<string>(PrependTickIfNeeded(fList[i].GetStringAt(
                        (uint)j)));
            }
          }
          else
            gvalues[0, 0] = new XLValue<string>(PrependTickIfNeeded(oList[i]));

          // Row 0 holds the definition text and row 1 the formula, written only in the group's
          // first column. FillParams reads argument 0 back into FormulaDefinitions and argument 1
          // into Formulas.
          values[0, column] = fvalues[0, 0];
          values[1, column] = tvalues[0, 0];

          for (int j = 0; j < size; j++)
            values[2, column + j] = gvalues[0, j];


          // Rows 0 and 1 of the group are merged only when MergeSymbolHeaders is set; row 2 always
          // keeps one cell per column.
          if (@params.MergeSymbolHeaders.Value)
          {
            resultBlocks.Add(new XLPropertiesBlock(Merged, xlContext, new BlockSize(1, size), blockAddress?.Add(0, column), xlPosition.Worksheet, xlPosition.Workbook));
            resultBlocks.Add(new XLPropertiesBlock(Merged, xlContext, new BlockSize(1, size), blockAddress?.Add(1, column), xlPosition.Worksheet, xlPosition.Workbook));
          }

          column += size;
        }
        return resultBlocks;
      }
      else
      {
        var resultBlocks = new XLBlockCollection();
        var column = 1;
        var curveNumber = 0;

        foreach (var f in _curvesWithFields)
        {
          curveNumber++;
          var symbol = f.Key;
          var size = f.Value.Count; // including symbol

          var symbolValues = new XLValue<string>[1, size];
          var descriptionValues = new XLValue<string>[1, 1];
          symbolValues[0, 0] = new XLValue<string>(PrependTickIfNeeded(symbol));
          // Descriptions are matched to curves by position; a missing or whitespace-only entry
          // gives an empty description cell.
          var descriptionAndDefaultField = @params.CurveDescriptions.Count <= curveNumber - 1 ? string.Empty : @params.CurveDescriptions.GetStringArray()[curveNumber - 1];
          var description = !string.IsNullOrWhiteSpace(descriptionAndDefaultField)
            ? PrependTickIfNeeded(descriptionAndDefaultField)
            : string.Empty;
          descriptionValues[0, 0] = new XLValue<string>(description);

          // Only the first column of the group gets the symbol; the rest are set to empty strings
          // so the row has no stale cells.
          for (int i = 0; i < size; i++)
          {
            if (i > 0)
              symbolValues[0, i] = new XLValue<string>(string.Empty);

            values[0, column + i] = symbolValues[0, i];
          }

          if (@params.MergeSymbolHeaders.Value)
            resultBlocks.Add(new XLPropertiesBlock(Merged, xlContext, new BlockSize(1, size), blockAddress?.Add(0, column), xlPosition.Worksheet,
              xlPosition.Workbook));

          values[1, column] = descriptionValues[0, 0];

          // Unlike the symbol row, the description row is merged across the curve's columns
          // regardless of MergeSymbolHeaders.
          resultBlocks.Add(new XLPropertiesBlock(Merged, xlContext, new BlockSize(1, size), blockAddress?.Add(1, column), xlPosition.Worksheet, xlPosition.Workbook));

          #region Add field values

          // Field names are written as given, without the apostrophe prefix, and the row is
          // bolded.
          var fieldValues = new XLValue<string>[1, size];

          // add all the fields 

          var fieldIndex = 0;

          foreach (var field in f.Value)
          {
            fieldValues[0, fieldIndex] = new XLValue<string>(field);
            fieldIndex++;
          }

          for (int i = 0; i <= fieldValues.GetLength(1) - 1; i++)
            values[2, column + i] = fieldValues[0, i];

          resultBlocks.Add(new XLPropertiesBlock(Bold, xlContext, new BlockSize(1, size), blockAddress?.Add(2, column), xlPosition.Worksheet, xlPosition.Workbook));

          #endregion

          column += size;
        }
        return resultBlocks;
      }
    }

    /// <summary>
    /// Factories used by the base class to create parameters, positions and their pairing for this
    /// block type.
    /// </summary>
    protected override IXLBaseParams CreateParams()
    {
      return new XLForwardCurvesParams();
    }

    protected override XLPosition CreateXLPosition(string workbook, string worksheet, string cell)
    {
      return new XLPosition() { Workbook = workbook, Worksheet = worksheet, Cell = cell };
    }

    protected override IParamsAndPosition<XLForwardCurvesParams> CreateParamsAndPosition(XLForwardCurvesParams parameters, XLPosition position)
    {
      return new ForwardCurvesParamsAndPosition() { Params = parameters, Position = position };
    }

    /// <summary>
    /// Fills data cells with formulas that reference the header cells, so editing a header changes
    /// the query. Each row also refers to its time cell in column firstColumn - 1.
    /// </summary>
    protected override void FillReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLForwardCurvesParamsView rq, CellAddress rootAddress)
    {
      if (rq.CurvesType.Value == EDLCurvesTypeID.FC)
      {
        var rowFormat = XLFormattedAddress.Format.RowRelative;
        var columnFormat = XLFormattedAddress.Format.RelativeRowAndColumn;

        var agg = new XLStringArgument(rq.FullAggregationString.Value);

        for (int i = firstRow; i < _timeline.Length + firstRow; i++)
        {
          var rowAddr = new XLFormattedAddress(rowFormat, i, firstColumn - 1);

          for (int j = firstColumn; j < _columns.Count + firstColumn; j++)
          {
            // FC cells point at the header row just above the data (firstRow - 1) in their own
            // column and use the full aggregation string.
            var colAddr = new XLFormattedAddress(columnFormat, firstRow - 1, j);

            table[i, j] = getXLCellFunction(colAddr, agg, rowAddr);
          }
        }
      }
      else
      {
        var rowFormat = XLFormattedAddress.Format.RowRelative;
        var columnFormat = XLFormattedAddress.Format.RelativeRowAndColumn;

        var flist_offset = _timeline.Length;

        // BCA cells use DataAggregationString instead, and one row is written per timeline entry.
        for (int i = firstRow; i < flist_offset + firstRow; i++)
        {
          var col = firstColumn;

          foreach (var f in _curvesWithFields)
          {
            // Bond cells refer to the symbol at row 0 of the curve's first column, but to the
            // field at row 2 of their own column. The curve index therefore stays fixed while the
            // field column advances.
            var colAddr1 = new XLFormattedAddress(columnFormat, 0, col);

            foreach (var value in f.Value)
            {
              var colAddr2 = new XLFormattedAddress(columnFormat, 2, col);
              var rowAddr = new XLFormattedAddress(rowFormat, i, firstColumn - 1);
              // The column counter runs over every field of every curve, so the BCA table gets
              // exactly one formula per flattened field column.
              table[i, col] = Common.XLUdfInfo.TimeSeries.FNCell.GetXLFunction(colAddr1, colAddr2, new XLStringArgument(rq.DataAggregationString.Value), rowAddr);
              col++;
            }
          }
        }
      }
    }

    /// <summary>
    /// Same grid as the FC reference fill, but each column name is embedded as a string literal
    /// instead of referencing the header cell.
    /// </summary>
    protected override void FillNonReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLForwardCurvesParamsView rq)
    {
      var agg = new XLStringArgument(rq.FullAggregationString.Value);
      //Timeline can have different values.
      for (int i = firstRow; i < _timeline.Length + firstRow; i++)
      {
        var rowAddr = new XLFormattedAddress(XLFormattedAddress.Format.RowRelative, i, firstColumn - 1);

        for (int j = firstColumn; j < _columns.Count + firstColumn; j++)
        {
          var f = new XLStringArgument(_columns[j - firstColumn]);

          table[i, j] = getXLCellFunction(f, agg, rowAddr);
        }
      }
    }

    /// <summary>
    /// Writes the cached snapshot rows as plain values. Ascending sort keeps stored order, and any
    /// other sort reverses it: with 3 rows, table row 0 gets _snapshotValues[2]. Each inner list
    /// fills columns from firstColumn onward.
    /// </summary>
    protected override void FillSnapshotValues(IXLCell[,] table, int firstRow, int firstColumn, XLForwardCurvesParamsView @params)
    {
      for (int i = 0; i <= _snapshotValues.Count - 1; i++)
      {
        var val = _snapshotValues[@params.Sort.Value == ESortDirection.Ascending ? i : _snapshotValues.Count - 1 - i];

        for (int j = 0; j <= val.Count - 1; j++)
        {
          table[i + firstRow, j + firstColumn] = new XLValue(val[j]);
        }
      }
    }

    /// <summary>
    /// Builds the root formula's arguments. Six positional entries come first: the header row 0
    /// range, then a second header range, aggregation, from, to and bars. The base strings follow,
    /// then named options written only when they differ from their defaults. FillParams reads the
    /// first six by position and skips them before handing the rest to the base parser, so the
    /// order must not change.
    /// </summary>
    protected override IXLCell GetRootFormula(int rowOffset, int colOffset, XLForwardCurvesParamsView @params)
    {
      var a = new List<IXLArgument>();

      a.Add(new XLRange(new XLAddress(
          rowOffset + 0, colOffset + 1
        ), new XLAddress(rowOffset + 0, colOffset + _columns.Count)));


      // BCA points the second range at the field-name row (row 2); FC points it at the formula row
      // (row 1). These rows match what FillParams expects as argument 1 in each mode.
      if (@params.CurvesType.Value == EDLCurvesTypeID.BCA)
        a.Add(
                   new XLRange(new XLAddress(
                                            rowOffset + 2, colOffset + 1
                                       ), new XLAddress(rowOffset + 2,
                                                         colOffset +
                                                         _columns.Count))
               );
      else
        a.Add(new XLRange(new XLAddress(
                              rowOffset + 1, colOffset + 1
                          ), new XLAddress(rowOffset + 1, colOffset + _columns.Count)));


      // A known aggregation is translated to its string form using today's date; Unknown writes an
      // empty string so the argument position is kept.
      if (@params.AggregationType.Value != EAggregation.Unknown)
      {
        var dateTime = DateTime.Today;
        a.Add(new XLStringArgument(Common.UtilityTimeRange.AggregationTranslator(
                                       @params.AggregationType.Value,
                                       ref dateTime,
                                       @params.AggregationCount.Value)));
      }
      else
      {
        a.Add(new XLStringArgument(string.Empty));
      }

      a.Add(new XLValue<string>(@params.TimeRangeFromStr.Value));
      a.Add(new XLValue<string>(@params.TimeRangeToStr.Value));
      // Zero bars is written as an empty string rather than "0".
      a.Add(new XLValue<string>(@params.TimeRangeBars.Value == 0 ? string.Empty : @params.TimeRangeBars.Value.ToString()));

      a.AddRange(GetBaseXlRootFormulaStrings(@params).Select(x => new XLValue<string>(x)));

      // Each option below is omitted at its default: Fill None, TimelineMerge Calendar, Sort
      // Descending, the title "Forward Curves", DayOfWeek "1234560", Months and ContractFilter
      // "FGHJKMNQUVXZ", and MergeSymbolHeaders true.
      if (@params.Fill.Value != EFill.None)
        a.Add(new XLStringArgument(string.Format("\"Fill={0}\"", @params.Fill.Value)));

      if (@params.TimelineMerge.Value != EMergeOption.Calendar)
        a.Add(new XLStringArgument(string.Format("\"TimelineMerge={0}\"",
                                     @params.TimelineMerge.Value)));

      if (@params.Sort.Value != ESortDirection.Descending)
        a.Add(new XLStringArgument(string.Format("\"Sort={0}\"", @params.Sort.Value)));

      var title = @params.Title.Value;
      if (!string.IsNullOrWhiteSpace(title) && title != "Forward Curves")
        a.Add(new XLStringArgument("\"Title=" + title + "\""));

      var intradayTimeRange = @params.IntradayTimeRange.Value;

      if (!string.IsNullOrWhiteSpace(intradayTimeRange))
        a.Add(new XLStringArgument("\"IntradayTimeRange=" + intradayTimeRange + "\""));

      var dayOfWeek = @params.DayOfWeek.Value;

      if (!string.IsNullOrWhiteSpace(dayOfWeek) && dayOfWeek != "1234560")
        a.Add(new XLStringArgument("\"DayOfWeek=" + dayOfWeek + "\""));

      var months = @params.Months.Value;

      if (!string.IsNullOrWhiteSpace(months) && months != "FGHJKMNQUVXZ")
        a.Add(new XLStringArgument("\"Months=" + months + "\""));

      if (!@params.MergeSymbolHeaders.Value)
        a.Add(new XLStringArgument("\"MergeSymbolHeaders=false\""));

      if (@params.ContractCount.NotNull)
        a.Add(new XLStringArgument($"\"ContractCount={@params.ContractCount.Value}\""));

      var futuresFilter = @params.ContractFilter.Value;

      if (!string.IsNullOrWhiteSpace(futuresFilter) && futuresFilter != "FGHJKMNQUVXZ")
        a.Add(new XLStringArgument("\"ContractFilter=" + futuresFilter + "\""));

      // Written as ContractRolling=Relative, which the FC parser below strips and turns back into
      // ContractRollingRelative.
      if (@params.ContractRollingRelative.Value)
        a.Add(new XLStringArgument("\"ContractRolling=Relative\""));

      // CurvesType=BCA is what makes FillParams choose the bond-curve parsing branch. BCOutput is
      // omitted for Days because the parser falls back to Days when it is absent.
      if (@params.CurvesType.Value == EDLCurvesTypeID.BCA)
      {
        a.Add(new XLStringArgument($"\"CurvesType={@params.CurvesType.Value}\""));

        if (@params.BondCurvesAggregation.Value != EBondCurvesAggregation.Days)
          a.Add(new XLStringArgument($"\"BCOutput={@params.BondCurvesAggregation.Value}\""));

        if (@params.AutomaticRefresh.Value)
          a.Add(new XLStringArgument($"\"AutomaticRefresh=True\""));
      }

      return Common.XLUdfInfo.ForwardCurves.FNDef.GetXLFunction(a);
    }

    /// <summary>
    /// Re-reads parameters from a root formula string plus caller-supplied argument values. The
    /// first two parsed arguments are replaced by the evaluated values as strings before the
    /// private parser runs with no worksheet. Whatever it does not consume goes to the base parser,
    /// and then the date-time parameters are prepared for the service.
    /// </summary>
    public void FillParams(XLForwardCurvesParams pluginParams, IEnumerable<string> arguments, string rootFormula)
    {
      var parsedRootFormula = XLGenParser.GetRootParams(EPluginType, rootFormula, ELegacyPluginType, EFsxlPluginType);
      var evaluatedArgs = arguments.Select(it => new XLGeneric(it)).ToList();
      if (parsedRootFormula.Count > 0 && evaluatedArgs.Count > 0)
      {
        parsedRootFormula[0] = evaluatedArgs[0].AsTypeOf<string>();
      }

      if (parsedRootFormula.Count > 1 && evaluatedArgs.Count > 1)
      {
        parsedRootFormula[1] = evaluatedArgs[1].AsTypeOf<string>();
      }

      var newArgs = FillParams(pluginParams, evaluatedArgs, parsedRootFormula, null);

      base.FillParams(pluginParams, newArgs, null);

      ManagersSharedHelper.PrepareDateTimeParamsForService(pluginParams);

      // The key combines the full aggregation string and the range string, e.g. "D|X" for values
      // "D" and "X".
      pluginParams.Key.Set(pluginParams.FullAggregationString.Value + "|" + pluginParams.RangeString.Value);
    }

    /// <summary>
    /// Evaluates each argument on the worksheet first, so the private parser sees both the raw text
    /// and its value.
    /// </summary>
    protected override IEnumerable<string> FillParams(XLForwardCurvesParams pluginParams, IList<string> arguments, Worksheet worksheet)
    {
      var evaluatedArgs = arguments.Select(a => worksheet.Evaluate(a)).ToList();
      return FillParams(pluginParams, evaluatedArgs, arguments, worksheet);
    }

    /// <summary>
    /// Parses the six positional arguments written by GetRootFormula and returns the remaining
    /// option arguments.
    /// </summary>
    private IEnumerable<string> FillParams(XLForwardCurvesParams pluginParams, IList<XLGeneric> evaluatedArgs, IList<string> arguments, Worksheet worksheet)
    {
      // Any argument containing "curvestype=bca" (case-insensitive) switches parsing to the
      // bond-curve layout. This matches the "CurvesType=BCA" option that GetRootFormula
      // writes.
      if (arguments.Where(x => x.ToLower().Contains("curvestype=bca")).Any())
      {
        pluginParams.CurvesType.Set(EDLCurvesTypeID.BCA);
        // Each symbol header entry pairs a curve symbol with the number of columns it spans; the
        // merge flag from the arguments tells the reader how to find those spans.
        var symbolHeaders = XLUtility.GetParamsFromExcel(worksheet, arguments[0], AreSymbolHeadersMerged(arguments));
        // Field names come either from a comma-separated literal or from the worksheet range named
        // by argument 1.
        var fieldHeaders = (!XLGenParser.IsValidExcelRange(arguments[1]) ? arguments[1]?.Split(',') : worksheet[arguments[1]].ToXLStringSupportsEmptyEnumerable()).ToArray();
        var i = 0;
        // A single index walks the field list across all curves, so a curve's fields are the next
        // sh.Value entries. Blank fields are skipped but still advance the index. Example: A
        // spanning 2, B spanning 1, fields [f1,"",f3] give A:[f1] and B:[f3].
        foreach (var sh in symbolHeaders)
        {
          var list = new List<string>();
          for (int j = 0; j < sh.Value; j++)
          {
            if (!string.IsNullOrWhiteSpace(fieldHeaders[i]))
              list.Add(fieldHeaders[i]);

            i++;
          }

          pluginParams.CurveList.Append(sh.Key);
          var fs = new TStringArray();
          fs.AppendRange(list);
          pluginParams.CurveFieldsList.Append(fs);
        }

        // The option is matched case-insensitively with quotes stripped, so
        // "\"BCOutput=Intraday\"" sets Intraday. With no such option the output defaults to Days.
        var bcOutputAgregationPattern = arguments.Where(x => x.ToLower().Contains("bcoutput=")).FirstOrDefault();
        if (bcOutputAgregationPattern != null)
        {
          bcOutputAgregationPattern = bcOutputAgregationPattern.Replace("\"", "").Trim();
          var bcOutputAgregation = (EBondCurvesAggregation)Enum.Parse(typeof(EBondCurvesAggregation), bcOutputAgregationPattern.Split('=')[1], true);
          pluginParams.BondCurvesAggregation.Set(bcOutputAgregation);
        }
        else
        {
          pluginParams.BondCurvesAggregation.Set(EBondCurvesAggregation.Days);
        }

        {
          // Set to Unknown first, so isEnhanced below is false in this branch.
          pluginParams.AggregationType.Set(EAggregation.Unknown);

          //for the time being, it is necessary to preserve the ability to handle ENH too when aggregationType period is specified
          var isEnhanced = pluginParams.AggregationType.Value == EAggregation.Minute
              || pluginParams.AggregationType.Value == EAggregation.Second;

          var timeSpan = new List<IBaseNode>();
          // When argument 3 contains the range-definition function name, the period is fixed to
          // one month back from today through today, and the given from/to arguments are ignored.
          if ((arguments.Count > 3) && (arguments[3].Contains(Helpers.GetEnumDescription(EExcelFunction.eRangeDef)) ||
                   arguments[3].Contains(Helpers.GetEnumDescription(EFsxlExcelFunction.eRangeDef))
             ))
          {
            timeSpan.Add(XLGenParser.GetTimeParams("EDATE(TODAY(), -1)"));
            timeSpan.Add(XLGenParser.GetTimeParams("TODAY()"));
          }
          else
          {
            // Otherwise each bound is taken from its formula text if it parses as a time
            // expression, or else from an evaluated DateTime. When neither is available a null
            // entry keeps the from/to positions.
            var argExcelFunctionNode = arguments.Count > 3 ? XLGenParser.GetTimeParams(arguments[3]) : null;

            if (argExcelFunctionNode != null)
            {
              timeSpan.Add(argExcelFunctionNode);
            }
            else
            {
              timeSpan.Add(
                evaluatedArgs.Count > 3 && evaluatedArgs[3].IsTypeOf<DateTime>()
                ? ListNode.CreateListNodeFromDateTime(evaluatedArgs[3].AsTypeOf<DateTime>(), isEnhanced)
                : null);
            }

            var argExcelFunctionNode2 = arguments.Count > 4 ? XLGenParser.GetTimeParams(arguments[4]) : null;
            if (argExcelFunctionNode2 != null)
            {
              timeSpan.Add(argExcelFunctionNode2);
            }
            else
            {
              timeSpan.Add(
                evaluatedArgs.Count > 4 && evaluatedArgs[4].IsTypeOf<DateTime>()
                ? ListNode.CreateListNodeFromDateTime(evaluatedArgs[4].AsTypeOf<DateTime>(), isEnhanced)
                : null);
            }
          }

          IBaseNode periodArgExcelFunctionNode = null;
          // The period argument uses its evaluated value's text when it is a range reference, and
          // its literal text otherwise. A null is still added so the list always has three
          // entries.
          if (arguments.Count > 5)
            periodArgExcelFunctionNode = XLGenParser.IsValidExcelRange(arguments[5])
              ? XLGenParser.GetTimeParams(evaluatedArgs[5].ToString())
              : XLGenParser.GetTimeParams(arguments[5]);

          timeSpan.Add(periodArgExcelFunctionNode);

          UtilityTimeRange.ParseTimeRange(timeSpan, pluginParams.StartPeriod, pluginParams.EndPeriod, false);
        }

        return arguments.Skip(6);
      }

      {
        // FC arguments 0 and 1 are '|'-separated lists of definition names and formulas, or
        // worksheet ranges holding them.
        var formulaNames = !XLGenParser.IsValidExcelRange(arguments[0]) ? arguments[0]?.Split('|') : worksheet[arguments[0]]?.ToArray();
        var formulaDefinitions = !XLGenParser.IsValidExcelRange(arguments[1]) ? arguments[1]?.Split('|') : worksheet[arguments[1]]?.ToArray();
        if (formulaDefinitions != null)
          for (int i = 0; i < formulaDefinitions.Length; i++)
          {
            var formula = formulaDefinitions[i].ToXLString();
            // Blank formulas are dropped together with their names, and names are matched by
            // position: names "N1|N2" with formulas "F1||F3" give Formulas [F1,F3] and definitions
            // [N1, empty].
            if (!string.IsNullOrWhiteSpace(formula))
            {
              pluginParams.Formulas.Append(formula);
              pluginParams.FormulaDefinitions.Append(formulaNames != null && formulaNames.Length >= i + 1 ? formulaNames[i].ToXLString() : string.Empty);
            }
          }

        // The aggregation must evaluate to a string starting with a letter; otherwise the type
        // stays as set by other code or, for a non-string value, becomes Unknown. Only a letter
        // prefix followed solely by digits changes AggregationCount.
        if (evaluatedArgs[2] != null && evaluatedArgs[2].IsTypeOf<string>())
        {
          var aggregation = evaluatedArgs[2].AsTypeOf<string>().Replace("\"", "").Trim();
          if (!string.IsNullOrWhiteSpace(aggregation) && char.IsLetter(aggregation.First()))
          {
            pluginParams.DataAggregationString.Set(aggregation);
            var aggregationString = new string(aggregation.TakeWhile(x => char.IsLetter(x)).ToArray());
            var aggregationType = EAggregation.Unknown;
            int aggregationCount;
            UtilityTimeRange.GetAggregation(aggregationString, out aggregationType, out aggregationCount);
            pluginParams.AggregationType.Set(aggregationType);
            if (char.IsDigit(aggregation.Last()))
            {
              if (aggregation.SkipWhile(x => char.IsLetter(x)).All(x => char.IsDigit(x)))
              {
                var count = new string(aggregation.SkipWhile(x => char.IsLetter(x)).ToArray());
                var aggregationTypeIndex = 0;
                if (int.TryParse(count, out aggregationTypeIndex))
                {
                  // A numeric suffix is treated as seconds. Multiples of 60 become minutes, so
                  // "X120" gives Minute with count 2, while "X90" gives Second with
                  // count 90.
                  if (aggregationTypeIndex % 60 == 0)
                  {
                    pluginParams.AggregationCount.Set(aggregationTypeIndex / 60);
                    pluginParams.AggregationType.Set(EAggregation.Minute);
                  }
                  else
                  {
                    pluginParams.AggregationCount.Set(aggregationTypeIndex);
                    pluginParams.AggregationType.Set(EAggregation.Second);
                  }
                }
              }
            }
          }
        }
        else
        {
          pluginParams.AggregationType.Set(EAggregation.Unknown);
        }

        //for the time being, it is necessary to preserve the ability to handle ENH too when aggregationType period is specified
        var isEnhanced = pluginParams.AggregationType.Value == EAggregation.Minute
            || pluginParams.AggregationType.Value == EAggregation.Second;

        var timeSpan = new List<IBaseNode>();
        var timeParam0 = arguments.Count > 3 ? XLGenParser.GetTimeParams(arguments[3]) : null;
        if (timeParam0 != null)
        {
          timeSpan.Add(timeParam0);
        }
        else
        {
          timeSpan.Add(
              evaluatedArgs.Count > 3 && evaluatedArgs[3].IsTypeOf<DateTime>()
              ? ListNode.CreateListNodeFromDateTime(evaluatedArgs[3].AsTypeOf<DateTime>(), isEnhanced)
              : null);
        }

        var timeParam1 = arguments.Count > 4 ? XLGenParser.GetTimeParams(arguments[4]) : null;
        if (timeParam1 != null)
        {
          timeSpan.Add(timeParam1);
        }
        else
        {
          timeSpan.Add(
              evaluatedArgs.Count > 4 && evaluatedArgs[4].IsTypeOf<DateTime>()
              ? ListNode.CreateListNodeFromDateTime(evaluatedArgs[4].AsTypeOf<DateTime>(), isEnhanced)
              : null);
        }

        IBaseNode periodArgExcelFunctionNode = null;
        if (arguments.Count > 5)
          periodArgExcelFunctionNode = XLGenParser.IsValidExcelRange(arguments[5])
              ? XLGenParser.GetTimeParams(evaluatedArgs[5].ToString())
              : XLGenParser.GetTimeParams(arguments[5]);

        timeSpan.Add(periodArgExcelFunctionNode);

        // Unlike the BCA branch, the from/to arguments are still parsed here; a range-definition
        // function in argument 3 only turns on automatic refresh.
        if ((arguments.Count > 3) && (arguments[3].Contains(Helpers.GetEnumDescription(EExcelFunction.eRangeDef)) ||
                     arguments[3].Contains(Helpers.GetEnumDescription(EFsxlExcelFunction.eRangeDef)))
         )
        {
          pluginParams.AutomaticRefresh.Set(true);
        }

        UtilityTimeRange.ParseTimeRange(timeSpan, pluginParams.StartPeriod, pluginParams.EndPeriod, pluginParams.AutomaticRefresh.Value);

        var newArgs = arguments.Skip(6);

        // The ContractRolling option is matched after trimming spaces and quotes, and is removed
        // from the returned list only when it has an '=' part. Any value other than Relative sets
        // the flag false.
        var contractRolling = newArgs.FirstOrDefault(it => it.TrimStart(' ', '"').StartsWith("ContractRolling", StringComparison.OrdinalIgnoreCase));
        if (contractRolling != null)
        {
          var crValue = contractRolling.Trim(' ', '"').Substring("ContractRolling".Length);
          if (crValue.StartsWith("="))
          {
            pluginParams.ContractRollingRelative.Set("Relative".Equals(crValue.TrimStart('=', ' '), StringComparison.OrdinalIgnoreCase));
            newArgs = newArgs.Where(it => it != contractRolling);
          }
        }

        return newArgs;
      }
    }

    /// <summary>
    /// Pairs each symbol in CurveList with the CurveFieldsList entry at the same position;
    /// FillParams appends one fields entry per symbol, which keeps the two lists the same length.
    /// </summary>
    private IList<KeyValuePair<string, List<string>>> GetCurvesWithFields(XLForwardCurvesParamsView @params)
    {
      var list = new List<KeyValuePair<string, List<string>>>();
      var fList = @params.CurveFieldsList.AsEnumerable().ToArray();
      var symbols = @params.CurveList.GetStringArray();

      for (int i = 0; i <= symbols.Length - 1; i++)
        list.Add(new KeyValuePair<string, List<string>>(symbols[i], fList[i].GetStringList()));

      return list;
    }

    /// <summary>
    /// Only for live (non-snapshot) blocks inside Excel: widens the column holding the first
    /// timeline cell to fit a real timestamp.
    /// </summary>
    private void fixRealTimeTimelineWidth(XLPosition wrPosition, XLForwardCurvesParamsView wrParams)
    {
      if (!Helpers.IsInExcelProcess())
        return;

      if (wrParams.Base.IsSnapshot.Value)
        return;

      // sanitize position for COM
      var firstCell = wrPosition != null
        ? new XLEasyCell(wrPosition)
        : XLLinkRange.GetActiveCell().EasyCell;

      XLEasyCell nextCell;
      // The cell moves one step right when horizontal plotting is not swapped by
      // VerticalAsDefault, or vertical plotting is; otherwise it moves one step down. The format
      // source is two further cells along the same direction.
      if (wrParams.Base.Plot.Value == EPlotDirection.Horizontal &&
         !wrParams.Base.VerticalAsDefault.Value ||
          wrParams.Base.Plot.Value == EPlotDirection.Vertical &&
          wrParams.Base.VerticalAsDefault.Value)
      {
        firstCell.MoveRight(1);
        nextCell = firstCell.GetMovedRight(2);
      }
      else
      {
        firstCell.MoveDown(1);
        nextCell = firstCell.GetMovedDown(2);
      }

      var isTime = wrParams.AggregationType.Value.IsIntraday();
      try
      {
        // A current timestamp formatted like the neighbouring cell is written temporarily so
        // AutoFit sizes the column for real values, then the value and format are cleared.
        firstCell.Value = DateTime.Now;
        firstCell.NumberFormat = nextCell.NumberFormat;

        using (var range = new XLLinkRange(firstCell))
        {
          using (var columns = range.GetColumns())
          {
            columns.AutoFit();
          }
        }
        firstCell.Value = string.Empty;
        firstCell.NumberFormat = null;
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Caches the field definitions, optional snapshot rows and column layout before base.Write,
    /// because the layout overrides read these fields during the write.
    /// </summary>
    public override bool Write(XLPosition wrPosition, XLForwardCurvesParamsView wrParams, IDictionary<string, IFieldInfo> fieldDefinitions = null, IList<IList<object>> snapshotValues = null)
    {
      if (wrParams.CurvesType.Value == EDLCurvesTypeID.FC)
      {
        _fieldDefinitions = fieldDefinitions;

        if (snapshotValues != null)
          _snapshotValues = snapshotValues;

        _columns = GetColumns(wrParams);
        var result = base.Write(wrPosition, wrParams);

        // Only FC blocks get the timeline column width adjustment after writing.
        fixRealTimeTimelineWidth(wrPosition, wrParams);

        return result;
      }
      else
      {
        _fieldDefinitions = fieldDefinitions;

        if (snapshotValues != null)
          _snapshotValues = snapshotValues;

        // BCA rebuilds the curve/field pairs from the current view and flattens them into
        // _columns, so GetRootFormula's ranges span every field column.
        _curvesWithFields = GetCurvesWithFields(wrParams);
        _columns = _curvesWithFields.SelectMany(x => x.Value).ToList();

        return base.Write(wrPosition, wrParams);
      }
    }
  }
}
