/*
 * A progress dialog that shows an ICUProgressInfo's title, text and counts. An Abort click only
 * sets a flag, which the owner must poll.
 */
using System.Windows;
using System.Windows.Controls;
using CU.Core;

namespace CU.WPF;

/// <summary>
/// Interaction logic for DlgProgress.xaml
/// </summary>
public partial class DlgProgress : Window
{
    public DlgProgress(ICUProgressInfo info)
    {
        InitializeComponent();
        SetProgress(info);
    }

    public void SetProgress(ICUProgressInfo info)
    {
        Title = info.Title;
        laMessage.Content = info.Text;
        pbProgress.Maximum = info.Total;
        pbProgress.Value = info.Current;
        // UpdateLayout makes the bar's new value take effect immediately instead of waiting for
        // the next layout pass.
        pbProgress.UpdateLayout();
    }

    /// <summary>
    /// The flag is never reset, so one click stays in effect for the lifetime of the dialog.
    /// </summary>
    public bool IsAbortRequested { get; private set; }

    private void btnAbort_Click(object sender, RoutedEventArgs e)
    {
        IsAbortRequested = true;
    }
}
