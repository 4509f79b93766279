using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace CU.WPF
{
    /// <summary>
    /// A modal window listing rows in a read-only data grid whose columns come from the rows' properties.
    /// </summary>
    public class DlgDataGrid : Window
    {
        public DlgDataGrid(string title, IEnumerable rows)
        {
            Title = title;
            Width = 800;
            Height = 500;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = new DataGrid { ItemsSource = rows, IsReadOnly = true, AutoGenerateColumns = true };
        }

        public static bool? Execute(string title, IEnumerable rows)
        {
            return new DlgDataGrid(title, rows).ShowDialog();
        }
    }
}
