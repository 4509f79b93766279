/*
 * Builds the WPF window from its XAML and binds it to the given settings model.
 */
using System.Windows;

using UI.ConnectionSettings.Models;

namespace UI.ConnectionSettings
{
    public partial class TFADialog : Window
    {
        public TFADialog(ZephyrSettingsModel dataContext)
        {
            InitializeComponent();
            this.DataContext = dataContext;
        }
    }
}
