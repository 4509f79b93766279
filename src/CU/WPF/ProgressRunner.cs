/*
 * Runs one action on a thread-pool thread while a modal ProgressWindow is shown, and closes the
 * window when the action returns or throws. Call SetTask before ShowProgressDialog. The action
 * learns of an abort only by polling ShouldAbort, which is set by the Abort button or by the
 * window closing.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace CU.WPF;

public class ProgressRunner : Core.IProgressInfo
{
    private readonly ProgressWindow myProgressDialog;
    private Action myTaskToExecute;

    public bool ShouldAbort { get; set; }

    public ProgressRunner(string title, Window owner)
    {
        myProgressDialog = new ProgressWindow(title, owner, AbortTask);
    }

    public void ShowProgressDialog()
    {
        ExecuteTask();
        // ExecuteTask returns at its first await, so the dialog opens while the action runs. The
        // Close in its finally block is what ends this blocking call.
        myProgressDialog.ShowDialog(); // Blocked
    }

    /// <param name="message">description token</param>
    /// <param name="current">current percent  [0,100]</param>
    /// <param name="total">  total percent    [0,100]</param>
    public void UpdateProgressInfo(string message, int current, int total)
    {
        // The worker action can call this, because SetProgress runs the update on the window's
        // thread.
        myProgressDialog?.SetProgress(message, current, total);
    }

    public void SetTask(Action taskToExecute)
    {
        myTaskToExecute = taskToExecute;
    }

    private void AbortTask()
    {
        ShouldAbort = true;
    }
    /// <summary>
    /// Because this is async void, an exception from the action is shown in a message box here
    /// instead of reaching the caller.
    /// </summary>
    private async void ExecuteTask()
    {
        try
        {
            await Task.Run(() => { 
                myTaskToExecute?.Invoke();
               });
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
        finally
        {
            myProgressDialog.Close();
        }
    }
}
