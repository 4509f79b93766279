/*
 * Hosts a shared-memory Node on the WPF UI thread. Start initialises the node and creates a
 * dispatcher timer that steps it, and Stop tears both down. DoEvents pumps pending dispatcher work
 * through a nested frame unless a static suspend count is positive. ShowDialog passes modal
 * windows to WpfShowDialogRunner, which holds that suspension while the dialog opens and keeps the
 * node stepping during the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using CU.ShMem;

namespace CU.WPF;

public class WpfNodeRunner : INodeRunner
{
    Node myNode;
    ENodeRunState myRunState;
    WpfNodeRunnerTimer myTimer;

    public bool Start(INodeSettings settings, bool waitToStart = false)
    {
        myNode = new Node();
        // The node receives this runner. A failed Init sets the state to Error, and initTimer
        // still runs.
        bool sts = myNode.Init(settings, this);
        myRunState = sts ? ENodeRunState.Idle : ENodeRunState.Error;
        initTimer(sts);
        return sts;
    }

    public bool Start(bool waitToStart = false)
    {
        return Start(NodeSettings.GetGUI(), waitToStart);
    }

    /// <summary>
    /// toutMs is not read. The timer is disposed first, so it is stopped even when no node exists.
    /// </summary>
    public void Stop(int toutMs)
    {
        deinitTimer();
        if (myNode == null)
            return;
        myNode.Deinit();
        myNode = null;
        myRunState = ENodeRunState.Uninitialized;
    }

    public void DoEvents()
    {
        BeginDoEvents();
    }

    #region Properties
    public bool UsesWaitHandle => false;

    public bool IsIdle => RunState.IsIdle;

    public bool IsRunning => RunState.IsRunning;

    public bool IsError => RunState.IsError;

    public TNodeRunState RunState => (TNodeRunState)myRunState;

    public Node Node => myNode;
    #endregion Properties

    #region DispatcherFrames
    /// <summary>
    /// Frames currently pushed by BeginDoEvents, with the innermost on top. The stack is static, so
    /// every runner instance shares it.
    /// </summary>
    private static Stack<DispatcherFrame> ourDispatcherFrames = new Stack<DispatcherFrame>();
    static int PushFrameCounter = 0;

    static void LogPushFrame(DispatcherFrame frame)
    {
        ourDispatcherFrames.Push(frame);
    }

    static DispatcherFrame LogPopFrame()
    {
        if (ourDispatcherFrames.Count !=0)
            return ourDispatcherFrames.Pop();
        return null;
    }

    static DispatcherFrame LogPeekFrame()
    {
        if (ourDispatcherFrames.Count !=0)
            return ourDispatcherFrames.Peek();
        return null;
    }

    /// <summary>
    /// Queues ExitDoEvents at Normal priority and then pushes a nested frame. Work already queued
    /// at that priority or higher runs first; then ExitDoEvents clears Continue and PushFrame
    /// returns. Nothing happens while suspended.
    /// </summary>
    public static void BeginDoEvents()
    {
        if (IsSuspended)
            return;

        DispatcherFrame frame = new DispatcherFrame();
        LogPushFrame(frame);
        PushFrameCounter++;
        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, new DispatcherOperationCallback(ExitDoEvents), frame);
        Dispatcher.PushFrame(frame);
    }

    /// <summary>
    /// This pops the top of the stack whichever frame f is.
    /// </summary>
    private static Object ExitDoEvents(Object f)
    {
        LogPopFrame();
        ((DispatcherFrame)f).Continue = false;
        PushFrameCounter--;
        return null;
    }
    #endregion DispatcherFrames

    #region Timer
    private void initTimer(bool sts)
    {
        if (myTimer == null){
            myTimer = new WpfNodeRunnerTimer();
        }
    }

    private void deinitTimer()
    {
        if (myTimer != null){
            myTimer.Dispose();
            myTimer = null;
        }
    }
    #endregion Timer

    #region ShowDialog
    /// <summary>
    /// Blocks until the dialog closes, because the runner's constructor shows it. Disposing the
    /// runner releases any suspension it still holds.
    /// </summary>
    public static bool? ShowDialog(Window dlg)
    {
        using (var runner = new WpfShowDialogRunner(dlg)) {
            return runner.DialogResult;
        }
    }
    #endregion ShowDialog

    #region SuspendRunner

    /// <summary>
    /// Nesting count in which each BeginSuspend needs a matching EndSuspend. While the count is
    /// positive, BeginDoEvents does nothing.
    /// </summary>
    static int ourSuspendCounter = 0;

    internal static void BeginSuspend()
    {
        ourSuspendCounter ++;
    }

    internal static void EndSuspend()
    {
        ourSuspendCounter--;
    }

    internal static bool IsSuspended => (ourSuspendCounter > 0);

    /// <summary>
    /// Scope helper: using a Suspender suspends DoEvents for the duration of the block.
    /// </summary>
    class Suspender : IDisposable
    {
        public Suspender()
        {
            WpfNodeRunner.BeginSuspend();
        }
        public void Dispose()
        {
            WpfNodeRunner.EndSuspend();
        }
    }
    #endregion SuspendRunner
}
