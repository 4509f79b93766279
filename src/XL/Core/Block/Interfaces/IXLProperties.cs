/*
 * Object model: https://docs.microsoft.com/en-us/dotnet/api/microsoft.office.interop.excel.range.?#properties
 * Style enums: https://docs.microsoft.com/en-us/dotnet/api/microsoft.office.interop.excel.xlvalign?view=excel-pia#fields
 */

using Excel = Microsoft.Office.Interop.Excel;

namespace XL.Core.Block.Interfaces
{
    public interface IXLProperties
    {
        bool? IsItalic { get; set; }

        bool? IsBold { get; set; }

        Excel.XlUnderlineStyle? UnderlineStyle { get; set; }

        /// <summary>
        /// Gets or sets a <strong>String</strong> value indicating the format code for the object.
        /// </summary>
        /// <remarks>
        /// The value of this property is expressed in English, regardless of the language version of Excel that the macro runs under.
        /// To use localized strings, set the <see cref="NumberFormatLocal"/> property.
        /// </remarks>
        object NumberFormat { get; set; }

        /// <summary>
        /// Gets or sets a <strong>Object</strong> value that represents the format code for the object as a string in the language of the macro.
        /// </summary>
        object NumberFormatLocal { get; set; }

        Excel.XlHAlign? HorizontalAlignment { get; set; }

        Excel.XlVAlign? VerticalAlignment { get; set; }

        bool? IsMerged { get; set; }

        /// <summary>
        /// Writes every set property into the range; the read-only variant throws.
        /// </summary>
        void Apply(Range range);
    }
}
