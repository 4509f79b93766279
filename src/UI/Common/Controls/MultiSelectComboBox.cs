using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace UI.Common.Controls
{
    /// <summary>
    /// A drop-down of check boxes, one per key of ItemsSource. Text is the checked keys joined by
    /// commas; setting Text checks the keys it names.
    /// </summary>
    public class MultiSelectComboBox : UserControl
    {
        private const string Separator = ",";
        private readonly ComboBox comboBox = new ComboBox { IsEditable = true, IsReadOnly = true };
        private IDictionary<string, object> itemsSource = new Dictionary<string, object>();
        private string text = string.Empty;

        public MultiSelectComboBox()
        {
            comboBox.DropDownClosed += (s, e) => FinishEditing();
            Content = comboBox;
        }

        public IDictionary<string, object> ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value ?? new Dictionary<string, object>();
                comboBox.Items.Clear();
                foreach (string key in itemsSource.Keys)
                {
                    comboBox.Items.Add(new CheckBox { Content = key, IsChecked = Names(text).Contains(key) });
                }
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? string.Empty;
                HashSet<string> names = Names(text);
                foreach (CheckBox box in comboBox.Items.OfType<CheckBox>())
                {
                    box.IsChecked = names.Contains(box.Content as string);
                }
                comboBox.Text = text;
            }
        }

        /// <summary>Takes the check boxes' state into Text.</summary>
        public void FinishEditing()
        {
            text = string.Join(Separator, comboBox.Items.OfType<CheckBox>().Where(b => b.IsChecked == true).Select(b => (string)b.Content));
            comboBox.Text = text;
        }

        public void UncheckAll()
        {
            foreach (CheckBox box in comboBox.Items.OfType<CheckBox>())
            {
                box.IsChecked = false;
            }
            FinishEditing();
        }

        private static HashSet<string> Names(string value)
        {
            return new HashSet<string>(value.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()));
        }
    }
}
