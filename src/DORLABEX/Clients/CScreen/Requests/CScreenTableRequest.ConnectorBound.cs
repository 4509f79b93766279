/*
 * Holds the parameters of a CScreen table query as read-only properties set once in the
 * constructor, and builds a response by handing itself and a connector to CScreenTableResponse.
 */
using DORLABEX.ConnectionManager.Factory.CScreen;
using DORLABEX.Clients.CScreen.Responses;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.Common.Interfaces;

namespace DORLABEX.Clients.CScreen.Requests
{
    public class CScreenTableRequest : Request<ICScreenConnector>
    {
        public string WorkbookName { get; }
        public string Worksheet { get; }
        public string CellAddress { get; }
        public string[] UnderlyingFilter { get; }
        public string[] StrategyFilter { get; }
        public string[] Fields { get; }
        public string[] SortOrder { get; }
        public bool IsSnapshot { get; }
        public int Precision { get; }


        /// <summary>
        /// Arguments are stored as given, with no null or range checks; the arrays keep the
        /// caller's references, so later changes to them show through the properties.
        /// </summary>
        public CScreenTableRequest(
            string workbookName,
            string worksheet,
            string cellAddress,
            string[] underlyingFilter,
            string[] strategyFilter,
            string[] fields,
            string[] sortOrder,
            bool isSnapshot,
            int precision)
        {
            WorkbookName = workbookName;
            Worksheet = worksheet;
            CellAddress = cellAddress;
            UnderlyingFilter = underlyingFilter;
            StrategyFilter = strategyFilter;
            Fields = fields;
            SortOrder = sortOrder;
            IsSnapshot = isSnapshot;
            Precision = precision;
        }


        /// <summary>
        /// The response gets this request along with the connector, so it reads every query
        /// parameter from here.
        /// </summary>
        protected override IResponse GetResponse(ICScreenConnector dp) =>
            new CScreenTableResponse(this, dp);
    }
}
