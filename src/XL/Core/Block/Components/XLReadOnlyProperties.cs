/*
 * A property view over an existing Excel range. Each getter returns a value set on this object if
 * there is one, and otherwise reads the live range, so the values match the sheet unless they were
 * set locally. Setters still store values through the base class, but Apply always throws, so
 * stored values can be read back but never written to a range.
 */
using XL.Core.Block.Exceptions;
using XL.Core.Block.Interfaces;

namespace XL.Core.Block.Components
{
    public class XLReadOnlyProperties : XLProperties, IXLProperties
    {
        /// <summary>
        /// This can be null; the getters then return only values that were set locally.
        /// </summary>
        private readonly Range _range;

        public XLReadOnlyProperties(Range range)
        {
            _range = range;
        }

        public sealed override Microsoft.Office.Interop.Excel.XlHAlign? HorizontalAlignment
        {
            // If Center was set here, Center is returned even when the range itself is aligned
            // differently.
            get => base.HorizontalAlignment ?? _range?.HorizontalAlignment;

            set => base.HorizontalAlignment = value;
        }

        public sealed override bool? IsBold
        {
            get => base.IsBold ?? _range?.Font?.IsBold;

            set => base.IsBold = value;
        }

        public sealed override bool? IsItalic
        {
            get => base.IsItalic ?? _range?.Font?.IsItalic;

            set => base.IsItalic = value;
        }

        public sealed override bool? IsMerged
        {
            // The range's merge state is read only when nothing was set on this object.
            get => base.IsMerged ?? _range?.IsMerged;

            set => base.IsMerged = value;
        }

        public sealed override object NumberFormat
        {
            get => base.NumberFormat ?? _range?.NumberFormat;

            set => base.NumberFormat = value;
        }

        public sealed override object NumberFormatLocal
        {
            get => base.NumberFormatLocal ?? _range?.NumberFormatLocal;

            set => base.NumberFormatLocal = value;
        }

        public sealed override Microsoft.Office.Interop.Excel.XlUnderlineStyle? UnderlineStyle
        {
            get => base.UnderlineStyle ?? _range?.Font?.UnderlineStyle;

            set => base.UnderlineStyle = value;
        }

        public sealed override Microsoft.Office.Interop.Excel.XlVAlign? VerticalAlignment
        {
            get => base.VerticalAlignment ?? _range?.VerticalAlignment;

            set => base.VerticalAlignment = value;
        }

        #region Public API

        void IXLProperties.Apply(Range range)
        {
            // This explicit reimplementation takes the place of the base Apply for calls made
            // through IXLProperties.
            throw new NotSupportedException("ReadOnly properties are not able to be applied.");
        }

        #endregion
    }
}
