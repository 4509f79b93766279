/*
 * Wait helpers for scripted tests. They poll while pumping the Windows Forms message loop, so the
 * UI stays live during a wait. Before each poll the helpers raise OnGetAborted, and a subscriber
 * can set Aborted. On abort, WaitUntil throws TestAbortException, while WaitFor and WaitUntilFor
 * only return. All three set Stopped first. Abort is checked only while a handler is subscribed.
 */
using System;
using System.Windows.Forms;

namespace DalleZo.Avalanche
{
    public class TestAbortException : Exception
    {
        public TestAbortException() { }
    }

    public class TestBase
    {
        public delegate bool ShouldStopDelegate();

        public KitSupport.Kit Kit { get; set; }

        public bool Aborted { get; set; }

        public bool Stopped { get; set; }

        public TestBase()
        {
            Aborted = false;
            Stopped = false;
        }

        public void WaitUntil(ShouldStopDelegate shouldStop)
        {
            // There is no timeout here, so the loop ends only when the condition holds or an abort
            // throws.
            while (!shouldStop.Invoke())
            {
                // Pending window messages run on each pass, and the sleep keeps polling to roughly
                // every 100 ms.
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
                if (OnGetAborted != null)
                {
                    OnGetAborted(this, EventArgs.Empty);
                    
                    if (Aborted)
                    {
                        Stopped = true;
                        // The exception unwinds the calling test, unlike the silent returns in the
                        // timed waits.
                        throw new TestAbortException();
                    }
                }
            }
        }

        public event EventHandler OnGetAborted;

        public void WaitFor(int milliseconds)
        {
            // The deadline is fixed once, so time spent in handlers and message pumping counts
            // against it.
            DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds);

            while (DateTime.UtcNow < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
                if (OnGetAborted != null)
                {
                    OnGetAborted(this, EventArgs.Empty);
                    if (Aborted)
                    {
                        Stopped = true;
                        return;
                    }
                }
            }
        }

        public void WaitUntilFor(ShouldStopDelegate shouldStop, int milliseconds)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds);

            // A null condition turns this into a plain timed wait. The return does not tell
            // whether the condition or the timeout ended it.
            while (DateTime.UtcNow < end && (shouldStop == null || !shouldStop.Invoke()))
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
                if (OnGetAborted != null)
                {
                    OnGetAborted(this, EventArgs.Empty);
                    if (Aborted)
                    {
                        Stopped = true;
                        return;
                    }
                }
            }
        }
    }
}
