/*
 * Places a subscription through the session manager and reports the resulting link's value as an
 * integer scalar. Initialize disposes any earlier link before subscribing again, and Dispose
 * releases the current link once.
 */
namespace DORLABEX.Clients.CScreen.Responses
{
    using CU.ShMem;
    using DORLABEX.Clients.Common.Responses;
    using DORLABEX.Clients.Common.Statuses;
    using DORLABEX.Clients.CScreen.Requests;
    using DORLABEX.Common.DLValues;
    using DORLABEX.ConnectionManager.Factory.CScreen;
    using DORLABEX.CScreen.Interfaces;

    public class CScreenSubscriptionResponse : Response<CScreenSubscriptionRequest, ICScreenConnector, TScalar<int>>
    {
        internal CScreenSubscriptionResponse(CScreenSubscriptionRequest request, ICScreenConnector dp) : base(request, dp)
        { }

        #region Response Implementation

        protected override void Initialize(ICScreenConnector provider, out TScalar<int>? value, out DORLABEX.Core.IDLStatus status)
        {
            var sessionManager = Connector.GetSessionManager();
            _valueLink?.Dispose();

            // Passes the request arguments through unchanged, with false for the snapshot argument
            // and no update callback.
            _valueLink = sessionManager.SubscribeTo(Request.WorkbookName, Request.Worksheet, Request.CellAddress, Request.UnderlyingFilter, Request.StrategyFilter, Request.Fields, Request.SortOrder, false, Request.Precision, null, false);
            // A link value that is not an int becomes -1; status turns OK at once.
            value = SMValueFactory.Instance.ConstructScalar((_valueLink.Value as int?) ?? -1);
            status = OKStatus.Instance;
            OnStatusChanged();
        }

        #region Dispose Pattern Implementation

        private volatile IValueLink? _valueLink;
        private volatile bool _disposedValue;

        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // The link is disposed on both the disposing and non-disposing paths;
                // _disposedValue limits this to one time.
                _valueLink?.Dispose();
                _disposedValue = true;
            }

            base.Dispose(disposing);
        }

        #endregion

        #endregion
    }
}
