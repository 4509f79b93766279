/*
 * Batches requests over a delay. The first request registers this scheduler with the shared timer,
 * and later requests are merged until the tick. The tick unregisters the timer and runs the stored
 * contexts, so the next request after that starts a new delay.
 */
using com.dallezo.util;

namespace com.dallezo.jmafkit.marketcenter.requestscheduler.implementations
{
    public class TimerBasedRequestScheduler : DefaultRequestScheduler, SynchronizedTimerListener
    {
        private readonly long myDelayedTime;

        /// <summary>
        /// The default delay of 500 is passed to the timer as its interval.
        /// </summary>
        public TimerBasedRequestScheduler() : this(500)
        {
        }

        public TimerBasedRequestScheduler(long delayedTime)
        {
            myDelayedTime = delayedTime;
        }

        public override IRequestScheduler_FunctionalContext ApplyRequest(IRequestScheduler_IData requestData)
        {
            StartTimer();
            return AddRequest(ConvertRequestData(requestData));
        }

        public override void Dispose()
        {
            StopTimer();
            base.Dispose();
        }

        private void StartTimer()
        {
            if (!SynchronizedTimer.DefaultTimer.IsAlreadyAdded(this))
            {
                SynchronizedTimer.DefaultTimer.AddListener(this, myDelayedTime);
            }
        }

        private void StopTimer()
        {
            SynchronizedTimer.DefaultTimer.RemoveListenerIfExists(this);
        }

        public void OnTimerTick()
        {
            StopTimer();
            ExecuteFunctionalContexts();
        }

        /// <summary>
        /// Subclasses can override this to replace request data before it is stored; this version
        /// returns it unchanged.
        /// </summary>
        protected internal virtual IRequestScheduler_IData ConvertRequestData(IRequestScheduler_IData requestData)
        {
            return requestData;
        }
    }
}
