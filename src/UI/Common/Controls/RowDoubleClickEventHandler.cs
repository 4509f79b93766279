/*
 * Callback signature for a row double-click, carrying its data in RowDoubleClickEventArgs.
 */
using UI.Common.Data.EventArgs;

namespace UI.Common.Controls
{
    public delegate void RowDoubleClickEventHandler(object sender, RowDoubleClickEventArgs e);
}
