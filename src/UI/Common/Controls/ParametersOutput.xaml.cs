/*
 * Wraps a panel of output options as plain typed properties that read and write the child controls
 * declared in the markup. Text boxes, radio pairs, check boxes and the decimal-places control each
 * have a property. Cell selection and resetting to defaults go out to the host through the
 * SelectCells and ResetDefault events. Edits to the two cell text boxes raise PropertyChanged for
 * their brush properties, so anything bound to those brushes repaints. Checking or unchecking the
 * decimal-format box also sets or clears the decimal-places value.
 */
using DORLABEX.Base.Enums;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using UI.Common.Helpers;
using Xceed.Wpf.Toolkit;

namespace UI.Common.Controls
{
    /// <summary>
    /// Interaction logic for ParametersOutput.xaml
    /// </summary>
    public partial class ParametersOutput : UserControl, INotifyPropertyChanged
    {
        public ParametersOutput()
        {
            InitializeComponent();

            // Bindings in the markup that name no source resolve against this control's own
            // properties, such as OutputCellBrush and ClearArrayBrush.
            DataContext = this;
        }

        public string Title
        {
            get
            {
                return tbTitle.Text.Trim();
            }
            set
            {
                // Double quotes are removed on set, and the getter returns the text trimmed, so
                // "\"Sales\" " reads back as "Sales".
                tbTitle.Text = value.Replace("\"", string.Empty);
            }
        }

        public string OutputCell
        {
            get
            {
                return tbOutputCell.Text.Trim();
            }
            set
            {
                tbOutputCell.Text = value;
            }
        }

        public SolidColorBrush OutputCellBrush
        {
            get
            {
                // A new brush is built on every read: white when the trimmed cell text is empty
                // (including all-blank text), black otherwise. TbOutputCell_TextChanged raises the
                // change notification for it.
                return new SolidColorBrush(string.IsNullOrEmpty(OutputCell) ? Colors.White : Colors.Black);
            }
        }

        public string ClearArray
        {
            get
            {
                return tbClearArray.Text.Trim();
            }
            set
            {
                tbClearArray.Text = value;
            }
        }

        public SolidColorBrush ClearArrayBrush
        {
            get
            {
                return new SolidColorBrush(string.IsNullOrEmpty(ClearArray) ? Colors.White : Colors.Black);
            }
        }

        public ESortDirection Sort
        {
            get
            {
                // Only an explicit true on the ascending button gives Ascending; an unchecked or
                // null state falls back to Descending.
                return rbSortAscending.IsChecked == true ? ESortDirection.Ascending : ESortDirection.Descending;
            }
            set
            {
                // Both buttons of the pair are set so they stay consistent even when they are not
                // grouped.
                rbSortAscending.IsChecked = value == ESortDirection.Ascending;
                rbSortDescending.IsChecked = value == ESortDirection.Descending;
            }
        }

        public EPlotDirection Plot
        {
            get
            {
                // Same rule as Sort: anything but a checked horizontal button reads as Vertical.
                return rbPlotHorizontal.IsChecked == true ? EPlotDirection.Horizontal : EPlotDirection.Vertical;
            }
            set
            {
                rbPlotHorizontal.IsChecked = value == EPlotDirection.Horizontal;
                rbPlotVertical.IsChecked = value == EPlotDirection.Vertical;
            }
        }

        public bool ShowSymbolDescriptions
        {
            get
            {
                // Uses != false, so an indeterminate (null) check state counts as true, unlike
                // ShowDeliveryDate and ShowSymbolName, which need an explicit true.
                return cbShowSymbolDescriptions.IsChecked != false;
            }
            set
            {
                cbShowSymbolDescriptions.IsChecked = value;
            }
        }

        public bool IsShowSymbolDescriptionsVisible
        {
            get
            {
                // Only Visibility.Visible reads as true; Hidden and Collapsed both read as false.
                return cbShowSymbolDescriptions.Visibility == Visibility.Visible;
            }
            set
            {
                cbShowSymbolDescriptions.Visibility = GUIHelper.BoolToVisibility(value);
            }
        }

        public bool ShowDeliveryDate
        {
            get
            {
                return cbShowDeliveryDate.IsChecked == true;
            }
            set
            {
                cbShowDeliveryDate.IsChecked = value;
            }
        }

        public bool IsShowDeliveryDateVisible
        {
            get
            {
                return cbShowDeliveryDate.Visibility == Visibility.Visible;
            }
            set
            {
                cbShowDeliveryDate.Visibility = GUIHelper.BoolToVisibility(value);
            }
        }

        public bool ShowSymbolName
        {
            get
            {
                return cbShowSymbolName.IsChecked == true;
            }
            set
            {
                cbShowSymbolName.IsChecked = value;
            }
        }

        public bool IsShowSymbolNameVisible
        {
            get
            {
                return cbShowSymbolName.Visibility == Visibility.Visible;
            }
            set
            {
                cbShowSymbolName.Visibility = GUIHelper.BoolToVisibility(value);
            }
        }

        public bool MergeSymbolHeaders
        {
            get
            {
                return cbMergeSymbolHeaders.IsChecked != false;
            }
            set
            {
                cbMergeSymbolHeaders.IsChecked = value;
            }
        }

        public bool IsMergeSymbolHeadersVisible
        {
            get
            {
                return cbMergeSymbolHeaders.Visibility == Visibility.Visible;
            }
            set
            {
                cbMergeSymbolHeaders.Visibility = GUIHelper.BoolToVisibility(value);
            }
        }

        public bool UseReference
        {
            get
            {
                return cbUseReference.IsChecked != false;
            }
            set
            {
                cbUseReference.IsChecked = value;
            }
        }

        public bool IsUseReferenceEnabled
        {
            get
            {
                return cbUseReference.IsEnabled;
            }
            set
            {
                cbUseReference.IsEnabled = value;
            }
        }

        public bool FormatDecimals
        {
            get
            {
                return cbFormatDecimals.IsChecked != false;
            }
            set
            {
                cbFormatDecimals.IsChecked = value;
            }
        }

        public int? DecimalPlaces
        {
            get
            {
                // Passed straight through to the decimal-places control. It is null while
                // FormatDecimals is unchecked, because CbFormatDecimals_Unchecked clears it.
                return decimalPlaces.Value;
            }
            set
            {
                decimalPlaces.Value = value;
            }
        }

        public event Action<object, RoutedEventArgs> ResetDefault;
        /// <summary>
        /// Both select buttons raise this same event with themselves as sender, so a handler tells
        /// the output cell and the clear array apart by the sender.
        /// </summary>
        public event Action<object, RoutedEventArgs> SelectCells;

        /// <summary>
        /// Turns on or off the text box and both buttons of the output-cell group and of the
        /// clear-array group together.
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

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            ResetDefault?.Invoke(sender, e);
        }

        private void TbOutputCell_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnPropertyChanged(nameof(OutputCellBrush));
        }

        private void BtnClearOutputCell_Click(object sender, RoutedEventArgs e)
        {
            // Setting the text fires TbOutputCell_TextChanged, which refreshes OutputCellBrush to
            // white.
            OutputCell = string.Empty;
        }

        private void BtnSelectOutputCell_Click(object sender, RoutedEventArgs e)
        {
            SelectCells?.Invoke(sender, e);
        }

        private void TbClearArray_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps ClearArrayBrush in step with the text, including when BtnClearClearArray_Click
            // empties it.
            OnPropertyChanged(nameof(ClearArrayBrush));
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
            // A missing or negative value is replaced with 3 when formatting is turned on: -1
            // becomes 3, while an earlier 5 is kept.
            if (decimalPlaces.Value == null || decimalPlaces.Value < 0)
            {
                decimalPlaces.Value = 3;
            }
        }

        private void CbFormatDecimals_Unchecked(object sender, RoutedEventArgs e)
        {
            // Clearing the value here is what makes DecimalPlaces report null while formatting is
            // off.
            decimalPlaces.Value = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised only by the text-changed handlers. The other properties write straight to
        /// controls and send no notification.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
