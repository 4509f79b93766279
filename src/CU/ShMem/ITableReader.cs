/*
 * Read-only table access where columns are found by index or name and cells by row index plus
 * column index or name; HeaderColumnCount is separate from ColumnCount.
 */
namespace CU.ShMem
{
    public interface ITableReader
    {
        int ColumnCount { get; }

        int HeaderColumnCount { get; }

        int RowCount { get; }

        int IndexOfColumnName(string columnName);

        string GetColumnNameAt(int colIndex);
        FlatType GetColumnTypeAt(int colIndex);

        TVarView GetCellAt(int rowIndex, int colIndex);

        TVarView GetCell(int rowIndex, string colName);
    }
}
