/*
 * Lays out a quote-board table on a worksheet: a root formula cell, a row of field headers, a
 * column of symbols followed by strategies, and a final count row, with optional snapshot data
 * filling the grid. GetRootFormula writes the symbol, strategy and field ranges and the count-cell
 * address as the first four formula arguments, and FillParams reads them back in that order. Write
 * stores the field definitions and any snapshot rows in volatile fields before handing off to the
 * base Write. The overridden hooks read those fields, so they see whatever the most recent Write
 * or the constructor supplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.Base;
using XL.Common;
using XL.Common.Enums;
using XL.Common.Interfaces;
using XL.Common.Params;
using XL.Core;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;
using static XL.Common.XLUdfInfo.QuoteBoard;

namespace XL.Services;

public class QuoteBoardXL : BaseXlUsingDlParams<XLCScreenTableParams, XLCScreenTableParamsView>
{
    /// <summary>
    /// The new modifier hides an inherited member of the same name, so code that reaches this
    /// constant through the base type gets the base value, not 3.
    /// </summary>
    public new const int DEFAULT_QUOTE_BOARD_PRECESION = 3;
    
    private volatile IList<IList<object>> _snapshotValues;
    private volatile IDictionary<string, IFieldInfo> _fieldDefinitions;

    protected override bool IsSnapshotDefault => false;

    protected override bool IsSnapshotFixed => false;

    protected override EPluginType EPluginType => EPluginType.eCScreen;

    protected override ELegacyPluginType ELegacyPluginType => ELegacyPluginType.eCScreen;

    protected override EFsxlPluginType EFsxlPluginType => EFsxlPluginType.eCScreen;

    public QuoteBoardXL(IXLContextFactory xlContextFactory)
        : this(xlContextFactory, null)
    {
    }

    public QuoteBoardXL(IXLContextFactory xlContextFactory, IList<IList<object>> snapshotValues)
        : base(xlContextFactory)
    {
        _snapshotValues = snapshotValues;
    }

    /// <summary>
    /// Only a null UnderlyingFilterList is rejected here, so an empty symbol list passes on to base
    /// validation. The view overload below also rejects an empty list.
    /// </summary>
    public override bool Validate(ref string errorMessage, XLCScreenTableParams @params)
    {
        var fieldList = @params.FieldList;
        if (fieldList == null || fieldList.Count == 0)
        {
            errorMessage = "Field list is empty.";
            return false;
        }

        if (@params.UnderlyingFilterList == null)
        {
            errorMessage = "No Data: Symbol list is empty.";
            return false;
        }

        return base.Validate(ref errorMessage, @params);
    }

    public override bool Validate(ref string errorMessage, XLCScreenTableParamsView @params)
    {
        var fieldList = @params.FieldList.GetStringList();
        if (fieldList == null || fieldList.Count == 0)
        {
            errorMessage = "Field list is empty.";
            return false;
        }

        var underlyings = @params.UnderlyingFilterList.GetStringList();
        if (underlyings == null || underlyings.Count == 0)
        {
            errorMessage = "No Data: Symbol list is empty.";
            return false;
        }

        return base.Validate(ref errorMessage, @params);
    }

    /// <summary>
    /// Returns null when Write has not supplied definitions or the name is absent; the params
    /// argument is not used for the lookup.
    /// </summary>
    protected override IFieldInfo TryGetFieldDefinition(string name, XLCScreenTableParamsView @params)
    {
        IFieldInfo fieldInfo = null;

        if (_fieldDefinitions != null)
        {
            _fieldDefinitions.TryGetValue(name, out fieldInfo);
        }

        return fieldInfo;
    }

    /// <summary>
    /// Zero takes precedence over NA, but only for volume columns when ShowZero is on. With
    /// ShowZero off, or for any other column, ShowNA decides between NA and None.
    /// </summary>
    protected override ECellFormatType GetCellFormatType(int row, int column, XLCScreenTableParamsView @params)
    {
        if (@params.Base.ShowZero.Value)
        {
            var colName = @params.FieldList.GetStringArray()[column];
            // If it's a volume or rt-volume field -> populate cell with number format where 0 is displayed instead of the default 'N/A'
            if (ZeroFields.VolumeFields.Contains(colName))
            {
                return ECellFormatType.Zero;
            }
        }

        if (@params.Base.ShowNA.Value)
        {
            return ECellFormatType.NA;
        }

        return ECellFormatType.None;
    }

    /// <summary>
    /// Argument layout, traced with 3 symbols, 2 strategies and 4 fields at (r, c): symbols in rows
    /// r+1..r+3 of column c, strategies in rows r+5..r+6, fields in row r from columns c+1 to c+4,
    /// and the count cell at r+8. Row r+4 is the blank separator. With no strategies the second
    /// argument is an empty string and the count cell moves to r+6.
    /// </summary>
    protected override IXLCell GetRootFormula(int rowOffset, int colOffset, XLCScreenTableParamsView @params)
    {

        var xlarguments = new List<IXLArgument>
        {
            new XLRange(new XLAddress(rowOffset + 1, colOffset),
                new XLAddress(rowOffset + (int)@params.UnderlyingFilterList.Count, colOffset)),
            @params.StrategyFilterList.Count > 0
                ? (IXLArgument)new XLRange(
                    new XLAddress(rowOffset + (int)@params.UnderlyingFilterList.Count + 2, colOffset),
                    new XLAddress(rowOffset + (int)@params.UnderlyingFilterList.Count +
                                  (int)@params.StrategyFilterList.Count + 1,
                        colOffset))
                : new XLValue<string>(string.Empty),
            new XLRange(new XLAddress(rowOffset, colOffset + 1),
                new XLAddress(rowOffset, colOffset + (int)@params.FieldList.Count)),
            new XLAddress(
                rowOffset +
                (int)@params.UnderlyingFilterList.Count + (int)@params.StrategyFilterList.Count + 3,
                colOffset)
        };

        xlarguments.AddRange(
            GetBaseXlRootFormulaStrings(@params)
                .Select(x => new XLStringArgument(x)));

        // The title is written only when it differs from the default "Quote Board", which keeps
        // default formulas short.
        var title = @params.Title.Value;
        if (!string.IsNullOrWhiteSpace(title) && title != "Quote Board")
        {
            xlarguments.Add(new XLStringArgument($"\"Title={title}\""));
        }

        // Sort entries are joined with no separator, so ["Bid;", "-Ask"] becomes "Bid;-Ask". The
        // default "-Updated" is left out of the formula.
        var sortOrderValue = string.Join("", @params.SortOrderList.GetStringArray());
        if (!string.IsNullOrWhiteSpace(sortOrderValue) && sortOrderValue != "-Updated" && sortOrderValue != "-Updated;")
        {
            xlarguments.Add(new XLStringArgument($"\"SortOrder={sortOrderValue}\""));
        }

        return FNDef.GetXLFunction(xlarguments);
    }

    protected override string GetColumnName(int index, XLCScreenTableParamsView @params)
    {
        // An index past the last field yields null rather than throwing.
        var columns = @params.FieldList.GetStringArray();
        if (index < columns.Length)
        {
            return columns[index];
        }

        return null;
    }

    protected override IEnumerable<IXLCell> GetColumnHeaders(out int count, out int headerSpan,XLCScreenTableParamsView @params)
    {
        headerSpan = 1;

        // A field named "Empty" is shown as a blank header cell, but it still counts toward count.
        var columns = @params.FieldList.GetStringList().Select(x => x == "Empty" ? "" : x).ToList();
        count = columns.Count;
        return columns.Select(it => new XLValue<string>(it));
    }

    protected override IEnumerable<IXLCell> GetRowHeaders(out int count, out int headerSpan, XLCScreenTableParamsView @params)
    {
        headerSpan = 1;

        // The header list is symbols, a blank row, the strategies, another blank row, and "Count:
        // 0". The interpolation of the constant 0 gives that literal text. The count row lands at
        // index U+S+2, matching the address given to the root formula.
        var underlyings = @params.UnderlyingFilterList.GetStringList();
        underlyings.Add(string.Empty);

        if (@params.StrategyFilterList.NotNull && @params.StrategyFilterList.Count > 0)
        {
            underlyings.AddRange(@params.StrategyFilterList.GetStringList());
        }
        underlyings.Add(string.Empty);
        underlyings.Add($"Count: {0}");

        // When the snapshot has more rows than there are headers, count grows to the snapshot
        // size, although only the header strings are yielded.
        count = _snapshotValues != null && _snapshotValues.Count > underlyings.Count
            ? _snapshotValues.Count
            : underlyings.Count;
        return underlyings.Select(it => new XLValue<string>(it));
    }

    protected override void FillNonReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLCScreenTableParamsView @params)
    {
    }

    protected override void FillReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLCScreenTableParamsView @params,
        CellAddress rootAddress)
    {
        // Each row is copied to the width of row 0, so every row must be at least that wide. An
        // empty snapshot list copies nothing and writes "Count: 0".
        if (_snapshotValues != null)
        {
            for (var i = 0; i < _snapshotValues.Count; i++)
            {
                for (var j = 0; j < _snapshotValues[0].Count; j++)
                {
                    table[i + firstRow, j + firstColumn] = new XLValue(_snapshotValues[i][j]);
                }
            }

            // This writes to column 0 of the table regardless of firstColumn, overwriting the
            // "Count: 0" placeholder from GetRowHeaders.
            table[firstRow + (int)@params.UnderlyingFilterList.Count + (int)@params.StrategyFilterList.Count + 2, 0] =
                new XLValue<string>("Count: " + _snapshotValues.Count);
        }
    }

    protected override void FillSnapshotValues(IXLCell[,] table, int firstRow, int firstColumn, XLCScreenTableParamsView @params)
    {
        // As in FillReferenceValues, without snapshot values only the row headers remain.
        if (_snapshotValues == null)
        {
            return;
        }

        for (var i = 0; i < _snapshotValues.Count; i++)
        {
            for (var j = 0; j < _snapshotValues[0].Count; j++)
            {
                table[i + firstRow, j + firstColumn] = new XLValue(_snapshotValues[i][j]);
            }
        }

        table[firstRow + (int)@params.UnderlyingFilterList.Count + (int)@params.StrategyFilterList.Count + 2, 0] =
            new XLValue<string>("Count: " + _snapshotValues.Count);
    }

    protected override IXLBaseParams CreateParams() => new XLCScreenTableParams();

    protected override XLPosition CreateXLPosition(string workbook, string worksheet, string cell) =>
        new()
        {
            Workbook = workbook, Worksheet = worksheet, Cell = cell
        };

    protected override IParamsAndPosition<XLCScreenTableParams> CreateParamsAndPosition(XLCScreenTableParams parameters, XLPosition position) =>
        new QuoteBoardParamsAndPosition {Params = parameters, Position = position};


    protected override IEnumerable<string> FillParams(XLCScreenTableParams pluginParams, IList<string> arguments, Worksheet worksheet)
    {
        // Arguments 0 to 2 are the symbol, strategy and field arguments in the order
        // GetRootFormula writes them. Each can be a worksheet range or a comma-separated string,
        // and the pieces are split without trimming.
        var underlyingList = arguments[0];
        pluginParams.UnderlyingFilterList.Clear();
        pluginParams.UnderlyingFilterList.AppendRange(underlyingList.IsValidExcelRange()
            ? worksheet[underlyingList].ToXLStringEnumerable().ToList()
            : underlyingList?.Split(',').ToList());

        var fieldList = arguments[2];
        pluginParams.FieldList.Clear();
        // The fields use the variant that supports empty cells, so blank field cells keep their
        // column position. Blank strategy cells are filtered out instead.
        pluginParams.FieldList.AppendRange(fieldList.IsValidExcelRange()
            ? worksheet[fieldList].ToXLStringSupportsEmptyEnumerable().ToList()
            : fieldList?.Split(',').ToList());


        var strategyList = arguments[1];
        pluginParams.StrategyFilterList.Clear();
        if (!string.IsNullOrWhiteSpace(strategyList))
        {
            pluginParams.StrategyFilterList.AppendRange(strategyList.IsValidExcelRange()
                ? worksheet[strategyList].ToXLStringEnumerable().Where(x => !string.IsNullOrWhiteSpace(x)).ToList()
                : strategyList?.Split(',').ToList());
        }

        // The first argument containing "SortOrder=" is used. The text after its first '=' is kept
        // with quotes removed, so "\"SortOrder=-Bid\"" yields "-Bid".
        var sortOrderArg = arguments.FirstOrDefault(x => x.Contains("SortOrder="));
        if (!string.IsNullOrWhiteSpace(sortOrderArg))
        {
            pluginParams.SortOrderList.Clear();
            pluginParams.SortOrderList.Append(
                sortOrderArg.Substring(sortOrderArg.IndexOf("=") + 1).Replace("\"", ""));
        }

        // Argument 3, the count-cell address, is not read back; the base class receives the
        // remaining arguments.
        return arguments.Skip(4);
    }

    protected override IList<string> FillParams(XLPosition position, XLCScreenTableParams pluginParams, string formula,
        XLContext xlContext)
    {
        var arguments = base.FillParams(position, pluginParams, formula, xlContext);

        // ICEQB formulas default to snapshot mode, and the text "Refresh=True" switches them back
        // to live. For other formulas IsSnapshot stays as the base parsing set it. Both matches
        // are case-sensitive.
        if (formula.Contains("ICEQB("))
        {
            pluginParams.Base.IsSnapshot.Set(true);

            if (formula.Contains("Refresh=True"))
            {
                pluginParams.Base.IsSnapshot.Set(false);
            }
        }

        return arguments;
    }

    public override bool Write(XLPosition wrPosition, XLCScreenTableParamsView wrParams,
        IDictionary<string, IFieldInfo> fieldDefinitions = null, IList<IList<object>> snapshotValues = null)
    {
        // The field definitions are always replaced, so passing null clears them. Snapshot values
        // are replaced only when they are non-null, so earlier rows from the constructor or a
        // previous Write stay in use.
        _fieldDefinitions = fieldDefinitions;

        if (snapshotValues != null)
        {
            _snapshotValues = snapshotValues;
        }

        // The base Write is called without the two extra arguments; the hooks reach that data
        // through the fields set above.
        return base.Write(wrPosition, wrParams);
    }
}
