using System.Windows;
using System.Windows.Controls;

namespace UI.BondAnalytics
{
    /// <summary>
    /// Attached drag state of a list view item: whether it is the item being dragged, and whether the
    /// drag cursor is over it (styles can trigger on either).
    /// </summary>
    public static class ListViewItemDragState
    {
        public static readonly DependencyProperty IsBeingDraggedProperty =
            DependencyProperty.RegisterAttached("IsBeingDragged", typeof(bool), typeof(ListViewItemDragState),
                new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsUnderDragCursorProperty =
            DependencyProperty.RegisterAttached("IsUnderDragCursor", typeof(bool), typeof(ListViewItemDragState),
                new FrameworkPropertyMetadata(false));

        public static bool GetIsBeingDragged(ListViewItem item) => (bool)item.GetValue(IsBeingDraggedProperty);

        public static void SetIsBeingDragged(ListViewItem item, bool value) => item.SetValue(IsBeingDraggedProperty, value);

        public static bool GetIsUnderDragCursor(ListViewItem item) => (bool)item.GetValue(IsUnderDragCursorProperty);

        public static void SetIsUnderDragCursor(ListViewItem item, bool value) => item.SetValue(IsUnderDragCursorProperty, value);
    }
}
