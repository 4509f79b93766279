using DORLABEX.ConnectionManager.Common.Interfaces;
using DORLABEX.ConnectionManager.SSO.Entities;

namespace DORLABEX.ConnectionManager.SSO.Interfaces
{
    public interface ISSOConnector : IConnector<Input, Output>
    {
        /// <summary>
        /// Takes the launcher's credentials, user and app key; the session starts on the next Step.
        /// </summary>
        void Initialize(string url, string credentials, string user, string appKey);
    }
}
