/*
 * Properties block whose Properties object is an XLReadOnlyProperties built over the block's range
 * during construction. Commit and Clear throw the library NotSupportedException; Fill and the
 * test-record commit, which does nothing, come unchanged from the base.
 */
using Excel = Microsoft.Office.Interop.Excel;
using XL.Core.Block.Components;
using XL.Core.Block.Exceptions;
using XL.Core.Block.Interfaces;
using CU.Core.Test;

namespace XL.Core.Block
{
    public class XLReadOnlyPropertiesBlock : XLPropertiesBlock
    {
        public XLReadOnlyPropertiesBlock(BlockSize size, CellAddress cell, string worksheetName, string workbookName) 
            : this((Excel.Application)null, size, cell, worksheetName, workbookName)
        {
        }

        /// <summary>
        /// Null properties go to the base because the read-only wrapper needs GetRange, which is
        /// only usable once the base is constructed.
        /// </summary>
        public XLReadOnlyPropertiesBlock(
            Excel.Application activeApplication, 
            BlockSize size, 
            CellAddress cell = null, 
            string worksheetName = null, 
            string workbookName = null)
            : base(null, activeApplication, size, cell, worksheetName, workbookName)
        {
            // Created once from the range resolved now; this class does not rebuild it later.
            Properties = new XLReadOnlyProperties(GetRange());
        }

        public XLReadOnlyPropertiesBlock(XLContext xlContext, BlockSize size, CellAddress cell = null, string worksheetName = null, string workbookName = null) 
            : base(null, xlContext, size, cell, worksheetName, workbookName)
        {
            // Same as the Application overload, resolving the range through the given context.
            Properties = new XLReadOnlyProperties(GetRange());
        }

        protected internal override void Commit(Range range)
        {
            throw new NotSupportedException("ReadOnly block is not able to update excel properties.");
        }

        protected internal override void Clear(Range range)
        {
            throw new NotSupportedException("ReadOnly block is not able to clear excel properties.");
        }
    }
}
