/*
 * Builds a one-row block of header values from a string array, one string per column from left to
 * right. Every public constructor turns the strings into cells with CreateValues and hands them,
 * with whatever placement was given (a cell, a range, an application or an XLContext), to the
 * matching XLValuesBlock constructor. The base class then decides where the row lands.
 */
namespace XL.Core.Block.CommonBuildingBlocks
{
    using XL.Core.Block.Components;
    using XL.Core.Block.Interfaces;

    using Excel = Microsoft.Office.Interop.Excel;

    public class HorizontalHeaderBuilder : XLValuesBlock
    {
        public HorizontalHeaderBuilder(
            string[] values,
            CellAddress cell,
            string worksheetName,
            string workbookName)
            : base(CreateValues(values), cell, worksheetName, workbookName)
        {
        }

        public HorizontalHeaderBuilder(
            string[] values,
            Excel.Application activeApplication,
            CellAddress cell = null,
            string worksheetName = null,
            string workbookName = null)
            : base(CreateValues(values), activeApplication, cell, worksheetName, workbookName)
        {
        }

        public HorizontalHeaderBuilder(
            string[] values,
            XLContext xlContext,
            CellAddress cell = null,
            string worksheetName = null,
            string workbookName = null)
            : base(CreateValues(values), xlContext, cell, worksheetName, workbookName)
        {
        }

        public HorizontalHeaderBuilder(
            string[] values,
            Excel.Application activeApplication,
            CellRange range,
            string worksheetName = null,
            string workbookName = null)
            : base(CreateValues(values), activeApplication, range, worksheetName, workbookName)
        {
        }

        public HorizontalHeaderBuilder(
            string[] values,
            XLContext xlContext,
            CellRange range,
            string worksheetName = null,
            string workbookName = null)
            : base(CreateValues(values), xlContext, range, worksheetName, workbookName)
        {
        }

        /// <summary>
        /// Takes its position and context from an already built BlockHeader instead of separate
        /// placement arguments.
        /// </summary>
        protected internal HorizontalHeaderBuilder(BlockHeader header, string[] values)
            : base(header, CreateValues(values))
        {
        }

        /// <summary>
        /// Makes a grid that is 1 row by N columns. For example, {"Id", "Name", "Qty"} gives
        /// cells[0,0] = "Id", cells[0,1] = "Name" and cells[0,2] = "Qty". An empty array gives a 1
        /// x 0 grid, and a null array throws when values.Length is read. Each string is wrapped in
        /// an XLValue as it is, so a null entry leaves its cell blank.
        /// </summary>
        private static IXLCell[,] CreateValues(string[] values)
        {
            var cells = new XLValue[1, values.Length];

            for (var i = 0; i < values.Length; i++)
            {
                cells[0, i] = new XLValue(values[i]);
            }

            return cells;
        }
    }
}
