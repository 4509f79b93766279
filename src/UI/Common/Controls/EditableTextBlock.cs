using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace UI.Common.Controls
{
    /// <summary>
    /// The edit box of a name being renamed in place: Enter or leaving the box ends the edit, which
    /// is told to whoever listens on StopEditing.
    /// </summary>
    public class EditableTextBlock : TextBox
    {
        public static event Action StopEditing;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter)
                StopEditing?.Invoke();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            StopEditing?.Invoke();
        }
    }
}
