/*
 * Read-only values block fixed to a single cell: every constructor passes a 1x1 size to the
 * read-only block together with the given address, worksheet and workbook names.
 */
using Excel = Microsoft.Office.Interop.Excel;

namespace XL.Core.Block
{
    public class XLReadOnlyCell : XLReadOnlyBlock
    {
        /// <summary>
        /// Uses no Application or context; the base ends up with a null Application.
        /// </summary>
        public XLReadOnlyCell(CellAddress cell, string worksheetName, string workbookName)
            : base(new BlockSize(1, 1), cell, worksheetName, workbookName)
        {
        }

        public XLReadOnlyCell(Excel.Application activeApplication, CellAddress cell = null, string worksheetName = null, string workbookName = null) 
            : base(activeApplication, new BlockSize(1, 1), cell, worksheetName, workbookName)
        {
        }

        public XLReadOnlyCell(XLContext xlContext, CellAddress cell = null, string worksheetName = null, string workbookName = null) 
            : base(xlContext, new BlockSize(1, 1), cell, worksheetName, workbookName)
        {
        }
    }
}
