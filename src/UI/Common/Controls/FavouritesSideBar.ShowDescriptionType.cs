namespace UI.Common.Controls
{
    public partial class FavouritesSideBar
    {
        /// <summary>The values of ShowDescriptionMode: the symbol alone, or with its description.</summary>
        public static class ShowDescriptionType
        {
            public const int SymbolOnly = 1;
            public const int FullDescription = 2;
        }
    }
}
