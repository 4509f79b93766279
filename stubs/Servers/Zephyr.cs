// Stand-in for the Zephyr login server (ZephyrLoginHandler, ZephyrConnectionManager, the two
// ZephyrHeartbeatSenders): form POSTs to /login (user with password, or with a live SSO token of the SSO stand-in),
// /initparams and /heartbeat, answered from the data file's "accounts" section (README, "Server stand-ins"): the
// session string carries the account's "session" values (the market centre's conn.dflt.url/conn.dflt.port/conn.type),
// the init parameters are the account's "initParams". An unknown user, a wrong password or token is refused with
// the reason; an unknown session key is refused too. A heartbeat answers with a new session key, which the client
// uses from then on (ZephyrHeartbeatSender); the old key stays valid. The admin-messages list (Notifications.Path),
// which NotificationsRequester posts with the Zephyr session or with an SSO token's cookie, is answered by Notifications.Answer. The
// workspace download (/persistence, action=read, the session key as password) is the account's "workspace" properties
// (e.g. the ZE aliases, "global.zenvinex.*"), packed as the client asked ("#VERSION2;": deflated, base64). The web
// server's /futureschain lists a root's expired contracts from the "symbols" section's chain.
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public sealed class Zephyr : HttpStandIn
    {
        private readonly ConcurrentDictionary<string, string> _keys = new ConcurrentDictionary<string, string>();
        private readonly Random _random = new Random();

        public Zephyr(StandInData data) : base(data) { }

        protected override void Handle(HttpListenerContext context, string body)
        {
            var form = HttpUtility.ParseQueryString(body);
            switch (context.Request.Url.AbsolutePath.Split('/').Last())
            {
                case "login": Reply(context, 200, "text/plain", Login(form)); return;
                case "initparams":
                {
                    var user = UserOf(form);
                    if (user == null) { Reply(context, 401, "text/plain", "unknown session"); return; }
                    var text = new StringBuilder();
                    foreach (var it in (SSO.Account(Data, user)["initParams"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                        text.Append(it.Name).Append('=').Append(((string)it.Value).Replace("\\", "\\\\")).Append('\n');
                    Reply(context, 200, "text/plain", text.ToString());
                    return;
                }
                case "list":
                {
                    var cookie = context.Request.Headers["Cookie"] ?? "";
                    var token = cookie.StartsWith("iceSsoCookie=") ? cookie.Substring("iceSsoCookie=".Length) : null;
                    if (UserOf(form) == null && SSO.UserOf(Data, token) == null) { Reply(context, 401, "text/plain", "unknown session"); return; }
                    Reply(context, 200, "application/json", Notifications.Answer(Data, body));
                    return;
                }
                case "persistence":
                {
                    var user = form["action"] == "read" && _keys.TryGetValue(form["password"] ?? "", out var owner) && owner == form["username"] ? owner : null;
                    if (user == null) { Reply(context, 200, "text/plain", "error:unknown session"); return; }
                    var text = new StringBuilder();
                    foreach (var it in (SSO.Account(Data, user)["workspace"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                        text.Append(it.Name).Append('=').Append(((string)it.Value).Replace("\\", "\\\\")).Append('\n');
                    Reply(context, 200, "text/plain", "ok:#VERSION2;" + Convert.ToBase64String(CommonUtility.ZipUtils.compress(Encoding.ASCII.GetBytes(text.ToString()))));
                    return;
                }
                case "heartbeat":
                {
                    var user = UserOf(form);
                    Reply(context, 200, "application/json", user == null ? "{\"error\":\"unknown session\"}" : $"{{\"ok\":true,\"key\":\"{NewKey(user)}\"}}");
                    return;
                }
                case "futureschain":
                {
                    // A root's contracts (FuturesChainProvider): the file's expired chain members ("e:"); the client takes the
                    // live ones from the market centre's symbol list when the page lists none.
                    var query = context.Request.QueryString;
                    if (UserOf(query) == null) { Reply(context, 200, "text/plain", "error:unknown session"); return; }
                    var chain = (Data.Section("symbols")?[query.GetValues("symbol")?.Last() ?? ""]?["chain"] as JArray) ?? new JArray();
                    Reply(context, 200, "text/plain", "ok:e:" + string.Join(";", chain.Where(m => m["strike"] == null && (DateTime)m["expiration"] < DateTime.UtcNow.Date)
                        .Select(m => $"{m["symbol"]},{(DateTime)m["expiration"]:yyyyMMdd},{((DateTime)m["expiration"]).Month} {((DateTime)m["expiration"]).Year}"))); // delivery month and year
                    return;
                }
                default: Reply(context, 404, "text/plain", "not found"); return;
            }
        }

        private string UserOf(NameValueCollection form) =>
            form["key"] != null && _keys.TryGetValue(form["key"], out var user) && user == form["username"] && SSO.Account(Data, user) != null ? user : null;

        private string NewKey(string user)
        {
            string key;
            lock (_random) key = _random.Next(0x10000000, int.MaxValue).ToString("x8"); // ten characters at most: a valid key
            _keys[key] = user;
            return key;
        }

        private string Login(NameValueCollection form)
        {
            var user = form["username"];
            var account = SSO.Account(Data, user);
            string reason = null;
            if (account == null) reason = "Unknown user";
            else if (form["token"] != null ? SSO.UserOf(Data, form["token"]) != user : form["password"] == null || (string)account["password"] != form["password"])
                reason = form["token"] != null ? "Invalid token" : "Invalid password";
            if (reason != null)
                return $"login.success=false\nlogin.ssoAttributes=icetfa.message={reason}#icetfa.code=401\n";

            var session = $"auth.username={user}#auth.key={NewKey(user)}";
            foreach (var it in (account["session"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                session += $"#{it.Name}={it.Value}";
            return $"login.success=true\nlogin.webserver={Address}\nlogin.cbid={(string)account["cbid"] ?? "1"}\nlogin.sess={session}\n";
        }
    }
}
