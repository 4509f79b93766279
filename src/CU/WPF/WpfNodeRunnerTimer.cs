/*
 * Steps the process-wide Node instance on each tick of a DispatcherTimer, which ticks on the
 * creating thread's dispatcher. Dispose stops the timer.
 */
using System;
using System.Windows.Threading;
using CU.ShMem;

namespace CU.WPF;

public class WpfNodeRunnerTimer : IDisposable
{
    DispatcherTimer myTimer;

    public WpfNodeRunnerTimer(int intervalMS = 20)
    {
        myTimer = new DispatcherTimer();
        myTimer.Tick += OnTimer;
        // The tick interval is 100 ms.
        myTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
        myTimer.Start();
    }

    public void Dispose()
    {
        if (myTimer != null){
            myTimer.Stop();
        }
    }

    private void OnTimer(object sender, EventArgs e)
    {
        Node.Instance?.ExecuteStep();
    }
}
