// Stand-in for the SSO service's API (SSOApiHandler, WeldeFen's SSOLoginHandler): JSON POSTs to /api/startAppSession,
// /api/checkPermissions, /api/heartbeatAppSession, /api/continueAppSession, /api/endAppSession and
// /api/makeCredentials, answered from the data file's "accounts" section (README, "Server stand-ins"). Unknown
// credentials, user or password and unknown tokens are refused with SSO's error object; a permission is granted
// only when the account lists it.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public sealed class SSO : HttpStandIn
    {
        /// <summary>The sessions this process's SSO stand-ins opened: token -> user (Zephyr's stand-in signs in with them).</summary>
        internal static readonly ConcurrentDictionary<string, string> Sessions = new ConcurrentDictionary<string, string>();
        private static int _issued;

        public SSO(StandInData data) : base(data) { }

        /// <summary>The account a user name names, or null.</summary>
        internal static JObject Account(StandInData data, string user) =>
            user == null ? null : data.Section("accounts")?[user] as JObject;

        /// <summary>The user of a live session's token, or null when the token or its account is unknown.</summary>
        internal static string UserOf(StandInData data, string token) =>
            token != null && Sessions.TryGetValue(token, out var user) && Account(data, user) != null ? user : null;

        /// <summary>Whether a live session's token is of an account granted the permission (the data servers' SSO sign-in).</summary>
        internal static bool Grants(StandInData data, string token, string permission) =>
            (Account(data, UserOf(data, token))?["permissions"] as JArray)?.Values<string>().Contains(permission, StringComparer.OrdinalIgnoreCase) == true;

        private string UserWithCredentials(string credentials) =>
            (Data.Section("accounts") as JObject)?.Properties()
                .FirstOrDefault(it => credentials != null && (string)it.Value["credentials"] == credentials)?.Name;

        private static string Open(string user)
        {
            // Three dot-separated parts, as the clients expect of a token.
            var token = $"sso.{user}.{Interlocked.Increment(ref _issued)}";
            Sessions[token] = user;
            return token;
        }

        private static JObject Result(JToken data) => new JObject { ["result"] = new JObject { ["code"] = "0", ["data"] = data } };

        private static JObject Refused(string code, string message) => new JObject { ["error"] = new JObject { ["code"] = code, ["message"] = message } };

        protected override void Handle(HttpListenerContext context, string body)
        {
            var request = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
            var token = (string)request["token"];
            JObject reply;
            switch (context.Request.Url.AbsolutePath.Split('/').Last())
            {
                case "startAppSession":
                case "continueAppSession":
                {
                    var user = UserWithCredentials((string)request["credentials"]);
                    reply = user == null ? Refused("401", "Invalid credentials")
                        : Result(new JObject { ["token"] = Open(user), ["user"] = user, ["globalId"] = user });
                    break;
                }
                case "checkPermissions":
                {
                    var user = UserOf(Data, token);
                    if (user == null) { reply = Refused("401", "Invalid token"); break; }
                    var account = Account(Data, user);
                    var granted = (account["permissions"] as JArray)?.Values<string>().ToList() ?? new System.Collections.Generic.List<string>();
                    var checks = new JArray(((request["permissionChecks"] as JArray) ?? new JArray()).Select(check =>
                        granted.Contains((string)check["permissions"], StringComparer.OrdinalIgnoreCase)
                            ? new JObject { ["code"] = "0", ["message"] = "OK", ["token"] = token }
                            : new JObject { ["code"] = "403", ["message"] = "Not permitted" }));
                    reply = Result(new JObject { ["permissionChecks"] = checks, ["apps"] = account["apps"] ?? new JObject(), ["attributes"] = account["attributes"] ?? new JObject() });
                    break;
                }
                case "heartbeatAppSession":
                {
                    var user = UserOf(Data, token);
                    reply = user == null ? Refused("401", "Invalid token")
                        : Result(new JObject { ["reauthenticationAdvised"] = (bool?)Account(Data, user)["reauthenticationAdvised"] ?? false });
                    break;
                }
                case "endAppSession":
                    Sessions.TryRemove(token ?? "", out _);
                    reply = Result(new JObject());
                    break;
                case "makeCredentials":
                {
                    // By user and password (WeldeFen's sign-in dialog) or for a live session's user (SSOConnectionManager's partner credentials).
                    var user = (string)request["username"];
                    var account = token != null ? Account(Data, UserOf(Data, token)) : Account(Data, user);
                    if (account == null || token == null && (string)account["password"] != (string)request["password"])
                        reply = Refused("401", "Invalid user or password");
                    else
                        reply = Result(new JArray(new JObject { ["code"] = "0", ["credentials"] = account["credentials"] }));
                    break;
                }
                default:
                    Reply(context, 404, "text/plain", "not found");
                    return;
            }
            Reply(context, 200, "application/json", reply.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
