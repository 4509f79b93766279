/*
 * Block that carries cell formatting: italic, bold, underline, number formats, horizontal and
 * vertical alignment, and merge state. Commit hands the held properties to Apply for the target
 * range, Fill copies each of these values from a range, and Clear resets the range to default
 * formatting. Test result records receive nothing, so only values blocks feed them.
 */
using CU.Core.Test;
using Excel = Microsoft.Office.Interop.Excel;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;

namespace XL.Core.Block
{

    public class XLPropertiesBlock : BaseBlock, IXLPropertiesBlock
    {
        /// <summary>
        /// Volatile so a write from one thread is seen by reads on another; replaced by Fill and by
        /// subclasses through the protected setter.
        /// </summary>
        private volatile IXLProperties _properties;

        #region Properties

        public IXLProperties Properties
        {
            get { return _properties; }
            // Protected so derived blocks such as the read-only variant can replace the object
            // after base construction.
            protected set { _properties = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Delegates with a null Application; the cast picks that overload over the XLContext one.
        /// </summary>
        public XLPropertiesBlock(
            IXLProperties properties,
            BlockSize size,
            CellAddress cell,
            string worksheetName,
            string workbookName)
            : this(properties, (Excel.Application)null, size, cell,
                  worksheetName, workbookName)
        {

        }

        /// <summary>
        /// Size is required here since formatting has no array to derive a shape from.
        /// </summary>
        public XLPropertiesBlock(
            IXLProperties properties,
            Excel.Application activeApplication,            
            BlockSize size,
            CellAddress cell = null,
            string worksheetName = null,
            string workbookName = null)
            : base(workbookName, worksheetName, cell, size, activeApplication)
        {
            _properties = properties;

        }

        public XLPropertiesBlock(
            IXLProperties properties,
            XLContext xlContext,
            BlockSize size,
            CellAddress cell = null,
            string worksheetName = null,
            string workbookName = null)
            : base(workbookName, worksheetName, cell, size, xlContext)
        {
            _properties = properties;

        }

        /// <summary>
        /// Lets a combined block build this part on its own header.
        /// </summary>
        protected internal XLPropertiesBlock(BlockHeader header, IXLProperties properties) : base(header)
        {
            _properties = properties;
        }

        #endregion

        #region Commit/Fill

        /// <summary>
        /// The transfer of formatting to the range is done by the properties object itself.
        /// </summary>
        protected internal override void Commit(Range range)
        {
            _properties.Apply(range);
        }

        protected internal override void Commit(TestResultRecord result) { /*Doesn't commit properties*/ }


        /// <summary>
        /// Unlike Commit, Fill needs no prior properties; it creates an XLProperties on the first
        /// call and overwrites its fields on later ones.
        /// </summary>
        protected internal override void Fill(Range range)
        {
            if (_properties == null)
            {
                _properties = new XLProperties();
            }

            // Font flags, number formats, alignment and merge state are read from the range as a
            // whole.
            _properties.IsItalic = range.Font.IsItalic;
            _properties.IsBold = range.Font.IsBold;
            _properties.UnderlineStyle = range.Font.UnderlineStyle;

            _properties.NumberFormat = range.NumberFormat;
            _properties.NumberFormatLocal = range.NumberFormatLocal;

            _properties.HorizontalAlignment = range.HorizontalAlignment;
            _properties.VerticalAlignment = range.VerticalAlignment;
            _properties.IsMerged = range.IsMerged;
        }
        

        #endregion

        #region Clear

        /// <summary>
        /// Clear resets formatting to the spreadsheet default styles and null number formats, and unmerges only
        /// when the range is merged.
        /// </summary>
        protected internal override void Clear(Range range)
        {
            range.Font.IsItalic = false;
            range.Font.IsBold = false;
            range.Font.UnderlineStyle = Excel.XlUnderlineStyle.xlUnderlineStyleNone;
            range.NumberFormat = null;
            range.NumberFormatLocal = null;
            range.HorizontalAlignment = Excel.XlHAlign.xlHAlignGeneral;
            range.VerticalAlignment = Excel.XlVAlign.xlVAlignBottom;
            if (range.IsMerged)
                range.UnMerge();

        }

        #endregion

    }
}
