/*
 * Read-only formatting view of one cell: each constructor fixes the size at 1x1 and passes it,
 * with the address and names, to the read-only properties block, which builds its properties over
 * that range at construction.
 */
using Excel = Microsoft.Office.Interop.Excel;

namespace XL.Core.Block
{
    public class XLReadOnlyCellProperties : XLReadOnlyPropertiesBlock
    {
        /// <summary>
        /// Without an Application or context the base uses a null Application.
        /// </summary>
        public XLReadOnlyCellProperties(CellAddress cell, string worksheetName, string workbookName)
            : base(new BlockSize(1, 1), cell, worksheetName, workbookName)
        {

        }
        
        public XLReadOnlyCellProperties(Excel.Application activeApplication, CellAddress cell = null, string worksheetName = null, string workbookName = null) 
            : base(activeApplication, new BlockSize(1, 1), cell, worksheetName, workbookName)
        {

        }

        public XLReadOnlyCellProperties(XLContext xlContext, CellAddress cell = null, string worksheetName = null, string workbookName = null)
            : base(xlContext, new BlockSize(1, 1), cell, worksheetName, workbookName)
        {

        }
    }
}
