/*
 * Builds a one-column block of header values from a string array, one string per row from top to
 * bottom. It mirrors the horizontal builder: each public constructor turns the strings into cells
 * with CreateValues and passes them, with the placement it received (a cell, a range, an
 * application or an XLContext), to the matching XLValuesBlock constructor. The base class handles
 * where the column is drawn.
 */
namespace XL.Core.Block.CommonBuildingBlocks
{
    using XL.Core.Block.Components;
    using XL.Core.Block.Interfaces;

    using Excel = Microsoft.Office.Interop.Excel;

    public class VerticalHeaderBuilder : XLValuesBlock
    {
        public VerticalHeaderBuilder(
            string[] values,
            CellAddress cell,
            string worksheetName,
            string workbookName)
            : base(CreateValues(values), cell, worksheetName, workbookName)
        {
        }

        public VerticalHeaderBuilder(
            string[] values,
            Excel.Application activeApplication,
            CellAddress cell = null,
            string worksheetName = null,
            string workbookName = null)
            : base(CreateValues(values), activeApplication, cell, worksheetName, workbookName)
        {
        }

        public VerticalHeaderBuilder(
            string[] values,
            XLContext xlContext,
            CellAddress cell = null,
            string worksheetName = null,
            string workbookName = null)
            : base(CreateValues(values), xlContext, cell, worksheetName, workbookName)
        {
        }

        public VerticalHeaderBuilder(
            string[] values,
            Excel.Application activeApplication,
            CellRange range,
            string worksheetName = null,
            string workbookName = null)
            : base(CreateValues(values), activeApplication, range, worksheetName, workbookName)
        {
        }

        public VerticalHeaderBuilder(
            string[] values,
            XLContext xlContext,
            CellRange range,
            string worksheetName = null,
            string workbookName = null)
            : base(CreateValues(values), xlContext, range, worksheetName, workbookName)
        {
        }

        /// <summary>
        /// Reuses an existing BlockHeader for position and context, so only the values are new.
        /// </summary>
        protected internal VerticalHeaderBuilder(BlockHeader header, string[] values)
            : base(header, CreateValues(values))
        {
        }

        /// <summary>
        /// Makes a grid that is N rows by 1 column. For example, {"Jan", "Feb"} gives cells[0,0] =
        /// "Jan" and cells[1,0] = "Feb". An empty array gives a 0 x 1 grid, and a null array throws
        /// at values.Length. A null entry becomes an XLValue holding null, which leaves that cell
        /// blank.
        /// </summary>
        private static IXLCell[,] CreateValues(string[] values)
        {
            var cells = new XLValue[values.Length, 1];

            for (var i = 0; i < values.Length; i++)
            {
                cells[i, 0] = new XLValue(values[i]);
            }

            return cells;
        }
    }
}
