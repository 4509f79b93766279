/*
 * Shows a window modally from inside its own constructor while WpfNodeRunner's DoEvents is
 * suspended, and copies the dialog's window state to its owner. Each activation lifts the
 * suspension, if it is still held, and restarts a node timer, so the node keeps stepping during
 * the modal loop. The timer stops once ShowDialog returns, and Dispose lifts any suspension still
 * held.
 */
using System;
using System.Windows;

namespace CU.WPF;

public class WpfShowDialogRunner : IDisposable
{
    Window myDialog;
    WpfNodeRunnerTimer myTimer;
    /// <summary>
    /// Suspensions held by this runner, either 0 or 1, so EndSuspend is never called twice.
    /// </summary>
    int myRunnerSuspendCount;

    public WpfShowDialogRunner(Window dlg)
    {
        myDialog = dlg;
        myDialog.Activated += OnDialogActivated;
        myDialog.ContentRendered += OnContentRendered;
        myDialog.StateChanged += OnStateChanged;
        beginSuspendRunner();

        // ShowDialog blocks here, so the dialog's whole lifetime passes inside the constructor.
        DialogResult = myDialog.ShowDialog();

        myDialog.Activated -= OnDialogActivated;
        myDialog.ContentRendered -= OnContentRendered;
        myDialog.StateChanged -= OnStateChanged;

        deinitTimer();
    }

    private void OnStateChanged(object sender, EventArgs e)
    {
        if (myDialog.Owner != null && myDialog.WindowState != myDialog.Owner.WindowState) {
            myDialog.Owner.WindowState = myDialog.WindowState;
        }

        // Inside an Excel process, the host's main window is also given the dialog's state.
        if (XL.Common.Helpers.IsInExcelProcess()) {
            XL.Services.XLUtility.ChangeMainWindowState((int)myDialog.WindowState);
        }
        myDialog.Focus();
    }

    private void OnContentRendered(object sender, EventArgs e)
    {
        myDialog.Focus();
    }

    public void Dispose()
    {
        endSuspendRunner();
    }

    public bool? DialogResult { get; private set; }

    private void OnDialogActivated(object sender, EventArgs e)
    {
        // Only the first activation releases the suspension; later activations only replace the
        // timer.
        endSuspendRunner();
        initTimer();
    }

    private void deinitTimer()
    {
        if (myTimer != null){
            myTimer.Dispose();
            myTimer = null;
        }
    }

    private void initTimer()
    {
        deinitTimer();
        myTimer = new WpfNodeRunnerTimer();
    }

    private void beginSuspendRunner()
    {
        WpfNodeRunner.BeginSuspend();
        myRunnerSuspendCount++;
    }

    private void endSuspendRunner()
    {
        if (myRunnerSuspendCount > 0){
            myRunnerSuspendCount--;
            WpfNodeRunner.EndSuspend();
        }

    }
}
