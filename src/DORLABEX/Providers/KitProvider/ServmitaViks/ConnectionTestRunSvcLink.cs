/*
 * Runs the registered connection test once per link and replies with the report path and error
 * text. When no handler is registered, an error reply with an empty path is sent immediately
 * instead.
 */
using CU.Core.Misc;

using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory;

using DORLABEX.Base.Connection;
using CU.ShMem;

using CommonUtility;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    /// <summary>
    /// Connection Test(s) Service to be used by the TerminalPlatform Service Link
    /// </summary>
    public class ConnectionTestRunSvcLink : ConnectionTestRunSvcLinkBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="link">NodeSvcLink of this instance</param>
        public ConnectionTestRunSvcLink(NodeSvcLink link) : base(link)
        {
            var handler = ConnectionTestRunSvcLinkBase.RunTestHandler;
            if (handler == null)
            {
                ReplyBuilder.Set(ReplyFieldList.ReportPath, new TString(string.Empty));
                ReplyBuilder.Set(ReplyFieldList.Error, new TString("No handler for connection test"));
                FlushReply();
                return;
            }

            var self = this;
            // The handler reports the outcome through this callback. Nulls become empty strings,
            // so both fields are always set before the flush.
            handler((reportPath, error) =>
            {
                self.ReplyBuilder.Set(ReplyFieldList.ReportPath, new TString(reportPath ?? string.Empty));
                self.ReplyBuilder.Set(ReplyFieldList.Error, new TString(error ?? string.Empty));
                self.FlushReply();
            });
        }
    }
}
