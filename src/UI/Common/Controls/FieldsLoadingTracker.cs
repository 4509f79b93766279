/*
 * Counts the field loads still pending, as reported through ItemRow's static start and completion
 * events, and holds the retrieve button state disabled while any remain. It re-enables the button
 * once the count returns to zero. Attach must run first: it subscribes to both events and hands
 * AreAllFieldsLoaded to ItemRow as a callback. Detach removes both.
 */
using System.Threading;


namespace UI.Common.Controls
{
    public class FieldsLoadingTracker
    {
        public RetrieveButtonStateViewModel ButtonState { get; } = new RetrieveButtonStateViewModel();

        private int pendingFieldsLoadCount;

        public void Attach()
        {
            ItemRow.FieldsLoadingStarted += OnFieldsLoadingStarted;
            ItemRow.FieldsLoadingCompleted += OnFieldsLoadingCompleted;
            ItemRow.AreAllFieldsLoaded = AreAllFieldsLoaded;
        }

        public void Detach()
        {
            ItemRow.FieldsLoadingStarted -= OnFieldsLoadingStarted;
            ItemRow.FieldsLoadingCompleted -= OnFieldsLoadingCompleted;
            ItemRow.AreAllFieldsLoaded = null;
        }

        public void OnFieldsLoadingStarted(string symbolName)
        {
            Interlocked.Increment(ref pendingFieldsLoadCount);
            ButtonState.IsEnabled = false;
        }

        public void OnFieldsLoadingCompleted(string symbolName)
        {
            var remaining = Interlocked.Decrement(ref pendingFieldsLoadCount);
            // A completion without a matching start would push the count negative. Resetting it to
            // zero means the next start counts from one again.
            if (remaining < 0)
            {
                Interlocked.Exchange(ref pendingFieldsLoadCount, 0);
                remaining = 0;
            }

            if (remaining == 0)
            {
                ButtonState.IsEnabled = true;
            }
        }

        public bool AreAllFieldsLoaded()
        {
            return Volatile.Read(ref pendingFieldsLoadCount) == 0;
        }
    }
}
