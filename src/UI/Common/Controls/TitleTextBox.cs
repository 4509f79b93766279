/*
 * A TextBox that removes double quotes as they appear, warns with a message box and puts the caret
 * where the first quote was.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace UI.Common.Controls
{
    public class TitleTextBox : TextBox
    {
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            if (this.Text.Contains('\"'))
            {
                int caretIndex = this.Text.IndexOf('\"');
                var msgBox = MessageBox.Show("Quotation Marks cannot be part of the title.", "Error in Title", MessageBoxButton.OK, MessageBoxImage.Hand);
                // Assigning Text re-enters OnTextChanged, but with no quote left the warning is
                // not repeated.
                this.Text = this.Text.Replace("\"", string.Empty);
                this.CaretIndex = caretIndex;
            }

            e.Handled = true;
        }

    }
}
