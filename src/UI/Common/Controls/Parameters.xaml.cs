/*
 * Hosts a WPF form for output parameters: a title, an output cell and a clear range, null-display
 * overrides, plot direction, snapshot versus live data, and decimal formatting. Its properties
 * read and write the named child controls directly, trimming text on read. Commands it can't
 * handle itself, resetting defaults and picking cells, go out to the host through events. Check
 * and selection handlers keep related controls in step, and PropertyChanged covers only the two
 * computed brush properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;

using UI.Common.Helpers;

using DORLABEX.Base.Enums;
using DORLABEX.Common;

namespace UI.Common.Controls
{
    public partial class Parameters : UserControl, INotifyPropertyChanged
	{
		public Parameters() : base()
		{
			this.InitializeComponent();

			// Both combo boxes start on the first option of their lists, so the null-display
			// getters return that option until the user or host changes it.
			cbDisplayNullStringAndDateAs.ItemsSource = CommonPluginSettings.DisplayNullStringAndDateOptions;
			cbDisplayNullStringAndDateAs.SelectedValue = CommonPluginSettings.DisplayNullStringAndDateOptions[0];

			cbDisplayNullNumberAs.ItemsSource = CommonPluginSettings.DisplayNullNumberOptions;
			cbDisplayNullNumberAs.SelectedValue = CommonPluginSettings.DisplayNullNumberOptions[0];

			// The control is its own DataContext, so bindings in its own markup resolve against
			// these properties, such as the brushes whose changes it raises.
			this.DataContext = this;
		}

        #region Parameters Properties

        public String Title
        {
            // Only the getter trims, so "  A1 " is stored as typed and read back as "A1".
            get => this.tbTitle.Text.Trim();
            set => this.tbTitle.Text = value;
		}

		public String OutputCell
		{
			get => this.tbOutputCell.Text.Trim();
			set => this.tbOutputCell.Text = value;
		}

		public SolidColorBrush OutputCellBrush
		{
			// A new brush is built on each read. Text of only spaces trims to empty and gives
			// White; any other text gives Black.
			get => new SolidColorBrush(String.IsNullOrEmpty(this.OutputCell) ? Colors.White : Colors.Black);
		}

		public Boolean IsOutputCellVisible
        {
            get => this.spOutputCell.Visibility == Visibility.Visible;
            set => this.spOutputCell.Visibility = GUIHelper.BoolToVisibility(value);
        }

        public String ClearArray
        {
            get => this.tbClearArray.Text.Trim();
            set => this.tbClearArray.Text = value;
        }

        public SolidColorBrush ClearArrayBrush
        {
            get => new SolidColorBrush(String.IsNullOrEmpty(this.ClearArray) ? Colors.White : Colors.Black);
        }

        public Boolean IsClearArrayVisible
        {
            get => this.spClearArray.Visibility == Visibility.Visible;
            set => this.spClearArray.Visibility = GUIHelper.BoolToVisibility(value);
        }

        public Boolean UseReference
        {
            // An indeterminate (null) check state reads as true here, while OverrideDisplay and
            // DisplayEmptyVolumeAs0 read it as false.
            get => this.cbUseReference.IsChecked.GetValueOrDefault(true);
            set => this.cbUseReference.IsChecked = value;
        }

        public Boolean IsUseReferenceEnabled
        {
            get => this.cbUseReference.IsEnabled;
            set => this.cbUseReference.IsEnabled = value;
        }

        public Boolean IsUseReferenceVisible
        {
            get => this.cbUseReference.Visibility == Visibility.Visible;
            set => this.cbUseReference.Visibility = GUIHelper.BoolToVisibility(value);
        }

        public Boolean OverrideDisplay
        {
            get => this.cbOverrideDisplay.IsChecked.GetValueOrDefault();
            set => this.cbOverrideDisplay.IsChecked = value;
        }

        public String DisplayNullStringAndDateAs
        {
            get => this.cbDisplayNullStringAndDateAs.SelectedValue as String;
            set => this.cbDisplayNullStringAndDateAs.SelectedValue = value;
        }

        public String DisplayNullNumberAs
        {
            get => this.cbDisplayNullNumberAs.SelectedValue as String;
            set => this.cbDisplayNullNumberAs.SelectedValue = value;
        }

        public Boolean DisplayEmptyVolumeAs0
        {
            get => this.cbDisplayEmptyVolumeAs0.IsChecked.GetValueOrDefault();
            set => this.cbDisplayEmptyVolumeAs0.IsChecked = value;
        }

        public EPlotDirection Plot
        {
            // Anything other than a checked horizontal button reads as Vertical.
            get => this.rbPlotHorizontal.IsChecked.GetValueOrDefault()
                ? EPlotDirection.Horizontal
                : EPlotDirection.Vertical;
            // Both buttons are set explicitly. A value that is neither Horizontal nor Vertical
            // unchecks both, and the getter then returns Vertical.
            set
            {
                this.rbPlotHorizontal.IsChecked = value == EPlotDirection.Horizontal;
                this.rbPlotVertical.IsChecked = value == EPlotDirection.Vertical;
            }
        }

        public Boolean Snapshot
        {
            // True means the download button is checked; the setter always puts the live button in
            // the opposite state.
            get => this.rbDownload.IsChecked.GetValueOrDefault();
            set
            {
                this.rbDownload.IsChecked = value;
                this.rbLive.IsChecked = !value;
            }
        }

        public Boolean IsDataOutputVisible
        {
            get => this.spDataOutput.Visibility == Visibility.Visible;
            set => this.spDataOutput.Visibility = GUIHelper.BoolToVisibility(value);
        }

        public Boolean FormatDecimals
        {
            // Like UseReference, an indeterminate state counts as checked.
            get => this.cbFormatDecimals.IsChecked.GetValueOrDefault(true);
            set => this.cbFormatDecimals.IsChecked = value;
        }

        public int? DecimalPlaces
        {
            get => this.decimalPlaces.Value;
            set => this.decimalPlaces.Value = value;
        }

        #endregion

        #region Parameters Methods

        /// <summary>
        /// The cell text boxes and their select and clear buttons are switched together, so no
        /// button stays active on a disabled box.
        /// </summary>
        public void SelectCellsEnabled(bool isEnabled)
        {
            this.tbOutputCell.IsEnabled = isEnabled;
            this.btnSelectOutputCell.IsEnabled = isEnabled;
            this.btnClearOutputCell.IsEnabled = isEnabled;

            this.tbClearArray.IsEnabled = isEnabled;
            this.btnSelectClearArray.IsEnabled = isEnabled;
            this.btnClearClearArray.IsEnabled = isEnabled;
        }

        public void DisplayOptionsVisibility(bool isVisible)
        {
            // Collapsed frees the layout space, unlike the Hidden state the override handlers use.
            this.bDisplayOptions.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region Parameters Events

        public event Action<object, RoutedEventArgs> ResetDefault;

        /// <summary>
        /// Both select buttons raise this one event and pass themselves as sender, which is how a
        /// handler tells the output cell from the clear range.
        /// </summary>
        public event Action<object, RoutedEventArgs> SelectCells;

        #endregion

        #region Event Implementations

        private void BtnReset_Click(Object sender, RoutedEventArgs e)
        {
            this.ResetDefault?.Invoke(sender, e);
        }

        private void TbOutputCell_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The brush is computed and has no notification of its own, so each text change
            // announces it.
            this.OnPropertyChanged(nameof(this.OutputCellBrush));
        }

        private void BtnClearOutputCell_Click(object sender, RoutedEventArgs e)
        {
            // Setting the text raises TextChanged, which in turn refreshes OutputCellBrush.
            this.OutputCell = String.Empty;
        }

        private void BtnSelectOutputCell_Click(object sender, RoutedEventArgs e)
        {
            this.SelectCells?.Invoke(sender, e);
        }

        private void TbClearArray_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.OnPropertyChanged(nameof(this.ClearArrayBrush));
        }

        private void BtnClearClearArray_Click(object sender, RoutedEventArgs e)
        {
            this.ClearArray = String.Empty;
        }

        private void BtnSelectClearArray_Click(object sender, RoutedEventArgs e)
        {
            this.SelectCells?.Invoke(sender, e);
        }

        private void RbSnapshot_Checked(Object sender, RoutedEventArgs e)
        {
            // Snapshot is read after the change, so the reference checkbox is enabled exactly when
            // the download option is not selected.
            this.IsUseReferenceEnabled = !this.Snapshot;
        }

		private void CbFormatDecimals_Checked(Object sender, RoutedEventArgs e)
		{
			// A missing or negative count becomes 3 when formatting is switched on: null or -1
			// gives 3, while 2 is kept.
			if (this.decimalPlaces.Value == null || this.decimalPlaces.Value < 0)
			{
				this.decimalPlaces.Value = 3;
			}
		}

		private void CbFormatDecimals_Unchecked(Object sender, RoutedEventArgs e)
		{
			// Clearing the value makes DecimalPlaces read null while formatting is off.
			this.decimalPlaces.Value = null;
		}

		private void CbOverrideDisplay_Checked(object sender, RoutedEventArgs e)
		{
			this.spDisplayNullStringAndDateAs.Visibility = Visibility.Visible;
			this.spDisplayNullNumberAs.Visibility = Visibility.Visible;

			// The selection is compared as text with the first null-number option. Only that
			// option shows the empty-volume checkbox, and a null selection hides it.
			if (this.cbDisplayNullNumberAs.SelectedItem != null && this.cbDisplayNullNumberAs.SelectedItem.ToString().Equals(CommonPluginSettings.DisplayNullNumberOptions[0]))
			{
				this.cbDisplayEmptyVolumeAs0.Visibility = Visibility.Visible;
			}
			else
			{
				this.cbDisplayEmptyVolumeAs0.Visibility = Visibility.Hidden;
			}
		}

		private void CbOverrideDisplay_Unchecked(object sender, RoutedEventArgs e)
		{
			// Hidden keeps the panels' layout space, so the form does not reflow when overriding
			// is toggled.
			this.spDisplayNullStringAndDateAs.Visibility = Visibility.Hidden;
			this.spDisplayNullNumberAs.Visibility = Visibility.Hidden;
			this.cbDisplayEmptyVolumeAs0.Visibility = Visibility.Hidden;
		}

		private void cbDisplayNullNumberAs_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// IsVisible is false while the panel or any ancestor is not shown, so changes made
			// with the overrides off leave the checkbox as set by the unchecked handler.
			if (!this.spDisplayNullNumberAs.IsVisible) return;

			// A cleared selection leaves the checkbox's visibility unchanged.
			if (this.cbDisplayNullNumberAs.SelectedItem == null) return;

			if (this.cbDisplayNullNumberAs.SelectedItem.ToString().Equals(CommonPluginSettings.DisplayNullNumberOptions[0]))
			{

				this.cbDisplayEmptyVolumeAs0.Visibility = Visibility.Visible;
			}
			else
			{
				this.cbDisplayEmptyVolumeAs0.Visibility = Visibility.Hidden;
			}
		}

		#endregion

		#region Events

		public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Raised only for the brush properties. Any other property change needs its own call
            // here for bindings to update.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
