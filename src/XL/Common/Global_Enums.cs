/*
 * Refresh notification ids, one for each IXLRefreshHandler method, passed to DStdNotification
 * handlers.
 */
namespace XL.Common
{
  public delegate void DStdNotification(EStdNotifyID id);

  public enum EStdNotifyID
  {
    None,
    RefreshWorkbook,
    RefreshWorksheet,
    RefreshSelection,
    RefreshLiveQuoteBoards,
  }
}
