/*
 * Workbook, worksheet and cell address, with value equality for use as a dictionary key.
 */
using XL.Common.Interfaces;

namespace XL.Common.Params
{
  public class XLPosition : IXLPosition
  {
    public string Workbook { get; set; }
    public string Worksheet { get; set; }
    public string Cell { get; set; }

    /// <summary>
    /// Ordinal, case-sensitive match of all three parts; a null part equals only null.
    /// </summary>
    public override bool Equals(object obj)
    {
      var p = obj as XLPosition;
      if(p == null) return false;

      return (string.Equals(Workbook, p.Workbook) &&
        string.Equals(Worksheet, p.Worksheet) &&
        string.Equals(Cell, p.Cell));
    }

    public override int GetHashCode()
    {
      // XOR of the three string hashes, with null counted as zero.
      return (Workbook?.GetHashCode() ?? 0) ^
        (Worksheet?.GetHashCode() ?? 0) ^
        (Cell?.GetHashCode() ?? 0);
    }
  }
}
