/*
 * A WPF user control that exposes its text boxes, combo boxes, checkbox and numeric inputs as
 * properties, with text box values trimmed when read. It sets itself as its own DataContext, so
 * bindings resolve against its properties. The two brush properties are recomputed on each read
 * and announced through PropertyChanged whenever the matching text box changes. The reset and
 * cell-selection buttons only raise the ResetDefault and SelectCells events, leaving the work to
 * the host, while the clear buttons empty their text box directly.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;
using UI.Common.Helpers;

namespace UI.Waterfall
{
    public partial class ParametersW : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Order matters because Filter reports the selected position: index 2, for example, means
        /// "Trades without FinalSettle".
        /// </summary>
        private readonly IList<ComboBoxItem> filterList = new List<ComboBoxItem>()
        {
            new ComboBoxItem() { Content = "No Filter", ToolTip = "No Filtering" },
            new ComboBoxItem() { Content = "Trades", ToolTip = "Show Trades" },
            new ComboBoxItem() { Content = "Trades without FinalSettle", ToolTip = "Show Trades without FinalSettle" },
            new ComboBoxItem() { Content = "Blocks", ToolTip = "Show Blocks" }
        };

        public event Action<object, RoutedEventArgs> ResetDefault;
        /// <summary>
        /// Both select buttons raise this event, so handlers can tell the output cell from the
        /// clear array only by the sender.
        /// </summary>
        public event Action<object, RoutedEventArgs> SelectCells;

        public ParametersW()
        {
            InitializeComponent();

            cbFilter.ComboBox.ItemsSource = filterList;
            cbFilter.ToolTip = "Filter:\nNo Filter\nTrades\nTrades without FinalSettle\nBlocks";

            // Binding sources default to this control, which lets the brush properties refresh
            // through PropertyChanged.
            DataContext = this;
        }

        public string Title
        {
            // The text is trimmed on read but stored as given on write, so setting "  A1 " reads
            // back as "A1".
            get { return tbTitle.Text.Trim(); }
            set { tbTitle.Text = value; }
        }

        public string OutputCell
        {
            get { return tbOutputCell.Text.Trim(); }
            set { tbOutputCell.Text = value; }
        }

        public SolidColorBrush OutputCellBrush
        {
            // A new brush is built on each read, from the trimmed text, so whitespace-only input
            // such as "   " counts as empty and gives white.
            get { return new SolidColorBrush(string.IsNullOrEmpty(OutputCell) ? Colors.White : Colors.Black); }
        }

        public string ClearArray
        {
            get { return tbClearArray.Text.Trim(); }
            set { tbClearArray.Text = value; }
        }

        public SolidColorBrush ClearArrayBrush
        {
            get { return new SolidColorBrush(string.IsNullOrEmpty(ClearArray) ? Colors.White : Colors.Black); }
        }

        public bool IsFilterVisible
        {
            get { return cbFilter.Visibility == Visibility.Visible; }
            set { cbFilter.Visibility = GUIHelper.BoolToVisibility(value); }
        }

        public int Filter
        {
            // WPF reports -1 here when nothing is selected.
            get { return cbFilter.ComboBox.SelectedIndex; }
            set { cbFilter.ComboBox.SelectedIndex = value; }
        }

        public string PriceRange
        {
            get { return tbPriceRange.Text.Trim(); }
            set { tbPriceRange.Text = value; }
        }

        public string ValueRange
        {
            get { return tbValueRange.Text.Trim(); }
            set { tbValueRange.Text = value; }
        }

        public string SizeRange
        {
            get { return tbSizeRange.Text.Trim(); }
            set { tbSizeRange.Text = value; }
        }

        public string BrokerID
        {
            get { return tbBrokerID.Text.Trim(); }
            set { tbBrokerID.Text = value; }
        }

        public string Conditions
        {
            // Unlike the text box properties, this value is returned without trimming.
            get { return cbConditions.Text; }
            set { cbConditions.Text = value; }
        }

        public int ConditionLogic
        {
            get { return cbConditionLogic.SelectedIndex; }
            set { cbConditionLogic.SelectedIndex = value; }
        }

        public int? RowCount
        {
            get { return rowCount.Value; }
            set { rowCount.Value = value; }
        }

        public bool FormatDecimals
        {
            // A null IsChecked (the indeterminate state) is reported as true.
            get { return cbFormatDecimals.IsChecked ?? true; }
            set { cbFormatDecimals.IsChecked = value; }
        }

        public int? DecimalPlaces
        {
            get { return decimalPlaces.Value; }
            set { decimalPlaces.Value = value; }
        }

        /// <summary>
        /// The output cell and clear array groups are always switched together, text boxes and both
        /// buttons alike.
        /// </summary>
        public void SelectCellsEnabled(bool isEnabled)
        {
            tbOutputCell.IsEnabled = isEnabled;
            btnSelectOutputCell.IsEnabled = isEnabled;
            btnClearOutputCell.IsEnabled = isEnabled;

            tbClearArray.IsEnabled = isEnabled;
            btnSelectClearArray.IsEnabled = isEnabled;
            btnClearClearArray.IsEnabled = isEnabled;
        }

        public void SetConditions(Dictionary<string, object> conditions)
        {
            cbConditions.ItemsSource = conditions;
            cbConditions.FinishEditing();
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            ResetDefault?.Invoke(sender, e);
        }

        private void TbOutputCell_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Notifying by name makes bindings re-read the brush, which recalculates from the new
            // text.
            OnPropertyChanged("OutputCellBrush");
        }

        private void BtnClearOutputCell_Click(object sender, RoutedEventArgs e)
        {
            OutputCell = string.Empty;
        }

        private void BtnSelectOutputCell_Click(object sender, RoutedEventArgs e)
        {
            SelectCells?.Invoke(sender, e);
        }

        private void TbClearArray_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnPropertyChanged("ClearArrayBrush");
        }

        private void BtnClearClearArray_Click(object sender, RoutedEventArgs e)
        {
            ClearArray = string.Empty;
        }

        private void BtnSelectClearArray_Click(object sender, RoutedEventArgs e)
        {
            SelectCells?.Invoke(sender, e);
        }

        private void CbFormatDecimals_Checked(object sender, RoutedEventArgs e)
        {
            // A missing or negative value is reset to 3 when formatting is turned on. For example,
            // -1 becomes 3, while 5 is kept.
            if (decimalPlaces.Value == null || decimalPlaces.Value < 0)
            {
                decimalPlaces.Value = 3;
            }
        }

        private void CbFormatDecimals_Unchecked(object sender, RoutedEventArgs e)
        {
            // Clearing the value leaves DecimalPlaces null while formatting is off, so a later
            // check falls back to 3.
            decimalPlaces.Value = null;
        }

        private void FilterChanged(object sender, TextChangedEventArgs e)
        {
        }

        #region INotifyPropertyChanged Interface methods

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call means raising this with no subscribers does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
