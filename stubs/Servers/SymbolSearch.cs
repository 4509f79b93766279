// Part of the servers' stand-ins (stubs/Servers): the symbol search server ("symsrch.server" of the Zephyr init
// parameters) that SymbolLookupQuery and SymbolsAutoComplete post forms to: /facets, /search
// (query s, paging start/rows, group=<facet>, filter.<facet>=a,b), /suggest (s, type t), /feedback. It answers
// from the data file's "symbols" section: { "IBM": { "description": ..., "exchange": ..., "type": ... }, ... }.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public sealed class SymbolSearch : HttpStandIn
    {
        /// <summary>The facets a search can group and filter by: keys every symbol carries.</summary>
        static readonly string[] Facets = { "exchange", "type" };

        /// <summary>A suggestion reply holds at most this many symbols (the client asks again for longer keywords).</summary>
        const int MaxSuggestions = 10;

        public SymbolSearch(StandInData data) : base(data) { }

        protected override void Handle(HttpListenerContext context, string body)
        {
            var form = Form(body);
            switch (context.Request.Url.AbsolutePath.Trim('/').ToLowerInvariant())
            {
                case "facets":
                    Reply(context, 200, "application/json", new JObject { ["facets"] = new JArray(Facets) }.ToString());
                    break;
                case "search":
                    Reply(context, 200, "application/json", Search(form).ToString());
                    break;
                case "suggest":
                    Reply(context, 200, "application/json", Suggest(form).ToString());
                    break;
                case "feedback":
                    Reply(context, 200, "application/json", "{}");
                    break;
                default:
                    Reply(context, 404, "text/plain", "unknown path");
                    break;
            }
        }

        JObject Search(ILookup<string, string> form)
        {
            var text = form["s"].FirstOrDefault() ?? "";
            var matches = Symbols().Where(s => Matches(s, text));
            foreach (var filter in form.Where(f => f.Key.StartsWith("filter.") && f.Key != "filter.operator.OR"))
            {
                var values = new HashSet<string>(filter.SelectMany(v => v.Split(',')), StringComparer.OrdinalIgnoreCase);
                var facet = filter.Key.Substring("filter.".Length);
                matches = matches.Where(s => values.Contains(Value(s, facet))).ToList();
            }
            var found = matches.ToList();
            int.TryParse(form["start"].FirstOrDefault(), out var start);
            int.TryParse(form["rows"].FirstOrDefault(), out var rows);
            start = Math.Max(0, Math.Min(start, found.Count));
            var page = found.Skip(start).Take(Math.Max(0, rows)).ToList();

            var groups = new JObject();
            foreach (var facet in form["group"].Distinct().Where(g => Facets.Contains(g)))
                groups[facet] = new JObject(found.GroupBy(s => Value(s, facet)).Where(g => g.Key != "")
                    .Select(g => new JProperty(g.Key, g.Count().ToString())));
            return new JObject
            {
                ["numFound"] = found.Count.ToString(),
                ["offset"] = start.ToString(),
                ["size"] = page.Count.ToString(),
                ["groups"] = groups,
                ["results"] = new JArray(page.Select(s => new JObject
                {
                    ["t"] = s.Name, ["d"] = Value(s, "description"), ["e"] = Value(s, "exchange"), ["type"] = Value(s, "type")
                })),
            };
        }

        JObject Suggest(ILookup<string, string> form)
        {
            var keyword = form["s"].FirstOrDefault() ?? "";
            var type = form["t"].FirstOrDefault();
            var found = Symbols().Where(s => s.Name.StartsWith(keyword, StringComparison.OrdinalIgnoreCase)
                && (type == null || string.Equals(Value(s, "type"), type, StringComparison.OrdinalIgnoreCase)));
            return new JObject
            {
                ["results"] = new JArray(found.Take(MaxSuggestions).Select(s => new JObject
                {
                    ["t"] = s.Name, ["d"] = Value(s, "description"), ["e"] = Value(s, "exchange")
                })),
            };
        }

        /// <summary>A symbol matches when its name starts with the text or its description holds it; no text matches all.</summary>
        static bool Matches(JProperty symbol, string text) => text == ""
            || symbol.Name.StartsWith(text, StringComparison.OrdinalIgnoreCase)
            || Value(symbol, "description").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;

        IEnumerable<JProperty> Symbols() => ((Data.Section("symbols") as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
            .OrderBy(s => s.Name, StringComparer.Ordinal);

        static string Value(JProperty symbol, string key) => (string)(symbol.Value as JObject)?[key] ?? "";

        /// <summary>The form's fields (a name may repeat), unescaped.</summary>
        static ILookup<string, string> Form(string body) => body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Split(new[] { '=' }, 2))
            .ToLookup(p => Unescape(p[0]), p => p.Length > 1 ? Unescape(p[1]) : "");

        static string Unescape(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
    }
}
