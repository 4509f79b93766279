namespace XL.Common
{
  public interface IXLRefreshHandler
  {
    /// <summary>
    /// Recalculates values in the workbook from which function was called.
    /// </summary>
    void RefreshWorkbook();

    /// <summary>
    /// Recalculates values in the worksheet from which function was called.
    /// </summary>
    void RefreshWorksheet();

    /// <summary>
    /// Recalculates values in the selected cells.
    /// </summary>
    void RefreshSelection();

    /// <summary>
    /// Recalculates values in the live quote boards in the specified workbook.
    /// Workbook is set by name, when not specified (NULL) workbook from which function was called is used.
    /// Note: workbook name is case insensitive.
    /// </summary>
    void RefreshLiveQuoteBoards(string workbook = null);
  }
}
