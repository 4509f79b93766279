/*
 * Carries the arguments of a session manager subscription: the workbook, worksheet and cell
 * address that identify the target, plus optional filter, field and sort arrays and a precision.
 * CScreenSubscriptionResponse passes them to SubscribeTo as they are, so null arrays stay null.
 */
namespace DORLABEX.Clients.CScreen.Requests
{
    using DORLABEX.ConnectionManager.Factory.CScreen;
    using DORLABEX.Clients.Common.Requests;
    using DORLABEX.Clients.CScreen.Responses;

    public class CScreenSubscriptionRequest : Request<ICScreenConnector>
    {
        public string WorkbookName { get; }
        public string Worksheet { get; }
        public string CellAddress { get; }
        public string[]? UnderlyingFilter { get; }
        public string[]? StrategyFilter { get; }
        public string[]? Fields { get; }
        public string[]? SortOrder { get; }
        /// <summary>
        /// Forwarded unchanged to SubscribeTo; no range is checked here.
        /// </summary>
        public int Precision { get; }

        public CScreenSubscriptionRequest(string workbookName, string worksheet, string cellAddress, string[]? underlyingFilter, string[]? strategyFilter, string[]? fields, string[]? sortOrder, int precision)
        {
            WorkbookName = workbookName;
            Worksheet = worksheet;
            CellAddress = cellAddress;
            UnderlyingFilter = underlyingFilter;
            StrategyFilter = strategyFilter;
            Fields = fields;
            SortOrder = sortOrder;
            Precision = precision;
        }

        protected override Clients.Common.Interfaces.IResponse GetResponse(ICScreenConnector dp) => new CScreenSubscriptionResponse(this, dp);
    }
}
