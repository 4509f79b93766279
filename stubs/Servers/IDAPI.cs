// Stand-in for the IDAPI data server and its field catalogue (IDAPIConnection; the connection manager's "IDAPI" and "FIELDCATALOG"
// entries point at Address). Every call needs "Authorization: Bearer <token>" (the SSO token; when the "idapi"
// section names a "token", that one). GET: the field catalogue (security.config, organization.config, field.{tag:
// {export}}), from the section's "fields". POST: a RequestMessage, answered {"results":[one per identifier],
// "accounting":{...}}: a bond's asked tags from "bonds", a curve's header and points from "curves" (filtered by
// the asked dates and tenors, or its tenor list), an unknown identifier an error; "usedInstruments" counts the
// distinct bonds answered, against the section's "cap".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public sealed class IDAPI : HttpStandIn
    {
        private readonly HashSet<string> _used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public IDAPI(StandInData data) : base(data) { }

        private JObject Section => Data.Section("idapi") as JObject ?? new JObject();

        protected override void Handle(HttpListenerContext context, string body)
        {
            var auth = context.Request.Headers["Authorization"] ?? "";
            var token = (string)Section["token"];
            if (!auth.StartsWith("Bearer ") || auth.Length == 7 || (token != null && auth.Substring(7) != token))
            {
                Reply(context, 401, "text/plain", "Unauthorized");
                return;
            }
            Reply(context, 200, "application/json", (context.Request.HttpMethod == "GET" ? Catalogue() : Answer(JObject.Parse(body))).ToString());
        }

        /// <summary>The catalogue: each field's column and category, the category tree, the export flags.</summary>
        private JObject Catalogue()
        {
            var fields = Section["fields"] as JObject ?? new JObject();
            var columns = new JObject();
            var export = new JObject();
            var tree = new JArray();
            foreach (var field in fields.Properties())
            {
                var category = (string)field.Value["category"] ?? "";
                columns[field.Name] = new JObject { ["name"] = field.Value["name"] ?? field.Name, ["dataType"] = field.Value["dataType"] ?? "string", ["category"] = category.Split('|').Last() };
                export[field.Name] = new JObject { ["export"] = (bool?)field.Value["export"] ?? true };
                var level = tree;
                foreach (var name in category.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var node = level.OfType<JObject>().FirstOrDefault(n => (string)n["name"] == name);
                    if (node == null) level.Add(node = new JObject { ["name"] = name });
                    level = node["children"] as JArray ?? (JArray)(node["children"] = new JArray());
                }
            }
            foreach (var leaf in tree.Descendants().OfType<JObject>().Where(n => n["children"] is JArray c && c.Count == 0).ToList())
                leaf.Remove("children");
            return new JObject
            {
                ["security"] = new JObject { ["config"] = new JObject { ["categoryConfig"] = tree, ["columnConfig"] = columns, ["repeatingConfig"] = new JObject() } },
                ["organization"] = new JObject { ["config"] = new JObject { ["categoryConfig"] = new JArray(), ["columnConfig"] = new JObject() } },
                ["field"] = export,
            };
        }

        private JObject Answer(JObject request)
        {
            var spec = request["outputSpec"] as JObject ?? new JObject();
            var results = new JArray();
            foreach (var input in request["inputList"] ?? new JArray())
            {
                var id = (string)input["identifier"]?["securityIdentifierValue"] ?? "";
                var curve = Section["curves"]?[id] as JObject;
                var bond = Section["bonds"]?[id] as JObject;
                if (input["curveValues"] != null)
                    results.Add(curve == null ? Error(id) : Curve(input, spec, curve));
                else
                    results.Add(bond == null ? Error(id) : Bond(spec, bond));
                if (input["curveValues"] == null && bond != null) lock (_used) _used.Add(id);
            }
            int used;
            lock (_used) used = _used.Count;
            return new JObject
            {
                ["results"] = results,
                ["accounting"] = new JObject { ["usedInstruments"] = used, ["cap"] = Section["cap"] ?? 0, ["description"] = $"{used} of {Section["cap"] ?? 0} instruments used" },
            };
        }

        private static JObject Error(string id) =>
            new JObject { ["priceMaster"] = new JObject { ["errorCode"] = "NOT_FOUND", ["errorMessage"] = "Unknown identifier " + id } };

        /// <summary>The asked tags (securityMaster, priceMaster, corpAction lists) the bond has, at their dotted paths.</summary>
        private static JObject Bond(JObject spec, JObject bond)
        {
            var result = new JObject();
            foreach (var tag in new[] { "securityMaster", "priceMaster", "corpAction" }.SelectMany(list => spec[list]?.Values<string>() ?? new string[0]))
            {
                var value = bond.SelectToken(tag);
                if (value == null) continue;
                var parts = tag.Split('.');
                var node = result;
                foreach (var part in parts.Take(parts.Length - 1))
                    node = node[part] as JObject ?? (JObject)(node[part] = new JObject());
                node[parts.Last()] = value.DeepClone();
            }
            return result;
        }

        /// <summary>
        /// A curve's header and its points between the asked dates (intraday: the last date's) for the asked tenors;
        /// asked for its tenors only (no frequency), the tenors its points have, in their order.
        /// </summary>
        private static JObject Curve(JToken input, JObject spec, JObject curve)
        {
            var points = (curve["points"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            var result = new JObject { ["curveHeaderData"] = new JObject { ["curvesHeader"] = curve["header"]?.DeepClone() ?? new JObject() } };
            if (input["frequency"] == null)
            {
                var tenors = points.Select(p => (string)p["tenor"]).Distinct();
                result["curveValues"] = new JArray(new JObject { ["curveValues"] = new JObject { ["tenors"] = string.Join(" ", tenors) } });
                return result;
            }
            DateTime Date(JObject p) => DateTime.Parse((string)p["date"], CultureInfo.InvariantCulture);
            var tenor = (string)input["tenor"] ?? "allTenors";
            var asked = new HashSet<string>(tenor.Split(','), StringComparer.OrdinalIgnoreCase);
            IEnumerable<JObject> chosen = points.Where(p => tenor == "allTenors" || asked.Contains((string)p["tenor"]));
            if (input["startDate"] == null)
                chosen = chosen.Where(p => points.Count > 0 && Date(p) == points.Max(Date));
            else
            {
                var start = DateTime.Parse((string)input["startDate"], CultureInfo.InvariantCulture);
                var end = input["endDate"] == null ? DateTime.MaxValue : DateTime.Parse((string)input["endDate"], CultureInfo.InvariantCulture);
                if (end.Year == 1) end = DateTime.MaxValue; // no end date asked
                chosen = chosen.Where(p => Date(p) >= start && Date(p) <= end);
            }
            var values = new JArray();
            foreach (var point in chosen)
            {
                var copy = (JObject)point.DeepClone();
                copy.Remove("date");
                copy["curveTime"] = Date(point).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
                values.Add(new JObject { ["curveValues"] = new JObject { ["curvePoints"] = copy } });
            }
            result["curveValues"] = values;
            return result;
        }
    }
}
