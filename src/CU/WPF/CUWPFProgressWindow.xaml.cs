/*
 * A modal progress window that accepts progress updates from any thread by running them on its own
 * dispatcher. Both the Abort button and the closing of the window call the single abort callback
 * supplied by its creator.
 */
using System;
using System.Windows;

namespace CU.WPF;

/// <summary>
/// Interaction logic for ProgressWindow.xaml
/// </summary>
public partial class ProgressWindow : Window
{
    private readonly Action myAbortTask;
    public ProgressWindow(string title, Window owner, Action onAbort)
    {
        InitializeComponent();
        myAbortTask = onAbort;
        Title = title;
        Owner = owner;
    }

    // Method to update progress
    public void SetProgress(string message, int current, int total)
    {
        // Dispatcher.Invoke runs synchronously on the window's UI thread, so a background caller
        // waits until the controls are updated.
        this.Dispatcher.Invoke(() =>
        {
            messageTextBlock.Text = message;
            progressBar.Maximum = total;
            progressBar.Value = current;
        });
    }

    private void BtnAbort_Click(object sender, RoutedEventArgs e)
    {
        myAbortTask?.Invoke();
    }

    /// <summary>
    /// Closing also fires when code closes the window, so the abort callback can run after the work
    /// has already ended.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        myAbortTask?.Invoke();
    }
}
