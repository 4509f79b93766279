using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace UI.Common.Controls
{
    /// <summary>
    /// Interaction logic for PriceFieldButton.xaml
    /// </summary>
    public partial class PriceFieldButton : UserControl
    {
        /// <summary>
        /// The popup currently shown, or null. Only one popup exists at a time; the click handler
        /// and ShowPopup both check it.
        /// </summary>
        private Popup runningPopup;

        public string ButtonContent
        {
            get => (string)GetValue(ButtonContentProperty);
            set => SetValue(ButtonContentProperty, value);
        }

        /// <summary>
        /// Registered as a dependency property so the XAML can bind the button's content to it by
        /// element name.
        /// </summary>
        public static readonly DependencyProperty ButtonContentProperty =
            DependencyProperty.Register("ButtonContent", typeof(string), typeof(PriceFieldButton));

        public PriceFieldButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows an popup window and sets it's child to the control/>
        /// </summary>
        /// <param name="control">Popup window's child</param>
        /// <param name="caller">Element on which the popup window will be shown on</param>
        /// <param name="staysOpen">If staysOpen is true, the popup stays open even if the user clicks outside the popup - <see cref="System.Windows.Controls.Primitives.Popup.StaysOpen"/></param>
        private void ShowPopup(UserControl control, FrameworkElement caller, bool staysOpen = false)
        {
            // A call while a popup is already open does nothing, so the first control stays shown.
            if (runningPopup == null)
            {
                Popup popup = new Popup()
                {
                    Child = control,
                    PlacementTarget = caller,
                    Placement = PlacementMode.Bottom,
                    StaysOpen = staysOpen,
                    AllowsTransparency = true
                };
                // Closed clears runningPopup when the popup closes without ClosePopup, e.g. on an
                // outside click when StaysOpen is false, so the button can open it again.
                popup.Closed += Popup_Closed;
                popup.KeyDown += Popup_KeyDown;
                popup.IsOpen = true;
                runningPopup = popup;
            }
        }

        private void ClosePopup()
        {
            if (runningPopup != null)
            {
                runningPopup.Child = null;
                runningPopup.IsOpen = false;
            }

            // Cleared even when no popup was open, so the field is always null after this call.
            runningPopup = null;
        }

        private void Popup_Closed(object sender, System.EventArgs e)
        {
            runningPopup = null;
        }

        private void Popup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Marked handled so Escape does not bubble further up.
                e.Handled = true;
                ClosePopup();
            }
        }

        /// <summary>
        /// Events when price field selection button is clicked
        /// </summary>
        /// <param name="sender">Represents the button on the main window</param>
        /// <param name="e"></param>
        private void BtnOptionsPrice_Click(object sender, RoutedEventArgs e)
        {
            if (runningPopup == null)
            {
                OpenOptionsPricePopup(sender as FrameworkElement);
            }
        }

        /// <summary>
        /// Shows the lookup UserControl for Quote Price choice
        /// </summary>
        /// <param name="caller">Represents the button on the main window</param>
        private void OpenOptionsPricePopup(FrameworkElement caller)
        {
            // The selector starts at the button's rendered width so the short list lines up under
            // the button.
            var choicesSelector = new PriceFieldSelector(btnOptionsPrice.ActualWidth);
            ShowPopup(choicesSelector, caller);
            choicesSelector.ItemSelected += OptionsPrice_ItemSelected;
        }

        private void OptionsPrice_ItemSelected(object sender, System.EventArgs e)
        {
            // The sender is the selector created in OpenOptionsPricePopup.
            btnOptionsPrice.Content = (sender as PriceFieldSelector).Result;
        }
    }
}
