/*
 * Shape of the checkPermissions reply. SSOApiHandler.CheckPermissions reads permissionChecks by
 * position, in the order of the requested permissions, and treats code "0" as granted. It looks up
 * apps entries by key for their userId, attributes and roles, and it reads the data-level
 * attributes for the CQ data URL.
 */
using System.Collections.Generic;

namespace DradaVo.ConnectionManager.SSO.Proxy
{
    public class CheckedPermissions
    {
        public string code { get; set; }
        public string message { get; set; }
        public Data data { get; set; }
        public class Data
        {
            public List<PermissionCheck> permissionChecks { get; set; }
            public Dictionary<string, List<AppDataItem>> apps { get; set; }

            public Dictionary<string, string> attributes { get; set; }
        }
        public class PermissionCheck
        {
            public string code { get; set; }
            public string message { get; set; }
            public string token { get; set; }
            public bool specialized { get; set; }
        }
        public class AppDataItem
        {
            public string userId { get; set; }
            public string appKey { get; set; }
            public Dictionary<string,string> attributes { get; set; }

            public List<string> roles { get; set; }
        }
    }
}
