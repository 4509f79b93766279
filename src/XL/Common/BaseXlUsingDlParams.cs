/*
 * Lays out a table of headers, values and a root formula on an Excel sheet for a plugin, and reads
 * that formula's options back into a parameter object. On the write side, ToDataBlock and its
 * design-time and snapshot variants ask the derived class for headers, root formula and cell
 * values, place them in one IXLCell matrix, and add bold, number-format, transpose and clear
 * blocks; the Write wrappers then commit the result. On the read side, cells are found by
 * searching for the plugin's current, legacy and fsxl function names, and each formula's root
 * arguments are parsed and pushed into TParams, first by the derived FillParams and then by
 * reflection. Every public operation opens and disposes its own XL context from the factory, and
 * catches failures into the error fields that the IStatus members report. Defining TRACE keeps the
 * Trace.TraceError calls, which are conditional on that symbol.
 */
#define TRACE

using System.Collections.Generic;
using System.Linq;
using XL.Core.Block.Interfaces;
using XL.Core.Block;
using XL.Core;
using DORLABEX.Base.Enums;
using XL.Common.Exceptions;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Reflection;
using FieldInfo = System.Reflection.FieldInfo;
using XL.Common.Interfaces;
using XL.Common.Params;
using DORLABEX.Base;
using CU.ShMem;
using XL.Common.Enums;
using XL.Core.Block.Components;
using CU.Core.Test;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime.ExceptionServices;

namespace XL.Common
{
    /// <summary>
    /// TParams is the object filled when a formula is read, and TView is the object a table is
    /// written from; both expose a Base set of shared options (IsSnapshot, Plot, Precision,
    /// OutputCell, ClearArray and others) that this class reads directly.
    /// </summary>
    public abstract class BaseXlUsingDlParams<TParams, TView> : IStatus, IDisposable
        where TParams : IXLBaseParams
        where TView : IXLBaseParamsView
    {
        /// <summary>
        /// Shared static property objects: Bold is applied by FillColumnHeaders to the
        /// column-header band, and Merged is exposed to derived classes through the Merged
        /// property.
        /// </summary>
        private static readonly IXLProperties _bold = new XLProperties { IsBold = true };
        private static readonly IXLProperties _merged = new XLProperties { IsMerged = true };
        /// <summary>
        /// Upper bound on the decimal places GetColumnProperties writes into a number format; a
        /// Precision of 20 still yields 16 zeros after the separator.
        /// </summary>
        public const int MAX_PRECISION = 16;
        public const string ICE_FORMAT_FUNCTION_NAME = "ICEFORMAT";

        /// <summary>
        /// Each read, write and format operation opens a short-lived XL context from this factory
        /// inside a using block, so no context is held between calls.
        /// </summary>
        private readonly IXLContextFactory _xlContextFactory;

        private volatile Exception _innerException; // this would be set by the different thread (IsOK calls)
        private string _errorMessage;  // this would be set by the different thread (IsOK calls)

        // To detect redundant calls
        private volatile bool _disposedValue;

        #region Abstract functions

        // Required abstract functions for all derived classes
        protected abstract bool IsSnapshotDefault { get; }
        /// <summary>
        /// When true, GetBaseXlRootFormulaStrings never writes an IsSnapshot argument, so on
        /// reading the mode comes from IsSnapshotDefault unless the formula text carries one.
        /// </summary>
        protected abstract bool IsSnapshotFixed { get; }
        /// <summary>
        /// Looked up by column name in GetColumnProperties; a null result means that column gets no
        /// format block.
        /// </summary>
        protected abstract IFieldInfo TryGetFieldDefinition(string name, TView view);
        /// <summary>
        /// ToDataBlock and ToBlockWithoutValues call this with offsets 0, 0 and place the result
        /// either in the table's top-left cell or in its own block at the root cell when an
        /// OutputCell is set.
        /// </summary>
        protected abstract IXLCell GetRootFormula(int rowOffset, int colOffset, TView view);
        protected abstract string GetColumnName(int index, TView view);
        /// <summary>
        /// count is the number of column headers and, added to the row-header span, gives the table
        /// width; headerSpan is how many rows the column headers take, which is where the data rows
        /// start.
        /// </summary>
        protected abstract IEnumerable<IXLCell> GetColumnHeaders(out int count, out int headerSpan, TView view);
        /// <summary>
        /// count is the number of row headers and, added to the column-header span, gives the table
        /// height; headerSpan is how many columns the row headers take, which is the first data
        /// column.
        /// </summary>
        protected abstract IEnumerable<IXLCell> GetRowHeaders(out int count, out int headerSpan, TView view);

        /// <summary>
        /// ToDataBlock calls exactly one of these three fill methods, with firstRow equal to the
        /// column-header span and firstColumn equal to the row-header span, so the data area starts
        /// at table[firstRow, firstColumn]. Snapshot mode takes precedence, then UseReference, and
        /// otherwise this one runs.
        /// </summary>
        protected abstract void FillNonReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, TView view);
        /// <summary>
        /// rootAddress is the formula's own cell, which stays the original cell even when
        /// OutputCell moves the table somewhere else.
        /// </summary>
        protected abstract void FillReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, TView view, CellAddress rootAddress);
        protected abstract void FillSnapshotValues(IXLCell[,] table, int firstRow, int firstColumn, TView view);
        #endregion Abstract functions

        #region Optional/Common virtual functions

        protected static IXLProperties Bold => _bold;
        protected static IXLProperties Merged => _merged;

        public abstract bool Write(XLPosition wrPosition, TView wrParams, IDictionary<string, IFieldInfo> fieldDefinitions = null, IList<IList<object>> snapshotValues = null);

        public BaseXlUsingDlParams(IXLContextFactory xlContextFactory)
        {
            _xlContextFactory = xlContextFactory;
        }

        /// <summary>
        /// Parses one root argument in the form produced by GetBaseXlRootFormulaStrings, such as
        /// "IsSnapshot=True". The leading quote is skipped and its result is ignored; the key is
        /// then tried as Snapshot and as IsSnapshot, blanks are skipped around '=', and a true or
        /// false word is expected. A false return means the argument is not an IsSnapshot setting,
        /// and the caller keeps looking.
        /// </summary>
        private static bool tryReadIsSnapshotArg(string arg, out bool value)
        {
            var reader = new CU.StrReader(arg);
            reader.Skip('"', false);
            if (!reader.Skip("Snapshot", true) && !reader.Skip("IsSnapshot", true))
            {
                value = false;
                return false;
            }
            reader.Skip(CU.StrRecognizer.Blanks);
            if (!reader.Skip('=', false))
            {
                value = false;
                return false;
            }
            reader.Skip(CU.StrRecognizer.Blanks);

            if (reader.Skip("true", true))
            {
                value = true;
                return true;
            }
            if (reader.Skip("false", true))
            {
                value = false;
                return true;
            }
            // Any other word after '=' counts as unreadable rather than as false, so
            // ResolveIsSnapshotFromRootFormula moves on to the next argument.
            value = false;
            return false;
        }

        /// <summary>
        /// Returns the value of the first argument that tryReadIsSnapshotArg can read. A null list,
        /// an empty list or a list with no readable IsSnapshot argument all give IsSnapshotDefault.
        /// For example, ["Precision=2", "IsSnapshot=false"] returns false whatever the default is.
        /// </summary>
        protected bool ResolveIsSnapshotFromRootFormula(List<string> rootArgs)
        {
            if (rootArgs == null)
            {
                return IsSnapshotDefault;
            }

            foreach (var arg in rootArgs)
            {
                bool value;
                if (tryReadIsSnapshotArg(arg, out value))
                {
                    return value;
                }
            }
            return IsSnapshotDefault;
        }

        /// <summary>
        /// Write and WriteHeaders call this before building anything. Returning false stops the
        /// write, and any message set here becomes ErrorMessage, because the callers pass the
        /// _errorMessage field by reference.
        /// </summary>
        public virtual bool Validate(ref string errorMessage, TView view)
        {
            return true;
        }

        /// <summary>
        /// Builds a values block with a null values array over the ClearArray range; ToDataBlock
        /// and ToBlockWithoutValues insert it first in their collections.
        /// </summary>
        protected virtual IXLBlock ClearArea(XLContext xlContext, CellRange range, string sheetName)
        {
            return new XLValuesBlock(null, xlContext, range, sheetName);
        }

        /// <summary>
        /// Used when the root formula needs its own block. The formula goes into a 1x1 matrix at
        /// address; when the matrix overload also returns a comment block, both blocks are returned
        /// together in one collection.
        /// </summary>
        protected virtual IXLBlock FillRootFormula(XLContext xlContext, CellAddress address, XLPosition xlPosition, IXLCell formula, TView view)
        {
            var values = new IXLCell[1, 1];
            IXLBlock cellComment = FillRootFormula(values, formula, view);
            var valuesBlock = new XLValuesBlock(values, xlContext, address, xlPosition.Worksheet, xlPosition.Workbook);
            if (cellComment != null)
            {
                var collection = new XLBlockCollection();
                collection.Add(valuesBlock);
                collection.Add(cellComment);
                return collection;
            }
            return valuesBlock;
        }

        /// <summary>
        /// This version only stores the formula in the top-left cell and returns null, meaning
        /// there is no extra block; a non-null result from an override is added to the output by
        /// the callers.
        /// </summary>
        protected virtual IXLBlock FillRootFormula(IXLCell[,] values, IXLCell formula, TView view)
        {
            values[0, 0] = formula;
            return null;
        }

        /// <summary>
        /// Dimensions are rows first, then columns; every caller indexes the result as [row,
        /// column].
        /// </summary>
        protected virtual IXLCell[,] CreateValuesMatrix(int numOfRows, int numOfColumns, TView view)
        {
            return new IXLCell[numOfRows, numOfColumns];
        }

        protected virtual IXLBlock CreateValuesBlock(XLContext xlContext, CellAddress address, XLPosition xlPosition, IXLCell[,] values, TView view)
        {
            return new XLValuesBlock(values, xlContext, address, xlPosition.Worksheet, xlPosition.Workbook);
        }

        /// <summary>
        /// Writes the headers across row 0, starting at colOffset, which callers set to the
        /// row-header span. With a span of 2, three headers land in columns 2, 3 and 4. The bold
        /// block is headerSpan rows tall and one column wide per header written. Without an anchor
        /// address no block can be placed, so the headers still go into the matrix but null is
        /// returned.
        /// </summary>
        protected virtual IXLBlock FillColumnHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int colOffset, IEnumerable<IXLCell> headers, TView view)
        {
            int column = colOffset;
            var rows = headers;
            foreach (var header in rows)
            {
                values[0, column++] = header;
            }
            if (blockAddress == null)
                return null;
            // Add formatting
            IXLBlock ret = new XLPropertiesBlock(Bold, xlContext, new BlockSize(headerSpan, column - colOffset), blockAddress.Add(0, colOffset), xlPosition.Worksheet, xlPosition.Workbook);
            return ret;
        }

        /// <summary>
        /// Writes the headers down column 0, starting at row rowOffset, which callers set to the
        /// column-header span; the index advanced in the loop is the row index. This version
        /// produces no formatting block for row headers.
        /// </summary>
        protected virtual IXLBlock FillRowHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int rowOffset, IEnumerable<IXLCell> headers, TView view)
        {
            int colOffset = rowOffset;
            var columns = headers;
            foreach (var header in columns)
            {
                values[colOffset++, 0] = header;
            }

            return null;
        }

        /// <summary>
        /// Derives a number format for one table column from its field definition; a blank
        /// columnName is resolved through GetColumnName. Returns null when the name stays blank or
        /// no definition exists, and the format loops treat null as "no block". Adjacent columns
        /// share one block only when Equals reports their results equal.
        /// </summary>
        protected virtual IXLProperties GetColumnProperties(int index, TView view, string columnName = null)
        {
            if (string.IsNullOrWhiteSpace(columnName))
            {
                columnName = GetColumnName(index, view);
            }
            if (!string.IsNullOrWhiteSpace(columnName))
            {
                string numberFormat = null;
                var fieldInfo = TryGetFieldDefinition(columnName, view);
                if (fieldInfo != null)
                {
                    // A double gets a fixed number of decimals only when UsePrecision is on.
                    // Precision 3 gives "0.000" (the invariant separator is '.'), 0 gives "0", and
                    // a negative value leaves the format null. With UsePrecision off, a double
                    // fails every later test and falls through to "General".
                    if (fieldInfo.ValueType == typeof(double) && view.Base.UsePrecision.Value)
                    {
                        var precision = Math.Min(view.Base.Precision.Value, MAX_PRECISION);
                        if (precision > 0)
                        {
                            numberFormat = "0" + CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator + string.Concat(Enumerable.Repeat('0', precision));
                        }
                        else if (precision == 0)
                        {
                            numberFormat = "0";
                        }
                    }
                    else if (fieldInfo.ValueType == typeof(DateTime))
                    {
                        // DT joins the date and time formats with a space. Field types other than
                        // D, T and DT leave the format null, but a properties object is still
                        // returned.
                        switch (fieldInfo.Type)
                        {
                            case "D":
                                numberFormat = view.Base.DateFormat.Value;
                                break;
                            case "T":
                                numberFormat = view.Base.TimeFormat.Value;
                                break;
                            case "DT":
                                numberFormat = view.Base.DateFormat.Value + " " + view.Base.TimeFormat.Value;
                                break;
                        }
                    }
                    else if (fieldInfo.ValueType == typeof(int) || fieldInfo.ValueType == typeof(long))
                    {
                        numberFormat = "0";
                    }
                    else
                    {
                        numberFormat = "General";
                    }

                    // A properties object is returned for every field that has a definition, even
                    // when numberFormat stayed null.
                    return new XLProperties { NumberFormat = numberFormat };
                }
            }
            return null;
        }

        /// <summary>
        /// The block spans numOfRows by numOfColumns cells, starting at address, on the worksheet
        /// and workbook named in xlPosition.
        /// </summary>
        protected virtual IXLBlock Format(XLContext xlContext, CellAddress address, int numOfRows, int numOfColumns, XLPosition xlPosition, IXLProperties properties)
        {
            return new XLPropertiesBlock(properties, xlContext, new BlockSize(numOfRows, numOfColumns), address, xlPosition.Worksheet, xlPosition.Workbook);
        }

        /// <summary>
        /// Returns NA for every cell, so FormatEmptyCell changes nothing unless a derived class
        /// maps cells to a format type.
        /// </summary>
        protected virtual ECellFormatType GetCellFormatType(int row, int column, TView view)
        {
            return ECellFormatType.NA;
        }

        /// <summary>
        /// firstRow and firstColumn mark where the data starts; cells before them are headers and
        /// are left alone. GetCellFormatType receives indices relative to the data area, so
        /// table[firstRow, firstColumn] is asked about as (0, 0). The loops run to the end of each
        /// dimension.
        /// </summary>
        protected virtual void FormatEmptyCell(IXLCell[,] table, int firstRow, int firstColumn, TView view)
        {
            int firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex;
            firstRowIndex = firstRow;
            firstColumnIndex = firstColumn;
            lastRowIndex = table.GetLength(0);
            lastColumnIndex = table.GetLength(1);

            // In snapshot mode the cells hold values, so only cells that are null or whose text is
            // blank are replaced: each becomes a format function call on an empty string with the
            // lower-cased format type name.
            if (view.Base.IsSnapshot.Value)
            {
                for (int i = firstRowIndex; i < lastRowIndex; i++)
                {
                    for (int j = firstColumnIndex; j < lastColumnIndex; j++)
                    {
                        if (table[i, j] == null || string.IsNullOrWhiteSpace(table[i, j].ToString()))
                        {
                            var cellFormatType = GetCellFormatType(i - firstRow, j - firstColumn, view);
                            if (cellFormatType != ECellFormatType.NA)
                            {
                                table[i, j] = XLUdfInfo.XllUtil.FNFormat.GetXLFunction(new IXLArgument[] { new XLStringArgument(string.Empty), new XLStringArgument(cellFormatType.ToString().ToLower()) });
                            }
                        }
                    }
                }
                // Returning here keeps snapshot tables out of the formula pass below.
                return;
            }
            // Outside snapshot mode only formula cells are touched: each one is wrapped as the
            // first argument of the format function, so the original formula stays inside the new
            // one, with the format type passed alongside.
            for (int i = firstRowIndex; i < lastRowIndex; i++)
            {
                for (int j = firstColumnIndex; j < lastColumnIndex; j++)
                {
                    if (table[i, j]?.IsFormula ?? false)
                    {
                        var cellFormatType = GetCellFormatType(i - firstRow, j - firstColumn, view);
                        if (cellFormatType != ECellFormatType.NA)
                        {
                            table[i, j] = XLUdfInfo.XllUtil.FNFormat.GetXLFunction(new IXLArgument[] { table[i, j] as IXLArgument, new XLStringArgument(cellFormatType.ToString().ToLower()) });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The address argument is not used. The result comes only from the OutputCell option, and
        /// null means the table is written at its own root cell.
        /// </summary>
        protected virtual CellAddress GetOutputCells(CellAddress address, TView view)
        {
            var outputCell = view.Base.OutputCell.Value;
            if (string.IsNullOrWhiteSpace(outputCell))
            {
                return null;
            }
            var outputAddress = new CellAddress(outputCell);
            return outputAddress;
        }

        /// <summary>
        /// Delegates to the block, which is transposed around blockAddress; the callers invoke this
        /// only when Plot differs from the default orientation.
        /// </summary>
        protected virtual void Transpose(IXLBlock block, CellAddress blockAddress, TView view)
        {
            block.Transpose(blockAddress);
        }

        /// <summary>
        /// Builds the quoted option arguments for a root formula, writing only the options that
        /// differ from their defaults. Each entry carries its own quotes, for example
        /// "Precision=4". A bool is written through string interpolation, so it appears as True or
        /// False.
        /// </summary>
        protected IList<string> GetBaseXlRootFormulaStrings(TView view)
        {
            var rootStrings = new List<string>();
            if (!IsSnapshotFixed)
            {
                // IsSnapshot is written only when the plugin allows it to change and the value
                // differs from IsSnapshotDefault; on reading, an absent argument gives the default
                // back, so writing and reading agree.
                if (view.Base.IsSnapshot.Value != IsSnapshotDefault)
                {
                    rootStrings.Add($"\"IsSnapshot={view.Base.IsSnapshot.Value}\"");
                }
            }
            if (!view.Base.UseReference.Value)
            {
                rootStrings.Add("\"UseReference=false\"");
            }
            if (view.Base.UsePrecision.Value)
            {
                rootStrings.Add($"\"Precision={view.Base.Precision.Value}\"");
            }
            // Plot is written only when it differs from the default orientation: with
            // VerticalAsDefault false only Vertical is written, and with it true only Horizontal.
            // ToDataBlock uses the same rule to decide whether to transpose.
            if (!view.Base.VerticalAsDefault.Value)
            {
                if (view.Base.Plot.Value == EPlotDirection.Vertical)
                {
                    rootStrings.Add("\"Plot=Vertical\"");
                }
            }
            if (view.Base.VerticalAsDefault.Value)
            {
                if (view.Base.Plot.Value == EPlotDirection.Horizontal)
                {
                    rootStrings.Add("\"Plot=Horizontal\"");
                }
            }
            if (view.Base.ShowNA.Value)
            {
                rootStrings.Add("\"ShowNA=true\"");
            }
            if (view.Base.ShowZero.Value)
            {
                rootStrings.Add("\"ShowZero=true\"");
            }
            // OutputCell and ClearArray hold raw address text, which is copied into the argument
            // unchanged.
            if (!string.IsNullOrWhiteSpace(view.Base.OutputCell.Value))
            {
                rootStrings.Add("\"OutputCell=" + view.Base.OutputCell.Value + "\"");
            }
            if (!string.IsNullOrWhiteSpace(view.Base.ClearArray.Value))
            {
                rootStrings.Add("\"ClearArray=" + view.Base.ClearArray.Value + "\"");
            }
            return rootStrings;
        }

        #endregion Optional/Common virtual functions

        #region IStatus Implementation

        /// <summary>
        /// Always true in this class.
        /// </summary>
        public bool IsReady => true;
        public System.Exception InnerException => _innerException;
        /// <summary>
        /// A message set through Validate takes precedence; otherwise the message of the recorded
        /// innermost exception is used.
        /// </summary>
        public string ErrorMessage => _errorMessage ?? InnerException?.Message;
        /// <summary>
        /// OK means there is neither a message nor an exception message; a whitespace-only message
        /// counts as none.
        /// </summary>
        public bool IsOK => string.IsNullOrWhiteSpace(ErrorMessage);

        #endregion IStatus Implementation

        #region XLGen Table Block

        /// <summary>
        /// Finds the table anchor. Inside the Excel process it is the address of the range
        /// GetCellAtOrActive returns for xlPosition, or null when there is no context or no range.
        /// Outside the Excel process the table is anchored at A1 whatever xlPosition says.
        /// </summary>
        private static CellAddress GetCellAddress(XLContext xlContext, XLPosition xlPosition)
        {
            if (Helpers.IsInExcelProcess())
            {
                using (Range range = xlContext?.GetCellAtOrActive(xlPosition))
                {
                    return range?.Address; // computed root!
                }
            }
            else
            {
                return new CellAddress("A1");
            }
        }

        /// <summary>
        /// Builds, without committing, the full block collection for one table: values matrix,
        /// headers, column formats, root formula, optional transpose and clear area, and finally
        /// the cell contents. The matrix has number of row headers + column-header span rows and
        /// number of column headers + row-header span columns; for example, 3 row headers, 1 header
        /// row, 4 column headers and 2 row-header columns give 4 x 6. Write commits the returned
        /// collection.
        /// </summary>
        public IDataBlock ToDataBlock(XLContext xlContext, XLPosition xlPosition, TView view)
        {
            int numberOfRowHeaders, rowHeaderSpan;
            int numberOfColumnHeaders, columnHeaderSpan;
            int numOfRows, numOfColumns;
            CellAddress blockAddress = GetCellAddress(xlContext, xlPosition);

            // 2. Add NonReference Table
            var retVal = new XLBlockCollection();
            // The default position is created after the anchor lookup, so the lookup itself still
            // receives the null position.
            if (xlPosition == null)
                xlPosition = CreateXLPosition(null, null, null);
            // Both header calls come before the matrix is created because their out counts fix its
            // size.
            var rowHeaders = GetRowHeaders(out numberOfRowHeaders, out rowHeaderSpan, view);
            var columnHeaders = GetColumnHeaders(out numberOfColumnHeaders, out columnHeaderSpan, view);
            IXLCell[,] values = CreateValuesMatrix(numOfRows = numberOfRowHeaders + columnHeaderSpan, numOfColumns = numberOfColumnHeaders + rowHeaderSpan, view);

            // Check first what we need to do in case of OutputCell option set
            CellAddress rootAddress = blockAddress;
            IXLBlock computedRootFormula;
            // Without OutputCell, the root formula sits in values[0, 0], the corner left free by
            // the header offsets. With it, the table is anchored at the output cell, and the root
            // formula gets its own block, built at the output address and then moved to
            // rootAddress, the formula's original cell.
            var outputCells = GetOutputCells(blockAddress, view);
            if (outputCells == null)
            {
                var rootFormula = GetRootFormula(0, 0, view);
                computedRootFormula = FillRootFormula(values, rootFormula, view);
            }
            else
            {
                blockAddress = outputCells;
                var rootFormula = GetRootFormula(0, 0, view);
                computedRootFormula = FillRootFormula(xlContext, blockAddress, xlPosition, rootFormula, view);
                if (computedRootFormula != null)
                    computedRootFormula.Move(rootAddress); // moves blocks in case we have a custom OutputCells
            }
            // The values block receives the matrix now, while most cells are still empty; the
            // header and fill calls below write into this same array afterwards.
            var valuesBlock = CreateValuesBlock(xlContext, blockAddress, xlPosition, values, view);
            if (valuesBlock != null)
                retVal.Add(valuesBlock);

            // Column headers start after the row-header columns, and row headers start after the
            // column-header rows, which leaves the corner for the root formula.
            var columnHeadersBlock = FillColumnHeaders(xlContext, blockAddress, xlPosition, values, columnHeaderSpan, rowHeaderSpan, columnHeaders, view);
            if (columnHeadersBlock != null)
                retVal.Add(columnHeadersBlock);
            var rowHeadersBlock = FillRowHeaders(xlContext, blockAddress, xlPosition, values, rowHeaderSpan, columnHeaderSpan, rowHeaders, view);
            if (rowHeadersBlock != null)
                retVal.Add(rowHeadersBlock);

            // 5. Apply Formats after all headers and table contents
            int numberOfTableColumns = numOfColumns;
            // Groups adjacent columns with equal properties into one format block. Traced with
            // properties [A, A, null, B]: columns 0 and 1 give one block two wide, column 2 gets
            // none, and column 3 gets a block one wide. Each block starts at row columnHeaderSpan
            // and is numOfRows tall; startColumn advances by each run's span, even when that run
            // had no properties.
            if (numberOfTableColumns > 0)
            {
                var startRow = columnHeaderSpan;
                var startColumn = rowHeaderSpan;
                int span = 1;
                var property = GetColumnProperties(0, view);
                int column = 0;
                do
                {
                    IXLProperties nextProperty = null;
                    // continue jumps to the while test, so a run keeps growing until a column
                    // differs; the last run is written out when ++column reaches the count and
                    // nextProperty stays null.
                    if (++column < numberOfTableColumns)
                    {
                        nextProperty = GetColumnProperties(column, view);
                        if (nextProperty != null && nextProperty.Equals(property))
                        {
                            span++;
                            continue; 
                        }
                    }
                    if (property != null)
                    {
                        var formatBlock = Format(xlContext, blockAddress?.Add(startRow, startColumn), numOfRows, span, xlPosition, property);
                        if (formatBlock != null)
                        {
                            retVal.Add(formatBlock);
                        }
                    }
                    startColumn += span;
                    span = 1;
                    property = nextProperty;
                } while (column < numberOfTableColumns);
            }

            // The root formula block is added after the format blocks.
            if (computedRootFormula != null)
                retVal.Add(computedRootFormula);
            // 6. Change direction if "Plot=Vertical"
            if ((view.Base.Plot.Value == EPlotDirection.Vertical && !view.Base.VerticalAsDefault.Value) ||
                (view.Base.Plot.Value == EPlotDirection.Horizontal && view.Base.VerticalAsDefault.Value)) // vertical output
            {
                // Transposing happens exactly when Plot differs from the default orientation,
                // which is the same rule GetBaseXlRootFormulaStrings uses for the Plot argument:
                // Vertical with VerticalAsDefault false, or Horizontal with it true.
                Transpose(retVal, blockAddress, view);
            }

            // The clear block is built after the transpose and inserted at the front of the
            // collection, so it is not transposed and its range is used as written. The text
            // becomes a range through CellRange's explicit conversion.
            var worksheet = xlPosition?.Worksheet;
            var clearArrayAddress = view.Base.ClearArray.Value;
            if (!string.IsNullOrWhiteSpace(clearArrayAddress))
            {
                IXLBlock clearBlock = ClearArea(xlContext, (CellRange)clearArrayAddress, worksheet);
                if (clearBlock != null)
                {
                    retVal.Insert(0, clearBlock);
                }
            }

            // Cell contents are filled last, after every block that was given the matrix has been
            // built. Only one fill method runs: snapshot first, then UseReference, then the
            // non-reference fill. The reference fill gets rootAddress, the original formula cell,
            // not the output cell.
            if (view.Base.IsSnapshot.Value)
            {
                FillSnapshotValues(values, columnHeaderSpan, rowHeaderSpan, view);
            }
            else if (view.Base.UseReference.Value)
            {
                FillReferenceValues(values, columnHeaderSpan, rowHeaderSpan, view, rootAddress);
            }
            else
            {
                FillNonReferenceValues(values, columnHeaderSpan, rowHeaderSpan, view);
            }

            // Empty cells and formula cells are post-processed only when at least one of ShowNA
            // and ShowZero is on.
            if (view.Base.ShowNA.Value || view.Base.ShowZero.Value)
            {
                FormatEmptyCell(values, columnHeaderSpan, rowHeaderSpan, view);
            }
            return retVal;
        }

        #endregion XLGen Table Block

        #region XLGen Parse

        /// <summary>
        /// Parses the root arguments of a formula and loads them into rdParams, setting IsSnapshot
        /// first from the arguments or the default. The derived FillParams overload runs first,
        /// because a List&lt;string&gt; binds to its IList&lt;string&gt; parameter; the arguments
        /// it returns as unused are then applied by the reflection-based overload.
        /// </summary>
        protected virtual IList<string> FillParams(XLPosition rdPosition, TParams rdParams, string formula, XLContext xlContext)
        {
            // A null result means the formula matched none of the three plugin names; the
            // resulting SyntaxError is caught and recorded by Read.
            var rootArgs = XLGenParser.GetRootParams(EPluginType, formula, ELegacyPluginType, EFsxlPluginType);
            if (rootArgs == null)
            {
                throw new XL.Common.Exceptions.SyntaxError($"Unable to parse formula [{formula}].");
            }
            var isSnapshot = ResolveIsSnapshotFromRootFormula(rootArgs);
            rdParams.Base.IsSnapshot.Value = isSnapshot;

            Worksheet worksheet;
            // A null position reads any range arguments from the active worksheet.
            if (rdPosition == null)
            {
                worksheet = xlContext.GetWorksheetAtOrActive(null, null);
            }
            else
            {
                worksheet = xlContext.GetWorksheetAtOrActive(rdPosition.Workbook, rdPosition.Worksheet);
            }
            // Precision is written into a formula only when UsePrecision is on, so any argument
            // containing "Precision=" turns UsePrecision back on; the numeric value is set later
            // by the argument parsing.
            if (!string.IsNullOrWhiteSpace(rootArgs.FirstOrDefault(x => x.Contains("Precision="))))
            {
                rdParams.Base.UsePrecision.Set(true);
            }

            // The second call binds to the IEnumerable<string> overload because unusedArgs is
            // typed IEnumerable<string>.
            var unusedArgs = FillParams(rdParams, rootArgs, worksheet);
            FillParams(rdParams, unusedArgs, worksheet);

            // The full argument list is returned, including the arguments already consumed.
            return rootArgs;
        }

        // From Indigo 3.5 onwards, only the "Null" value will be saved in the workbook, in previous versions of Indigo
        // the data will also contain separate params ShowNA and ShowZero. This will cause that plugins from newer Indigo versions
        // will not be able to read this type of data, therefore, the following function reads the two params   
        // and converts them to the "Null" value in case it has not been set.
        private void fixDisplayNullCompatibility(TParams rdParams)
        {
            // Runs only when NullDisplay has no value and at least one of ShowNA or ShowZero was
            // stored. ShowNA on, with or without ShowZero, gives "FNN"; ShowZero alone gives
            // "TBB"; neither one on gives "FBB".
            var baseParams = rdParams.Base;
            if (baseParams.NullDisplay.IsNull && (baseParams.ShowNA.NotNull || baseParams.ShowZero.NotNull))
            {
                var showNA = baseParams.ShowNA.Value;
                var showZero = baseParams.ShowZero.Value;
                if (showNA && showZero) baseParams.NullDisplay.Set("FNN");
                else if (showNA) baseParams.NullDisplay.Set("FNN");
                else if (showZero) baseParams.NullDisplay.Set("TBB");
                else baseParams.NullDisplay.Set("FBB");
            }
        }

        // this is the official fill params, fill the struct with the rest values from the other version of DL.plugin
        protected void FillParams(TParams rdParams, IEnumerable<string> unusedArgs, Worksheet worksheet)
        {
            // fields holds the public fields of the concrete params type, and
            // localBaseParamsFields holds those of XLBaseParams. A key is matched against the
            // first list and, when not found there, against the second, which is then applied to
            // rdParams.Base.
            var fields = rdParams.GetType().GetFields();
            var localBaseParamsFields = typeof(XLBaseParams).GetFields();

            if (unusedArgs != null)
            {
                foreach (var s in unusedArgs)
                {
                    try
                    {
                        // An argument that is a valid Excel range is replaced by the text of the
                        // single cell it points to on worksheet, so an option such as
                        // "Precision=2" can live in another cell; any other argument is used as it
                        // is.
                        string strParameter =
                            XLGenParser.IsValidExcelRange(s) ?
                            worksheet?[(CellAddressRange)s].SingleOrDefault().ToXLString() :
                            s;

                        // The key ClearArea is renamed to ClearArray so it maps to the same field.
                        if (strParameter.Contains("ClearArea"))
                            strParameter = strParameter.Replace("ClearArea", "ClearArray");

                        // If the text is neither a string parameter nor a reference-string
                        // parameter, pair stays default with a null key, which matches no field
                        // and is not OutputCells, so the argument is ignored.
                        KeyValuePair<string, string> pair = default(KeyValuePair<string, string>);
                        if (XLGenParser.IsStringParams(strParameter))
                        {
                            pair = XLGenParser.GetStringParams(strParameter);
                        }
                        else if (XLGenParser.IsRefStringParams(strParameter))
                        {
                            pair = XLGenParser.GetRefStringParams(strParameter);
                        }

                        // Field names are compared exactly with the key, so case matters here,
                        // unlike the OutputCells comparison below.
                        var fieldInfo = fields.FirstOrDefault(x => x.Name == pair.Key);
                        if (fieldInfo != null)
                        {
                            SetXlParamValue(rdParams, fieldInfo, pair.Value);
                        }
                        else
                        {
                            var paramsFieldInfo = localBaseParamsFields.FirstOrDefault(x => x.Name == pair.Key);
                            if (paramsFieldInfo != null)
                            {
                                SetXlParamValue(rdParams.Base, paramsFieldInfo, pair.Value);
                            }
                            else if ("OutputCells".Equals(pair.Key, StringComparison.OrdinalIgnoreCase))
                            {
                                // OutputCells carries a range, and only the trimmed part before
                                // the first ':' is kept; "B5:D9" gives an OutputCell of "B5".
                                var outputCells = pair.Value?.Split(new char[] { ':' });
                                if (outputCells?.Length > 0)
                                {
                                    rdParams.Base.OutputCell.Set(outputCells[0]?.Trim());
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one argument is logged, and the loop continues with the
                        // next, so one bad argument does not stop the rest from loading.
                        Trace.TraceError($"[Error]: An unexpected exception ({ex}) has been thrown while parsing parameters.");
                    }
                }
                // The compatibility step runs only when an argument list was passed in.
                fixDisplayNullCompatibility(rdParams);
            }
        }

        /// <summary>
        /// Each params field holds a wrapper with a public Value property declared on its own type,
        /// and the string is converted to that property's type. An enum uses its TypeDescriptor
        /// converter, so a member name becomes that member; other non-string types use
        /// Convert.ChangeType with the current culture, so "4" becomes 4 for an int. The wrapper is
        /// written back to the field, which matters for value-type wrappers, where GetValue returns
        /// a boxed copy. With no such property the field is left unchanged.
        /// </summary>
        private void SetXlParamValue(object paramObj, FieldInfo fieldInfo, string strValue)
        {
            var value = fieldInfo.GetValue(paramObj);
            var valueProp = value.GetType().GetProperty("Value", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
            if (valueProp != null)
            {
                if (valueProp.PropertyType.IsEnum) valueProp.SetValue(value, TypeDescriptor.GetConverter(valueProp.PropertyType).ConvertFrom(strValue));
                else if (valueProp.PropertyType != typeof(string)) valueProp.SetValue(value, System.Convert.ChangeType(strValue, valueProp.PropertyType));
                else valueProp.SetValue(value, strValue);
                fieldInfo.SetValue(paramObj, value);
            }
        }

        #endregion XLGen Parse

        #region IXL Implementation

        /// <summary>
        /// The names searched for in worksheets are the descriptions of the plugin-type enum
        /// values; the legacy and fsxl searches run only when their name differs from Name, so the
        /// same text is not searched twice.
        /// </summary>
        protected virtual string Name => Helpers.GetEnumDescription (EPluginType);
        protected virtual string LegacyName => Helpers.GetEnumDescription(ELegacyPluginType);
        protected virtual string FsxlName => Helpers.GetEnumDescription(EFsxlPluginType);
        private bool UseLegacyName => LegacyName != Name;
        private bool UseFsxlName => FsxlName != Name;

        protected abstract EPluginType EPluginType { get; }
        protected abstract ELegacyPluginType ELegacyPluginType { get; }
        protected abstract EFsxlPluginType EFsxlPluginType { get; }

        /// <summary>
        /// Read calls this once per read to get a fresh object and casts the result to TParams.
        /// </summary>
        protected abstract IXLBaseParams CreateParams();
        protected abstract XLPosition CreateXLPosition(string workbook, string worksheet, string cell);
        protected abstract IParamsAndPosition<TParams> CreateParamsAndPosition(TParams parameters, XLPosition position);
        /// <summary>
        /// The derived class consumes the arguments it knows and returns the rest, which the
        /// reflection-based FillParams then applies to fields by name.
        /// </summary>
        protected abstract IEnumerable<string> FillParams(TParams pluginParams, IList<string> arguments, Worksheet worksheet);

        /// <summary>
        /// Scans one sheet three times, for the current, legacy and fsxl names, and reads every hit
        /// through Read, which opens its own context for each cell. The first params read for a
        /// position are kept, so a cell matched by more than one search is not replaced. Each found
        /// range is disposed in finally, even when Read throws.
        /// </summary>
        protected virtual IEnumerable<KeyValuePair<XLPosition, TParams>> ReadWorksheet(string wbName, Worksheet worksheet)
        {
            Dictionary<XLPosition, TParams> retValDictionary = new Dictionary<XLPosition, TParams>();

            string wsName = worksheet.Name;

            string strNewPluginName = Name;
            foreach (Range range in worksheet.Search(strNewPluginName).Where(it => it != null))
            {
                string address = range?.Address?.ToString();
                try
                {
                    var position = CreateXLPosition(wbName, wsName, address);
                    TParams retValTParams;
                    if (Read(position, out retValTParams) && !retValDictionary.ContainsKey(position)) // range: Excel spreadsheet might contain overlapping ranges for the same plugin
                    {
                        retValDictionary[position] = retValTParams;
                    }
                }
                finally
                {
                    range?.Dispose();// READ CAREFULLY: https://stackoverflow.com/questions/158706/how-to-properly-clean-up-excel-interop-objects-in-c
                }
            }
            // legacy support:
            if (UseLegacyName)
            {
                string strOldPluginName = LegacyName;
                foreach (Range range in worksheet.Search(strOldPluginName).Where(it => it != null))
                {
                    string address = range?.Address?.ToString();
                    try
                    {
                        var position = CreateXLPosition(wbName, wsName, address);
                        TParams retValTParams;
                        if (Read(position, out retValTParams) && !retValDictionary.ContainsKey(position)) // range: Excel spreadsheet might contain overlapping ranges for the same plugin
                        {
                            retValDictionary[position] = retValTParams;
                        }
                    }
                    finally
                    {
                        range?.Dispose();
                    }
                }
            }

            // fsxl support:
            if (UseFsxlName)
            {
                foreach (Range range in worksheet.Search(FsxlName).Where(it => it != null))
                {
                    string address = range?.Address?.ToString();
                    try
                    {
                        var position = CreateXLPosition(wbName, wsName, address);
                        TParams retValTParams;
                        if (Read(position, out retValTParams) && !retValDictionary.ContainsKey(position)) // range: Excel spreadsheet might contain overlapping ranges for the same plugin
                        {
                            retValDictionary[position] = retValTParams;
                        }
                    }
                    finally
                    {
                        range?.Dispose();
                    }
                }
            }

            return retValDictionary;
        }

        /// <summary>
        /// A null name selects the active workbook or worksheet, and a named sheet is looked up by
        /// its name alone. An empty sequence is returned when no sheet is found.
        /// </summary>
        protected virtual IEnumerable<KeyValuePair<XLPosition, TParams>> ReadWorksheet(XLContext xlContext, string wb, string ws)
        {
            Workbook workbook = (wb == null) ? xlContext.ActiveApplication.ActiveWorkbook : xlContext.Workbooks.Find(wb);
            Worksheet worksheet = (ws == null) ? xlContext.ActiveApplication.ActiveWorksheet : xlContext.Worksheets.Find(ws);

            if (worksheet != null)
            {
                IEnumerable<KeyValuePair<XLPosition, TParams>> ret = ReadWorksheet(workbook.Name, worksheet);
                return ret;
            }

            return Enumerable.Empty<KeyValuePair<XLPosition, TParams>>();
        }

        // an application may contain more than one file open, so it loops through every Workbook, exploring all sheets
        protected virtual IEnumerable<KeyValuePair<XLPosition, TParams>> ReadWorkbook(XLContext xlContext, string wb)
        {
            // Results are chained lazily with Concat and SelectMany, so the sheets are scanned
            // only when the caller enumerates; the public ReadWorkbook does that with ToList while
            // its context is still open.
            Workbook workbook = null;
            if (wb == null)
            {
                workbook = xlContext.ActiveApplication.ActiveWorkbook;
                wb = workbook.Name;
            }
            else
            {
                workbook = xlContext.Workbooks[wb];
            }

            var ret = Enumerable.Empty<KeyValuePair<XLPosition, TParams>>();
            if (workbook?.Worksheets is var worksheets && worksheets != null)
            {
                if (worksheets.Items is var sheets && sheets != null)
                {
                    ret = ret.Concat(sheets.SelectMany(it => ReadWorksheet(wb, it)));
                }
            }
            return ret;
        }

        /// <summary>
        /// An iterator: nothing runs until it is enumerated, and exceptions surface during
        /// enumeration. Only Name is searched here, and positions are not de-duplicated, unlike
        /// ReadWorksheet.
        /// </summary>
        protected virtual System.Collections.Generic.IEnumerable<KeyValuePair<XLPosition, TParams>> ReadAll(XLContext xlContext)
        {
            foreach (var workbook in xlContext.Workbooks)
            {
                string wbName = workbook.Name;
                var worksheets = workbook?.Worksheets?.Items;
                if (worksheets != null)
                    foreach (var worksheet in worksheets)
                    {
                        string wsName = worksheet.Name;
                        foreach (Range range in worksheet.Search(Name).Where(it => it != null))
                        {
                            string address = range?.Address?.ToString();
                            try
                            {
                                var position = CreateXLPosition(wbName, wsName, address);
                                TParams retValTParams;
                                if (Read(position, out retValTParams))
                                {
                                    yield return new KeyValuePair<XLPosition, TParams>(position, retValTParams);
                                }
                            }
                            finally
                            {
                                range?.Dispose(); // READ CAREFULLY: https://stackoverflow.com/questions/158706/how-to-properly-clean-up-excel-interop-objects-in-c
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// A function name is accepted when it matches any of the three plugin types.
        /// </summary>
        protected virtual bool ValidateFunctionName(string funcName)
        {
            return (XLGenParser.IsPluginType(EPluginType, funcName) ||
                XLGenParser.IsPluginType(ELegacyPluginType, funcName) ||
                XLGenParser.IsPluginType(EFsxlPluginType, funcName));
        }

        public virtual bool Validate(ref string errorMessage, TParams rdParams)
        {
            return true;
        }

        /// <summary>
        /// Reads the formula text of the cell GetCellAtOrActive returns for rdPosition and returns
        /// false for a blank cell or a non-matching function name. On a match it fills rdParams,
        /// clears the previous message and returns Validate's verdict. rdParams is assigned a new
        /// object before anything else, so it is set even when false is returned.
        /// </summary>
        public virtual bool Read(XLPosition rdPosition, out TParams rdParams)
        {
            rdParams = (TParams)CreateParams();
            try
            {
                using (var xlContext = _xlContextFactory.CreateXLContext())
                {
                    string formula;
                    using (var range = xlContext.GetCellAtOrActive(rdPosition))
                    {
                        formula = range?.Formula?.ToString();
                    }
                    if (string.IsNullOrWhiteSpace(formula))
                    {
                        return false;
                    }
                    string functionName = XLGenParser.GetFuncName(formula);
                    if (ValidateFunctionName(functionName))
                    {
                        FillParams(rdPosition, rdParams, formula, xlContext);
                        _errorMessage = null;
                        return Validate(ref _errorMessage, rdParams);
                    }
                }
            }
            catch (Exception ex)
            {
                // The innermost exception is kept so that ErrorMessage reports the root cause; a
                // wrapper around a FormatException, for instance, stores the FormatException.
                _innerException = ex;
                while (_innerException.InnerException != null)
                    _innerException = _innerException.InnerException;
            }
            return false;
        }

        /// <summary>
        /// Reads the cell chosen by Read(null, ...) and pairs the result with a position built from
        /// the active workbook, sheet and cell names.
        /// </summary>
        public virtual bool ReadSelection(out IParamsAndPosition<TParams> rdParams)
        {
            TParams parameters;
            if (Read(null, out parameters))
            {
                using (var xlContext = _xlContextFactory.CreateXLContext())
                {
                    string wbName = xlContext?.ActiveApplication?.ActiveWorkbook?.Name;

                    string wsName;
                    using (var worksheet = xlContext?.ActiveApplication?.ActiveWorksheet)
                    {
                        wsName = worksheet?.Name;
                    }

                    string cellAddress;
                    using (var range = xlContext?.ActiveApplication?.ActiveCell)
                    {
                        cellAddress = range?.Address?.ToString();
                    }
                    var position = CreateXLPosition(wbName, wsName, cellAddress);
                    rdParams = CreateParamsAndPosition(parameters, position);
                    return true;
                }
            }
            rdParams = null;
            return false;
        }


        /// <summary>
        /// For a multi-cell selection, collects every cell whose formula contains the current or
        /// legacy name and reads each one. When none yields params, or the selection is a single
        /// cell, it falls back to the single-cell ReadSelection, and rdParams is null only when
        /// that fallback also fails.
        /// </summary>
        public virtual bool ReadSelection(out IList<IParamsAndPosition<TParams>> rdParams)
        {
            rdParams = new List<IParamsAndPosition<TParams>>();
            using (var xlContext = _xlContextFactory.CreateXLContext())
            {
                string wbName = xlContext?.ActiveApplication?.ActiveWorkbook?.Name;

                string wsName;
                using (var worksheet = xlContext?.ActiveApplication?.ActiveWorksheet)
                {
                    wsName = worksheet?.Name;
                }

                List<Range> ranges = new List<Range>();
                var addresses = new HashSet<string>();
                using (var xlGeneric = xlContext?.ActiveApplication?.Selection)
                {
                    using (var selectedRange = xlGeneric?.AsRange())
                    {
                        // A ':' in the address marks a multi-cell range; a single cell skips the
                        // search.
                        if (selectedRange != null && selectedRange.Address.Address.Contains(":"))
                        {
                            // Excel's Find and FindNext wrap around to the first hit, so each loop
                            // stops when an address comes round again; the shared address set also
                            // keeps a cell found by both name searches from being read twice.
                            Range range = selectedRange.Find(Name, null, Excel.XlFindLookIn.xlFormulas, Excel.XlLookAt.xlPart, Excel.XlSearchOrder.xlByColumns, Excel.XlSearchDirection.xlNext, false, false, null);
                            while (range != null && !range.IsNull && !range.IsDisposed)
                            {
                                string address = range.Address.Address;
                                if (addresses.Contains(address))
                                {
                                    break;
                                }
                                ranges.Add(range);
                                addresses.Add(address);
                                range = selectedRange.FindNext(range);
                            }
                            Range rangeB = selectedRange.Find(Helpers.GetEnumDescription(this.ELegacyPluginType), null, Excel.XlFindLookIn.xlFormulas, Excel.XlLookAt.xlPart, Excel.XlSearchOrder.xlByColumns, Excel.XlSearchDirection.xlNext, false, false, null);
                            while (rangeB != null && !rangeB.IsNull && !rangeB.IsDisposed)
                            {
                                string address = rangeB.Address.Address;
                                if (addresses.Contains(address))
                                {
                                    break;
                                }
                                ranges.Add(rangeB);
                                addresses.Add(address);
                                rangeB = selectedRange.FindNext(rangeB);
                            }
                        }
                    }
                }

                // Each collected range is disposed once its position has been read.
                foreach (var range in ranges)
                {
                    using (range)
                    {
                        var position = CreateXLPosition(wbName, wsName, range?.Address?.ToString());
                        TParams parameters;
                        if (Read(position, out parameters))
                        {
                            rdParams.Add(CreateParamsAndPosition(parameters, position));
                        }
                    }
                }
                if (rdParams.Any())
                    return true;
            }

            IParamsAndPosition<TParams> val;
            if (ReadSelection(out val))
            {
                rdParams.Add(val);
                return true;
            }
            rdParams = null;
            return false;
        }

        /// <summary>
        /// The public scan methods all follow this pattern: open a context, run the matching
        /// protected scan, and copy the results into a list inside the using block, so lazy
        /// sequences are enumerated while the context is alive. An exception is only traced, and
        /// the method returns false with a null list.
        /// </summary>
        public virtual bool ReadWorksheet(string wb, string ws, out IList<IParamsAndPosition<TParams>> rdParams)
        {
            try
            {
                using (var xlContext = _xlContextFactory.CreateXLContext())
                {
                    var result = ReadWorksheet(xlContext, wb, ws);
                    if (result != null)
                    {
                        rdParams = result.Select(it => CreateParamsAndPosition(it.Value, it.Key)).ToList();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError($"[Error]: {ex.Message}");
            }
            rdParams = null;
            return false;
        }

        public virtual bool ReadWorkbook(string wb, out IList<IParamsAndPosition<TParams>> rdParams)
        {
            try
            {
                using (var xlContext = _xlContextFactory.CreateXLContext())
                {
                    var result = ReadWorkbook(xlContext, wb);
                    if (result != null)
                    {
                        rdParams = result.Select(it => CreateParamsAndPosition(it.Value, it.Key)).ToList();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError($"[Error]: {ex.Message}");
            }
            rdParams = null;
            return false;
        }

        public virtual bool ReadAll(out IList<IParamsAndPosition<TParams>> rdParams)
        {
            try
            {
                using (var xlContext = _xlContextFactory.CreateXLContext())
                {
                    var result = ReadAll(xlContext);
                    if (result != null)
                    {
                        rdParams = result.Select(it => CreateParamsAndPosition(it.Value, it.Key)).ToList();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError($"[Error]: {ex.Message}");
            }
            rdParams = null;
            return false;
        }

        /// <summary>
        /// Builds a position from the active cell's address and from the active workbook and sheet,
        /// cast to their XLBase wrappers to reach Name.
        /// </summary>
        public XLPosition GetActiveCell()
        {
            using (var xlContext = _xlContextFactory.CreateXLContext())
            {
                var cellName = xlContext.ActiveApplication.ActiveCell?.Address?.ToString();
                var wbName = ((XLBase<Excel.Workbook>)xlContext.ActiveApplication.ActiveWorkbook)?.Name;
                var wsName = ((XLBase<Excel.Worksheet>)xlContext.ActiveApplication.ActiveWorksheet)?.Name;
                var position = CreateXLPosition(wbName, wsName, cellName);
                return position;
            }
        }

        /// <summary>
        /// Validates the view, builds the full table with ToDataBlock and commits it in one step.
        /// An exception is recorded as the innermost exception and gives false. The finally block
        /// marks the current test record's data as completed on every path, whenever a record
        /// exists.
        /// </summary>
        protected virtual bool Write(XLPosition wrPosition, TView view)
        {
            try
            {
                _errorMessage = null;
                if (Validate(ref _errorMessage, view))
                {
                    using (var xlContext = _xlContextFactory?.CreateXLContext())
                    {
                        this.ToDataBlock(xlContext, wrPosition, view).Commit();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                _innerException = ex;
                while (_innerException.InnerException != null)
                    _innerException = _innerException.InnerException;
            }
            finally
            {
                TestResultRecord.Current?.SetDataCompleted();
            }
            return false;
        }

        /// <summary>
        /// Design-time write with the same validation and error handling as Write;
        /// ToBlockWithoutValues commits the headers, root formula and optional formats itself and
        /// returns the anchor position, or null on failure.
        /// </summary>
        protected virtual XLPosition WriteHeaders(XLPosition wrPosition, TView view, bool writeFormatsWithHeaders = false)
        {
            try
            {
                _errorMessage = null;
                if (Validate(ref _errorMessage, view))
                {
                    using (var xlContext = _xlContextFactory?.CreateXLContext())
                    {
                        return this.ToBlockWithoutValues(xlContext, view, wrPosition, writeFormatsWithHeaders);
                    }
                }
            }
            catch (Exception ex)
            {
                _innerException = ex;
                while (_innerException.InnerException != null)
                    _innerException = _innerException.InnerException;
            }
            return null;
        }

        /// <summary>
        /// Writes one block of snapshot values at a data offset inside an existing table; errors
        /// are recorded and give false.
        /// </summary>
        protected virtual bool WriteOneSnapshotBlock(XLPosition root, int rowIndex, int colIndex, TView view, object[,] snapshotValues)
        {
            try
            {
                using (var xlContext = _xlContextFactory?.CreateXLContext())
                {
                    this.ToOneSnapshotBlock(xlContext, root, rowIndex, colIndex, view, snapshotValues).Commit();
                    return true;
                }
            }
            catch (Exception ex)
            {
                _innerException = ex;
                while (_innerException.InnerException != null)
                    _innerException = _innerException.InnerException;
            }
            return false;
        }


        /// <summary>
        /// FormatTable and FormatColumn build only number-format blocks for an existing table at
        /// the given position; errors are recorded and give false.
        /// </summary>
        protected virtual bool FormatTable(XLPosition wrPosition, TView view)
        {
            try
            {
                using (var xlContext = _xlContextFactory?.CreateXLContext())
                {
                    return this.FormatTableBlocks(xlContext, wrPosition, view);
                }
            }
            catch (Exception ex)
            {
                _innerException = ex;
                while (_innerException.InnerException != null)
                    _innerException = _innerException.InnerException;
            }
            return false;
        }
        
        protected virtual bool FormatColumn(XLPosition root, TView view, int colIndex, string format)
        {
            try
            {
                using (var xlContext = _xlContextFactory?.CreateXLContext())
                {
                    return FormatColumnBlock(xlContext, root, view, colIndex, format);
                }
            }
            catch (Exception ex)
            {
                _innerException = ex;
                while (_innerException.InnerException != null)
                    _innerException = _innerException.InnerException;
            }
            return false;
        }

        // exactly the same code as the above, but without add the cells or values.
        // Only for design time:
        private XLPosition ToBlockWithoutValues(XLContext xlContext, TView view, XLPosition xlPosition, bool writeFormatsWithHeaders = false)
        {
            // The anchor comes straight from GetCellAtOrActive, without the in-Excel check of
            // GetCellAddress. No values block is created, so only the header, optional format,
            // root formula and clear blocks are committed.
            int numberOfRowHeaders, rowHeaderSpan;
            int numberOfColumnHeaders, columnHeaderSpan;
            int numOfRows, numOfColumns;
            CellAddress blockAddress;
            using (Range range = xlContext?.GetCellAtOrActive(xlPosition))
            {
                blockAddress = range?.Address; // the address of the cell @ xlPosition.Cell
            }

            // 2. Add NonReference Table
            var retVal = new XLBlockCollection();
            if (xlPosition == null)
                xlPosition = CreateXLPosition(null, null, null);
            var rowHeaders = GetRowHeaders(out numberOfRowHeaders, out rowHeaderSpan, view);
            var columnHeaders = GetColumnHeaders(out numberOfColumnHeaders, out columnHeaderSpan, view);
            IXLCell[,] values = CreateValuesMatrix(numOfRows = numberOfRowHeaders + columnHeaderSpan, numOfColumns = numberOfColumnHeaders + rowHeaderSpan, view);

            // Check first what we need to do in case of OutputCell option set
            CellAddress rootAddress = blockAddress; // Computed root
            IXLBlock computedRootFormula;
            var outputCells = GetOutputCells(blockAddress, view);
            // Here the root formula always gets its own block through the context overload, with
            // or without OutputCell, because the matrix itself is never written out.
            if (outputCells == null)
            {
                var rootFormula = GetRootFormula(0, 0, view);
                computedRootFormula = FillRootFormula(xlContext, blockAddress, xlPosition, rootFormula, view);
            }
            else
            {
                blockAddress = outputCells;
                var rootFormula = GetRootFormula(0, 0, view); 
                computedRootFormula = FillRootFormula(xlContext, blockAddress, xlPosition, rootFormula, view);
                if (computedRootFormula != null)
                    computedRootFormula.Move(rootAddress); // moves blocks in case we have a custom OutputCells
            }

            var columnHeadersBlock = FillColumnHeaders(xlContext, blockAddress, xlPosition, values, columnHeaderSpan, rowHeaderSpan, columnHeaders, view);
            if (columnHeadersBlock != null)
                retVal.Add(columnHeadersBlock);
            var rowHeadersBlock = FillRowHeaders(xlContext, blockAddress, xlPosition, values, rowHeaderSpan, columnHeaderSpan, rowHeaders, view);
            if (rowHeadersBlock != null)
                retVal.Add(rowHeadersBlock);

            // 5. Apply Formats after all headers and table contents
            if (writeFormatsWithHeaders)
            {
                // Format blocks are added only when writeFormatsWithHeaders is set; the grouping
                // of equal adjacent columns is the same as in ToDataBlock.
                int numberOfTableColumns = numOfColumns;
                if (numberOfTableColumns > 0)
                {
                    var startRow = columnHeaderSpan;
                    var startColumn = rowHeaderSpan;
                    int span = 1;
                    var property = GetColumnProperties(0, view);
                    int column = 0;
                    do
                    {
                        IXLProperties nextProperty = null;
                        if (++column < numberOfTableColumns)
                        {
                            nextProperty = GetColumnProperties(column, view);
                            if (nextProperty != null && nextProperty.Equals(property))
                            {
                                span++;
                                continue;
                            }
                        }
                        if (property != null)
                        {
                            var formatBlock = Format(xlContext, blockAddress?.Add(startRow, startColumn), numOfRows, span, xlPosition, property);
                            if (formatBlock != null)
                            {
                                retVal.Add(formatBlock);
                            }
                        }
                        startColumn += span;
                        span = 1;
                        property = nextProperty;
                    } while (column < numberOfTableColumns);
                }
            }

            if (computedRootFormula != null)
                retVal.Add(computedRootFormula);
            // 6. Change direction if "Plot=Vertical"
            if ((view.Base.Plot.Value == EPlotDirection.Vertical && !view.Base.VerticalAsDefault.Value) ||
                (view.Base.Plot.Value == EPlotDirection.Horizontal && view.Base.VerticalAsDefault.Value)) // vertical output
            {
                this.Transpose(retVal, blockAddress, view);
            }

            var worksheet = xlPosition?.Worksheet;
            var clearArrayAddress = view.Base.ClearArray.Value;
            if (!string.IsNullOrWhiteSpace(clearArrayAddress))
            {
                IXLBlock clearBlock = ClearArea(xlContext, (CellRange)clearArrayAddress, worksheet);
                if (clearBlock != null)
                {
                    retVal.Insert(0, clearBlock);
                }
            }

            // Unlike ToDataBlock, this method commits the collection itself instead of leaving
            // that to the caller.
            retVal.Commit();

            // The returned cell is the anchor used for the blocks, which is the output cell when
            // OutputCell is set.
            return new XLPosition { Cell = blockAddress.Address, Worksheet = xlPosition.Worksheet, Workbook = xlPosition.Workbook }; 
        }

        private IDataBlock ToOneSnapshotBlock(XLContext xlContext, XLPosition root, int rowIndex, int colIndex, TView view, object[,] snapshotValues)
        {
            // Places a snapshot matrix at an offset inside an existing table's data area: the root
            // cell shifted down by columnHeaderSpan + rowIndex and right by rowHeaderSpan +
            // colIndex. With root A1, both spans 1, rowIndex 2 and colIndex 0, the block starts at
            // B4. The header calls are made only for their spans.
            int rowHeaderSpan;
            GetRowHeaders(out _, out rowHeaderSpan, view);
            int columnHeaderSpan;
            GetColumnHeaders(out _, out columnHeaderSpan, view);
            var retVal = new XLBlockCollection();
            var position = new XLPosition
            {
                Cell = new CellAddress(root.Cell).Add(columnHeaderSpan + rowIndex, rowHeaderSpan + colIndex).Address,
                Worksheet = root.Worksheet,
                Workbook = root.Workbook
            };
            IXLCell[,] values = CreateValuesMatrix(snapshotValues.GetLength(0), snapshotValues.GetLength(1), view);
            var valuesBlock = CreateValuesBlock(xlContext, new CellAddress(position.Cell), position, values, view);
            if (valuesBlock != null)
                retVal.Add(valuesBlock);

            // 6. Change direction if "Plot=Vertical"
            if ((view.Base.Plot.Value == EPlotDirection.Vertical && !view.Base.VerticalAsDefault.Value) ||
                (view.Base.Plot.Value == EPlotDirection.Horizontal && view.Base.VerticalAsDefault.Value)) // vertical output
            {
                // Transposition uses the table's root cell, the same anchor the full table uses,
                // not the block's own start cell.
                this.Transpose(retVal, new CellAddress(root.Cell), view);
            }

            // The values are copied into the matrix after the block and transpose are set up, each
            // wrapped in an XLValue; FormatEmptyCell then treats the whole matrix as data,
            // starting at (0, 0).
            for (int i = 0; i < snapshotValues.GetLength(0); i++)
            {
                for (int j = 0; j < snapshotValues.GetLength(1); j++)
                {
                    values[i, j] = new XLValue(snapshotValues[i, j]);
                }
            }

            if (view.Base.ShowNA.Value || view.Base.ShowZero.Value)
            {
                FormatEmptyCell(values, 0, 0, view);
            }
            return retVal;
        }

        private bool FormatTableBlocks(XLContext xlContext, XLPosition root, TView view)
        {
            // Rebuilds only the column format blocks of a table anchored at root. Unlike
            // ToDataBlock, the column count is the number of column headers without the row-header
            // span, and each block is numberOfRowHeaders tall, starting below the column headers.
            // Nothing is committed when no column produced properties, and true is returned
            // whenever no exception is thrown.
            int numberOfRowHeaders, rowHeaderSpan;
            int numberOfColumnHeaders, columnHeaderSpan;
            GetRowHeaders(out numberOfRowHeaders, out rowHeaderSpan, view);
            GetColumnHeaders(out numberOfColumnHeaders, out columnHeaderSpan, view);

            var retVal = new XLBlockCollection();

            int numberOfTableColumns = numberOfColumnHeaders;
            if (numberOfTableColumns > 0)
            {
                var startColumn = rowHeaderSpan;
                int span = 1;
                var property = GetColumnProperties(0, view);
                int column = 0;
                do
                {
                    IXLProperties nextProperty = null;
                    if (++column < numberOfTableColumns)
                    {
                        nextProperty = GetColumnProperties(column, view);
                        if (nextProperty != null && nextProperty.Equals(property))
                        {
                            span++;
                            continue;
                        }
                    }
                    if (property != null)
                    {
                        var formatBlock = Format(xlContext, new CellAddress(root.Cell)?.Add(columnHeaderSpan, startColumn), numberOfRowHeaders, span, root, property);
                        if (formatBlock != null)
                        {
                            retVal.Add(formatBlock);
                        }
                    }
                    startColumn += span;
                    span = 1;
                    property = nextProperty;
                } while (column < numberOfTableColumns);
            }

            if (retVal.Any())
            {
                if ((view.Base.Plot.Value == EPlotDirection.Vertical && !view.Base.VerticalAsDefault.Value) ||
                (view.Base.Plot.Value == EPlotDirection.Horizontal && view.Base.VerticalAsDefault.Value)) // vertical output
                {
                    this.Transpose(retVal, new CellAddress(root.Cell), view);
                }
                retVal.Commit();
            }
            return true;
        }

        private bool FormatColumnBlock(XLContext xlContext, XLPosition root, TView view, int colIndex, string format)
        {
            // Applies one number format to data column colIndex, counted from the first data
            // column: with rowHeaderSpan 2 and colIndex 1, the block sits in table column 3, below
            // the column headers, and is numberOfRowHeaders tall. A blank format, or a table with
            // no column headers, writes nothing but still returns true.
            int numberOfRowHeaders, rowHeaderSpan;
            int numberOfColumnHeaders, columnHeaderSpan;
            GetRowHeaders(out numberOfRowHeaders, out rowHeaderSpan, view);
            GetColumnHeaders(out numberOfColumnHeaders, out columnHeaderSpan, view);

            if (!string.IsNullOrWhiteSpace(format) && numberOfColumnHeaders > 0)
            {
                var retVal = new XLBlockCollection();
                var property = new XLProperties { NumberFormat = format };
                var formatBlock = Format(xlContext, new CellAddress(root.Cell)?.Add(columnHeaderSpan, rowHeaderSpan + colIndex), numberOfRowHeaders, 1, root, property);
                if (formatBlock != null)
                {
                    retVal.Add(formatBlock);
                    if ((view.Base.Plot.Value == EPlotDirection.Vertical && !view.Base.VerticalAsDefault.Value) ||
                        (view.Base.Plot.Value == EPlotDirection.Horizontal && view.Base.VerticalAsDefault.Value)) // vertical output
                    {
                        this.Transpose(retVal, new CellAddress(root.Cell), view);
                    }
                    retVal.Commit();
                }
            }
            return true;
        }


        #endregion ReportUtils Table Block

        /// <summary>
        /// The match is exact and case-sensitive, quotes included, so only the form written by
        /// GetBaseXlRootFormulaStrings is recognised; Plot=Vertical without quotes returns false.
        /// </summary>
        public static bool IsVertical(IEnumerable<string> arguments)
        {
            foreach (var arg in arguments)
            {
                if (arg.Equals("\"Plot=Vertical\""))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Headers count as merged unless the exact quoted argument MergeSymbolHeaders=false is
        /// present; an empty list gives true.
        /// </summary>
        public static bool AreSymbolHeadersMerged(IEnumerable<string> arguments)
        {
            foreach (var arg in arguments)
            {
                if (arg.Equals("\"MergeSymbolHeaders=false\""))
                    return false;
            }
            return true;
        }

        #region IDisposable Support


        /// <summary>
        /// Only records that disposal happened; later calls find the flag set and do nothing more.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                _disposedValue = true;
            }
        }


        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion IDisposable Support

    }
}
