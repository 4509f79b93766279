/*
 * Contract for supplying connection parameters and exposing the shared SessionManager that the
 * manager connects and refreshes through.
 */
using DORLABEX.ConnectionManager.CScreen.Entities;
using DORLABEX.ConnectionManager.Common.Interfaces;
using DORLABEX.CScreen;

namespace DORLABEX.ConnectionManager.CScreen.Interfaces
{
    public interface ICScreenConnector : IConnector<Input, Output>
    {
        void Initialize(string url, bool useToken, string username, string token, string password, bool autoRefreshEnabled);

        SessionManager GetSessionManager();
    }
}
