/*
 * Contract for an IPA connector. It adds credential setup and access to the session manager to the
 * generic connector over Input and Output.
 */
using DORLABEX.ConnectionManager.Common.Interfaces;
using DORLABEX.ConnectionManager.IPA.Entities;
using DORLABEX.IPA;

namespace DORLABEX.ConnectionManager.IPA.Interfaces
{
    public interface IIPAConnector : IConnector<Input, Output>
    {
        /// <summary>
        /// Pass a token when useToken is true, otherwise a username and password.
        /// </summary>
        void Initialize(string url, bool useToken, string username, string token, string password);

        SessionManager GetSessionManager();
    }
}
