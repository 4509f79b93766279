/*
 * Code-behind for a window whose constructor only loads its XAML-defined components.
 */
using System.Windows;

namespace CUPublisher
{
    public partial class PubMain : Window
    {
        #region Init
        public PubMain() => InitializeComponent();
        #endregion
    }
}
