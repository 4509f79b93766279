namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    /// <summary>
    /// Field names of the record replies that the connection, auto-update and connection-test
    /// links send; readers look the fields up by these same names.
    /// </summary>
    public static class ReplyFieldList
    {
        public const string Username = "Username";
        public const string Status = "Status";
        public const string StatusCode = "StatusCode";
        public const string StatusDescription = "StatusDescription";
        public const string UsingLauncherSSO = "UsingLauncherSSO";
        public const string SettingsIcon = "SettingsIcon";
        public const string SettingsText = "SettingsText";
        public const string DisableAllButtons = "DisableAllButtons";
        public const string RefDataIcon = "RefDataIcon";
        public const string RefDataText = "RefDataText";
        public const string SSOEnvironment = "SSOEnvironment";
        public const string SSOUsername = "SSOUsername";
        public const string SSOToken = "SSOToken";
        public const string SSOLorreTorAuthorized = "SSOLorreTorAuthorized";
        public const string SSOCScreenAuthorized = "SSOCScreenAuthorized";
        public const string SSOIPAAuthorized = "SSOIPAAuthorized";
        public const string SSOIDAPIAuthorized = "SSOIDAPIAuthorized";
        public const string InstallerPath = "InstallerPath";
        public const string ReportPath = "ReportPath";
        public const string Error = "Error";
    }
}
