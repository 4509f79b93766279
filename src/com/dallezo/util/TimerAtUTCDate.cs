/*
 * Calls a handler once UTC time reaches a scheduled instant. It polls through a SynchronizedTimer
 * listener whose interval is half the remaining time, or one second within the last five. When the
 * instant is due, the handler is posted to the message queue and its return value becomes the next
 * instant, so the schedule repeats until a past date or DateTime.MinValue is returned. Schedule
 * with such a date, or Dispose, cancels it.
 */
using com.dallezo.util;
using DalleZo.Utility;
using System;

namespace com.dallezo.util
{
    public class TimerAtUTCDate : SynchronizedTimerListener, IDisposable
    {
        private readonly SynchronizedTimer myTimer;
        private readonly SynchronizedTimerListener myInnerListener;
        private DateTime myDateTime;
        private Func<DateTime> myHandler;

        public TimerAtUTCDate() : this(SynchronizedTimer.DefaultTimer)
        {
        }

        public TimerAtUTCDate(SynchronizedTimer timer)
        {
            myTimer = (timer == null ? SynchronizedTimer.DefaultTimer : timer);
            myInnerListener = this;
            myDateTime = DateTime.MinValue;
            myHandler = null;
        }

        public virtual void Schedule(DateTime conditionUTC, Func<DateTime> handler)
        {
            myDateTime = conditionUTC;
            // A past or MinValue date cancels any pending schedule without calling the handler.
            if (myDateTime == DateTime.MinValue || myDateTime <= DateTime.UtcNow)
            {
                myHandler = null;
                stopInnerTimer();
            }
            else
            {
                myHandler = handler;
                restartInnerTimer(calculateHowOften());
            }
        }

        public void Dispose()
        {
            myDateTime = DateTime.MinValue;
            stopInnerTimer();
        }

        private void restartInnerTimer(long howOften)
        {
            // The listener is removed and added again, because its interval is fixed when it is
            // added.
            stopInnerTimer();
            if (!myTimer.IsAlreadyAdded(myInnerListener))
                myTimer.AddListener(myInnerListener, howOften);
        }

        private void stopInnerTimer()
        {
            if (myTimer.IsAlreadyAdded(myInnerListener))
                myTimer.RemoveListener(myInnerListener);
        }

        private long calculateHowOften()
        {
            double diff = (myDateTime - DateTime.UtcNow).TotalMilliseconds;
            // For an instant 60 s away this returns 30000. Later checks return 15000, 7500 and
            // 3750, then 1000 once at most 5 s remain.
            if (diff <= 5000)
                return 1000;
            return (long)(diff / 2);
        }

        public void OnTimerTick()
        {
            if (DateTime.UtcNow >= myDateTime)
            {
                stopInnerTimer();
                MessageQueuePoster.Post(new Action(() =>
                {
                    // Checked again inside the posted action, because Dispose or Schedule may have
                    // cleared the state after posting.
                    if (myDateTime == DateTime.MinValue || myHandler == null) return;
                    var dt = myHandler();
                    // Feeding the handler's result back into Schedule continues the cycle, or ends
                    // it if the result is past or MinValue.
                    Schedule(dt, myHandler);
                }));
            }
            else
                restartInnerTimer(calculateHowOften());
        }
    }
}
