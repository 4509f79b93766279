/*
 * Describes a side bar view that raises standard EventHandler events for item double-clicks, data
 * changes and UI state changes.
 */
using System;

namespace UI.Common.Interfaces
{
    public interface IFavouriteSideBarView
    {
        event EventHandler<SelectedItemEventArgs> SelectedItemDoubleClick;
        event EventHandler<DataChangedEventArgs> DataChanged;
        event EventHandler<UiStateChangedEventArgs> UiStateChanged;
    }
}
