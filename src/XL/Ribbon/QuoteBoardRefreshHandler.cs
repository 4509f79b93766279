using System;
using XL.Common;

namespace XL.Ribbon
{
    /// <summary>
    /// Refreshes the live quote boards when the quote-board entitlement is granted, so boards that
    /// were written while it was missing pick up data.
    /// </summary>
    internal class QuoteBoardRefreshHandler : IDisposable
    {
        private readonly IXLRefreshHandler myRefreshHandler;
        private EntitlementsHandler myEntitlementsHandler;
        private bool myWasEntitled;

        public QuoteBoardRefreshHandler(IXLRefreshHandler refreshHandler, EntitlementsHandler entitlementsHandler)
        {
            myRefreshHandler = refreshHandler;
            myEntitlementsHandler = entitlementsHandler;
            myEntitlementsHandler.Changed += onEntitlementsChanged;
        }

        private void onEntitlementsChanged(EntitlementsHandler handler)
        {
            bool isEntitled = handler.Entitled.QuoteBoard;
            if (isEntitled && !myWasEntitled)
                myRefreshHandler.RefreshLiveQuoteBoards();
            myWasEntitled = isEntitled;
        }

        public void Dispose()
        {
            if (myEntitlementsHandler != null)
            {
                myEntitlementsHandler.Changed -= onEntitlementsChanged;
                myEntitlementsHandler = null;
            }
        }
    }
}
