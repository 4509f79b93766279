namespace XL.Common
{
    /// <summary>
    /// Passes the refresh requests of worksheet functions and topics on to the handler the ribbon
    /// registers; without a registered handler a request does nothing.
    /// </summary>
    public static class XLRefresh
    {
        private static IXLRefreshHandler ourHandler;

        public static void SetRefreshHandlers(IXLRefreshHandler handler)
        {
            ourHandler = handler;
        }

        public static void FireRefreshWorkbook() => ourHandler?.RefreshWorkbook();

        public static void FireRefreshWorksheet() => ourHandler?.RefreshWorksheet();

        public static void FireRefreshSelection() => ourHandler?.RefreshSelection();

        public static void FireRefreshLiveQuoteBoards() => ourHandler?.RefreshLiveQuoteBoards();
    }
}
