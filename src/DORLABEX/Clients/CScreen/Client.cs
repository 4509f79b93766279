/*
 * Specializes the shared generic client for the CScreen connector, only passing that connector to
 * its base class.
 */
using DORLABEX.ConnectionManager.Factory.CScreen;
using DORLABEX.Clients.Common;

namespace DORLABEX.Clients.CScreen
{
    public class Client : Client<ICScreenConnector>
    {
        #region Constructor
        public Client(ICScreenConnector connector) : base(connector)
        {
        }
        #endregion
    }
}
