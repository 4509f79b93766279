using CU.Core.Misc;

using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory;

using DORLABEX.Base.Misc;

using CU.ShMem;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    /// <summary>
    /// ExternalCommand Service to be used by the TerminalPlatform Service Link
    /// </summary>
    public class ExternalCommandSvcLink : ExternalCommandSvcLinkBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="link">NodeSvcLink of this instance</param>
        public ExternalCommandSvcLink(NodeSvcLink link) : base(link)
        {
            // A missing receiver silently skips the command, but the reply is still flushed so the
            // request completes.
            if (ExternalCommand.CommandReceiver != null)
            {
                // The raw request value is cast to the command enum without range checking.
                ExternalCommand.CommandReceiver.ExecuteCommand((EExternalCommand)RqView.Value);
            }
            FlushReply();
        }
    }
}
