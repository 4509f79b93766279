// Stands in for IPA's REST API (DORLABEX.IPA.Data's IPAAuthenticator, IPADataRequester, IPAMinimumDateRequester):
// POST /openapi/authenticate {userName,password} -> {token}; POST /openapi/authenticateToken (header iceSSOToken);
// POST /openapi/calculate (Bearer) one row a call -> {"apiPyResults":[{serverName: "value", ...}]};
// GET /openapi/date?type=PREVIOUS-MONTH-END -> {date}. Answers from the data file's "ipa" section (README,
// "Server stand-ins"): per identifier its values by server field name; the row's inputs come back as sent.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public sealed class IPA : HttpStandIn
    {
        readonly ConcurrentDictionary<string, bool> _tokens = new ConcurrentDictionary<string, bool>();

        public IPA(StandInData data) : base(data) { }

        JToken Section => Data.Section("ipa") ?? new JObject();

        protected override void Handle(HttpListenerContext context, string body)
        {
            var path = context.Request.Url.AbsolutePath.TrimEnd('/');
            if (path == "/openapi/authenticate")
            {
                var rq = JObject.Parse(body);
                var password = (string)Section["users"]?[(string)rq["userName"] ?? ""];
                if (password == null || password != (string)rq["password"])
                    Json(context, 401, new JObject { ["errorDetails"] = Error("401", "Wrong Username or Password") });
                else
                    Json(context, 200, new JObject { ["token"] = Issue(Guid.NewGuid().ToString("N")) });
                return;
            }
            if (path == "/openapi/authenticateToken")
            {
                var token = context.Request.Headers["iceSSOToken"];
                if (Section["tokens"]?.Values<string>().Contains(token) != true && !SSO.Grants(Data, token, "BNDNLYTCS"))
                    Json(context, 401, new JObject { ["errorDetails"] = new JArray(Error("401", "Invalid Token")) });
                else
                    Json(context, 200, new JObject { ["token"] = Issue(token) });
                return;
            }
            var bearer = context.Request.Headers["Authorization"] ?? "";
            if (!bearer.StartsWith("Bearer ") || !_tokens.ContainsKey(bearer.Substring(7)))
            {
                Json(context, 401, new JObject { ["errorDetails"] = new JArray(Error("401", "Token expired")) });
                return;
            }
            if (path == "/openapi/calculate")
                Json(context, 200, Calculate(JObject.Parse(body)));
            else if (path == "/openapi/date" && context.Request.QueryString["type"] == "PREVIOUS-MONTH-END")
            {
                var asOf = (DateTime?)Section["asOf"] ?? DateTime.Today;
                Json(context, 200, new JObject { ["date"] = new DateTime(asOf.Year, asOf.Month, 1).AddDays(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) });
            }
            else
                Json(context, 404, new JObject { ["errorDetails"] = new JArray(Error("404", "Not served: " + context.Request.Url.PathAndQuery)) });
        }

        string Issue(string token)
        {
            _tokens[token] = true;
            return token;
        }

        /// <summary>Each row: the identifier's values from the file for the asked fields, its inputs as sent.</summary>
        JObject Calculate(JObject rq)
        {
            var results = new JArray();
            var errors = new JArray();
            foreach (var input in rq["inputList"] ?? new JArray())
            {
                var id = (string)input["identifier"]?["securityIdentifierValue"];
                if (!(Section["securities"]?[id ?? ""] is JObject values))
                {
                    errors.Add(Error("INVALID_IDENTIFIER", "Unknown identifier: " + id));
                    continue;
                }
                values = (JObject)values.DeepClone();
                values["identifier"] = id;
                var settle = DateTime.ParseExact((string)input["settlementDate"]["dateString"], "yyyyMMdd", CultureInfo.InvariantCulture);
                values["settlementDate"] = settle.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                var inputValue = (string)input["calculationInput"]?["inputValue"];
                var inputField = (string)input["calculationInput"]?["inputType"] == "PriceClean" ? "price" : (string)input["calculationInput"]?["inputType"] == "YieldToMaturity" ? "ytm" : null;
                if (inputField != null && !string.IsNullOrEmpty(inputValue))
                    values[inputField] = inputValue;
                var row = new JObject();
                foreach (var field in (rq["outputFields"] ?? new JArray()).Values<string>())
                    if (values[field] != null)
                        row[field] = Convert.ToString(((JValue)values[field]).Value, CultureInfo.InvariantCulture);
                results.Add(row);
            }
            var reply = new JObject { ["apiPyResults"] = results };
            if (errors.Count > 0)
                reply["errorDetails"] = errors;
            return reply;
        }

        static JObject Error(string code, string description) => new JObject { ["errorCode"] = code, ["errorDescription"] = description };

        static void Json(HttpListenerContext context, int status, JObject reply) => Reply(context, status, "application/json", reply.ToString(Newtonsoft.Json.Formatting.None));
    }
}
