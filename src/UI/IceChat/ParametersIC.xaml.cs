/*
 * A WPF user control that holds a set of parameters: title, output cell, clear range, row count
 * and decimal formatting. Its properties read and write the child controls directly, trimming text
 * as they read it. It sets itself as its own DataContext and raises PropertyChanged for the two
 * brush properties whenever the matching text box changes, so bindings pick up the new colour.
 * Clear buttons act locally, while reset and select clicks are forwarded to the host through
 * ResetDefault and SelectCells.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;

namespace UI.IceChat
{
    /// <summary>
    /// Interaction logic for ParametersIC.xaml
    /// </summary>
    public partial class ParametersIC : UserControl, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged( string propertyName )
        {
            PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
        }
        #endregion

        #region Constructors
        public ParametersIC()
        {
            InitializeComponent();
            // The control binds to itself, so XAML bindings can reach properties such as
            // OutputCellBrush without a separate view model.
            DataContext = this;
        }
        #endregion

        #region Properties

        public string Title
        {
            // Because the text is trimmed, input made only of whitespace reads as an empty string.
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
            get
            {
                // A new brush is built on every read. Empty or whitespace-only text gives White,
                // anything else Black, and bindings only re-read it when PropertyChanged names it.
                return new SolidColorBrush( string.IsNullOrEmpty( OutputCell ) ? Colors.White : Colors.Black );
            }
        }

        public string ClearArray
        {
            get { return tbClearArray.Text.Trim(); }
            set { tbClearArray.Text = value; }
        }
        public SolidColorBrush ClearArrayBrush
        {
            get
            {
                return new SolidColorBrush( string.IsNullOrEmpty( ClearArray ) ? Colors.White : Colors.Black );
            }
        }

        public int? RowCount
        {
            get { return rowCount.Value; }
            set { rowCount.Value = value; }
        }

        public bool FormatDecimals
        {
            // An unset (null) check state reads as true.
            get { return cbFormatDecimals.IsChecked ?? true; }
            set { cbFormatDecimals.IsChecked = value; }
        }

        public int? DecimalPlaces
        {
            get { return decimalPlaces.Value; }
            set { decimalPlaces.Value = value; }
        }
        #endregion

        #region Public Events
        public event Action<object,RoutedEventArgs> ResetDefault;
        public event Action<object,RoutedEventArgs> SelectCells;
        #endregion

        #region Public Methods
        /// <summary>
        /// Both cell groups are switched together: each text box along with its select and clear
        /// buttons.
        /// </summary>
        public void SelectCellsEnabled( bool isEnabled )
        {
            tbOutputCell.IsEnabled = isEnabled;
            btnSelectOutputCell.IsEnabled = isEnabled;
            btnClearOutputCell.IsEnabled = isEnabled;

            tbClearArray.IsEnabled = isEnabled;
            btnSelectClearArray.IsEnabled = isEnabled;
            btnClearClearArray.IsEnabled = isEnabled;
        }
        #endregion

        #region Event Handlers
        private void BtnReset_Click( object sender, RoutedEventArgs e )
        {
            ResetDefault?.Invoke( sender, e );
        }

        private void TbOutputCell_TextChanged( object sender, TextChangedEventArgs e )
        {
            OnPropertyChanged( "OutputCellBrush" );
        }

        private void BtnClearOutputCell_Click( object sender, RoutedEventArgs e )
        {
            OutputCell = string.Empty;
        }

        private void BtnSelectOutputCell_Click( object sender, RoutedEventArgs e )
        {
            // Both select buttons raise this same event with the clicked button as sender, so
            // handlers must use sender to tell the output cell from the clear range.
            SelectCells?.Invoke( sender, e );
        }

        private void TbClearArray_TextChanged( object sender, TextChangedEventArgs e )
        {
            OnPropertyChanged( "ClearArrayBrush" );
        }

        private void BtnClearClearArray_Click( object sender, RoutedEventArgs e )
        {
            ClearArray = string.Empty;
        }

        private void BtnSelectClearArray_Click( object sender, RoutedEventArgs e )
        {
            SelectCells?.Invoke( sender, e );
        }

        private void CbFormatDecimals_Checked( object sender, RoutedEventArgs e )
        {
            // A null or negative value is replaced with 3 when the box is checked, so null becomes
            // 3 while 2 stays 2. The null test is needed because null < 0 is false.
            if( decimalPlaces.Value < 0 || decimalPlaces.Value == null )
                decimalPlaces.Value = 3;
        }

        private void CbFormatDecimals_Unchecked( object sender, RoutedEventArgs e )
        {
            // Clearing to null means checking the box again gives 3 rather than the earlier value.
            decimalPlaces.Value = null;
        }

        #endregion
    }
}
