/*
 * Cell location given as workbook, worksheet and cell address strings.
 */
namespace XL.Common.Interfaces
{
  public interface IXLPosition
  {
    string Workbook { get; }
    string Worksheet { get; }
    string Cell { get; }
  }
}
