namespace DORLABEX.ConnectionManager.SSO.Entities
{
    /// <summary>
    /// Unknown is both the state before Initialize and the state of a session whose permission
    /// check gave no answer; the hub carries on in both with its configured credentials.
    /// </summary>
    public enum Status
    {
        Error = -1,
        Unknown = 0,
        Initializing,
        Connecting,
        /// <summary>Signed in, every requested permission granted.</summary>
        Authenticated,
        /// <summary>Signed in, some requested permissions granted.</summary>
        Permissions,
        /// <summary>Signed in, none of the requested permissions granted.</summary>
        Permissionless,
        /// <summary>The server advised re-authentication: the launcher has to hand over new credentials.</summary>
        PreviousAppKeyTransition,
        Disconnecting,
        Disconnected
    }
}
