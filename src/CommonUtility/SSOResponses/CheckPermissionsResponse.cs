/*
 * Holds a permission-check response: a top-level code and message, plus a data section. That
 * section contains a list of per-permission results, each with its own code, message, token and
 * specialized flag, and a map from a string key to lists of app entries. Each app entry carries a
 * user ID, an app key and an attribute map.
 */
using System.Collections.Generic;

namespace CommonUtility.SSOResponses
{
    public class CheckPermissionsResponse
    {
        public string code { get; set; }
        public string message { get; set; }
        public Data data { get; set; }

        public class Data
        {
            public List<PermissionCheck> permissionChecks { get; set; }
            public Dictionary<string, List<AppDataItem>> apps { get; set; }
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
            public Dictionary<string, string> attributes { get; set; }
        }
    }
}
