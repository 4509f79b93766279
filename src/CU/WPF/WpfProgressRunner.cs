/*
 * Implements the core progress runner for WPF. Init registers one shared instance as
 * CUProgress.Runner, and Execute shows a modal DlgProgress owned by the stored main window handle
 * while a one-off ShMem timer drives the task. Each tick calls RunSteps with MaxStepLengthMS,
 * refreshes the dialog and re-arms itself, until the task completes or Abort is pressed; the timer
 * is then disposed and the dialog closed. The sleep helpers and ExecuteTest build sample tasks
 * that exercise this path.
 */
using System;
using CU.Core;
using CU.ShMem;

namespace CU.WPF;

public class WpfProgressRunner : ICUProgressRunner
{
    private const int MaxStepLengthMS = 500;

    private DlgProgress myDlg;
    private ICUTask myTask;
    private CU.ShMem.NodeTimer myTimer;

    private static WpfProgressRunner ourInstance;
    private static nint ourMainWindowsHandle;
    private static Action ourDoEvents;

    public void Execute(CU.Core.ICUTask task)
    {
        myTask = task;
        // ShowDialog blocks until the dialog closes, so the timer has to be armed before it for
        // any work to run meanwhile.
        myTimer = ShMem.NodeTimer.StartOneOff(onTimer, 10);
        ShowDialog(task);
    }

    public void Update(ICUProgressInfo info)
    {
        UpdateDialog(info);
    }

    void finishProgress()
    {
        myTimer?.Dispose();
        myTimer = null;
        myTask = null;

        CloseDialog();
    }

    void onTimer(ShMem.NodeTimer timer)
    {
        // Checked before running, so an abort since the last tick ends the task without running
        // another batch.
        if (IsAbortRequested || IsTaskCompleted){
            finishProgress();
            return;
        }

        myTask.RunSteps(MaxStepLengthMS);
        UpdateDialog(myTask);
        if (IsTaskCompleted){
            finishProgress();
            return;
        }

        // Re-arms the same one-off timer for the next batch, 10 ms later.
        myTimer.Start(onTimer, 10, false);
    }

    private void enqueueNextStep()
    {
        ShMem.Node.Instance.Invoke(executeStep);
    }
    /// <summary>
    /// Runs the task through RunToEnd. If that returns true and no abort is pending, it queues
    /// itself again on the node; a false result or an abort closes the dialog.
    /// </summary>
    private void executeStep()
    {
        if (IsAbortRequested || !myTask.RunToEnd()){
            CloseDialog();
            return;
        }

        enqueueNextStep();
    }
    /// <summary>
    /// False while no dialog has been created yet.
    /// </summary>
    bool IsAbortRequested => myDlg?.IsAbortRequested ?? false;

    bool IsTaskCompleted => myTask?.IsCompleted ?? false;

    void ShowDialog(ICUProgressInfo info)
    {
        myDlg = new DlgProgress(info);
        // The owner is set as a Win32 handle, so a window that is not a WPF window can own the
        // dialog.
        new System.Windows.Interop.WindowInteropHelper(myDlg).Owner = ourMainWindowsHandle;
        WpfNodeRunner.ShowDialog(myDlg);
    }

    void UpdateDialog(ICUProgressInfo info)
    {
        myDlg?.SetProgress(info);
    }

    void CloseDialog()
    {
        // Any exception from Close is swallowed, so finishing never fails while the dialog is torn
        // down.
        try{
            myDlg?.Close();
        }catch{
        }
    }


    #region Init/Deinit
    public static bool IsInitialized => ourInstance != null;

    /// <summary>
    /// Only the first call takes effect until Deinit. Later calls keep the earlier handle and
    /// doEvents.
    /// </summary>
    public static void Init(nint mainWindowHandle, Action doEvents = null)
    {
        if (IsInitialized)
            return;

        ourMainWindowsHandle = mainWindowHandle;
        ourInstance = new WpfProgressRunner();
        CU.Core.CUProgress.Runner = ourInstance;
        ourDoEvents = doEvents;
    }

    public static void Deinit()
    {
        if (!IsInitialized)
            return;

        // The handle and doEvents stay stored, and the next Init overwrites them.
        CU.Core.CUProgress.Runner = null;
        ourInstance = null;
    }

    private static void sleep(int tout)
    {
        System.Threading.Thread.Sleep(tout);
    }

    private static void sleep10()
    {
        sleep(10);
    }
    private static void sleep50()
    {
        sleep(50);
    }

    private static void sleep200()
    {
        sleep(200);
    }

    /// <summary>
    /// Sleeps for MaxStepLengthMS, which is 500 ms.
    /// </summary>
    private static void sleep500()
    {
        sleep(MaxStepLengthMS);
    }

    private static void sleep1000()
    {
        sleep(1000);
    }

    private static CUProgressTask buildTaskList0()
    {
        var ret = new CUProgressTask("20 sleep(50) actions");
        for (var i = 0; i < 20; i++){
            ret.AddList(sleep50);
        }

        return ret;
    }

    private static CUProgressTask buildTaskList1()
    {
        var ret = new CUProgressTask("Sleep 50, 200, 500, 1000 x 2");
        ret.AddList(sleep50, sleep200, sleep500, sleep1000);
        ret.AddList(sleep50, sleep200, sleep500, sleep1000);
        return ret;
    }

    private static CUProgressTask buildTaskList2()
    {
        // A task with a null title, made of 100 actions of 10 ms each.
        var ret = new CUProgressTask(null);
        for (var i = 0; i < 100; i++){
            ret.AddList(sleep10);
        }

        return ret;
    }

    /// <summary>
    /// Builds the three sample tasks and executes them one after another: 20 × 50 ms, two rounds of
    /// 50, 200, 500 and 1000 ms, then 100 × 10 ms.
    /// </summary>
    public static void ExecuteTest()
    {
        var task0 = buildTaskList0();
        var task1 = buildTaskList1();
        var task2 = buildTaskList2();
        task0.Execute();
        task1.Execute();
        task2.Execute();
    }
    #endregion Init/Deinit

}
