// Stands in for the symbol cross-reference lookup that SymbolXRefRequester posts to (form POST s=<text>&apikey=...,
// at the server-info configuration's "XRef" address). Answers from the data file's "symbols" section: each served symbol
// lists the other names it is known by,
//   "symbols": { "CAT": { "description": "...", "exchange": "NYSE", "type": "Stock", "xref": [ "CAT UN EQUITY" ] } }
// and a lookup (case-insensitive) answers the reply SymbolXRefParser reads, one entry per symbol listing the text:
//   {"results":[{"t":"CAT","d":"...","e":"NYSE","type":"Stock"}]}      (no symbol: {"results":[]})
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public sealed class XRef : HttpStandIn
    {
        public XRef(StandInData data) : base(data) { }

        protected override void Handle(HttpListenerContext context, string body)
        {
            var text = body.Split('&').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p[0] == "s")
                .Select(p => Uri.UnescapeDataString(p[1].Replace('+', ' '))).FirstOrDefault() ?? "";
            var results = ((Data.Section("symbols") as JObject) ?? new JObject()).Properties()
                .Where(s => ((s.Value["xref"] as JArray) ?? new JArray()).Any(x => string.Equals((string)x, text, StringComparison.OrdinalIgnoreCase)))
                .Select(s => new JObject(new[] { new JProperty("t", s.Name), new JProperty("d", s.Value["description"]), new JProperty("e", s.Value["exchange"]),
                    new JProperty("type", s.Value["type"]) }.Where(p => p.Value.Type != JTokenType.Null)));
            Reply(context, 200, "application/json", new JObject { ["results"] = new JArray(results) }.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
