/*
 * Opens a data-grid dialog under the given title, listing the core profiler's record views.
 */
using System.Runtime.Remoting.Channels;
using System.Windows;
using System.Windows.Controls;

namespace CU.WPF
{
    public class Utility
    {
        public static void ShowProfilerDataDialog(string title = "Profiler Data")
        {
            DlgDataGrid.Execute(title, Core.TProfiler.RecordViews);
        }
    }
}
