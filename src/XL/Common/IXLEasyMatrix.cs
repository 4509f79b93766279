/*
 * Read-only grid of NRows by NCols values, read cell by cell.
 */
namespace XL.Common
{
  public interface IXLEasyMatrix
  {
    int NRows { get; }
    int NCols { get; }

    object GetObjItemAt(int rowIndex, int colIndex);
  }
}
