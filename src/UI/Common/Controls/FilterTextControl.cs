using System.Windows;
using System.Windows.Controls;

namespace UI.Common.Controls
{
    /// <summary>
    /// A filter box with Filter and Clear buttons: FilterClicked carries the text, FilterCanceled
    /// follows a clear.
    /// </summary>
    public class FilterTextControl : UserControl
    {
        internal readonly TextBox tbFilter = new TextBox { MinWidth = 120 };

        public FilterTextControl()
        {
            var filterButton = new Button { Content = "Filter", Margin = new Thickness(4, 0, 0, 0) };
            var clearButton = new Button { Content = "Clear", Margin = new Thickness(4, 0, 0, 0) };
            filterButton.Click += (s, e) => DoFilter();
            clearButton.Click += (s, e) => CancelFilter();

            var panel = new DockPanel { LastChildFill = true };
            DockPanel.SetDock(clearButton, Dock.Right);
            DockPanel.SetDock(filterButton, Dock.Right);
            panel.Children.Add(clearButton);
            panel.Children.Add(filterButton);
            panel.Children.Add(tbFilter);
            Content = panel;
            GotFocus += (s, e) => { if (!tbFilter.IsKeyboardFocusWithin) tbFilter.Focus(); };
        }

        public event FilterClickedEventHandler FilterClicked;

        public event FilterCanceledEventHandler FilterCanceled;

        public string FilterText => tbFilter.Text;

        public void DoFilter()
        {
            FilterClicked?.Invoke(this, tbFilter.Text);
        }

        public void CancelFilter()
        {
            tbFilter.Text = string.Empty;
            FilterCanceled?.Invoke(this);
        }
    }
}
