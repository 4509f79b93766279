/*
 * Block that pairs a values part and a properties part, both built on the header this block gets
 * from its base class, so they share workbook, worksheet, address and size. Commit, Fill, Clear
 * and Transpose forward to the values part first and then the properties part, skipping a part
 * that was not supplied. The interface indexer and Properties accessor return null for a missing
 * part, and the implicit conversions hand out the parts themselves.
 */
using CU.Core.Test;
using Excel = Microsoft.Office.Interop.Excel;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;

namespace XL.Core.Block
{

    public class XLBlock : BaseBlock, IXLValuesBlock, IXLPropertiesBlock
    {
        /// <summary>
        /// Null when no properties were passed to the constructor.
        /// </summary>
        private readonly XLPropertiesBlock _propertiesBlock;
        /// <summary>
        /// Null when no values were passed to the constructor.
        /// </summary>
        private readonly XLValuesBlock _valuesBlock;

        #region Constructors

        /// <summary>
        /// Without an Application or context, delegates with a null Application; the cast picks the
        /// Application overload over the XLContext one.
        /// </summary>
        public XLBlock(
            IXLCell[,] values,
            IXLProperties properties,
            CellAddress cell,
            string worksheetName,
            string workbookName,
            BlockSize size = null)
            : this(values, properties, (Excel.Application)null, cell,
                  worksheetName, workbookName, size)
        {

        }

        /// <summary>
        /// When no size is given it is taken from the values array: a 4x3 array gives BlockSize(4,
        /// 3); with neither size nor values the base receives a null size.
        /// </summary>
        public XLBlock(
            IXLCell[,] values,
            IXLProperties properties,            
            Excel.Application activeApplication,
            CellAddress cell = null,
            string worksheetName = null,
            string workbookName = null,
            BlockSize size = null)
            : base(
                  workbookName,
                  worksheetName,
                  cell,
                  size ?? (values != null
                              ? new BlockSize(values.GetLength(0), values.GetLength(1))
                              : null),
                  activeApplication)
        {
            // Built after the base constructor so Header already exists and both parts point at
            // it.
            _valuesBlock = values != null ? new XLValuesBlock(Header, values) : null;
            _propertiesBlock = properties != null ? new XLPropertiesBlock(Header, properties) : null;

        }

        /// <summary>
        /// Same as the Application overload but binds the block to an existing XLContext.
        /// </summary>
        public XLBlock(
            IXLCell[,] values,
            IXLProperties properties,
            XLContext xlContext,
            CellAddress cell = null,
            string worksheetName = null,
            string workbookName = null,
            BlockSize size = null)
            : base(
                  workbookName,
                  worksheetName,
                  cell,
                  size ?? (values != null
                              ? new BlockSize(values.GetLength(0), values.GetLength(1))
                              : null),
                  xlContext)
        {
            _valuesBlock = values != null ? new XLValuesBlock(Header, values) : null;
            _propertiesBlock = properties != null ? new XLPropertiesBlock(Header, properties) : null;

        }

        /// <summary>
        /// Reuses a header from the caller, so no size is derived from the values here.
        /// </summary>
        protected XLBlock(BlockHeader header, IXLCell[,] values, IXLProperties properties) : base(header)
        {
            _valuesBlock = values != null ? new XLValuesBlock(header, values) : null;
            _propertiesBlock = properties != null ? new XLPropertiesBlock(header, properties) : null;
        }

        #endregion

        #region Interface Accessors

        /// <summary>
        /// Explicit implementation, so reaching it needs a reference typed as IXLValuesBlock.
        /// </summary>
        IXLCell IXLValuesBlock.this[int row, int col]
        {
            get { return _valuesBlock?[row, col]; }
        }

        IXLProperties IXLPropertiesBlock.Properties
        {
            get { return _propertiesBlock?.Properties; }
        }

        #endregion

        #region Commit/Fill

        /// <summary>
        /// Values go first: the values commit unmerges the range, so any merge state the properties
        /// apply afterwards is not undone by that unmerge.
        /// </summary>
        protected internal override void Commit(Range range)
        {
            _valuesBlock?.Commit(range);
            _propertiesBlock?.Commit(range);
        }

        /// <summary>
        /// The properties part ignores test records, so only values reach the record.
        /// </summary>
        protected internal override void Commit(TestResultRecord result)
        {
            _valuesBlock?.Commit(result);
            _propertiesBlock?.Commit(result);
        }

        /// <summary>
        /// Reads values and formatting from the same range into whichever parts are present.
        /// </summary>
        protected internal override void Fill(Range range)
        {
            _valuesBlock?.Fill(range);
            _propertiesBlock?.Fill(range);
        }

        #endregion
        
        #region Clear

        /// <summary>
        /// The values clear empties the range and the properties clear resets formatting; missing
        /// parts are skipped.
        /// </summary>
        protected internal override void Clear(Range range)
        {
            _valuesBlock?.Clear(range);
            _propertiesBlock?.Clear(range);
        }
        
        #endregion

        #region Transpose
        
        /// <summary>
        /// Flips the orientation of each present part.
        /// </summary>
        public override void Transpose()
        {
            _valuesBlock?.Transpose();
            _propertiesBlock?.Transpose();
        }

        #endregion

        #region Operators
        
        /// <summary>
        /// Return the stored part, null when it was not supplied.
        /// </summary>
        public static implicit operator XLPropertiesBlock(XLBlock xlBlock) => xlBlock._propertiesBlock;
        public static implicit operator XLValuesBlock(XLBlock xlBlock) => xlBlock._valuesBlock;
        #endregion
    }
}
