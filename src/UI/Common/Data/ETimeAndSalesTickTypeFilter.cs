namespace UI.Common.Data
{
    //ETSTF*
    public enum ETimeAndSalesTickTypeFilter { ETSTFAllData, ETSTFTrades, ETSTFTradesNoSettles, ETSTFBlocks, ETSTFQuotes, ETSTFBids, ETSTFAsks, ETSTFWaterfalls };
}
