/*
 * Lists the connection stages that Output.Status moves through and turns them into readable text.
 * Connect goes from Connecting through the token and permission stages to Connected. Heartbeats
 * pass through HeartbeatSending and HeartbeatSent and can end in TokenExpired or
 * ReauthenticationAdvised. GetDescription supplies fixed text per stage, and its overload that
 * takes a manager substitutes the proxy's error text for Error.
 */
namespace DradaVo.ConnectionManager.SSO.Entities
{
    public enum Status
    {
        /// <summary>
        /// Set to -1 so that Idle takes 0; a new Output therefore starts Idle, and Step connects
        /// from there.
        /// </summary>
        Error = -1,

        Idle,

        Connecting,    // connection request is issued

        Connected,  // stateless connection is established
        
        Disconnecting, // termination request is issued

        Disconnected,  // no connection

        TokenRequested,
        
        TokenRetrieved,

        TokenNotRetrieved,

        PermissionsChecking,

        PermissionsChecked,

        HeartbeatSending,
        
        HeartbeatSent,

        ReauthenticationAdvised,

        TokenExpired,

        WebRedirect

    }

    internal static class Descriptions
    {
        /// <summary>
        /// Gives fixed text for the progress stages; Error, Idle, TokenExpired and WebRedirect fall
        /// through to the enum name.
        /// </summary>
        public static string GetDescription(this Status status)
        {
            switch (status)
            {
                case Status.Connecting:
                    return "App session is being started";
                case Status.Connected:
                    return "App session is started, token is retrieved and permissions are checked";
                case Status.Disconnecting:
                    return "App session is being ended";
                case Status.Disconnected:
                    return "App session is ended";
                case Status.TokenRequested:
                    return "Token is requested";
                case Status.TokenRetrieved:
                    return "Token is retrieved";
                case Status.TokenNotRetrieved:
                    return "Unable to retrieve token";
                case Status.PermissionsChecking:
                    return "Permissions are being checked";
                case Status.PermissionsChecked:
                    return "Permissions are checked";
                case Status.HeartbeatSending:
                    return "Heartbeat is being sent";
                case Status.HeartbeatSent:
                    return "Heartbeat is sent";
                case Status.ReauthenticationAdvised:
                    return "Authentication is requested";
                default:
                    return status.ToString();
            }
        }

        /// <summary>
        /// Returns the proxy's error text only when describing Error while the manager is currently
        /// in Error; any other case uses the fixed text, so describing a past Error yields just
        /// "Error".
        /// </summary>
        public static string GetDescription(this Status status, SSOConnectionManager connectionManager) 
            => status == Status.Error &&
               connectionManager.Output.Status == status
                ? connectionManager.Error
                : status.GetDescription();
    }
}
