
/*
 * Wraps the item picked by a row double-click. The constructor leaves OriginalSender null, and
 * only subclasses can set it.
 */
namespace UI.Common.Data.EventArgs
{
    public class RowDoubleClickEventArgs
    {
        public RowDoubleClickEventArgs(RepositoryItem selectedItem)
        {
            this.SelectedItem = selectedItem;
        }

        public RepositoryItem SelectedItem { get; protected set; }

        public object OriginalSender { get; protected set; }
    }
}
