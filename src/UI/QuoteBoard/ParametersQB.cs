using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;

namespace UI.QuoteBoard
{
    /// <summary>
    /// The quote board's output settings: title, snapshot, number format, sort field and strategy
    /// filter. Sort offers the display names of Fields and keeps the chosen field's id.
    /// </summary>
    public class ParametersQB : UserControl
    {
        private readonly TextBox tbTitle = new TextBox();
        private readonly CheckBox cbSnapshot = new CheckBox { Content = "Snapshot" };
        private readonly CheckBox cbFormatNumbers = new CheckBox { Content = "Format numbers" };
        private readonly IntegerUpDown iudDecimalPlaces = new IntegerUpDown { Minimum = 0, Maximum = 10 };
        private readonly ComboBox cbSortOrder = new ComboBox { DisplayMemberPath = "Key", SelectedValuePath = "Value" };
        private readonly TextBox tbStrategies = new TextBox();
        private IDictionary<string, string> fields = new Dictionary<string, string>();

        public ParametersQB()
        {
            var btnReset = new Button { Content = "Reset Default", HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 6, 0, 0) };
            btnReset.Click += (s, e) => ResetDefault?.Invoke(s, e);
            cbFormatNumbers.Checked += (s, e) => iudDecimalPlaces.IsEnabled = true;
            cbFormatNumbers.Unchecked += (s, e) => iudDecimalPlaces.IsEnabled = false;

            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = "Title:" });
            panel.Children.Add(tbTitle);
            panel.Children.Add(cbSnapshot);
            panel.Children.Add(cbFormatNumbers);
            panel.Children.Add(new TextBlock { Text = "Decimal places:" });
            panel.Children.Add(iudDecimalPlaces);
            panel.Children.Add(new TextBlock { Text = "Sort by:" });
            panel.Children.Add(cbSortOrder);
            panel.Children.Add(new TextBlock { Text = "Strategies (comma separated):" });
            panel.Children.Add(tbStrategies);
            panel.Children.Add(btnReset);
            Content = panel;
        }

        public event Action<object, RoutedEventArgs> ResetDefault;

        public string Title
        {
            get { return tbTitle.Text.Trim(); }
            set { tbTitle.Text = value; }
        }

        public bool Snapshot
        {
            get { return cbSnapshot.IsChecked == true; }
            set { cbSnapshot.IsChecked = value; }
        }

        public bool FormatNumbers
        {
            get { return cbFormatNumbers.IsChecked == true; }
            set { cbFormatNumbers.IsChecked = value; iudDecimalPlaces.IsEnabled = value; }
        }

        public int? DecimalPlaces
        {
            get { return iudDecimalPlaces.Value; }
            set { iudDecimalPlaces.Value = value; }
        }

        /// <summary>The sortable fields: display name to field id.</summary>
        public IDictionary<string, string> Fields
        {
            get { return fields; }
            set
            {
                fields = value ?? new Dictionary<string, string>();
                cbSortOrder.ItemsSource = fields.ToList();
            }
        }

        /// <summary>The id of the field to sort by, or null.</summary>
        public string SortOrder
        {
            get { return cbSortOrder.SelectedValue as string; }
            set { cbSortOrder.SelectedValue = value; }
        }

        public IList<string> Strategies
        {
            get { return tbStrategies.Text.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList(); }
            set { tbStrategies.Text = value == null ? string.Empty : string.Join(",", value); }
        }
    }
}
