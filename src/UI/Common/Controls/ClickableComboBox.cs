using System.Windows.Controls;
using System.Windows.Input;

namespace UI.Common.Controls
{
    /// <summary>
    /// A drop-down list that opens wherever it is clicked, not only on its arrow. The windows reach
    /// the list itself through ComboBox.
    /// </summary>
    public class ClickableComboBox : UserControl
    {
        public ClickableComboBox()
        {
            ComboBox = new ComboBox();
            ComboBox.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            Content = ComboBox;
        }

        public ComboBox ComboBox { get; }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ComboBox.IsEnabled && !ComboBox.IsDropDownOpen)
            {
                ComboBox.IsDropDownOpen = true;
                e.Handled = true;
            }
        }
    }
}
