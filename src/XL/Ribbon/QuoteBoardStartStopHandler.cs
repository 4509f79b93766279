using System;
using UI.QuoteBoard;

namespace XL.Ribbon
{
    /// <summary>
    /// The quote board's Stop/Continue menu item: stops and resumes the live updates of the quote
    /// boards (QuoteBoardRefresher) and shows the action the next click takes.
    /// </summary>
    internal class QuoteBoardStartStopHandler : IDisposable
    {
        private Ribbon myRibbon;

        public QuoteBoardStartStopHandler(Ribbon ribbon)
        {
            // The item starts as the designer labels it ("Stop"): the quote boards start running.
            // The refresher is first touched on Switch (it holds the boards' progress window).
            myRibbon = ribbon;
        }

        public void Switch()
        {
            QuoteBoardRefresher.Instance.IsStoped = !QuoteBoardRefresher.Instance.IsStoped;
            updateLabel();
        }

        private void updateLabel()
        {
            if (myRibbon != null)
                myRibbon.miQuoteBoardStopContinue.Label = QuoteBoardRefresher.Instance.IsStoped ? "Continue" : "Stop";
        }

        public void Dispose()
        {
            myRibbon = null;
        }
    }
}
