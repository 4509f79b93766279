/*
 * Subscription request for a whole table; it reuses every argument of CScreenSubscriptionRequest
 * and adds IsSnapshot, which the constructor always sets to false, so CScreenTableResponse never
 * drops its link after an update.
 */
namespace DORLABEX.Clients.CScreen.Requests
{
    using DORLABEX.ConnectionManager.Factory.CScreen;
    using DORLABEX.Clients.Common.Requests;
    using DORLABEX.Clients.CScreen.Responses;

    public class CScreenTableRequest : CScreenSubscriptionRequest
    {
        public bool IsSnapshot { get; }

        public CScreenTableRequest(string workbookName, string worksheet, string cellAddress, string[] underlyingFilter, string[] strategyFilter, string[] fields, string[] sortOrder, int precision) 
            : base(workbookName, worksheet, cellAddress, underlyingFilter, strategyFilter, fields, sortOrder, precision)
        {
            IsSnapshot = false;
        }
    }
}
