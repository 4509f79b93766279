/*
 * Builds a table keyed by a list of symbols and a list of field names. The root formula cell sits
 * at the origin, the symbols run down the column below it and the field names run along the row to
 * its right. Every data cell gets a per-cell formula that references both lists, the requested row
 * count, the field header above it and its zero-based row offset. Parameters are parsed from a
 * worksheet formula's arguments in FillParams and checked in Validate. Write stores field
 * definitions that TryGetFieldDefinition reads while the base class lays out the block. Small
 * point, size and rectangle structs convert to the library's address and range types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using XL.Common;
using XL.Common.Enums;
using XL.Common.Interfaces;
using XL.Common.Params;
using static XL.Common.XLUdfInfo;
using XL.Core;
using XL.Core.Block;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;

namespace XL.Services
{
    public class IceChatXL : BaseXlUsingDlParams<XLRecognitionTableParams, XLRecognitionTableParamsView>
    {
        public const int DEFAULT_ICE_CHAT_PRECESION = 3;

        /// <summary>
        /// Each Write call replaces this and TryGetFieldDefinition reads it. It is volatile, so a
        /// read on another thread sees the latest dictionary reference. It stays null until a Write
        /// supplies definitions.
        /// </summary>
        private volatile IDictionary<string, IFieldInfo> _fieldDefinitions;

        protected override bool IsSnapshotDefault => false;

        protected override bool IsSnapshotFixed => true;

        protected override EPluginType EPluginType => EPluginType.eRecognition;

        protected override ELegacyPluginType ELegacyPluginType => ELegacyPluginType.eRecognition;

        protected override EFsxlPluginType EFsxlPluginType => EFsxlPluginType.eRecognition;

        public IceChatXL(IXLContextFactory xlContextFactory) : base(xlContextFactory)
        {
        }

        /// <summary>
        /// Delegates to the view overload, so both overloads share the same checks.
        /// </summary>
        public override bool Validate(ref string errorMessage, XLRecognitionTableParams @params)
        {
            return Validate(ref errorMessage, @params.GetView());
        }

        public override bool Validate(ref string errorMessage, XLRecognitionTableParamsView @params)
        {
            // Checks run in order: field list, then symbol list, then the base checks. The first
            // failure sets errorMessage and returns false.
            var currentFieldList = @params.FieldList.GetStringList();
            if (currentFieldList == null || currentFieldList.Count == 0)
            {
                errorMessage = "Field list is empty.";
                return false;
            }

            // FilterList holds the symbols, so an empty filter list is reported as an empty
            // symbol.
            var current = @params.FilterList.GetStringList();
            if (current == null || current.Count == 0)
            {
                errorMessage = "No Data: Symbol is empty.";
                return false;
            }

            return base.Validate(ref errorMessage, @params);
        }

        /// <summary>
        /// Returns null when Write has not stored definitions yet or when the name is not among
        /// them.
        /// </summary>
        protected override IFieldInfo TryGetFieldDefinition(string name, XLRecognitionTableParamsView @params)
        {
            IFieldInfo info = null;
            _fieldDefinitions?.TryGetValue(name, out info);
            return info;
        }

        protected override string GetColumnName(int index, XLRecognitionTableParamsView @params)
        {
            // An index past the field list yields null rather than throwing.
            return index < @params.FieldList.Count ? @params.FieldList.GetStringAt((uint) index) : null;
        }

        protected override IXLCell GetRootFormula(int rowOffset, int colOffset, XLRecognitionTableParamsView @params)
        {
            // The ranges mirror the layout around the root cell. With the root at (0,0), three
            // symbols and two fields, the symbol range is (1,0)-(3,0) and the field range is
            // (0,1)-(0,2), followed by the Count value.
            var arguments = new List<IXLArgument>
            {
                new XLRange(new XLAddress(rowOffset + 1, colOffset), new XLAddress(rowOffset + (int) @params.FilterList.Count, colOffset)),
                new XLRange(new XLAddress(rowOffset, colOffset + 1), new XLAddress(rowOffset, colOffset + (int) @params.FieldList.Count)),
                new XLValue<int>(@params.Count.Value)
            };
            arguments.AddRange(GetBaseXlRootFormulaStrings(@params).Select(x => new XLStringArgument(x)));
            var title = @params.Title.Value;
            // The title is appended only when it is non-blank and differs from the literal ICE
            // Chat, so the default title adds no argument.
            if (!string.IsNullOrWhiteSpace(title) && title != @"ICE Chat")
            {
                arguments.Add(new XLStringArgument(@"""Title=" + title + @""""));
            }

            return IceChat.FNDef.GetXLFunction(arguments);
        }

        protected override IEnumerable<IXLCell> GetColumnHeaders(out int count, out int headerSpan, XLRecognitionTableParamsView @params)
        {
            // A single header row holding each field name in list order.
            headerSpan = 1;
            count = (int) @params.FieldList.Count;
            return @params.FieldList.GetStringList().Select(it => new XLValue<string>(it));
        }

        protected override IEnumerable<IXLCell> GetRowHeaders(out int count, out int headerSpan, XLRecognitionTableParamsView @params)
        {
            headerSpan = 1;
            // Reserves at least Count rows even with fewer symbols. For example, Count 5 with
            // three symbols gives a row count of 5 but only three header cells.
            count = Math.Max(@params.Count.Value, (int) @params.FilterList.Count);
            return @params.FilterList.GetStringList().Select(it => new XLValue<string>(it));
        }

        protected override IEnumerable<string> FillParams(XLRecognitionTableParams pluginParams, IList<string> arguments, Worksheet worksheet)
        {
            // Argument 0 is either a worksheet range, whose cells are read as strings, or
            // comma-separated text. The list is cleared first, so parsing again replaces the
            // symbols instead of appending to them.
            var symbolsString = arguments[0];
            pluginParams.FilterList.Clear();
            pluginParams.FilterList.AppendRange(symbolsString.IsValidExcelRange()
                ? worksheet[symbolsString].ToXLStringEnumerable().ToList()
                : symbolsString?.Split(',').ToList());

            var columnsString = arguments[1];
            pluginParams.FieldList.Clear();
            // Argument 1 is parsed the same way, but a range goes through
            // ToXLStringSupportsEmptyEnumerable instead of the conversion used for symbols.
            pluginParams.FieldList.AppendRange(columnsString.IsValidExcelRange()
                ? worksheet[columnsString].ToXLStringSupportsEmptyEnumerable().ToList()
                : columnsString?.Split(',').ToList());

            // A non-numeric third argument leaves Count at its previous value.
            if (int.TryParse(arguments[2], out var count)) pluginParams.Count.Set(count);

            // Arguments from the fourth onward are returned to the caller unparsed.
            return arguments.Skip(3);
        }

        protected override void FillReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLRecognitionTableParamsView @params, CellAddress rootAddress)
        {
            const XLFormattedAddress.Format defAddrStyle = XLFormattedAddress.Format.AbsoluteRow;

            // Both ranges are rebuilt from the data origin. Symbols sit one column left of the
            // first data column and fields one row above the first data row, matching the ranges
            // in GetRootFormula.
            var filterArray = new XLRange(
                new XLAddress(firstRow, firstColumn - 1),
                new XLAddress(firstRow + (int) @params.FilterList.Count - 1, firstColumn - 1));

            var fieldArray = new XLRange(
                new XLAddress(firstRow - 1, firstColumn),
                new XLAddress(firstRow - 1, firstColumn + (int) @params.FieldList.Count - 1));

            var count = new XLValue<int>(@params.Count.Value);
            // Rows follow Count, not the number of symbols. With firstRow 1 and Count 3, the loop
            // fills rows 1, 2 and 3 with offsets 0, 1 and 2.
            for (var row = firstRow; row < firstRow + @params.Count.Value; row++)
            {
                var rowOffset = new XLValue<int>(row - firstRow);
                for (var col = firstColumn; col < firstColumn + @params.FieldList.Count; col++)
                {
                    // Each cell's field id comes from the header cell directly above its column,
                    // in the field row.
                    var ftitle = new XLFormattedAddress(defAddrStyle, firstRow - 1, col);
                    var function = XllUtil.FNFldID.GetXLFunction(ftitle);
                    table[row, col] = IceChat.FNCell.GetXLFunction(filterArray, fieldArray, count, function, rowOffset);
                }
            }
        }

        /// <summary>
        /// This class writes data cells only through FillReferenceValues, so this stays empty.
        /// </summary>
        protected override void FillNonReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLRecognitionTableParamsView @params)
        {
        }

        protected override void FillSnapshotValues(IXLCell[,] table, int firstRow, int firstColumn, XLRecognitionTableParamsView @params)
        {
        }

        protected override IXLBaseParams CreateParams()
        {
            return new XLRecognitionTableParams();
        }

        protected override XLPosition CreateXLPosition(string workbook, string worksheet, string cell)
        {
            return new XLPosition
            {
                Workbook = workbook,
                Worksheet = worksheet,
                Cell = cell
            };
        }

        protected override IParamsAndPosition<XLRecognitionTableParams> CreateParamsAndPosition(XLRecognitionTableParams parameters, XLPosition position)
        {
            return new IceChatParamsAndPosition
            {
                Params = parameters,
                Position = position
            };
        }

        /// <summary>
        /// Stores the field definitions before delegating, so TryGetFieldDefinition sees them
        /// during the base write. Only position and params are passed on.
        /// </summary>
        public override bool Write(XLPosition wrPosition, XLRecognitionTableParamsView wrParams,
            IDictionary<string, IFieldInfo> fieldDefinitions = null, IList<IList<object>> snapshotValues = null)
        {
            _fieldDefinitions = fieldDefinitions;
            return base.Write(wrPosition, wrParams);
        }
    }

    /// <summary>
    /// A row and column pair with value semantics. Move returns a shifted point and leaves the
    /// original unchanged.
    /// </summary>
    public struct TXLPoint
    {
        public int Row;
        public int Col;

        public TXLPoint(int row, int col)
        {
            Row = row;
            Col = col;
        }

        public TXLPoint Move(int rowOffset, int colOffset)
        {
            return new TXLPoint(Row + rowOffset, Col + colOffset);
        }

        public XLAddress ToXLAddress()
        {
            return new XLAddress(Row, Col);
        }

        /// <summary>
        /// Lets a point be passed wherever an XLAddress is expected.
        /// </summary>
        public static implicit operator XLAddress(TXLPoint point)
        {
            return point.ToXLAddress();
        }
    }

    public struct TXLSize
    {
        public int Height;
        public int Width;

        /// <summary>
        /// Takes height first, matching the field order Height, Width.
        /// </summary>
        public TXLSize(int height, int width)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// True when either dimension is zero or negative, so a size shrunk below zero also counts
        /// as empty.
        /// </summary>
        public bool IsEmpty => Height <= 0 || Width <= 0;

        public static TXLSize Empty => new TXLSize(0, 0);
    }

    public struct TXLRect
    {
        /// <summary>
        /// A rectangle stored as its top-left corner plus height and width. Every operation returns
        /// a new value.
        /// </summary>
        public int Top;
        public int Left;
        public int Height;
        public int Width;

        public TXLRect(int top, int left, int height, int width)
        {
            Top = top;
            Left = left;
            Height = height;
            Width = width;
        }

        public TXLRect(TXLPoint topLeft, TXLSize size)
        {
            Top = topLeft.Row;
            Left = topLeft.Col;
            Height = size.Height;
            Width = size.Width;
        }

        public TXLRect(TXLPoint topLeft, TXLPoint bottomRight)
        {
            Top = topLeft.Row;
            Left = topLeft.Col;
            // The bottom-right point is treated as exclusive, so the size is the difference. For
            // example, (2,2) to (6,5) gives a height of 4 and a width of 3.
            Height = bottomRight.Row - topLeft.Row;
            Width = bottomRight.Col - topLeft.Col;
        }

        /// <summary>
        /// Bottom and Right are Top+Height and Left+Width, so they use the same convention
        /// as the point-pair constructor.
        /// </summary>
        public int Bottom => Top + Height;

        public int Right => Left + Width;

        public TXLPoint TopLeft => new TXLPoint(Top, Left);

        public TXLPoint BottomRight => new TXLPoint(Bottom, Right);

        public TXLSize Size => new TXLSize(Height, Width);

        public TXLRect Move(int rowOffset, int colOffset)
        {
            return new TXLRect(Top + rowOffset, Left + colOffset, Height, Width);
        }

        /// <summary>
        /// Deltas may be negative. A result with non-positive height or width reports IsEmpty.
        /// </summary>
        public TXLRect Resize(int dHeight, int dWidth)
        {
            return new TXLRect(Top, Left, Height + dHeight, Width + dWidth);
        }

        public bool IsEmpty => Height <= 0 || Width <= 0;

        public static TXLRect Empty => new TXLRect(0, 0, 0, 0);

        /// <summary>
        /// Passes Top, Left, Bottom and Right, with Bottom and Right computed from the size.
        /// </summary>
        public XLRange ToXLRange()
        {
            return new XLRange(Top, Left, Bottom, Right);
        }

        public static implicit operator XLRange(TXLRect rect)
        {
            return rect.ToXLRange();
        }
    }
}
