using System;
using UI.Common.Data;
using UI.Core;

namespace UI.Common.Interfaces
{
    /// <summary>The names chosen in a side bar or manager (double click, add).</summary>
    public class SelectedItemEventArgs : EventArgs
    {
        public ICoreNameList SelectedItem { get; set; }
    }

    /// <summary>The favourites side bar's content after a change.</summary>
    public class DataChangedEventArgs : EventArgs
    {
        public FavouritesSideBarModel Model { get; set; }
    }

    /// <summary>The favourites side bar's expansion state after a change.</summary>
    public class UiStateChangedEventArgs : EventArgs
    {
        public bool IsExpanded { get; set; }
        public string[] ExpandedCategories { get; set; } = new string[0];
    }
}
