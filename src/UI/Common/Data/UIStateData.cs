/*
 * Groups the favourites side-bar UI state for fields and for symbols, each created up front.
 */
namespace UI.Common.Data
{
    public class UIStateData
    {
        public FavouriteSideBarUiState FieldSideBarUIState { get; set; } = new FavouriteSideBarUiState();
        public FavouriteSideBarUiState SymbolSideBarUIState { get; set; } = new FavouriteSideBarUiState();
    }
}
